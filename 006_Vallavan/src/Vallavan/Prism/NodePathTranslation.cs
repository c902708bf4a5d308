/*
 * Turns a semantic node path into the breadcrumb view model. The path is walked from its root to
 * its end, and steps hidden in the current mode are dropped. Each remaining step is mapped to a
 * step view model, and those view models are linked into a chain in which every node is the child
 * of the one before. Two chains are built, a full one and a compacted one that keeps only the
 * first and last visible step; the second reuses the first when both step lists have the same
 * length. A navigate command is attached whose target is a declaration link from the path or the
 * enclosing object, and it stays disabled when no object step is found.
 */
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath;
using NodePathTags = Vallavan.Semantics.NodePath.Tags;
using Expression = Vallavan.Syntax.Expression;
using Vallavan.Prism.ViewModel;


namespace Vallavan.Prism
{
    public static partial class NodePathTranslation
    {
        /// <summary>
        /// Root properties, variable declarations and actions containers are the steps treated as
        /// developer-only. isVisibleIn hides them outside developer mode, and tryToStepViewModel
        /// marks their view models as developer-centric.
        /// </summary>
        public static bool isDeveloperCentric(Vallavan.Semantics.NodePath nodePath) =>
            nodePath.IsRootPropertiesStep || nodePath.IsVariableDeclarationsStep || nodePath.IsActionsContainerStep;

        /// <summary>
        /// Decides whether a single step appears in the breadcrumb; expand consults it, through
        /// addPath, for every step from the root down.
        /// </summary>
        public static bool isVisibleIn(bool isDeveloperMode, Vallavan.Semantics.NodePath nodePath)
        {
            // Top and the steps inside code or property values are never shown in either mode, so
            // the breadcrumb ends at the enclosing declaration rather than at a statement or
            // expression.
            if (nodePath.IsTop || nodePath.IsStatementStep || nodePath.IsExpressionStep || nodePath.IsBlockStep || nodePath.IsTriggerCodeStep || nodePath.IsPropertyValueStep)
            {
                return false;
            }
            // Example: a variable declarations step is shown when isDeveloperMode is true and
            // hidden when it is false, while a field step is shown in both modes.
            return (isDeveloperMode) ? (true) : (!(isDeveloperCentric(nodePath)));
        }

