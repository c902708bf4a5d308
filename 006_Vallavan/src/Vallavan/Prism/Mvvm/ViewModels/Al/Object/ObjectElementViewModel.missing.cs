using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>The members of an object element that its subclasses override or call and the other piece leaves out.</summary>
public abstract partial class ObjectElementViewModel
{
	/// <summary>Where the element starts in the object's source; None when it has no place there.</summary>
	public virtual FSharpOption<Position> TryPosition => null;

	/// <summary>Where the element's source ends (exclusive); ValueNone when that is not known.</summary>
	public virtual FSharpValueOption<int> TryStopIndex => FSharpValueOption<int>.ValueNone;

	/// <summary>
	/// The search command for this element's label and search kind. The label and kind a view model
	/// asks for must be one the search matrix offers a feature for.
	/// </summary>
	public FeatureCommand DefaultSearchCommand(
		NodeLabel nodeLabel,
		SearchKind searchKind,
		FSharpOption<DeclarationReference> declarationRef,
		[OptionalArgument] FSharpOption<int> targetObjectRef,
		[OptionalArgument] FSharpOption<FSharpFunc<object, CommandArgumentStatus>> condition)
	{
		FSharpOption<FeatureCommand> command = TryDefaultSearchCommand(nodeLabel, searchKind, declarationRef, targetObjectRef, condition);
		if (command is null)
		{
			throw new InvalidOperationException($"The search matrix has no feature for {nodeLabel} and {searchKind}.");
		}
		return command.Value;
	}

	internal LazyViewModel visualNodePath;

	/// <summary>
	/// The element's node path as the path bar shows it, built the first time it is read (which
	/// also counts the path as shown).
	/// </summary>
	public virtual LazyViewModel VisualNodePath => visualNodePath ??= new LazyViewModel(() =>
	{
		OnVisualNodePathShown();
		return NodePathTranslation.toViewModel(MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context, context.nodePath, false);
	});

	/// <summary>Drops the built path (a search has run on the element), so the next read builds it anew.</summary>
	public void RefreshVisualNodePath(object args)
	{
		visualNodePath = null;
		RaisePropertyChanged(nameof(VisualNodePath));
	}
}
