/*
 * Holds one preview line's text and number, plus flags marking a match or another match.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;

    [Serializable]
    public partial class CodePreviewLine
    {
        internal string text;
        internal int number;
        internal bool isOtherMatch;
        internal bool isMatch;
    }
}
