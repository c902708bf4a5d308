/*
 * Fetches the message window from the window service, attaches a new message view model holding
 * the title and message text, and returns both so the caller can show the window. An omitted title
 * or message becomes an empty string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.AutoOpenAttribute]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class MessageWindowViewModelMapExtensions
{
    public static global::System.Tuple<global::Vallavan.Prism.Mvvm.ViewModels.Windows.MessageWindowViewModel, global::System.Windows.Window> createWindow(global::Vallavan.Prism.IPrismService context, [Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::System.String> title, [Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::System.String> message)
    {
        string titleText = title != null ? title.Value : "";
        Window window = context.WindowService.GetWindow(PrismWindowKind.Message);
        // The view model holds only a weak reference to the window, so it does not keep a closed
        // window alive.
        MessageWindowViewModel viewModel = new MessageWindowViewModel(PrismSettings.Instance, titleText);
        // OK closes the window through this reference.
        viewModel.window = new WeakReference<Window>(window);
        viewModel.Message = message != null ? message.Value : "";
        // Being owned by the main window keeps this window above it and minimizes it together with
        // the main window.
        window.Owner = context.WindowService.GetWindow(PrismWindowKind.Main);
        window.DataContext = viewModel;
        return new Tuple<MessageWindowViewModel, Window>(viewModel, window);
    }
}
