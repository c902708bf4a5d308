/*
 * Shows the code usages of one target as a tree (the forest) and narrows that tree by search text
 * and by field or temporary-record filters. Every filter setter stores its value, then calls
 * UpdateFilter, which reruns forest.Search with acceptNode, copies the forest's match count into
 * displayedUsages, and raises change notifications for the derived properties that read those
 * counts and flags. SetTotalUsages sets both counts to the same number, so the view reads as
 * showing all usages until a filter changes. Each acceptX method tests one usage against one
 * filter. The save commands copy the current flag group into PrismSettings as defaults, and
 * settingsAreDefault compares that group back against them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
/// <summary>
/// View model for the Find Usages window, showing a tree of all code usages of a specific object in the workspace.
/// The usages can be filtered based on different criteria, such as whether they are assignments, readings, or part of a transfer field.
/// </summary>
[Serializable]

public partial class FindUsagesViewModel : TreeNodeViewModel
{
    /// <summary>
    /// Shows the temporary-record filter through TemporaryRecordFilterVisibility and makes
    /// HasFilterSettings true.
    /// </summary>
    internal bool isRecordSystemFunctionSearch;

    /// <summary>
    /// Shows the field filter through FieldFilterVisibility and, like the flag above, makes
    /// HasFilterSettings true.
    /// </summary>
    internal bool isFieldSearch;

    /// <summary>
    /// Notifications reads through this workspace, so it must be set before that property is read.
    /// </summary>
    internal IAppWorkspace context;

    internal string usagesTargetLabel;

    internal string windowTitle;

    internal object queryDescriptor;

    /// <summary>
    /// Tree of usage nodes. Search marks the matching nodes and matchNodeCount supplies
    /// displayedUsages. Because of the new modifier, code that reaches the forest through a
    /// TreeNodeViewModel reference gets the base member, not this field.
    /// </summary>
    internal new ObservableForest forest;

    /// <summary>
    /// Count of all usages. Only SetTotalUsages writes it, and AreAllUsagesShown and
    /// UsagesHeaderBrush compare displayedUsages against it.
    /// </summary>
    internal int totalUsages;

    /// <summary>
    /// Number of nodes the last search matched. It equals totalUsages when the filters hide
    /// nothing.
    /// </summary>
    internal int displayedUsages;

    internal bool isFilterPanelVisible;

    internal string searchText;

    /// <summary>
    /// Chooses which flag group acceptFieldFilter and settingsAreDefault consult: the five
    /// assignAndRead flags or the two assignOnly flags.
    /// </summary>
    internal FieldFilterEnum fieldFilter;

    /// <summary>
    /// In AssignAndRead mode, a flag set to true keeps usages of that kind, and false rejects them.
    /// </summary>
    internal bool assignAndReadTransferFields;

    internal bool assignAndReadClear;

    internal bool assignAndReadKeyDefinitions;

    internal bool assignAndReadProperties;

    internal bool assignAndReadMessageParameters;

    /// <summary>
    /// Used only in AssignOnly mode, where false rejects usages of that kind.
    /// </summary>
    internal bool assignOnlyClear;

    internal bool assignOnlyTransferFields;

    internal TemporaryRecordFilterEnum temporaryRecordFilter;

    /// <summary>
    /// Read only for by-reference parameter usages while temporaryRecordFilter is ZoomInOnPhysical.
    /// </summary>
    internal ByReferenceParameterFilterEnum byReferenceParameterFilter;

    public NotificationCollectionViewModel Notifications => context.Notifications;

    /// <summary>
    /// Applies the current filter criteria to all usages in the tree and updates the count of displayed usages.
    /// Then notifies the properties that may depend on the new viewmodel states.
    /// </summary>
    internal void UpdateFilter()
    {
        // Search takes an F# function, so acceptNode is wrapped with FuncConvert before being
        // passed to it.
        forest.Search(FuncConvert.FromFunc(new Func<ObservableTreeNode, NodeMatch>(acceptNode)));

        // This runs after Search so the count reflects the new filter. For example, 40 total with
        // 12 matches gives 12 here, so AreAllUsagesShown turns false and the header brush
        // switches.
        displayedUsages = this.forest.matchNodeCount;

        // None of these properties has a backing field; they are computed from the counts or the
        // filter flags, so bindings only re-read them when notified. Raising
        // CopyToClipboardCommand makes bindings fetch a fresh command object.
        OnPropertyChanged("CopyToClipboardCommand");
        OnPropertyChanged("FilterMessage");
        OnPropertyChanged("AreAllUsagesShown");
        OnPropertyChanged("SaveDefaultAssignAndReadVisibility");
        OnPropertyChanged("SaveDefaultAssignAndReadCommand");
        OnPropertyChanged("SaveDefaultAssignOnlyVisibility");
        OnPropertyChanged("SaveDefaultAssignOnlyCommand");
        OnPropertyChanged("UsagesHeader");
        OnPropertyChanged("UsagesHeaderBrush");
    }
    public bool EscapeClosesWindow
    {
        // This reads the shared settings on every get rather than caching the value.
        get { return PrismSettings.Instance.EscapeClosesWindow; }
    }
    public string WindowTitle
    {
        get { return this.windowTitle; }
        set
        {
            // Notifying only when the value changes stops a repeated assignment from raising an
            // event.
            if (!String.Equals(value, this.windowTitle))
            {
                this.windowTitle = value;

                OnPropertyChanged("WindowTitle");
            }
        }
    }
    public string UsagesTargetLabel
    {
        get { return this.usagesTargetLabel; }
        set
        {
            if (!String.Equals(value, this.usagesTargetLabel))
            {
                this.usagesTargetLabel = value;

                OnPropertyChanged("UsagesTargetLabel");
            }
        }
    }

    public object QueryDescriptor
    {
        get { return this.queryDescriptor; }
        set
        {
            var old = this.queryDescriptor;
            // object.Equals handles null on either side, so assigning null when the value is
            // already null raises nothing.
            if (!(object.Equals(value, old)))
            {
                this.queryDescriptor = value;

                OnPropertyChanged("QueryDescriptor");
            }
        }
    }

    public ObservableForest Forest
    {
        get { return this.forest; }
    }

    public bool HasResults
    {
        // This depends only on whether the forest has any root nodes, not on how many of them the
        // filter shows.
        get { return this.forest.rootNodes.Count > 0; }
    }

    public bool AreAllUsagesShown
    {
        // Both counts default to zero, so this reports true before SetTotalUsages has run.
        get { return this.displayedUsages == this.totalUsages; }
    }

    public bool HasFilterSettings
    {
        get
        {
            return this.isFieldSearch || this.isRecordSystemFunctionSearch;
        }
    }

    public bool IsFilterPanelVisible
    {
        get { return this.isFilterPanelVisible; }
        set
        {
            if (value != this.isFilterPanelVisible)
            {
                this.isFilterPanelVisible = value;

                OnPropertyChanged("IsFilterPanelVisible");
            }
        }
    }

    public ICommand ToggleFilterPanelCommand
    {
        // Each read returns a new command. It assigns through the IsFilterPanelVisible setter so
        // that the change notification is raised.
        get => FuncCommand.New(FuncConvert.FromAction<object>(_ => IsFilterPanelVisible = !IsFilterPanelVisible));
    }

    /// <summary>
    /// Sets the grand total of usages displayed and the count of those currently in scope via filter.
    /// </summary>
    /// <param name="count">The total number of usages</param>
    public void SetTotalUsages(int count)
    {
        this.totalUsages = count;
        // Setting displayedUsages to the full count does not apply the current filter; only a
        // later UpdateFilter recomputes it.
        this.displayedUsages = count;

        OnPropertyChanged("FilterMessage");
        OnPropertyChanged("AreAllUsagesShown");
        OnPropertyChanged("UsagesHeader");
        OnPropertyChanged("UsagesHeaderBrush");
        // HasResults depends on the forest rather than on the counts, and this is its only
        // notification in the class.
        OnPropertyChanged(nameof(HasResults));

    }

    public string SearchText
    {
        get { return this.searchText; }
        set
        {
            if (!String.Equals(value, this.searchText))
            {
                // The field is stored before UpdateFilter so that any search step reading it sees
                // the new text. The tree is already refiltered when the SearchText notification
                // fires.
                this.searchText = value;

                UpdateFilter();

                OnPropertyChanged("SearchText");
            }
        }
    }

    public Visibility FieldFilterVisibility
    {
        get
        {
            return this.isFieldSearch ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public FieldFilterEnum FieldFilter
    {
        get { return this.fieldFilter; }
        set
        {
            if (value != this.fieldFilter)
            {
                // Changing the mode also swaps which save button is visible, and UpdateFilter
                // raises both visibility properties.
                this.fieldFilter = value;

                UpdateFilter();

                OnPropertyChanged("FieldFilter");
            }
        }
    }

    public bool AssignAndReadTransferFields
    {
        get { return this.assignAndReadTransferFields; }
        set
        {
            if (value != this.assignAndReadTransferFields)
            {
                // Each flag setter below follows the same order: store the value, refilter, then
                // notify.
                this.assignAndReadTransferFields = value;

                UpdateFilter();

                OnPropertyChanged("AssignAndReadTransferFields");
            }
        }
    }

    public bool AssignAndReadClearRecord
    {
        get { return this.assignAndReadClear; }
        set
        {
            if (value != this.assignAndReadClear)
            {
                this.assignAndReadClear = value;

                UpdateFilter();

                OnPropertyChanged("AssignAndReadClearRecord");
            }
        }
    }

    public bool AssignAndReadKeyDefinitions
    {
        get { return this.assignAndReadKeyDefinitions; }
        set
        {
            if (value != this.assignAndReadKeyDefinitions)
            {
                this.assignAndReadKeyDefinitions = value;

                UpdateFilter();

                OnPropertyChanged("AssignAndReadKeyDefinitions");
            }
        }
    }

    public bool AssignAndReadProperties
    {
        get { return this.assignAndReadProperties; }
        set
        {
            if (value != this.assignAndReadProperties)
            {
                this.assignAndReadProperties = value;

                UpdateFilter();

                OnPropertyChanged("AssignAndReadProperties");
            }
        }
    }

    public bool AssignAndReadMessageParameters
    {
        get { return this.assignAndReadMessageParameters; }
        set
        {
            if (value != this.assignAndReadMessageParameters)
            {
                this.assignAndReadMessageParameters = value;

                UpdateFilter();

                OnPropertyChanged("AssignAndReadMessageParameters");
            }
        }
    }

    public bool AssignOnlyClearRecord
    {
        get { return this.assignOnlyClear; }
        set
        {
            if (value != this.assignOnlyClear)
            {
                this.assignOnlyClear = value;

                UpdateFilter();

                OnPropertyChanged("AssignOnlyClearRecord");
            }
        }
    }

    public bool AssignOnlyTransferFields
    {
        get { return this.assignOnlyTransferFields; }
        set
        {
            if (value != this.assignOnlyTransferFields)
            {
                this.assignOnlyTransferFields = value;

                UpdateFilter();

                OnPropertyChanged("AssignOnlyTransferFields");
            }
        }
    }

    public Visibility TemporaryRecordFilterVisibility
    {
        get
        {
            return this.isRecordSystemFunctionSearch ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public TemporaryRecordFilterEnum TemporaryRecordFilter
    {
        get { return this.temporaryRecordFilter; }
        set
        {
            if (value != this.temporaryRecordFilter)
            {
                this.temporaryRecordFilter = value;

                UpdateFilter();

                OnPropertyChanged("TemporaryRecordFilter");
            }
        }
    }

    public ByReferenceParameterFilterEnum ByReferenceParameterFilter
    {
        get { return byReferenceParameterFilter; }
        set
        {
            if (value != byReferenceParameterFilter)
            {
                byReferenceParameterFilter = value;

                UpdateFilter();

                OnPropertyChanged(nameof(ByReferenceParameterFilter));
            }
        }
    }

    public SolidColorBrush UsagesHeaderBrush
    {
        get
        {
            // The brush depends on how many usages are hidden. With 40 total and 40 shown the
            // difference is 0, which gives the default status foreground; 40 and 12 gives 28,
            // which picks the header brush.
            switch (totalUsages - displayedUsages)
            {
                default:
                    return SkinResources.lookupAs<SolidColorBrush>("VmUsagesHeaderBrush");
                case 0:
                    return SkinResources.lookupAs<SolidColorBrush>("VmDefaultStatusForeground");

            }
        }
    }

    /// <summary>
    /// Command that sets the expansion state of the nodes in the tree to the value given as command parameter.
    /// </summary>
    public ICommand ChangeExpansionStateCommand
    {
        // CanExecute always returns true, and every read builds a new command.
        get => new FuncCommand(
            FuncConvert.FromFunc<object, bool>(_ => true),
            FuncConvert.FromAction<object>(o =>
            {
                this.BusyExecute(() =>
                {
                    // The parameter goes through Convert.ToBoolean, so a bool or a string such as
                    // "True" works, and null becomes false. The criterion callback sets IsExpanded
                    // on each node it is given and returns that same value.
                    this.forest
                      .SetExpansionStateOfNodesMeetingCriterion(n => n.IsExpanded = Convert.ToBoolean(o));

                });


            })
        );
    }
    /// <summary>
    /// The command for copying the usages to the clipboard
    /// </summary>
    public ICommand CopyToClipboardCommand
    {
        get => new FuncCommand(
            FuncConvert.FromFunc<object, bool>(_ => true),
            FuncConvert.FromAction<object>(_ =>
            {
                // The clipboard data is built from the nodes currently selected in the forest.
                Clipboard.SetDataObject(ViewUtils.CreateDefaultCopyDataObjectFromSelected(this.forest));
            })
        );
    }

    public Visibility SaveDefaultAssignAndReadVisibility
    {
        get => this.fieldFilter == FieldFilterEnum.AssignAndRead ? Visibility.Visible : Visibility.Collapsed;
    }

    public ICommand SaveDefaultAssignAndReadCommand
    {
        get => new FuncCommand(
            FuncConvert.FromFunc<object, bool>(_ => true), FuncConvert.FromAction<object>(_ =>
            {
                // Copies the five AssignAndRead flags into the shared settings and saves them as
                // the stored defaults. The AssignOnly flags are left untouched.
                var settings = PrismSettings.Instance;
                settings.DefaultAssignAndReadTransferFields = this.assignAndReadTransferFields;
                settings.DefaultAssignAndReadClearRecord = this.assignAndReadClear;
                settings.DefaultAssignAndReadKeyDefinitions = this.assignAndReadKeyDefinitions;
                settings.DefaultAssignAndReadProperties = this.assignAndReadProperties;
                settings.DefaultAssignAndReadMessageParameters = this.assignAndReadMessageParameters;
                settings.Save();

                OnPropertyChanged("SaveDefaultAssignAndReadVisibility");
            })
        );
    }

    public Visibility SaveDefaultAssignOnlyVisibility
    {
        get => this.fieldFilter == FieldFilterEnum.AssignOnly ? Visibility.Visible : Visibility.Collapsed;
    }

    public ICommand SaveDefaultAssignOnlyCommand
    {
        get => new FuncCommand(
            FuncConvert.FromFunc<object, bool>(_ => true), FuncConvert.FromAction<object>(_ =>
            {
                // Saves only the two AssignOnly flags. The AssignAndRead defaults keep their
                // stored values.
                var settings = PrismSettings.Instance;
                settings.DefaultAssignOnlyClearRecord = this.assignOnlyClear;
                settings.DefaultAssignOnlyTransferFields = this.assignOnlyTransferFields;
                settings.Save();

                OnPropertyChanged("SaveDefaultAssignOnlyVisibility");
            })
        );
    }

    /// <summary>
    /// Checks only the flag group of the current mode. Any mode other than AssignAndRead is
    /// compared using the AssignOnly pair.
    /// </summary>
    internal bool settingsAreDefault()
    {
        var settings = PrismSettings.Instance;

        if (this.fieldFilter == FieldFilterEnum.AssignAndRead)
        {
            return this.assignAndReadTransferFields == settings.DefaultAssignAndReadTransferFields && this.assignAndReadClear == settings.DefaultAssignAndReadClearRecord && this.assignAndReadKeyDefinitions == settings.DefaultAssignAndReadKeyDefinitions && this.assignAndReadProperties == settings.DefaultAssignAndReadProperties && this.assignAndReadMessageParameters == settings.DefaultAssignAndReadMessageParameters;
        }
        else
        {
            return this.assignOnlyClear == settings.DefaultAssignOnlyClearRecord && this.assignOnlyTransferFields == settings.DefaultAssignOnlyTransferFields;
        }
    }

    internal bool acceptSearchText(UsageViewModel usage)
    {
        // A null or empty search text accepts every usage.
        if (String.IsNullOrEmpty(this.searchText))
        {
            return true;
        }

        // This is a case-insensitive substring test done by lowering both strings, so the search
        // "name" matches the line "Customer.Name". Once a search text is set, a usage with no line
        // text is rejected.
        var line = usage.Line;
        if (line is not null)
        {
            return usage.Line.ToLower().Contains(this.searchText.ToLower());
        }

        return false;
    }

    internal bool acceptFieldFilter(UsageViewModel usage)
    {
        var link = usage.link;

        CodeUsageMetadata m;

        switch (this.fieldFilter)
        {
            // A usage is kept unless one of its kinds is present and that kind's flag is off. For
            // example, a transfer-field usage is rejected while assignAndReadTransferFields is
            // false, and passes when it is true, provided its other kinds are allowed.
            case FieldFilterEnum.AssignAndRead:
                {
                    bool rejectTransferField, rejectParameter, rejectClear;

                    if ((m = link.Localize.TryGetCodeUsageMetadata?.Value) != null)
                    {
                        rejectTransferField = m.IsFieldTransfer && !this.assignAndReadTransferFields;
                        rejectParameter = m.IsMessageParameter && !this.assignAndReadMessageParameters;
                        rejectClear = m.IsClear && !this.assignAndReadClear;
                    }
                    else
                    {
                        // Without metadata, the three metadata checks count as passing, so only
                        // the property and key checks can reject the usage.
                        rejectTransferField = rejectParameter = rejectClear = false;
                    }

                    bool rejectProperty = link.IsProperty && !this.assignAndReadProperties;
                    bool rejectKeyDefinitions = link.IsKey && !this.assignAndReadKeyDefinitions;

                    return !rejectTransferField && !rejectParameter && !rejectClear && !rejectProperty && !rejectKeyDefinitions;
                }

            // Only usages whose metadata marks them as assignment targets are kept. A usage with
            // no metadata is always rejected in this mode.
            case FieldFilterEnum.AssignOnly:
                {
                    if ((m = link.Localize.TryGetCodeUsageMetadata?.Value) != null)
                    {
                        bool rejectTransferField = m.IsFieldTransfer && !this.assignOnlyTransferFields;
                        bool rejectClear = m.IsClear && !this.assignOnlyClear;

                        return m.IsAssignmentTarget && !rejectTransferField && !rejectClear;
                    }
                    return false;
                }
            default:
                // Any other mode value throws through F# failwithf, with the value included in the
                // message.
                return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<
                       FSharpFunc<FieldFilterEnum, bool>, bool>(
                            new PrintfFormat<
                               FSharpFunc<FieldFilterEnum, bool>, Microsoft.FSharp.Core.Unit, string, bool, FieldFilterEnum>(
                                                                "Unexpected enum value: %A")).Invoke(this.fieldFilter);
        }
    }

    internal bool acceptTemporaryRecordFilter(UsageViewModel usage)
    {
        var link = usage.link;

        switch (this.temporaryRecordFilter)
        {
            // All accepts every usage without reading metadata.
            case TemporaryRecordFilterEnum.All:
                return true;
            case TemporaryRecordFilterEnum.ZoomInOnPhysical:
                var m = link.Localize.TryGetCodeUsageMetadata?.Value;

                // Missing metadata counts as neither temporary nor by-reference, so such a usage
                // is kept.
                bool isTemporaryRecord = m?.IsRecordTemporary ?? false;

                // By-reference parameter usages follow the second filter. All keeps them even when
                // the record is temporary, and OnlyPhysical keeps only non-temporary ones.
                if (m?.IsParameterByReference ?? false)
                {
                    switch (this.byReferenceParameterFilter)
                    {
                        case ByReferenceParameterFilterEnum.All:
                            return true;
                        case ByReferenceParameterFilterEnum.OnlyPhysical:
                            return !isTemporaryRecord;
                        default:
                            return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<
                                   FSharpFunc<FieldFilterEnum, bool>, bool>(
                                        new PrintfFormat<
                                           FSharpFunc<FieldFilterEnum, bool>, Microsoft.FSharp.Core.Unit, string, bool, FieldFilterEnum>(
                                                                            "Unexpected enum value: %A")).Invoke(this.fieldFilter);
                    }
                }

                return !isTemporaryRecord; //As long as we are filtering, this is all that is required.

            default:
                return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<
                       FSharpFunc<FieldFilterEnum, bool>, bool>(
                            new PrintfFormat<
                               FSharpFunc<FieldFilterEnum, bool>, Microsoft.FSharp.Core.Unit, string, bool, FieldFilterEnum>(
                                                                "Unexpected enum value: %A")).Invoke(this.fieldFilter);
        }
    }
}
