/*
 * Shows a trigger in the outline, heading its annotations, parameters, text constants, variables,
 * used global variables and code lines. The Add methods append to per-kind lists and mark the
 * children stale. Snapshot calls Update only when they are stale; Update clears the children and
 * writes them again in a fixed order, with the code lines grouped under one code block. A named
 * return in the header feeds the return reference and the return-value searches; the other
 * commands search on the trigger's own declaration reference. Outline writes every list except the
 * code lines.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using static Vallavan.Prism.KnownStyles;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.License;
using static Vallavan.Prism.Command;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[Serializable]
public partial class TriggerViewModel : DeclarationLinkableViewModel
{
	internal FSharpOption<TypeDefinitionViewModel> returnTypeOpt;
	internal TriggerHeader header;
	internal ObjectContextViewModel context;
	/// <summary>
	/// Set to false by each Add; Update sets it to true, so Snapshot rebuilds only after a change.
	/// </summary>
	internal bool cached;
	internal List<AnnotationViewModel> annotations;
	internal List<ParameterViewModel> parameters;
	internal List<TextConstViewModel> textConsts;
	internal List<VariableViewModel> variables;
	internal List<UsedGlobalVariableViewModel> usedGlobalVariables;
	internal List<CodeLineViewModel> codelines;
	internal FSharpOption<Identifier> returnIdOpt;

	public TriggerViewModel(ObjectContextViewModel context, TriggerHeader header, FSharpOption<TypeDefinitionViewModel> returnTypeOpt)
	{
		Initialize(context, OutlineNodeKind.Trigger);
		this.context = context;
		this.header = header;
		this.returnTypeOpt = returnTypeOpt;
		// Takes Item1 of the NamedReturn case as the name; an unnamed return, or no return at all,
		// gives None (null) while returnTypeOpt may still be set.
		this.returnIdOpt = header.ReturnType is { Value: ReturnType.NamedReturn named } ? FSharpOption<Identifier>.Some(named.Item1) : null;
		this.annotations = new List<AnnotationViewModel>();
		this.parameters = new List<ParameterViewModel>();
		this.textConsts = new List<TextConstViewModel>();
		this.variables = new List<VariableViewModel>();
		this.usedGlobalVariables = new List<UsedGlobalVariableViewModel>();
		this.codelines = new List<CodeLineViewModel>();
	}

	public override bool IsHeader => true;
	public string Name => this.header.Identifier.Name;
	public TriggerType TriggerType => TriggerType.OfName(this.header.Identifier.Name);
	/// <summary>
	/// An empty string unless the return is named.
	/// </summary>
	public string ReturnNameText =>
		this.header.ReturnType is { } returnType
			&& returnType.Value is ReturnType.NamedReturn nr
			? nr.Item1.Name
			: "";
	public bool HasReturnType => this.returnTypeOpt != null;
	/// <summary>
	/// Named and unnamed returns are told apart only by returnIdOpt; with no return type, both
	/// properties are false.
	/// </summary>
	public bool HasNamedReturnType => this.returnTypeOpt != null && this.returnIdOpt != null;
	/// <summary>
	/// Chooses the style by whether the return type is an entity type; with no return type, a new
	/// empty Style.
	/// </summary>
	public Style ReturnVariableStyle => this.returnTypeOpt is { Value: var returnType } ? KnownStyles.GetReturnVariableStyle(returnType.TypeDefinition.IsEntityType_TypeDefinition) : new();
	public bool HasUnnamedReturnType => this.returnTypeOpt != null && this.returnIdOpt == null;
	public UIElement ReturnTypeUI => this.returnTypeOpt is { Value: var returnType } ? returnType.UI : new TextBlock();

	public override IEnumerable<AnnotationViewModel> Annotations => annotations.AsReadOnly();
	/// <summary>
	/// False in this class, so Update skips the annotation branch and AddAnnotation marks each
	/// annotation as unstructured.
	/// </summary>
	public override bool UseStructuredAnnotations => false;

	internal void Update()
	{
		var @this = this;

		// The children are rebuilt from scratch, so calling Update again doesn't duplicate them.
		ClearChildren();

		if (UseStructuredAnnotations)
			@this.WriteDeclarations(this.annotations);

		@this.WriteDeclarations(this.parameters);
		@this.WriteDeclarations(this.textConsts);
		@this.WriteDeclarations(this.variables);

		if (this.usedGlobalVariables.Count > 0)
			@this.WriteDeclarations(this.usedGlobalVariables);

		// All code lines go under a single code block child placed after the declarations; the
		// block gets the list both as a constructor argument and as its children.
		if (this.codelines.Count > 0)
		{
			var codeBlock = new CodeBlockViewModel(this.context, this.codelines);
			codeBlock.AddChildren(this.codelines);
			AddChild(codeBlock);
			// Only the first code line is asked to recalculate; the Count check above keeps index
			// 0 valid.
			if (PrismSettings.Instance.RememberCodeLineSelections)
				this.codelines[0].LevelCalculateCodeLineProperties();
		}

		cached = true;
	}

	public void Snapshot()
	{
		var @this = this;

		// Callers must call Snapshot after their Add calls and before reading the children.
		if (!cached)
			@this.Update();
	}

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
	{
		var context = replaceContextOpt is { } ctx ? ctx.Value : this.context;
		// The clone's lists start empty; besides the link and static analysis, only the header,
		// the context and a cloned return type carry over.
		var cloned = new TriggerViewModel(context, this.header, this.returnTypeOpt != null ? FSharpOption<TypeDefinitionViewModel>.Some(this.returnTypeOpt.Value.UIClone(replaceContextOpt)) : null);
		cloned.Set(ref cloned.link, this.link, "Link");
		cloned.Set(ref cloned.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
		return cloned;
	}

	public override void Outline(OutlineWriter writer)
	{
		var @this = this;
		writer.StartWriteOutline(this.context, OutlineDescriptor, this);

		@this.WriteItemsOutline(writer, this.annotations);
		@this.WriteItemsOutline(writer, this.parameters);
		@this.WriteItemsOutline(writer, this.textConsts);
		@this.WriteItemsOutline(writer, this.variables);
		@this.WriteItemsOutline(writer, this.usedGlobalVariables);

		writer.StopWriteOutline();
	}

	public void AddAnnotation(AnnotationViewModel item)
	{
		this.annotations.Add(item);
		item.IsStructured = UseStructuredAnnotations;
		this.cached = false;
	}

	public void AddParameter(ParameterViewModel item)
	{
		this.parameters.Add(item);
		this.cached = false;
	}

	public void AddTextConst(TextConstViewModel item)
	{
		this.textConsts.Add(item);
		this.cached = false;
	}

	public void AddVariable(VariableViewModel item)
	{
		this.variables.Add(item);
		this.cached = false;
	}

	public void AddUsedGlobalVariable(UsedGlobalVariableViewModel item)
	{
		this.usedGlobalVariables.Add(item);
		this.cached = false;
	}

	public void AddCodeLine(CodeLineViewModel item)
	{
		this.codelines.Add(item);
		this.cached = false;
	}

	/// <summary>
	/// Null when there is no named return. Otherwise it is a trigger return reference to the named
	/// identifier, typed by the return type, inside an external reference built with Q from the
	/// shown object symbol.
	/// </summary>
	public FSharpOption<DeclarationReference> ReturnDeclarationReference =>
		this.returnIdOpt is not { Value: var returnId } ? null :
		FSharpOption<DeclarationReference>.Some(Vallavan.Semantics.DeclarationReference.NewExternalReference(this.context.Q(this.context.shownObjectSymbol), Vallavan.Semantics.DeclarationReference.NewReturnDeclarationReference(new TypedIdentifier(returnId, this.returnTypeOpt.Value.TypeDefinition), ReturnKind.Trigger)));

	public override FeatureCommand FindUsagesCommand =>
		this.DefaultSearchCommand(NodeLabel.TriggerNode, SearchKind.Usages, base.DeclarationReference, null, null);

	public FeatureCommand FindInboundFlowCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.FindInboundFlow, base.DeclarationReference, null, null);

	public FeatureCommand FindOutboundFlowCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.FindOutboundFlow, base.DeclarationReference, null, null);

	public FeatureCommand ShowInboundProceduralFlowGraphCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.ShowInboundProceduralFlowGraph, base.DeclarationReference, null, null);

	public FeatureCommand ShowOutboundProceduralFlowGraphCommand =>
		this.DefaultSearchCommand(NodeLabel.Trigger, SearchKind.ShowOutboundProceduralFlowGraph, base.DeclarationReference, null, null);

	/// <summary>
	/// The return searches pass ReturnDeclarationReference, which is None without a named return,
	/// and add no enabling condition here.
	/// </summary>
	public FeatureCommand FindReturnUsagesCommand =>
		this.DefaultSearchCommand(NodeLabel.ReturnValue, SearchKind.FindUsages, this.ReturnDeclarationReference, null, null);

	public FeatureCommand FindReturnFlowsToCommand =>
		this.DefaultSearchCommand(NodeLabel.ReturnValue, SearchKind.FindInboundFlow, this.ReturnDeclarationReference, null, null);

	/// <summary>
	/// Reads DeclarationReference.Value, so the declaration reference must be set.
	/// </summary>
	public ICommand FindNodeCommand =>
		this.CreateFindGraphNodeCommand(this.DeclarationReference.Value);
}
