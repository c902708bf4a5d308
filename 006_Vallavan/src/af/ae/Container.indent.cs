using Microsoft.FSharp.Collections;

namespace af.ae
{
    // The indentation helpers that the code lines' text (h.ae.Container IndentOf and StripIndent,
    // CodeLineViewModel.PrettySelectedCodeLinesText) calls.
    internal static partial class Container
    {
        /// <summary>How many spaces the line starts with.</summary>
        internal static int getIndent(string s) =>
            SeqModule.Length(SeqModule.TakeWhile(h.ae.Container.IsSpace.Instance, s));

        /// <summary>The line without up to indent of its leading spaces.</summary>
        internal static string removeIndent(string s, int indent) =>
            s.Substring(System.Math.Min(indent, getIndent(s)));
    }
}
