/*
 * Assembles the set of combiners whose per-node results are sequences of Container values, typed
 * over NodePath. It first builds a base Combiners object with twelve groups: statements,
 * expressions, code, properties, pages, reports, tables, queries, XmlPorts, enums, .NET and
 * objects. Each member of the base set that is built with new receives one shared empty sequence.
 * The statement and expression groups are then rebuilt with formatting combiners, a few of which
 * read the symbol index or the raw source text. Some slots are copied over from the base groups,
 * and the other ten groups are reused as they are.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Vallavan.Semantics;
using Vallavan.Index.Symbol;
using Vallavan.Folder;
using Container = Vallavan.Prism.ViewModel.CodeFormatter.Container;


namespace Vallavan.Prism.ViewModel
{
  /* Provides a simple code formatter. */
  public static partial class CodeFormatter
  {
    /// <summary>
    /// Builds and returns the combined set in three steps: the base object, the replacement
    /// statement and expression groups, and the final object that joins them. The source text
    /// reaches only TextLiteralSource, and the index reaches only IdentifierLexFunction,
    /// MemberCallFormatter and ArgumentIndexFormatter. Members built with new are freshly allocated
    /// on each call. Members read from static Instance, SharedInstance, Default or similarly named
    /// properties come from those static members instead. Every group constructor here takes its
    /// arguments by position, so each argument's place in the list decides which slot it fills.
    /// </summary>
    public static Combiners<NodePath, IEnumerable<Container>> Combiners(
      string source,
      NodePath fragmentNodePath,
      WorkspaceSymbolIndex index)
    {
      // Enumerable.Empty returns an empty sequence of Container, and this one value is handed to
      // every combiner in the base set that is created with new rather than taken from a static
      // property. Replacing it with a non-empty sequence would change the starting value held by
      // all of those combiners at once, across every node family. The formatting groups built
      // further down do not take this value directly; they only inherit it through the slots they
      // copy from the base statement and expression groups.
      var emptyContainers = Enumerable.Empty<CodeFormatter.Container>();

      // Base combiners for every kind of node
      var baseCombiners = new Vallavan.Folder.Combiners<NodePath, IEnumerable<Container>>(
        new StmtCombiners<NodePath, IEnumerable<Container>>(
          StatementSeqMerger.Instance,
          new EmptyNodeFormatter(emptyContainers),
          StatementResultSelector.Instance,
          AssignmentFoldAppender.Instance,
          ExpressionResultSelector.Instance,
          ExpressionStatementsFolder.Instance,
          ExpressionStatementFolder.Instance,
          CaseFolder.Instance,
          CaseJoiner.Instance,
          new ConstantNodeContainers(emptyContainers),
          ExpressionStatementJoiner.Instance,
          new ConstantStatementContainers(emptyContainers),
          StatementResultSelector2.Instance,
          ExpressionStatementAppender.Instance,
          StatementExpressionAppender.Instance,
          ForLoopBuilder.Instance,
          ThreeExpressionJoiner.Instance,
          ExpressionStatementConcat.Instance,
          new EmptyPathFormatter(emptyContainers),
          ExpressionResultPicker.Instance,
          new EmptyPositionFormatter(emptyContainers),
          StatementResultPicker.Instance),
        new ExpCombiners<NodePath, IEnumerable<Container>>(
          new ConstantPathContainers(emptyContainers),
          IdentifierListJoiner.Instance,
          ExpressionPairJoiner.Instance,
          new IdentifierConstantContainers(emptyContainers),
          IdentifierQualifiedNameJoiner.Instance,
          new StringConstantContainers(emptyContainers),
          ExpressionResultSelector2.Instance,
          IdentifierExpressionSelector.SharedInstance,
          new StringConstantFunction(emptyContainers),
          new NodeStringConstantFunction(emptyContainers),
          new EmptyPositionFormatter2(emptyContainers),
          new IntConstantFunction(emptyContainers),
          UnaryOperatorFolder.SharedInstance,
          BinaryOperatorSequenceFolder.SharedInstance,
          ConditionalSequenceFolder.SharedInstance,
          ExpressionPairSequenceFolder.SharedInstance,
          ExpressionPairConcatFolder.SharedInstance,
          new LiteralStringConstantFunction(emptyContainers),
          new NameStringConstantFunction(emptyContainers),
          new TextStringConstantFunction(emptyContainers),
          new PositionsConstantFunction(emptyContainers)),
        new CodeCombiners<NodePath, IEnumerable<Container>>(
          new ContextConstantFunction(emptyContainers),
          VariableDeclarationPairFolder.SharedInstance,
          VariableDeclarationFactory.SharedInstance,
          AccessModifierDeclarationFolder.SharedInstance,
          VariableDeclarationsListFolder.SharedInstance,
          new EmptyContextFunction(emptyContainers),
          ParameterDeclarationPairFolder.SharedInstance,
          ParameterEvaluationSelector.SharedInstance,
          new BlockAccumulator(emptyContainers),
          TypeDefinitionResult.Instance,
          ProcedureHeaderFolder.Instance,
          new ContainersProvider(emptyContainers),
          ProcedureDeclarationMerger.Instance,
          ProcedureBodyAppender.Instance,
          AnnotationParameterMerger.Instance,
          new InitialContainers(emptyContainers),
          EventDeclarationMerger.Instance,
          EventHandlerResult.Instance,
          new MemberDeclarationMerger(emptyContainers),
          QualifiedNameResult.Instance,
          EnumValuesResult.Instance,
          new OptionValueContainers(emptyContainers),
          IdentifierListMerger.Instance,
          DimensionedTypeResult.Instance,
          KeyValueMerger.Instance,
          TypeResultSelector.Instance,
          new ConstantTypeContainers(emptyContainers),
          ExpressionResultSelector3.Instance,
          AnnotationContainerAppender.Instance),
        new PropertyCombiners<NodePath, IEnumerable<Container>>(
          new ConstantNodePathContainers(emptyContainers),
          PermissionContainerAppender.Instance,
          new PermissionInfoContainers(emptyContainers),
          new ConstantNodeContainers2(emptyContainers),
          PropertyContainerAppender.Instance,
          new PropertyKeyContainers(emptyContainers),
          new PropertyStringContainers(emptyContainers),
          new PropertyStringValueContainers(emptyContainers),
          new PropertyStringListContainers(emptyContainers),
          new LabelAttributesClosure(emptyContainers),
          PropertyValuesSelector.Instance,
          new PropertyIdentifierEqualsContainers(emptyContainers),
          new PropertyQualifiedNameContainers(emptyContainers),
          new PropertyIntContainers(emptyContainers),
          new PropertyBoolContainers(emptyContainers),
          new PropertyObjectReferenceContainers(emptyContainers),
          new PropertyObjectReferenceListContainers(emptyContainers),
          PropertyPermissionSelector.Instance,
          ContainerBinder.Instance,
          ContainerSequenceBinder.Instance,
          TableRelationsResultSelector.Instance,
          ViewExpressionResultSelector.Instance,
          OrderByResultSelector.Instance,
          ConditionListResultSelector.Instance,
          CalcFormulaResultSelector.Instance,
          FieldListResultSelector.Instance,
          IdentifierResultSelector.Instance,
          ReturnTypeBinder.Instance,
          PropertyResultSelector.Instance,
          TableRelationsAppender.Instance,
          ConditionTableFieldAppender.Instance,
          ConditionListAppender.Instance,
          IdentifierConditionAppender.Instance,
          ExpressionResultSelector4.Instance,
          FilterResultSelector.Instance,
          ExpressionResultSelector5.Instance,
          OperatorExpressionResultSelector.Instance,
          ExpressionPassThrough.Instance,
          AppendExpressions.Instance,
          AppendFilterExpressions.Instance,
          FieldFilterSelector.Instance,
          AppendIdentifiers.Instance,
          new CalcMethodClause(emptyContainers),
          AppendOrderByExpressions.Instance,
          SortFieldsSelector.Instance,
          AppendSortFieldsConditions.Instance),
        new PageCombiners<NodePath, IEnumerable<Container>>(
          new ConstantSequence(emptyContainers),
          AppendPageControls.Instance,
          ConcretePageControlSelector.Instance,
          PageControlSelector.Instance,
          PropertySelector.Instance,
          AppendExpressionProperty.Instance,
          TypedPropertySelector.Instance,
          TypedPropertyPassThrough.Instance,
          ObjectReferencePropertySelector.Instance,
          IdentifiedReferencePropertySelector.Instance,
          PageGroupBuilder.Instance,
          new FixedContainersOne(emptyContainers),
          AppendPageControlAreas.SharedAppendPageControlAreas,
          AppendPageControlAndProperty.SharedAppendPageControlAndProperty,
          new FixedContainersTwo(emptyContainers),
          AppendPageActions.SharedAppendPageActions,
          ForwardPropertyContainers.SharedForwardPropertyContainers,
          new FixedContainersWithId(emptyContainers),
          AppendPropertyAndPageActions.SharedAppendPropertyAndPageActions,
          AppendIdentifierAndProperty.SharedAppendIdentifierAndProperty,
          ForwardPropertyContainersAlt.SharedForwardPropertyContainersAlt,
          ForwardPropertyContainersAltTwo.SharedForwardPropertyContainersAltTwo,
          ForwardPropertyContainersAltThree.SharedForwardPropertyContainersAltThree,
          ConcretePageActionContainers.SharedConcretePageActionContainers,
          new FixedContainersThree(emptyContainers),
          AppendPageActionAreas.SharedAppendPageActionAreas,
          AppendPageActionAndProperty.SharedAppendPageActionAndProperty,
          AppendOptionalLayout.SharedAppendOptionalLayout,
          AppendPropertyLists.SharedAppendPropertyLists,
          PropertyContainers.SharedPropertyContainers,
          AppendAnalysisViews.SharedAppendAnalysisViews,
          PageActionAreaContainers.SharedPageActionAreaContainers,
          PageControlAreaContainers.SharedPageControlAreaContainers,
          PropertyListContainers.SharedPropertyListContainers,
          AnalysisViewListContainers.SharedAnalysisViewListContainers,
          PageFolderFactory.Instance,
          PageExtensionFolderFactory.Instance,
          ConcreteControlChangeFolder.Instance,
          PageControlFolder.Instance,
          IdentifierPropertyMerger.Instance,
          IdentifierListFolder.Instance,
          new ConstantContainerFunction(emptyContainers),
          ControlChangePairFolder.Instance,
          ControlChangeResultFolder.Instance,
          ConcreteActionChangeFolder.Instance,
          PageActionFolder.Instance,
          IdentifierPropertyJoiner.Instance,
          IdentifierListAppender.ConcatIdentifierListInstance,
          new InitialContainersProvider(emptyContainers),
          ActionChangeAppender.ActionChangeAppenderInstance,
          ActionChangeUnwrapper.ActionChangeUnwrapperInstance,
          ConcreteViewChangeUnwrapper.ConcreteViewChangeUnwrapperInstance,
          OptionalIdentifierViewAppender.OptionalIdentifierViewAppenderInstance,
          IdentifierPropertyAppender.IdentifierPropertyAppenderInstance,
          OptionalIdentifierListAppender.OptionalIdentifierListAppenderInstance,
          new InitialContainersFunction(emptyContainers),
          ViewChangeAppender.ViewChangeAppenderInstance,
          ViewChangeUnwrapper.ViewChangeUnwrapperInstance,
          OptionalIdentifierAnalysisViewAppender.OptionalIdentifierAnalysisViewAppenderInstance,
          IdentifierPropertyPositionedAppender.IdentifierPropertyPositionedAppenderInstance,
          OptionalIdentifierKeywordListAppender.OptionalIdentifierKeywordListAppenderInstance,
          AnalysisViewChangeAppender.AnalysisViewChangeAppenderInstance,
          AnalysisViewChangeListUnwrapper.AnalysisViewChangeListUnwrapperInstance),
        new ReportCombiners<NodePath, IEnumerable<Container>>(
          ReportDataItemsUnwrapper.ReportDataItemsUnwrapperInstance,
          new InitialContainersCallable(emptyContainers),
          ReportDataItemsAppender.ReportDataItemsAppenderInstance,
          ReportElementClosureFactory.ReportElementClosureFactoryInstance,
          new InitialContainersHolder(emptyContainers),
          ReportColumnsAppender.ReportColumnsAppenderInstance,
          ExpressionPropertyFolder.Instance,
          new ConstantContainerFunction2(emptyContainers),
          DataItemAppender.Instance,
          ReportElementSelector.Instance,
          ReportLayoutSelector.Instance,
          new ConstantLayoutContainers(emptyContainers),
          ReportLayoutAppender.Instance,
          PropertySelector2.Instance,
          ReportLabelSelector.Instance,
          new ConstantCollectionContainers(emptyContainers),
          ReportLabelAppender.Instance,
          new LabelAttributesContainers(emptyContainers),
          new IdentifierEqualsContainers(emptyContainers),
          ColumnsAppender.Instance,
          DataItemsAppender.Instance,
          IdentifierPropertyAppender2.Instance,
          new ConstantPathContainers2(emptyContainers),
          DataSetChangeAppender.Instance,
          ConcreteChangeSelector.Instance),
        new TableCombiners<NodePath, IEnumerable<Container>>(
          new ConstantDataSetContainers(emptyContainers),
          KeyAppender.Instance,
          FieldsClosureFactory.Instance,
          KeyContainers.Instance,
          FieldContainerAppender.Instance,
          TypeDefinitionContainers.Instance,
          new SystemFieldConstant(emptyContainers),
          SystemFieldListContainers.Instance,
          IdentifierAndPropertyContainers.Instance,
          FieldContainers.Instance,
          new ConstantContainers(emptyContainers),
          FieldGroupContainerAppender.Instance,
          DeferredFieldsFactory.Instance,
          FieldGroupModificationFactory.Instance,
          FieldGroupContainers.Instance),
        new QueryCombiners<NodePath, IEnumerable<Container>>(
          QueryElementContainers.Instance,
          new EmptyContainers(emptyContainers),
          QueryElementContainerAppender.Instance,
          AbstractQueryElementContainers.Instance,
          QueryReferenceFactory.Instance,
          FieldAndPropertyAppender.Instance,
          NamedFieldPropertyAppender.Instance),
        new XmlPortCombiners<NodePath, IEnumerable<Container>>(
          XmlPortNodeSelector.Instance,
          new InitialContainerFunction(emptyContainers),
          XmlPortNodeAppender.Instance,
          AbstractXmlPortNodeSelector.Instance,
          XmlPortAndPropertyAppender.Instance,
          NamedXmlPortPropertyAppender.Instance,
          ExpressionPortPropertyBinder.Instance,
          PropertySelector3.Instance,
          ExpressionPropertyAppender2.Instance),
        new EnumCombiners<NodePath, IEnumerable<Container>>(
          new InitialContainerCarrier(emptyContainers),
          EnumValueAppender.Instance,
          IndexedPropertySelector.Instance),
        new DotNetCombiners<NodePath, IEnumerable<Container>>(
          new InitialContainerHolder(emptyContainers),
          AssemblyAppender.Instance,
          PropertyTypeAppender.Instance,
          new InitialContainerProvider(emptyContainers),
          TypeDeclarationAppender.Instance,
          AliasedExpressionBinder.Instance),
        new ObjectCombiners<NodePath, IEnumerable<Container>>(
          AppendContainersFunc.Instance,
          ClassBindingFactory.Instance,
          AppendProcedureContainersFunc.Instance,
          InterfaceResultSelector.Instance,
          PageSectionsFactory.Instance,
          PageBindingFunc.Instance,
          PageExtensionSectionsFactory.Instance,
          ObjectBindingFactory.Default,
          ExtensionCombinerFactory.Default,
          ChildResultSelector.Default,
          ContainerJoinFactory.Instance,
          ResultSelector.Instance,
          ChangesJoinFactory.Instance,
          RowBuilderFactory.Instance,
          FieldsAssemblerFactory.Instance,
          FolderClosure.Instance,
          BodyClosureFactory.Instance,
          MemberListAppender.Instance,
          QueryBodyResolver.Instance,
          OptionalSectionsAppender.Instance,
          XmlBodyResolver.Instance,
          PropertyProcedureEventAppender.Instance,
          BodyResolver.Instance,
          PropertyEnumValueAppender.Instance,
          EnumBodyFactory.Instance,
          ChainFolder.Instance,
          NameFolder.Instance,
          ReferenceAccessFolder.Instance,
          IdNameAccessFolder.Instance,
          IdNameRefAccessFactory.Instance,
          NamePropertyFolder.Instance,
          AccessAppender.Instance,
          TupleAccessFolder.Instance));

      // Statements
      var stmtCombiners = baseCombiners.StmtCombiners;
      // Replaces the base statement group with formatting combiners filling the same twenty-two
      // positional slots, in the same order as the base group. Four slots are not replaced but
      // read from the base group by field: fStmtEmpty in the second slot, fStmtExp in the fifth,
      // fCaseEmpty in the tenth and fCaseElseEmpty in the twelfth. Those four keep their base
      // behaviour. Once these fields are read, the base statement group is not used again, because
      // the returned object takes this new group in its place.
      var formattingStmtCombiners = new StmtCombiners<NodePath, IEnumerable<Container>>(
        SemicolonSequenceFactory.Instance,
        stmtCombiners.fStmtEmpty,
        BlockSequenceFactory.Instance,
        AssignmentFolder.Instance,
        stmtCombiners.fStmtExp,
        IfThenElseFolder.Instance,
        IfThenFolder.Instance,
        CaseFolder2.Instance,
        CaseSequenceFactory.Instance,
        stmtCombiners.fCaseEmpty,
        ExpressionColonSequenceFactory.Instance,
        stmtCombiners.fCaseElseEmpty,
        ElseSequenceFactory.Instance,
        WhileSequenceFactory.Instance,
        RepeatSequenceFactory.Instance,
        ForLoopFactory.Instance,
        ForEachFactory.Instance,
        BlockFoldFunction.Instance,
        ExitKeywordFunction.Instance,
        ParenthesizedListFunction.Instance,
        BreakKeywordFunction.Instance,
        AssertErrorFunction.Instance);

      // Expressions
      var expCombiners = baseCombiners.ExpCombiners;
      // Replaces the base expression group with formatting combiners in the same twenty-one
      // positional slots. Three slots are carried over from the base group: fExpressionEmpty
      // first, fIdentifierSequence second and fQualifiedName fifth. IdentifierLexFunction,
      // MemberCallFormatter and ArgumentIndexFormatter receive the index given to this method, and
      // TextLiteralSource receives the source string. The remaining members are static instances.
      // Inserting or removing an argument would shift every later member into the slot of a
      // different expression kind without a compile error wherever the slot types agree.
      var formattingExpCombiners = new ExpCombiners<NodePath, IEnumerable<Container>>(
        expCombiners.fExpressionEmpty,
        expCombiners.fIdentifierSequence,
        CommaSeparatedFunction.Instance,
        new IdentifierLexFunction(index),
        expCombiners.fQualifiedName,
        BigIntLiteralFormatter.Instance,
        ParenthesizedFormatter.Instance,
        new MemberCallFormatter(index),
        DateLiteralFormatter.Instance,
        DateTimeLiteralFormatter.Instance,
        BooleanFalseFormatter.Instance,
        new ArgumentIndexFormatter(index),
        UnaryOperatorContainersFactory.Instance,
        BinaryOperatorContainersFactory.Instance,
        ConditionalContainersFactory.Instance,
        BracketedPairBuilder.Instance,
        KeywordInBracketBuilder.Instance,
        RealLiteralBuilder.Instance,
        new TextLiteralSource(source),
        DateTimeLiteralBuilder.Instance,
        BooleanLiteralBuilder.Instance);

      // Joins the two formatting groups with the other ten groups of the base object, in the same
      // order in which the base constructor took them. Statements and expressions come first,
      // followed by code, property, page, report, table, query, XmlPort, enum, .NET and object.
      // The base statement and expression groups are dropped at this point. Their only effect on
      // the result is through the slots copied from them while building the two formatting groups.
      return new Vallavan.Folder.Combiners<NodePath, IEnumerable<Container>>(formattingStmtCombiners, formattingExpCombiners, baseCombiners.CodeCombiners,
                                                             baseCombiners.PropertyCombiners, baseCombiners.PageCombiners, baseCombiners.ReportCombiners,
                                                             baseCombiners.TableCombiners, baseCombiners.QueryCombiners, baseCombiners.XmlPortCombiners,
                                                             baseCombiners.EnumCombiners, baseCombiners.DotNetCombiners, baseCombiners.ObjectCombiners);
    }
  }
}
