/*
 * Defines a four-case risk level as a sealed class whose cases are single shared instances told
 * apart by an integer tag, with equality, hashing and ordering all driven by that tag. Callers get
 * a case from the static properties, or derive one with Assess, which walks a fixed precedence
 * ladder over identification, component kind, a run-on summary, event use and an optional COM
 * classification. RunOnSummaryOf turns a list of run-on strings into the summary values ("Client",
 * "Mixed") that Assess tests for. Label, IsWarning and SortKey map the tag to display text, a
 * warning flag and a sort position for the view.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Linq;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[global::System.Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public sealed class RiskLevel : global::System.IEquatable<global::Vallavan.Prism.ViewModel.RiskLevel>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.ViewModel.RiskLevel>, global::System.IComparable, global::System.Collections.IStructuralComparable {
  /// <summary>
  /// One instance per case, created once when the type initializes; the public case properties
  /// return these, so two values of the same case are normally the same reference, and tags 0 to 3
  /// fix the CompareTo order.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly RiskLevel _unique_Unknown = new RiskLevel(0);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly RiskLevel _unique_High = new RiskLevel(1);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly RiskLevel _unique_Medium = new RiskLevel(2);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly RiskLevel _unique_Low = new RiskLevel(3);
  /// <summary>Gets the Unknown case.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static RiskLevel Unknown
  {
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return _unique_Unknown;
    }
  }
  /// <summary>Gets a value indicating whether this instance is Unknown.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsUnknown
  {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return Tag == 0;
    }
  }
  /// <summary>Gets the High case.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static RiskLevel High
  {
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return _unique_High;
    }
  }
  /// <summary>Gets a value indicating whether this instance is High.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsHigh
  {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return Tag == 1;
    }
  }
  /// <summary>Gets the Medium case.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static RiskLevel Medium
  {
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return _unique_Medium;
    }
  }
  /// <summary>Gets a value indicating whether this instance is Medium.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsMedium
  {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return Tag == 2;
    }
  }
  /// <summary>Gets the Low case.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static RiskLevel Low
  {
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return _unique_Low;
    }
  }
  /// <summary>Gets a value indicating whether this instance is Low.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsLow
  {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return Tag == 3;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [global::System.Runtime.CompilerServices.SpecialName()]
  internal object __DebugDisplay() {
    // Backs the DebuggerDisplay attribute on the class, formatting this value through the F#
    // structured printer.
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RiskLevel, string> >(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RiskLevel, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(((global::Vallavan.Prism.ViewModel.RiskLevel)(this)));
  }
  public override string ToString() {
    // Formats through the F# structured printer, whereas Label maps the tag to fixed text without
    // going through any printer.
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RiskLevel, string> >(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.RiskLevel, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.RiskLevel>("%+A")).Invoke(((global::Vallavan.Prism.ViewModel.RiskLevel)(this)));
  }
  /// <summary>
  /// Internal, so outside code can only reach the four shared instances and cannot create a value
  /// with another tag.
  /// </summary>
  internal  RiskLevel(int _tag) =>
    this._tag = _tag;
  /// <summary>Gets the tag for the case represented by this instance.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Tag
  {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    get
    {
      return (_tag);
    }
  }
  /// <summary>The underlying data of the union value, or some placeholder if there is no underlying data.</summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly int _tag;
  /// <summary>
  /// Orders by tag difference: Unknown(0) &lt; High(1) &lt; Medium(2) &lt; Low(3), so High against
  /// Low gives 1 - 3 = -2, and a null argument gives 1, putting null first. This differs from
  /// SortKey, which puts High (0) before Unknown (1).
  /// </summary>
  public int CompareTo(global::Vallavan.Prism.ViewModel.RiskLevel obj) {
    if((object)(this) == null) {
      return (object)obj == null ? 0 : -1;
    }
    else {
      if(obj == null) {
        return 1;
      }
      else {
        int _tag = this._tag;
        var objo = obj;
        int tagobjo = objo._tag;
        return _tag == tagobjo ? 0 : _tag - tagobjo;
      }
    }
  }
  /// <summary>
  /// The cast throws InvalidCastException for an object that is not a RiskLevel, while null passes
  /// the cast and compares as 1.
  /// </summary>
  public int CompareTo(object obj) {
    return CompareTo((RiskLevel)obj);
  }
  /// <summary>
  /// Gives the same tag-difference result as the typed CompareTo, with the same null handling.
  /// </summary>
  public int CompareTo(object obj, global::System.Collections.IComparer comp) {
    if((object)(this) == null) {
      return (object)((RiskLevel)obj) == null ? 0 : -1;
    }
    else {
      if((RiskLevel)obj == null) {
        return 1;
      }
      else {
        var objo = ((RiskLevel)obj);
        int tag1 = _tag;
        int tag2 = objo._tag;
        return tag1 == tag2 ? 0 : tag1 - tag2;
      }
    }
  }
  /// <summary>
  /// A null or non-RiskLevel argument gives false before the typed overload is reached.
  /// </summary>
  public sealed override bool Equals(object obj) {
    return (obj is RiskLevel objo) && Equals(objo);
  }
  /// <summary>
  /// The reference check settles the usual case of two shared instances; otherwise two distinct
  /// objects are equal exactly when their tags match.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.RiskLevel obj) {
    return ReferenceEquals(this, obj)
    || ((this is null) ? (obj is null) :
    ((!(obj is null))
    && EqualityComparer<int>.Default.Equals(this._tag, obj._tag)));
  }
  /// <summary>
  /// Same tag-only test as the typed Equals, minus the reference shortcut.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.RiskLevel obj, global::System.Collections.IEqualityComparer comp) {
    return (this is null) ? (obj is null) :
    ((!(obj is null))
    && this._tag == obj._tag);
  }
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    return (obj is RiskLevel objo) && Equals(objo, comp);
  }
  /// <summary>
  /// The hash is the tag itself (0 to 3), which keeps equal values, equal by tag, hashing alike.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    return (this == null) ? 0 : _tag;
  }
  public sealed override int GetHashCode() {
    // Uses the same tag-based hash as the comparer overload.
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }
    /// <summary>
    /// The case tags. The type groups' risk descriptions name the same four cases by what they
    /// mean for a move to Business Central: Undecided (Unknown), Client (High), NoReplacement
    /// (Medium) and NeedsWork (Low).
    /// </summary>
    public static class Tags
    {
        /// <summary>
        /// Each constant equals the tag of the matching shared instance, so a switch on Tag can use
        /// these names.
        /// </summary>
        public const int Unknown = 0;
        public const int High = 1;
        public const int Medium = 2;
        public const int Low = 3;
        /// <summary>
        /// The aliases are the same integers, so Tags.Undecided == Tags.Unknown == 0 and a switch
        /// cannot list both.
        /// </summary>
        public const int Undecided = Unknown;
        public const int Client = High;
        public const int NoReplacement = Medium;
        public const int NeedsWork = Low;
    }

    /// <summary>The server could not be identified (Unknown).</summary>
    public bool IsUndecided => IsUnknown;

    /// <summary>The type runs in the client (High).</summary>
    public bool IsClient => IsHigh;

    /// <summary>
    /// Display label for the risk level.
    /// </summary>
    public string Label => Tag switch
    {
        0 => "Unknown",
        1 => "High",
        2 => "Medium",
        3 => "Low",
        _ => "Unknown",
    };

    /// <summary>
    /// True for Unknown/High.
    /// </summary>
    public bool IsWarning => Tag switch
    {
        0 => true,
        1 => true,
        2 => false,
        3 => false,
        _ => false,
    };

    /// <summary>
    /// Numeric key for sorting the dependents list by risk.
    /// </summary>
    public int SortKey => Tag switch
    {
        0 => 1,
        1 => 0,
        2 => 2,
        3 => 3,
        _ => 0,
    };

    /// <summary>
    /// Compute a run-on summary string (<c>Client</c> / <c>Server</c> /
    /// <c>Mixed</c> / <c>""</c>) from a list of run-on
    /// strings. Returns <c>Mixed</c> when both Client and Server appear.
    /// </summary>
    public static string RunOnSummaryOf(IEnumerable<string> runOns)
    {
        // The set drops duplicates and uses ordinal, case-sensitive matching, so "client" counts
        // as neither side; a null sequence makes the constructor throw, and an empty one falls
        // through to "".
        var distinct = new HashSet<string>(runOns);
        var hasClient = distinct.Contains("Client");
        var hasServer = distinct.Contains("Server");
        // Example: ["Client", "Server", "Client"] has both, giving "Mixed"; ["Server"] gives
        // "Server".
        if (hasClient && hasServer) return "Mixed";
        if (hasClient) return "Client";
        if (hasServer) return "Server";
        return "";
    }

    /// <summary>
    /// Apply the precedence ladder. First match wins.
    /// </summary>
    public static RiskLevel Assess(
        bool isUnidentified,
        ExternalInterop.Kind kind,
        string? runOnSummary,
        bool hasEvents,
        FSharpOption<ExternalInterop.ComResolution> comResolution)
    {
        // False when comResolution is None, which is null here and fails the property pattern;
        // otherwise true only for the DotNetInterop classification.
        var isNssi = comResolution is { Value: { comClassification: var c } } && c.Equals(ExternalInterop.ComClassification.DotNetInterop, LanguagePrimitives.GenericEqualityComparer);

        // The ladder order matters: an unidentified component is Unknown even if it is also an OCX
        // or runs on the client.
        if (isUnidentified) return Unknown;
        // Any OCX is High, whatever its run-on summary or events.
        if (kind.Equals(ExternalInterop.Kind.OCX, LanguagePrimitives.GenericEqualityComparer)) return High;
        // Only the exact strings "Client" and "Mixed" count; null, "" and "Server" fall through to
        // the event checks.
        if (string.Equals(runOnSummary, "Client") || string.Equals(runOnSummary, "Mixed")) return High;
        // With events, only DotNetInterop lowers the risk: a DotNet kind with events but no such
        // classification gets Medium, while the same component without events reaches the last
        // line and gets Low.
        if (hasEvents) return isNssi ? Low : Medium;
        // Reached only without events: a DotNet kind or a DotNetInterop classification gives Low,
        // and anything else gives Medium.
        return (kind.Equals(ExternalInterop.Kind.DotNet, LanguagePrimitives.GenericEqualityComparer) || isNssi) ? Low : Medium;
    }
}
