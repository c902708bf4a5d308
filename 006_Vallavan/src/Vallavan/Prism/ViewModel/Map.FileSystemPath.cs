/*
 * Builds file-system path view models from a plain string, a FilePath or a FileName by splitting
 * each into name segments. Each public builder makes an array of segment names, passes it to
 * CreateSegments, and appends every resulting segment to a new view model's Segments collection.
 * Every name except the last becomes a directory segment, and the optional kind decides the last
 * one. Only FromFileName passes a kind, and it is also the only builder that sets Kind on the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.FileSystem;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.AutoOpenAttribute]
public static class FileSystemPathViewModelMapExtensions
{
    /// <summary>
    /// The lazy iterator is read once into an immutable array, so callers can enumerate the result
    /// repeatedly without re-running it; an empty input gives an empty array.
    /// </summary>
    public static ImmutableArray<FileSystemPathSegmentViewModel> CreateSegments(
        ImmutableArray<string> segments,
        FSharpValueOption<FileKind> kind
    )
    {
        return ImmutableArray.CreateRange(EnumerateSegments(segments, kind));
    }

    private static IEnumerable<FileSystemPathSegmentViewModel> EnumerateSegments(
        ImmutableArray<string> segments,
        FSharpValueOption<FileKind> kind
    )
    {
        for (var index = 0; index < segments.Length; index++)
        {
            var name = segments[index];

            // Intermediate names are always directories: for ["src", "app", "Main.fs"], "src" and
            // "app" become directory segments and only "Main.fs" goes on to the kind check.
            if (index < segments.Length - 1)
            {
                yield return new DirectoryPathSegmentViewModel { Name = name };
                continue;
            }

            // Without a kind, the last name is treated as a file.
            if (!kind.IsValueSome)
            {
                yield return new FilePathSegmentViewModel { Name = name };
                continue;
            }

            // Each known kind produces the matching segment for the last name; any other
            // FileKind value throws instead of being silently mapped.
            switch (kind.Value)
            {
                case FileKind.File:
                    yield return new FilePathSegmentViewModel { Name = name };
                    break;
                case FileKind.Directory:
                    yield return new DirectoryPathSegmentViewModel { Name = name };
                    break;
                default:
                    throw new MatchFailureException(
                        @"C:\workspace\repos\vallavan-prism\PrismForAL\src\Prism.Core\Map.FileSystemPath.fs",
                        20,
                        30
                    );
            }
        }
    }

    /// <summary>
    /// No kind is known from a bare string, so the last segment always comes out as a file segment.
    /// </summary>
    public static FileSystemPathViewModel FromString(string path)
    {
        var result = new FileSystemPathViewModel();
        var segments = (
            ImmutableArray.CreateRange(Vallavan.FileSystem.PathSyntax.PathSegments(path))
        );
        var result0 = CreateSegments(segments, FSharpValueOption<FileKind>.ValueNone);
        foreach (var segment in result0)
        {
            result.Segments.Add(segment);
        }

        return result;
    }

    public static FileSystemPathViewModel FromFilePath(FilePath path, [global::Microsoft.FSharp.Core.OptionalArgumentAttribute] FSharpOption<bool> compact)
    {
        var result = new FileSystemPathViewModel();
        // This is the number of leading segments to drop in compact mode: 3 when the path starts
        // with "packages", otherwise 1.
        var segments0 = (
            path.Segments.Length > 0 && string.Equals(path.Segments[0], "packages")
            ? 3
            : 1
        );
        // When compact is true, the dropped prefix is replaced by "." and Math.Min caps the skip
        // so that Seq.skip never runs past the end. For example, ["packages","a","b","src","x.fs"]
        // becomes [".","src","x.fs"], and ["packages","a"] becomes ["."]. When compact is omitted
        // or false, the path is kept in full.
        var segments = (
            compact != null && compact.Value
            ? ImmutableArray.CreateRange(
                SeqModule.Append(
                    SeqModule.Singleton("."),
                    SeqModule.Skip(Math.Min(segments0, path.Segments.Length), path.Segments)
                )
            )
            : ImmutableArray.CreateRange(path.Segments)
        );
        var result0 = CreateSegments(segments, FSharpValueOption<FileKind>.ValueNone);
        foreach (var segment in result0)
        {
            result.Segments.Add(segment);
        }

        return result;
    }

    public static FileSystemPathViewModel FromFileName(FileName fileName)
    {
        // Union tag 1 maps to Directory and every other tag maps to File.
        var kind = (
            fileName.Tag != 1
            ? FileKind.File
            : FileKind.Directory
        );
        var result = new FileSystemPathViewModel { Kind = kind };
        var segments = ImmutableArray.CreateRange(fileName.Path.Segments);
        // Passing the kind makes the last segment match it, so a directory name ends in a
        // directory segment.
        var result0 = CreateSegments(segments, FSharpValueOption<FileKind>.NewValueSome(kind));
        foreach (var segment in result0)
        {
            result.Segments.Add(segment);
        }

        return result;
    }
}
