namespace Vallavan.Prism.ViewModel.FreeTextSearch;

/// <summary>
/// One line in a per-result code preview window. <see cref="isMatch"/> marks a line with a
/// primary match, <see cref="isOtherMatch"/> a line with another match; both can be false
/// for pure context lines.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed partial class CodePreviewLine
{
    /// <summary>
    /// number is the line number shown beside the text; isMatch and isOtherMatch are independent
    /// flags.
    /// </summary>
    internal bool isMatch;

    internal int number;

    internal bool isOtherMatch;

    internal string text;
}
