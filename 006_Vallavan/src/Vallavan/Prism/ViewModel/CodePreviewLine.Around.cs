namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.FSharp.Collections;

    public partial class CodePreviewLine
    {
        /// <summary>
        /// The preview of a match: the line holding the character position pos with contextLines
        /// lines before and after it, numbered from 1, their common indentation taken off. The
        /// match's line is the match; the lines holding the other positions (other matches in the
        /// same object) are marked as other matches.
        /// </summary>
        public static FSharpList<CodePreviewLine> Around(string source, int pos, IEnumerable<int> others, int contextLines)
        {
            source ??= "";
            var lines = source.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            var matchLine = FindCodeLines.lineIndexAt(source, pos);
            var lineOf = new FindCodeLines.LineIndexOf(source);
            var otherLines = new HashSet<int>((others ?? Enumerable.Empty<int>()).Select(p => lineOf.Invoke(p)));
            otherLines.Remove(matchLine);

            var first = Math.Max(0, matchLine - Math.Max(0, contextLines));
            var last = Math.Min(lines.Length - 1, matchLine + Math.Max(0, contextLines));

            // The smallest indentation of the shown lines that hold text (blank lines do not count).
            var indent = int.MaxValue;
            for (var i = first; i <= last; i++)
                if (!string.IsNullOrWhiteSpace(lines[i]))
                    indent = FindCodeLines.Smaller.Instance.Invoke(indent, lines[i].Length - lines[i].TrimStart().Length);

            var result = new List<CodePreviewLine>();
            for (var i = first; i <= last; i++)
                result.Add(new CodePreviewLine
                {
                    text = FindCodeLines.stripIndent(indent, lines[i]),
                    number = i + 1,
                    isMatch = i == matchLine,
                    isOtherMatch = otherLines.Contains(i),
                });
            return ListModule.OfSeq(result);
        }
    }
}
