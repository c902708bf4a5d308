using System.Linq;

namespace Vallavan.Services.FeatureTelemetry
{
    /// <summary>
    /// Represents the types of telemetry events that can be recorded.
    /// </summary>
    public enum TelemetryEventKind
    {
        /// <summary>
        /// Represents a ping event, typically used for testing or connectivity checks.
        /// </summary>
        Ping,
        /// <summary>
        /// Represents the start of a telemetry session or process.
        /// </summary>
        Start,
        /// <summary>
        /// Represents the exit or end of a telemetry session or process.
        /// </summary>
        Exit,
        /// <summary>
        /// Represents performance metrics related to the application's startup.
        /// </summary>
        AppStartupPerformance,
        /// <summary>
        /// Represents the action of opening a feature that is based around Business Central from a dialog.
        /// </summary>
        OpenFromBcDialog,
        /// <summary>
        /// Represents the action of opening a feature that is based around Business Central upon a successful connection.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.OpenFromBc)] OpenFromBcConnected,
        /// <summary>
        /// Represents an error encountered during a connection attempt to Business Central.
        /// </summary>
        OpenFromBcConnectionError,
        /// <summary>
        /// Represents the event when symbol files are successfully downloaded from Business Central.
        /// </summary>
        OpenFromBcSymbolFilesDownloaded,
        /// <summary>
        /// Represents an error encountered during the download of symbol files from Business Central.
        /// </summary>
        OpenFromBcSymbolFilesDownloadError,
        /// <summary>
        /// Represents the action of opening a feature that is based around a workspace.
        /// </summary>
        OpenWorkspace,
        /// <summary>
        /// Represents the action of opening the Workspace File Dialog.
        /// </summary>
        OpenWorkspaceFileDialog,
        /// <summary>
        /// Represents the action of opening the Workspace Dialog.
        /// </summary>
        OpenWorkspaceDialog,
        /// <summary>
        /// Represents the action of opening the Package File Dialog.
        /// </summary>
        OpenPackageFileDialog, 
        /// <summary>
        /// Represents the action of opening a Workspace Window.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.OpenWorkspace)] OpenWorkspaceWindow,
        /// <summary>
        /// Represents performance metrics related to the workspace's startup.
        /// </summary>
        WorkspaceStartupPerformance,
        /// <summary>
        /// Represents the action of navigating to a specific object.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.GoToObject)] GoToObject,
        /// <summary>
        /// Represents the action of navigating to a definition located in a (possibly different) workspace.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.RemoteNavigation)] RemotingGoToDefinition,
        /// <summary>
        /// Represents the action of go-to navigation.
        /// </summary>
        NavigateTo,
        /// <summary>
        /// Represents the action of go-to navigation via a keyboard shortcut.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.GoToShortcut)] GoToShortcut,
        /// <summary>
        /// Represents the visualization of usages in a (possibly different) workspace.
        /// </summary>
        RemotingFindObjectUsages,
        /// <summary>
        /// Represents either a UI automation event or a remote modification.
        /// </summary>
        RemotingUiAutomation,
        /// <summary>
        /// Represents the marking of a code line in the code.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.CodeLineMarking)] MarkCodeline,
        /// <summary>
        /// Represents the clearing of a marked code line.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.CodeLineMarking)] ClearCodeline,
        /// <summary>
        /// Represents the action of copying a code line to the clipboard.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.CodelineCopyToClipboard)] CodelineCopyToClipboard,
        /// <summary>
        /// Represents the action of copying a code line to a new window.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.CodelineCopyToNewWindow)] CodelineCopyToNewWindow,
        /// <summary>
        /// Represents the action of navigating to a line in VSCode.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.GoToLineInVsCode)] GoToLineInVsCode,
        /// <summary>
        /// Represents the action of opening the find built-in function usages window.
        /// </summary>
        OpenFindBuiltInFunctionUsagesWindow,
        /// <summary>
        /// Represents the action of finding object usages.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindObjectUsages)] FindObjectUsages,
        /// <summary>
        /// Represents the action of finding declaration usages.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindDeclarationUsages)] FindDeclarationUsages,
        /// <summary>
        /// Represents the action of finding built-in function object usages.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindBuiltInFunctionObjectUsages)] FindBuiltInFunctionObjectUsages,
        /// <summary>
        /// Represents the action of filtering usages based on a field.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.UsagesFieldFilterChange)] UsagesWindowFieldFilterChange,
        /// <summary>
        /// Represents the action of filtering usages based on a temporary filter.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.UsagesTemporaryFilterChange)] UsagesWindowTemporaryFilterChange,
        /// <summary>
        /// Represents the action of copying usages to the clipboard.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.UsagesCopyToClipboard)] UsagesWindowCopyToClipboard,
        /// <summary>
        /// Represents the action of "left clicking" on a namespace in a diagram.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.NamespaceToNamespaceObjectUsages)] NamespaceToNamespaceObjectUsages,
        /// <summary>
        /// Represents the start of a "Codegraph" session.
        /// </summary>
        CodegraphStart,
        /// <summary>
        /// Represents the stop of a "Codegraph" session.
        /// </summary>
        CodegraphStop,
        /// <summary>
        /// Represents the restart of a "Codegraph" session.
        /// </summary>
        CodegraphRestart,
        /// <summary>
        /// Represents the running state of a "Codegraph" session.
        /// </summary>
        CodegraphRunning,
        /// <summary>
        /// Represents the exporting of triples in a "Codegraph" session.
        /// </summary>
        CodegraphExportingTriples,
        /// <summary>
        /// Represents the starting of background services for a "Codegraph" session.
        /// </summary>
        CodegraphStartingService,
        /// <summary>
        /// Represents an error that occurred during the startup of a "Codegraph" session.
        /// </summary>
        CodegraphStartupError,
        /// <summary>
        /// Represents the visualization of outgoing flows from an object (i.e. find-flows-from).
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindFlowsFrom)] OpenFindFlowsFromWindow,
        /// <summary>
        /// Represents the visualization of incomming flows to an object (i.e. find-flows-to).
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindFlowsTo)] OpenFindFlowsToWindow,
        /// <summary>
        /// Represents the visualization of shortest paths between objects (i.e. find-shortest-path).
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindShortestPath)] OpenFindShortestPathWindow,
        /// <summary>
        /// Represents the visualization of reachable commits.
        /// </summary>
        OpenReachableCommittingWindow,
        /// <summary>
        /// Represents the visualization of reachable RIMD artifacts.
        /// </summary>
        OpenReachableRimdingWindow,
        /// <summary>
        /// Represents the visualization of an outbound procedural flow graph.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.OutboundProceduralFlowGraph)] OpenProceduralGraphFromWindow,
        /// <summary>
        /// Represents the visualization of an inbound procedural flow graph.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.InboundProceduralFlowGraph)] OpenProceduralGraphToWindow,
        /// <summary>
        /// Represents the visualization of an Ndc overview window (or rimd overview, depending on context).
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.RimdOverview)] OpenRimdOverviewWindow,
        /// <summary>
        /// Represents the visualization of commit details.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindReachableCommitting)] OpenCommitDetailsWindow,
        /// <summary>
        /// Represents the action of opening the Position Choice Dialog.
        /// </summary>
        OpenPositionDialog,
        /// <summary>
        /// Represents the action of opening a position (i.e. RIMD).
        /// </summary>
        GoToPosition,
        /// <summary>
        /// Represents the action of opening the Prism Path Dialog.
        /// </summary>
        OpenPrismPathDialog,
        /// <summary>
        /// Represents the action of opening a Prism Path.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.GoToPrismPath)] GoToPrismPath,
        /// <summary>
        /// Represents the action of opening the free text search dialog.
        /// </summary>
        OpenFreeTextSearchDialog,
        /// <summary>
        /// Represents the action of free text search.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FreeTextSearch)] FreeTextSearch,
        /// <summary>
        /// Represents the action of opening the Fields search dialog.
        /// </summary>
        OpenFindFieldsDialog,
        /// <summary>
        /// Represents the action of finding fields.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindFields)] FindFields,
        /// <summary>
        /// Represents the action of opening the Procedures search dialog.
        /// </summary>
        OpenFindProceduresDialog,
        /// <summary>
        /// Represents the action of finding procedures.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindProcedures)] FindProcedures,
        /// <summary>
        /// Represents the action of opening the Publishers search dialog.
        /// </summary>
        OpenFindPublishersDialog,
        /// <summary>
        /// Represents the action of finding publishers.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.FindPublishers)] FindPublishers,
        /// <summary>
        /// Represents the action of choosing a start view.
        /// </summary>
        StartView,
        /// <summary>
        /// Represents the action of choosing an object view.
        /// </summary>
        ObjectView,
        /// <summary>
        /// Represents the action of changing the view settings for an object index view.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ObjectIndexViewSettings)] ObjectIndexViewSettings,
        /// <summary>
        /// Represents the action of choosing an extended object view.
        /// </summary>
        ExtendedObjectView,
        /// <summary>
        /// Represents the action of choosing a dependency view.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.DependencyView)] DependencyView,
        /// <summary>
        /// Represents the action of choosing a source view.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.SourceView)] SourceView,
        /// <summary>
        /// Represents the action of trigger-event usage in a procedure explorer dialog.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.TriggerEvent)] UsingTriggerEvent,
        /// <summary>
        /// Represents the action of imported-extension usage in a procedure explorer dialog.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ImportedExtensionDeclaration)] UsingImportedExtension,
        /// <summary>
        /// Represents the action of saving object dependencies.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ObjectDependencies)] OpenSaveObjectDependenciesDialog,
        /// <summary>
        /// Represents the action of saving unreferenced objects.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.UnreferencedObjects)] OpenSaveUnreferencedObjectsDialog,
        /// <summary>
        /// Represents the action of saving on-premises procedure usages.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.OnPremProcedureUsages)] OpenSaveOnPremProcedureUsagesDialog,
        /// <summary>
        /// Represents the action of opening the outline window.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.Outline)] OpenOutlineWindow,
        /// <summary>
        /// Represents the action of changing the outline filters.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.OutlineFilterChange)] OutlineFilterChange,
        /// <summary>
        /// Represents the action of generating an event subscriber through context menu.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.EventSubscriberSourceGenerated)] EventSubscriberSourceGenerated,
        /// <summary>
        /// Represents the action of opening the code fragment window.
        /// </summary>
        OpenCodeFragmentWindow,
        /// <summary>
        /// Represents the action of opening the transfer-fields dialog.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.TransferFields)] OpenTransferFieldsDialog,
        /// <summary>
        /// Represents the action of opening the documentation dialog.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ViewDocumentation)] OpenDocumentationDialog,
        /// <summary>
        /// Represents the action of opening the module graph window.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ModuleGraph)] OpenModuleGraphWindow,
        /// <summary>
        /// Represents the action of opening the explore table relations window.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.TableRelations)] OpenExploreTableRelationsWindow,
        /// <summary>
        /// Represents the action of opening a node in the explore table relations window.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ExploreTableRelationsNode)] ExploreTableRelationsNode,
        /// <summary>
        /// Represents the action of opening the package cache dialog.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ViewPackageCache)] OpenPackageCacheDialog,
        /// <summary>
        /// Represents the action of opening the feedback dialog.
        /// </summary>
        OpenFeedbackDialog,
        /// <summary>
        /// Represents the action of sending feedback.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.SendFeedback)] SendFeedback,
        /// <summary>
        /// Represents the action of opening the settings dialog.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.ViewSettings)] OpenSettingsDialog,
        /// <summary>
        /// Represents the action of saving settings.
        /// </summary>
        SaveSettings,
        /// <summary>
        /// Represents the action of opening the about dialog.
        /// </summary>
        OpenAboutDialog,
        /// <summary>
        /// Represents the action of opening the diagnostics dialog.
        /// </summary>
        OpenDiagnosticsDialog,
        /// <summary>
        /// Represents the action of opening the graph diagnostics dialog.
        /// </summary>
        OpenGraphDiagnosticsDialog,
        /// <summary>
        /// Represents the action of opening the workspace explorer dialog.
        /// </summary>
        OpenWorkspaceExplorerDialog,
        /// <summary>
        /// Represents the action of opening the workspace details window.
        /// </summary>
        OpenWorkspaceDetailsWindow,
        /// <summary>
        /// Represents the action of opening the object dependencies window.
        /// </summary>
        OpenObjectDependenciesWindow,
        /// <summary>
        /// Represents the action of opening the environment explorer dialog.
        /// </summary>
        OpenEnvironmentExplorerDialog,
        /// <summary>
        /// Represents the action of updating license status.
        /// </summary>
        UpdateLicenseStatus,
        /// <summary>
        /// Represents the action of opening the Terms and Conditions.
        /// </summary>
        OpenTermsAndConditions,
        /// <summary>
        /// Represents the action of opening the JDK source distribution offer.
        /// </summary>
        OpenJdkSourceDistributionOffer,
        /// <summary>
        /// Represents the action of opening the Third-Party Licenses Dialog.
        /// </summary>
        OpenThirdPartyLicensesDialog,
        /// <summary>
        /// Represents the action of opening the JDK Licenses Dialog.
        /// </summary>
        OpenJdkLicensesDialog,
        /// <summary>
        /// Represents the action of opening the License Activation Dialog.
        /// </summary>
        OpenLicenseActivationDialog,
        /// <summary>
        /// Represents the action of opening the Request Trial License Dialog.
        /// </summary>
        OpenRequestTrialLicenseDialog,
        /// <summary>
        /// Represents the action of removing a recent entry.
        /// </summary>
        RecentRemove,
        /// <summary>
        /// Represents the action of removing all recent entries.
        /// </summary>
        RecentRemoveAll,
        /// <summary>
        /// Represents the action of copying the Windows Defender script to the clipboard.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.OptimizePackageCache)] CopyToClipboardWindowsDefenderScript,
        /// <summary>
        /// Represents the version check event.
        /// </summary>
        VersionCheck,
        /// <summary>
        /// Represents the closing of a workspace window.
        /// </summary>
        ClosedWorkspaceWindow,
        /// <summary>
        /// Represents the selection of a default language for translation.
        /// </summary>
        TranslationDefaultLanguageSelected,
        /// <summary>
        /// Represents the dispatcher unhandled exception event.
        /// </summary>
        DispatcherUnhandledException,
        /// <summary>
        /// Represents the selection of a language for translation.
        /// </summary>
        [FeatureTelemetry(FeatureEventKind.SelectTranslationLanguage)] TranslationLanguageSelected, 
        /// <summary>
        /// Represents the action of copying a procedure to the clipboard.
        /// </summary>
        ProcedureCopyToClipboard,
        /// <summary>
        /// Represents the action of opening a procedure in the text editor.
        /// </summary>
        ProcedureOpenInTextEditor,
        /// <summary>
        /// Represents the action of copying a code block to the clipboard.
        /// </summary>
        CodeblockCopyToClipboard,
        /// <summary>
        /// Represents the action of changing filters in the declaration search.
        /// </summary>
        DeclarationSearchChangeFilters,
        /// <summary>
        /// Represents the action of copying a declaration to the clipboard.
        /// </summary>
        DeclarationSearchCopyToClipboard,
        /// <summary>
        /// Represents the action of activating a license.
        /// </summary>
        ActivateLicense,
        /// <summary>
        /// Represents the failure of activating a license.
        /// </summary>
        ActivateLicenseFailed,
        /// <summary>
        /// Represents the action of requesting a trial license.
        /// </summary>
        TrialLicenseRequest,
        /// <summary>
        /// The search palette opened a hit: object.
        /// </summary>
        SearchPaletteOpenedObject,
        /// <summary>
        /// The search palette opened a hit: member.
        /// </summary>
        SearchPaletteOpenedMember,
        /// <summary>
        /// The search palette opened a hit: recent.
        /// </summary>
        SearchPaletteOpenedRecent,
        /// <summary>
        /// The search palette opened a hit: page.
        /// </summary>
        SearchPaletteOpenedPage,
        /// <summary>
        /// The search palette opened a hit: setting.
        /// </summary>
        SearchPaletteOpenedSetting,
        /// <summary>
        /// The search palette opened a hit: command.
        /// </summary>
        SearchPaletteOpenedCommand,
        /// <summary>
        /// The search palette opened a hit: text search.
        /// </summary>
        SearchPaletteOpenedTextSearch,
        /// <summary>
        /// The search palette opened a hit: line.
        /// </summary>
        SearchPaletteOpenedLine,
        /// <summary>
        /// The search palette opened a hit: copy path.
        /// </summary>
        SearchPaletteOpenedCopyPath
    }

    /// <summary>
    /// Provides the recorded names of telemetry event kinds.
    /// </summary>
    public static class TelemetryEventKindExtensions
    {
        /// <summary>
        /// Gets the name under which the event kind is recorded.
        /// </summary>
        public static string Name(this TelemetryEventKind kind) => kind switch
        {
            TelemetryEventKind.Ping => "ping",
            TelemetryEventKind.Start => "start",
            TelemetryEventKind.Exit => "exit",
            TelemetryEventKind.AppStartupPerformance => "perf-metrics.app-startup",
            TelemetryEventKind.OpenFromBcDialog => "open.from-bc-dialog",
            TelemetryEventKind.OpenFromBcConnected => "open.from-bc-connected",
            TelemetryEventKind.OpenFromBcConnectionError => "open.from-bc-connection-error",
            TelemetryEventKind.OpenFromBcSymbolFilesDownloaded => "open.from-bc-symbol-files-downloaded",
            TelemetryEventKind.OpenFromBcSymbolFilesDownloadError => "open.from-bc-symbol-files-download-error",
            TelemetryEventKind.OpenWorkspace => "open.workspace",
            TelemetryEventKind.OpenWorkspaceFileDialog => "open.workspace-file-dialog",
            TelemetryEventKind.OpenWorkspaceDialog => "open.workspace-dialog",
            TelemetryEventKind.OpenPackageFileDialog => "open.package-file-dialog",
            TelemetryEventKind.OpenWorkspaceWindow => "open.workspace-window",
            TelemetryEventKind.WorkspaceStartupPerformance => "perf-metrics.workspace-startup",
            TelemetryEventKind.GoToObject => "goto.object",
            TelemetryEventKind.RemotingGoToDefinition => "remoting.goto-definition",
            TelemetryEventKind.NavigateTo => "navigate-to",
            TelemetryEventKind.GoToShortcut => "goto.shortcut",
            TelemetryEventKind.RemotingFindObjectUsages => "remoting.find-object-usages",
            TelemetryEventKind.RemotingUiAutomation => "remoting.ui-automation",
            TelemetryEventKind.MarkCodeline => "mark-codeline",
            TelemetryEventKind.ClearCodeline => "clear-codeline",
            TelemetryEventKind.CodelineCopyToClipboard => "codeline.copy-to-clipboard",
            TelemetryEventKind.CodelineCopyToNewWindow => "codeline.copy-to-new-window",
            TelemetryEventKind.GoToLineInVsCode => "goto.line-in-vscode",
            TelemetryEventKind.OpenFindBuiltInFunctionUsagesWindow => "open.find-built-in-function-usages-window",
            TelemetryEventKind.FindObjectUsages => "find-object-usages",
            TelemetryEventKind.FindDeclarationUsages => "find-declaration-usages",
            TelemetryEventKind.FindBuiltInFunctionObjectUsages => "find-builtin-function-object-usages",
            TelemetryEventKind.UsagesWindowFieldFilterChange => "usages-window.field-filter-change",
            TelemetryEventKind.UsagesWindowTemporaryFilterChange => "usages-window.temporary-filter-change",
            TelemetryEventKind.UsagesWindowCopyToClipboard => "usages-window.copy-to-clipboard",
            TelemetryEventKind.NamespaceToNamespaceObjectUsages => "usages-window.namespace-to-namespace-object-usages",
            TelemetryEventKind.CodegraphStart => "codegraph.start",
            TelemetryEventKind.CodegraphStop => "codegraph.stop",
            TelemetryEventKind.CodegraphRestart => "codegraph.restart",
            TelemetryEventKind.CodegraphRunning => "codegraph.running",
            TelemetryEventKind.CodegraphExportingTriples => "codegraph.exporting-triples",
            TelemetryEventKind.CodegraphStartingService => "codegraph.starting-service",
            TelemetryEventKind.CodegraphStartupError => "codegraph.startup-error",
            TelemetryEventKind.OpenFindFlowsFromWindow => "open.find-flows.from-window",
            TelemetryEventKind.OpenFindFlowsToWindow => "open.find-flows.to-window",
            TelemetryEventKind.OpenFindShortestPathWindow => "open.find-shortest-path.window",
            TelemetryEventKind.OpenReachableCommittingWindow => "open.reachable-committing.window",
            TelemetryEventKind.OpenReachableRimdingWindow => "open.reachable-rimding.window",
            TelemetryEventKind.OpenProceduralGraphFromWindow => "open.procedural-graph-from.window",
            TelemetryEventKind.OpenProceduralGraphToWindow => "open.procedural-graph-to.window",
            TelemetryEventKind.OpenRimdOverviewWindow => "open.rimd-details.window",
            TelemetryEventKind.OpenCommitDetailsWindow => "open.commit-details.window",
            TelemetryEventKind.OpenPositionDialog => "open.position-dialog",
            TelemetryEventKind.GoToPosition => "goto.position",
            TelemetryEventKind.OpenPrismPathDialog => "open.prism-path-dialog",
            TelemetryEventKind.GoToPrismPath => "goto.prism-path",
            TelemetryEventKind.OpenFreeTextSearchDialog => "open.free-text-search-dialog",
            TelemetryEventKind.FreeTextSearch => "free-text-search",
            TelemetryEventKind.OpenFindFieldsDialog => "open.find-fields-dialog",
            TelemetryEventKind.FindFields => "find-fields",
            TelemetryEventKind.OpenFindProceduresDialog => "open.find-procedures-dialog",
            TelemetryEventKind.FindProcedures => "find-procedures",
            TelemetryEventKind.OpenFindPublishersDialog => "open.find-publishers-dialog",
            TelemetryEventKind.FindPublishers => "find-publishers",
            TelemetryEventKind.StartView => "view-choice.start",
            TelemetryEventKind.ObjectView => "view-choice.object",
            TelemetryEventKind.ObjectIndexViewSettings => "object-index.change-setting",
            TelemetryEventKind.ExtendedObjectView => "view-choice.extended",
            TelemetryEventKind.DependencyView => "view-choice.dependency",
            TelemetryEventKind.SourceView => "view-choice.source",
            TelemetryEventKind.UsingTriggerEvent => "using.trigger-event",
            TelemetryEventKind.UsingImportedExtension => "using-imported.declaration",
            TelemetryEventKind.OpenSaveObjectDependenciesDialog => "open.save-object-dependencies-dialog",
            TelemetryEventKind.OpenSaveUnreferencedObjectsDialog => "open.save-unreferenced-objects-dialog",
            TelemetryEventKind.OpenSaveOnPremProcedureUsagesDialog => "open.save-on-prem-procedure-usages-dialog",
            TelemetryEventKind.OpenOutlineWindow => "open.outline-window",
            TelemetryEventKind.OutlineFilterChange => "change-outline-filters",
            TelemetryEventKind.EventSubscriberSourceGenerated => "event-subscriber-source-generated",
            TelemetryEventKind.OpenCodeFragmentWindow => "open.code-fragment-window",
            TelemetryEventKind.OpenTransferFieldsDialog => "open.transfer-fields-dialog",
            TelemetryEventKind.OpenDocumentationDialog => "open.documentation-dialog",
            TelemetryEventKind.OpenModuleGraphWindow => "open.module-graph-window",
            TelemetryEventKind.OpenExploreTableRelationsWindow => "open.explore-table-relations-window",
            TelemetryEventKind.ExploreTableRelationsNode => "explore-table-relations-node",
            TelemetryEventKind.OpenPackageCacheDialog => "open.package-cache-dialog",
            TelemetryEventKind.OpenFeedbackDialog => "open.feedback-dialog",
            TelemetryEventKind.SendFeedback => "send-feedback",
            TelemetryEventKind.OpenSettingsDialog => "open.settings-dialog",
            TelemetryEventKind.SaveSettings => "save-settings",
            TelemetryEventKind.OpenAboutDialog => "open.about-dialog",
            TelemetryEventKind.OpenDiagnosticsDialog => "open.diagnostics-dialog",
            TelemetryEventKind.OpenGraphDiagnosticsDialog => "open.graph-diagnostics-dialog",
            TelemetryEventKind.OpenWorkspaceExplorerDialog => "open.workspace-explorer-dialog",
            TelemetryEventKind.OpenWorkspaceDetailsWindow => "open.workspace-details-window",
            TelemetryEventKind.OpenObjectDependenciesWindow => "open.object-dependencies-window",
            TelemetryEventKind.OpenEnvironmentExplorerDialog => "open.environment-explorer-dialog",
            TelemetryEventKind.UpdateLicenseStatus => "update.license-status",
            TelemetryEventKind.OpenTermsAndConditions => "open.terms-and-conditions",
            TelemetryEventKind.OpenJdkSourceDistributionOffer => "open.jdk-source-distribution-offer",
            TelemetryEventKind.OpenThirdPartyLicensesDialog => "open.third-party-licenses-dialog",
            TelemetryEventKind.OpenJdkLicensesDialog => "open.jdk-licenses-dialog",
            TelemetryEventKind.OpenLicenseActivationDialog => "open.license-activation-dialog",
            TelemetryEventKind.OpenRequestTrialLicenseDialog => "open.request-trial-license-dialog",
            TelemetryEventKind.RecentRemove => "recent.remove",
            TelemetryEventKind.RecentRemoveAll => "recent.remove-all",
            TelemetryEventKind.CopyToClipboardWindowsDefenderScript => "copy-to-clipboard.windows-defender-script",
            TelemetryEventKind.VersionCheck => "version-check",
            TelemetryEventKind.ClosedWorkspaceWindow => "closed.workspace-window",
            TelemetryEventKind.TranslationDefaultLanguageSelected => "translation.default-language-selected",
            TelemetryEventKind.DispatcherUnhandledException => "dispatcher-unhandled-exception",
            TelemetryEventKind.TranslationLanguageSelected => "translation.language-selected",
            TelemetryEventKind.ProcedureCopyToClipboard => "procedure.copy-to-clipboard",
            TelemetryEventKind.ProcedureOpenInTextEditor => "procedure.open-in-text-editor",
            TelemetryEventKind.CodeblockCopyToClipboard => "codeblock.copy-to-clipboard",
            TelemetryEventKind.DeclarationSearchChangeFilters => "declaration-search.change-filters",
            TelemetryEventKind.DeclarationSearchCopyToClipboard => "declaration-search.copy-to-clipboard",
            TelemetryEventKind.ActivateLicense => "activate-license",
            TelemetryEventKind.ActivateLicenseFailed => "activate-license-failed",
            TelemetryEventKind.TrialLicenseRequest => "trial-license-request",
            TelemetryEventKind.SearchPaletteOpenedObject => "search-palette.opened-object",
            TelemetryEventKind.SearchPaletteOpenedMember => "search-palette.opened-member",
            TelemetryEventKind.SearchPaletteOpenedRecent => "search-palette.opened-recent",
            TelemetryEventKind.SearchPaletteOpenedPage => "search-palette.opened-page",
            TelemetryEventKind.SearchPaletteOpenedSetting => "search-palette.opened-setting",
            TelemetryEventKind.SearchPaletteOpenedCommand => "search-palette.opened-command",
            TelemetryEventKind.SearchPaletteOpenedTextSearch => "search-palette.opened-text-search",
            TelemetryEventKind.SearchPaletteOpenedLine => "search-palette.opened-line",
            TelemetryEventKind.SearchPaletteOpenedCopyPath => "search-palette.opened-copy-path",
            _ => "ping"
        };
    }
}
