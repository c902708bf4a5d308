/*
 * Defines the fold callbacks that turn the syntax nodes of XmlPorts, page extensions, control
 * add-ins, enums, enum extensions, property-only objects and .NET references into sequences of
 * Container. Each callback receives the results its children already folded and either passes one
 * body result through or joins several with Concat, properties first. None of them reads the
 * NodePath context, ids, names, interfaces, object references or positions. The enum callbacks and
 * numberedReferenceProperties return an F# function over positions instead of a sequence, and that
 * function ignores its argument and yields the same body result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Vallavan.Syntax;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq;
using static Vallavan.Prism.ViewModel.Modifiers;
using static Vallavan.Prism.ViewModel.Menus;
using Vallavan.Prism.Intrinsic;
using System.Text.Json;
using System.Text.Json.Serialization;
using LibGit2Sharp;
using System.Collections;
using System.ComponentModel;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeViewModels
{
	// Property|XmlPortSchema?|RequestPage?|Code
	static Func<NodePath, Folded<Syntax.Property, IEnumerable<Container>>, FSharpOption<Folded<Syntax.XmlPortSchema, IEnumerable<Container>>>, FSharpOption<Folded<Tuple<Syntax.Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, IEnumerable<Container>>>, Folded<Tuple<FSharpList<VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>>, IEnumerable<Container>> xmlPortBody = (ctx, pacc, sacc, rpacc, cacc) =>
	{
		// An F# option that is None is null at runtime, so a missing schema leaves only the
		// property containers. For example, properties [A], no schema, request page [B] and code
		// [C] yield A, B, C in that order.
		var result = sacc == null ? pacc.Result : pacc.Result.Concat(sacc.Value.Result);
		// The request page is also optional and uses the same null test for None. When present,
		// its containers come after the property and schema containers.
		result = rpacc == null ? result : result.Concat(rpacc.Value.Result);
		// The code section has no option wrapper and always comes last. Concat is lazy, so none of
		// the child sequences is enumerated until the caller walks the result, and each walk
		// enumerates them again.
		return result.Concat(cacc.Result);
	};

	// XmlPort
	static Func<NodePath, int, string, Folded<Tuple<Syntax.Property, FSharpOption<Syntax.XmlPortSchema>, FSharpOption<Tuple<Syntax.Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, Tuple<FSharpList<VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Position>>>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> xmlPort = (ctx, id, name, xbacc, p) => xbacc.Result;

	// Property|ProcedureDeclaration|EventDeclaration
	static Func<NodePath, Folded<Syntax.Property, IEnumerable<Container>>, Folded<Syntax.ProcedureDeclaration, IEnumerable<Container>>, Folded<Syntax.EventDeclaration, IEnumerable<Container>>, IEnumerable<Container>> pageExtension = (ctx, pacc, pdacc, edacc) =>
		pacc.Result
			.Concat(pdacc.Result)
			.Concat(edacc.Result);

	// Name|Property,ProcedureDeclaration,EventDeclaration
	static Func<NodePath, string, Folded<Tuple<Syntax.Property, Syntax.ProcedureDeclaration, Syntax.EventDeclaration>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> controlAddIn = (ctx, name, bacc, p) => bacc.Result;

	// Property|EnumValue
	static Func<NodePath, Folded<Syntax.Property, IEnumerable<Container>>, Folded<EnumValue, IEnumerable<Container>>, IEnumerable<Container>> enm = (ctx, pacc, vacc) =>
		pacc.Result.Concat(vacc.Result);

	// Id|Name|Interfaces|Property,EnumValue
	static Func<NodePath, int, string, FSharpList<ObjectReference>, Folded<Tuple<Syntax.Property, EnumValue>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> enumType = (ctx, id, name, interfaces, bacc) =>
		FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(p => bacc.Result);

	// Id|Name|ObjectReference|Property,EnumValue
	static Func<NodePath, int, string, ObjectReference, Folded<Tuple<Syntax.Property, EnumValue>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> enumExtension = (ctx, id, name, oref, bacc) =>
		FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(p => bacc.Result);

	// Name|Property
	static Func<NodePath, string, Folded<Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> namedProperties = (ctx, name, pracc, p) => pracc.Result;

	// Name|ObjectReference|Property
	static Func<NodePath, string, ObjectReference, Folded<Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> namedReferenceProperties = (ctx, name, oref, pracc, p) => pracc.Result;

	// Id|Name|Property
	static Func<NodePath, int, string, Folded<Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> numberedProperties = (ctx, id, name, pracc, p) => pracc.Result;

	// Id|Name|ObjectReference|Property
	static Func<NodePath, int, string, ObjectReference, Folded<Syntax.Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> numberedReferenceProperties = (ctx, id, name, oref, pracc) =>
		FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(p => pracc.Result);

	// Name|Property
	static Func<NodePath, string, Folded<Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> otherNamedProperties = (ctx, name, pracc, p) => pracc.Result;

	// Property|DotNetAssembly
	static Func<NodePath, Folded<Syntax.Property, IEnumerable<Container>>, Folded<DotNetAssembly, IEnumerable<Container>>, IEnumerable<Container>> dotnetReference = (ctx, pacc, dnaacc) => pacc.Result.Concat(dnaacc.Result);
}
