using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Microsoft.FSharp.Control;
using Serilog;
using System.Windows;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;

/// <summary>
/// Represents UI view model of an object reference such as a table, page, or codeunit.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class ObjectReferenceViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel, Vallavan.Prism.Mvvm.Interfaces.IBookmarkable, Vallavan.Prism.Mvvm.Interfaces.IObjectGraphNodeProvider, Vallavan.Prism.ViewModel.IObjectReferenceViewModel
{
    internal FSharpOption<SourceLocation> sourceLocationOpt;
    internal QualifiableObjectReference qualifiableObjectRef;
    internal string name;
    internal ModuleViewModel moduleDefinition;
    internal IMemorySafeWorkspaceService context;
    internal CompilationUnitViewModel compilationUnit;
    internal ILogger logger;
    internal bool isHistoric;
    internal bool isBookmarked;
    internal bool hasSelectedCodeLines;
    internal FSharpValueOption<IReadOnlyList<ObjectPillViewModel>> cachedPills = FSharpValueOption<IReadOnlyList<ObjectPillViewModel>>.ValueNone;
    internal Lazy<FSharpValueOption<Int32>> lazySymbol;
    internal Lazy<FSharpOption<ObjectSymbolIndexNode>> lazyNode;
    internal Lazy<FSharpOption<QualifiedObjectReference>> qualifiedObjectRef;
    internal Lazy<FSharpOption<DeclarationReference>> declarationReference;
    internal Lazy<String> caption;
    internal Lazy<Boolean> isRemoved;
    internal Lazy<FSharpOption<ObjectReference>> extendsObject;
    internal Lazy<FSharpOption<ObjectReference>> sourceTable;
    internal Lazy<Int32> extendedByCount;
    internal Lazy<Int32> eventPublisherCount;
    internal Lazy<Int32> objectTopologicalSortOrder;
    internal AsyncValueViewModel toolTipUI;
    internal FSharpMap<string, string> compoundTerms = new(GraphTypeNameRenderer.CompoundTerms);
}
