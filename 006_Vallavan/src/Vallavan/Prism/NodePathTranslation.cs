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


namespace Vallavan.Prism
{
    public static partial class NodePathTranslation
    {
        /// <summary>
        /// Root properties, variable declarations and actions containers are the steps counted as
        /// developer-centric, and only these are hidden from users without developer mode.
        /// </summary>
        public static bool isDeveloperCentric(Vallavan.Semantics.NodePath nodePath) =>
            nodePath.IsRootPropertiesStep || nodePath.IsVariableDeclarationsStep || nodePath.IsActionsContainerStep;

        /// <summary>
        /// Decides whether a step appears in the breadcrumb for the given mode.
        /// </summary>
        public static bool isVisibleIn(bool isDeveloperMode, Vallavan.Semantics.NodePath nodePath)
        {
            // The top node and code-level steps (statements, expressions, blocks, trigger code,
            // property values) are hidden in every mode, developer mode included.
            if (nodePath.IsTop || nodePath.IsStatementStep || nodePath.IsExpressionStep || nodePath.IsBlockStep || nodePath.IsTriggerCodeStep || nodePath.IsPropertyValueStep)
            {
                return false;
            }
            // Once the code-level steps are excluded, developer mode shows everything and other
            // users lose only the developer-centric steps.
            return (isDeveloperMode) ? (true) : (!(isDeveloperCentric(nodePath)));
        }

