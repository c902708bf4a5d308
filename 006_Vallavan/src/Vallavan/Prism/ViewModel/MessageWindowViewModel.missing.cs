using System;
using System.Windows;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows
{
    // The message window's constructors, in the two forms its callers use, and its OK command field.
    public sealed partial class MessageWindowViewModel
    {
        internal System.Windows.Input.ICommand commandOk;

        /// <summary>
        /// The window is held weakly; OK runs the callback (nothing until one is set) and closes it.
        /// </summary>
        public MessageWindowViewModel(IPrismService context, WeakReference<Window> window, string title)
            : this(PrismSettings.Instance, title)
        {
            this.window = window;
        }

        public MessageWindowViewModel(PrismSettings settings, string title)
            : base(settings, title)
        {
            this.okCaption = "OK";
            this.onOkClicked = FuncConvert.FromAction<Unit>(_ => { });
        }
    }
}
