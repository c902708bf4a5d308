using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>What every declaration of an object view has unless its kind says otherwise.</summary>
public abstract partial class DeclarationViewModel
{
	/// <summary>Whether the declaration is in force (a disabled one is drawn so).</summary>
	public virtual bool IsDeclarationEnabled => true;

	/// <summary>Whether, and how, the declaration is marked obsolete.</summary>
	public virtual ObsoleteState ObsoleteState => ObsoleteState.No;

	/// <summary>The annotations written on the declaration (event publisher and subscriber attributes and the like).</summary>
	public virtual IEnumerable<AnnotationViewModel> Annotations => Enumerable.Empty<AnnotationViewModel>();

	/// <summary>
	/// Whether the declaration shows its annotations itself; when false the object view lays them
	/// out as rows of their own above it.
	/// </summary>
	public virtual bool UseStructuredAnnotations => true;

	/// <summary>
	/// Hands the object context to every level of the declaration (each level keeps the context it
	/// was made with) and sets the kind the declaration is outlined as.
	/// </summary>
	internal void Initialize(ObjectContextViewModel context, OutlineNodeKind defaultKind)
	{
		((ObjectElementViewModel)this).context = context;
		this.context = context;
		this.defaultKind = defaultKind;
		if (this is DeclarationLinkableViewModel linkable)
			linkable.context = context;
	}

