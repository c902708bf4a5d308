/*
 * Models the rows of a view of external dependencies: each row is one variable of an object whose
 * type comes from outside, such as a COM class or an assembly type. Each row carries its scope, an
 * optional usage count and an optional COM resolution, and works out its display strings once when
 * it is constructed. ExternalDependencyScope is a closed set of four cases, each held as one
 * shared instance and compared and hashed by its integer tag. ObjectSubGroup takes a list of rows
 * for one object, copies the object identity from the first row and adds up the usage totals into
 * a summary line. Its go-to command is built from the group itself, and the action to run is
 * stored separately through SetGoToAction.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using static Vallavan.Prism.ViewModel.ExternalInterop;

namespace Vallavan.Prism.ViewModel
{
  /// <summary>
  /// One of four scope cases, Global, Local, Parameter and Return, with tags 0 to 3. The tag order
  /// sets the sort order, so Global sorts first and Return sorts last.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class ExternalDependencyScope : IEquatable<ExternalDependencyScope>, System.Collections.IStructuralEquatable, IComparable<ExternalDependencyScope>, IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Case number that equality, hashing, ordering and the Is* tests all read.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ExternalDependencyScope _unique_Global = new ExternalDependencyScope(0);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ExternalDependencyScope _unique_Local = new ExternalDependencyScope(1);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ExternalDependencyScope _unique_Parameter = new ExternalDependencyScope(2);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ExternalDependencyScope _unique_Return = new ExternalDependencyScope(3);

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.ExternalDependencyScope))]
    [DebuggerNonUserCode]
    internal ExternalDependencyScope(int _tag)
    {
      this._tag = _tag;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ExternalDependencyScope Global
    {
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      get { return ExternalDependencyScope._unique_Global; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsGlobal
    {
      [DebuggerNonUserCode]
      get { return this.Tag == 0; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ExternalDependencyScope Local
    {
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      get { return ExternalDependencyScope._unique_Local; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsLocal
    {
      [DebuggerNonUserCode]
      get { return this.Tag == 1; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ExternalDependencyScope Parameter
    {
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      get { return ExternalDependencyScope._unique_Parameter; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsParameter
    {
      [DebuggerNonUserCode]
      get { return this.Tag == 2; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ExternalDependencyScope Return
    {
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      get { return ExternalDependencyScope._unique_Return; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsReturn
    {
      [DebuggerNonUserCode]
      get { return this.Tag == 3; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
      [DebuggerNonUserCode]
      get { return this._tag; }
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      // Formats the value with the F# structured "%A" printer, so the debugger shows the case name
      // rather than the type name.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ExternalDependencyScope, string>>(new PrintfFormat<FSharpFunc<ExternalDependencyScope, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
      // Also uses "%A" printing, which yields the bare case name; the row's ScopeSummary and
      // ScopeName depend on this text.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ExternalDependencyScope, string>>(new PrintfFormat<FSharpFunc<ExternalDependencyScope, string>, Unit, string, string, ExternalDependencyScope>("%+A")).Invoke(this);
    }

    public int CompareTo(ExternalDependencyScope obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int tag1 = this._tag;
          int tag2 = obj._tag;
          // Orders cases by the difference of their tags. For example, Global (0) compared with
          // Return (3) gives -3, so Global sorts first.
          return tag1 == tag2 ? 0 : tag1 - tag2;
        }
        // A null argument sorts before every case.
        return 1;
      }
      return obj != null ? -1 : 0;
    }

    public int CompareTo(object obj)
    {
      // The cast throws InvalidCastException for an object that is not a scope. Null passes the
      // cast and compares as smaller.
      return this.CompareTo((ExternalDependencyScope) obj);
    }

    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
      // The comparer is not consulted, because tags are plain integers. Any other argument type
      // fails at this cast.
      ExternalDependencyScope dependencyScope = (ExternalDependencyScope) obj;
      if (this != null)
      {
        if ((object) dependencyScope != null)
        {
          int tag1 = this._tag;
          int tag2 = dependencyScope._tag;
          return tag1 == tag2 ? 0 : tag1 - tag2;
        }
        return 1;
      }
      return (object) dependencyScope != null ? -1 : 0;
    }

    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      // The hash is the tag itself, so the four cases hash to 0 through 3, matching Equals, which
      // also compares only tags.
      return this != null ? this._tag : 0;
    }

    public sealed override int GetHashCode()
    {
      // Goes through the comparer overload so both hash paths give the same value.
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Two scopes are equal exactly when their tags match. The comparer argument is not used.
    /// </summary>
    public bool Equals(ExternalDependencyScope obj, System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int tag1 = this._tag;
          int tag2 = obj._tag;
          return tag1 == tag2;
        }
        return false;
      }
      return obj == null;
    }

    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      // Null or an object of another type is never equal, so this returns false without throwing.
      ExternalDependencyScope dependencyScope = obj as ExternalDependencyScope;
      return dependencyScope != null && this.Equals(dependencyScope, comp);
    }

    public bool Equals(ExternalDependencyScope obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int tag1 = this._tag;
          int tag2 = obj._tag;
          return tag1 == tag2;
        }
        return false;
      }
      return obj == null;
    }

    public sealed override bool Equals(object obj)
    {
      // Returns false for null or for another type, unlike CompareTo(object), which throws on
      // another type.
      ExternalDependencyScope dependencyScope = obj as ExternalDependencyScope;
      return dependencyScope != null && this.Equals(dependencyScope);
    }
  }

  /// <summary>
  /// One variable that holds an external type. Its display strings are worked out once in the
  /// constructor.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class ExternalDependencyRow
  {
    internal bool withEvents;
    internal string version;
    internal string variableName;
    /// <summary>
    /// Null (None) means the variable was not counted; Some 0 means it was counted and never used.
    /// </summary>
    internal FSharpOption<int> usageCount;
    internal string typeName;
    internal bool suppressDispose;
    internal ExternalDependencyScope scope;
    internal string runOn;
    internal string rawRef;
    internal string publicKeyToken;
    internal string objectType;
    internal ObjectReference objectReference;
    internal string objectName;
    internal int objectId;
    internal Kind kind;
    internal bool isSigned;
    internal string declaredIn;
    /// <summary>
    /// Null when the type was not resolved as a COM class. Every Com* property checks this first.
    /// </summary>
    internal FSharpOption<ComResolution> comResolution;
    internal string clsid;
    internal string assembly;
    internal string usageText;
    internal string scopeSummary;

    /// <summary>
    /// Stores every argument as given, then derives usageText and scopeSummary. Changing scope,
    /// declaredIn or usageCount later does not refresh those two strings.
    /// </summary>
    public ExternalDependencyRow(ObjectReference objectReference, int objectId, string objectName, string objectType, string variableName, Kind kind, string typeName, string assembly, string rawRef, string clsid, bool withEvents, bool suppressDispose, ExternalDependencyScope scope, string runOn, string version, bool isSigned, string publicKeyToken, string declaredIn, FSharpOption<ComResolution> comResolution, FSharpOption<int> usageCount)
    {
      this.objectReference = objectReference;
      this.objectId = objectId;
      this.objectName = objectName;
      this.objectType = objectType;
      this.variableName = variableName;
      this.kind = kind;
      this.typeName = typeName;
      this.assembly = assembly;
      this.rawRef = rawRef;
      this.clsid = clsid;
      this.withEvents = withEvents;
      this.suppressDispose = suppressDispose;
      this.scope = scope;
      this.runOn = runOn;
      this.version = version;
      this.isSigned = isSigned;
      this.publicKeyToken = publicKeyToken;
      this.declaredIn = declaredIn;
      this.comResolution = comResolution;
      this.usageCount = usageCount;
      // A return value is never counted, so it shows no usage text.
      this.usageText = usageCount == null ? "" : InteropReferences.PluralWith(usageCount.Value, "use", "uses");
      // With scope Parameter and declaredIn "Init", this gives "Parameter in Init". A null or
      // empty declaredIn gives only the case name, such as "Global".
      this.scopeSummary = string.IsNullOrEmpty(declaredIn) ? scope.ToString() : $"{scope} in {declaredIn}";
    }

    /// <summary>The procedure or trigger the variable is declared in ("" for a global).</summary>
    internal string dependency => this.declaredIn;

    internal bool includeSuppressDispose => this.suppressDispose;

    /// <summary>The type the row's variable uses, and its kind: what the page groups rows by.</summary>
    public string UsedType => this.typeName;

    /// <summary>
    /// Returns the same kind as Kind.
    /// </summary>
    public Kind DeclaringTypeKind => this.kind;

    public ObjectReference ObjectReference => this.objectReference;

    public int ObjectId => this.objectId;

    public string ObjectName => this.objectName;

    public string ObjectType => this.objectType;

    public string VariableName => this.variableName;

    public Kind Kind => this.kind;

    public string KindName => this.kind.ToString();

    public string TypeName => this.typeName;

    public string Assembly => this.assembly;

    public string RawRef => this.rawRef;

    public string RunOn => this.runOn;

    public bool WithEvents => this.withEvents;

    public bool SuppressDispose => this.suppressDispose;

    public FSharpOption<int> UsageCount => this.usageCount;

    /// <summary>
    /// True only for a counted usage of exactly zero on a variable without WithEvents. A row that
    /// was not counted (None) is never reported as unused.
    /// </summary>
    public bool IsUnused => LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(this.usageCount, FSharpOption<int>.Some(0)) && !this.withEvents;

    public string UsageText
    {
      [DebuggerNonUserCode]
      get => this.usageText;
    }

    public ExternalDependencyScope Scope => this.scope;

    public string ScopeName => this.scope.ToString();

    public string ScopeSummary
    {
      [DebuggerNonUserCode]
      get => this.scopeSummary;
    }

    public string Clsid => this.clsid;

    public string DeclaredIn => this.declaredIn;

    public string Version => this.version;

    public string PublicKeyToken => this.publicKeyToken;

    public bool IsSigned => this.isSigned;

    public FSharpOption<ComResolution> ComResolution => this.comResolution;

    /// <summary>
    /// Maps the classification tag to a label: 0 is Native COM, 1 is .NET Interop and 2 is Unknown.
    /// Any other tag also falls back to Native COM, and a row with no resolution gives "".
    /// </summary>
    public string ComClassificationLabel
    {
      get
      {
        FSharpOption<ComResolution> comResolution = this.comResolution;
        if (comResolution == null)
          return "";
        FSharpOption<ComResolution> fsharpOption = comResolution;
        ComResolution comResolution1 = fsharpOption.Value;
        switch (comResolution1.Classification.Tag)
        {
          case 0:
            return "Native COM";
          case 1:
            return ".NET Interop";
          case 2:
            return "Unknown";
          default:
            return "Native COM";
        }
      }
    }

    public string ComDllPath
    {
      get
      {
        FSharpOption<ComResolution> comResolution = this.comResolution;
        if (comResolution == null)
          return "";
        FSharpOption<ComResolution> fsharpOption = comResolution;
        // The path is returned as stored, so it may be null or blank even when a resolution
        // exists.
        return fsharpOption.Value.DllPath;
      }
    }

    public string ComDllName
    {
      get
      {
        FSharpOption<ComResolution> comResolution = this.comResolution;
        if (comResolution != null)
        {
          FSharpOption<ComResolution> fsharpOption = comResolution;
          ComResolution comResolution1 = fsharpOption.Value;
          // A blank or whitespace path gives "", the same as having no resolution.
          if (!string.IsNullOrWhiteSpace(comResolution1.DllPath))
          {
            comResolution1 = fsharpOption.Value;
            // Path.GetFileName can throw on a path with invalid characters. In that case the full
            // stored path is shown instead. A path ending in "\\lib.dll" gives "lib.dll".
            try
            {
              return System.IO.Path.GetFileName(comResolution1.DllPath);
            }
            catch (Exception)
            {
              return comResolution1.DllPath;
            }
          }
        }
        return "";
      }
    }

    /// <summary>
    /// A resolution whose DllPath is blank counts as none here, which keeps this in step with
    /// ComDllName returning "".
    /// </summary>
    public bool HasComResolution
    {
      get
      {
        FSharpOption<ComResolution> comResolution = this.comResolution;
        if (comResolution == null)
          return false;
        FSharpOption<ComResolution> fsharpOption = comResolution;
        ComResolution comResolution1 = fsharpOption.Value;
        return !string.IsNullOrWhiteSpace(comResolution1.DllPath);
      }
    }
  }

  /// <summary>
  /// A group of rows for one object, with totals fixed at construction.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class ObjectSubGroup
  {
    internal FSharpList<ExternalDependencyRow> variables;
    internal string objectType;
    internal ObjectReference objectReference;
    internal string objectName;
    internal int objectId;
    /// <summary>
    /// Null until SetGoToAction is called.
    /// </summary>
    internal FSharpFunc<Unit, Unit> goToAction;
    /// <summary>
    /// Sum of the counted usages. Rows with no count add nothing.
    /// </summary>
    internal int usageCount;
    internal int unusedCount;
    internal string summary;

    /// <summary>The rows of one object for one external type; the usage totals are taken from them.</summary>
    public ObjectSubGroup(FSharpList<ExternalDependencyRow> variables)
    {
      // Head throws on an empty list, so the group needs at least one row. The object fields come
      // from that first row only, and the other rows are not checked against it.
      var head = variables.Head;
      this.variables = variables;
      this.objectType = head.objectType;
      this.objectReference = head.objectReference;
      this.objectName = head.objectName;
      this.objectId = head.objectId;
      foreach (var row in variables)
      {
        // For rows counted Some 3, None and Some 0 with no events, the usage total is 3 and the
        // unused count is 1.
        this.usageCount += row.usageCount == null ? 0 : row.usageCount.Value;
        if (row.IsUnused)
          this.unusedCount++;
      }
      // Joins the variable count and the use count with " · ". The "(n unused)" note is added only
      // when at least one row is unused, such as " (1 unused)".
      this.summary = InteropReferences.PluralWith(variables.Length, "variable", "variables") + " · " + InteropReferences.PluralWith(this.usageCount, "use", "uses")
        + (this.unusedCount > 0 ? $" ({this.unusedCount} unused)" : "");
    }

    internal FSharpList<ExternalDependencyRow> dependencies => this.variables;

    internal int unusedVariables => this.unusedCount;

    public ObjectReference ObjectReference => this.objectReference;

    public int ObjectId => this.objectId;

    public string ObjectName => this.objectName;

    public string ObjectType => this.objectType;

    public FSharpList<ExternalDependencyRow> Variables => this.variables;

    /// <summary>
    /// FSharpList.Length walks the whole list on every read.
    /// </summary>
    public int VariableCount => this.variables.Length;

    public int UsageCount
    {
      [DebuggerNonUserCode]
      get => this.usageCount;
    }

    public int UnusedCount
    {
      [DebuggerNonUserCode]
      get => this.unusedCount;
    }

    public string Summary
    {
      [DebuggerNonUserCode]
      get => this.summary;
    }

    /// <summary>
    /// Replaces any earlier action. The command objects read it through the group they hold.
    /// </summary>
    public void SetGoToAction(FSharpFunc<Unit, Unit> action)
    {
      this.goToAction = action;
    }

    /// <summary>
    /// Builds a new FuncCommand on every read. Both delegates hold this group, so they see whatever
    /// action was set most recently.
    /// </summary>
    public System.Windows.Input.ICommand GoToObjectCommand
    {
      get
      {
        FSharpFunc<object, bool> canExecute = new InteropReferences.GoToObjectCanExecute(this);
        FSharpFunc<object, Unit> execute = new InteropReferences.GoToObjectExecute(this);
        return new FuncCommand(canExecute, execute);
      }
    }
  }
}
