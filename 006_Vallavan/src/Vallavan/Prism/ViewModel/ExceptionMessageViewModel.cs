/*
 * Shows the stored message for an exception, or the exception's own Message when the stored text
 * is null, empty or whitespace.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Windows;
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class ExceptionMessageViewModel : WindowViewModel
    {
        internal string message;
        internal Exception ex;
        internal bool isDetailsExpanded;

        public string ExceptionMessage => string.IsNullOrWhiteSpace(this.message) ? this.ex.Message : this.message;
    }
}
