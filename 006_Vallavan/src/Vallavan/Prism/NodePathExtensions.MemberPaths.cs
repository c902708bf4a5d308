/*
 * Finds the node path for a member declaration by trying candidates in a fixed priority and
 * returning the first one present. For a type member, the member's own identifier comes first,
 * then the folded property result, then the folded type declaration result. For an aliased member,
 * the returned function tries the identifier, then the alias, then the property result.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using NodePath = Vallavan.Semantics.NodePath;

namespace Vallavan.Prism;

public static partial class NodePathExtensions {
	internal static FSharpValueOption<NodePath> typeMemberPath(int localKey, NodePath ctx, Identifier id, Folded<Property, FSharpValueOption<NodePath>> pacc, Folded<DotNetTypeDeclaration, FSharpValueOption<NodePath>> tacc, ImmutableArray<Position> p) {
		var ownPath = PathIfIdentifierAt(localKey, id, ctx);
		var propertyPath = pacc.Result;
		var found = ownPath.IsSome ? ownPath : propertyPath;
		var typePath = tacc.Result;
		return found.IsSome ? found : typePath;
	}

	internal static FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>> aliasedMemberPath(int localKey, NodePath ctx, Identifier id, Expression exp, FSharpOption<Identifier> alias, Folded<Property, FSharpValueOption<NodePath>> pacc) {
		return FuncConvert.FromFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>(p => {
			var ownPath = PathIfIdentifierAt(localKey, id, ctx);
			var aliasPath = PathIfOptionalIdentifierAt(localKey, alias, ctx);
			var found = ownPath.IsSome ? ownPath : aliasPath;
			var propertyPath = pacc.Result;
			return found.IsSome ? found : propertyPath;
		});
	}
}
