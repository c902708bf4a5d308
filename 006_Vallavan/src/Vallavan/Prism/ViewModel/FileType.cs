/*
 * Defines seven file kinds stored in a single byte; Other is zero, so an unset FileType value
 * reads as Other.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public enum FileType : byte
    {
        Other = 0,
        Directory = 1,
        Module = 2,
        Package = 3,
        PackageManifest = 4,
        PackageCacheCommit = 5,
        CompilationUnit = 6
    }
}
