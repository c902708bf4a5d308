/*
 * Builds a message window and its view model together. It fetches the window from the window
 * service, fills in the title and message, makes the main window its owner and sets the view model
 * as its data context.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Reactive.Linq;
using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

[AutoOpen]
public static class MessageWindowViewModelTypeExtensions
{
	public static Tuple<MessageWindowViewModel, Window> CreateMessageWindow(
		IPrismService context,
		[Microsoft.FSharp.Core.OptionalArgument] FSharpOption<string> title,
		[Microsoft.FSharp.Core.OptionalArgument] FSharpOption<string> message)
	{
		var msgWindow = context.WindowService.GetWindow(WindowKind.MessageWindow);
		var msgWindowVM = new MessageWindowViewModel(
			PrismSettings.Instance,
			title is null ? "" : title.Value);
		msgWindowVM.Message = (message is null ? "" : message.Value);
		msgWindow.Owner = context.WindowService.GetWindow(WindowKind.MainWindow);
		msgWindow.DataContext = msgWindowVM;
		return new Tuple<MessageWindowViewModel, Window>(msgWindowVM, msgWindow);
	}
}
