/*
 * Turns path segments into breadcrumb view models: segments before the last become directories,
 * and the last is a directory only when kind is Some Directory, otherwise a file, so [a, b, c]
 * with no kind yields directory a, directory b, file c.
 */
using System.Collections.Immutable;

namespace Vallavan.Prism.Vm;

static class FileSystemPath
{
    public static IEnumerable<ViewModel.FileSystemPathSegmentViewModel> breadcrumbToEnumerable(ImmutableArray<string> segments, Microsoft.FSharp.Core.FSharpValueOption<ViewModel.FileKind> kind)
    {
        // Inclusive F# range from 0 to Length - 1 stepping by 1; an empty array gives 0..-1, which
        // yields nothing.
        foreach (var ii in Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(
            0,
            1,
            segments.Length - 1))
        {
            var segment = segments[ii];
            if (ii < segments.Length - 1) yield return new ViewModel.DirectoryPathSegmentViewModel(segment, null);
            else if (kind.IsSome && kind.Value == ViewModel.FileKind.Directory)
            {
                yield return new ViewModel.DirectoryPathSegmentViewModel(segment, null);
            }
            else
            {
                yield return new ViewModel.FilePathSegmentViewModel(segment);
            }
        }
    }
}
