/*
 * Builds the code line search window's model and the step objects its search is made of. The
 * constructor starts with empty results, forest, preview and chips, and with the all-objects
 * scope. Because the search loop writes fields directly, scope changes, cancellation and the type
 * filter raise their bound properties by hand, mostly through UpdateBindings. Each chip calls back
 * through its onToggled function. The filter compares the chips with rootTypes, which maps each
 * root row of the forest to a type order. Each FindCodeLines step captures the view model and the
 * state it needs. ResultsAction copies the results out as text.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;
using CodeSearch = Vallavan.Prism.FindCode.CodeSearch;

// The code line search's window model: its construction and the members its other pieces
// (FindCodeLines.cs, FindCodeLinesViewModel.cs, the workspace dialogs) call.
public partial class FindCodeLinesViewModel
{
    public FindCodeLinesViewModel(IAppWorkspace context, string windowTitle)
    {
        // The module's initialization publishes the scope options (SearchScopeOption.All) the
        // window offers; reading its flag runs it before the window first asks for them.
        _ = FindCodeLines.init;
        this.windowTitle = windowTitle;
        this.context = context;
        // The logger is taken from the application once, here, not looked up on each use.
        this.logger = context.Application.Logger;
        this.results = new ObservableCollection<UsageViewModel>();
        this.forest = new ObservableForest();
        this.searchText = "";
        this.searchScope = SearchScopeEnum.AllObjects;
        this.progress = new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);
        this.previewLines = new ObservableCollection<CodePreviewLine>();
        this.previewTitle = "";
        this.statusText = "";
        this.stopwatch = new Stopwatch();
        this.typeChips = new ObservableCollection<ObjectTypeChipViewModel>();
        // Each root row maps to the int that applyTypeFilter compares with the ints ChipOrder
        // gives for the chips.
        this.rootTypes = new Dictionary<ObservableTreeNode, int>();
        // Lines shown above and below a match in the preview.
        this.previewContextLines = 3;
    }

    public string WindowTitle => this.windowTitle;

    /// <summary>Which objects the next search reads (the open object, the filtered ones, all).</summary>
    public SearchScopeEnum SearchScope
    {
        get => this.searchScope;
        set
        {
            // Setting the scope it already has raises nothing and leaves the commands' bindings as
            // they were.
            if (this.searchScope != value)
            {
                this.searchScope = value;
                // SelectedScopeOption is raised with SearchScope, and UpdateBindings then
                // refreshes the commands and status.
                OnPropertiesChanged(nameof(SearchScope), nameof(SelectedScopeOption));
                UpdateBindings();
            }
        }
    }

    /// <summary>The search loop writes the fields directly, so the bound properties are raised together.</summary>
    internal void UpdateBindings()
    {
        // Both the command properties and the values are raised, so every binding re-reads them
        // after a batch of field writes; StatusText and Progress are passed as plain strings.
        OnPropertiesChanged(
            nameof(CanSubmitSearch),
            nameof(HasResults),
            nameof(SearchCommand),
            nameof(CancelCommand),
            nameof(CopyToClipboardCommand),
            "StatusText",
            "Progress");
    }

    /// <summary>Cancels the running search once; the search's finish step clears the flags.</summary>
    public void CancelSearch()
    {
        // With no search running, or while a cancel is already under way, the call does nothing.
        if (this.searching && !this.cancelling)
        {
            // The flag is set before TryCancel, so a call made while cancelling stops at the
            // guard; with no current operation only the flag and bindings change.
            this.cancelling = true;
            this.currentOp?.TryCancel();
            UpdateBindings();
        }
    }

    /// <summary>Shows the object rows whose type's chip is checked and hides the others.</summary>
    internal void applyTypeFilter()
    {
        // Only the unchecked chips' orders go into the set. For example, with chips of orders 1
        // and 2 and only chip 2 unchecked, the set is {2}: roots mapped to 2 are hidden and roots
        // mapped to 1 are shown.
        var hidden = new HashSet<int>(SeqModule.Map(FindCodeLines.ChipOrder.Instance, SeqModule.Filter(FindCodeLines.ChipUnchecked.Instance, this.typeChips)));
        foreach (var root in this.rootTypes)
        {
            root.Key.IsVisible = !hidden.Contains(root.Value);
        }
        // Only HasResults is raised here; the roots' visibility flags raise their own changes.
        OnPropertyChanged(nameof(HasResults));
    }
}

// One chip per object type among the results: its count and whether its rows are shown.
public partial class ObjectTypeChipViewModel
{
    /// <summary>
    /// The chip keeps the object reference for its sort order and the callback it runs when
    /// toggled.
    /// </summary>
    public ObjectTypeChipViewModel(ObjectReference oref, FSharpFunc<Unit, Unit> onToggled)
    {
        this.oref = oref;
        this.onToggled = onToggled;
        // A new chip shows its rows.
        this.isChecked = true;
    }

    public int Count
    {
        get => this.count;
        set
        {
            // An unchanged count raises nothing; ToolTip is raised with Count.
            if (this.count != value)
            {
                this.count = value;
                OnPropertiesChanged(nameof(Count), nameof(ToolTip));
            }
        }
    }

    /// <summary>Toggling the chip re-applies the type filter (onToggled).</summary>
    public bool IsChecked
    {
        get => this.isChecked;
        set
        {
            // Setting the same state does not run the callback, so the filter is not re-applied
            // needlessly.
            if (this.isChecked != value)
            {
                this.isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                // The callback runs after the new value is stored and raised, so the filter reads
                // the chip's new state.
                this.onToggled.Invoke(null);
            }
        }
    }

    /// <summary>
    /// The chip's order comes from its object reference.
    /// </summary>
    public int TypeSortOrder => this.oref.TypeSortOrder;
}

internal static partial class FindCodeLines
{
    internal sealed partial class IsCurrentScope
    {
        internal IsCurrentScope(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class InSearchScope
    {
        internal InSearchScope(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class NavigateToObject
    {
        internal NavigateToObject(FindCodeLinesViewModel @this, ObjectReference oref)
        {
            this.@this = @this;
            this.oref = oref;
        }
    }

    internal sealed partial class ShowProgress
    {
        internal ShowProgress(FindCodeLinesViewModel @this, OperationViewModel op, CancellationToken ct, ProgressInfo info)
        {
            this.@this = @this;
            this.op = op;
            this.ct = ct;
            this.info = info;
        }
    }

    internal sealed partial class SearchProgress
    {
        internal SearchProgress(FindCodeLinesViewModel @this, Dispatcher dispatcher, OperationViewModel op, CancellationToken ct)
        {
            this.@this = @this;
            this.dispatcher = dispatcher;
            this.op = op;
            this.ct = ct;
        }
    }

    internal sealed partial class AddUsageOnUi
    {
        internal AddUsageOnUi(FindCodeLinesViewModel @this, Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes, Dictionary<string, ObservableTreeNode> declNodes, List<ObjectReference> objectOrder, WorkspaceSymbolIndex symIndex, CancellationToken ct, UsageViewModel vm)
        {
            this.@this = @this;
            this.objectNodes = objectNodes;
            this.declNodes = declNodes;
            this.objectOrder = objectOrder;
            this.symIndex = symIndex;
            this.ct = ct;
            this.vm = vm;
        }
    }

    internal sealed partial class HandleMatch
    {
        internal HandleMatch(FindCodeLinesViewModel @this, Dictionary<string, NodePathStepViewModel> cache, Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes, Dictionary<string, ObservableTreeNode> declNodes, List<ObjectReference> objectOrder, WorkspaceSymbolIndex symIndex, Dispatcher dispatcher, CancellationToken ct)
        {
            this.@this = @this;
            this.cache = cache;
            this.objectNodes = objectNodes;
            this.declNodes = declNodes;
            this.objectOrder = objectOrder;
            this.symIndex = symIndex;
            this.dispatcher = dispatcher;
            this.ct = ct;
        }
    }

    internal sealed partial class ShowSearchFinished
    {
        internal ShowSearchFinished(FindCodeLinesViewModel @this, CancellationToken ct)
        {
            this.@this = @this;
            this.ct = ct;
        }
    }

    internal sealed partial class FinishSearch
    {
        internal FinishSearch(FindCodeLinesViewModel @this, Dispatcher dispatcher, CancellationToken ct)
        {
            this.@this = @this;
            this.dispatcher = dispatcher;
            this.ct = ct;
        }
    }

    internal sealed partial class StartSearch
    {
        internal StartSearch(FindCodeLinesViewModel @this, CodeSearch searchDescriptor, Dictionary<string, NodePathStepViewModel> cache, Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes, Dictionary<string, ObservableTreeNode> declNodes, List<ObjectReference> objectOrder, WorkspaceSymbolIndex symIndex, Dispatcher dispatcher, OperationViewModel op)
        {
            this.@this = @this;
            this.searchDescriptor = searchDescriptor;
            this.cache = cache;
            this.objectNodes = objectNodes;
            this.declNodes = declNodes;
            this.objectOrder = objectOrder;
            this.symIndex = symIndex;
            this.dispatcher = dispatcher;
            this.op = op;
        }
    }

    internal sealed partial class DelayedSearch
    {
        internal DelayedSearch(FindCodeLinesViewModel @this, CodeSearch searchDescriptor, Dictionary<string, NodePathStepViewModel> cache, Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes, Dictionary<string, ObservableTreeNode> declNodes, List<ObjectReference> objectOrder, WorkspaceSymbolIndex symIndex, Dispatcher dispatcher, OperationViewModel op)
        {
            this.@this = @this;
            this.searchDescriptor = searchDescriptor;
            this.cache = cache;
            this.objectNodes = objectNodes;
            this.declNodes = declNodes;
            this.objectOrder = objectOrder;
            this.symIndex = symIndex;
            this.dispatcher = dispatcher;
            this.op = op;
        }
    }

    internal sealed partial class SearchOperation
    {
        /// <summary>
        /// Like the other steps, this one only stores what it is given. The dictionaries and list
        /// are held by reference, so any steps built with the same instances see each other's
        /// additions.
        /// </summary>
        internal SearchOperation(FindCodeLinesViewModel @this, CodeSearch searchDescriptor, Dictionary<string, NodePathStepViewModel> cache, Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes, Dictionary<string, ObservableTreeNode> declNodes, List<ObjectReference> objectOrder, WorkspaceSymbolIndex symIndex, Dispatcher dispatcher)
        {
            this.@this = @this;
            this.searchDescriptor = searchDescriptor;
            this.cache = cache;
            this.objectNodes = objectNodes;
            this.declNodes = declNodes;
            this.objectOrder = objectOrder;
            this.symIndex = symIndex;
            this.dispatcher = dispatcher;
        }
    }

    internal sealed partial class CanSearch
    {
        internal CanSearch(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class DoSearch
    {
        internal DoSearch(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class CanCancel
    {
        internal CanCancel(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class DoCancel
    {
        internal DoCancel(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class SelectScope
    {
        internal SelectScope(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class ApplyExpansion
    {
        internal ApplyExpansion(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class AnyResults
    {
        internal AnyResults(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class ResultsAction
    {
        internal ResultsAction(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class ApplyTypeFilter
    {
        internal ApplyTypeFilter(FindCodeLinesViewModel @this)
        {
            this.@this = @this;
        }
    }
    internal sealed partial class ResultsAction
    {
        /// <summary>Copies the results to the clipboard, one tab-separated row a line: object, declaration, code line.</summary>
        public override Unit Invoke(object parameter)
        {
            // The header row comes first, so with no results the clipboard holds that row alone.
            var sb = new StringBuilder();
            appendRow(sb, "Object", "Declaration", "Line");
            foreach (var usage in this.@this.results)
            {
                var group = usage.UsageGroup;
                // Each object is formatted by the symbol index, and the line is trimmed. A Line of
                // "  x := 1;" gives "x := 1;", and a null Line gives an empty column.
                appendRow(sb, group.context.SymbolIndex.Format(group.usageObject), group.Level2AsString, (usage.Line ?? "").Trim());
            }
            // The clipboard's text is replaced by the whole table at once.
            System.Windows.Clipboard.SetText(sb.ToString());
            return null;
        }
    }
}
