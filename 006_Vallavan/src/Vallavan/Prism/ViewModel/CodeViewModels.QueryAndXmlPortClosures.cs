/*
 * Gathers the Container sequences found under queries, xmlports, enum values and .NET assemblies
 * by supplying one F# closure per node kind to a fold over the syntax tree. Each closure gets the
 * node path, the node's own data and the Folded results of its children. It returns a
 * concatenation of those children's Result sequences; names, references, ids and positions only
 * fill the signature. Initial* closures hold a starting sequence that seeds a list fold, and the
 * Append* closures that join two sibling results combine with that seed. Closures without fields
 * are shared through a static Instance, while the Initial* closures and the position-bound xmlport
 * closure carry their own captured values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using NodePath = Vallavan.Semantics.NodePath;

namespace Vallavan.Prism.ViewModel
{
	public static partial class CodeViewModels
	{
		[Serializable]
		internal sealed partial class AppendQueryElements : OptimizedClosures.FSharpFunc<NodePath, Folded<QueryElement, IEnumerable<Container>>, Folded<QueryElement, IEnumerable<Container>>, IEnumerable<Container>>
		{
			/// <summary>
			/// Joins two sibling query element results, e1 first, using Seq.append, which is lazy:
			/// nothing is enumerated until the caller iterates. If e1 yields a, b and e2 yields c,
			/// the result yields a, b, c. The path is not used.
			/// </summary>
			public override IEnumerable<Container> Invoke(NodePath ctx, Folded<QueryElement, IEnumerable<Container>> e1acc, Folded<QueryElement, IEnumerable<Container>> e2acc)
			{
				return SeqModule.Append<Container>(e1acc.Result, e2acc.Result);
			}
			/// <summary>
			/// The closure has no fields, so this one object serves every fold that needs it.
			/// </summary>
			internal static readonly AppendQueryElements Instance = new AppendQueryElements();
		}

		/// <summary>
		/// Passes an abstract query element's folded containers through unchanged, so the abstract
		/// wrapper adds no containers of its own.
		/// </summary>
		[Serializable]
		internal sealed class AbstractQueryElementResult : OptimizedClosures.FSharpFunc<NodePath, Folded<AbstractQueryElement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AbstractQueryElementResult()
			{
			}

			/// <summary>
			/// Both the path and the position array are dropped; the result is exactly the inner
			/// fold's sequence, including when that sequence is empty.
			/// </summary>
			public override IEnumerable<Container> Invoke(NodePath ctx, Folded<AbstractQueryElement, IEnumerable<Container>> aqeacc, ImmutableArray<Position> p)
			{
				return aqeacc.Result;
			}

			internal static readonly AbstractQueryElementResult Instance = new AbstractQueryElementResult();
		}

		/// <summary>
		/// Folds a data item node: its identifier and object reference add no containers. Child
		/// query elements come first and the item's properties follow.
		/// </summary>
		[Serializable]
		internal sealed class AppendQueryDataItem : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<QueryElement, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendQueryDataItem()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier id, ObjectReference tref, Folded<QueryElement, IEnumerable<Container>> qeacc, Folded<Property, IEnumerable<Container>> pracc)
			{
				return SeqModule.Append<Container>(qeacc.Result, pracc.Result);
			}

			internal static readonly AppendQueryDataItem Instance = new AppendQueryDataItem();
		}

		/// <summary>
		/// The optional field's fold result is used as given, whether the option holds a field or
		/// not. Properties are appended after it.
		/// </summary>
		[Serializable]
		internal sealed class AppendQueryOptionalField : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<FSharpOption<Identifier>, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendQueryOptionalField()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier id, Folded<FSharpOption<Identifier>, IEnumerable<Container>> fieldacc, Folded<Property, IEnumerable<Container>> pracc)
			{
				return SeqModule.Append<Container>(fieldacc.Result, pracc.Result);
			}

			internal static readonly AppendQueryOptionalField Instance = new AppendQueryOptionalField();
		}

		/// <summary>
		/// Same shape as the optional field case but with a required field: field containers first,
		/// then property containers. The name parameter is unused.
		/// </summary>
		[Serializable]
		internal sealed class AppendQueryField : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Identifier, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendQueryField()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier name, Folded<Identifier, IEnumerable<Container>> fieldacc, Folded<Property, IEnumerable<Container>> pracc)
			{
				return SeqModule.Append<Container>(fieldacc.Result, pracc.Result);
			}

			internal static readonly AppendQueryField Instance = new AppendQueryField();
		}

		/// <summary>
		/// Unwraps an xmlport node's folded result and ignores the node's positions.
		/// </summary>
		[Serializable]
		internal sealed class XmlPortNodeResult : OptimizedClosures.FSharpFunc<NodePath, Folded<XmlPortNode, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal XmlPortNodeResult()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Folded<XmlPortNode, IEnumerable<Container>> nacc, ImmutableArray<Position> p)
			{
				return nacc.Result;
			}

			internal static readonly XmlPortNodeResult Instance = new XmlPortNodeResult();
		}

		/// <summary>
		/// Seed for folding a list of xmlport nodes: every call returns the same captured sequence,
		/// whatever path is passed. An empty captured sequence makes an empty list fold to empty.
		/// </summary>
		[Serializable]
		internal sealed class InitialXmlPortContainers : FSharpFunc<NodePath, IEnumerable<Container>>
		{
			/// <summary>
			/// Set only by the constructor and returned as is, not copied or enumerated here.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IEnumerable<Container> initial;

			[DebuggerNonUserCode]
			internal InitialXmlPortContainers(IEnumerable<Container> initial)
			{
				this.initial = initial;
			}

			public override IEnumerable<Container> Invoke(NodePath ctx)
			{
				return initial;
			}
		}

		/// <summary>
		/// Joins two sibling xmlport node results in order, first then second, lazily.
		/// </summary>
		[Serializable]
		internal sealed class AppendXmlPortNodes : OptimizedClosures.FSharpFunc<NodePath, Folded<XmlPortNode, IEnumerable<Container>>, Folded<XmlPortNode, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendXmlPortNodes()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Folded<XmlPortNode, IEnumerable<Container>> e1acc, Folded<XmlPortNode, IEnumerable<Container>> e2acc)
			{
				return SeqModule.Append<Container>(e1acc.Result, e2acc.Result);
			}

			internal static readonly AppendXmlPortNodes Instance = new AppendXmlPortNodes();
		}

		/// <summary>
		/// Abstract xmlport nodes contribute only what their inner node folded to.
		/// </summary>
		[Serializable]
		internal sealed class AbstractXmlPortNodeResult : OptimizedClosures.FSharpFunc<NodePath, Folded<AbstractXmlPortNode, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AbstractXmlPortNodeResult()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Folded<AbstractXmlPortNode, IEnumerable<Container>> nacc, ImmutableArray<Position> p)
			{
				return nacc.Result;
			}

			internal static readonly AbstractXmlPortNodeResult Instance = new AbstractXmlPortNodeResult();
		}

		/// <summary>
		/// A table element's name and table reference add no containers. Child nodes come before
		/// the element's properties.
		/// </summary>
		[Serializable]
		internal sealed class AppendXmlPortTableElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<XmlPortNode, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendXmlPortTableElement()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier name, ObjectReference table, Folded<XmlPortNode, IEnumerable<Container>> nacc, Folded<Property, IEnumerable<Container>> pacc)
			{
				return SeqModule.Append<Container>(nacc.Result, pacc.Result);
			}

			internal static readonly AppendXmlPortTableElement Instance = new AppendXmlPortTableElement();
		}

		/// <summary>
		/// A plain element: child node containers, then property containers. The name is unused.
		/// </summary>
		[Serializable]
		internal sealed class AppendXmlPortElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<XmlPortNode, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendXmlPortElement()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier name, Folded<XmlPortNode, IEnumerable<Container>> nacc, Folded<Property, IEnumerable<Container>> pacc)
			{
				return SeqModule.Append<Container>(nacc.Result, pacc.Result);
			}

			internal static readonly AppendXmlPortElement Instance = new AppendXmlPortElement();
		}

		/// <summary>
		/// Unlike its siblings, this closure returns a function rather than a sequence. The fold
		/// supplies path, name and three child results first, then applies the returned function to
		/// the expression's Position to get the containers.
		/// </summary>
		[Serializable]
		internal sealed class XmlPortExpressionElement : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, IEnumerable<Container>>, Folded<XmlPortNode, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, FSharpFunc<Position, IEnumerable<Container>>>
		{
			[DebuggerNonUserCode]
			internal XmlPortExpressionElement()
			{
			}

			[DebuggerNonUserCode]
			public override FSharpFunc<Position, IEnumerable<Container>> Invoke(NodePath ctx, Identifier name, Folded<Expression, IEnumerable<Container>> eacc, Folded<XmlPortNode, IEnumerable<Container>> nacc, Folded<Property, IEnumerable<Container>> pacc)
			{
				// Each call allocates a new closure holding all five arguments, so results from
				// different elements never share captured state.
				return new XmlPortExpressionElementAtPosition(this, ctx, name, eacc, nacc, pacc);
			}

			internal static readonly XmlPortExpressionElement Instance = new XmlPortExpressionElement();
		}

		/// <summary>
		/// Second stage of XmlPortExpressionElement: holds the first five arguments until the
		/// position arrives. The outer reference and ctx are kept but not read by Invoke.
		/// </summary>
		[Serializable]
		internal sealed class XmlPortExpressionElementAtPosition : FSharpFunc<Position, IEnumerable<Container>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public XmlPortExpressionElement outer;

			public NodePath ctx;

			public Identifier name;

			public Folded<Expression, IEnumerable<Container>> eacc;

			public Folded<XmlPortNode, IEnumerable<Container>> nacc;

			public Folded<Property, IEnumerable<Container>> pacc;

			[DebuggerNonUserCode]
			internal XmlPortExpressionElementAtPosition(XmlPortExpressionElement outer, NodePath ctx, Identifier name, Folded<Expression, IEnumerable<Container>> eacc, Folded<XmlPortNode, IEnumerable<Container>> nacc, Folded<Property, IEnumerable<Container>> pacc)
			{
				this.outer = outer;
				this.ctx = ctx;
				this.name = name;
				this.eacc = eacc;
				this.nacc = nacc;
				this.pacc = pacc;
			}

			/// <summary>
			/// The position epos is ignored, so every position yields the same concatenation. Order
			/// is expression containers, then child node containers, then properties. For example,
			/// expressions x, nodes n1, n2 and properties p give x, n1, n2, p.
			/// </summary>
			public override IEnumerable<Container> Invoke(Position epos)
			{
				Folded<Expression, IEnumerable<Container>> expressions = eacc;
				Folded<XmlPortNode, IEnumerable<Container>> nodes = nacc;
				Folded<Property, IEnumerable<Container>> properties = pacc;
				return SeqModule.Append<Container>(SeqModule.Append<Container>(expressions.Result, nodes.Result), properties.Result);
			}
		}

		/// <summary>
		/// Nodes that carry only a name and properties produce just the properties' containers.
		/// </summary>
		[Serializable]
		internal sealed class NamedPropertiesResult : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal NamedPropertiesResult()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier name, Folded<Property, IEnumerable<Container>> pacc)
			{
				return pacc.Result;
			}

			internal static readonly NamedPropertiesResult Instance = new NamedPropertiesResult();
		}

		/// <summary>
		/// Takes the expression position as a fifth direct argument instead of a second call. The
		/// position is ignored. Expression containers come before property containers.
		/// </summary>
		[Serializable]
		internal sealed class AppendNamedExpression : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, Position, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendNamedExpression()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier name, Folded<Expression, IEnumerable<Container>> eacc, Folded<Property, IEnumerable<Container>> pacc, Position epos)
			{
				return SeqModule.Append<Container>(eacc.Result, pacc.Result);
			}

			internal static readonly AppendNamedExpression Instance = new AppendNamedExpression();
		}

		/// <summary>
		/// Seed for folding a list of enum values; returns the captured sequence for any path.
		/// </summary>
		[Serializable]
		internal sealed class InitialEnumValueContainers : FSharpFunc<NodePath, IEnumerable<Container>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IEnumerable<Container> initial;

			[DebuggerNonUserCode]
			internal InitialEnumValueContainers(IEnumerable<Container> initial)
			{
				this.initial = initial;
			}

			public override IEnumerable<Container> Invoke(NodePath ctx)
			{
				return initial;
			}
		}

		/// <summary>
		/// Joins two sibling enum value results, first then second, lazily.
		/// </summary>
		[Serializable]
		internal sealed class AppendEnumValues : OptimizedClosures.FSharpFunc<NodePath, Folded<EnumValue, IEnumerable<Container>>, Folded<EnumValue, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendEnumValues()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Folded<EnumValue, IEnumerable<Container>> ev1acc, Folded<EnumValue, IEnumerable<Container>> ev2acc)
			{
				return SeqModule.Append<Container>(ev1acc.Result, ev2acc.Result);
			}

			internal static readonly AppendEnumValues Instance = new AppendEnumValues();
		}

		/// <summary>
		/// An enum value's integer id, name and positions add nothing; only its properties'
		/// containers are returned.
		/// </summary>
		[Serializable]
		internal sealed class EnumValueResult : OptimizedClosures.FSharpFunc<NodePath, int, Identifier, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal EnumValueResult()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, int id, Identifier name, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p)
			{
				return pacc.Result;
			}

			internal static readonly EnumValueResult Instance = new EnumValueResult();
		}

		/// <summary>
		/// Seed for folding a list of assemblies; the captured sequence is returned unchanged on
		/// each call.
		/// </summary>
		[Serializable]
		internal sealed class InitialAssemblyContainers : FSharpFunc<NodePath, IEnumerable<Container>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IEnumerable<Container> initial;

			[DebuggerNonUserCode]
			internal InitialAssemblyContainers(IEnumerable<Container> initial)
			{
				this.initial = initial;
			}

			public override IEnumerable<Container> Invoke(NodePath ctx)
			{
				return initial;
			}
		}

		/// <summary>
		/// Joins two sibling assembly results in order, lazily.
		/// </summary>
		[Serializable]
		internal sealed class AppendAssemblies : OptimizedClosures.FSharpFunc<NodePath, Folded<DotNetAssembly, IEnumerable<Container>>, Folded<DotNetAssembly, IEnumerable<Container>>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AppendAssemblies()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Folded<DotNetAssembly, IEnumerable<Container>> a1acc, Folded<DotNetAssembly, IEnumerable<Container>> a2acc)
			{
				return SeqModule.Append<Container>(a1acc.Result, a2acc.Result);
			}

			internal static readonly AppendAssemblies Instance = new AppendAssemblies();
		}

		/// <summary>
		/// An assembly yields its property containers followed by the containers of its type
		/// declarations. The identifier and positions are ignored.
		/// </summary>
		[Serializable]
		internal sealed class AssemblyResult : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, Folded<DotNetTypeDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
		{
			[DebuggerNonUserCode]
			internal AssemblyResult()
			{
			}

			public override IEnumerable<Container> Invoke(NodePath ctx, Identifier id, Folded<Property, IEnumerable<Container>> pacc, Folded<DotNetTypeDeclaration, IEnumerable<Container>> tacc, ImmutableArray<Position> p)
			{
				return SeqModule.Append<Container>(pacc.Result, tacc.Result);
			}

			internal static readonly AssemblyResult Instance = new AssemblyResult();
		}

		/// <summary>
		/// Seed for folding a list of type declarations; returns the captured sequence for any
		/// path.
		/// </summary>
		[Serializable]
		internal sealed class InitialTypeDeclarationContainers : FSharpFunc<NodePath, IEnumerable<Container>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IEnumerable<Container> initial;

			[DebuggerNonUserCode]
			internal InitialTypeDeclarationContainers(IEnumerable<Container> initial)
			{
				this.initial = initial;
			}

			public override IEnumerable<Container> Invoke(NodePath ctx)
			{
				return initial;
			}
		}

		[Serializable]
		internal sealed partial class AppendTypeDeclarations : OptimizedClosures.FSharpFunc<NodePath, Folded<DotNetTypeDeclaration, IEnumerable<Container>>, Folded<DotNetTypeDeclaration, IEnumerable<Container>>, IEnumerable<Container>>
		{
			/// <summary>
			/// Parameterless and field-free, like the other Append* closures, so instances carry no
			/// state between calls.
			/// </summary>
			[DebuggerNonUserCode]
			internal AppendTypeDeclarations()
			{
			}
		}
	}
}
