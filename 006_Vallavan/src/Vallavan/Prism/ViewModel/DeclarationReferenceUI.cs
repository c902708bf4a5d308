/*
 * Binds a declaration reference to a WPF text run: the async view model becomes the run's tooltip,
 * and when navigation is allowed the run gets a hand cursor and runs the navigation action on left
 * mouse button release. The click subscription is handed to the workspace, which owns its
 * lifetime.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Semantics;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using System.Windows.Documents;
using System.Windows.Input;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class DeclarationReferenceUI
{
	internal IMemorySafeWorkspaceService workspace;

	internal DeclarationReference declRef;

	internal AsyncValueViewModel ui;

	public AsyncValueViewModel UI => ui;

	/// <summary>
	/// Navigation is offered only when the reference is resolvable and navigate is not Some(false);
	/// an omitted navigate counts as allowed. Example: navigate = None returns ValueSome, navigate
	/// = Some(false) returns ValueNone.
	/// </summary>
	public FSharpValueOption<FSharpFunc<Unit, Unit>> Navigation([OptionalArgument] FSharpOption<Link> sourceLink, [OptionalArgument] FSharpOption<bool> navigate)
	{
		if (declRef.IsResolvable)
		{
			FSharpOption<bool> fSharpOption = FSharpOption<bool>.Some(false);
			if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(navigate, fSharpOption))
			{
				return FSharpValueOption<FSharpFunc<Unit, Unit>>.NewValueSome(FuncConvert.FromAction(() => NavigateToDeclaration(sourceLink)));
			}
		}
		return FSharpValueOption<FSharpFunc<Unit, Unit>>.ValueNone;
	}

	public void Adorn(Run run, [OptionalArgument] FSharpOption<Link> sourceLink, [OptionalArgument] FSharpOption<bool> navigate)
	{
		DeclarationReferenceUI declarationReferenceUI = this;
		run.ToolTip = ui;
		FSharpValueOption<FSharpFunc<Unit, Unit>> fSharpValueOption = declarationReferenceUI.Navigation(sourceLink, navigate);
		// A nonzero tag means ValueSome, so runs that cannot navigate keep only the tooltip.
		if (fSharpValueOption.Tag != 0)
		{
			FSharpFunc<Unit, Unit> item = fSharpValueOption.Item;
			run.Cursor = Cursors.Hand;
			// Disposing the subscription removes the MouseLeftButtonUp handler, so the workspace
			// decides how long the click stays wired.
			workspace.ManageCurrentObjectResource(System.ObservableExtensions.Subscribe<MouseButtonEventArgs>(RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs>(FuncConvert.FromAction<MouseButtonEventHandler>(handler => run.MouseLeftButtonUp += handler), FuncConvert.FromAction<MouseButtonEventHandler>(handler => run.MouseLeftButtonUp -= handler), FuncConvert.FromFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>(callback => (sender, args) => callback.Invoke(sender).Invoke(args))), args => item.Invoke(null)));
		}
	}
}
