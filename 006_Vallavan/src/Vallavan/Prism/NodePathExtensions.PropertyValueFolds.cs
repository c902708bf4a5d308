/*
 * Builds the combining functions that a fold over the syntax tree calls to produce an optional
 * NodePath. Each node kind has its own function, and each one picks among the Result values of its
 * folded children by taking the first that IsSome, in a fixed order. When every candidate is
 * ValueNone, the result is ValueNone. Stateless combiners are shared through a static Instance.
 * Curried ones return a small closure object that stores the first arguments and waits for the
 * trailing position argument before choosing. The Initial* classes return a stored seed value for
 * every context.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
    internal sealed partial class XmlPortFieldElementPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, FSharpValueOption<NodePath>>, Folded<XmlPortNode, FSharpValueOption<NodePath>>, Folded<Property, FSharpValueOption<NodePath>>, FSharpFunc<Position, FSharpValueOption<NodePath>>>
    {
        /// <summary>
        /// The combiner holds no state, so one shared instance serves every fold call.
        /// </summary>
        internal static readonly XmlPortFieldElementPath Instance = new XmlPortFieldElementPath();

        /// <summary>
        /// Captures the folded children; the result is picked once the position is applied.
        /// </summary>
        public override FSharpFunc<Position, FSharpValueOption<NodePath>> Invoke(NodePath ctx, Identifier name, Folded<Expression, FSharpValueOption<NodePath>> eacc, Folded<XmlPortNode, FSharpValueOption<NodePath>> nacc, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            // Nothing is chosen yet. The arguments are stored in a closure, and the choice happens
            // only when the caller applies the Position, which is the second step of the curried
            // call.
            return new PropertyValueAtPosition(this, ctx, name, eacc, nacc, pacc);
        }
    }

    /// <summary>
    /// Second stage of XmlPortFieldElementPath. It holds the context, name and three folded
    /// children until the position argument arrives.
    /// </summary>
    internal sealed class PropertyValueAtPosition : FSharpFunc<Position, FSharpValueOption<NodePath>>
    {
        /// <summary>
        /// The combiner that created this closure, set in the constructor.
        /// </summary>
        public XmlPortFieldElementPath owner;
        /// <summary>
        /// Context and name passed to the first stage. The selection in Invoke does not read them.
        /// </summary>
        public NodePath ctx;
        public Identifier name;
        /// <summary>
        /// Folded results of the expression, XmlPort node and property children, in that order of
        /// priority.
        /// </summary>
        public Folded<Expression, FSharpValueOption<NodePath>> eacc;
        public Folded<XmlPortNode, FSharpValueOption<NodePath>> nacc;
        public Folded<Property, FSharpValueOption<NodePath>> pacc;

        internal PropertyValueAtPosition(XmlPortFieldElementPath owner, NodePath ctx, Identifier name, Folded<Expression, FSharpValueOption<NodePath>> eacc, Folded<XmlPortNode, FSharpValueOption<NodePath>> nacc, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            // Every field is copied straight from the arguments. The closure keeps references to
            // the passed values and does not transform them.
            this.owner = owner;
            this.ctx = ctx;
            this.name = name;
            this.eacc = eacc;
            this.nacc = nacc;
            this.pacc = pacc;
        }

        /// <summary>
        /// Returns the first present result in the order expression, node, property, and epos is
        /// not consulted. For example, if the expression result is ValueNone, the node result is
        /// Some(a) and the property result is Some(b), the result is a. Only when the first two are
        /// ValueNone can the property result come through.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(Position epos)
        {
            FSharpValueOption<NodePath> fromExpression = eacc.Result;
            FSharpValueOption<NodePath> fromNode = nacc.Result;
            // Picks the expression result when present, otherwise the node result. That pick in
            // turn takes priority over the property result.
            FSharpValueOption<NodePath> first = fromExpression.IsSome ? fromExpression : fromNode;
            FSharpValueOption<NodePath> fromProperty = pacc.Result;
            return first.IsSome ? first : fromProperty;
        }
    }

    /// <summary>
    /// Combiner for a node whose only folded child is a property. ctx and name do not affect the
    /// result.
    /// </summary>
    internal sealed class NamedPropertyResult : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal static readonly NamedPropertyResult Instance = new NamedPropertyResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier name, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            // Passes the property child's result through unchanged, ValueNone included.
            return pacc.Result;
        }
    }

    /// <summary>
    /// Combiner for a node with an expression child and a property child plus a position.
    /// </summary>
    internal sealed class ExpressionOrPropertyResult : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, FSharpValueOption<NodePath>>, Folded<Property, FSharpValueOption<NodePath>>, Position, FSharpValueOption<NodePath>>
    {
        internal static readonly ExpressionOrPropertyResult Instance = new ExpressionOrPropertyResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier name, Folded<Expression, FSharpValueOption<NodePath>> eacc, Folded<Property, FSharpValueOption<NodePath>> pacc, Position epos)
        {
            // The expression result wins when present. The property result is used only if the
            // expression gave ValueNone, and ctx, name and epos are ignored.
            FSharpValueOption<NodePath> a = eacc.Result;
            FSharpValueOption<NodePath> b = pacc.Result;
            return a.IsSome ? a : b;
        }
    }

    /// <summary>
    /// Seed for a fold over properties. It returns the same stored value whatever context it is
    /// called with.
    /// </summary>
    internal sealed class InitialForProperties : FSharpFunc<NodePath, FSharpValueOption<NodePath>>
    {
        /// <summary>
        /// The value handed back by every Invoke call. It is set once in the constructor.
        /// </summary>
        public FSharpValueOption<NodePath> initial;

        internal InitialForProperties(FSharpValueOption<NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Combiner for a pair of enum value children.
    /// </summary>
    internal sealed class FirstEnumValueResult : OptimizedClosures.FSharpFunc<NodePath, Folded<EnumValue, FSharpValueOption<NodePath>>, Folded<EnumValue, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal static readonly FirstEnumValueResult Instance = new FirstEnumValueResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<EnumValue, FSharpValueOption<NodePath>> ev1acc, Folded<EnumValue, FSharpValueOption<NodePath>> ev2acc)
        {
            // Left to right: the first child's result wins if present, otherwise the second
            // child's result is returned as is.
            FSharpValueOption<NodePath> a = ev1acc.Result;
            FSharpValueOption<NodePath> b = ev2acc.Result;
            return a.IsSome ? a : b;
        }
    }

    /// <summary>
    /// Combiner for a node carrying an id, a name, a property child and positions.
    /// </summary>
    internal sealed class IdentifiedPropertyResult : OptimizedClosures.FSharpFunc<NodePath, int, Identifier, Folded<Property, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
    {
        internal static readonly IdentifiedPropertyResult Instance = new IdentifiedPropertyResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, int id, Identifier name, Folded<Property, FSharpValueOption<NodePath>> pacc, ImmutableArray<Position> p)
        {
            // Only the property child's result matters. id, name and the position array p are
            // ignored.
            return pacc.Result;
        }
    }

    /// <summary>
    /// Seed for a fold over enum values. It returns the stored value for any context.
    /// </summary>
    internal sealed class InitialForEnumValues : FSharpFunc<NodePath, FSharpValueOption<NodePath>>
    {
        public FSharpValueOption<NodePath> initial;

        internal InitialForEnumValues(FSharpValueOption<NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// The ctx argument is not read, so every call yields the same initial value.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Combiner for a pair of .NET assembly children, preferring the first.
    /// </summary>
    internal sealed class FirstAssemblyResult : OptimizedClosures.FSharpFunc<NodePath, Folded<DotNetAssembly, FSharpValueOption<NodePath>>, Folded<DotNetAssembly, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal static readonly FirstAssemblyResult Instance = new FirstAssemblyResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<DotNetAssembly, FSharpValueOption<NodePath>> a1acc, Folded<DotNetAssembly, FSharpValueOption<NodePath>> a2acc)
        {
            // If a1acc has a result it is returned, otherwise a2acc's result, which may itself be
            // ValueNone.
            FSharpValueOption<NodePath> a = a1acc.Result;
            FSharpValueOption<NodePath> b = a2acc.Result;
            return a.IsSome ? a : b;
        }
    }

    /// <summary>
    /// Combiner for a .NET type declaration node. Its own property results are tried before those
    /// of nested type declarations.
    /// </summary>
    internal sealed class DotNetTypeDeclarationResult : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, FSharpValueOption<NodePath>>, Folded<DotNetTypeDeclaration, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
    {
        internal static readonly DotNetTypeDeclarationResult Instance = new DotNetTypeDeclarationResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier id, Folded<Property, FSharpValueOption<NodePath>> pacc, Folded<DotNetTypeDeclaration, FSharpValueOption<NodePath>> tacc, ImmutableArray<Position> p)
        {
            // Property result first, then type result. id and the position array p are ignored.
            FSharpValueOption<NodePath> a = pacc.Result;
            FSharpValueOption<NodePath> b = tacc.Result;
            return a.IsSome ? a : b;
        }
    }

    /// <summary>
    /// Seed for folds over .NET declarations. It returns the stored value for any context.
    /// </summary>
    internal sealed class InitialForDotNet : FSharpFunc<NodePath, FSharpValueOption<NodePath>>
    {
        public FSharpValueOption<NodePath> initial;

        internal InitialForDotNet(FSharpValueOption<NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// Returns the constructor value regardless of ctx.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Combiner for a pair of .NET type declaration children.
    /// </summary>
    internal sealed class FirstDotNetTypeResult : OptimizedClosures.FSharpFunc<NodePath, Folded<DotNetTypeDeclaration, FSharpValueOption<NodePath>>, Folded<DotNetTypeDeclaration, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal static readonly FirstDotNetTypeResult Instance = new FirstDotNetTypeResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<DotNetTypeDeclaration, FSharpValueOption<NodePath>> t1acc, Folded<DotNetTypeDeclaration, FSharpValueOption<NodePath>> t2acc)
        {
            // The first child's result takes priority, and the second is used only when the first
            // is ValueNone.
            FSharpValueOption<NodePath> a = t1acc.Result;
            FSharpValueOption<NodePath> b = t2acc.Result;
            return a.IsSome ? a : b;
        }
    }

    /// <summary>
    /// First stage of a curried combiner for a property with an id, an expression and an optional
    /// alias. The positions are supplied afterwards.
    /// </summary>
    internal sealed class AliasedPropertyFolder : OptimizedClosures.FSharpFunc<NodePath, Identifier, Expression, FSharpOption<Identifier>, Folded<Property, FSharpValueOption<NodePath>>, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>
    {
        internal static readonly AliasedPropertyFolder Instance = new AliasedPropertyFolder();

        /// <summary>
        /// Stores all arguments in a closure. The result is produced only when the caller applies
        /// the position array.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>> Invoke(NodePath ctx, Identifier id, Expression exp, FSharpOption<Identifier> @alias, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            return new AliasedPropertyAtPositions(this, ctx, id, exp, @alias, pacc);
        }
    }

    /// <summary>
    /// Second stage of AliasedPropertyFolder, holding the first-stage arguments until positions are
    /// applied.
    /// </summary>
    internal sealed class AliasedPropertyAtPositions : FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>
    {
        public AliasedPropertyFolder owner;
        public NodePath ctx;
        public Identifier id;
        public Expression exp;
        /// <summary>
        /// Optional alias. FSharpOption uses null for None, so this field may be null.
        /// </summary>
        public FSharpOption<Identifier> @alias;
        public Folded<Property, FSharpValueOption<NodePath>> pacc;

        /// <summary>
        /// Stores each argument as given.
        /// </summary>
        internal AliasedPropertyAtPositions(AliasedPropertyFolder owner, NodePath ctx, Identifier id, Expression exp, FSharpOption<Identifier> @alias, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            this.owner = owner;
            this.ctx = ctx;
            this.id = id;
            this.exp = exp;
            this.@alias = @alias;
            this.pacc = pacc;
        }

        /// <summary>
        /// Returns only the property child's result. The id, expression, alias and positions p do
        /// not influence it.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(ImmutableArray<Position> p)
        {
            return pacc.Result;
        }
    }

    /// <summary>
    /// Combiner for a pair made of a property child and a code child, the latter a tuple of
    /// variable declarations, procedure, event and positions.
    /// </summary>
    internal sealed class PropertyOrCodeResult : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, FSharpValueOption<NodePath>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal static readonly PropertyOrCodeResult Instance = new PropertyOrCodeResult();

        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<Property, FSharpValueOption<NodePath>> pacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc)
        {
            // The property result is preferred, and the code child's result is used only when the
            // property gave ValueNone.
            FSharpValueOption<NodePath> a = pacc.Result;
            FSharpValueOption<NodePath> b = cacc.Result;
            return a.IsSome ? a : b;
        }
    }

    /// <summary>
    /// First stage of a curried combiner for a class-like node with an id, a name, implemented
    /// interface references and a folded body. The positions come in a second application.
    /// </summary>
    internal sealed class ClassBodyFolder : OptimizedClosures.FSharpFunc<NodePath, int, string, FSharpList<ObjectReference>, Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, FSharpValueOption<NodePath>>, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>
    {
        internal static readonly ClassBodyFolder Instance = new ClassBodyFolder();

        /// <summary>
        /// Stores the arguments in a ClassBodyAtPositions closure. That closure's Invoke, which
        /// takes the position array, decides the result.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>> Invoke(NodePath ctx, int id, string name, FSharpList<ObjectReference> interfaces, Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, FSharpValueOption<NodePath>> cbacc)
        {
            return new ClassBodyAtPositions(this, ctx, id, name, interfaces, cbacc);
        }
    }

    internal sealed partial class ClassBodyAtPositions : FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>
    {
        /// <summary>
        /// Captured state for the second stage, one field per first-stage argument.
        /// </summary>
        public ClassBodyFolder owner;
        public NodePath ctx;
        public int id;
        public string name;
        public FSharpList<ObjectReference> interfaces;
        /// <summary>
        /// Folded result of the class body, the tuple of property and code children handled by
        /// PropertyOrCodeResult.
        /// </summary>
        public Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, FSharpValueOption<NodePath>> cbacc;
    }
}
