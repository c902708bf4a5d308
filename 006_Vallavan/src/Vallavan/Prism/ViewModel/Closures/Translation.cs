/*
 * Holds closures for translation language view models: a deferred CultureInfo factory keyed by the
 * language name, and a letter-to-regional-indicator mapping.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.Closures;

static class Translation
{
    [Serializable]
    internal sealed class CultureFactory
        : FSharpFunc<Unit, CultureInfo>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public TranslationLanguageViewModel @this;

        /// <summary>
        /// Resolves at call time, not at construction; GetCultureInfo throws
        /// CultureNotFoundException for an unknown name.
        /// </summary>
        public override CultureInfo Invoke(Unit unitVar) =>
            CultureInfo.GetCultureInfo(@this.language.Name);
    }

    [Serializable]
    internal sealed class ToRegionalIndicator
        : FSharpFunc<char, string>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ToRegionalIndicator()
        {
        }

        /// <summary>
        /// The offset maps 'A'–'Z' onto U+1F1E6–U+1F1FF. For example, 'U' (85) becomes 127482,
        /// which is U+1F1FA and is returned as a surrogate pair.
        /// </summary>
        public override string Invoke(char x) =>
            char.ConvertFromUtf32(x + 127397);

        internal static readonly ToRegionalIndicator Instance = new();
    }
}
