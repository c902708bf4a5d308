/*
 * Builds NodePathViewModel instances for the Prism view. Create fills one from ready-made full and
 * compacted step trees, a namespace, an optional link and an optional compilation unit, and wires
 * up a navigate command. CreateForBuiltInFunction works out those inputs for a built-in function:
 * it resolves an optional Scope to a symbol index through TryResolveSymbol, turns that into a
 * qualified reference and namespace, and hangs a static or instance function step under a data
 * type step. The nested closure classes carry the workspace, link or symbol index into FSharpFunc
 * values that the command and the reference mapping use.
 */
using System;
using System.Diagnostics;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using static Vallavan.Semantics.ScopeModule;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
[global::Microsoft.FSharp.Core.AutoOpen]
public static class NodePathViewModelMapExtensions
{
  /// <summary>
  /// Either option parameter may be null (F# None); link is captured unchecked by the navigate and
  /// can-navigate functions, and compilationUnit only supplies the file path.
  /// </summary>
  public static NodePathViewModel Create(IMemorySafeWorkspaceService workspace, NodePathStepViewModel fullRoot, NodePathStepViewModel compactedRoot, NamespaceNameViewModel namespce, [Microsoft.FSharp.Core.OptionalArgument] FSharpOption<Link> link, [Microsoft.FSharp.Core.OptionalArgument] FSharpOption<CompilationUnitInfo> compilationUnit)
  {
    NodePathViewModel NodePathViewModel = new NodePathViewModel();
    // Root starts as the full tree, FullRoot and CompactedRoot keep both variants, and
    // RememberNamespace holds a second copy of the namespace.
    NodePathViewModel.Root = fullRoot;
    NodePathViewModel.FullRoot = fullRoot;
    NodePathViewModel.CompactedRoot = compactedRoot;
    NodePathViewModel.Namespace = namespce;
    NodePathViewModel.RememberNamespace = namespce;
    // Compact mode is on only when both roots are the same instance, as in
    // CreateForBuiltInFunction, which passes one data type step for both.
    NodePathViewModel.IsCompactMode = object.ReferenceEquals(fullRoot, compactedRoot);
    string filePath = null;
    if (compilationUnit != null)
      filePath = compilationUnit.Value.Filestamp.Path.Name;
    NodePathViewModel.CompilationUnitFilePath = filePath;
    // The action and the can-execute predicate are built from the same link, so both see one
    // captured option.
    NodePathViewModel.NavigateCommand = Command.Sync<object>(Navigate<object>(workspace, link), FSharpOption<FSharpFunc<object, bool>>.Some(CanNavigate<object>(link)));
    return NodePathViewModel;
  }

