/*
 * Builds short display forms for a recent folder that tell it apart from other recent entries.
 * depth finds how many trailing path segments are needed before the folder's tail differs,
 * ignoring case, from every other distinct folder. parts and label use that count to split or
 * shorten the path. sameSuffix and noRivalSharesSuffix do the tail comparisons, and the nested
 * closures carry the captured arrays into the F# sequence functions. Both public functions return
 * the raw folder when segments yields no segments for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vallavan.Prism.Mvvm.ViewModels.Recent;
namespace Vallavan.Prism.ViewModel;

public static partial class RecentItemContext
{
    internal static char[] separators => Startup.RecentItem.separators;

    /// <summary>
    /// Compares the i-th segment from the end of a and b for i = 1..k, ignoring case, and returns
    /// false when b has fewer than k segments. Callers keep k within a.Length. Example: a = [C,
    /// Src, App], b = [D, Work, app]; k = 1 gives true, and k = 2 gives false because Src differs
    /// from Work.
    /// </summary>
    internal static bool sameSuffix(int k, string[] a, string[] b)
    {
        if (b.Length >= k)
        {
            return Microsoft.FSharp.Collections.SeqModule.ForAll(new SuffixSegmentMatchFunc(a, b), Microsoft.FSharp.Core.Operators.CreateSequence(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(1, 1, k)));
        }
        return false;
    }

    /// <summary>
    /// Returns None when there are no other folders or all of them equal segs. Otherwise it returns
    /// Some of the smallest k in 1..segs.Length whose k-segment tail no rival shares. If a longer
    /// rival ends in all of segs, it returns segs.Length. Example: segs [C, Src, App] with rival
    /// [D, Work, App] gives Some 2.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpOption<int> depth(IEnumerable<string> others, string[] segs)
    {
        int num = segs.Length;
        // Rivals leave out entries equal to segs, so duplicates of this folder do not force a
        // deeper split.
        string[][] array = Microsoft.FSharp.Collections.SeqModule.ToArray(Microsoft.FSharp.Collections.SeqModule.Filter(new OtherFolderFunc(segs, num), Microsoft.FSharp.Collections.SeqModule.Map<string, string[]>(SegmentsFunc.Instance, others)));
        if (array.Length == 0)
        {
            return null;
        }
        Microsoft.FSharp.Core.FSharpOption<int> found = Microsoft.FSharp.Collections.SeqModule.TryFind(new UniqueAtDepthFunc(segs, array), Microsoft.FSharp.Core.Operators.CreateSequence(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(1, 1, num)));
        return Microsoft.FSharp.Core.FSharpOption<int>.Some(found == null ? num : found.Value);
    }

    /// <summary>
    /// RecentItemPathParts gets three values: the segments before the distinguishing one with a
    /// trailing backslash, the distinguishing segment, and the segments after it wrapped in
    /// backslashes (a lone backslash if none follow). Example with [C, Src, App]: depth 2 gives
    /// "C\", "Src", "\App\", and depth 1 gives "C\Src\", "App", "\".
    /// </summary>
    public static RecentItemPathParts parts(IEnumerable<string> others, string folder)
    {
        string[] array = segments(folder);
        int num = array.Length;
        if (num == 0)
        {
            return new RecentItemPathParts(folder, "", "");
        }
        Microsoft.FSharp.Core.FSharpOption<int> depth = RecentItemContext.depth(others, array);
        int num2;
        if (!(depth == null))
        {
            num2 = depth.Value;
        }
        else
        {
            // With no rivals, only the last segment is singled out.
            num2 = 1;
        }
        int num3 = num2;
        string text = ((num - num3 > 0) ? (string.Join("\\", array, 0, num - num3) + "\\") : "");
        string item = array[num - num3];
        string item2 = text;
        string parent = item2;
        string name = item;
        string text2;
        if (num3 > 1)
        {
            string item3 = name;
            string item4 = parent;
            text2 = item4;
            name = item3;
            parent = "\\" + string.Join("\\", array, num - num3 + 1, num3 - 1) + "\\";
        }
        else
        {
            string item5 = name;
            string item6 = parent;
            text2 = item6;
            name = item5;
            parent = "\\";
        }
        return new RecentItemPathParts(text2, name, parent);
    }

    /// <summary>
    /// Replaces omitted segments with … and always ends in a backslash. Example with [C, Src, App]:
    /// no rivals gives …\Src\App\, depth 1 gives …\App\, depth 2 gives …\Src\App\, and depth 3
    /// gives C\…\App\.
    /// </summary>
    public static string label(IEnumerable<string> others, string folder)
    {
        string[] array = segments(folder);
        int num = array.Length;
        if (num == 0)
        {
            return folder;
        }
        Microsoft.FSharp.Core.FSharpOption<int> fSharpOption = RecentItemContext.depth(others, array);
        if (fSharpOption == null)
        {
            // With no rivals, a folder of up to two segments is shown in full, so [C, Src] gives
            // C\Src\.
            if (num <= 2)
            {
                return string.Concat(string.Join("\\", array) + "\\");
            }
            return "…" + "\\" + array[num - 2] + "\\" + array[num - 1] + "\\";
        }
        Microsoft.FSharp.Core.FSharpOption<int> obj = fSharpOption;
        int value = obj.Value;
        string item = ((num - value > 0) ? ("…" + "\\") : "");
        string text = value switch
        {
            1 => "", 
            2 => string.Concat(array[num - 1] + "\\"), 
            _ => "…\\" + array[num - 1] + "\\", 
        };
        return item + array[num - value] + "\\" + text;
    }

    /// <summary>
    /// Scans rivals from index i up to len and returns false at the first one that shares the last
    /// k segments with segs. It returns true if none does, which includes the case where i &gt;=
    /// len at the start.
    /// </summary>
    internal static bool noRivalSharesSuffix(string[] segs, string[][] rivals, int k, int len, int i)
    {
        while (true)
        {
            if (i >= len)
            {
                return true;
            }
            string[] b = rivals[i];
            if (sameSuffix(k, segs, b))
            {
                break;
            }
            int num = k;
            int i2 = len;
            i++;
            len = i2;
            k = num;
            rivals = rivals;
            segs = segs;
        }
        return false;
    }

    [Serializable]
    internal sealed class SuffixSegmentMatchFunc : Microsoft.FSharp.Core.FSharpFunc<int, bool>
    {
        public string[] a;

        public string[] b;

        internal SuffixSegmentMatchFunc(string[] a, string[] b)
        {
            this.a = a;
            this.b = b;
        }

        public override bool Invoke(int i)
        {
            return string.Equals(a[a.Length - i], b[b.Length - i], StringComparison.OrdinalIgnoreCase);
        }
    }

    [Serializable]
    internal sealed class SegmentsFunc : Microsoft.FSharp.Core.FSharpFunc<string, string[]>
    {
        internal static readonly SegmentsFunc Instance = new SegmentsFunc();

        public override string[] Invoke(string folder)
        {
            return segments(folder);
        }
    }

    [Serializable]
    internal sealed class OtherFolderFunc : Microsoft.FSharp.Core.FSharpFunc<string[], bool>
    {
        public string[] segs;

        public int n;

        internal OtherFolderFunc(string[] segs, int n)
        {
            this.segs = segs;
            this.n = n;
        }

        public override bool Invoke(string[] o)
        {
            // A different segment count can never be the same folder, so such an entry always
            // counts as a rival. An equal-length entry counts only if some segment differs,
            // ignoring case.
            if (o.Length != n)
            {
                return true;
            }
            return !sameSuffix(n, segs, o);
        }
    }

    [Serializable]
    internal sealed class UniqueAtDepthFunc : Microsoft.FSharp.Core.FSharpFunc<int, bool>
    {
        public string[] segs;

        public string[][] rivals;

        internal UniqueAtDepthFunc(string[] segs, string[][] rivals)
        {
            this.segs = segs;
            this.rivals = rivals;
        }

        public override bool Invoke(int k)
        {
            // depth always passes an array built by ToArray, so this guard, which names the
            // parameter array, does not trigger from there.
            if ((object)rivals == null)
            {
                throw new ArgumentNullException("array");
            }
            int num = rivals.Length;
            string[] array = segs;
            string[][] array2 = rivals;
            int k2 = k;
            int num2 = num;
            return noRivalSharesSuffix(segs, rivals, k, num, 0);
        }
    }
}
