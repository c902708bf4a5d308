using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.WorkspaceQuery;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.Outline;
using Vallavan.Workspace;
using System.Runtime.InteropServices;

namespace h.ae {

internal static partial class Container {
  /// <summary>
  /// Async step that runs computation and continues with OpenRenderedPageLayout, which receives the view model, module
  /// item and object name held here.
  /// </summary>
  [Serializable]
  internal sealed class BindOutlineQuery : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public WorkspaceViewModel @this;
    public ModuleItem<AlObject> mi;
    public string objectName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<OutlineQueryResult> computation;
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, new OpenRenderedPageLayout(this.@this, this.mi, this.objectName));
  }

#if OTHER_VERSION // another version of ReturnUnit; the built copy is in h.ae.WorkspaceEvents.cs
  [Serializable]
  internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    internal ReturnUnit() {
      
    }

    /// <summary>
    /// Completes the async step at once with unit.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => ctxt.OnSuccess((Unit)null);

    internal static readonly ReturnUnit Instance = new ReturnUnit();
  }
#endif

  [Serializable]
  internal sealed class MakeReturnUnit : FSharpFunc<Unit, FSharpAsync<Unit>> {
    internal MakeReturnUnit() {
      
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg56) => AsyncPrimitives.MakeAsync((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)ReturnUnit.Instance);

    internal static readonly MakeReturnUnit Instance = new MakeReturnUnit();
  }

  [Serializable]
  internal sealed class BindThenReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;
    internal BindThenReturn(FSharpAsync<Unit> computation) {
      this.computation = computation;
    }

    /// <summary>
    /// Runs computation, then ends with an async that returns unit, so the result of the chain is
    /// unit whatever the bound step did.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, MakeReturnUnit.Instance);
  }

  [Serializable]
  internal sealed class CanDumpSymbolIndex<T> : FSharpFunc<T, bool> {
    internal CanDumpSymbolIndex() {
      
    }

    /// <summary>
    /// The symbol index dump is always enabled.
    /// </summary>
    public override bool Invoke(T _arg57) => true;

    internal static readonly CanDumpSymbolIndex<T> Instance = new CanDumpSymbolIndex<T>();
  }

  [Serializable]
  internal sealed partial class DumpSymbolIndex<T> : FSharpFunc<T, Unit> {
    public WorkspaceViewModel @this;
    public override Unit Invoke(T _arg58) {
      this.@this.Context.WorkspaceDialogService.DumpSymbolIndex();
      return (Unit)null;
    }
  }

  [Serializable]
  internal sealed class CanDumpProceduralInsights<T> : FSharpFunc<T, bool> {
    internal CanDumpProceduralInsights() {
      
    }

    /// <summary>
    /// The procedural insights dump is always enabled.
    /// </summary>
    public override bool Invoke(T _arg59) => true;

    internal static readonly CanDumpProceduralInsights<T> Instance = new CanDumpProceduralInsights<T>();
  }

  [Serializable]
  internal sealed class DumpProceduralInsights<T> : FSharpFunc<T, Unit> {
    public WorkspaceViewModel @this;
    public override Unit Invoke(T _arg60) {
      this.@this.Context.WorkspaceDialogService.DumpProceduralInsights();
      return (Unit)null;
    }
  }

  [Serializable]
  internal sealed class ThrowTestExceptionCommand : FSharpFunc<object, FSharpAsync<Unit>> {
    internal ThrowTestExceptionCommand() {
      
    }

    public override FSharpAsync<Unit> Invoke(object _arg80) {
      // Delay defers the throw until the async runs, so building the command does not throw; the
      // exception surfaces on the path that executes the async.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(ThrowTestException.Instance); 
    }

    internal static readonly ThrowTestExceptionCommand Instance = new ThrowTestExceptionCommand();
  }

  [Serializable]
  internal sealed class ThrowTestException : FSharpFunc<Unit, FSharpAsync<Unit>> {
    internal ThrowTestException() {
      
    }

    /// <summary>
    /// Throws a three-level exception chain so that handlers and dialogs can be checked for how
    /// they show inner exceptions.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) => throw new InvalidOperationException("Ooops, something went wrong. This is a test of exception handling.", new Exception("Inner exception test", new Exception("Inner inner exception test")));

    internal static readonly ThrowTestException Instance = new ThrowTestException();
  }

  [Serializable]
  internal sealed class SweepAllObjects : FSharpFunc<object, Unit> {
    public WorkspaceViewModel @_;
    internal SweepAllObjects(WorkspaceViewModel @_) {
      this.@_ = @_;
    }

    public override Unit Invoke(object _arg81) {
      // Sweep over all objects; it differs from the active and static sweeps only in the first two
      // options, which are both false here.
      @_.workspaceService.WorkspaceDialogService.ObjectSweep(new ObjectSweepOptions(false, false, 1, false, false, 0, false));
      return (Unit)null;
    }
  }

  [Serializable]
  internal sealed class SweepActiveObjects : FSharpFunc<object, Unit> {
    public WorkspaceViewModel @_;
    internal SweepActiveObjects(WorkspaceViewModel @_) {
      this.@_ = @_;
    }

    public override Unit Invoke(object _arg82) {
      var dialog = @_.workspaceService.WorkspaceDialogService;
      // Same options as the full sweep except that the first flag is true.
      dialog.ObjectSweep(new ObjectSweepOptions(true, false, 1, false, false, 0, false));
      return (Unit)null;
    }
  }

  [Serializable]
  internal sealed class SweepStaticObjects : FSharpFunc<object, Unit> {
    public WorkspaceViewModel @_;
    internal SweepStaticObjects(WorkspaceViewModel @_) {
      this.@_ = @_;
    }

    public override Unit Invoke(object _arg83) {
      var dialog = @_.workspaceService.WorkspaceDialogService;
      // Same options as the full sweep except that the second flag is true.
      dialog.ObjectSweep(new ObjectSweepOptions(false, true, 1, false, false, 0, false));
      return (Unit)null;
    }
  }

  [Serializable]
  internal sealed partial class CharToString : FSharpFunc<char, string> {
    internal CharToString() {
      
    }

    internal static readonly CharToString Instance = new CharToString();
  }

  [Serializable]
  internal sealed class JoinWithComma : OptimizedClosures.FSharpFunc<string, string, string> {
    internal JoinWithComma() {
      
    }

    public override string Invoke(string s1, string s2) {
      // An empty first string returns the second unchanged, so folding from "" over ["a"; "b"]
      // gives "a, b" without a leading separator. A null first string is not treated as empty and
      // yields ", " followed by the second.
      if (s1 != null && s1.Length == 0) {
        return s2;
      }

      return s1 + ", " + s2;
    }

    internal static readonly JoinWithComma Instance = new JoinWithComma();
  }

  [Serializable]
  internal sealed class HasTypeCount : FSharpFunc<OutlineFilterTypeInfo, bool> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public OutlineFilterViewModel @this;
    /// <summary>
    /// True when the type occurs in the current outline, judged by whether typeCounts has an entry
    /// for it.
    /// </summary>
    public override bool Invoke(OutlineFilterTypeInfo info) => @this.typeCounts.ContainsKey(info.Type);
  }

  [Serializable]
  internal sealed class IsTypeShown : FSharpFunc<OutlineFilterType, bool> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public OutlineFilterViewModel @this;
    /// <summary>
    /// True when the type is not in the hidden set Hidden.
    /// </summary>
    public override bool Invoke(OutlineFilterType filterType) => !@this.state.Hidden.Contains(filterType);
  }

  [Serializable]
  internal sealed class IsInGroup : FSharpFunc<OutlineFilterTypeInfo, bool> {
    public OutlineTypeGroup group;
    internal IsInGroup(OutlineTypeGroup group) {
      this.group = group;
    }

    /// <summary>
    /// Matches the group with F# generic structural equality.
    /// </summary>
    public override bool Invoke(OutlineFilterTypeInfo info) => info.Group.Equals(group, LanguagePrimitives.GenericEqualityComparer);
  }

  [Serializable]
  internal sealed class IsPresetApplicable : FSharpFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, bool> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public OutlineFilterViewModel @this;
    public FSharpSet<OutlineFilterType> allTypes;
    /// <summary>
    /// A preset is applicable when it is "All", or when its type set is non-empty and either its
    /// types differ from allTypes or its access set differs from allAccess. A preset with an empty
    /// type set is never applicable unless it is "All".
    /// </summary>
    public override bool Invoke(Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>> tupledArg) {
      var preset = tupledArg.Item1;
      var key = tupledArg.Item2;
      var types = tupledArg.Item3;
      var access = tupledArg.Item4;
      if (String.Equals(preset, "All")) {
        return true;
      }

      if (!types.IsEmpty) {
        var v = types;
        var allTypes = this.allTypes;
        // Generic structural equality compares the two sets by content, so a preset whose types
        // match allTypes only counts if its access set narrows allAccess.
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpSet<OutlineFilterType>>(v, allTypes)) return true;
        var allAccess = @this.allAccess;
        return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpSet<ProcedureAccess>>(access, allAccess);
      } else {
        return false;
      }
    }
  }

  [Serializable]
  internal sealed class PresetSelection : FSharpFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, Tuple<FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>> {
    internal PresetSelection() {
      
    }

    /// <summary>
    /// Drops the name and key of a preset and keeps only its type and access sets.
    /// </summary>
    public override Tuple<FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>> Invoke(Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>> tupledArg) {
      var preset = tupledArg.Item1;
      var key = tupledArg.Item2;
      var types = tupledArg.Item3;
      var access = tupledArg.Item4;
      return new Tuple<FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>(types, access);
    }

    internal static readonly PresetSelection Instance = new PresetSelection();
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class TypeToggleGetter {
    public OutlineFilterViewModel @this;
    public OutlineFilterTypeInfo info;
    internal bool Invoke() => !@this.state.Hidden.Contains(info.Type);
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class TypeToggleSetter {
    public OutlineFilterViewModel @this;
    public OutlineFilterTypeInfo info;
    internal void Invoke(bool value) {
      var state = @this.state;
      // The set in Hidden holds hidden types, so turning a toggle on removes the type from it and
      // turning it off adds it back; the getter reads it the same inverted way.
      var types = value ? state.Hidden.Remove(info.Type) : state.Hidden.Add(info.Type);
      // The state is replaced with a new OutlineFilterState that copies the other three fields
      // unchanged, and SetState receives that replacement.
      @this.SetState(new OutlineFilterState(types, state.Access, state.Obsolete, state.ExtensionChangesOnly));
    }
  }

  [Serializable]
  internal sealed class BuildFilterGroup : FSharpFunc<Tuple<OutlineTypeGroup, string>, FSharpOption<OutlineFilterGroup>> {
    public OutlineFilterViewModel @this;
    public override FSharpOption<OutlineFilterGroup> Invoke(Tuple<OutlineTypeGroup, string> tupledArg) {
      var group = tupledArg.Item1;
      var name = tupledArg.Item2;
      OutlineFilterItemViewModel[] matchValue;
      // Only types in this group that also have an entry in typeCounts get an item; a type with no
      // count in the current outline is left out.
      var array = ArrayModule.Filter(new IsCountedInGroup(this.@this, group), OutlineFilterTypes.all);
      if ((object)array == null) {
        throw new ArgumentNullException("array");
      }

      OutlineFilterItemViewModel[] result;
      var length = array.Length;
      OutlineFilterItemViewModel[] result_1;
      if (length == 0)
        result_1 = System.Array.Empty<OutlineFilterItemViewModel>();
      else
        result_1 = new OutlineFilterItemViewModel[length];
      result = result_1;
      length = 0;
      // Maps each type in array to one toggle item by index; when array is empty the loop does not
      // run and the result is the shared empty array.
      while (length < result.Length) {
        result[length] = af.ae.Container.CreateFilterItem(this.@this, array[length]);
        length = length + 1;
      }

      matchValue = result;
      // A group with no counted types yields None rather than an empty group, so groups whose
      // element types never occur produce no panel section.
      return matchValue.Length == 0 ? null : FSharpOption<OutlineFilterGroup>.Some(new OutlineFilterGroup(name, ObservableList.Of(matchValue)));
    }
  }

  [Serializable]
  internal sealed partial class IsCountedInGroup : FSharpFunc<OutlineFilterTypeInfo, bool> {
    public OutlineFilterViewModel @this;
    public OutlineTypeGroup group;
    internal IsCountedInGroup(OutlineFilterViewModel @this, OutlineTypeGroup group) { this.@this = @this; this.group = group; }
    public override bool Invoke(OutlineFilterTypeInfo info) {
      // Requires both group membership and a count, so a type in the group with no entry in
      // typeCounts is not counted.
      if (info.Group.Equals(group, LanguagePrimitives.GenericEqualityComparer)) {
        return @this.typeCounts.ContainsKey(info.Type);
      }

      return false;
    }
  }

  [Serializable]
  internal sealed class HasAccessCount : FSharpFunc<ProcedureAccess, bool> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpMap<ProcedureAccess, int> objectArg;
    internal HasAccessCount(FSharpMap<ProcedureAccess, int> objectArg) {
      this.objectArg = objectArg;
    }

    /// <summary>
    /// True when the access level has an entry in the map, whatever its count.
    /// </summary>
    public override bool Invoke(ProcedureAccess key) => objectArg.ContainsKey(key);
  }

  [Serializable]
  internal sealed class BuildAccessItem : FSharpFunc<ProcedureAccess, OutlineFilterItemViewModel> {
    public OutlineFilterViewModel @this;
    public override OutlineFilterItemViewModel Invoke(ProcedureAccess access) {
      var key = OutlineFilterTypes.accessName(access);
      // The indexer on accessCounts expects an entry for this access level, so items should only
      // be built for levels that passed HasAccessCount.
      return new OutlineFilterItemViewModel(access, key, "", "OutlineFilterPanel_Access" + key + "ToggleButton", this.@this.accessCounts[access], new AccessToggleGetter(this.@this, access).Invoke, new AccessToggleSetter(this.@this, access).Invoke);
    }
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed partial class AccessToggleGetter {
    public OutlineFilterViewModel @this;
    public ProcedureAccess access;
    internal AccessToggleGetter(OutlineFilterViewModel @this, ProcedureAccess access) { this.@this = @this; this.access = access; }
    /// <summary>
    /// True when the access level is in the selected set Access.
    /// </summary>
    internal bool Invoke() => this.@this.state.Access.Contains(access);
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed partial class AccessToggleSetter {
    public OutlineFilterViewModel @this;
    public ProcedureAccess access;
    internal AccessToggleSetter(OutlineFilterViewModel @this, ProcedureAccess access) { this.@this = @this; this.access = access; }
    internal void Invoke(bool value) {
      var state = @this.state;
      // Unlike the type toggles, Access holds the selected access levels, so turning a toggle on adds
      // the level and turning it off removes it.
      var accessSet = value ? state.Access.Add(access) : state.Access.Remove(access);
      @this.SetState(new OutlineFilterState(state.Hidden, accessSet, state.Obsolete, state.ExtensionChangesOnly));
    }
  }

  [Serializable]
  internal sealed class PresetToOption : FSharpFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, FilterOption<string>> {
    internal PresetToOption() {
      
    }

    public override FilterOption<string> Invoke(Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>> tupledArg) {
      var preset = tupledArg.Item1;
      var key = tupledArg.Item2;
      var types = tupledArg.Item3;
      var access = tupledArg.Item4;
      // The automation name is built from the preset name, for example
      // "OutlineFilterPanel_PresetAll" for the "All" preset.
      return new FilterOption<string>(preset, key, "OutlineFilterPanel_Preset" + preset);
    }

    internal static readonly PresetToOption Instance = new PresetToOption();
  }

  [Serializable]
  internal sealed class IsPresetSelected : FSharpFunc<FilterOption<string>, bool> {
    public OutlineFilterViewModel @this;
    public FSharpSet<OutlineFilterType> shown;
    public FSharpList<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>> definitions;
    public override bool Invoke(FilterOption<string> option) => af.ae.Container.HasMatchingPreset(@this, shown, option, definitions);
  }

  [Serializable]
  internal sealed partial class PresetMatchesOption : FSharpFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, bool> {
    public FilterOption<string> value;
    internal PresetMatchesOption(FilterOption<string> value) {
      this.value = value;
    }
  }
}
}
