using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.Closures;

static partial class Modules
{
    /// <summary>The module definition's link commands: whether the parameter is a link to open.</summary>
    internal static FSharpFunc<T, bool> CanNavigateToUri<T>()
        where T : class =>
        filter<T>();

    /// <summary>Opens the link given as the parameter.</summary>
    internal static FSharpFunc<T, Unit> NavigateToUri<T>(ModuleDefinitionViewModel definition) =>
        moduleAction<T>(definition);

    internal sealed partial class Filter<T>
    {
        /// <summary>A parameter is a link when it reads as an absolute address.</summary>
        public override bool Invoke(T parameter) =>
            parameter?.ToString() is { } text && Uri.TryCreate(text, UriKind.Absolute, out _);
    }

    internal sealed partial class ModuleAction<T>
    {
        /// <summary>Opens the parameter's address with the program the shell gives it.</summary>
        public override Unit Invoke(T parameter)
        {
            if (parameter?.ToString() is { } text && Uri.TryCreate(text, UriKind.Absolute, out var uri))
                Browser.Open(uri.AbsoluteUri);
            return null;
        }
    }
}