  /// <summary>
  /// A null scopeOpt yields a static function step and no symbol; with a scope, the shape of the
  /// scope picks the step, and a resolved symbol adds a qualified reference and a namespace.
  /// </summary>
  public static NodePathViewModel CreateForBuiltInFunction(IMemorySafeWorkspaceService workspace, BuiltInFunctionDefinition bifd, [Microsoft.FSharp.Core.OptionalArgument] FSharpOption<Scope> scopeOpt)
  {
    FSharpValueOption<Scope> valueOption;
    if (scopeOpt != null)
      valueOption = FSharpValueOption<Scope>.NewValueSome(scopeOpt.Value);
    else
      valueOption = FSharpValueOption<Scope>.ValueNone;
    // TryResolveSymbol reads voption.Item without checking, so it is called only after Tag 1
    // (ValueSome) is confirmed here.
    FSharpValueOption<int> symbol;
    if (valueOption.Tag == 1)
      symbol = TryResolveSymbol(workspace, valueOption, null);
    else
      symbol = FSharpValueOption<int>.ValueNone;
    // Maps a symbol index to its object's QualifiedNameReference through the workspace symbol
    // index, and is invoked only when a symbol was resolved.
    FSharpFunc<int, QualifiedObjectReference> fsharpFunc = new NodePathViewModelMapExtensions.QualifiedNameReferenceClosure(workspace.Symbols);
    FSharpValueOption<QualifiedObjectReference> reference;
    if (symbol.Tag == 1)
      reference = FSharpValueOption<QualifiedObjectReference>.NewValueSome(fsharpFunc.Invoke(symbol.Item));
    else
      reference = FSharpValueOption<QualifiedObjectReference>.ValueNone;
    TypeId typeId = bifd.TypeId;
    // Only an Object type id with a scope is re-examined: when the scope's type definition exists
    // and has tag 37, the step is typed as Interface instead.
    if (bifd.TypeId == TypeId.Object && scopeOpt != null)
    {
      FSharpOption<TypeDefinition> typeDefinition = scopeOpt.Value.TryGetTypeDefinition;
      if (typeDefinition != null && typeDefinition.Value.Tag == 37)
        typeId = TypeId.Interface;
    }
    DataTypeStepViewModel dataTypeStep = NodePathStepViewModelMapExtensions.builtInFunctionTypeStep(typeId, reference);
    NodePathStepViewModel nodePathStepViewModel;
    if (scopeOpt == null)
      nodePathStepViewModel = NodePathStepViewModelMapExtensions.staticBuiltInFunctionStep(bifd);
    else
    {
      Scope scope = scopeOpt.Value;
      // A match on any of the first three scope tests makes an instance step that keeps the scope;
      // the __n121b67b9ca1d865782ee7049 test alone gives a static step, as with no scope; the
      // __nc162904b03e45d399bbea191 test and any other shape throw.
      if (ScopeModule.__n5ed7c4179ea2645e91f7f32d(scope).Tag == 1 || ScopeModule.__na16188be5bb4a66ef763cf8c(scope).Tag == 1 || ScopeModule.__n3dae2c905c8337824f046698(scope).Tag == 1)
        nodePathStepViewModel = NodePathStepViewModelMapExtensions.instanceBuiltInFunctionStep(bifd, scopeOpt);
      else if (ScopeModule.__n121b67b9ca1d865782ee7049(scope).Tag == 1)
        nodePathStepViewModel = NodePathStepViewModelMapExtensions.staticBuiltInFunctionStep(bifd);
      else if (ScopeModule.__nc162904b03e45d399bbea191(scope).Tag == 1)
        throw new Exception("Unexpected scope");
      else
        throw new Exception("Incomplete match");
    }
    // Both stay null unless a symbol resolved and its compilation unit has a namespace, so the
    // namespace and the tooltip file path appear together or not at all.
    NamespaceNameViewModel namespce1 = null;
    FSharpOption<CompilationUnitInfo> compilationUnit1 = null;
    if (symbol.Tag == 1)
    {
      CompilationUnitInfo compilationUnitInfo = workspace.Symbols.CompilationUnit(symbol.Item);
      FSharpOption<QualifiedName> qualifiedName = compilationUnitInfo.Namespace;
      if (qualifiedName != null)
      {
        namespce1 = NamespaceNameViewModelMapExtensions.ofQualifiedName(workspace, qualifiedName.Value);
        compilationUnit1 = FSharpOption<CompilationUnitInfo>.Some(compilationUnitInfo);
      }
    }
    ((TreeNodeViewModel) dataTypeStep).AddChild<NodePathStepViewModel>(nodePathStepViewModel);
    // No link is passed, so the navigate command captures None; the settings flag decides whether
    // the compilation unit reaches the tooltip file path.
    return PrismSettings.Instance.ShowCompilationUnitInToolTips ? Create(workspace, dataTypeStep, dataTypeStep, namespce1, null, compilationUnit1) : Create(workspace, dataTypeStep, dataTypeStep, namespce1, null, null);
  }

  internal static FSharpFunc<T, bool> CanNavigate<T>(FSharpOption<Link> link) => new NodePathViewModelMapExtensions.CanNavigateClosure<T>(link);

  internal static FSharpFunc<T, Unit> Navigate<T>(
    IMemorySafeWorkspaceService workspace,
    FSharpOption<Link> link)
  {
    return new NodePathViewModelMapExtensions.NavigateClosure<T>(workspace, link);
  }

