/*
 * Holds a static lock object and a settable optional string, reachable only as qualified
 * FileDialogAnswer members.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    [RequireQualifiedAccess]
    public static class FileDialogAnswer
    {
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static object gate { get; } = new object();

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpOption<string> next { get; set; }
    }
}
