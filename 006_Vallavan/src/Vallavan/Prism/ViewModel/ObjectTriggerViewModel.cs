/*
 * Specializes the trigger view model for a trigger shown inside an object. Its fields hide the
 * base fields of the same names. The constructor lets the base fill its own copies, then sets
 * these, copying the base's named-return identifier rather than deriving it again. Its usage
 * search passes the context's DefinedInObject. Its return-value searches carry a condition that
 * disables them when there is no named return.
 */
using System;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using static Vallavan.Prism.KnownStyles;
using Vallavan.Graph;
using Vallavan.License;
using static Vallavan.Prism.Command;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Window = System.Windows.Window;
using Vallavan.Prism;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class ObjectTriggerViewModel : TriggerViewModel
{
	internal FSharpOption<TypeDefinitionViewModel> returnTypeOpt;
	internal TriggerHeader header;
	internal ObjectContextViewModel context;
	internal FSharpOption<Identifier> returnIdOpt;

	public ObjectTriggerViewModel(ObjectContextViewModel context, TriggerHeader header, FSharpOption<TypeDefinitionViewModel> returnTypeOpt)
		: base(context, header, returnTypeOpt)
	{
		this.context = context;
		this.header = header;
		this.returnTypeOpt = returnTypeOpt;
		// The base constructor has already read the named return from the header. Without this
		// copy, this hiding field would stay null: ReturnDeclarationReference would give None and
		// returnCond would always fail.
		this.returnIdOpt = base.returnIdOpt;
	}

	public override bool IsHeader => true;

	/// <summary>
	/// None when there is no named return. Otherwise it is a trigger return reference to the named
	/// identifier, typed by the return type, inside an external reference built with Q from the
	/// shown object symbol.
	/// </summary>
	public FSharpOption<DeclarationReference> ReturnDeclarationReference =>
		this.returnIdOpt is not { Value: var returnId } ? null :
		FSharpOption<DeclarationReference>.Some(Vallavan.Semantics.DeclarationReference.NewExternalReference(this.context.Q(this.context.shownObjectSymbol), Vallavan.Semantics.DeclarationReference.NewReturnDeclarationReference(new TypedIdentifier(returnId, this.returnTypeOpt.Value.TypeDefinition), ReturnKind.Trigger)));

	public override FeatureCommand FindUsagesCommand =>
		this.DefaultSearchCommand(NodeLabel.TriggerNode, SearchKind.Usages, base.DeclarationReference, FSharpOption<int>.Some(this.context.DefinedInObject), null);

	public FeatureCommand FindInboundFlowCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.FindInboundFlow, base.DeclarationReference, null, null);

	public FeatureCommand FindOutboundFlowCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.FindOutboundFlow, base.DeclarationReference, null, null);

	public FeatureCommand FindReturnUsagesCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.FindUsages, this.ReturnDeclarationReference, null, FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FSharpFunc<object, CommandArgumentStatus>.FromConverter(returnCond)));

	public FeatureCommand FindReturnFlowsToCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.FindInboundFlow, this.ReturnDeclarationReference, null, FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FSharpFunc<object, CommandArgumentStatus>.FromConverter(returnCond)));

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
	{
		var context = replaceContextOpt is { } ctx ? ctx.Value : this.context;
		// The return type is cloned into the same replacement context; the clone's child lists
		// start empty.
		var cloned = new ObjectTriggerViewModel(context, this.header, this.returnTypeOpt != null ? FSharpOption<TypeDefinitionViewModel>.Some(this.returnTypeOpt.Value.UIClone(replaceContextOpt)) : null);
		cloned.Set(ref cloned.link, this.link, "Link");
		cloned.Set(ref cloned.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
		return cloned;
	}
	/// <summary>
	/// Ignores its argument: Enabled whenever a named return exists, otherwise a condition failure
	/// with a fixed reason.
	/// </summary>
	internal CommandArgumentStatus returnCond<T>(T argument) =>
		this.returnIdOpt != null ? CommandArgumentStatus.Enabled : CommandArgumentStatus.NewConditionFailure("no return identifier");
}
