using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    // What the free text search's closures (h/ae/FreeTextSearch.cs) read and FreeTextSearchViewModel*.cs
    // leaves out: the view model's self reference and the flag its static trace is published with.
    public sealed partial class FreeTextSearchViewModel
    {
        /// <summary>Static init state: 3 once the trace is set.</summary>
        internal static int jpq;

        /// <summary>The view model itself, for the closures made while it is built.</summary>
        internal FSharpRef<FreeTextSearchViewModel> @this;
    }
}
