/*
 * Adapts the results of a property fold into one optional node path per property, one callback
 * class for each kind of property value. Every callback except the procedure one ends in
 * PreferSubPath with its stored key, the property's identifier, the context path and the Result of
 * the folded value. The property node and positions play no part in that answer. Expression
 * properties get their positions as a separate, later argument, so their folders first return a
 * pending closure that holds the earlier arguments. The procedure folder likewise returns a
 * closure that still needs the return type, body and positions.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using NodePath = Vallavan.Semantics.NodePath;
using PathResult = Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>;
using Positions = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Property = Vallavan.Syntax.Property;
using Identifier = Vallavan.Syntax.Identifier;
using Position = Vallavan.Syntax.Position;
using Permission = Vallavan.Syntax.Permission;
using Expression = Vallavan.Syntax.Expression;
using TableRelation = Vallavan.Syntax.TableRelation;
using ViewExpression = Vallavan.Syntax.ViewExpression;
using OrderByExpression = Vallavan.Syntax.OrderByExpression;
using Condition = Vallavan.Syntax.Condition;
using CalcFormula = Vallavan.Syntax.CalcFormula;
using Annotation = Vallavan.Syntax.Annotation;
using ParameterDeclaration = Vallavan.Syntax.ParameterDeclaration;
using ReturnType = Vallavan.Syntax.ReturnType;
using VariableDeclarations = Vallavan.Syntax.VariableDeclarations;
using Statement = Vallavan.Syntax.Statement;

namespace Vallavan.Prism
{
    public static partial class NodePathExtensions
    {
        // The path named by the property's identifier wins over the one found in its value.
        private static PathResult PreferSubPath(int localKey, Identifier id, NodePath ctx, PathResult accumulated)
        {
            // PathIfIdentifierAt is asked first with the same key, identifier and context. For
            // example, if it gives ValueSome of path A while accumulated holds ValueSome of path
            // B, A is returned. If it gives ValueNone, accumulated comes back unchanged, which may
            // itself be ValueNone.
            PathResult path = PathIfIdentifierAt(localKey, id, ctx);
            return path.IsSome ? path : accumulated;
        }

        /// <summary>
        /// Fold callback for a permission-valued property. Deriving from OptimizedClosures with
        /// five type arguments lets F# callers pass all five arguments in one Invoke call instead
        /// of applying five nested closures.
        /// </summary>
        internal sealed class PermissionPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<Permission, PathResult>, Positions, PathResult>
        {
            /// <summary>
            /// Key passed on unchanged to PreferSubPath. The field is public and mutable, so a
            /// change after construction affects every later Invoke on this instance.
            /// </summary>
            public int localKey;

            internal PermissionPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<Permission, PathResult> permacc, Positions p)
            {
                // The folded permission's Result is the fallback used when the identifier yields
                // no path.
                return PreferSubPath(localKey, id, ctx, permacc.Result);
            }
        }

        /// <summary>
        /// For expression-valued properties the positions come as a sixth argument after the first
        /// five, so Invoke returns a closure waiting for them rather than a path.
        /// </summary>
        internal sealed class ExpressionPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<Expression, PathResult>, Position, FSharpFunc<Positions, PathResult>>
        {
            public int localKey;

            internal ExpressionPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override FSharpFunc<Positions, PathResult> Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<Expression, PathResult> eacc, Position epos)
            {
                // Passing this lets the pending closure read the key through its folder when it
                // finally runs.
                return new PendingExpressionProperty(localKey, this, ctx, node, id, eacc, epos);
            }
        }

        /// <summary>
        /// Closure that holds the five arguments already given to ExpressionPropertyFolder. A new
        /// one is built for each expression property, and the path is only worked out when it is
        /// applied to the positions.
        /// </summary>
        internal sealed class PendingExpressionProperty : FSharpFunc<Positions, PathResult>
        {
            /// <summary>
            /// Copy of the folder's key taken at construction. Invoke reads parent.localKey
            /// instead.
            /// </summary>
            public int localKey;
            public ExpressionPropertyFolder parent;
            public NodePath ctx;
            public Property node;
            public Identifier id;
            public Vallavan.Folder.Folded<Expression, PathResult> eacc;
            public Position epos;

            internal PendingExpressionProperty(int localKey, ExpressionPropertyFolder parent, NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<Expression, PathResult> eacc, Position epos)
            {
                this.localKey = localKey;
                this.parent = parent;
                this.ctx = ctx;
                this.node = node;
                this.id = id;
                this.eacc = eacc;
                this.epos = epos;
            }

            /// <summary>
            /// The positions argument does not change the result, so applying the same closure
            /// twice gives the same path.
            /// </summary>
            public override PathResult Invoke(Positions p)
            {
                // The key is read from parent at call time. It matches the captured copy when
                // built, but if the folder's field changes afterwards, the folder's current value
                // is the one used.
                return PreferSubPath(parent.localKey, id, ctx, eacc.Result);
            }
        }

        /// <summary>
        /// Same shape and steps as ExpressionPropertyFolder, with its own pending type. Given the
        /// same arguments, the two expression folders return the same path.
        /// </summary>
        internal sealed class OtherExpressionPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<Expression, PathResult>, Position, FSharpFunc<Positions, PathResult>>
        {
            public int localKey;

            internal OtherExpressionPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override FSharpFunc<Positions, PathResult> Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<Expression, PathResult> eacc, Position epos)
            {
                // As in ExpressionPropertyFolder, the path waits until the caller applies the
                // positions to the returned closure.
                return new OtherPendingExpressionProperty(localKey, this, ctx, node, id, eacc, epos);
            }
        }

        /// <summary>
        /// Pending half of OtherExpressionPropertyFolder. It holds the earlier arguments until the
        /// positions arrive.
        /// </summary>
        internal sealed class OtherPendingExpressionProperty : FSharpFunc<Positions, PathResult>
        {
            public int localKey;
            public OtherExpressionPropertyFolder parent;
            public NodePath ctx;
            public Property node;
            public Identifier id;
            public Vallavan.Folder.Folded<Expression, PathResult> eacc;
            public Position epos;

            internal OtherPendingExpressionProperty(int localKey, OtherExpressionPropertyFolder parent, NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<Expression, PathResult> eacc, Position epos)
            {
                this.localKey = localKey;
                this.parent = parent;
                this.ctx = ctx;
                this.node = node;
                this.id = id;
                this.eacc = eacc;
                this.epos = epos;
            }

            public override PathResult Invoke(Positions p)
            {
                // Same rule as the other pending expression closure: the identifier's path first,
                // else the folded expression's Result, with the key taken from parent.
                return PreferSubPath(parent.localKey, id, ctx, eacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a property whose value is a list of table relations.
        /// </summary>
        internal sealed class TableRelationsPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<FSharpList<TableRelation>, PathResult>, Positions, PathResult>
        {
            public int localKey;

            internal TableRelationsPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<FSharpList<TableRelation>, PathResult> trsacc, Positions p)
            {
                // The fallback is one Result folded over the whole list, so an empty list simply
                // contributes whatever that fold produced for it.
                return PreferSubPath(localKey, id, ctx, trsacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a view-expression property. The identifier's path still takes
        /// precedence over anything found inside the view expression.
        /// </summary>
        internal sealed class ViewExpressionPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<ViewExpression, PathResult>, Positions, PathResult>
        {
            public int localKey;

            internal ViewExpressionPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<ViewExpression, PathResult> veacc, Positions p)
            {
                return PreferSubPath(localKey, id, ctx, veacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a property holding a list of order-by expressions. The fallback is the
        /// single Result folded over that list.
        /// </summary>
        internal sealed class OrderByPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<FSharpList<OrderByExpression>, PathResult>, Positions, PathResult>
        {
            public int localKey;

            internal OrderByPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<FSharpList<OrderByExpression>, PathResult> obesacc, Positions p)
            {
                return PreferSubPath(localKey, id, ctx, obesacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a property holding a list of conditions.
        /// </summary>
        internal sealed class ConditionsPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<FSharpList<Condition>, PathResult>, Positions, PathResult>
        {
            public int localKey;

            internal ConditionsPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<FSharpList<Condition>, PathResult> leacc, Positions p)
            {
                return PreferSubPath(localKey, id, ctx, leacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a calc-formula property. It follows the same identifier-first rule as
        /// the other folders.
        /// </summary>
        internal sealed class LocalCalcFormulaPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<CalcFormula, PathResult>, Positions, PathResult>
        {
            public int localKey;

            internal LocalCalcFormulaPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<CalcFormula, PathResult> cfacc, Positions p)
            {
                return PreferSubPath(localKey, id, ctx, cfacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a property holding a list of field identifiers. The property's own
        /// identifier is still tried before the path folded from those fields.
        /// </summary>
        internal sealed class FieldsPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<FSharpList<Identifier>, PathResult>, Positions, PathResult>
        {
            public int localKey;

            internal FieldsPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<FSharpList<Identifier>, PathResult> fieldsacc, Positions p)
            {
                return PreferSubPath(localKey, id, ctx, fieldsacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a property whose value is a single identifier. Two identifiers are in
        /// play here: id, the property's own, is tried first, and idacc holds the result folded
        /// from the value identifier.
        /// </summary>
        internal sealed class LocalIdentifierPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Vallavan.Folder.Folded<Identifier, PathResult>, Positions, PathResult>
        {
            public int localKey;

            internal LocalIdentifierPropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            public override PathResult Invoke(NodePath ctx, Property node, Identifier id, Vallavan.Folder.Folded<Identifier, PathResult> idacc, Positions p)
            {
                return PreferSubPath(localKey, id, ctx, idacc.Result);
            }
        }

        /// <summary>
        /// Fold callback for a procedure-valued property. Its five direct arguments put the
        /// annotations accumulator before the identifier and end with the parameter accumulator.
        /// </summary>
        internal sealed class LocalProcedurePropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Property, Vallavan.Folder.Folded<FSharpList<Annotation>, PathResult>, Identifier, Vallavan.Folder.Folded<ParameterDeclaration, PathResult>, FSharpFunc<Vallavan.Folder.Folded<FSharpOption<ReturnType>, PathResult>, FSharpFunc<Vallavan.Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, Positions>, PathResult>, FSharpFunc<Positions, PathResult>>>>
        {
            public int localKey;

            internal LocalProcedurePropertyFolder(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// The result is curried over the return-type accumulator, then the body accumulator
            /// (variables, statement and positions), then the positions.
            /// </summary>
            public override FSharpFunc<Vallavan.Folder.Folded<FSharpOption<ReturnType>, PathResult>, FSharpFunc<Vallavan.Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, Positions>, PathResult>, FSharpFunc<Positions, PathResult>>> Invoke(NodePath ctx, Property node, Vallavan.Folder.Folded<FSharpList<Annotation>, PathResult> annosacc, Identifier id, Vallavan.Folder.Folded<ParameterDeclaration, PathResult> paramacc)
            {
                // A new PendingProcedureProperty keeps the five arguments given so far, with this
                // as parent, until the remaining three are applied.
                return new PendingProcedureProperty(localKey, this, ctx, node, annosacc, id, paramacc);
            }
        }

        internal sealed partial class PendingProcedureProperty : OptimizedClosures.FSharpFunc<Vallavan.Folder.Folded<FSharpOption<ReturnType>, PathResult>, Vallavan.Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, Positions>, PathResult>, Positions, PathResult>
        {
            /// <summary>
            /// State captured from LocalProcedurePropertyFolder.Invoke, set once by the
            /// constructor. Deriving from the three-argument OptimizedClosures type lets F# callers
            /// supply the return type, body and positions in a single call.
            /// </summary>
            public int localKey;
            public LocalProcedurePropertyFolder parent;
            public NodePath ctx;
            public Property node;
            /// <summary>
            /// Annotations accumulator, kept in the position it held in the folder's argument
            /// order, ahead of the identifier.
            /// </summary>
            public Vallavan.Folder.Folded<FSharpList<Annotation>, PathResult> annosacc;
            public Identifier id;
            /// <summary>
            /// Parameter accumulator, the last of the five arguments the folder received.
            /// </summary>
            public Vallavan.Folder.Folded<ParameterDeclaration, PathResult> paramacc;

            internal PendingProcedureProperty(int localKey, LocalProcedurePropertyFolder parent, NodePath ctx, Property node, Vallavan.Folder.Folded<FSharpList<Annotation>, PathResult> annosacc, Identifier id, Vallavan.Folder.Folded<ParameterDeclaration, PathResult> paramacc)
            {
                this.localKey = localKey;
                this.parent = parent;
                this.ctx = ctx;
                this.node = node;
                this.annosacc = annosacc;
                this.id = id;
                this.paramacc = paramacc;
            }
        }
    }
}
