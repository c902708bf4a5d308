using System;
using Microsoft.FSharp.Core;

// The theme a window takes (its own source file, as ThemeModeKindExtensions' match path names it).
namespace Vallavan.Prism
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum ThemeModeKind
    {
        /// <summary>
        /// System is 0, the default for an unset ThemeModeKind, so a zero-initialised field reads
        /// as System.
        /// </summary>
        System,
        Light,
        Dark,
    }
}