  /// <summary>
  /// Returns ValueNone when the scope yields no resolvable object; unitVar is not read.
  /// </summary>
  internal static FSharpValueOption<int> TryResolveSymbol(
    IMemorySafeWorkspaceService workspace,
    FSharpValueOption<Scope> voption,
    Unit unitVar)
  {
    Scope scope = voption.Item;
    // This test is checked first: the tuple's second item and the object reference derived from
    // the type definition go to TryObjectSymbol, and a missing reference gives ValueNone.
    FSharpValueOption<Tuple<TypeDefinition, int, FSharpOption<ScopeMetadata>>> expectedType = ScopeModule.__n5ed7c4179ea2645e91f7f32d(scope);
    if (expectedType.Tag == 1)
    {
      int num = expectedType.Item.Item2;
      TypeDefinition typeDefinition = expectedType.Item.Item1;
      FSharpValueOption<ObjectReference> objectReference = Vallavan.Syntax.Extensions.__n4513c889cf724ffe3b16df8f(typeDefinition);
      if (objectReference.Tag != 1)
        return FSharpValueOption<int>.ValueNone;
      return workspace.Symbols.TryObjectSymbol(num, objectReference.Item);
    }
    // Neither of these two scope shapes ever resolves a symbol.
    if (ScopeModule.__nc162904b03e45d399bbea191(scope).Tag == 1 || ScopeModule.__n121b67b9ca1d865782ee7049(scope).Tag == 1)
      return FSharpValueOption<int>.ValueNone;
    FSharpValueOption<Tuple<Identifier, FSharpOption<QualifiedObjectReference>>> call = ScopeModule.__na16188be5bb4a66ef763cf8c(scope);
    // A __na16188be5bb4a66ef763cf8c match without a qualified reference stops here, before the
    // fallback below.
    if (call.Tag == 1 && call.Item.Item2 == null)
      return FSharpValueOption<int>.ValueNone;
    // Otherwise the reference comes from the __na16188be5bb4a66ef763cf8c match if present, else
    // from __n3dae2c905c8337824f046698, and a scope matching neither throws.
    FSharpValueOption<Tuple<Identifier, FSharpOption<QualifiedObjectReference>>> callAgain = ScopeModule.__na16188be5bb4a66ef763cf8c(scope);
    QualifiedObjectReference qualifiedObjectReference;
    if (callAgain.Tag == 1 && callAgain.Item.Item2 != null)
      qualifiedObjectReference = callAgain.Item.Item2.Value;
    else
    {
      FSharpValueOption<QualifiedObjectReference> contextFreeCall = ScopeModule.__n3dae2c905c8337824f046698(scope);
      if (contextFreeCall.Tag != 1)
        throw new Exception("Incomplete match");
      qualifiedObjectReference = contextFreeCall.Item;
    }
    return workspace.Symbols.TryContextFreeObjectSymbol(qualifiedObjectReference);
  }

  [global::System.Serializable]
  internal sealed class CanNavigateClosure<T> : FSharpFunc<T, bool>
  {
    /// <summary>
    /// May hold None and is stored exactly as passed in.
    /// </summary>
    public FSharpOption<Link> link;

    [DebuggerNonUserCode]
    internal CanNavigateClosure(FSharpOption<Link> link) => this.link = link;
  }

  [global::System.Serializable]
  internal sealed class NavigateClosure<T> : FSharpFunc<T, Unit>
  {
    public IMemorySafeWorkspaceService workspace;
    public FSharpOption<Link> link;

    [DebuggerNonUserCode]
    internal NavigateClosure(IMemorySafeWorkspaceService workspace, FSharpOption<Link> link)
    {
      this.workspace = workspace;
      this.link = link;
    }

    public override Unit Invoke(T argument)
    {
      // Builds the options from the captured link's value with the other two options null and
      // hands them to the workspace navigator; the command argument is ignored.
      LinkNavigationOptions options = new LinkNavigationOptions(this.link.Value, null, null);
      this.workspace.Navigator.GoTo(options);
      return (Unit) null;
    }
  }

  [global::System.Serializable]
  internal sealed class QualifiedNameReferenceClosure : FSharpFunc<int, QualifiedObjectReference>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public WorkspaceSymbolIndex objectArg;

    [DebuggerNonUserCode]
    internal QualifiedNameReferenceClosure(WorkspaceSymbolIndex objectArg) => this.objectArg = objectArg;

    /// <summary>
    /// Looks up the object for the index in the captured symbol index and returns only its
    /// qualified name reference.
    /// </summary>
    public override QualifiedObjectReference Invoke(int symbol) => this.objectArg.Object(symbol).QualifiedNameReference;
  }
}
