/*
 * Builds curried F# closures that a fold over syntax nodes calls at declaration-related nodes to
 * find a node path for one key. Each closure stores the key in localKey and first asks
 * PathIfIdentifierAt about the node's own identifier. If that gives no path, it falls back to the
 * Result of the folded child accumulators in a fixed order, and the first Some wins.
 * OptimizedClosures takes at most five arguments, so closures needing more are split in two. The
 * outer one takes the first five and returns an inner one that captures them and finishes when the
 * remaining arguments arrive.
 */
using System;
using System.Collections.Immutable;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Vallavan.Folder;
using Vallavan.Syntax;

using NodePath = Vallavan.Semantics.NodePath;
using NodePathResult = Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>;

namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
	internal sealed partial class TypeDefinitionLookup : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<Identifier>, Folded<TypeDefinition, NodePathResult>, NodePathResult>
	{
		/// <summary>
		/// Key passed to PathIfIdentifierAt on every call; it is set once at construction.
		/// </summary>
		public int localKey;

		internal TypeDefinitionLookup(int localKey)
		{
			this.localKey = localKey;
		}

		/// <summary>
		/// Called with the node's context path, its optional name and the folded result of the type
		/// definition's children.
		/// </summary>
		public override NodePathResult Invoke(NodePath ctx, FSharpOption<Identifier> idOpt, Folded<TypeDefinition, NodePathResult> tdacc)
		{
			// F# represents None as null, so a definition without a name skips the identifier
			// check and yields ValueNone.
			var fromIdentifier = idOpt != null
				? PathIfIdentifierAt(localKey, idOpt.Value, ctx)
				: NodePathResult.ValueNone;
			// Both candidates are read before choosing. The definition's own identifier takes
			// priority over anything found inside it.
			var fromDefinition = tdacc.Result;
			return fromIdentifier.IsSome ? fromIdentifier : fromDefinition;
		}
	}

	/// <summary>
	/// First half of a seven-argument procedure-scope handler. It takes context, annotations,
	/// scope, name and parameters, then waits for the return type and positions.
	/// </summary>
	[Serializable]
	internal sealed class ProcedureScopeLookup : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Annotation>, NodePathResult>, ProcedureScope, Identifier, Folded<ParameterDeclaration, NodePathResult>, FSharpFunc<Folded<FSharpOption<ReturnType>, NodePathResult>, FSharpFunc<ImmutableArray<Position>, NodePathResult>>>
	{
		public int localKey;

		internal ProcedureScopeLookup(int localKey)
		{
			this.localKey = localKey;
		}

		/// <summary>
		/// Returns a new closure on each call. Nothing is looked up until the returned function
		/// receives the remaining two arguments.
		/// </summary>
		public override FSharpFunc<Folded<FSharpOption<ReturnType>, NodePathResult>, FSharpFunc<ImmutableArray<Position>, NodePathResult>> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, NodePathResult> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, NodePathResult> pdacc)
		{
			return new ProcedureScopeReturnLookup(localKey, this, ctx, annoacc, ps, id, pdacc);
		}
	}

	/// <summary>
	/// Second half of the procedure-scope handler. It holds the five arguments captured by
	/// ProcedureScopeLookup until the return-type accumulator and positions arrive.
	/// </summary>
	[Serializable]
	internal sealed class ProcedureScopeReturnLookup : OptimizedClosures.FSharpFunc<Folded<FSharpOption<ReturnType>, NodePathResult>, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;
		/// <summary>
		/// The parent's localKey is the value used in Invoke; it is the same key copied into
		/// localKey at construction.
		/// </summary>
		public ProcedureScopeLookup parent;
		public NodePath ctx;
		public Folded<FSharpList<Annotation>, NodePathResult> annoacc;
		public ProcedureScope ps;
		public Identifier id;
		public Folded<ParameterDeclaration, NodePathResult> pdacc;

		internal ProcedureScopeReturnLookup(int localKey, ProcedureScopeLookup parent, NodePath ctx, Folded<FSharpList<Annotation>, NodePathResult> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, NodePathResult> pdacc)
		{
			this.localKey = localKey;
			this.parent = parent;
			this.ctx = ctx;
			this.annoacc = annoacc;
			this.ps = ps;
			this.id = id;
			this.pdacc = pdacc;
		}

		/// <summary>
		/// Takes candidates in the order identifier, annotations, parameters, return type. For
		/// example, if the name and annotations give ValueNone and the parameters give Some, the
		/// parameter path is returned even when the return type also matched.
		/// </summary>
		public override NodePathResult Invoke(Folded<FSharpOption<ReturnType>, NodePathResult> rtoacc, ImmutableArray<Position> p)
		{
			// The procedure's own name is checked first, so a match on it hides any match found in
			// its children.
			var fromIdentifier = PathIfIdentifierAt(parent.localKey, id, ctx);
			var fromAnnotations = annoacc.Result;
			var found = fromIdentifier.IsSome ? fromIdentifier : fromAnnotations;
			var fromParameters = pdacc.Result;
			found = found.IsSome ? found : fromParameters;
			var fromReturnType = rtoacc.Result;
			return found.IsSome ? found : fromReturnType;
		}
	}

	/// <summary>
	/// Handles a parameter declaration with five arguments in one closure: context, annotations,
	/// name, the folded nested parameter and positions.
	/// </summary>
	[Serializable]
	internal sealed class ParameterDeclarationLookup : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Annotation>, NodePathResult>, Identifier, Folded<ParameterDeclaration, NodePathResult>, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal ParameterDeclarationLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Folded<FSharpList<Annotation>, NodePathResult> annosacc, Identifier id, Folded<ParameterDeclaration, NodePathResult> pdacc, ImmutableArray<Position> p)
		{
			var fromIdentifier = PathIfIdentifierAt(localKey, id, ctx);
			var fromAnnotations = annosacc.Result;
			// Order is name, then annotations, then the folded parameter. The earliest Some is
			// returned unchanged.
			var found = fromIdentifier.IsSome ? fromIdentifier : fromAnnotations;
			var fromParameter = pdacc.Result;
			return found.IsSome ? found : fromParameter;
		}
	}

	/// <summary>
	/// Looks up an option value, whose identifier may be absent.
	/// </summary>
	[Serializable]
	internal sealed class OptionValueLookup : OptimizedClosures.FSharpFunc<NodePath, OptionValue, NodePathResult>
	{
		public int localKey;

		internal OptionValueLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, OptionValue ov)
		{
			// A null identifier cannot match the key, so the method returns ValueNone without
			// calling PathIfIdentifierAt.
			if (ov.Identifier != null)
			{
				return PathIfIdentifierAt(localKey, ov.Identifier, ctx);
			}
			return NodePathResult.ValueNone;
		}
	}

	/// <summary>
	/// Property handlers from here down take the property node, its name identifier, its value and
	/// positions. Each one matches on the name identifier against localKey.
	/// </summary>
	[Serializable]
	internal sealed class PropertyIdentifierLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, string, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal PropertyIdentifierLookup(int localKey)
		{
			this.localKey = localKey;
		}

		/// <summary>
		/// The result depends only on the key, the name identifier and the context path.
		/// </summary>
		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, string v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Has the same signature and behaviour as PropertyIdentifierLookup; it is a separate closure
	/// type for the string-valued property case.
	/// </summary>
	[Serializable]
	internal sealed class PropertyStringLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, string, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal PropertyStringLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, string v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Handles a property whose value is a list of strings. Only the property name is matched; an
	/// empty list changes nothing.
	/// </summary>
	[Serializable]
	internal sealed class StringListPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, FSharpList<string>, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal StringListPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, FSharpList<string> v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Label properties need six arguments, so this closure takes the first five and returns a
	/// one-argument closure for the positions.
	/// </summary>
	[Serializable]
	internal sealed class LabelPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, string, FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, NodePathResult>>
	{
		public int localKey;

		internal LabelPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		/// <summary>
		/// Captures all five arguments in a new closure. The lookup runs only when that closure is
		/// applied to the positions.
		/// </summary>
		public override FSharpFunc<ImmutableArray<Position>, NodePathResult> Invoke(NodePath ctx, Property node, Identifier id, string v, FSharpOption<LabelAttributes> attributes)
		{
			return new LabelPropertyPositionLookup(localKey, this, ctx, node, id, v, attributes);
		}
	}

	/// <summary>
	/// Completes a label-property lookup once positions are supplied.
	/// </summary>
	[Serializable]
	internal sealed class LabelPropertyPositionLookup : FSharpFunc<ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;
		public LabelPropertyLookup parent;
		public NodePath ctx;
		public Property node;
		public Identifier id;
		public string v;
		public FSharpOption<LabelAttributes> attributes;

		internal LabelPropertyPositionLookup(int localKey, LabelPropertyLookup parent, NodePath ctx, Property node, Identifier id, string v, FSharpOption<LabelAttributes> attributes)
		{
			this.localKey = localKey;
			this.parent = parent;
			this.ctx = ctx;
			this.node = node;
			this.id = id;
			this.v = v;
			this.attributes = attributes;
		}

		/// <summary>
		/// Uses the parent's key, which matches the key captured at construction, and only the
		/// captured name and context.
		/// </summary>
		public override NodePathResult Invoke(ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(parent.localKey, id, ctx);
		}
	}

	/// <summary>
	/// The only property handler that falls back to folded children. The list of optional
	/// identifiers has already been folded into valuesacc.
	/// </summary>
	[Serializable]
	internal sealed class OptionalIdentifierListPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, Folded<FSharpList<FSharpOption<Identifier>>, NodePathResult>, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal OptionalIdentifierListPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		/// <summary>
		/// If the property name does not match, the method returns whatever the folded value list
		/// produced. That may itself be ValueNone.
		/// </summary>
		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, Folded<FSharpList<FSharpOption<Identifier>>, NodePathResult> valuesacc, ImmutableArray<Position> p)
		{
			var fromIdentifier = PathIfIdentifierAt(localKey, id, ctx);
			var fromValues = valuesacc.Result;
			return fromIdentifier.IsSome ? fromIdentifier : fromValues;
		}
	}

	/// <summary>
	/// Handles a property holding name/string pairs. The pairs' own identifiers are not searched
	/// here, only the property name.
	/// </summary>
	[Serializable]
	internal sealed class FlagsPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal FlagsPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, FSharpList<IdentifierEqualsString> iess, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Handles a property mapping qualified names to qualified names, matching only on the property
	/// name.
	/// </summary>
	[Serializable]
	internal sealed class QualifiedNameMapPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal QualifiedNameMapPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, FSharpList<QualifiedNameEqualsQualifiedName> v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Handles an integer-valued property; the integer does not affect the result.
	/// </summary>
	[Serializable]
	internal sealed class IntegerPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, int, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal IntegerPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, int v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Handles a boolean-valued property; true and false give the same lookup.
	/// </summary>
	[Serializable]
	internal sealed class BooleanPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, bool, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal BooleanPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, bool v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Handles a property holding a single object reference, matching only the property name.
	/// </summary>
	[Serializable]
	internal sealed class ObjectReferencePropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, ObjectReference, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal ObjectReferencePropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, ObjectReference v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}

	/// <summary>
	/// Handles a property holding a list of object references. Only the property name is matched,
	/// regardless of the list's length or contents.
	/// </summary>
	[Serializable]
	internal sealed class ObjectReferenceListPropertyLookup : OptimizedClosures.FSharpFunc<NodePath, Property, Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>, NodePathResult>
	{
		public int localKey;

		internal ObjectReferenceListPropertyLookup(int localKey)
		{
			this.localKey = localKey;
		}

		public override NodePathResult Invoke(NodePath ctx, Property node, Identifier id, FSharpList<ObjectReference> v, ImmutableArray<Position> p)
		{
			return PathIfIdentifierAt(localKey, id, ctx);
		}
	}
}