	/// <summary>Opens the usages window for the search (by default: every usage of this declaration).</summary>
	public void CreateViewModelFromShowSearch(DeclarationReferenceSearchOptions options = null)
	{
		if (options is null)
		{
			if (DeclarationReference is not { } declarationRef)
				return;
			options = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(declarationRef.Value), FSharpValueOption<int>.ValueNone,
				SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, FuncConvert.FromFunc<Link, bool>(_ => true));
		}
		MemoryManagement.deref(context.WorkspaceCache).Context.WorkspaceDialogService.UsagesWindow(options, null);
	}

	/// <summary>Runs the search of the kind on this declaration, when the search matrix offers it and it can run.</summary>
	internal void ShowSearch(NodeLabel nodeLabel, SearchKind searchKind)
	{
		if (TryDefaultSearchCommand(nodeLabel, searchKind, DeclarationReference, null, null) is { } command && command.Value.CanExecute(null))
			command.Value.Execute(null);
	}

	/// <summary>Flow searches need the code graph.</summary>
	internal CommandArgumentStatus FlowSearchArgumentStatus() =>
		IsCodeGraphReady ? CommandArgumentStatus.Enabled : CommandArgumentStatus.NewConditionFailure("No code graph is active.");

	/// <summary>
	/// Whether the search filter takes the declaration by its own name (the identifier its link
	/// is keyed by); a declaration with no name is taken only when nothing is filtered.
	/// </summary>
	public virtual bool Matches(IdNameFilter searchExpression)
	{
		if (this is DeclarationLinkableViewModel linkable && linkable.GetLink() is { } link && link.Value.TryKeyIdentifier is { } id)
			return searchExpression.Accept(id.Value.Name);
		return searchExpression.IsNotFiltered;
	}

	/// <summary>What the extension glyph beside the declaration tells: the extension it was imported from (the context's descriptor).</summary>
	public virtual object ExtensionTooltip => context.ExtensionDescriptor;

	/// <summary>The declaration's text as written in the source, for the kinds that show it (labels); ValueNone for the others.</summary>
	public virtual FSharpValueOption<string> SourceText => FSharpValueOption<string>.ValueNone;

	/// <summary>The usages search of the declaration; kinds that can be searched for say which.</summary>
	public virtual FeatureCommand FindUsagesCommand =>
		FeatureCommand.Disabled(PrismFeature.FindObjectUsages, FSharpOption<string>.Some("This declaration has no usages search."));

	/// <summary>Writes each item's outline under the node being written, in their order.</summary>
	public void WriteItemsOutline<d>(OutlineWriter writer, IEnumerable<d> items)
		where d : DeclarationViewModel
	{
		foreach (var item in items)
			item.Outline(writer);
	}

	/// <summary>
	/// The search of the kind for this declaration, the reference searched for being the one given
	/// (None when no label is given or the search matrix offers no such search).
	/// </summary>
	public FSharpOption<FeatureCommand> TryCreateSearchCommand(NodeLabel? nodeLabel, SearchKind searchKind, DeclarationReference? declarationRef) =>
		nodeLabel is null ? null : TryDefaultSearchCommand(nodeLabel.Value, searchKind, declarationRef is null ? null : FSharpOption<DeclarationReference>.Some(declarationRef), null, null);

	/// <summary>Shows the declaration's node in the code graph (its outbound procedural flow); disabled while no graph is active.</summary>
	public FeatureCommand CreateFindGraphNodeCommand(DeclarationReference declarationRef) =>
		FeatureCommand.New(
			PrismFeature.ShowOutboundProceduralFlowGraph,
			FuncConvert.FromAction<object>(_ =>
			{
				var workspace = MemoryManagement.deref(context.WorkspaceCache).Context;
				if (workspace.ActiveGraphService is { } graph && graph.Value.NodeFromDeclaration(declarationRef, workspace.Symbols) is { IsSome: true } node)
					workspace.WorkspaceDialogService.ProceduralGraphWindow(node.Item, Vallavan.License.FlowDirection.Outbound, null);
			}),
			FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object, CommandArgumentStatus>(_ =>
				IsCodeGraphReady ? CommandArgumentStatus.Enabled : CommandArgumentStatus.NewConditionFailure("No code graph is active."))),
			FSharpOption<string>.Some("Find Node"),
			null);

	/// <summary>Shows the declaration in the object's source view; nothing happens when it has no position.</summary>
	public ICommand GoToPositionInSourceViewCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(() =>
	{
		if (TryPosition is { } position)
			MemoryManagement.deref(context.WorkspaceCache).Context.GoToPositionInSourceView(position.Value.StartIndex);
	});

	/// <summary>Copies the declaration's Prism path to the clipboard.</summary>
	public ICommand CopyPrismPathToClipboardCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(() => Clipboard.SetText(GetPrismPath().ToString()));

	/// <summary>Adds a menu item for the search when there is one; the gesture text names the click that runs it too.</summary>
	internal static void addSearchMenuItem(ContextMenu menu, FSharpOption<FeatureCommand> command, UIElement icon, string? inputGestureText)
	{
		if (command is null)
			return;
		menu.Items.Add(new MenuItem
		{
			Header = command.Value.Title,
			Icon = icon,
			Command = command.Value,
			InputGestureText = inputGestureText ?? "",
		});
	}

	internal static MenuItem addCommandMenuItem(ContextMenu menu, ICommand command, string header, UIElement icon)
	{
		var item = new MenuItem { Header = header, Icon = icon, Command = command };
		menu.Items.Add(item);
		return item;
	}

	/// <summary>The developer's item that copies the declaration's translation key, hashed or as its source.</summary>
	internal MenuItem createDeveloperMenuItem(bool hashed) => af.ae.Container.CreateCopyTranslationKeyMenuItem(this, hashed);

	/// <summary>Copies the hashed translation key of the declaration's node path.</summary>
	public ICommand CopyTranslationIdToClipboardCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(() => Clipboard.SetText(CreatePathKey(true, true)));

	/// <summary>Copies the translation key of the declaration's node path as written, before hashing.</summary>
	public ICommand CopyTranslationKeySourceToClipboardCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(() => Clipboard.SetText(CreatePathKey(false, true)));

	/// <summary>Runs the command on each event when it can run (the event's arguments are not passed on).</summary>
	internal static FSharpFunc<T, Unit> executeOnEvent<T>(FeatureCommand command) =>
		FuncConvert.FromAction<T>(_ =>
		{
			if (command.CanExecute(null))
				command.Execute(null);
		});
}

/// <summary>The links of a declaration that can be navigated to.</summary>
public abstract partial class DeclarationLinkableViewModel
{
	/// <summary>The link to the declaration; None while it has none.</summary>
	public FSharpOption<Link> GetLink() =>
		link is null ? null : FSharpOption<Link>.Some(link.link);

	/// <summary>The link to the source the declaration was applied from (an extension's change); None while it has none.</summary>
	public FSharpOption<Link> GetAppliedSourceLink() =>
		appliedSourceLink is null ? null : FSharpOption<Link>.Some(appliedSourceLink.link);
}
