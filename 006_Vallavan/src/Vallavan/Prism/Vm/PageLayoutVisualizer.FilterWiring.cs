using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism.Vm;

public static partial class PageLayoutVisualizer
{
    /// Re-applies the field filter whenever the search text changes.
    internal static void WireSearchBox(
        TextBox searchBox,
        List<(string, string, FSharpOption<int>, UIElement)> fieldRows,
        List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty,
        FSharpRef<string> currentSearch,
        FSharpRef<FSharpOption<int>> currentExtFilter)
    {
        searchBox.TextChanged += (_, _) =>
        {
            // The shared ref is updated before filtering so the filter reads the new text together
            // with whatever extension filter the other handlers last stored.
            currentSearch.Value = searchBox.Text;
            applyFilter(fieldRows, collapseWhenEmpty, currentSearch, currentExtFilter, null);
        };
    }

    /// The "All" button clears the extension filter.
    internal static void WireAllButton(
        Button allBtn,
        List<(string, string, FSharpOption<int>, UIElement)> fieldRows,
        List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty,
        FSharpRef<string> currentSearch,
        FSharpRef<FSharpOption<int>> currentExtFilter)
    {
        allBtn.Click += (_, _) =>
        {
            // Search and extension filter live in separate refs, so clearing the extension keeps
            // the current search text applied.
            currentExtFilter.Value = FSharpOption<int>.None;
            applyFilter(fieldRows, collapseWhenEmpty, currentSearch, currentExtFilter, null);
        };
    }

    /// An extension button restricts the rows to that extension's source.
    internal static void WireExtensionButton(
        Button extBtn,
        List<(string, string, FSharpOption<int>, UIElement)> fieldRows,
        List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty,
        FSharpRef<string> currentSearch,
        FSharpRef<FSharpOption<int>> currentExtFilter,
        FSharpOption<int> extSrc)
    {
        extBtn.Click += (_, _) =>
        {
            // The button's own extension replaces any earlier one; filters from different buttons
            // never combine.
            currentExtFilter.Value = extSrc;
            applyFilter(fieldRows, collapseWhenEmpty, currentSearch, currentExtFilter, null);
        };
    }

    /// Shows or hides the data-type labels.
    internal static void WireDataTypeToggle(
        Button dtToggleBtn,
        List<UIElement> dtElements,
        FSharpRef<bool> showDataType)
    {
        dtToggleBtn.Click += (_, _) =>
        {
            // The flag is flipped once per click and then pushed to every label, so all labels
            // always share one visibility state.
            showDataType.Value = !showDataType.Value;
            foreach (var element in dtElements)
            {
                // Collapsed, not Hidden, so hidden labels give up their layout space.
                element.Visibility = showDataType.Value ? Visibility.Visible : Visibility.Collapsed;
            }
        };
    }

    /// All items of a FastTab, left column first.
    internal static FSharpList<FastTabItem> AllItems(FastTab t) =>
        ListModule.Append(t.Left, t.Right);

    /// Deferred launch of the visualizer with the given arguments.
    internal static Action LaunchLater(
        string objectName,
        PageLayout layout,
        FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
        FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>> onFindFieldUsages,
        FSharpOption<FSharpFunc<Tuple<string, PageLayout>, Unit>> onOpenPage,
        FSharpOption<Window> ownerWindow)
    {
        // Nothing is shown until the returned action runs; the arguments are captured now and
        // passed unchanged to showWindow each time it is invoked.
        return () => showWindow(objectName, layout, onNavigate, onFindFieldUsages, onOpenPage, ownerWindow, null);
    }
}
