/*
 * Sets up a message window view model: its OK command runs the onOkClicked callback and then
 * closes the window it holds by reference. _onOkClicked installs a default callback that does
 * nothing.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using System.Windows;

using static Vallavan.Basis.MemoryManagement;

namespace h.ab
{
    static class MessageWindow
    {
        public static void _(this MessageWindowViewModel @this)
        {
            @this.commandOk = new RelayCommand(FuncConvert.FromAction<object>(_ =>
            {
                // Passing null stands for F# unit, which is represented as null in .NET.
                @this.onOkClicked.Invoke(null);
                deref<Window>(@this.window).Close();
            }));
        }

        public static void _onOkClicked(this MessageWindowViewModel @this)
        {
            @this.onOkClicked = FuncConvert.FromAction<Unit>(_ => { });
        }
    }
}
