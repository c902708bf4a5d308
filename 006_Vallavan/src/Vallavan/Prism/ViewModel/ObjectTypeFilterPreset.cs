/*
 * Names three filter presets backed by int values; RequireQualifiedAccess makes F# callers write
 * the type name before each case.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    [RequireQualifiedAccess]
    public enum ObjectTypeFilterPreset : int
    {
        BaseObjects = 0,
        ExtensionObjects = 1,
        Customizations = 2
    }
}
