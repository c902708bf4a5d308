/*
 * Builds a path view model, a name plus an observable list of segment view models, from a raw path
 * string, a FilePath or a FileName. Each factory constructs the object with a name and an optional
 * kind, splits the path into segments, and appends them to the segments collection. Only
 * OfFileName knows a kind, and it passes that kind down to the segments.
 */
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class FileSystemPathViewModel : ViewModel
{
    internal FSharpOption<FileKind> kind;
    internal ObservableCollection<FileSystemPathSegmentViewModel> segments;

    /// <summary>
    /// Unwraps the F# option into a nullable enum, and None yields null.
    /// </summary>
    public FileKind? Kind => this.kind is FSharpOption<FileKind> kind ? kind.Value : null;

    /// <summary>
    /// For segments [a, b, c] with kind File, the result is a:Directory, b:Directory, c:File. With
    /// no kind, all three get ValueNone, and an empty array gives an empty result.
    /// </summary>
    public static ImmutableArray<FileSystemPathSegmentViewModel> OfSegmentStrings(ImmutableArray<string> segments, FSharpValueOption<FileKind> kind)
    {
        // The last segment gets the given kind; when a kind is known, its parent segments are
        // marked as directories.
        return [.. segments.Select((s, i) => new FileSystemPathSegmentViewModel (s, i == segments.Length - 1 || !kind.IsSome ? kind : FSharpValueOption<FileKind>.NewValueSome(FileKind.Directory)))];
    }

    public static FileSystemPathViewModel OfPathString(string path)
    {
        var obj = new FileSystemPathViewModel(path, FSharpOption<FileKind>.None);
        var segments = OfSegmentStrings([.. PathSyntax.PathSegments(path)], FSharpValueOption<FileKind>.ValueNone);
        // Segments are added one at a time, and ObservableCollection raises a collection-changed
        // notification for each Add.
        foreach (var segment in segments)
        {
            obj.segments.Add(segment);
        }

        return obj;
    }
    public static FileSystemPathViewModel OfFilePath(FilePath path)
    {
        var obj = new FileSystemPathViewModel(path.Name, FSharpOption<FileKind>.None);
        var segments = OfSegmentStrings([.. path.Segments], FSharpValueOption<FileKind>.ValueNone);
        foreach (var segment in segments)
        {
            obj.segments.Add(segment);
        }

        return obj;
    }
    public static FileSystemPathViewModel OfFileName(FileName fileName)
    {
        // A FileName flagged as a directory gets kind Directory and anything else gets File. The
        // same kind goes to the object and to the last segment.
        var kind = fileName.IsDirectory ? FileKind.Directory : FileKind.File;
        var obj = new FileSystemPathViewModel(fileName.Name, FSharpOption<FileKind>.Some (kind));
        var segments = OfSegmentStrings([.. fileName.Path.Segments], FSharpValueOption<FileKind>.NewValueSome(kind));
        foreach (var segment in segments)
        {
            obj.segments.Add(segment);
        }

        return obj;
    }
}