        /// <summary>
        /// Maps one step of the path to its breadcrumb item. Returning null (an empty option) means
        /// the step gets no item, and the caller skips it. fullPath is passed through only for the
        /// expression UI.
        /// </summary>
        public static FSharpOption<NodePathStepViewModel> tryToStepViewModel(IAppWorkspace context, Vallavan.Semantics.NodePath fullPath, Vallavan.Semantics.NodePath stepPath, WorkspaceSymbolIndex index)
        {
            switch (stepPath.Tag)
            {
                case NodePathTags.ObjectStep:
                {
                    var objStep = (Vallavan.Semantics.NodePath.ObjectStep)stepPath;
                    ObjectReference reference = objStep.Item.Node.NavObject.Reference;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.objectStep(reference, index));
                }
                case NodePathTags.ProcedureStep:
                {
                    var procStep = (Vallavan.Semantics.NodePath.ProcedureStep)stepPath;
                    // A procedure step whose node is not a full procedure declaration gives no
                    // item.
                    if (procStep.Item.Node is Vallavan.Syntax.ProcedureDeclaration.ProcedureDeclaration declaration)
                    {
                        var parts = declaration.Item1;
                        return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.procedureStep(context, parts.Item1, parts.Item2, parts.Item3, parts.Item4, parts.Item5, parts.Item6));
                    }
                    return null;
                }
                case NodePathTags.EventStep:
                {
                    var eventStep = (Vallavan.Semantics.NodePath.EventStep)stepPath;
                    // The same applies to events: only an event declaration yields an item, built
                    // from its publisher and event name.
                    if (eventStep.Item.Node is Vallavan.Syntax.EventDeclaration.EventDeclaration declaration)
                    {
                        Identifier publisher = declaration.Item1.Item1;
                        Identifier eventName = declaration.Item1.Item2;
                        return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.eventStep(publisher, eventName));
                    }
                    return null;
                }
                case NodePathTags.TriggerStep:
                {
                    var trigStep = (Vallavan.Semantics.NodePath.TriggerStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(new TriggerStepViewModel() { SyntaxName = "Trigger", Name = SyntaxExtensions.ToSyntaxString(trigStep.Item.Node.Identifier) });
                }
                case NodePathTags.FieldStep:
                {
                    var fieldStep = (Vallavan.Semantics.NodePath.FieldStep)stepPath;
                    Tuple<int, bool, Identifier, TypeDefinition> field = fieldStep.Item.Node;
                    // The type UI is built against the top path rather than the full path.
                    UIElement typeUI = context.WorkspaceDialogService.GetTypeDefinitionUi(Vallavan.Semantics.NodePath.Top, field.Item4);
                    NodePathStepViewModel stepViewModel = new FieldStepViewModel() { SyntaxName = "Field", Number = field.Item1, Name = SyntaxExtensions.ToSyntaxString(field.Item3), TypeUI = typeUI, IsDeclarationEnabled = field.Item2 };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.RootPropertiesStep:
                {
                    // Flagged as developer-centric so the chain builder drops it outside developer
                    // mode.
                    var stepViewModel = new RootPropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("Root", context, "Properties"), IsDeveloperCentric = true };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.ExpressionPropertyStep:
                {
                    var exPropStep = (Vallavan.Semantics.NodePath.ExpressionPropertyStep)stepPath;
                    Vallavan.Syntax.Property property = exPropStep.Item.Node;
                    UIElement propUi = null;
                    // An expression UI is built only for an expression property that has at least
                    // one position, because a non-null tail means the list is non-empty. The first
                    // position is used. All other properties get a null UI.
                    if (property is Vallavan.Syntax.Property.ExpressionProperty expressionProperty && expressionProperty.Item3.TailOrNull != null)
                    {
                        FSharpList<Position> list = expressionProperty.Item3;
                        Position head = list.HeadOrDefault;
                        Expression expr = expressionProperty.Item2;
                        FSharpOption<UIElement> uiOpt = SeqModule.TryHead<UIElement>(context.WorkspaceDialogService.GetExpressionUi(fullPath, expr, head));
                        // Only the first UI element produced is used, and a null UI is kept when
                        // the sequence is empty.
                        propUi = uiOpt != null ? (uiOpt.Value) : (null);
                    }
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.propertyStep(context, property, propUi));
                }
                case NodePathTags.ReportDataItemStep:
                {
                    var reportDataItemStep = (Vallavan.Semantics.NodePath.ReportDataItemStep)stepPath;
                    var node = reportDataItemStep.Item.Node;
                    string dataItemName;
                    // The name is chosen in this order: the explicit data item name, then the
                    // table's indexed name, then the formatted table reference. If neither a name
                    // nor a table is given, the name stays null.
                    if (node.DataItemName != null)
                    {
                        dataItemName = node.DataItemName.Value;
                    }
                    else if (node.TableReference != null)
                    {
                        FSharpOption<string> tableNameOpt = index.SearchObjectName(node.TableReference.Value);
                        dataItemName = (tableNameOpt != null) ? (tableNameOpt.Value) : (node.TableReference.Value.Format);
                    }
                    else
                    {
                        dataItemName = null;
                    }
                    // The table type UI exists only when the data item references a table.
                    UIElement tableUi = (node.TableReference != null) ? (context.WorkspaceDialogService.GetTypeDefinitionUi(Vallavan.Semantics.NodePath.Top, node.TableReference.Value.Type)) : (null);
                    var stepViewModel = new ReportDataItemStepViewModel { SyntaxName = "Data Item", DataItemName = dataItemName, TypeUI = tableUi };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.QueryDataItemStep:
                {
                    var queryDataItemStep = (Vallavan.Semantics.NodePath.QueryDataItemStep)stepPath;
                    var node = queryDataItemStep.Item.Node;
                    // The table name comes from the index when the index knows the table, and
                    // otherwise from the formatted reference.
                    string tableDisplayName = null;
                    if (node.TableReference != null)
                    {
                        FSharpOption<string> tableNameOpt = index.SearchObjectName(node.TableReference.Value);
                        tableDisplayName = (tableNameOpt != null) ? (tableNameOpt.Value) : (node.TableReference.Value.Format);
                    }
                    // An unnamed query data item is shown under its table's display name. Both
                    // names can be null.
                    string dataItemDisplayName = (node.DataItemName != null) ? (node.DataItemName.Value) : (tableDisplayName);
                    var stepViewModel = new QueryDataItemStepViewModel { SyntaxName = "Data Item", Name = dataItemDisplayName, TableName = tableDisplayName };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.QueryColumnStep:
                {
                    var queryColumnStep = (Vallavan.Semantics.NodePath.QueryColumnStep)stepPath;
                    var node = queryColumnStep.Item.Node;
                    Vallavan.Semantics.QueryColumnKind columnKind = node.ColumnKind;
                    // Filter maps to Filter and Unknown maps to Unknown. Every other kind is shown
                    // as a plain Column.
                    QueryColumnKind columnKindViewModel = (columnKind.IsFilter) ? (QueryColumnKind.Filter) : ((columnKind is Vallavan.Semantics.QueryColumnKind.Unknown) ? (QueryColumnKind.Unknown) : (QueryColumnKind.Column));
                    var stepViewModel = new QueryColumnStepViewModel { SyntaxName = node.ColumnKind.DisplayName, Name = (node.Name != null) ? (node.Name.Value) : (null), ColumnKind = columnKindViewModel };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.ReportColumnStep:
                {
                    var reportColumnStep = (Vallavan.Semantics.NodePath.ReportColumnStep)stepPath;
                    var node = reportColumnStep.Item.Node;
                    var stepViewModel = new ReportColumnStepViewModel { SyntaxName = "Column", Name = (node.Name != null) ? (node.Name.Value) : (null) };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.DataportDataItemStep:
                {
                    var dataportDataItemStep = (Vallavan.Semantics.NodePath.DataportDataItemStep)stepPath;
                    var node = dataportDataItemStep.Item.Node;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.dataportDataItemStep(index, node.DataItemName, node.TableReference));
                }
                case NodePathTags.KeyStep:
                {
                    var keyStep = (Vallavan.Semantics.NodePath.KeyStep)stepPath;
                    var node = keyStep.Item.Node;
                    // Key fields are converted from identifiers to their syntax text before the
                    // step is built.
                    FSharpFunc<Identifier, string> toName = FSharpFunc<Identifier, string>.FromConverter(id => SyntaxExtensions.ToSyntaxString(id));
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.keyStep(node.Name, ListModule.Map<Identifier, string>(toName, node.Fields)));
                }
                case NodePathTags.FieldGroupStep:
                {
                    var fieldGroupStep = (Vallavan.Semantics.NodePath.FieldGroupStep)stepPath;
                    var node = fieldGroupStep.Item.Node;
                    ImmutableArray<string> fieldsImmutable = ImmutableArray.CreateRange<string>(node.Fields);
                    NodePathStepViewModel stepViewModel = new FieldGroupStepViewModel { SyntaxName = "Field Group", Name = node.Name, FieldNames = fieldsImmutable };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.VariableDeclarationsStep:
                {
                    // This step is developer-centric, so it is hidden outside developer mode.
                    var stepViewModel = new VariableDeclarationsStepViewModel { SyntaxName = "Variables", IsProtected = false, IsDeveloperCentric = true };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.VariableStep:
                {
                    var varStep = (Vallavan.Semantics.NodePath.VariableStep)stepPath;
                    var node = varStep.Item.Node;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.variableStep(context, node.Identifier, node.TypeDefinition, node.IsGlobal, node.IsProtected));
                }
                case NodePathTags.ParameterStep:
                {
                    var paramStep = (Vallavan.Semantics.NodePath.ParameterStep)stepPath;
                    var node = paramStep.Item.Node;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.parameterStep(context, node.Identifier, node.TypeDefinition, node.Evaluation));
                }
                case NodePathTags.RequestPageStep:
                    return FSharpOption<NodePathStepViewModel>.Some(new RequestPageStepViewModel() { SyntaxName = "Request Page", Keyword = "requestpage" });
                case NodePathTags.RequestFormStep:
                    return FSharpOption<NodePathStepViewModel>.Some(new RequestFormStepViewModel() { SyntaxName = "Request Form" });
                case NodePathTags.FormControlStep:
                {
                    var formControlStep = (Vallavan.Semantics.NodePath.FormControlStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.formControlStep(formControlStep.Item.Node));
                }
                case NodePathTags.PageControlStep:
                {
                    var pageControlStep = (Vallavan.Semantics.NodePath.PageControlStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.pageControlStep(index, pageControlStep.Item.Node));
                }
                case NodePathTags.PageActionStep:
                {
                    var pActionStep = (Vallavan.Semantics.NodePath.PageActionStep)stepPath;
                    var node = pActionStep.Item.Node;
                    FSharpOption<ObjectReference> runnerRefOpt = node.RunObjectReference;
                    ObjectType? runObjTypeOpt = null;
                    string runObjDisplayNameOpt = null;
                    // Without a run-object reference, both the run-object type and name stay null.
                    // With one, the type is always set, and the name only when the index resolves
                    // it.
                    if (runnerRefOpt != null)
                    {
                        runObjTypeOpt = new Nullable<ObjectType>(runnerRefOpt.Value.ObjectType);
                        FSharpOption<string> nameOpt = index.SearchObjectName(runnerRefOpt.Value);
                        runObjDisplayNameOpt = (nameOpt != null) ? (nameOpt.Value) : (null);
                    }
                    // Accelerator markers are removed from the action name before it is displayed.
                    var stepViewModel = new PageActionStepViewModel { SyntaxName = node.ActionType.DisplayName, Name = NodePathMappings.stripAccelerator(node.Name), RunObjectType = runObjTypeOpt, RunObjectName = runObjDisplayNameOpt };

                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.PropertyStep:
                {
                    var propertyStep = (Vallavan.Semantics.NodePath.PropertyStep)stepPath;
                    return FSharpOption<NodePathStepViewModel>.Some(NodePathBuilder.propertyStep(context, propertyStep.Item.Node, null));
                }
                case NodePathTags.ActionsContainerStep:
                {
                    var actCont = (Vallavan.Semantics.NodePath.ActionsContainerStep)stepPath;
                    string actName = actCont.Item.Node;
                    // This step is developer-centric, so it is hidden outside developer mode.
                    var stepViewModel = new ActionsContainerStepViewModel { SyntaxName = "Actions", Name = actName, IsDeveloperCentric = true };

                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.XmlPortElementStep:
                {
                    var xmlPortStep = (Vallavan.Semantics.NodePath.XmlPortElementStep)stepPath;
                    var node = xmlPortStep.Item.Node;
                    Vallavan.Semantics.XmlPortElementKind elementKind = node.ElementKind;
                    // Attribute maps to Attribute and Unknown maps to Unknown. Every other kind is
                    // treated as Element.
                    XmlPortElementKind elementKindViewModel = (elementKind.IsAttribute) ? (XmlPortElementKind.Attribute) : ((elementKind is Vallavan.Semantics.XmlPortElementKind.Unknown) ? (XmlPortElementKind.Unknown) : (XmlPortElementKind.Element));
                    var sourceKind = node.SourceKind;
                    // Table, Field and Unknown map one-to-one, and any remaining source kind is
                    // shown as Text.
                    XmlPortSourceKind sourceKindViewModel = (sourceKind.IsTable) ? (XmlPortSourceKind.Table) : ((sourceKind.IsField) ? (XmlPortSourceKind.Field) : ((sourceKind.IsUnknown) ? (XmlPortSourceKind.Unknown) : (XmlPortSourceKind.Text)));
                    var stepViewModel = new XmlPortElementStepViewModel { SyntaxName = node.ElementKind.DisplayName, Name = node.Name, ElementKind = elementKindViewModel, SourceKind = sourceKindViewModel };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.SectionStep:
                {
                    var sectionStep = (Vallavan.Semantics.NodePath.SectionStep)stepPath;
                    var node = sectionStep.Item.Node;
                    // A section without a type gets a null type name.
                    string sectionName = (node.SectionType != null) ? (node.SectionType.Value.DisplayName) : (null);
                    var stepViewModel = new SectionStepViewModel { SyntaxName = "Section", SectionType = NodePathMappings.mapSectionType(node.SectionType), SectionTypeName = sectionName };
                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                case NodePathTags.SectionControlStep:
                {
                    var sectionCtrlStep = (Vallavan.Semantics.NodePath.SectionControlStep)stepPath;
                    var node = sectionCtrlStep.Item.Node;
                    var kindVm = NodePathMappings.mapSectionControlKind(node.Kind);
                    string typeName = (node.Name != null) ? (node.Name.Value) : (null);

                    var stepViewModel = new SectionControlStepViewModel { SyntaxName = node.Kind.DisplayName, Kind = kindVm, Name = typeName };

                    return FSharpOption<NodePathStepViewModel>.Some(stepViewModel);
                }
                // Step kinds not listed above get no breadcrumb item.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a linear chain of step items in list order and returns its first item. Every
        /// later item hangs as a child of the one before it.
        /// </summary>
        internal static NodePathStepViewModel buildChainFromList(IAppWorkspace context, WorkspaceSymbolIndex index, Vallavan.Semantics.NodePath fullPath, FSharpList<Vallavan.Semantics.NodePath> steps, bool compacted)
        {
            // Developer-centric items are filtered here again by flag, independent of how the list
            // was built.
            bool devMode = context.Application.HasDeveloperFeature;
            FSharpRef<FSharpOption<NodePathStepViewModel>> committedRoot = new FSharpRef<FSharpOption<NodePathStepViewModel>>(null);
            FSharpRef<FSharpOption<NodePathStepViewModel>> currentVm = new FSharpRef<FSharpOption<NodePathStepViewModel>>(null);
            var current = steps;
            // On an F# list only the empty list has a null tail, so this loop visits every element
            // and stops at the empty end.
            var t1 = current.TailOrNull;

            while (t1 != null)
            {
              var step = current.HeadOrDefault;
              var stepViewModelOpt = tryToStepViewModel(context, fullPath, step, index);
              // Steps that produce no item are skipped without breaking the chain. The next item
              // attaches to the last one that was added.
              if (stepViewModelOpt != null)
              {
                var stepViewModel = stepViewModelOpt.Value;
                if (!(stepViewModel.IsDeveloperCentric) || devMode)
                {
                  // Every item records whether it belongs to the compact chain.
                  stepViewModel.IsCompactMode = compacted;
                  addNode(committedRoot, currentVm, stepViewModel);
                }
              }
              current = t1;
              t1 = current.TailOrNull;
            }

            // When no step produced a visible item, including the case of an empty list, the
            // breadcrumb falls back to a single object item for the path's object.
            if (committedRoot.contents != null)
            {
              return committedRoot.contents.Value;
            }

            ObjectReference oref = fullPath.Object.Reference;
            return NodePathBuilder.objectStep(oref, index);
        }

        /// <summary>
        /// Builds the full breadcrumb, a compact breadcrumb and a navigate command for one path.
        /// </summary>
        public static NodePathViewModel toViewModel(IAppWorkspace context, Vallavan.Semantics.NodePath nodePath, bool compacted)
        {
            WorkspaceSymbolIndex index = context.SymbolIndex;
            bool isDeveloperMode = context.Application.HasDeveloperFeature;
            FSharpList<Vallavan.Semantics.NodePath> allVisibleSteps = collectVisibleSteps(isDeveloperMode, nodePath);
            NodePathStepViewModel fullRoot = buildChainFromList(context, index, nodePath, allVisibleSteps, false);

            FSharpList<Vallavan.Semantics.NodePath> compactedSteps = compactSteps(isDeveloperMode, nodePath);
            // When compacting removed no steps, the full chain is reused rather than built again.
            // In that case the compact root carries items whose compact flag is false.
            NodePathStepViewModel compactedRoot = (compactedSteps.Length == allVisibleSteps.Length) ? (fullRoot) : (buildChainFromList(context, index, nodePath, compactedSteps, true));

            FSharpOption<Vallavan.Semantics.Link> link;
            
            // A navigation target exists only if an object step appears somewhere up the path.
            FSharpOption<ObjectReference> orefOpt = tryFindObjectReference(nodePath);
            if (orefOpt != null)
            {
              ObjectReference oref = orefOpt.Value;
              FSharpFunc<Vallavan.Semantics.DeclarationReference, FSharpOption<Vallavan.Semantics.Link>> pickLink =
                  FSharpFunc<Vallavan.Semantics.DeclarationReference, FSharpOption<Vallavan.Semantics.Link>>.FromConverter(item => {
                      // Unresolved references and references without a link are skipped.
                      if (item.IsUnresolved) {
                          return null;
                      } else if (item.Link.IsNoLink) {
                          return null;
                      } else {
                          return FSharpOption<Vallavan.Semantics.Link>.Some(Vallavan.Semantics.FindUsages.computeObjectLinkToInContext(item, oref).Link);
                      }
                  });
              // The declaration references are reversed so the first usable link comes from the
              // end of the list. If none qualifies, the command falls back to an external link to
              // the object itself.
              FSharpOption<Vallavan.Semantics.Link> pickedLink = ListModule.TryPick<Vallavan.Semantics.DeclarationReference, Vallavan.Semantics.Link>(pickLink, ListModule.Reverse<Vallavan.Semantics.DeclarationReference>(nodePath.DeclarationReferences()));
              Vallavan.Semantics.Link externalLink = Vallavan.Semantics.Link.NewExternalObjectLink(oref);
              link = FSharpOption<Vallavan.Semantics.Link>.Some((pickedLink != null) ? (pickedLink.Value) : (externalLink));
            }
            else
            {
              // Without an object the link stays empty, and the command below reports that it
              // cannot execute.
              link = null;
            }

            // Root starts as the full chain whatever the compact flag says.
            var vm = new NodePathViewModel {
                Root = fullRoot,
                FullRoot = fullRoot,
                CompactedRoot = compactedRoot,
                IsCompactMode = compacted,
            };
            
            // Both lambdas capture the link computed above, so the command's target is fixed when
            // the view model is built.
            FSharpFunc<object, bool> canNavigate = FSharpFunc<object, bool>.FromConverter(_ => link != null);
            FSharpFunc<object, Unit> execute = FSharpFunc<object, Unit>.FromConverter(_ => { UnwrapLink(context, link, null); return null; });
            vm.NavigateCommand = new FuncCommand(canNavigate, execute);

            return vm;
        }

        /// <summary>
        /// Appends a node to the chain. The first node becomes the root, and each later node
        /// becomes a child of the previous one. The current reference always ends on the newest
        /// node.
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
        /// Recursing upward before adding the cursor puts the steps in root-first order. The
        /// recursion depth equals the depth of the path.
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
        /// Collects every ancestor and then the cursor, root first, with no visibility filtering.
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
        /// Walks up from the cursor and returns the reference of the nearest object step, which may
        /// be the cursor itself. Reaching the top, or a node with no parent, gives no reference.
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
                   Vallavan.Semantics.Step<Vallavan.Semantics.SemanticAnalysis.ObjectStep> item = objStep.Item;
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
