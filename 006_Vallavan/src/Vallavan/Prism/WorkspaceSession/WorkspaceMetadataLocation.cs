/*
 * Builds an ActualizationSnapshot for one object in a workspace module. It walks the object's
 * syntax tree with a node-path context builder and gathers the steps that a callback records along
 * the way. OfAlObject hands a fresh list to that callback and places the callback in the context
 * builder options. It then starts the fold at a top-level path for the module. After the fold
 * returns, it pairs the gathered steps with a key built from the object's type and name. The fold
 * is typed to produce Unit, so the only output that leaves it is what the callback put into the
 * shared list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.WorkspaceSession
{
    /// <summary>
    /// Locates a NavigationNode inside a single workspace module's AST, producing a stable IN-MEMORY actualization path.
    /// </summary>
    public static partial class WorkspaceMetadataLocation
    {
        /// <summary>
        /// The path the metadata execution wants to drive when actualizing a single workspace NavigationNode: the
        /// owning module id plus the <c>NavigationNode</c>'s <see cref="NavigationNodeKey"/>.
        /// </summary>
        public sealed partial class ActualizationSnapshot
        {
            /// <summary>
            /// Produces the snapshot for alObject inside the module identified by moduleId. The
            /// work happens in a fixed order. First the list and callback are created. Then the
            /// context builder is configured with that callback. Then the fold runs over the whole
            /// object. Only after the fold returns are the steps copied out, so every step the
            /// callback added during the fold ends up in the result. Each call uses its own list,
            /// so steps never carry over from one call to another.
            /// </summary>
            public static ActualizationSnapshot OfAlObject(Guid moduleId, AlObject alObject)
            {
                // This list is the one piece of state shared between this method and the fold. Its
                // only reference is passed to the accumulator on the next line, so any entries it
                // holds when it is read at the end were added through that callback while the fold
                // ran. Entries stay in the order they were appended, and that order is kept in the
                // final array.
                List<ActualizationStep> steps = new List<ActualizationStep>();
                // The accumulator is stored as an F# function from NodePath to Unit because the
                // context builder options take an FSharpOption of that function type. Holding it
                // in a local lets it be wrapped with Some below. Wrapping it in Some makes the
                // callback present rather than absent, and that is what connects the fold to the
                // steps list.
                FSharpFunc<NodePath, Unit> onNodePath = new OnNodePathAccumulator(steps);
                // The four boolean flags are passed as false, true, true, false. The fifth
                // argument is not built here. It is read from the SymbolIndex property of a
                // separate, temporary options instance, which is constructed with the same four
                // flags and null for its last two arguments. The last argument places the
                // step-recording callback into the options. The context builder made from these
                // options is the part of the fold that computes NodePath values as it descends.
                ContextBuilderModule.ContextBuilder<NodePath> ctxBldr = NodePathContextBuilderModule.NodePathContextBuilder(
                    new NodePathContextBuilderModule.NodePathContextBuilderOptions(
                        false, true, true, false,
                        new NodePathContextBuilderModule.NodePathContextBuilderOptions(false, true, true, false, null, null).SymbolIndex,
                        FSharpOption<FSharpFunc<NodePath, Unit>>.Some(onNodePath)));
                // The fold starts from this root path. It is a top-level NodePath whose single
                // step is an ObjectMetadataStep carrying moduleId and -1. Every path the context
                // builder computes during the fold is derived from this starting context.
                NodePath topPath = NodePath.NewTop(new ObjectMetadataStep(moduleId, -1));
                // Runs the fold over the entire object. It passes the root path, the context
                // builder, RecursionControlModule.NoAl, SystemFields.None and null, followed by a
                // Combiners record grouped by syntax area: statements, expressions, code,
                // properties, pages, reports, tables, queries, XML ports, enums, .NET declarations
                // and objects. Each combiner is passed as its shared Instance, and all of them are
                // typed to produce Unit. The fold's return value is therefore discarded, and the
                // steps come only from the callback. The combiners are positional constructor
                // arguments, so their order within each group must match the parameter order of
                // that group's constructor.
                Vallavan.Folder.Folder.FRecurse(alObject, topPath, ctxBldr,
                    RecursionControlModule.NoAl, SystemFields.None, null,
                    new Combiners<NodePath, Unit>(
                        new StmtCombiners<NodePath, Unit>(
                            CombineStatementSequence.Instance, CombineEmptyStatement.Instance, CombineBlockStatement.Instance,
                            CombineAssignmentStatement.Instance, CombineExpressionStatement.Instance, CombineIfElseStatement.Instance,
                            CombineIfStatement.Instance, CombineCaseStatement.Instance, CombineCaseBranches.Instance,
                            CombineEmptyCase.Instance, CombineCaseBranch.Instance, CombineEmptyCaseElse.Instance,
                            CombineCaseElse.Instance, CombineWhileStatement.Instance, CombineRepeatStatement.Instance,
                            CombineForStatement.Instance, CombineForEachStatement.Instance, CombineWithStatement.Instance,
                            CombineBreakStatement.Instance, CombineExitStatement.Instance, CombineContinueStatement.Instance,
                            CombineAssertErrorStatement.Instance),
                        new ExpCombiners<NodePath, Unit>(
                            CombineEmptyExpression.Instance, CombineIdentifierListCons.Instance, CombineMemberAccessExpression.Instance,
                            CombineIdentifierExpression.Instance, CombineQualifiedNameCons.Instance, CombineStringLiteral.Instance,
                            CombineParenthesizedExpression.Instance, CombineIdentifierWithExpression.Instance, CombineNumberLiteral.Instance,
                            CombineDateTimeLiteral.Instance, CombineKeywordExpression.Instance, CombineIntLiteral.Instance,
                            CombineUnaryExpression.Instance, CombineBinaryExpression.Instance, CombineTernaryExpression.Instance,
                            CombineIndexExpression.Instance, CombineCallExpression.Instance, CombineDateLiteral.Instance,
                            CombineTimeLiteral.Instance, CombineDateFormulaLiteral.Instance, CombineDefaultLiteral.Instance),
                        new CodeCombiners<NodePath, Unit>(
                            CombineEmptyVariableDeclarations.Instance, CombineVariableDeclarationCons.Instance, CombineVariableDeclaration.Instance,
                            CombineScopedVariableDeclaration.Instance, CombineVariableDeclarationsCons.Instance, CombineEmptyParameters.Instance,
                            CombineParameterCons.Instance, CombineParameter.Instance, CombineProcedureBody.Instance,
                            CombineReturnType.Instance, CombineProcedureSignature.Instance, CombineEmptyProcedures.Instance,
                            CombineProcedureCons.Instance, CombineProcedure.Instance, CombineEventSignature.Instance,
                            CombineEmptyEvents.Instance, CombineEventCons.Instance, CombineEvent.Instance,
                            CombineCodeBlock.Instance, CombineNamedType.Instance, CombineTypeWithIdentifiers.Instance,
                            CombineOptionValue.Instance, CombineOptionIdentifierCons.Instance, CombineArrayType.Instance,
                            CombineDictionaryType.Instance, CombineListType.Instance, CombineSimpleType.Instance,
                            CombineAnnotation.Instance, CombineAnnotationCons.Instance),
                        new PropertyCombiners<NodePath, Unit>(
                            CombineEmptyPermissions.Instance, CombinePermissionCons.Instance, CombinePermissionEntry.Instance,
                            CombineEmptyProperties.Instance, CombinePropertyCons.Instance, CombineIdentifierProperty.Instance,
                            CombineStringProperty.Instance, CombineTextProperty.Instance, CombineStringListProperty.Instance,
                            CombineLabelProperty.Instance, CombineOptionMembersProperty.Instance, CombineMultiLanguageProperty.Instance,
                            CombineQualifiedNamePairsProperty.Instance, CombineIntegerProperty.Instance, CombineBooleanProperty.Instance,
                            CombineObjectReferenceProperty.Instance, CombineObjectReferenceListProperty.Instance, CombinePermissionsProperty.Instance,
                            CombineExpressionProperty.Instance, CombineFormulaProperty.Instance, CombineTableRelationProperty.Instance,
                            CombineViewProperty.Instance, CombineOrderByProperty.Instance, CombineConditionsProperty.Instance,
                            CombineCalcFormulaProperty.Instance, CombineIdentifierListProperty.Instance, CombineIdentifierPairProperty.Instance,
                            CombineTriggerProperty.Instance, CombinePropertyItem.Instance, CombineTableRelationCons.Instance,
                            CombineTableRelation.Instance, CombineConditionCons.Instance, CombineCondition.Instance,
                            CombineConstCondition.Instance, CombineFilterCondition.Instance, CombineValueExpression.Instance,
                            CombineUnaryFilterExpression.Instance, CombineFilterValue.Instance, CombineBinaryFilterValue.Instance,
                            CombineBinaryFilterExpression.Instance, CombineFieldFilterExpression.Instance, CombineQualifiedFieldReference.Instance,
                            CombineCalcFormula.Instance, CombineOrderByCons.Instance, CombineOrderByExpression.Instance,
                            CombineSortingClause.Instance),
                        new PageCombiners<NodePath, Unit>(
                            CombineEmptyPageControls.Instance, CombinePageControlCons.Instance, CombineConcretePageControl.Instance,
                            CombinePageControlItem.Instance, CombinePageControlWithProperties.Instance, CombinePageField.Instance,
                            CombinePageUserControl.Instance, CombinePageSystemPart.Instance, CombinePagePart.Instance,
                            CombinePageListPart.Instance, CombinePageGroup.Instance, CombineEmptyPageControlAreas.Instance,
                            CombinePageControlAreaCons.Instance, CombinePageControlArea.Instance, CombineEmptyPageActions.Instance,
                            CombinePageActionCons.Instance, CombinePageAction.Instance, CombinePageActionSeparator.Instance,
                            CombinePageActionGroup.Instance, CombinePageActionRef.Instance, CombinePageCustomAction.Instance,
                            CombinePageFileUploadAction.Instance, CombinePageSystemAction.Instance, CombineConcretePageAction.Instance,
                            CombineEmptyPageActionAreas.Instance, CombinePageActionAreaCons.Instance, CombinePageActionArea.Instance,
                            CombinePageView.Instance, CombinePageViewCons.Instance, CombineAnalysisView.Instance,
                            CombineAnalysisViewCons.Instance, CombinePageActions.Instance, CombinePageLayout.Instance,
                            CombinePageViews.Instance, CombineAnalysisViews.Instance, CombineRequestPage.Instance,
                            CombineRequestPageExtension.Instance, CombineConcreteControlChange.Instance, CombineAddControls.Instance,
                            CombineModifyControl.Instance, CombineMoveControls.Instance, CombineEmptyControlChanges.Instance,
                            CombineControlChangeCons.Instance, CombinePageExtensionLayout.Instance, CombineConcreteActionChange.Instance,
                            CombineAddActions.Instance, CombineModifyAction.Instance, CombineMoveActions.Instance,
                            CombineEmptyActionChanges.Instance, CombineActionChangeCons.Instance, CombinePageExtensionActions.Instance,
                            CombineConcreteViewChange.Instance, CombineAddViews.Instance, CombineModifyView.Instance,
                            CombineMoveViews.Instance, CombineEmptyViewChanges.Instance, CombineViewChangeCons.Instance,
                            CombinePageExtensionViews.Instance, CombineAddAnalysisViews.Instance, CombineModifyAnalysisView.Instance,
                            CombineMoveAnalysisViews.Instance, CombineAnalysisViewChangeCons.Instance, CombinePageExtensionAnalysisViews.Instance),
                        new ReportCombiners<NodePath, Unit>(
                            CombineDataSet.Instance, CombineEmptyDataItems.Instance, CombineDataItemCons.Instance,
                            CombineDataItem.Instance, CombineEmptyColumns.Instance, CombineColumnCons.Instance,
                            CombineColumn.Instance, CombineEmptyDataItemElements.Instance, CombineDataItemElementCons.Instance,
                            CombineDataItemElement.Instance, CombineReportLayoutElement.Instance, CombineEmptyReportLayouts.Instance,
                            CombineReportLayoutCons.Instance, CombineReportLayout.Instance, CombineLabels.Instance,
                            CombineEmptyReportLabels.Instance, CombineReportLabelCons.Instance, CombineReportLabel.Instance,
                            CombineMultiLanguageReportLabel.Instance, CombineAddColumns.Instance, CombineAddDataItems.Instance,
                            CombineModifyDataSetElement.Instance, CombineEmptyDataSetChanges.Instance, CombineDataSetChangeCons.Instance,
                            CombineDataSetChanges.Instance),
                        new TableCombiners<NodePath, Unit>(
                            CombineEmptyKeys.Instance, CombineKeyCons.Instance, CombineKey.Instance,
                            CombineKeys.Instance, CombineFieldCons.Instance, CombineField.Instance,
                            CombineSystemField.Instance, CombineSystemFieldCons.Instance, CombineFieldModification.Instance,
                            CombineFields.Instance, CombineEmptyFieldGroups.Instance, CombineFieldGroupCons.Instance,
                            CombineFieldGroup.Instance, CombineFieldGroupModification.Instance, CombineFieldGroups.Instance),
                        new QueryCombiners<NodePath, Unit>(
                            CombineQueryElements.Instance, CombineEmptyQueryElements.Instance, CombineQueryElementCons.Instance,
                            CombineQueryElement.Instance, CombineQueryDataItem.Instance, CombineQueryColumn.Instance,
                            CombineQueryFilter.Instance),
                        new XmlPortCombiners<NodePath, Unit>(
                            CombineXmlPortSchema.Instance, CombineEmptyXmlPortNodes.Instance, CombineXmlPortNodeCons.Instance,
                            CombineXmlPortNode.Instance, CombineXmlPortTableElement.Instance, CombineXmlPortTextElement.Instance,
                            CombineXmlPortFieldElement.Instance, CombineXmlPortTextAttribute.Instance, CombineXmlPortFieldAttribute.Instance),
                        new EnumCombiners<NodePath, Unit>(CombineEmptyEnumValues.Instance, CombineEnumValueCons.Instance, CombineEnumValue.Instance),
                        new DotNetCombiners<NodePath, Unit>(
                            CombineEmptyAssemblies.Instance, CombineAssemblyCons.Instance, CombineAssembly.Instance,
                            CombineEmptyTypeDeclarations.Instance, CombineTypeDeclarationCons.Instance, CombineTypeDeclaration.Instance),
                        new ObjectCombiners<NodePath, Unit>(
                            CombineCodeunitBody.Instance, CombineCodeunit.Instance, CombineInterfaceBody.Instance,
                            CombineInterface.Instance, CombinePageBody.Instance, CombinePage.Instance,
                            CombinePageExtensionBody.Instance, CombinePageExtension.Instance, CombinePageCustomizationBody.Instance,
                            CombinePageCustomization.Instance, CombineReportBody.Instance, CombineReport.Instance,
                            CombineReportExtensionBody.Instance, CombineReportExtension.Instance, CombineTableBody.Instance,
                            CombineTable.Instance, CombineTableExtension.Instance, CombineQueryBody.Instance,
                            CombineQuery.Instance, CombineXmlPortBody.Instance, CombineXmlPort.Instance,
                            CombineControlAddInBody.Instance, CombineControlAddIn.Instance, CombineEnumBody.Instance,
                            CombineEnumType.Instance, CombineEnumExtension.Instance, CombineProfile.Instance,
                            CombineProfileExtension.Instance, CombinePermissionSet.Instance, CombinePermissionSetExtension.Instance,
                            CombineEntitlement.Instance, CombineDotNetBody.Instance, CombineDotNet.Instance)
                    ));
                // This line runs only after the fold has finished, so the steps list is complete.
                // ToArray copies the list into an array, which means later changes to the list
                // would not affect the snapshot. The NavigationNodeKey is built from two things
                // read off alObject: its object type, wrapped with
                // NavigationNodeType.OfObjectType, and its object name. The same moduleId that
                // went into the root path is also stored in the snapshot.
                return new ActualizationSnapshot(moduleId, new NavigationNodeKey(NavigationNodeType.OfObjectType(Vallavan.Syntax.Extensions.ObjectType(alObject)), Vallavan.Syntax.Extensions.ObjectName(alObject)), steps.ToArray());
            }
        }
    }
}
