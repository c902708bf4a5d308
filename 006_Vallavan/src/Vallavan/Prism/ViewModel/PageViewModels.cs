/*
 * View models for a report extension's request page and for the controls on a page, each feeding
 * an outline tree. Each type collects child declarations in lists, and its Update clears the
 * node's children, writes the lists in a fixed order and sets a cached flag, so that Snapshot
 * rebuilds only when that flag is false. Every control derives from PageControlViewModel, which
 * holds the control's identifier and an observable list of applied moves exposed read-only; each
 * derived constructor fills these base fields alongside its own same-named fields. UIClone builds
 * a new instance from the same construction arguments, optionally in another object context, then
 * copies the applied moves, link and static analysis into it. Some controls also build a header
 * element through ViewUI and override Outline to write their items between a start and a stop
 * call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// The ReportExtensionRequestPageViewModel class describes a ReportExtensionRequestPage.
    /// </summary>
    public sealed partial class ReportExtensionRequestPageViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Creates the request page node in the given context with all five child lists empty;
        /// callers fill the lists, then call Snapshot or Update to turn them into children.
        /// </summary>
        public ReportExtensionRequestPageViewModel(ObjectContextViewModel context)
        {
            // Sets up the base node with its context and the request page outline kind before the
            // fields of this class are assigned.
            Initialize(context, OutlineNodeKind.ReportExtensionRequestPage);
            this.context = context;
            this.triggers = new List<TriggerViewModel>();
            this.variables = new List<VariableViewModel>();
            this.procedures = new List<ProcedureViewModel>();
            this.controlChanges = new List<ControlChangeViewModel>();
            this.actionChanges = new List<ActionChangeViewModel>();
        }

        /// <summary>
        /// Context this node belongs to, kept so UIClone can reuse it when no replacement context
        /// is passed.
        /// </summary>
        internal ObjectContextViewModel context;
        internal List<TriggerViewModel> triggers;
        internal List<VariableViewModel> variables;
        internal List<ProcedureViewModel> procedures;
        internal List<ControlChangeViewModel> controlChanges;
        internal List<ActionChangeViewModel> actionChanges;
        /// <summary>
        /// False after construction, so the first Snapshot always runs Update; Update sets it to
        /// true.
        /// </summary>
        internal bool cached;

        /// <summary>
        /// Rebuilds children only when nothing is cached yet; a second call after an Update does
        /// nothing, even if the lists were changed directly in between.
        /// </summary>
        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        /// <summary>
        /// Writes the control changes, action changes, triggers, variables and procedures, in the
        /// order a request page writes its areas and then its code.
        /// </summary>
        internal void Update()
        {
            // Clears the children first, so each Update rebuilds them from the lists instead of
            // adding to what an earlier call wrote.
            ClearChildren();
            WriteDeclarations(controlChanges);
            WriteDeclarations(actionChanges);
            WriteDeclarations(triggers);
            WriteDeclarations(variables);
            WriteDeclarations(procedures);
            // Marks the children as current so later Snapshot calls skip the rebuild.
            this.cached = true;
        }

        /// <summary>
        /// Returns a new request page that keeps this one's link and static analysis. Its child
        /// lists start empty and its cached flag is false, because the constructor creates new
        /// lists and nothing here copies them.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            // An F# option of None is null in .NET, so an omitted or None argument keeps the
            // current context, and Some(x) moves the clone to x.
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new ReportExtensionRequestPageViewModel(newContext);

            // Link and static analysis are the only state carried over, each assigned through the
            // base Set helper under the matching property name.
            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }
    }

    /// <summary>
    /// The PageControlViewModel class describes a PageControl.
    /// </summary>
    public abstract class PageControlViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Every page control reports itself as a header node.
        /// </summary>
        public override bool IsHeader => true;

        /// <summary>
        /// True when the identifier starts at or beyond the fixed position threshold; for example,
        /// a start index of 8388608 gives true and 8388607 gives false.
        /// </summary>
        public bool IsVirtual => identifier.Position.StartIndex >= 8388608;

        /// <summary>
        /// The null-conditional returns null instead of throwing when the base headerUI field was
        /// never set.
        /// </summary>
        public UIElement HeaderUI => headerUI?.Value;

        /// <summary>
        /// Name and ControlId read the base identifier field, which each derived constructor
        /// assigns explicitly.
        /// </summary>
        public string Name => identifier.Name;

        public Identifier ControlId => identifier;

        /// <summary>
        /// Read-only view over appliedMoves, so listeners see every addition while changes can only
        /// come through AddAppliedMove or CloneAppliedMoves.
        /// </summary>
        public ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel> AppliedMoves => appliedMovesView;

        /// <summary>
        /// Appends without checking for duplicates; the same move added twice appears twice.
        /// </summary>
        public void AddAppliedMove(AppliedMoveControlChangeViewModel move)
        {
            appliedMoves.Add(move);
        }

        /// <summary>
        /// Appends each of the source's moves to this control's list by reference, so the clone and
        /// the source share the same move objects. Nothing is cleared first, so calling it twice on
        /// one target lists every move twice.
        /// </summary>
        public void CloneAppliedMoves(PageControlViewModel source)
        {
            // FuncConvert turns the C# lambda into an F# function so SeqModule.Iterate can walk
            // the source's read-only collection as a sequence.
            SeqModule.Iterate(FuncConvert.FromAction<AppliedMoveControlChangeViewModel>(move =>
            {
                appliedMoves.Add(move);
            }), source.AppliedMoves);
        }

        /// <summary>
        /// These base fields are assigned by the derived constructors through a cast to this type,
        /// because each derived class declares its own same-named fields that hide them.
        /// </summary>
        internal Identifier identifier;
        /// <summary>
        /// Backing list for AppliedMoves; appliedMovesView must wrap this same instance, or added
        /// moves will not show up in the view.
        /// </summary>
        internal ObservableCollection<AppliedMoveControlChangeViewModel> appliedMoves;
        internal ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel> appliedMovesView;
        /// <summary>
        /// Base header builder read by the base HeaderUI; derived classes that have a header
        /// declare their own headerUI field and HeaderUI property.
        /// </summary>
        internal ViewUI headerUI;
    }

    /// <summary>
    /// The PageControlAreaViewModel class describes a PageControl of area kind.
    /// </summary>
    public sealed partial class PageControlAreaViewModel : PageControlViewModel
    {
        /// <summary>
        /// Creates an area control with empty property and control lists; the identifier is written
        /// both to this class's field and, through the cast below, to the base field.
        /// </summary>
        public PageControlAreaViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier)
        {
            Initialize(context, OutlineNodeKind.PageControlArea);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            // Writes the identifier field that this class declares; the cast assignments after the
            // lists set the base copy that Name, ControlId and IsVirtual read.
            this.identifier = identifier;
            this.properties = new List<PropertyViewModel>();
            this.controls = new List<PageControlViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        /// <summary>
        /// Hides PageControlViewModel.identifier; the constructor keeps both copies equal.
        /// </summary>
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        /// <summary>
        /// Nested controls of any page control kind, written as children after the properties.
        /// </summary>
        internal List<PageControlViewModel> controls;

        /// <summary>
        /// Same clone pattern as the other controls: new instance from the stored arguments, then
        /// applied moves, link and static analysis; nested controls and properties are not copied.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new PageControlAreaViewModel(newContext, globalDeclRef, identifier);

            // The clone's move list is still empty here, so it ends up holding exactly the
            // source's moves.
            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        /// <summary>
        /// Rebuilds children only while the cached flag is false.
        /// </summary>
        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        internal void Update()
        {
            // Clears the children first, so each rebuild starts from an empty set.
            ClearChildren();

            // Properties first, then the controls in the page's order.
            WriteDeclarations(properties);
            WriteDeclarations(controls);

            this.cached = true;
        }
    }

    /// <summary>
    /// The LabelControlViewModel class describes a PageControl of label kind.
    /// </summary>
    public sealed partial class LabelControlViewModel : PageControlViewModel
    {
        /// <summary>
        /// Creates a label control carrying its enabled flag and obsolete state, with an empty
        /// property list.
        /// </summary>
        public LabelControlViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, bool enabled, ObsoleteState obsoleteState)
        {
            Initialize(context, OutlineNodeKind.PageLabel);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        /// <summary>
        /// Obsolete state given at construction and passed on unchanged to clones.
        /// </summary>
        internal ObsoleteState obsoleteState;
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal bool enabled;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;

        /// <summary>
        /// Clones from the stored arguments, including enabled and obsoleteState, then copies
        /// moves, link and static analysis; properties are not carried over.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new LabelControlViewModel(newContext, globalDeclRef, identifier, enabled, obsoleteState);

            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        /// <summary>
        /// A label's only children are its properties.
        /// </summary>
        internal void Update()
        {
            ClearChildren();

            WriteDeclarations(properties);

            this.cached = true;
        }
    }

    /// <summary>
    /// The FieldControlViewModel class describes a PageControl of field kind.
    /// </summary>
    public sealed partial class FieldControlViewModel : PageControlViewModel
    {
        /// <summary>Generates event subscriber code for the page's events on this field.</summary>
        public CommunityToolkit.Mvvm.Input.IRelayCommand<object> OpenEventSubscriberSourceGeneratorCommand =>
            EventPublisherCommands.CreateScenarioCommand<object>(this.context,
                EventPublisherScenario.NewPageTriggerEvent(null, FSharpOption<PageEventElement>.Some(PageEventElement.NewField(this.identifier.Name))));

        /// <summary>
        /// Creates a field control with empty lists for properties, table relations, triggers, page
        /// trigger events and code lines.
        /// </summary>
        public FieldControlViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, bool enabled, ObsoleteState obsoleteState)
        {
            Initialize(context, OutlineNodeKind.PageField);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            this.tableRelations = new List<TableRelationViewModel>();
            this.triggers = new List<TriggerViewModel>();
            this.pageTriggerEvents = new List<PageTriggerEventViewModel>();
            this.codeLines = new List<CodeLineViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        /// <summary>
        /// Per-field state given at construction; obsoleteState and enabled are passed on unchanged
        /// to UIClone.
        /// </summary>
        internal ObsoleteState obsoleteState;
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal bool enabled;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal List<TableRelationViewModel> tableRelations;
        internal List<TriggerViewModel> triggers;
        /// <summary>
        /// Trigger events the page publishes for this field, written last by Update.
        /// </summary>
        internal List<PageTriggerEventViewModel> pageTriggerEvents;
        internal List<CodeLineViewModel> codeLines;

        /// <summary>
        /// Clones from the stored arguments; child lists start empty in the clone.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new FieldControlViewModel(newContext, globalDeclRef, identifier, enabled, obsoleteState);

            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        /// <summary>
        /// Runs Update only while the cached flag is false.
        /// </summary>
        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        internal void Update()
        {
            ClearChildren();

            // Properties, table relations and triggers, then the trigger events the page publishes for the field.
            WriteDeclarations(properties);
            WriteDeclarations(tableRelations);
            WriteDeclarations(triggers);
            WriteDeclarations(pageTriggerEvents);

            this.cached = true;
        }
    }

    /// <summary>
    /// The ChartPartControlViewModel class describes a PageControl of chart part kind.
    /// </summary>
    public sealed partial class ChartPartControlViewModel : PageControlViewModel
    {
        /// <summary>
        /// Creates a chart part control; chartPartType is a separate identifier stored alongside
        /// the control's own identifier.
        /// </summary>
        public ChartPartControlViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, Identifier chartPartType, bool enabled, ObsoleteState obsoleteState)
        {
            Initialize(context, OutlineNodeKind.PageChartPart);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.chartPartType = chartPartType;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        internal ObsoleteState obsoleteState;
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal bool enabled;
        internal ObjectContextViewModel context;
        /// <summary>
        /// Second identifier held for the chart part type and handed unchanged to clones.
        /// </summary>
        internal Identifier chartPartType;
        internal bool cached;
        internal List<PropertyViewModel> properties;

        /// <summary>
        /// Clone keeps chartPartType along with the other constructor arguments.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new ChartPartControlViewModel(newContext, globalDeclRef, identifier, chartPartType, enabled, obsoleteState);

            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        /// <summary>
        /// Clears the children, then writes the properties, which are the only children a chart
        /// part has.
        /// </summary>
        internal void Update()
        {
            ClearChildren();

            WriteDeclarations(properties);

            this.cached = true;
        }
    }

    /// <summary>
    /// The PageGroupControlViewModel class describes a PageControl of page group kind.
    /// </summary>
    public sealed partial class PageGroupControlViewModel : PageControlViewModel
    {
        /// <summary>
        /// Creates a group control whose PageGroupKind sets the displayed syntax name, with empty
        /// property, control and action lists.
        /// </summary>
        public PageGroupControlViewModel(ObjectContextViewModel context, PageGroupKind kind, DeclarationReference globalDeclRef, Identifier identifier, bool enabled, ObsoleteState obsoleteState)
        {
            Initialize(context, OutlineNodeKind.PageControlGroup);
            this.context = context;
            this.kind = kind;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            this.controls = new List<PageControlViewModel>();
            this.actions = new List<BasePageActionViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        internal ObsoleteState obsoleteState;
        /// <summary>
        /// Group kind that SyntaxName maps to an outline kind for display; passed on unchanged to
        /// clones.
        /// </summary>
        internal PageGroupKind kind;
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal bool enabled;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal List<PageControlViewModel> controls;
        internal List<BasePageActionViewModel> actions;

        /// <summary>
        /// Converts the group kind to its outline kind and formats that with no extra attributes,
        /// so each group kind gets its own display name instead of one shared group label.
        /// </summary>
        public override string SyntaxName => OutlineNodeKind.ToPrettyStringWithAttrs(OutlineNodeKind.OfPageGroupKind(kind), OutlineNodeAttrs.None, true, false);

        /// <summary>
        /// Clone keeps the group kind so its syntax name matches the source's.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new PageGroupControlViewModel(newContext, kind, globalDeclRef, identifier, enabled, obsoleteState);

            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        /// <summary>
        /// Clears the children, then writes properties, nested controls and actions in that order.
        /// </summary>
        internal void Update()
        {
            ClearChildren();

            // Properties first, then the controls and the actions the group holds, in the page's order.
            WriteDeclarations(properties);
            WriteDeclarations(controls);
            WriteDeclarations(actions);

            this.cached = true;
        }
    }

    /// <summary>
    /// The SystemPartControlViewModel class describes a PageControl of system part kind.
    /// </summary>
    public sealed partial class SystemPartControlViewModel : PageControlViewModel
    {
        /// <summary>
        /// Creates a system part control with its own header builder and an empty property list.
        /// </summary>
        public SystemPartControlViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, Identifier systemPartType, bool enabled, ObsoleteState obsoleteState)
        {
            // The delegate builds the header content from this instance, passed both directly and
            // wrapped in an FSharpRef; it is assigned before Initialize and the other fields.
            this.headerUI = new ViewUI(() => new global::h.ae.Container.SystemPartControlContent { @this = this, this0 = new FSharpRef<SystemPartControlViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.PageSystemPart);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.systemPartType = systemPartType;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        /// <summary>
        /// Identifier of the system part type, exposed through SystemPartType and copied to clones.
        /// </summary>
        internal Identifier systemPartType;
        internal ObsoleteState obsoleteState;
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal bool enabled;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        /// <summary>
        /// Hides the base headerUI; this class's HeaderUI reads this field, which the constructor
        /// always sets.
        /// </summary>
        internal ViewUI headerUI;

        /// <summary>
        /// Hides the base HeaderUI and reads this class's own builder without a null check, since
        /// the constructor sets the builder.
        /// </summary>
        public UIElement HeaderUI => headerUI.Value;

        public Identifier SystemPartType => systemPartType;

        /// <summary>
        /// Reports the enabled flag and obsolete state fixed at construction.
        /// </summary>
        public override bool IsDeclarationEnabled => enabled;

        public override ObsoleteState ObsoleteState => obsoleteState;

        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new SystemPartControlViewModel(newContext, globalDeclRef, identifier, systemPartType, enabled, obsoleteState);

            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        /// <summary>
        /// Writes an outline entry for this control holding only its properties.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            // Each Start call must be matched by the StopWriteOutline below, with the items
            // written in between.
            writer.StartWriteOutline(context, OutlineDescriptor, this);

            WriteItemsOutline(writer, properties);

            writer.StopWriteOutline();
        }

        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        /// <summary>
        /// Public here, unlike the internal Update of most other controls, so callers outside the
        /// assembly can force a rebuild.
        /// </summary>
        public void Update()
        {
            ClearChildren();

            WriteDeclarations(properties);

            this.cached = true;
        }

        /// <summary>
        /// Adds a property and marks the children stale, so the next Snapshot rebuilds and includes
        /// it.
        /// </summary>
        public void AddProperty(PropertyViewModel property)
        {
            properties.Add(property);
            // Without this reset, a node already cached would keep its old children after the add.
            cached = false;
        }
    }

    /// <summary>
    /// The PagePartViewModel class describes a PageControl of part kind.
    /// </summary>
    public sealed partial class PagePartViewModel : PageControlViewModel
    {
        /// <summary>
        /// Creates a part control that refers to another object through partRef, with a header
        /// builder and an empty property list.
        /// </summary>
        public PagePartViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, ObjectReferenceViewModel partRef, bool enabled, ObsoleteState obsoleteState)
        {
            // Header content comes from a factory that takes this instance; HeaderUI reads the
            // result through Value.
            this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.PagePartContent(this).Invoke(null));
            Initialize(context, OutlineNodeKind.PagePart);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.partRef = partRef;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        /// <summary>
        /// Reference to the object shown in the part, exposed as Part and shared with clones
        /// instead of copied.
        /// </summary>
        internal ObjectReferenceViewModel partRef;
        internal ObsoleteState obsoleteState;
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal bool enabled;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal ViewUI headerUI;

        /// <summary>
        /// Hides the base HeaderUI, reading this class's builder, which the constructor always
        /// sets.
        /// </summary>
        public UIElement HeaderUI => headerUI.Value;

        public ObjectReferenceViewModel Part => partRef;

        public override bool IsDeclarationEnabled => enabled;

        public override ObsoleteState ObsoleteState => obsoleteState;

        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new PagePartViewModel(newContext, globalDeclRef, identifier, partRef, enabled, obsoleteState);

            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        /// <summary>
        /// Outline holds only the part's properties, bracketed by the start and stop calls.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(context, OutlineDescriptor, this);

            WriteItemsOutline(writer, properties);

            writer.StopWriteOutline();
        }

        /// <summary>
        /// Adds a property and clears cached, so the next Snapshot writes it as a child.
        /// </summary>
        public void AddProperty(PropertyViewModel property)
        {
            properties.Add(property);
            cached = false;
        }

        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        internal void Update()
        {
            ClearChildren();

            WriteDeclarations(properties);

            this.cached = true;
        }
    }

    /// <summary>
    /// The PageUserControlViewModel class describes a PageControl of user control kind.
    /// </summary>
    public sealed partial class PageUserControlViewModel : PageControlViewModel
    {
        /// <summary>
        /// Creates a user control with a header builder and empty property and trigger lists.
        /// </summary>
        public PageUserControlViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, string controlRefName, ObjectReferenceViewModel controlRef)
        {
            this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.PageUserControlContent(this).Invoke(null));
            Initialize(context, OutlineNodeKind.PageUserControl);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            // Name and reference of the user control, both stored as given and passed to clones.
            this.controlRefName = controlRefName;
            this.controlRef = controlRef;
            this.properties = new List<PropertyViewModel>();
            this.triggers = new List<TriggerViewModel>();
            ((PageControlViewModel)this).identifier = identifier;
            ((PageControlViewModel)this).appliedMoves = new ObservableCollection<AppliedMoveControlChangeViewModel>();
            ((PageControlViewModel)this).appliedMovesView = new ReadOnlyObservableCollection<AppliedMoveControlChangeViewModel>(((PageControlViewModel)this).appliedMoves);
        }

        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        /// <summary>
        /// Stored and handed unchanged to clones.
        /// </summary>
        internal string controlRefName;
        internal ObjectReferenceViewModel controlRef;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal List<TriggerViewModel> triggers;
        internal ViewUI headerUI;

        /// <summary>
        /// Hides the base HeaderUI and reads this class's builder, which the constructor sets.
        /// </summary>
        public UIElement HeaderUI => headerUI.Value;

        public ObjectReferenceViewModel ControlReference => controlRef;

        /// <summary>
        /// Clone reuses controlRefName and the same controlRef object.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : context;
            var clone = new PageUserControlViewModel(newContext, globalDeclRef, identifier, controlRefName, controlRef);

            clone.CloneAppliedMoves(this);

            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));

            return clone;
        }

        /// <summary>
        /// Outline lists the properties and then the triggers, the same order Update writes them as
        /// children.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(context, OutlineDescriptor, this);

            WriteItemsOutline(writer, properties);
            // Triggers come after properties so the outline order matches the child order written
            // by Update.
            WriteItemsOutline(writer, triggers);

            writer.StopWriteOutline();
        }

        public void AddProperty(PropertyViewModel property)
        {
            properties.Add(property);
            cached = false;
        }

        /// <summary>
        /// Adds a trigger and clears cached, so the next Snapshot rebuilds the children with it.
        /// </summary>
        public void AddTrigger(TriggerViewModel trigger)
        {
            triggers.Add(trigger);
            cached = false;
        }

        public void Snapshot()
        {
            if (!cached)
                Update();
        }

        /// <summary>
        /// Clears the children, then writes properties followed by triggers, and marks the result
        /// cached.
        /// </summary>
        internal void Update()
        {
            ClearChildren();

            WriteDeclarations(properties);
            WriteDeclarations(triggers);

            this.cached = true;
        }
    }
}
