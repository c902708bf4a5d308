/*
 * Shows a procedure parameter in the outline: its identifier, its type view model and how it is
 * passed. It reports by-reference passing, and a matching tooltip text, from the evaluation's VAR
 * tag. It clones itself, together with its type, into another context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class ParameterViewModel : DeclarationLinkableViewModel
{
	internal TypeDefinitionViewModel paramType;
	internal ParameterEvaluation paramEval;
	internal Identifier identifier;
	internal ObjectContextViewModel context;

	public ParameterViewModel(ObjectContextViewModel context, Identifier identifier, TypeDefinitionViewModel paramType, ParameterEvaluation paramEval)
	{
		Initialize(context, OutlineNodeKind.Parameter);
		this.context = context;
		this.identifier = identifier;
		this.paramType = paramType;
		this.paramEval = paramEval;
	}

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
	{
		var context = replaceContextOpt is { } ctx ? ctx.Value : this.context;
		// The parameter type is cloned with the same replacement context rather than reused.
		var cloned = new ParameterViewModel(context, this.identifier, this.paramType.UIClone(replaceContextOpt), this.paramEval);
		cloned.Set(ref cloned.link, this.link, "Link");
		cloned.Set(ref cloned.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
		return cloned;
	}

	/// <summary>
	/// Only the IsVar tag counts as by-reference; a null evaluation gives false.
	/// </summary>
	public bool IsByReference => this.paramEval is { Tag: ParameterEvaluation.Tags.IsVar };

	public string IsByReferenceTooltipText => this.paramEval is { Tag: ParameterEvaluation.Tags.IsVar }
		? "This parameter is pass-by-reference (VAR)"
		: "This parameter is pass-by-value (NOT VAR)";
}
