/*
 * Builds the outline and UI pieces shared by declaration view models: each declaration's outline
 * entry and its heading text, grouped child lists, the link to a node in the code graph, a context
 * menu for a reference run, and a rendered condition expression. Outline descriptors come from the
 * defaultKind field plus the declaration's enabled and obsolete state. createSuper turns the
 * collection form of such a descriptor into a group heading, and WriteDeclarations uses that
 * heading when it adds a group of declarations. The context field supplies the workspace cache,
 * view settings and node path that the graph lookup, the menu and the links all read. The
 * staticAnalysis field is written through StaticAnalysis and read when the declaration is placed
 * in a group.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using Vallavan.Basis;
    using Vallavan.Graph;
    using Vallavan.License;
    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
    using Vallavan.Semantics;
    using Vallavan.Services.WorkspaceQuery;
    using Vallavan.Syntax;
    using static Vallavan.Basis.MemoryManagement;

    [Serializable]
    [AbstractClass]
    public abstract partial class DeclarationViewModel : ObjectElementViewModel
    {
        public abstract DeclarationViewModel UIClone(
            [OptionalArgument] FSharpOption<ObjectContextViewModel> context);

        /// <summary>Writes the declaration's own outline entry; kinds with items under them write those too.</summary>
        public virtual void Outline(OutlineWriter writer)
        {
            // Overrides that write nested entries have to do it between this start call and the
            // matching stop.
            writer.StartWriteOutline(context, OutlineDescriptor, this);
            writer.StopWriteOutline();
        }

        public DeclarationStaticAnalysisViewModel? StaticAnalysis
        {
            // Setter only: the value goes into the staticAnalysis field through Set, and
            // WriteDeclarations reads that field when it places this item in a group.
            set => Set(ref staticAnalysis, value, nameof(StaticAnalysis));
        }

        public virtual string SyntaxName
        {
            get 
            {
                var descriptor = OutlineDescriptor;
                // Uses the same descriptor as the outline entry, with false as the second flag,
                // whereas createSuper passes true for its group headings.
                return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
            }
        }

        public void WriteDeclarations<d>(
            IEnumerable<d>? items)
            where d : DeclarationViewModel
        {
            // The sequence is turned into an F# list so the head can give the group heading and
            // the list can then be walked in order.
            var list = SeqModule.ToList(items);

            if (list.IsEmpty)
            {
                // An empty sequence adds no group at all, so no heading is left standing without
                // items.
                return;
            }

            // The heading comes only from the first item, so a list that mixes kinds gets that
            // first item's heading.
            var super = createSuper(list.Head);

            // Each item's static-analysis node, when present, then its annotations, when it does not
            // show them structured (a procedure's attributes), are added immediately before the
            // item itself. They therefore appear as siblings just above their declaration inside
            // the group.
            foreach (var item in list)
            {
                if (item.staticAnalysis is not null)
                {
                    super.AddChild(item.staticAnalysis);
                }

                if (!item.UseStructuredAnnotations)
                {
                    super.AddChildren(item.Annotations);
                }

                super.AddChild(item);
            }

            // The group is attached to this declaration only after all of its children are in
            // place.
            AddChild(super);
        }

        public virtual OutlineNodeDescriptor OutlineDescriptor
        {
            get
            {
                // Flags are combined with OR. For example, a disabled declaration that is pending
                // obsolete gets Disabled | ObsoletePending.
                var attrs = OutlineNodeAttrs.None;

                if (!this.IsDeclarationEnabled)
                {
                    attrs |= OutlineNodeAttrs.Disabled;
                }

                // The first matching case wins, so a state with both IsPending and IsRemoved set
                // is marked pending only.
                switch (ObsoleteState)
                {
                    case { IsPending: true }:
                        attrs = attrs | OutlineNodeAttrs.ObsoletePending;
                        break;

                    case { IsRemoved: true }:
                        attrs = attrs | OutlineNodeAttrs.ObsoleteRemoved;
                        break;
                }

                return new OutlineNodeDescriptor(defaultKind, attrs);
            }
        }

        /// <summary>
        /// Reads only the node passed in and nothing else of this instance.
        /// </summary>
        internal SuperViewModel createSuper(DeclarationViewModel node)
        {
            string text;

            // Table relations get a fixed heading rather than the one derived from their
            // descriptor.
            if (TypeOperations.tryCastAs<TableRelationViewModel>(node).IsSome)
            {
                text = "Table Relation";
            }
            else
            {
                var descriptor = node.OutlineDescriptor;
                // Keeps the node's attributes but swaps its kind for the collection kind, so a
                // disabled or obsolete first item also marks the heading.
                var collectionDescriptor = new OutlineNodeDescriptor(descriptor.kind.CollectionType, descriptor.attrs);
                text = collectionDescriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(true));
            }

            return new SuperViewModel
            {
                Name = text
            };
        }

        /// <summary>
        /// True when the workspace context has an active graph service; otherwise CodeGraphNodeId
        /// returns ValueNone.
        /// </summary>
        public bool IsCodeGraphReady =>
            deref(context.WorkspaceCache).Context.ActiveGraphService is not null;

        public FSharpValueOption<int> CodeGraphNodeId
        {
            get
            {
                // A lookup needs both an active graph service and a known source position; without
                // either the result is ValueNone rather than an error.
                var result = deref(context.WorkspaceCache).Context.ActiveGraphService;

                if (result is null)
                {
                    return FSharpValueOption<int>.ValueNone;
                }

                var codeGraphService = result.Value;

                var result_ = TryPosition;

                if (result_ is null)
                {
                    return FSharpValueOption<int>.ValueNone;
                }

                var position = result_.Value;

                // The node is searched for within the document of the object this declaration is
                // defined in, using the start index of the declaration's position and the
                // workspace symbols.
                return CodeGraphServiceExtensions.FindNodeIdByItemNameWithinDocumentAtPositionInSpan(
                    codeGraphService,
                    this.context.Q(this.context.DefinedInObject),
                    position.StartIndex,
                    deref(context.WorkspaceCache).Context.Symbols);
            }
        }

        /// <summary>
        /// Fills a context menu for the run and sets it on the run. Search entries come first,
        /// followed by a separator, then navigation and copy entries, then entries specific to the
        /// declaration type and to the developer feature. When the setting is on, a left click on
        /// the run also starts the find-references search.
        /// </summary>
        public void AddDeclarationReferenceContextMenu(
            NodeLabel? nodeLabel,
            DeclarationReference? globalDeclRef,
            Run run)
        {
            var _this = this;
            var contextMenu = new ContextMenu();

            // TryCreateSearchCommand can return null; the result is passed to addSearchMenuItem as
            // it is, and it is also checked again further down.
            var findDeclarationReferencesCommand =
                _this.TryCreateSearchCommand(
                    nodeLabel,
                    SearchKind.FindDeclarationReferences,
                    globalDeclRef);

            addSearchMenuItem(
                contextMenu,
                findDeclarationReferencesCommand,
                SkinFonts.toIconTextBlock(IconFont.SegoeFluent, "&#xF003;"),
                context.ViewSettings.leftClickToFindUsages ? "LeftClick" : "");

            var findExtensionReferencesCommand =
                _this.TryCreateSearchCommand(
                    nodeLabel,
                    SearchKind.FindExtensionReferences,
                    globalDeclRef);

            addSearchMenuItem(
                contextMenu,
                findExtensionReferencesCommand,
                SkinFonts.toIconTextBlock(IconFont.SegoeFluent, "&#xEF90;"),
                null);

            addSearchMenuItem(
                contextMenu,
                _this.TryCreateSearchCommand(
                    nodeLabel,
                    SearchKind.InvestigateReferences,
                    globalDeclRef),
                SkinFonts.toIconTextBlock(IconFont.SegoeFluent, "&#xEF90;"),
                null);

            addSearchMenuItem(
                contextMenu,
                _this.TryCreateSearchCommand(
                    nodeLabel,
                    SearchKind.FindDefinitionInGloss,
                    globalDeclRef),
                SkinFonts.toIconTextBlock(IconFont.FluentSystemRegular, "&#xE0FA;"),
                null);

            addSearchMenuItem(
                contextMenu,
                _this.TryCreateSearchCommand(
                    nodeLabel,
                    SearchKind.FindReferencesInGloss,
                    globalDeclRef),
                SkinFonts.toIconTextBlock(IconFont.FluentSystemRegular, "&#xE109;"),
                null);

            MenuItem? appSearchNodeMenuItem;

            // Find Node is added only when the extension-references command exists and reports
            // that it can run with a Some(null) parameter.
            if (findExtensionReferencesCommand is not null
                && findExtensionReferencesCommand.Value.CanExecute(FSharpOption<object>.Some(null)))
            {
                var command = _this.CreateFindGraphNodeCommand(globalDeclRef);

                var findGraphMenuItem =
                    addCommandMenuItem(
                        contextMenu,
                        command,
                        "Find Node",
                        SkinFonts.toIconTextBlock(IconFont.SegoeFluent, "&#xEF90;"));
            }

            _ = contextMenu.Items.Add(new Separator());

            var goToSourceCommand = _this.GoToPositionInSourceViewCommand;

            var goToSourceMenuItem =
                addCommandMenuItem(
                    contextMenu,
                    goToSourceCommand,
                    "Go to Source",
                    SkinFonts.toIconTextBlock(IconFont.FluentSystemRegular, "&#xE55D;"));

            var gotoLineInVSCodeCommand = _this.GotoLineInVSCodeCommand;
            // Reuses the appSearchNodeMenuItem variable; the menu itself holds each item once it
            // has been added.
            appSearchNodeMenuItem =
                new MenuItem
                {
                    Header = gotoLineInVSCodeCommand.Title,
                    Icon = new System.Windows.Controls.TextBlock(),
                    Command = gotoLineInVSCodeCommand 
                };

            _ = contextMenu.Items.Add(appSearchNodeMenuItem);

            var copyPrismPathToClipboardMenuItem =

                new MenuItem
                {
                    Header = "Copy Prism Path to Clipboard",
                    Icon = new Viewbox
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Child = SkinFonts.toIconTextBlock(IconFont.SegoeFluent, "&#xE62F;")
                    },
                    Command = _this.CopyPrismPathToClipboardCommand
                };

            _ = contextMenu.Items.Add(copyPrismPathToClipboardMenuItem);

            // Field controls and page actions each add an entry that runs their own
            // event-subscriber generator command.
            switch (this)
            {
                case FieldControlViewModel fieldDecl:
                    appSearchNodeMenuItem =
                        new MenuItem
                        {
                            Header = "Generate Event Subscriber Code…",
                            Icon = new Viewbox
                            {
                                VerticalAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Center,
                                Child = SkinFonts.toIconTextBlock(IconFont.FluentSystemRegular, "&#xE626;")
                            },
                            Command = fieldDecl.OpenEventSubscriberSourceGeneratorCommand
                        };

                    _ = contextMenu.Items.Add(appSearchNodeMenuItem);
                    break;

                case PageActionViewModel actionDecl:
                    appSearchNodeMenuItem =
                        new MenuItem
                        {
                            Header = "Generate Event Subscriber Code…",
                            Icon = new Viewbox
                            {
                                VerticalAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Center,
                                Child = SkinFonts.toIconTextBlock(IconFont.FluentSystemRegular, "&#xE626;")
                            },
                            Command = actionDecl.OpenEventSubscriberSourceGeneratorCommand
                        };

                    _ = contextMenu.Items.Add(appSearchNodeMenuItem);
                    break;
            }

            if (deref(_this.context.WorkspaceCache).Context.Application.HasDeveloperFeature)
            {
                // Adds two developer items, built with true and with false, only when the
                // application has the developer feature.
                _ = contextMenu.Items.Add(createDeveloperMenuItem(true));
                _ = contextMenu.Items.Add(createDeveloperMenuItem(false));
            }

            if (findDeclarationReferencesCommand is not null)
            {
                if (context.ViewSettings.leftClickToFindUsages)
                {
                    var findReferencesCommand = findDeclarationReferencesCommand.Value;

                    // The command becomes the run's data context as well as the target of the
                    // click handler.
                    run.DataContext = findReferencesCommand;

                    // Adapts the run's MouseLeftButtonDown add and remove pair into an F# event
                    // and subscribes it to executeOnEvent with the find-references command.
                    var ev =
                        CommonExtensions.SubscribeToObservable<MouseButtonEventArgs>(
                            RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
                                FuncConvert.FromAction<MouseButtonEventHandler>(handler => run.MouseLeftButtonDown += handler),
                                FuncConvert.FromAction<MouseButtonEventHandler>(handler => run.MouseLeftButtonDown -= handler),
                                FuncConvert.FromFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>(
                                    func => (sender, args) => func.Invoke(sender).Invoke(args))),
                            executeOnEvent<MouseButtonEventArgs>(findReferencesCommand));

                    // The subscription is passed to ManageCurrentObjectResource rather than kept
                    // in a field here.
                    deref(context.WorkspaceCache).Context.ManageCurrentObjectResource(ev);
                }
            }

            run.ContextMenu = contextMenu;
            // The cursor comes from the window service, so reference runs show a distinct pointer.
            run.Cursor = _this.WindowService.ContextCursor;
        }

        /// <summary>
        /// Renders a condition expression as one text block of styled runs and resolved links.
        /// Expression kinds not matched by the switch return an empty block.
        /// </summary>
        public UIElement GetConditionExpressionUI(
            ConditionExpression expr)
        {
            var container = new TextContentContainer();

            switch (expr)
            {
                case ConditionExpression.CONST constExpr:
                    addCode("const", CodeKind.ControlKeyword);
                    addCode("(", CodeKind.Punctuation);
                    addCode(constExpr.Item, CodeKind.StringLiteral);
                    addCode(")", CodeKind.Punctuation);
                    break;

                case ConditionExpression.FILTER filterExpr:
                    addCode("filter", CodeKind.ControlKeyword);
                    addCode("(", CodeKind.Punctuation);
                    addCode(filterExpr.Item, CodeKind.StringLiteral);
                    addCode(")", CodeKind.Punctuation);
                    break;

                case ConditionExpression.DataItemField dataItemField:
                    {
                        var dataItem = dataItemField.Item1;
                        var field = dataItemField.Item2;

                        addLink(dataItem);
                        addCode(".", CodeKind.Operator);
                        addLink(field);
                    }
                    break;

                // An upper limit is the field with the upper-limit flag, as the folder reads it.
                case ConditionExpression.FIELD or ConditionExpression.UPPERLIMIT:
                    {
                        // FIELD carries an identifier directly, while UPPERLIMIT's item has to go
                        // through Identifier.Of first.
                        var field = expr is ConditionExpression.FIELD fieldExpr ? fieldExpr.Item : Identifier.Of(((ConditionExpression.UPPERLIMIT)expr).Item);
                        // Only UPPERLIMIT gets flags; for FIELD, flter is null, so neither of the
                        // switches below matches and the output is just field(X).
                        var flter = expr is ConditionExpression.UPPERLIMIT
                            ? FSharpOption<FieldFilterExpressionExtra>.Some(new FieldFilterExpressionExtra(false, true))
                            : null;

                        addCode("field", CodeKind.ControlKeyword);
                        addCode("(", CodeKind.Punctuation);

                        // Writes the opening wrappers; the closing switch further down has to stay
                        // in step with it. With only the upper limit set, the output is
                        // field(upperlimit(X)); with both flags set, it is
                        // field(upperlimit(filter(X))).
                        switch (flter?.Value)
                        {
                            // This combined case has to come before the single-flag cases, because
                            // the UpperLimit-only pattern would also match a value with both flags
                            // set.
                            case FieldFilterExpressionExtra { UpperLimit: true }
                            and { Filter: true }:

                                addCode("upperlimit", CodeKind.ControlKeyword);
                                addCode("(", CodeKind.Punctuation);
                                addCode("filter", CodeKind.ControlKeyword);
                                addCode("(", CodeKind.Punctuation);
                                break;

                            case FieldFilterExpressionExtra { UpperLimit: true }:

                                addCode("upperlimit", CodeKind.ControlKeyword);
                                addCode("(", CodeKind.Punctuation);
                                break;

                            case FieldFilterExpressionExtra { Filter: true }:

                                addCode("filter", CodeKind.ControlKeyword);
                                addCode("(", CodeKind.Punctuation);
                                break;
                        }

                        addLink(field);
                        // Closes the field( that was opened above; the switch that follows closes
                        // whatever wrappers were opened.
                        addCode(")", CodeKind.Punctuation);

                        switch (flter?.Value)
                        {
                            case FieldFilterExpressionExtra { UpperLimit: true }
                            and { Filter: true }:

                                addCode("))", CodeKind.Punctuation);
                                break;

                            case FieldFilterExpressionExtra { UpperLimit: true }:

                                addCode(")", CodeKind.Punctuation);
                                break;

                            case FieldFilterExpressionExtra { Filter: true }:

                                addCode(")", CodeKind.Punctuation);
                                break;
                        }
                    }
                    break;
            }

            return container.textBlock;

            void addInline(Inline inline)
            {
                // Centred baselines line the code runs and the link runs up with each other in the
                // block.
                inline.BaselineAlignment = BaselineAlignment.Center;
                container.textBlock.Inlines.Add(inline);
            }

            void addCode(string text, CodeKind kind)
            {
                var codeRun = new Run(text);
                SkinExtensions.ApplySkin(codeRun, kind);
                addInline(codeRun);
            }

            void addLink(Identifier identifier)
            {
                var linkRun = new Run(Vallavan.Syntax.Extensions.ToFormatted(identifier));

                // The identifier is resolved against this declaration's node path and the
                // workspace symbols, so the same name can resolve differently in different places.
                var reference =
                    SemanticAnalysis.resolveIdentifier(
                        context.NodePath,
                        identifier,
                        deref(context.WorkspaceCache).Context.Symbols);

                // The condition link is globalized and then shown in the base object before it is
                // attached, so it is the base object that opens.
                var link =
                    context.ShowInBaseObject(
                        context.Globalize(
                            Link.NewConditionLink(identifier, FSharpValueOption<Identifier>.ValueNone)));

                DeclarationReferenceExtensions.DecorateRun(
                    reference,
                    deref(context.WorkspaceCache).Context,
                    linkRun,
                    FSharpOption<Link>.Some(link),
                    null,
                    FSharpOption<bool>.Some(context.ViewSettings.leftClickToNavigate));

                addInline(linkRun);
            }
        }

        /// <summary>
        /// Kind used by OutlineDescriptor; each entry is built with this kind and the attributes
        /// taken from the declaration's state.
        /// </summary>
        internal OutlineNodeKind defaultKind;

        /// <summary>
        /// Workspace and view context shared by the outline, graph lookup, menu and link code
        /// above.
        /// </summary>
        internal ObjectContextViewModel context;

        /// <summary>
        /// Written by the StaticAnalysis setter; when it is not null, WriteDeclarations adds it
        /// just before this declaration in a group.
        /// </summary>
        internal DeclarationStaticAnalysisViewModel? staticAnalysis;
    }
}
