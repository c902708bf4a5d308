/*
 * Computes the directory of a symbol's compilation unit file as path segments relative to its
 * module's root directory. moduleRoot finds a module's file and returns the segments of that
 * file's parent directory. segments accepts only static compilation units and passes them to
 * relativeSegments, which gets the root through a supplied function; moduleRoot fits that
 * function's shape. Absent results are returned as null, which F# reads as None.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Linq;
using Vallavan.FileSystem;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

[RequireQualifiedAccess]
public static class ObjectSourceFolder
{
    /// Module = the module file's parent directory segments.
    public static FSharpOption<string[]> moduleRoot(WorkspaceSymbolIndex symbols, Guid moduleId) =>
        (symbols.TryGetModuleFile(moduleId) switch {
            var option when FSharpOption<ModuleFile>.get_IsSome(option) => option.Value.Filestamp.Path.TryParent,
            _ => null
        }) switch {
            var option when FSharpOption<FilePath>.get_IsSome(option) => FSharpOption<string[]>.Some(option.Value.Segments),
            _ => null
        };

    /// Directory segments of a symbol's compilation unit file, relative to its module root.
    ///
    /// The module-root prefix is stripped when the file's directory sits below
    /// the module root; otherwise the full directory path is published.
    /// Only static compilation units yield segments.
    public static FSharpOption<IReadOnlyList<string>> segments(FSharpFunc<Guid, FSharpOption<string[]>> root, WorkspaceSymbolIndex symbols, int symbol)
    {
        // A missing file and a non-static unit both give None.
        return symbols.TryGetCompilationUnitFile(symbol) switch
        {
            { Value.Type.IsStatic: true } unit => relativeSegments(root, unit.Value),
            _ => null
        };
    }

    internal static FSharpOption<IReadOnlyList<string>> relativeSegments(FSharpFunc<Guid, FSharpOption<string[]>> root, Vallavan.Workspace.CompilationUnitFile @file)
    {
        // These are the file's own parent directory segments; a file with no parent gives an empty
        // array.
        string[] moduleRootSegments = @file.Filestamp.Path.TryParent switch {
                                          var option when FSharpOption<FilePath>.get_IsSome(option) => option.Value.Segments,
                                          _ => Array.Empty<string>()
                                          };
        // Segment matching follows the platform's path case rules, so "Src" matches "src" only
        // where paths ignore case.
        var comparison = Vallavan.FileSystem.PathComparison.Platform switch {
                             {Tag: PathComparison.Tags.IgnoreCase} => StringComparison.CurrentCultureIgnoreCase,
                             _ => StringComparison.CurrentCulture
                             };
        // Example: root ["src","Lib"] and directory ["src","Lib","Sub"] give a view from index 2,
        // ["Sub"]; an equal path gives an empty list; a missing, longer or different root gives
        // the full directory.
        return root.Invoke(@file.ModuleId) switch
        {
            var option when FSharpOption<string[]>.get_IsSome(option) && option.Value.Length <= moduleRootSegments.Length &&
                            Microsoft.FSharp.Collections.SeqModule.ForAll2(FuncConvert.FromFunc<string, string, bool>((a, b) => String.Equals(a, b, comparison)), option.Value as IEnumerable<string>,
                                moduleRootSegments.Take(option.Value.Length)) => FSharpOption<IReadOnlyList<string>>.Some(new ArraySegment<string>(moduleRootSegments,
                                                                                     option.Value.Length, moduleRootSegments.Length - option.Value.Length)),
            _ => FSharpOption<IReadOnlyList<string>>.Some(moduleRootSegments)
        };
    }
}
