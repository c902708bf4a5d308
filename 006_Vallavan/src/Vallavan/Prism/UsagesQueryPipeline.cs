/*
 * Defines the values that a usages query passes around, in the shape of F# union and record types.
 * UsagesQueryStage is a four-case union: one shared instance per phase, and equality, hashing and
 * ordering that look only at an integer tag. UsagesQueryProgressSink bundles four callbacks
 * through which a running query reports its phase, its total, each step done and each usage found.
 * UsagesQueryOptions carries the inputs and services a query reads: store, index, search, target,
 * declaration, progress reporter, logger and cancellation token. UsagesQueryPipelineResult wraps
 * the final list of (Link, string) usages and compares by that list.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using FSharp.Control;

using _Stage = Vallavan.Prism.UsagesQueryStage;
using _Sink = Vallavan.Prism.UsagesQueryProgressSink;
using _Options = Vallavan.Prism.UsagesQueryOptions;
using _Result = Vallavan.Prism.UsagesQueryPipelineResult;
using Link = Vallavan.Semantics.Link;
using DeclarationReferenceSearch = Vallavan.Prism.ViewModel.DeclarationReferenceSearch;

namespace Vallavan.Prism;

/// The current phase of a usages query.
[Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class UsagesQueryStage : global::System.IEquatable<UsagesQueryStage>, global::System.Collections.IStructuralEquatable, global::System.IComparable<UsagesQueryStage>, global::System.IComparable, global::System.Collections.IStructuralComparable {
   /// <summary>
   /// Case number of this stage, from 0 to 3. Every equality, hash and comparison member below
   /// reads only this field, so two stages are equal exactly when their tags match.
   /// </summary>
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal readonly int _tag;

   /// <summary>
   /// Internal, so code outside the assembly cannot create new stages. Within this class it is
   /// called only by the four static singletons, with tags 0, 1, 2 and 3.
   /// </summary>
   [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(_Stage))]
   [global::System.Diagnostics.DebuggerNonUserCode]
   internal UsagesQueryStage(int _tag) {
      this._tag = _tag;
   }

   /// No query is in progress.
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public static _Stage Idle {[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)][global::System.Diagnostics.DebuggerNonUserCode]get{
    // Returns the one shared instance, so every read of Idle yields the same reference.
    return _unique_Idle; } }
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal static readonly _Stage _unique_Idle = new _Stage(0);
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public bool IsIdle {[global::System.Diagnostics.DebuggerNonUserCode]get{
    // Tests the tag rather than the reference, so this is true for any stage built with tag 0, not
    // only the singleton.
    return Tag == 0; } }

   /// Selecting candidate definition objects.
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public static _Stage CandidateObjectSelection {[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)][global::System.Diagnostics.DebuggerNonUserCode]get{
    return _unique_CandidateObjectSelection; } }
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal static readonly _Stage _unique_CandidateObjectSelection = new _Stage(1);
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public bool IsCandidateObjectSelection {[global::System.Diagnostics.DebuggerNonUserCode]get{
    return Tag == 1; } }

   /// Ordering candidate definition objects.
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public static _Stage CandidateObjectSorting {[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)][global::System.Diagnostics.DebuggerNonUserCode]get{
    return _unique_CandidateObjectSorting; } }
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal static readonly _Stage _unique_CandidateObjectSorting = new _Stage(2);
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public bool IsCandidateObjectSorting {[global::System.Diagnostics.DebuggerNonUserCode]get{
    return Tag == 2; } }

   /// Searching references to the selected definition.
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public static _Stage CandidateObjectSearch {[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)][global::System.Diagnostics.DebuggerNonUserCode]get{
    return _unique_CandidateObjectSearch; } }
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal static readonly _Stage _unique_CandidateObjectSearch = new _Stage(3);
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public bool IsCandidateObjectSearch {[global::System.Diagnostics.DebuggerNonUserCode]get{
    return Tag == 3; } }

   /// <summary>
   /// Exposes the raw case number. The values follow declaration order: Idle 0,
   /// CandidateObjectSelection 1, CandidateObjectSorting 2, CandidateObjectSearch 3.
   /// </summary>
   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public int Tag {[global::System.Diagnostics.DebuggerNonUserCode]get{
    return _tag; } }

   [global::System.Diagnostics.DebuggerNonUserCode]
   [global::System.Runtime.CompilerServices.CompilerGenerated]
   internal object __DebugDisplay() {
      // Used by the DebuggerDisplay attribute on the class. It renders the stage through F#
      // structured "%A" formatting, so the debugger shows the case rather than the type name.
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<_Stage,string>,global::Microsoft.FSharp.Core.Unit,string,string,string>("%+0.8A")).Invoke(this);
   }

   public override string ToString() {
      // Prints through the same F# "%A" formatting, which names the union case. For example, the
      // sorting stage prints as CandidateObjectSorting.
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<_Stage,string>,global::Microsoft.FSharp.Core.Unit,string,string,_Stage>("%+A")).Invoke(this);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public int CompareTo(_Stage obj) {
      // A non-null stage compared with null returns 1, so null sorts before every stage.
      if (this != null) {
      if (obj != null) {
         int thisTag = _tag;
         int otherTag = obj._tag;
         // Returns the difference of the tags rather than -1, 0 or 1. For example,
         // CandidateObjectSorting (2) against Idle (0) gives 2, and Idle against
         // CandidateObjectSearch (3) gives -3. Tags stay within 0 to 3, so the subtraction cannot
         // overflow.
         if (thisTag == otherTag) return 0;
         else return thisTag - otherTag;
      } else
         return 1;
      } else if (obj != null)
         return -1;
      else
         return 0;
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public int CompareTo(object obj) {
      global::Vallavan.Prism.UsagesQueryStage self = this;
      // The cast throws InvalidCastException when obj is not a UsagesQueryStage. A null obj passes
      // the cast and yields 1.
      return self.CompareTo((_Stage)obj);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public int CompareTo(object obj, global::System.Collections.IComparer comp) {
   // The comparer argument is never used, so this gives the same order as the typed CompareTo.
   // Like the non-generic overload, it throws on a non-stage argument.
   _Stage other = (_Stage)obj;
   {
   if (this != null) {
   if ((_Stage)obj != null) {
      int thisTag = _tag;
      int otherTag = other._tag;
      if (thisTag == otherTag) return 0;
      else return thisTag - otherTag;
   } else
      return 1;
   } else if ((_Stage)obj != null)
      return -1;
   else
      return 0;
   }
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
        // The hash is the tag itself, so the four cases hash to 0 through 3. The comparer is
        // ignored.
        return _tag; } else return 0;
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public override int GetHashCode() {
      // Supplies F#'s generic equality comparer, which the tag-only overload ignores anyway, so
      // the result is just the tag.
      return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public bool Equals(_Stage obj, global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
      if (obj != null) {
         int thisTag = _tag;
         int otherTag = obj._tag;
         // Equality depends only on the tags. It is not a reference check, so any stage with the
         // same tag counts as equal.
         return thisTag == otherTag;
      } else
         return false;
      } else
         return !(obj != null);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
      // The "as" cast turns both null and non-stage objects into null, so this returns false
      // instead of throwing, unlike CompareTo(object).
      _Stage other = obj as _Stage;
      if (other == null) {
         return false;
      } else {
         global::Vallavan.Prism.UsagesQueryStage self = this;
         return self.Equals(other, comp);
      }
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public bool Equals(_Stage obj) {
      if (this != null) {
      if (obj != null) {
         int thisTag = _tag;
         int otherTag = obj._tag;
         return thisTag == otherTag;
      } else
         return false;
      } else
         return !(obj != null);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public override bool Equals(object obj) {
      // Same "as" pattern as above: a null or foreign object gives false, and a stage defers to
      // the tag comparison.
      _Stage other = obj as _Stage;
      if (other == null) {
         return false;
      } else {
         return Equals(other);
      }
   }
}

/// Report sink that a usages query pipeline drives.
[Serializable]
[global::Microsoft.FSharp.Core.NoEquality]
[global::Microsoft.FSharp.Core.NoComparison]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class UsagesQueryProgressSink {
   /// <summary>
   /// Callback that receives the phase the query is now in, as one of the four UsagesQueryStage
   /// singletons.
   /// </summary>
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Microsoft.FSharp.Core.FSharpFunc<_Stage, global::Microsoft.FSharp.Core.Unit> _setStage;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Microsoft.FSharp.Core.FSharpFunc<uint, global::Microsoft.FSharp.Core.Unit> _setTotal;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> _incrementProgress;
   /// <summary>
   /// Callback that receives a (Link, string) pair, the same tuple type held in
   /// UsagesQueryPipelineResult.Usages.
   /// </summary>
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Vallavan.Semantics.Link, string>, global::Microsoft.FSharp.Core.Unit> _addUsage;

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
   public global::Microsoft.FSharp.Core.FSharpFunc<_Stage, global::Microsoft.FSharp.Core.Unit> SetStage { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _setStage; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
   public global::Microsoft.FSharp.Core.FSharpFunc<uint, global::Microsoft.FSharp.Core.Unit> SetTotal { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _setTotal; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
   public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> IncrementProgress { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _incrementProgress; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
   public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Vallavan.Semantics.Link, string>, global::Microsoft.FSharp.Core.Unit> AddUsage { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _addUsage; } }

   /// <summary>
   /// Stores the four callbacks as given, with no checks. The record carries NoEquality and
   /// NoComparison and overrides no Equals, so two sinks are equal only by reference.
   /// </summary>
   [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(_Sink))]
   public UsagesQueryProgressSink(global::Microsoft.FSharp.Core.FSharpFunc<_Stage, global::Microsoft.FSharp.Core.Unit> setStage, global::Microsoft.FSharp.Core.FSharpFunc<uint, global::Microsoft.FSharp.Core.Unit> setTotal, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> incrementProgress, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Vallavan.Semantics.Link, string>, global::Microsoft.FSharp.Core.Unit> addUsage) {
      _setStage = setStage;
      _setTotal = setTotal;
      _incrementProgress = incrementProgress;
      _addUsage = addUsage;
   }

   public override string ToString() {
      // Prints the record through F# "%A" formatting. Because the fields are function values, the
      // output describes closures rather than their behaviour.
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<_Sink,string>,global::Microsoft.FSharp.Core.Unit,string,string,_Sink>("%+A")).Invoke(this);
   }
}

/// Environment and external dependencies for a usages query: index,
/// reference search, store, cancellation, and observers.
[Serializable]
[global::Microsoft.FSharp.Core.NoEquality]
[global::Microsoft.FSharp.Core.NoComparison]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class UsagesQueryOptions {
   /// <summary>
   /// Each backing field below matches the property with the same CompilationMapping index, 0
   /// through 7 in declaration order.
   /// </summary>
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Vallavan.Index.ObjectIndexStore _store;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Vallavan.Index.Symbol.WorkspaceSymbolIndex _index;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal DeclarationReferenceSearch _search;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Vallavan.Syntax.ObjectReference _targetOref;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Vallavan.Semantics.DeclarationReference _declRef;
   /// <summary>
   /// Standard .NET IProgress reporter. It is separate from the UsagesQueryProgressSink callbacks.
   /// </summary>
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::System.IProgress<global::Vallavan.Basis.ProgressInfo> _progress;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::Serilog.ILogger _logger;
   /// <summary>
   /// Held by value, since CancellationToken is a struct. A default token never signals
   /// cancellation.
   /// </summary>
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::System.Threading.CancellationToken _cancellationToken;

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
   public global::Vallavan.Index.ObjectIndexStore Store { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _store; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
   public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex Index { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _index; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
   public DeclarationReferenceSearch Search { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _search; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
   public global::Vallavan.Syntax.ObjectReference TargetOref { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _targetOref; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
   public global::Vallavan.Semantics.DeclarationReference DeclRef { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _declRef; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
   public global::System.IProgress<global::Vallavan.Basis.ProgressInfo> Progress { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _progress; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
   public global::Serilog.ILogger Logger { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _logger; } }

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
   public global::System.Threading.CancellationToken CancellationToken { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _cancellationToken; } }

   /// <summary>
   /// Assigns all eight inputs in parameter order without validation. With NoEquality on the record
   /// and no Equals override, options compare only by reference.
   /// </summary>
   [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(_Options))]
   public UsagesQueryOptions(global::Vallavan.Index.ObjectIndexStore store, global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index, DeclarationReferenceSearch search, global::Vallavan.Syntax.ObjectReference targetOref, global::Vallavan.Semantics.DeclarationReference declRef, global::System.IProgress<global::Vallavan.Basis.ProgressInfo> progress, global::Serilog.ILogger logger, global::System.Threading.CancellationToken cancellationToken) {
      _store = store;
      _index = index;
      _search = search;
      _targetOref = targetOref;
      _declRef = declRef;
      _progress = progress;
      _logger = logger;
      _cancellationToken = cancellationToken;
   }

   public override string ToString() {
      // F# "%A" rendering of all eight fields, using whatever each field's own formatting
      // produces.
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<_Options,string>,global::Microsoft.FSharp.Core.Unit,string,string,_Options>("%+A")).Invoke(this);
   }
}

/// Result of a usages query pipeline: the usages found for the target.
[Serializable]
[global::Microsoft.FSharp.Core.NoComparison]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class UsagesQueryPipelineResult : global::System.IEquatable<UsagesQueryPipelineResult>, global::System.Collections.IStructuralEquatable {
   /// <summary>
   /// The usages found, as (Link, string) pairs in the order the list holds them.
   /// </summary>
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   internal global::System.Collections.Generic.IReadOnlyList<global::System.Tuple<Link, string>> _usages;

   [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
   public global::System.Collections.Generic.IReadOnlyList<global::System.Tuple<global::Vallavan.Semantics.Link, string>> Usages { [global::System.Diagnostics.DebuggerNonUserCode]get{
    return _usages; } }

   [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(_Result))]
   public UsagesQueryPipelineResult(global::System.Collections.Generic.IReadOnlyList<global::System.Tuple<global::Vallavan.Semantics.Link, string>> usages) {
      // Keeps the list reference rather than a copy, so changes made through another reference to
      // a mutable list show up in Usages.
      _usages = usages;
   }

   public override string ToString() {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<_Result,string>,global::Microsoft.FSharp.Core.Unit,string,string,_Result>("%+A")).Invoke(this);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
      int hash = 0;
      // The hash starts at 0, so the shift terms add nothing and the result is the list's hash
      // plus -1640531527. For example, a list hash of 1640531527 gives 0.
      hash = ((-1640531527) + (((global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<global::System.Tuple<Link, string>>>(comp, _usages)) + (((hash << 6)) + ((hash >> 2))))));
      return hash;
      } else return 0;
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public override int GetHashCode() {
      return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public bool Equals(_Result obj, global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
      if (obj != null) {
         // Passes the supplied comparer into F#'s generic equality over the two lists, so the
         // caller's comparer decides how the elements compare.
         return (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<global::System.Tuple<Link, string>>>(comp, _usages, obj._usages));
      } else
         return false;
      } else
         return !(obj != null);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
      _Result other = obj as _Result;
      if (other == null) {
         return false;
      } else {
         global::Vallavan.Prism.UsagesQueryPipelineResult self = this;
         return self.Equals(other, comp);
      }
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public bool Equals(_Result obj) {
      if (this != null) {
      if (obj != null) {
         // The typed Equals, and through it Equals(object), use F#'s ER equality helper on the
         // lists rather than a caller comparer. NoComparison means the record provides no
         // ordering.
         return (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Collections.Generic.IReadOnlyList<global::System.Tuple<Link, string>>>(_usages, obj._usages));
      } else
         return false;
      } else
         return !(obj != null);
   }

   [global::System.Runtime.CompilerServices.CompilerGenerated]
   public override bool Equals(object obj) {
      // A null or non-result object gives false; otherwise this defers to the typed ER equality
      // above.
      _Result other = obj as _Result;
      if (other == null) {
         return false;
      } else {
         return Equals(other);
      }
   }
}
