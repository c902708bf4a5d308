using System;
using System.Collections.Generic;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// How the graph's type and property names read as words: a compound name written as one word
/// (PendingMove, TestRunner) maps to its words (Pending Move, Test Runner).
/// </summary>
public static class GraphTypeNameRenderer
{
    /// <summary>
    /// The compound names of the object properties shown as pills (codeunit subtypes, obsolete states
    /// and page types), each with its words.
    /// </summary>
    public static IEnumerable<Tuple<string, string>> CompoundTerms { get; } = new[]
    {
        Tuple.Create("TestRunner", "Test Runner"),
        Tuple.Create("PendingMove", "Pending Move"),
        Tuple.Create("ListPart", "List Part"),
        Tuple.Create("CardPart", "Card Part"),
        Tuple.Create("ListPlus", "List Plus"),
        Tuple.Create("RoleCenter", "Role Center"),
        Tuple.Create("NavigatePage", "Navigate Page"),
        Tuple.Create("StandardDialog", "Standard Dialog"),
        Tuple.Create("ConfirmationDialog", "Confirmation Dialog"),
        Tuple.Create("HeadlinePart", "Headline Part"),
        Tuple.Create("PromptDialog", "Prompt Dialog"),
        Tuple.Create("ReportPreview", "Report Preview"),
        Tuple.Create("ReportProcessingOnly", "Report Processing Only"),
        Tuple.Create("UserControlHost", "User Control Host"),
    };
}
