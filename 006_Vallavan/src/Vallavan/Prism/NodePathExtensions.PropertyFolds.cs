/*
 * Supplies the combining steps that a fold over property syntax uses to search for a NodePath.
 * Each callback receives the results already computed for a node's children, as Folder.Folded
 * values whose Result is a value option, and returns one value option for the node. Single-child
 * callbacks pass that child's Result through unchanged. Multi-child callbacks return the first
 * child Result that is Some in a fixed order, so the result is empty only when every child result
 * is empty. Each callback is shared through a static Instance field, except the procedure
 * callback, which splits its eight arguments across two calls: the first captures five values in a
 * ProcedurePropertyFolderRest and the second makes the choice.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using static Microsoft.FSharp.Core.OptimizedClosures;

namespace Vallavan.Prism;

[Microsoft.FSharp.Core.AutoOpenAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class NodePathExtensions
{
  /// <summary>
  /// Folds a calculated-formula property. The key identifier, node and positions play no part, so
  /// the property's result is exactly the formula child's result, whether Some or empty.
  /// </summary>
  [Serializable]
  internal sealed class CalcFormulaPropertyFolder : FSharpFunc<NodePath, Property, Identifier, Folder.Folded<CalcFormula, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal CalcFormulaPropertyFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Property node, Identifier k, Folder.Folded<CalcFormula, FSharpValueOption<NodePath>> cfacc, ImmutableArray<Position> p)
    {
      return cfacc.Result;
    }
    /// <summary>
    /// The folder holds no fields, so this one shared instance can serve every fold that needs it.
    /// </summary>
    internal static readonly CalcFormulaPropertyFolder Instance = new CalcFormulaPropertyFolder();
  }

  /// <summary>
  /// Folds a field-list property by returning the result folded from its identifier list. If that
  /// list yields nothing, the property yields nothing as well.
  /// </summary>
  [Serializable]
  internal sealed class FieldListPropertyFolder : FSharpFunc<NodePath, Property, Identifier, Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal FieldListPropertyFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Property node, Identifier s, Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>> fieldsacc, ImmutableArray<Position> p)
    {
      return fieldsacc.Result;
    }
    /// <summary>
    /// Shared, field-free instance used wherever this callback is plugged into the fold.
    /// </summary>
    internal static readonly FieldListPropertyFolder Instance = new FieldListPropertyFolder();
  }

  /// <summary>
  /// Folds an identifier-valued property by passing the identifier child's result straight through.
  /// </summary>
  [Serializable]
  internal sealed class IdentifierPropertyFolder : FSharpFunc<NodePath, Property, Identifier, Folder.Folded<Identifier, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal IdentifierPropertyFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Property node, Identifier s, Folder.Folded<Identifier, FSharpValueOption<NodePath>> idacc, ImmutableArray<Position> p)
    {
      return idacc.Result;
    }
    internal static readonly IdentifierPropertyFolder Instance = new IdentifierPropertyFolder();
  }

  /// <summary>
  /// First stage of the procedure-property fold. It takes the context, node, annotation fold, name
  /// and parameter fold, and returns a function that still needs the return-type fold, the body
  /// fold and the positions. A caller must apply both stages before any child result is consulted.
  /// </summary>
  [Serializable]
  internal sealed class ProcedurePropertyFolder : FSharpFunc<NodePath, Property, Folder.Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>>, Identifier, Folder.Folded<ParameterDeclaration, FSharpValueOption<NodePath>>, FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>>, FSharpFunc<Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ProcedurePropertyFolder() { }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>>, FSharpFunc<Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>> Invoke(NodePath ctx, Property node, Folder.Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annosacc, Identifier n, Folder.Folded<ParameterDeclaration, FSharpValueOption<NodePath>> paramacc)
    {
      // No child Result is read at this stage. All five arguments, plus this folder as owner, are
      // stored so the choice can be made once the remaining three folds arrive.
      return new ProcedurePropertyFolderRest(this, ctx, node, annosacc, n, paramacc);
    }
    internal static readonly ProcedurePropertyFolder Instance = new ProcedurePropertyFolder();
  }

  /// <summary>
  /// Second stage of the procedure fold. Its fields are set once by the constructor, and Invoke
  /// reads only the two captured folds.
  /// </summary>
  [Serializable]
  internal sealed class ProcedurePropertyFolderRest : FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>>, Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ProcedurePropertyFolder owner;
    public NodePath ctx;
    public Property node;
    /// <summary>
    /// Captured annotation fold; its Result has first priority when the second stage chooses.
    /// </summary>
    public Folder.Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annosacc;
    public Identifier n;
    /// <summary>
    /// Captured parameter fold; its Result is used only when the annotation fold yields nothing.
    /// </summary>
    public Folder.Folded<ParameterDeclaration, FSharpValueOption<NodePath>> paramacc;
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ProcedurePropertyFolderRest(ProcedurePropertyFolder owner, NodePath ctx, Property node, Folder.Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annosacc, Identifier n, Folder.Folded<ParameterDeclaration, FSharpValueOption<NodePath>> paramacc)
    { this.owner = owner; this.ctx = ctx; this.node = node; this.annosacc = annosacc; this.n = n; this.paramacc = paramacc; }
    /// <summary>
    /// Reads every child result before choosing, so a child's own Result access happens regardless
    /// of which one wins. Priority is annotations, then parameters, then the return-type fold
    /// retOpt, then body.
    /// </summary>
    public override FSharpValueOption<NodePath> Invoke(Folder.Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>> retOpt, Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<NodePath>> pbacc, ImmutableArray<Position> p)
    {
      // Worked example: annotations None, parameters Some(a) and return type Some(b) give Some(a).
      // Annotations and parameters None with return type Some(b) give Some(b).
      FSharpValueOption<NodePath> annosResult = annosacc.Result;
      FSharpValueOption<NodePath> paramResult = paramacc.Result;
      FSharpValueOption<NodePath> retResult = retOpt.Result;
      FSharpValueOption<NodePath> found;
      if (annosResult.IsSome)
      {
        found = annosResult;
      }
      else
        found = paramResult.IsSome ? paramResult : retResult;

      // The body result is used only when neither annotations, parameters nor the return type
      // produced a path; if all four are empty the result is empty.
      FSharpValueOption<NodePath> bodyResult = pbacc.Result;
      // With annotations, parameters and return type all None and body Some(c), the result is
      // Some(c).
      return found.IsSome ? found : bodyResult;
    }
  }

  /// <summary>
  /// Folds a property node by forwarding the result of its folded property value unchanged.
  /// </summary>
  [Serializable]
  internal sealed class PropertyFolder : FSharpFunc<NodePath, Folder.Folded<Property, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal PropertyFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, ImmutableArray<Position> p)
    {
      return pacc.Result;
    }
    /// <summary>
    /// Shared instance; the class keeps no state between calls.
    /// </summary>
    internal static readonly PropertyFolder Instance = new PropertyFolder();
  }

  /// <summary>
  /// Combines one step of a table-relation list: the current relation's result against the result
  /// for the remaining relations. Because the current relation wins whenever it holds a path, the
  /// first relation in list order that yields a path decides the outcome.
  /// </summary>
  [Serializable]
  internal sealed class TableRelationListFolder : FSharpFunc<NodePath, Folder.Folded<TableRelation, FSharpValueOption<NodePath>>, Folder.Folded<FSharpList<TableRelation>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal TableRelationListFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folder.Folded<TableRelation, FSharpValueOption<NodePath>> tracc, Folder.Folded<FSharpList<TableRelation>, FSharpValueOption<NodePath>> trsacc)
    {
      FSharpValueOption<NodePath> relationResult = tracc.Result;
      FSharpValueOption<NodePath> relationsResult = trsacc.Result;
      // Example: current None and rest Some(p) give Some(p). Current Some(q) and rest Some(p) give
      // Some(q). Both None give None.
      return !relationResult.IsSome ? relationsResult : relationResult;
    }
    internal static readonly TableRelationListFolder Instance = new TableRelationListFolder();
  }

  /// <summary>
  /// Folds a conditional table relation, checking its children in the order leading conditions,
  /// table-field name, then trailing filter conditions.
  /// </summary>
  [Serializable]
  internal sealed class ConditionalTableRelationFolder : FSharpFunc<NodePath, Folder.Folded<FSharpList<Condition>, FSharpValueOption<NodePath>>, Folder.Folded<QualifiedName, FSharpValueOption<NodePath>>, Folder.Folded<FSharpList<Condition>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ConditionalTableRelationFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folder.Folded<FSharpList<Condition>, FSharpValueOption<NodePath>> cacc, Folder.Folded<QualifiedName, FSharpValueOption<NodePath>> tablefieldacc, Folder.Folded<FSharpList<Condition>, FSharpValueOption<NodePath>> facc)
    {
      FSharpValueOption<NodePath> conditionsResult = cacc.Result;
      FSharpValueOption<NodePath> tableFieldResult = tablefieldacc.Result;
      FSharpValueOption<NodePath> found;
      if (conditionsResult.IsSome)
        found = conditionsResult;
      else
        found = tableFieldResult;

      // The filter result is read even when an earlier child already matched. It is returned only
      // when both the conditions and the table field yield nothing.
      FSharpValueOption<NodePath> filtersResult = facc.Result;
      return found.IsSome ? found : filtersResult;
    }
    internal static readonly ConditionalTableRelationFolder Instance = new ConditionalTableRelationFolder();
  }

  /// <summary>
  /// Combines one step of a condition list in the same way as table relations: the current
  /// condition's result beats the result for the rest of the list.
  /// </summary>
  [Serializable]
  internal sealed class ConditionListFolder : FSharpFunc<NodePath, Folder.Folded<Condition, FSharpValueOption<NodePath>>, Folder.Folded<FSharpList<Condition>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ConditionListFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folder.Folded<Condition, FSharpValueOption<NodePath>> cacc, Folder.Folded<FSharpList<Condition>, FSharpValueOption<NodePath>> csacc)
    {
      FSharpValueOption<NodePath> conditionResult = cacc.Result;
      FSharpValueOption<NodePath> conditionsResult = csacc.Result;
      // Both results are read before choosing. When both hold a path, the current condition's path
      // is returned.
      return !conditionResult.IsSome ? conditionsResult : conditionResult;
    }
    internal static readonly ConditionListFolder Instance = new ConditionListFolder();
  }

  /// <summary>
  /// Folds a single condition. The field identifier's result takes precedence, and the value
  /// expression's result is returned only when the field yields nothing.
  /// </summary>
  [Serializable]
  internal sealed class ConditionFolder : FSharpFunc<NodePath, Folder.Folded<Identifier, FSharpValueOption<NodePath>>, Folder.Folded<ConditionExpression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ConditionFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folder.Folded<Identifier, FSharpValueOption<NodePath>> facc, Folder.Folded<ConditionExpression, FSharpValueOption<NodePath>> vacc)
    {
      FSharpValueOption<NodePath> fieldResult = facc.Result;
      FSharpValueOption<NodePath> valueResult = vacc.Result;
      return !fieldResult.IsSome ? valueResult : fieldResult;
    }
    internal static readonly ConditionFolder Instance = new ConditionFolder();
  }

  /// <summary>
  /// Folds a condition given as a plain expression by returning that expression's fold result.
  /// </summary>
  [Serializable]
  internal sealed class ExpressionConditionFolder : FSharpFunc<NodePath, Folder.Folded<Expression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ExpressionConditionFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folder.Folded<Expression, FSharpValueOption<NodePath>> eacc)
    {
      return eacc.Result;
    }
    internal static readonly ExpressionConditionFolder Instance = new ExpressionConditionFolder();
  }

  /// <summary>
  /// Forwards the result of a filter expression child without change.
  /// </summary>
  [Serializable]
  internal sealed class FilterExpressionFolder : FSharpFunc<NodePath, Folder.Folded<FilterExpression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal FilterExpressionFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folder.Folded<FilterExpression, FSharpValueOption<NodePath>> feacc)
    {
      return feacc.Result;
    }
    internal static readonly FilterExpressionFolder Instance = new FilterExpressionFolder();
  }

  /// <summary>
  /// Folds a filter-expression value by returning the inner expression's result.
  /// </summary>
  [Serializable]
  internal sealed class FilterExpressionValueFolder : FSharpFunc<NodePath, Folder.Folded<Expression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal FilterExpressionValueFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath _ctx, Folder.Folded<Expression, FSharpValueOption<NodePath>> eacc)
    {
      return eacc.Result;
    }
    internal static readonly FilterExpressionValueFolder Instance = new FilterExpressionValueFolder();
  }

  /// <summary>
  /// Folds a unary filter expression. The operator string does not affect the outcome; only the
  /// operand's fold result is returned.
  /// </summary>
  [Serializable]
  internal sealed class UnaryFilterExpressionFolder : FSharpFunc<NodePath, string, Folder.Folded<Expression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal UnaryFilterExpressionFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath _ctx, string _op, Folder.Folded<Expression, FSharpValueOption<NodePath>> eacc)
    {
      return eacc.Result;
    }
    internal static readonly UnaryFilterExpressionFolder Instance = new UnaryFilterExpressionFolder();
  }

  /// <summary>
  /// Wraps an expression used as a filter and returns its fold result unchanged.
  /// </summary>
  [Serializable]
  internal sealed class ExpressionFilterFolder : FSharpFunc<NodePath, Folder.Folded<Expression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ExpressionFilterFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath _ctx, Folder.Folded<Expression, FSharpValueOption<NodePath>> eacc)
    {
      return eacc.Result;
    }
    internal static readonly ExpressionFilterFolder Instance = new ExpressionFilterFolder();
  }

  /// <summary>
  /// Folds a binary expression inside a filter. Both operand results are read first, then the left
  /// one is returned if it holds a path, otherwise the right one.
  /// </summary>
  [Serializable]
  internal sealed class BinaryExpressionFilterFolder : FSharpFunc<NodePath, Folder.Folded<Expression, FSharpValueOption<NodePath>>, string, Folder.Folded<Expression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal BinaryExpressionFilterFolder() { }
    public override FSharpValueOption<NodePath> Invoke(NodePath _ctx, Folder.Folded<Expression, FSharpValueOption<NodePath>> fe1acc, string _op, Folder.Folded<Expression, FSharpValueOption<NodePath>> fe2acc)
    {
      FSharpValueOption<NodePath> leftResult = fe1acc.Result;
      FSharpValueOption<NodePath> rightResult = fe2acc.Result;
      // Example: left None and right Some(p) give Some(p); left Some(q) and right Some(p) give
      // Some(q).
      return !leftResult.IsSome ? rightResult : leftResult;
    }
    internal static readonly BinaryExpressionFilterFolder Instance = new BinaryExpressionFilterFolder();
  }

  [Serializable]
  internal sealed partial class BinaryFilterExpressionFolder : FSharpFunc<NodePath, Folder.Folded<FilterExpression, FSharpValueOption<NodePath>>, string, Folder.Folded<FilterExpression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
  {
    /// <summary>
    /// Field-free callback for binary filter expressions. Unlike the other two-child callbacks
    /// here, it does not read both results before choosing.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal BinaryFilterExpressionFolder() { }
    /// <summary>
    /// As for a binary expression: the left operand wins when both sides hold a path.
    /// </summary>
    public override FSharpValueOption<NodePath> Invoke(NodePath _ctx, Folder.Folded<FilterExpression, FSharpValueOption<NodePath>> fe1acc, string _op, Folder.Folded<FilterExpression, FSharpValueOption<NodePath>> fe2acc)
    {
      FSharpValueOption<NodePath> leftResult = fe1acc.Result;
      // The right operand's Result is read only when the left one is empty, whereas
      // BinaryExpressionFilterFolder reads both operands before choosing.
      return !leftResult.IsSome ? fe2acc.Result : leftResult;
    }
  }
}