        /// <summary>
        /// Maps one step to its view model, or returns null (the F# None) when the tag has no case
        /// here or the step's node is not the expected declaration form; buildChainFromList then
        /// leaves that step out. stepPath is the single step being mapped and fullPath the whole
        /// path; of the cases below, only the expression property case reads fullPath.
        /// </summary>
        public static FSharpOption<NodePathStepViewModel> tryToStepViewModel(IMemorySafeWorkspaceService context, Vallavan.Semantics.NodePath fullPath, Vallavan.Semantics.NodePath stepPath, WorkspaceSymbolIndex index)
        {
            switch (stepPath.Tag)
            {
                case NodePathTags.ObjectStep:
                    // The object step has no node to unpack; its view model is built from the
                    // step's qualified object reference.
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.objectStep(context, stepPath.QualifiedObjectRef));
                case NodePathTags.ProcedureStep:
                {
                    var procStep = (Vallavan.Semantics.NodePath.ProcedureStep)stepPath;
                    // Only the procedure form of a procedure declaration is mapped; any other form
                    // returns null, and the step disappears from the chain.
                    if (procStep.Item.Node is Vallavan.Syntax.ProcedureDeclaration.Procedure declaration)
                    {
                        var parts = declaration.Item1;
                        // The step path is passed on together with three parts of the
                        // declaration's tuple, in the order the mapper takes them.
                        return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.procedureStep(context, stepPath, parts.Item3, parts.Item2, parts.Item5));
                    }
                    return null;
                }
                case NodePathTags.EventStep:
                {
                    var eventStep = (Vallavan.Semantics.NodePath.EventStep)stepPath;
                    // The same applies to events: only an event declaration yields an item.
                    if (eventStep.Item.Node is Vallavan.Syntax.EventDeclaration.Event declaration)
                    {
                        // Only the second part of the event declaration reaches the mapper;
                        // neither the context nor the path is needed for events.
                        return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.eventStep(declaration.Item2));
                    }
                    return null;
                }
                case NodePathTags.TriggerStep:
                {
                    var trigStep = (Vallavan.Semantics.NodePath.TriggerStep)stepPath;
                    // The trigger view model is built here directly, with the trigger identifier
                    // rendered as source text for its name.
                    return FSharpOption<NodePathStepViewModel>.Some(new TriggerStepViewModel() { SyntaxName = "Trigger", Name = SyntaxExtensions.ToSyntaxString(trigStep.Item.Node.Identifier) });
                }
                case NodePathTags.FieldStep:
                {
                    var fieldStep = (Vallavan.Semantics.NodePath.FieldStep)stepPath;
                    // As the assignments below read it, the tuple holds the field number, whether
                    // the declaration is enabled, the field's identifier and its type definition.
                    Tuple<int, bool, Identifier, TypeDefinition> field = fieldStep.Item.Node;
                    // The type UI is requested for the Top path, not for stepPath or fullPath.
                    UIElement typeUI = context.GetTypeDefinitionUi(Vallavan.Semantics.NodePath.Top, field.Item4);
                    NodePathStepViewModel stepViewModel = new FieldStepViewModel() { SyntaxName = "Field", Number = field.Item1, Name = SyntaxExtensions.ToSyntaxString(field.Item3), TypeUI = typeUI, IsDeclarationEnabled = field.Item2 };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.RootPropertiesStep:
                {
                    // The label comes from appendDeveloperSuffix with the context. The
                    // developer-centric flag makes buildChainFromList keep this step only when the
                    // developer feature is on.
                    var stepViewModel = new RootPropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("Root", context, "Properties"), IsDeveloperCentric = true };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.ExpressionPropertyStep:
                {
                    var exPropStep = (Vallavan.Semantics.NodePath.ExpressionPropertyStep)stepPath;
                    // The expression UI is built against the full path.
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.expressionPropertyStep(context, fullPath, exPropStep.Item.Node));
                }
                case NodePathTags.ReportDataItemStep:
                {
                    var reportDataItemStep = (Vallavan.Semantics.NodePath.ReportDataItemStep)stepPath;
                    // The language model keeps a data item by its name only.
                    var stepViewModel = new ReportDataItemStepViewModel { SyntaxName = "Data Item", DataItemName = reportDataItemStep.Item.Node.Name };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.QueryDataItemStep:
                {
                    var queryDataItemStep = (Vallavan.Semantics.NodePath.QueryDataItemStep)stepPath;
                    // The language model keeps a data item by its name only.
                    var stepViewModel = new QueryDataItemStepViewModel { SyntaxName = "Data Item", Name = queryDataItemStep.Item.Node.Name };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.QueryColumnStep:
                {
                    var queryColumnStep = (Vallavan.Semantics.NodePath.QueryColumnStep)stepPath;
                    // Query and report columns are mapped from their node alone, without the
                    // context or any path.
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.queryColumnStep(queryColumnStep.Item.Node));
                }
                case NodePathTags.ReportColumnStep:
                {
                    var reportColumnStep = (Vallavan.Semantics.NodePath.ReportColumnStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.reportColumnStep(reportColumnStep.Item.Node));
                }
                case NodePathTags.DataportDataItemStep:
                {
                    var dataportDataItemStep = (Vallavan.Semantics.NodePath.DataportDataItemStep)stepPath;
                    var node = dataportDataItemStep.Item.Node;
                    // As with report and query data items, only the node's name is carried into
                    // the view model.
                    return FSharpOption<NodePathStepViewModel>.Some(new DataportDataItemStepViewModel { SyntaxName = "Data Item", Name = node.Name });
                }
                case NodePathTags.KeyStep:
                {
                    var keyStep = (Vallavan.Semantics.NodePath.KeyStep)stepPath;
                    // Only a key definition names its fields.
                    if (keyStep.Item.Node is Vallavan.Syntax.Key.KeyDefinition key)
                    {
                        // The second and third parts of the key definition are the mapper's
                        // inputs.
                        return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.keyStep(key.Item2, key.Item3));
                    }
                    // Any other key form falls through to null, so the step is left out of the
                    // breadcrumb.
                    return null;
                }
                case NodePathTags.FieldGroupStep:
                {
                    var fieldGroupStep = (Vallavan.Semantics.NodePath.FieldGroupStep)stepPath;
                    // As with keys, only the field group definition form is mapped, from its first
                    // two parts; other forms return null.
                    if (fieldGroupStep.Item.Node is Vallavan.Syntax.FieldGroup.FieldGroupDefinition fieldGroup)
                    {
                        return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.fieldGroupStep(fieldGroup.Item1, fieldGroup.Item2));
                    }
                    return null;
                }
                case NodePathTags.VariableDeclarationsStep:
                {
                    // Variables is a fixed label; this view model is never protected and is
                    // developer-centric, so it survives only in developer mode.
                    var stepViewModel = new VariableDeclarationsStepViewModel { SyntaxName = "Variables", IsProtected = false, IsDeveloperCentric = true };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.VariableStep:
                {
                    var varStep = (Vallavan.Semantics.NodePath.VariableStep)stepPath;
                    // Example: a protected global variable whose node has positions gets Global
                    // carrying its first position. A protected one with an empty position array,
                    // or any unprotected global one, gets Global with null. A variable under a
                    // procedure, trigger or event is Local whatever its modifier.
                    var node = varStep.Item.Node;
                    // A variable declared under a procedure or trigger is local; any other is
                    // global, and protected when its declaration says so.
                    VariableScope scope = isInCode(stepPath)
                        ? VariableScope.Local
                        : VariableScope.NewGlobal(node.AccessModifier == VariableAccessModifier.Protected && node.Positions.Length > 0 ? FSharpOption<Position>.Some(node.Positions[0]) : null);
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.variableStep(context, stepPath, scope, node.TypedIdentifier));
                }
                case NodePathTags.ParameterStep:
                {
                    var paramStep = (Vallavan.Semantics.NodePath.ParameterStep)stepPath;
                    if (paramStep.Item.Node is Vallavan.Syntax.ParameterDeclaration.Parameter parameter)
                    {
                        // The parameter's second and third parts form its typed identifier, and
                        // its first part is passed on separately.
                        return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.parameterStep(context, stepPath, new TypedIdentifier(parameter.Item2, parameter.Item3), parameter.Item1));
                    }
                    return null;
                }
                case NodePathTags.RequestPageStep:
                    // Request pages and request forms carry no node data, so their view models are
                    // fixed labels.
                    return FSharpOption<NodePathStepViewModel>.Some(new RequestPageStepViewModel() { SyntaxName = "Request Page", Keyword = "requestpage" });
                case NodePathTags.RequestFormStep:
                    return FSharpOption<NodePathStepViewModel>.Some(new RequestFormStepViewModel() { SyntaxName = "Request Form" });
                case NodePathTags.FormControlStep:
                {
                    // A form is the C/AL page: its control is shown as a page control.
                    var formControlStep = (Vallavan.Semantics.NodePath.FormControlStep)stepPath;
                    // The form control node is wrapped in a PageControlNode with null as its
                    // second argument, so the page control mapper serves both kinds of step.
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.pageControlStep(new Vallavan.Semantics.PageControlNode(formControlStep.Item.Node, null)));
                }
                case NodePathTags.PageControlStep:
                {
                    var pageControlStep = (Vallavan.Semantics.NodePath.PageControlStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.pageControlStep(pageControlStep.Item.Node));
                }
                case NodePathTags.PageActionStep:
                {
                    var pActionStep = (Vallavan.Semantics.NodePath.PageActionStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.pageActionStep(pActionStep.Item.Node));
                }
                case NodePathTags.PropertyStep:
                {
                    var propertyStep = (Vallavan.Semantics.NodePath.PropertyStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathStepViewModelMapExtensions.propertyStep(propertyStep.Item.Node));
                }
                case NodePathTags.ActionsContainerStep:
                {
                    var actCont = (Vallavan.Semantics.NodePath.ActionsContainerStep)stepPath;
                    // The node of an actions container is a plain string and becomes the displayed
                    // name. The view model is developer-centric, matching isDeveloperCentric.
                    string actName = actCont.Item.Node;
                    var stepViewModel = new ActionsContainerStepViewModel { SyntaxName = "Actions", Name = actName, IsDeveloperCentric = true };

                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.XmlPortElementStep:
                {
                    var xmlPortStep = (Vallavan.Semantics.NodePath.XmlPortElementStep)stepPath;
                    // The language model keeps an element by its name only, so its kind is the
                    // family's.
                    var stepViewModel = new XmlPortElementStepViewModel { SyntaxName = "Element", Name = xmlPortStep.Item.Node.Name, ElementKind = XmlPortElementKind.Element, SourceKind = XmlPortSourceKind.Unknown };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.SectionStep:
                {
                    var sectionStep = (Vallavan.Semantics.NodePath.SectionStep)stepPath;
                    // The language model keeps a section by its name only: the name stands for
                    // its type.
                    var stepViewModel = new SectionStepViewModel { SyntaxName = "Section", SectionType = null, SectionTypeName = sectionStep.Item.Node.Name };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.SectionControlStep:
                {
                    var sectionCtrlStep = (Vallavan.Semantics.NodePath.SectionControlStep)stepPath;
                    // Only the node's name is read, and the control kind is set to Unknown.
                    var stepViewModel = new SectionControlStepViewModel { SyntaxName = "Control", Kind = SectionControlKind.Unknown, Name = sectionCtrlStep.Item.Node.Name };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                default:
                    // Every tag without a case above, such as statement or expression steps,
                    // yields null.
                    return null;
            }
        }

        /// <summary>
        /// Builds the step chain from the list, head first, and returns its first node. A step is
        /// kept when it maps to a view model that is not developer-centric, or when the developer
        /// feature is on. Each kept view model is marked with compacted and hung under the previous
        /// kept one by addNode. If nothing is kept, because the list is empty or every step is
        /// dropped, a lone object step for fullPath's object is returned instead.
        /// </summary>
        internal static NodePathStepViewModel buildChainFromList(IMemorySafeWorkspaceService context, WorkspaceSymbolIndex index, Vallavan.Semantics.NodePath fullPath, FSharpList<Vallavan.Semantics.NodePath> steps, bool compacted)
        {
            bool devMode = context.Application.HasDeveloperFeature;
            // committedRoot holds the first kept node and currentVm the last one. Both start as
            // null (None) and are updated in place by addNode.
            FSharpRef<FSharpOption<NodePathStepViewModel>> committedRoot = new FSharpRef<FSharpOption<NodePathStepViewModel>>(null);
            FSharpRef<FSharpOption<NodePathStepViewModel>> currentVm = new FSharpRef<FSharpOption<NodePathStepViewModel>>(null);
            var current = steps;
            // Only the empty F# list has a null TailOrNull, so the loop runs once per element.
            // Example: for [a; b] the tails seen are [b], then the empty list, then null, so a and
            // b are each processed once.
            var t1 = current.TailOrNull;

            while (t1 != null)
            {
              var step = current.HeadOrDefault;
              var stepViewModelOpt = tryToStepViewModel(context, fullPath, step, index);
              if (stepViewModelOpt != null)
              {
                var stepViewModel = stepViewModelOpt.Value;
                // The view model's own developer-centric flag is checked here against the
                // application's developer feature.
                if (!(stepViewModel.IsDeveloperCentric) || devMode)
                {
                  // Compact mode is set before the node joins the chain.
                  stepViewModel.IsCompactMode = compacted;
                  addNode(committedRoot, currentVm, stepViewModel);
                }
              }
              current = t1;
              t1 = current.TailOrNull;
            }

            if (committedRoot.contents != null)
            {
              return committedRoot.contents.Value;
            }

            // Fallback when no step was kept: the breadcrumb still names the object of the whole
            // path.
            return NodePathStepViewModelMapExtensions.objectStep(context, fullPath.QualifiedObjectRef);
        }

        /// <summary>
        /// Builds both chains and the navigate command. The navigation target is worked out once,
        /// at build time, from the declarations along the path.
        /// </summary>
        public static NodePathViewModel toViewModel(IMemorySafeWorkspaceService context, Vallavan.Semantics.NodePath nodePath, bool compacted)
        {
            WorkspaceSymbolIndex index = context.Symbols;
            bool isDeveloperMode = context.Application.HasDeveloperFeature;
            // The step lists use the same developer flag that buildChainFromList reads again from
            // the context.
            FSharpList<Vallavan.Semantics.NodePath> allVisibleSteps = collectVisibleSteps(isDeveloperMode, nodePath);
            NodePathStepViewModel fullRoot = buildChainFromList(context, index, nodePath, allVisibleSteps, false);

            FSharpList<Vallavan.Semantics.NodePath> compactedSteps = compactSteps(isDeveloperMode, nodePath);
            // compactSteps returns the visible list itself when it has two steps or fewer, so
            // equal lengths mean the same steps, and the full chain is reused with IsCompactMode
            // false on its nodes. Example: visible [object; procedure; variable] has length 3 and
            // the compacted [object; variable] length 2, so a second chain is built in compact
            // mode.
            NodePathStepViewModel compactedRoot = (compactedSteps.Length == allVisibleSteps.Length) ? (fullRoot) : (buildChainFromList(context, index, nodePath, compactedSteps, true));

            FSharpOption<Vallavan.Semantics.Link> link;
            
            // Without an object step in the path there is no object to link to, and link stays
            // null, which disables the command.
            FSharpOption<ObjectReference> orefOpt = tryFindObjectReference(nodePath);
            if (orefOpt != null)
            {
              ObjectReference oref = orefOpt.Value;
              // A declaration reference yields a link only when it is resolved and its link is not
              // void. The link is then computed with computeObjectLinkToInContext against the
              // object reference found above.
              FSharpFunc<Vallavan.Semantics.DeclarationReference, FSharpOption<Vallavan.Semantics.Link>> pickLink =
                  FSharpFunc<Vallavan.Semantics.DeclarationReference, FSharpOption<Vallavan.Semantics.Link>>.FromConverter(item => {
                      if (item.IsUnresolved) {
                          return null;
                      } else if (item.Link.IsVoidLink) {
                          return null;
                      } else {
                          return FSharpOption<Vallavan.Semantics.Link>.Some(Vallavan.Semantics.FindUsages.computeObjectLinkToInContext(item, oref).Link);
                      }
                  });
              // The references are reversed before TryPick, so the first acceptable one found is
              // the last in declarationReferences' order.
              FSharpOption<Vallavan.Semantics.Link> pickedLink = ListModule.TryPick<Vallavan.Semantics.DeclarationReference, Vallavan.Semantics.Link>(pickLink, ListModule.Reverse<Vallavan.Semantics.DeclarationReference>(declarationReferences(nodePath)));
              // When no reference yields a link, the path's object becomes an external link, so
              // any path with an object step ends up with a link.
              Vallavan.Semantics.Link externalLink = Vallavan.Semantics.Link.NewExternalObjectLink(nodePath.QualifiedObjectRef);
              link = FSharpOption<Vallavan.Semantics.Link>.Some((pickedLink != null) ? (pickedLink.Value) : (externalLink));
            }
            else
            {
              link = null;
            }

            // Root starts as the full chain whatever compacted says; IsCompactMode records the
            // requested mode next to both roots.
            var vm = new NodePathViewModel {
                Root = fullRoot,
                FullRoot = fullRoot,
                CompactedRoot = compactedRoot,
                IsCompactMode = compacted,
            };
            
            // Both closures capture link, which is fixed by this point, so the command's enabled
            // state does not change for this view model.
            FSharpFunc<object, bool> canNavigate = FSharpFunc<object, bool>.FromConverter(_ => link != null);
            // Executing ignores the command parameter and navigates through UnwrapLink.
            FSharpFunc<object, Unit> execute = FSharpFunc<object, Unit>.FromConverter(_ => { UnwrapLink(context, link, null); return null; });
            vm.NavigateCommand = new FuncCommand(canNavigate, execute);

            return vm;
        }

        /// <summary>
        /// The steps of the path that the breadcrumb shows in the mode, root first.
        /// </summary>
        internal static FSharpList<Vallavan.Semantics.NodePath> collectVisibleSteps(bool isDeveloperMode, Vallavan.Semantics.NodePath nodePath)
        {
            var steps = new List<Vallavan.Semantics.NodePath>();
            // expand fills the list recursively, so it comes out root first and already filtered
            // for the mode.
            expand(isDeveloperMode, steps, nodePath);
            return ListModule.OfSeq(steps);
        }

        /// <summary>
        /// The compact breadcrumb keeps the outermost visible step (the object) and the innermost
        /// one (the declaration the path ends in); a path of two visible steps or fewer stays whole.
        /// </summary>
        internal static FSharpList<Vallavan.Semantics.NodePath> compactSteps(bool isDeveloperMode, Vallavan.Semantics.NodePath nodePath)
        {
            var visible = collectVisibleSteps(isDeveloperMode, nodePath);
            // Example: [object; field] is returned as it is, while [object; procedure; variable]
            // becomes [object; variable].
            if (visible.Length <= 2)
            {
                return visible;
            }
            return ListModule.OfArray(new[] { visible.Head, ListModule.Last(visible) });
        }

        /// <summary>
        /// Adds the step when the breadcrumb shows it in the mode.
        /// </summary>
        internal static void addPath(bool isDeveloperMode, List<Vallavan.Semantics.NodePath> steps, Vallavan.Semantics.NodePath cursor)
        {
            // Steps hidden in the mode are skipped here, so expand never sees them in its result.
            if (isVisibleIn(isDeveloperMode, cursor))
            {
                steps.Add(cursor);
            }
        }

        /// <summary>
        /// Whether the step lies in a procedure or a trigger (its variables are local ones).
        /// </summary>
        internal static bool isInCode(Vallavan.Semantics.NodePath stepPath)
        {
            // The search starts at the step's parent, so a procedure, trigger or event step on its
            // own is not in code. An event ancestor counts just as a procedure or trigger does.
            for (var up = stepPath.TryUp; up != null; up = up.Value.TryUp)
            {
                if (up.Value.IsProcedureStep || up.Value.IsTriggerStep || up.Value.IsEventStep)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The declarations the path's steps stand for, root first; steps that declare nothing are
        /// left out.
        /// </summary>
        internal static FSharpList<Vallavan.Semantics.DeclarationReference> declarationReferences(Vallavan.Semantics.NodePath nodePath)
        {
            var refs = new List<Vallavan.Semantics.DeclarationReference>();
            // Each step is matched in turn. A guard that fails, such as a procedure step whose
            // node is not the procedure form, falls to the default arm and gives null.
            foreach (var step in nodePath.Descend)
            {
                // The variable arm gives a global variable a scope with null, unlike
                // tryToStepViewModel, which passes the first position of a protected variable.
                Vallavan.Semantics.DeclarationReference declRef = step switch
                {
                    Vallavan.Semantics.NodePath.ProcedureStep s when s.Item.Node is Vallavan.Syntax.ProcedureDeclaration.Procedure p => Vallavan.Semantics.DeclarationReference.NewProcedureDeclarationReference(p.Item1),
                    Vallavan.Semantics.NodePath.TriggerStep s => Vallavan.Semantics.DeclarationReference.NewTriggerDeclarationReference(s.Item.Node.Identifier),
                    Vallavan.Semantics.NodePath.FieldStep s => Vallavan.Semantics.DeclarationReference.NewFieldDeclarationReference(new TypedIdentifier(s.Item.Node.Item3, s.Item.Node.Item4)),
                    Vallavan.Semantics.NodePath.FieldModificationStep s => Vallavan.Semantics.DeclarationReference.NewFieldModificationDeclarationReference(s.Item.Node),
                    Vallavan.Semantics.NodePath.FieldGroupModificationStep s => Vallavan.Semantics.DeclarationReference.NewFieldGroupModificationDeclarationReference(s.Item.Node),
                    Vallavan.Semantics.NodePath.KeyStep s when s.Item.Node is Vallavan.Syntax.Key.KeyDefinition k => Vallavan.Semantics.DeclarationReference.NewKeyDeclarationReference(k.Item2),
                    Vallavan.Semantics.NodePath.VariableStep s => Vallavan.Semantics.DeclarationReference.NewVariableDeclarationReference(s.Item.Node.TypedIdentifier, isInCode(step) ? VariableScope.Local : VariableScope.NewGlobal(null)),
                    Vallavan.Semantics.NodePath.ParameterStep s when s.Item.Node is Vallavan.Syntax.ParameterDeclaration.Parameter p => Vallavan.Semantics.DeclarationReference.NewParameterDeclarationReference(new TypedIdentifier(p.Item2, p.Item3), p.Item1),
                    Vallavan.Semantics.NodePath.PageControlStep s => Vallavan.Semantics.DeclarationReference.NewPageControlDeclarationReference(s.Item.Node.Control),
                    Vallavan.Semantics.NodePath.PageActionStep s => Vallavan.Semantics.DeclarationReference.NewPageActionDeclarationReference(s.Item.Node.Action),
                    Vallavan.Semantics.NodePath.PageViewStep s => Vallavan.Semantics.DeclarationReference.NewPageViewDeclarationReference(s.Item.Node),
                    Vallavan.Semantics.NodePath.AnalysisViewStep s => Vallavan.Semantics.DeclarationReference.NewAnalysisViewDeclarationReference(s.Item.Node),
                    Vallavan.Semantics.NodePath.ReportColumnStep s => Vallavan.Semantics.DeclarationReference.NewReportColumnDeclarationReference(s.Item.Node),
                    Vallavan.Semantics.NodePath.QueryFilterStep s => Vallavan.Semantics.DeclarationReference.NewQueryFilterDeclarationReference(s.Item.Node),
                    Vallavan.Semantics.NodePath.XmlPortTextElementStep s => Vallavan.Semantics.DeclarationReference.NewXmlPortTextElementDeclarationReference(s.Item.Node),
                    Vallavan.Semantics.NodePath.XmlPortTextAttributeStep s => Vallavan.Semantics.DeclarationReference.NewXmlPortTextAttributeDeclarationReference(s.Item.Node),
                    _ => null,
                };
                // Steps that declare nothing come back as null and are skipped, so the list holds
                // only real references.
                if (declRef != null)
                {
                    refs.Add(declRef);
                }
            }
            return ListModule.OfSeq(refs);
        }

        /// <summary>
        /// Navigates to the link, when there is one.
        /// </summary>
        internal static void UnwrapLink(IMemorySafeWorkspaceService context, FSharpOption<Vallavan.Semantics.Link> link, Unit unitVar)
        {
            // A null link (None) does nothing, so running the command without a target has no
            // effect.
            if (link != null)
            {
                // Only the link is given; the other navigation options are passed as null.
                context.NavigateToLink(new LinkNavigationOptions(link.Value, null, null));
            }
        }

        /// <summary>
        /// Appends node to the chain held in the two cells. The first call sets root, later calls
        /// add node as a child of the current tail, and every call makes node the new tail.
        /// Example: adding a, b and c in turn gives root a, with a's child b and b's child c.
        /// </summary>
        internal static void addNode(FSharpRef<FSharpOption<NodePathStepViewModel>> root, FSharpRef<FSharpOption<NodePathStepViewModel>> current, NodePathStepViewModel node)
        {
          if (current.contents == null)
          {
            root.contents = FSharpOption<NodePathStepViewModel>.Some(node);
          }else{
            current.contents.Value.AddChild(node);
          }
          
          current.contents = FSharpOption<NodePathStepViewModel>.Some(node);
        }
        
        /// <summary>
        /// Recurses to the root before adding cursor, so steps ends up ordered root first, with
        /// addPath filtering each step. The recursion goes as deep as the path does.
        /// </summary>
        internal static void expand(bool isDeveloperMode, List<Vallavan.Semantics.NodePath> steps, Vallavan.Semantics.NodePath cursor)
        {
            var tryUp = cursor.TryUp;
            if (tryUp != null)
            {
                expand(isDeveloperMode, steps, tryUp.Value);
            }
            addPath(isDeveloperMode, steps, cursor);
        }

        /// <summary>
        /// Same root-first walk as expand, but every step is added with no visibility filter.
        /// </summary>
        internal static void flatUpwards(List<Vallavan.Semantics.NodePath> steps, Vallavan.Semantics.NodePath cursor)
        {
            var tryUp = cursor.TryUp;
            if (tryUp != null)
            {
                flatUpwards(steps, tryUp.Value);
            }
            steps.Add(cursor);
        }

        /// <summary>
        /// Walks from cursor itself up through its parents and returns the reference of the nearest
        /// object step. Reaching Top, or a step with no parent, gives null. Example: from a
        /// variable step under a procedure, the procedure is passed and the enclosing object step's
        /// reference is returned.
        /// </summary>
        internal static FSharpOption<ObjectReference> tryFindObjectReference(Vallavan.Semantics.NodePath cursor)
        {
           while (true)
           {
               if (cursor.IsTop) {
                   return null;
               }
               if (cursor is Vallavan.Semantics.NodePath.ObjectStep) {
                   var objStep = (Vallavan.Semantics.NodePath.ObjectStep)cursor;
                   Vallavan.Semantics.Step<AlObject> item = objStep.Item;
                   var node = item.Node;
                   return FSharpOption<ObjectReference>.Some(node.NavObject.Reference);
               }
               var tryUp = cursor.TryUp;
               if (tryUp == null)
               {
                 break;
               }
               var up = tryUp.Value;
               cursor = up;
           }
           return null;
        }
    }
}
