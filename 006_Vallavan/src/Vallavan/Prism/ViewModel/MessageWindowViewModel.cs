/*
 * Drives a message window: Create fetches the window from the window service, builds the view
 * model, fills title and message, and makes the view model the window's data context. Its text and
 * flag properties raise a change only when the value really changes, and Ok runs the caller's
 * callback and then closes the window through a weak reference.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Windows
{
    using Vallavan.Prism.ViewModel;
    using Vallavan.Prism.Mvvm.ViewModels.Windows;

using System;
using Microsoft.FSharp.Core;

[System.Serializable]
public sealed partial class MessageWindowViewModel : WindowViewModel
{
    /// <summary>
    /// Weak, so the view model alone does not keep the window alive.
    /// </summary>
    internal System.WeakReference<System.Windows.Window> window;

    internal string message;

    internal string okCaption;

    internal bool showCancel;

    internal FSharpFunc<Unit, Unit> onOkClicked;

    public static Tuple<MessageWindowViewModel, System.Windows.Window> Create(IPrismService context,
                                                                              [OptionalArgument] FSharpOption<string> title,
                                                                              [OptionalArgument] FSharpOption<string> message)
    {
        // An absent title or message becomes the empty string.
        var titleText = title is { } someTitle ? someTitle.Value : "";

        // The window is fetched before the view model is built, because the view model takes the
        // weak reference to it.
        var messageWindow = context.WindowService.GetWindow(WindowKind.MessageWindow);

        var viewModel = new MessageWindowViewModel(context,
                                                   new System.WeakReference<System.Windows.Window>(messageWindow),
                                                   titleText);

        viewModel.Message = message is { } someMessage ? someMessage.Value : "";

        // Done after Message is set, so the window first binds to the filled text.
        messageWindow.DataContext = viewModel;

        return new Tuple<MessageWindowViewModel, System.Windows.Window>(viewModel, messageWindow);
    }

    public string Message
    {
        get => message;
        set
        {
            // string.Equals compares by ordinal value and accepts null on either side, so
            // assigning the same text raises nothing.
            if (string.Equals(value, message))
            {
                return;
            }

            message = value;

            propertyChanged.Trigger(this,
                                    new System.ComponentModel.PropertyChangedEventArgs(
                                        propertyName: nameof(Message)));
        }
    }

    public bool ShowCancel
    {
        get => showCancel;
        set
        {
            if (value == showCancel)
            {
                return;
            }

            showCancel = value;

            propertyChanged.Trigger(this,
                                    new System.ComponentModel.PropertyChangedEventArgs(
                                        propertyName: nameof(ShowCancel)));
        }
    }

    public string OkCaption
    {
        get => okCaption;
        set
        {
            if (string.Equals(value, okCaption))
            {
                return;
            }

            okCaption = value;

            propertyChanged.Trigger(this,
                                    new System.ComponentModel.PropertyChangedEventArgs(
                                        propertyName: nameof(OkCaption)));
        }
    }

    public FSharpFunc<Unit, Unit> OnOkClicked
    {
        get => onOkClicked;
        set => onOkClicked = value;
    }

    public void Ok()
    {
        // The callback runs first; the window closes only after it returns, and not at all if it
        // throws.
        onOkClicked.Invoke(null);

        Vallavan.Basis.MemoryManagement.Dereference(window).Close();
    }

    public System.Windows.Input.ICommand OkCommand
    {
        get
        {
            return FuncCommand.New(FuncConvert.FromAction<object>(_ => Ok()));
        }
    }
}

}
