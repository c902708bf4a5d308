/*
 * Turns a list of recent file paths into display lines for their folders. nameAndFolder applies
 * the common path aliasing and splits the result into a file name and a folder. For each entry,
 * folderLines then collects the folders of the other entries whose file name matches, ignoring
 * case, and passes them to RecentItemContext.parts and label, so files with the same name are told
 * apart by their folders. An entry with no folder gets RecentItemPathParts.Empty and no label.
 */
using Vallavan.Basis;
using System;
using System.IO;
namespace Vallavan.Prism.ViewModel;

public static class RecentItemLocation
{
    public static Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>> nameAndFolder(string path)
    {
        string path2 = path;
        // Uses case-insensitive invariant comparison when the platform comparison's Tag is 1 and
        // case-sensitive invariant comparison otherwise; the choice goes to the aliasing rewrite.
        StringComparison comparison = ((Vallavan.FileSystem.PathComparison.Platform.Tag == 1) ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture);
        // If aliasing fails, the error value is used as the path, so a failed rewrite still yields
        // a name and a folder.
        string text = PathAliasing.rewritePathWithCommonAliasing(path2, comparison) switch
        {
            { IsError: false, ResultValue: var p } => p.AliasedPath, 
            { IsOk: false, ErrorValue: var path3 } => path3, 
        };
        string text2 = Path.GetDirectoryName(text);
        // GetDirectoryName returns null for a root such as C:\ and an empty string for a bare file
        // name; both give None.
        if (text2 == null || text2.Length == 0)
        {
            return null;
        }
        // Example: if aliasing leaves C:\Src\App\x.app unchanged, the result is (x.app,
        // C:\Src\App).
        return Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>(Path.GetFileName(text), text2));
    }

    /// <summary>
    /// Returns one tuple per input path, in the same order. Each entry scans the whole located
    /// list, so the work grows with the square of the list length.
    /// </summary>
    public static Microsoft.FSharp.Collections.FSharpList<Tuple<Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts, Microsoft.FSharp.Core.FSharpOption<string>>> folderLines(Microsoft.FSharp.Collections.FSharpList<string> paths)
    {
        Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>> located = Microsoft.FSharp.Collections.ListModule.Map(NameAndFolderFunc.Instance, paths);
        return Microsoft.FSharp.Collections.ListModule.MapIndexed(new FolderLineFunc(located), located);
    }

    [Serializable]
    internal sealed class NameAndFolderFunc : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>>
    {
        internal static readonly NameAndFolderFunc Instance = new NameAndFolderFunc();

        public override Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>> Invoke(string path)
        {
            return nameAndFolder(path);
        }
    }

    [Serializable]
    internal sealed class FolderLineFunc : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>, Tuple<Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts, Microsoft.FSharp.Core.FSharpOption<string>>>
    {
        public Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>> located;

        internal FolderLineFunc(Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>> located)
        {
            this.located = located;
        }

        public override Tuple<Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts, Microsoft.FSharp.Core.FSharpOption<string>> Invoke(int i, Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>> location)
        {
            if (location == null)
            {
                return new Tuple<Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts, Microsoft.FSharp.Core.FSharpOption<string>>(Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts.Empty, null);
            }
            Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>> value = location;
            string item = value.Value.Item1;
            string item2 = value.Value.Item2;
            // Indexed pairs each location with its position so SameNameFolderFunc can skip this
            // entry. An identical path at another index is still included, and depth later drops
            // it because it is not a rival.
            Microsoft.FSharp.Collections.FSharpList<string> siblings = Microsoft.FSharp.Collections.ListModule.Choose(new SameNameFolderFunc(i, item), Microsoft.FSharp.Collections.ListModule.Indexed(located));
            return new Tuple<Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts, Microsoft.FSharp.Core.FSharpOption<string>>(RecentItemContext.parts(siblings, item2), Microsoft.FSharp.Core.FSharpOption<string>.Some(RecentItemContext.label(siblings, item2)));
        }
    }

    [Serializable]
    internal sealed class SameNameFolderFunc : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>>, Microsoft.FSharp.Core.FSharpOption<string>>
    {
        public int i;

        public string name;

        internal SameNameFolderFunc(int i, string name)
        {
            this.i = i;
            this.name = name;
        }

        /// <summary>
        /// Returns the folder of an entry other than i whose file name equals name, ignoring case.
        /// Entries with no location or a different name give None, which Choose discards.
        /// </summary>
        public override Microsoft.FSharp.Core.FSharpOption<string> Invoke(Tuple<int, Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>>> tupledArg)
        {
            int item = tupledArg.Item1;
            Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>> item2 = tupledArg.Item2;
            if (item2 != null)
            {
                Microsoft.FSharp.Core.FSharpOption<Tuple<string, string>> value = item2;
                string item3 = value.Value.Item1;
                string item4 = value.Value.Item2;
                if (item != i && string.Equals(item3, name, StringComparison.OrdinalIgnoreCase))
                {
                    return Microsoft.FSharp.Core.FSharpOption<string>.Some(item4);
                }
            }
            return null;
        }
    }
}
