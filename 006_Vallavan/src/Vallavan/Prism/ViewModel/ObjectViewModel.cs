/*
 * Builds the view models behind an object's page: the commands that open the event subscriber
 * generator, the object view itself, the shortcuts to its declaration sections, and links that
 * navigate elsewhere. `ObjectViewModel` gathers declarations through its `Add*` and `Set*`
 * methods, and each of these clears `cached` so that the next `Snapshot` rebuilds the view. The
 * section shortcuts and the go-to logic meet in `GetDeclarationTitle`, which finds the header row
 * for an outline kind among `tops`. The commands are built fresh on each property read, and most
 * reach the workspace through `context.workspace`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Serilog;
using Vallavan.Syntax;
using Vallavan.Index;
using Vallavan.Semantics;
using Vallavan.Index.Symbol;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Builds commands that open the event subscriber generator for an object. `CreateCommand`
    /// picks a scenario from the object's type and passes it to `CreateScenarioCommand`, which
    /// opens the generator through `Show`.
    /// </summary>
    public static class EventPublisherCommands
    {
        /// <summary>Shows the event subscriber generator in its window.</summary>
        public static void Show(IWindowService windowService, EventSubscriberSourceGeneratorViewModel generator)
        {
            // The window is fetched by kind from the window service, and the generator becomes its
            // data context before it is shown, so the window binds to this generator.
            var window = windowService.GetWindow(Vallavan.Prism.Mvvm.ViewModels.Windows.PrismWindowKind.EventSubscriberPanel);
            window.DataContext = generator;
            window.Show();
        }

        /// <summary>
        /// Turns an optional scenario into a command. With no scenario, the result is a command
        /// that does nothing and whose can-execute always returns false, so bound controls stay
        /// disabled.
        /// </summary>
        public static IRelayCommand<T> CreateScenarioCommand<T>(ObjectContextViewModel context, FSharpValueOption<EventPublisherScenario> scenarioOpt)
        {
            if (scenarioOpt.IsSome)
            {
                var scenario = scenarioOpt.Item;
                return CreateScenarioCommand<T>(context, scenario);
            }

            // Placeholder command for object types that have no event scenario: the action ignores
            // its argument and can-execute is always false.
            return Command.Sync<T>(
                FuncConvert.FromAction<T>(x => { }),
                FSharpOption<FSharpFunc<T, bool>>.Some(FSharpFunc<T, bool>.FromConverter(x => false))
            );
        }

        /// <summary>
        /// Each run builds a new generator, fills in its source, and shows it. Can-execute does not
        /// look at the scenario passed in. It derives a scenario again from the workspace symbols
        /// and the context's object reference, and allows the command only when that lookup returns
        /// non-null.
        /// </summary>
        public static IRelayCommand<T> CreateScenarioCommand<T>(ObjectContextViewModel context, EventPublisherScenario scenario)
        {
            return Command.Sync<T>(
                x =>
                {
                    // The generator of the object's own events: the scenario names the event, so
                    // no procedure parameters go with it.
                    var workspace = context.workspace.Value.Context;
                    // The parameter list is empty and the last argument is null. The generator
                    // therefore works only from the scenario and the object the context was
                    // defined in.
                    var generator = new EventSubscriberSourceGeneratorViewModel(workspace, scenario, context.DefinedInObject, FSharpList<Vallavan.Syntax.Extensions.ParameterDeclarationMeta>.Empty, null);
                    // The source is generated before the window is shown, so the panel opens with
                    // content already in it.
                    generator.UpdateEventSubscriberSource();
                    Show(workspace.Application.WindowService, generator);
                },
                FSharpOption<FSharpFunc<T, bool>>.Some(
                    FSharpFunc<T, bool>.FromConverter(x => {
                        // Symbols are read again on every can-execute check, so the result follows
                        // the current state of the workspace rather than the state when the
                        // command was made.
                        var symbols = context.workspace.Value.Context.Symbols;
                        var scenarioOpt = EventPublisherScenario.OfObjectReference(symbols, context.objectReference);
                        return scenarioOpt != null;
                    }))
            );
        }

        /// <summary>
        /// Chooses a scenario from the object's type as recorded in the symbol table. Only tables
        /// and pages get one. A trigger event is passed into the scenario only when its case
        /// matches the object type. For example, a page object given a `TriggerEvent.Table` gets a
        /// page scenario with no event, and a codeunit gets the disabled command whatever event is
        /// passed.
        /// </summary>
        public static IRelayCommand<T> CreateCommand<T>(ObjectContextViewModel context, [OptionalArgument] FSharpOption<TriggerEvent> triggerEvent)
        {
            // The object type comes from the symbols, looked up by `context.objectId`, and not
            // from any view model field.
            var objectType = context.workspace.Value.Context.Symbols.Object(context.objectId).ObjectType;

            FSharpValueOption<EventPublisherScenario> scenarioOpt;
            switch (objectType)
            {
                case ObjectType.Table:

                    FSharpOption<DatabaseTriggerEvent> dbTriggerEvent;
                    // `triggerEvent` may be null, which is how F# represents an absent option. The
                    // `is not null` test guards the `.Value` access that follows.
                    if (triggerEvent is not null &&
                        triggerEvent.Value is TriggerEvent.Table x2) { dbTriggerEvent = FSharpOption<DatabaseTriggerEvent>.Some(x2.item); }
                    else { dbTriggerEvent = null; }

                    // Table scenario: carries the database trigger event when one was matched, or
                    // none otherwise. The second argument is null.
                    scenarioOpt = FSharpValueOption<EventPublisherScenario>.NewValueSome(
                        EventPublisherScenario.NewDatabaseTriggerEvent(
                            dbTriggerEvent,
                            null
                    ));
                    break;
                case ObjectType.Page:

                    FSharpOption<PageTriggerEvent> pageTriggerEvent;
                    // Same shape as the table branch: only a `TriggerEvent.Page` case provides an
                    // event for a page.
                    if (triggerEvent is not null &&
                        triggerEvent.Value is TriggerEvent.Page x3) { pageTriggerEvent = FSharpOption<PageTriggerEvent>.Some(x3.item); }
                    else { pageTriggerEvent = null; }

                    scenarioOpt = FSharpValueOption<EventPublisherScenario>.NewValueSome(
                        EventPublisherScenario.NewPageTriggerEvent(
                            pageTriggerEvent,
                            null
                    ));
                    break;
                default:
                    // Every other object type gets no scenario, which `CreateScenarioCommand`
                    // turns into an always-disabled command.
                    scenarioOpt = FSharpValueOption<EventPublisherScenario>.ValueNone;
                    break;
            }

            return CreateScenarioCommand<T>(context, scenarioOpt);
        }
    }   

    [Serializable]
    public sealed partial class ObjectViewModel : DeclarationLinkableViewModel, IAsyncDisposable
    {
        /// <summary>
        /// An object view is never a header row, unlike the `TopViewModel` entries found through
        /// `GetDeclarationTitle`.
        /// </summary>
        public override bool IsHeader { get => false; }

        /// <summary>
        /// The object this view shows. Its `ObjectType` chooses the outline node kind and the type
        /// label passed to the outline explorer.
        /// </summary>
        internal ObjectReferenceViewModel reference;
        internal ObjectContextViewModel context;
        /// <summary>
        /// Usage tracker whose `DisposeAsync` drives the disposal of this view; see
        /// `IAsyncDisposable.DisposeAsync` below.
        /// </summary>
        internal ResourceTracker<ObjectViewModel> usage;

        /// <summary>
        /// True while the view matches its declarations. Every `Add*` and `Set*` method for
        /// declarations clears it, and `Snapshot` skips the rebuild while it is set.
        /// </summary>
        internal bool cached;
        internal ObservableCollection<DeclarationGroupShortcutViewModel> shortcuts;

        /// <summary>
        /// The outline is written once here. The torvalio below returns that same result every time
        /// and does not re-run Outline.
        /// </summary>
        public ExploreOutlineViewModel CreateExploreOutlineViewModel(string title, ObjectViewSettingsViewModel viewSettings)
        {
            // The outline is written with the baseline behavior and the given view settings, and
            // it logs through this view's logger.
            var writer = new OutlineWriter(viewSettings, OutlineWriterBehavior.Baseline, Logger);
            Outline(writer);

            OutlineResult doc = writer.Output;
            // The object type's enum name is the type label passed to the explorer.
            string type = reference.ObjectType.ToString();

            return ExploreOutlineViewModel.New(context.workspace.Value.Context, title, viewSettings, type, FSharpFunc<Tuple<ObjectViewSettingsViewModel, ILogger>, OutlineResult>.FromConverter(_ => doc));
        }

        /// <summary>
        /// Header rows for each declaration section. `GetDeclarationTitle` searches these by
        /// outline kind, for shortcuts and go-to navigation.
        /// </summary>
        internal List<TopViewModel> tops;
        internal FSharpOption<NamespaceDeclarationViewModel> namespaceDeclaration;
        internal List<UsingDirectiveViewModel> usingDirectives;
        internal List<ImplementsInterfaceViewModel> implementsInterfaces;
        internal List<ExtendsObjectViewModel> extendsObjects;
        internal List<CustomizesObjectViewModel> customizesObjects;
        internal List<InterfaceImplementationViewModel> interfaceImplementations;
        internal List<InterfaceExtendedByViewModel> interfaceExtendedBys;
        /// <summary>
        /// Procedures grouped under the interface they were inherited from.
        /// `AddInheritedProcedureGroup` never stores a group whose procedure list is empty.
        /// </summary>
        internal List<Tuple<InheritedFromViewModel, List<ProcedureViewModel>>> inheritedProcedureGroups;
        internal List<ExtensionViewModel> objectExtensions;
        internal List<CustomizationViewModel> objectCustomizations;
        internal List<PropertyViewModel> properties;
        internal List<TextConstViewModel> textConstants;
        internal List<VariableViewModel> variables;
        internal List<FieldGroupViewModel> fieldGroups;
        internal List<FieldGroupModificationViewModel> fieldGroupModifications;
        internal List<KeyViewModel> keys;
        internal List<ObjectTriggerViewModel> triggers;
        internal List<DatabaseTriggerEventViewModel> databaseTriggerEvents;
        internal List<PageTriggerEventViewModel> pageTriggerEvents;
        internal List<FieldViewModel> fields;
        internal List<SystemFieldViewModel> systemFields;
        internal List<FieldModificationViewModel> fieldModifications;
        internal List<ProcedureViewModel> procedures;
        internal List<EventViewModel> events;
        internal List<EnumValueViewModel> enumValues;
        internal List<DotNetAssemblyViewModel> dotNetAssemblies;

        internal List<PageControlAreaViewModel> pageControlAreas;
        internal List<ActionChangeViewModel> actionChanges;
        internal List<PageActionAreaViewModel> pageActionAreas;
        internal List<ControlChangeViewModel> controlChanges;
        internal List<PageViewViewModel> pageViews;
        internal List<ViewChangeViewModel> pageViewChanges;
        internal List<AnalysisViewViewModel> analysisViews;
        internal List<AnalysisViewChangeViewModel> analysisViewChanges;
        internal List<ReportDataItemViewModel> reportDataItems;
        internal List<ReportLayoutViewModel> reportLayouts;
        internal List<ReportLabelViewModel> reportLabels;
        internal List<ReportDataItemChangeViewModel> reportDataItemChanges;
        internal List<QueryDataItemViewModel> queryDataItems;
        internal List<XmlPortNodeViewModel> xmlPortNodes;
        internal FSharpOption<RequestPageViewModel> requestPage;
        internal FSharpOption<ReportExtensionRequestPageViewModel> requestPageExtension;

        /// <summary>
        /// Rebuilds the view only when a declaration was added or set since the last rebuild.
        /// Calling it repeatedly with no changes in between does nothing.
        /// </summary>
        public void Snapshot()
        {
            var self = this;

            if (cached)
            {
                return;
            }
            else
            {
                self.Update();
            }
        }

        /// <summary>
        /// Returns the first header row whose outline kind equals the given kind. The result is
        /// none (null) when this object has no such section, for example a field-group kind on a
        /// codeunit.
        /// </summary>
        public FSharpOption<TopViewModel> GetDeclarationTitle(OutlineNodeKind outlineType) =>
            SeqModule.TryFind(FSharpFunc<TopViewModel, bool>.FromConverter(x => x.OutlineType.Equals(outlineType)), this.tops);

        /// <summary>
        /// Scrolls to a section header. If the object has no section of that kind, it returns
        /// without telemetry or any change to the selection.
        /// </summary>
        public void GoToDeclarationTitle(OutlineNodeKind outlineType)
        {
            var self = this;
            
            FSharpOption<TopViewModel> x1;
            x1 = self.GetDeclarationTitle(outlineType);

            if (x1 is null) { return; }

            var x2 = x1;
            var title = x2.Value;

            // Records the shortcut use against the current workspace's id. Only the workspace id
            // is supplied.
            FeatureTelemetry.Trigger(TelemetryEventKind.GoToShortcut, FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(context.workspace.Value.Context.Id), null, null);

            // The header is flagged as navigating only while the selection changes, so code that
            // watches the selection can tell a go-to jump apart from an ordinary selection.
            title.IsNavigating = true;
            // Clearing the selection first means the next assignment is never a same-value
            // assignment, even when the header is already the selected line.
            context.workspace.Value.CurrentObjectSelectedLine = null;
            context.workspace.Value.CurrentObjectSelectedLine = title;
            title.IsNavigating = false;
        }

        public ObjectContextViewModel Context => context;

        public ObjectReferenceViewModel Reference => reference;

        public string Source => context.workspace.Value.Context.Source;

        public IList<KeyViewModel> Keys => keys;

        public IList<ObjectTriggerViewModel> Triggers => triggers;

        public IList<FieldViewModel> Fields => fields;

        public IList<SystemFieldViewModel> SystemFields => systemFields;

        public IList<VariableViewModel> Variables => variables;

        public IList<ProcedureViewModel> Procedures => procedures;

        public IList<EventViewModel> Events => events;

        public IList<EnumValueViewModel> EnumValues => enumValues;

        public IList<DotNetAssemblyViewModel> DotNetAssemblies => dotNetAssemblies;

        public IList<PageControlAreaViewModel> PageControlAreas => pageControlAreas;

        public IList<PageActionAreaViewModel> PageActionAreas => pageActionAreas;

        public IList<ReportDataItemViewModel> DataSetItems => reportDataItems;

        public IList<ReportLayoutViewModel> ReportLayouts => reportLayouts;

        public IList<ReportLabelViewModel> ReportLabels => reportLabels;

        public IList<QueryDataItemViewModel> QueryDataItems => queryDataItems;

        public IList<TextConstViewModel> TextConstantsItems => textConstants;

        public ObservableCollection<DeclarationGroupShortcutViewModel> DeclarationGroupShortcuts => shortcuts;

        /// <summary>
        /// The shortcut bar is shown when either the extended object view or the object view is
        /// shown in the workspace.
        /// </summary>
        public bool IsDeclarationGroupShortcutsVisible => this.context.workspace.Value.IsExtendedObjectViewShown || this.context.workspace.Value.IsObjectViewShown;

        internal ExploreOutlineViewModel outlineExplorer;

        public ExploreOutlineViewModel OutlineExplorer => outlineExplorer;

        /// <summary>
        /// Gives the base descriptor the node kind that matches the object type. An unmapped type
        /// logs an error and falls back to the base descriptor, so a newly added object type needs
        /// a case here.
        /// </summary>
        public override OutlineNodeDescriptor OutlineDescriptor
        {
            get
            {
                var descriptor = base.OutlineDescriptor;
                switch (reference.ObjectType)
                {
                    case ObjectType.Table:                  return descriptor.WithKind(OutlineNodeKind.TableObject);
                    case ObjectType.TableExtension:         return descriptor.WithKind(OutlineNodeKind.TableExtensionObject);
                    case ObjectType.Page:                   return descriptor.WithKind(OutlineNodeKind.PageObject);
                    case ObjectType.PageExtension:          return descriptor.WithKind(OutlineNodeKind.PageExtensionObject);
                    case ObjectType.Report:                 return descriptor.WithKind(OutlineNodeKind.ReportObject);
                    case ObjectType.ReportExtension:        return descriptor.WithKind(OutlineNodeKind.ReportExtensionObject);
                    case ObjectType.Codeunit:               return descriptor.WithKind(OutlineNodeKind.CodeunitObject);
                    case ObjectType.XmlPort:                return descriptor.WithKind(OutlineNodeKind.XmlPortObject);
                    case ObjectType.Query:                  return descriptor.WithKind(OutlineNodeKind.QueryObject);
                    case ObjectType.ControlAddIn:           return descriptor.WithKind(OutlineNodeKind.ControlAddInObject);
                    case ObjectType.Enum:                   return descriptor.WithKind(OutlineNodeKind.EnumObject);
                    case ObjectType.EnumExtension:          return descriptor.WithKind(OutlineNodeKind.EnumExtensionObject);
                    case ObjectType.PageCustomization:      return descriptor.WithKind(OutlineNodeKind.PageCustomizationObject);
                    case ObjectType.Interface:              return descriptor.WithKind(OutlineNodeKind.InterfaceObject);
                    case ObjectType.DotNet:          return descriptor.WithKind(OutlineNodeKind.DotNetObject);
                    case ObjectType.PermissionSet:          return descriptor.WithKind(OutlineNodeKind.PermissionSetObject);
                    case ObjectType.PermissionSetExtension: return descriptor.WithKind(OutlineNodeKind.PermissionSetExtensionObject);
                    case ObjectType.Entitlement:            return descriptor.WithKind(OutlineNodeKind.EntitlementObject);
                    default:
                        // The error names the unmapped object type so the missing case can be
                        // found.
                        Logger.Error($"Object type {reference.ObjectType.ToString()} is missing an outline node type mapping.");
                        return base.OutlineDescriptor;
                }
            }
        }

        /// <summary>
        /// Builds a new view for the same object reference. It uses the replacement context when
        /// one is given, or this view's context otherwise. In this method, only the link is copied
        /// from this instance onto the clone.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var ctx = replaceContextOpt is null ? context : replaceContextOpt.Value;
            var clone = new ObjectViewModel(ctx, reference);
            // The link goes through `Set` with the property name "Link", so it takes the same path
            // as a bound property update.
            clone.Set(ref clone.link, link, "Link");
            return clone;
        }

        public ObjectStaticAnalysisViewModel StaticAnalysis => context.analysis;

        /// <summary>
        /// Usages and usings are counted from their list models' item collections.
        /// `HasObjectDependencies` is true when the two counts sum to more than zero, for example 0
        /// usages and 2 usings.
        /// </summary>
        public bool HasObjectUsages => objectUsages.Items.Count != 0;

        public bool HasObjectUsings => objectUsings.Items.Count != 0;

        public int ObjectUsageCount => objectUsages.Items.Count;

        /// <summary>
        /// Objects that use this one. `AddObjectUsage` fills it, and it is separate from the
        /// declaration lists.
        /// </summary>
        internal ObjectUsageListViewModel objectUsages;
        /// <summary>
        /// Objects this one uses. `AddObjectUsing` fills it.
        /// </summary>
        internal ObjectUsageListViewModel objectUsings;

        public ObjectUsageListViewModel Usages => objectUsages;

        public ObjectUsageListViewModel Usings => objectUsings;

        public DependencyListSettingsViewModel DependencyListSettings => context.workspace.Value.DependencyListSettings;

        public int ObjectUsingCount => objectUsings.Items.Count;

        public bool HasObjectDependencies => objectUsings.Items.Count + objectUsages.Items.Count > 0;

        internal TextSearchViewModel dependencyTextSearch;

        public TextSearchViewModel DependencyTextSearch => dependencyTextSearch;

        /// <summary>
        /// Replaces any earlier namespace declaration rather than adding to it, and marks the view
        /// for a rebuild.
        /// </summary>
        public void SetNamespaceDeclaration(NamespaceDeclarationViewModel item)
        {
            this.namespaceDeclaration = FSharpOption<NamespaceDeclarationViewModel>.Some(item);
            cached = false;
        }

        public void AddUsingDirective(UsingDirectiveViewModel item)
        {
            this.usingDirectives.Add(item);
            cached = false;
        }

        public void AddImplementsInterface(ImplementsInterfaceViewModel item)
        {
            this.implementsInterfaces.Add(item);
            cached = false;
        }

        public void AddExtendsObject(ExtendsObjectViewModel item)
        {
            this.extendsObjects.Add(item);
            cached = false;
        }

        public void AddCustomizesObject(CustomizesObjectViewModel item)
        {
            this.customizesObjects.Add(item);
            cached = false;
        }

        public void AddInterfaceImplementation(InterfaceImplementationViewModel item)
        {
            this.interfaceImplementations.Add(item);
            cached = false;
        }

        public void AddInterfaceExtendedBy(InterfaceExtendedByViewModel item)
        {
            this.interfaceExtendedBys.Add(item);
            cached = false;
        }

        /// <summary>
        /// The given items are copied into a new list. A group is stored, and the view marked for
        /// rebuild, only when that list has at least one procedure. With an empty sequence, nothing
        /// changes.
        /// </summary>
        public void AddInheritedProcedureGroup(InheritedFromViewModel declaringInterface, IEnumerable<ProcedureViewModel> items)
        {
            var procedures = new List<ProcedureViewModel>(items);

            if (procedures.Count > 0)
            {
                var inheritedProcedures = Tuple.Create(declaringInterface, procedures);
                this.inheritedProcedureGroups.Add(inheritedProcedures);
                cached = false;
            }
        }

        public void AddObjectExtension(ExtensionViewModel item)
        {
            this.objectExtensions.Add(item);
            cached = false;
        }

        public void AddObjectCustomization(CustomizationViewModel item)
        {
            this.objectCustomizations.Add(item);
            cached = false;
        }

        public void AddProperty(PropertyViewModel item)
        {
            properties.Add(item);
            cached = false;
        }

        /// <summary>
        /// The trigger is snapshotted before it is stored, so it is stored already built. The same
        /// pattern holds for keys, fields, field groups, system fields, modifications, procedures,
        /// events, enum values and .NET assemblies.
        /// </summary>
        public void AddTrigger(ObjectTriggerViewModel item)
        {
            item.Snapshot();
            this.triggers.Add(item);
            cached = false;
        }

        /// <summary>
        /// Unlike most other adders, the key is stored first and snapshotted after. Both steps
        /// finish before the view is marked for a rebuild.
        /// </summary>
        public void AddKey(KeyViewModel item)
        {
            this.keys.Add(item);
            item.Snapshot();
            cached = false;
        }

        public void AddFieldGroup(FieldGroupViewModel item)
        {
            item.Snapshot();
            this.fieldGroups.Add(item);
            cached = false;
        }

        public void AddFieldGroupModification(FieldGroupModificationViewModel item)
        {
            item.Snapshot();
            this.fieldGroupModifications.Add(item);
            cached = false;
        }

        public void AddField(FieldViewModel item)
        {
            item.Snapshot();
            this.fields.Add(item);
            cached = false;
        }

        public void AddSystemField(SystemFieldViewModel item)
        {
            item.Snapshot();
            this.systemFields.Add(item);
            cached = false;
        }

        public void AddFieldModification(FieldModificationViewModel item)
        {
            item.Snapshot();
            this.fieldModifications.Add(item);
            cached = false;
        }

        public void AddVariable(VariableViewModel item)
        {
            this.variables.Add(item);
            cached = false;
        }

        public void AddProcedure(ProcedureViewModel item)
        {
            item.Snapshot();
            this.procedures.Add(item);
            cached = false;
        }

        public void AddEvent(EventViewModel item)
        {
            item.Snapshot();
            this.events.Add(item);
            cached = false;
        }

        public void AddEnumValue(EnumValueViewModel item)
        {
            item.Snapshot();
            this.enumValues.Add(item);
            cached = false;
        }

        public void AddDotNetAssembly(DotNetAssemblyViewModel item)
        {
            item.Snapshot();
            this.dotNetAssemblies.Add(item);
            cached = false;
        }

        public void AddPageControlArea(PageControlAreaViewModel item)
        {
            this.pageControlAreas.Add(item);
            cached = false;
        }

        public void AddPageActionArea(PageActionAreaViewModel item)
        {
            this.pageActionAreas.Add(item);
            cached = false;
        }

        public void AddControlChange(ControlChangeViewModel item)
        {
            this.controlChanges.Add(item);
            cached = false;
        }

        public void AddActionChange(ActionChangeViewModel item)
        {
            this.actionChanges.Add(item);
            cached = false;
        }

        public void AddPageView(PageViewViewModel item)
        {
            this.pageViews.Add(item);
            cached = false;
        }

        public void AddPageViewChange(ViewChangeViewModel item)
        {
            this.pageViewChanges.Add(item);
            cached = false;
        }

        public void AddAnalysisView(AnalysisViewViewModel item)
        {
            this.analysisViews.Add(item);
            cached = false;
        }

        public void AddAnalysisViewChange(AnalysisViewChangeViewModel item)
        {
            this.analysisViewChanges.Add(item);
            cached = false;
        }

        /// <summary>
        /// Setting a request page replaces any earlier one. A report has at most one here.
        /// </summary>
        public void SetRequestPage(RequestPageViewModel item)
        {
            this.requestPage = FSharpOption<RequestPageViewModel>.Some(item);
            cached = false;
        }

        /// <summary>
        /// Same rule as `SetRequestPage`, for the request page of a report extension.
        /// </summary>
        public void SetRequestPageExtension(ReportExtensionRequestPageViewModel item)
        {
            this.requestPageExtension = FSharpOption<ReportExtensionRequestPageViewModel>.Some(item);
            cached = false;
        }

        public void AddDataSetItem(ReportDataItemViewModel item)
        {
            this.reportDataItems.Add(item);
            cached = false;
        }

        public void AddReportLayout(ReportLayoutViewModel item)
        {
            this.reportLayouts.Add(item);
            cached = false;
        }

        public void AddReportLabel(ReportLabelViewModel item)
        {
            this.reportLabels.Add(item);
            cached = false;
        }

        public void AddReportChange(ReportDataItemChangeViewModel item)
        {
            this.reportDataItemChanges.Add(item);
            cached = false;
        }

        public void AddQueryDataItem(QueryDataItemViewModel item)
        {
            this.queryDataItems.Add(item);
            cached = false;
        }

        public void AddTextConst(TextConstViewModel item)
        {
            this.textConstants.Add(item);
            cached = false;
        }

        public void AddXmlPortNode(XmlPortNodeViewModel item)
        {
            this.xmlPortNodes.Add(item);
            cached = false;
        }

        public void AddDatabaseTriggerEvent(DatabaseTriggerEventViewModel item)
        {
            this.databaseTriggerEvents.Add(item);
            cached = false;
        }

        public void AddPageTriggerEvent(PageTriggerEventViewModel item)
        {
            this.pageTriggerEvents.Add(item);
            cached = false;
        }

        /// <summary>
        /// Usages go straight into the usage list's items and leave `cached` as it is, so adding
        /// dependencies never triggers a rebuild through `Snapshot`.
        /// </summary>
        public void AddObjectUsage(ObjectUsageViewModel item)
        {
            objectUsages.Items.Add(item);
        }

        /// <summary>
        /// Like `AddObjectUsage`, this leaves `cached` as it is.
        /// </summary>
        public void AddObjectUsing(ObjectUsageViewModel item)
        {
            objectUsings.Items.Add(item);
        }

        /// <summary>
        /// A new command is built on each read. Can-execute checks `HasObjectDependencies` at the
        /// time it is queried, so the dependency window opens only when there is at least one usage
        /// or using.
        /// </summary>
        public ICommand OpenDependencyWindowCommand =>
            Command.Sync<object>(
                FuncConvert.FromAction<object>(x => this.context.workspace.Value.Context.WorkspaceDialogService.OpenDependencyWindow()),
                FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter(x => this.HasObjectDependencies))
            );

        /// <summary>
        /// The command holds the context only through a weak reference, so it does not keep the
        /// context alive. When the context or its workspace is gone, the action does nothing and
        /// can-execute returns false.
        /// </summary>
        public IRelayCommand<object> ShowLinkRegistrationErrorsCommand
        {
            get
            {
                var weakContext = new WeakReference<ObjectContextViewModel>(this.context);
                return Command.Sync<object>(
                    FuncConvert.FromAction<object>(x => { if (weakContext.TryGetTarget(out var context) && context.workspace.TryGetTarget(out var workspace)) workspace.Context.ShowLinkRegistrationErrors(); }),
                    FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter(x => weakContext.TryGetTarget(out var context) &&
                                                                         context.workspace.TryGetTarget(out var workspace) &&
                                                                         workspace.Context.HasLinkRegistrationErrors))
                );
            }
        }

        /// <summary>
        /// No trigger event is passed, so for tables and pages the generator opens with a scenario
        /// that names no specific event.
        /// </summary>
        public IRelayCommand<object> OpenTriggerEventSubscriberSourceGeneratorCommand
        {
            get => EventPublisherCommands.CreateCommand<object>(context, triggerEvent: null);
        }

        /// <summary>
        /// Disposal is handed to the usage tracker, with a callback that runs the
        /// dispose-object-view closure for this view. The callback returns null, which is how F#
        /// represents unit, as its `Task&lt;Unit&gt;` signature requires.
        /// </summary>
        ValueTask IAsyncDisposable.DisposeAsync() => usage.DisposeAsync(
            FSharpFunc<Unit, Task<Unit>>.FromConverter(async _ =>
            {
                await new global::Prism.Core.Closures.Container.DisposeObjectView(this).Invoke(null);
                return null;
            }),
            null
        );
    }

    /// <summary>
    /// Shortcut to one declaration section of the object page, named for the kind in the plural
    /// with the section's item count. Hovering highlights the section header, pressing flags it as
    /// navigating, and the go-to command jumps to it.
    /// </summary>
    [Serializable]
    public sealed class DeclarationGroupShortcutViewModel : ObjectElementViewModel
    {
        internal ObjectContextViewModel context;
        internal string name;
        internal OutlineNodeKind nodeKind;
        internal int itemCount;

        /// <summary>The shortcut to a section of the object page: named for the kind in the plural, with the section's item count.</summary>
        public DeclarationGroupShortcutViewModel(ObjectContextViewModel context, OutlineNodeKind nodeKind, int itemCount)
        {
            ((ObjectElementViewModel)this).context = context;
            // This field hides the base class's field of the same name, so the constructor assigns
            // both; each class reads its own copy.
            this.context = context;
            this.nodeKind = nodeKind;
            this.itemCount = itemCount;
            // The name comes from the kind's collection type, pretty-printed with no attributes
            // and with both formatting flags set.
            this.name = OutlineNodeKind.ToPrettyStringWithAttrs(nodeKind.CollectionType, OutlineNodeAttrs.None, true, true);
        }

        public override bool IsHeader => false;

        public string Name => name;

        public OutlineNodeKind OutlineType => nodeKind;

        public int ItemCount => itemCount;

        internal bool isMouseOver;

        /// <summary>
        /// When the hover state changes, the matching header in the workspace's current object
        /// mirrors it as a highlight. The lookup uses `CurrentObject`, not the object that created
        /// this shortcut. When that object has no header of this kind, nothing else happens.
        /// </summary>
        public bool IsMouseOver
        {
            get => this.isMouseOver;
            set
            {
                // The header is updated only when `SetAndThen` reports a change, so setting the
                // same value again leaves it alone.
                if (this.SetAndThen(ref this.isMouseOver, value))
                {
                    FSharpOption<TopViewModel> result;
                    result = this.context.workspace.Value.CurrentObject.GetDeclarationTitle(this.nodeKind);

                    if (result is null) { return; }

                    var result2 = result;
                    result2.Value.IsHighlighted = this.isMouseOver;
                }
            }
        }

        internal bool isMouseDown;

        /// <summary>
        /// Mirrors the pressed state onto the header's `IsNavigating` flag. Like hover, it acts
        /// only on a change and only when the current object has a header of this kind.
        /// </summary>
        public bool IsMouseDown
        {
            get => this.isMouseDown;
            set
            {
                if (this.SetAndThen(ref this.isMouseDown, value))
                {
                    FSharpOption<TopViewModel> result;
                    result = this.context.workspace.Value.CurrentObject.GetDeclarationTitle(this.nodeKind);

                    if (result is null) { return; }

                    var result2 = result;
                    result2.Value.IsNavigating = this.isMouseDown;
                }
            }
        }

        /// <summary>
        /// A new command is built on each read. It jumps to this section in the workspace's current
        /// object through `GoToDeclarationTitle`.
        /// </summary>
        public IRelayCommand<object> GoToCommand { get => Command.Sync<object>(FuncConvert.FromAction<object>(x => this.context.workspace.Value.CurrentObject.GoToDeclarationTitle(this.nodeKind)), null); }
    }

    /// <summary>
    /// A link to a declaration that can resolve to an object reference and navigate to its target.
    /// </summary>
    [Serializable]
    public sealed class DeclarationLinkViewModel : ObjectElementViewModel
    {
        internal Link link;
        internal ObjectContextViewModel context;

        public DeclarationLinkViewModel(ObjectContextViewModel context, Link link)
        {
            this.context = context;
            this.link = link;
        }

        /// <summary>
        /// Only absolute links resolve to an object. The module id and object of the link's
        /// reference are wrapped in a qualifiable reference, which is then found or created in the
        /// workspace. A link that is not absolute gives null.
        /// </summary>
        public ObjectReferenceViewModel ObjectReference
        {
            get
            {
                if (this.link.IsAbsolute)
                {
                    var gobjectReference = this.link.ObjectReference;
                    var qobjectReference =
                        new Vallavan.Workspace.QualifiableObjectReference(
                            FSharpValueOption<Guid>.NewValueSome(gobjectReference.Module),
                            gobjectReference.Object);
                    return this.context.workspace.Value.FindOrCreateObjectReference(qobjectReference);
                }
                return null;
            }
        }

        /// <summary>
        /// Navigates the workspace to this link. The optional source link goes into the navigation
        /// options along with the target, and the third option is null.
        /// </summary>
        public void Dereference([OptionalArgument] FSharpOption<Link> sourceLink)
        {
            var itinerary = new LinkNavigationOptions(this.link, sourceLink, null);

            this.context.workspace.Value.Context.NavigateToLink(itinerary);
        }

        /// <summary>
        /// Navigates with no source link, so only this view's own link goes into the navigation
        /// options.
        /// </summary>
        public IRelayCommand<object> NavigateCommand => Command.Sync<object>(FuncConvert.FromAction<object>(x => this.Dereference(null)), null);
    }

}
