using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Semantics;
using Vallavan.Syntax;
using SearchClosures = Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch;

namespace Vallavan.Prism.ViewModel;

public sealed partial class BuiltInFunctionSearchViewModel
{
    /// <summary>The record methods the catalogue offers, grouped by their record operation (RimdOf).</summary>
    internal static readonly string[] catalogue =
    {
        "Get", "Find", "FindFirst", "FindLast", "FindSet", "Next", "IsEmpty", "Count", "CountApprox",
        "CalcFields", "CalcSums", "SetAutoCalcFields", "ReadIsolation",
        "Insert",
        "Modify", "ModifyAll", "Rename",
        "Delete", "DeleteAll",
    };

    /// <summary>
    /// The search over the catalogue for one object (targetObjectSymbol): the catalogue view is
    /// filtered by the filter text, the chosen view shows the chosen functions.
    /// </summary>
    public BuiltInFunctionSearchViewModel(IMemorySafeWorkspaceService workspaceService, int targetObjectSymbol)
        : base(PageNavigationItems.Provider, PrismSettings.Instance, "Built-in functions")
    {
        this.workspaceService = workspaceService;
        this.targetObjectSymbol = targetObjectSymbol;
        this.searchFilterExpression = "";
        this.systemFunctionViewModels = catalogue
            .Select(name => new BuiltInFunctionViewModel
            {
                systemFunction = BuiltInFunctionDefinition.Of(name, TypeId.Object),
                parent = this,
            })
            .ToList();
        this.systemFunctionsView = newView(new SearchClosures.NameMatchesFilter { @this = this });
        this.systemFunctionsChosenView = newView(SearchClosures.IsChosen.Instance);
    }

    /// <summary>True while at least one function of the catalogue is chosen.</summary>
    public bool AnySelected => systemFunctionViewModels.Any(function => function.chosen);

    internal bool CanSearch(object _) => AnySelected;

    internal void Search(object _) => Search();

    /// <summary>
    /// Opens the usages window for the chosen functions, searching the target object only.
    /// </summary>
    public void Search()
    {
        var names = ListModule.OfSeq(systemFunctionViewModels.Where(function => function.chosen).Select(function => function.systemFunction.Name));
        if (names.IsEmpty)
        {
            return;
        }
        workspaceService.WorkspaceDialogService.UsagesWindow(
            new DeclarationReferenceSearchOptions(
                DeclarationTarget.NewBuiltInFunctions(names, workspaceService.Symbols.Object(targetObjectSymbol).QualifiedNameReference),
                FSharpValueOption<int>.ValueNone,
                SearchObjectFilter.NewSingle(targetObjectSymbol),
                FSharpValueOption<bool>.ValueNone,
                SearchClosures.AcceptAnyLink.Instance),
            null);
    }

    /// <summary>The declaration's path as the user interface shows it, while it is worked out.</summary>
    internal AsyncValueViewModel PathUiAsync(DeclarationReference declarationReference) =>
        workspaceService.GetDeclarationPathUiAsync(declarationReference, null, null).ToAsyncValueViewModel<object>(null);
}
