// The WPF app's own library: the members of a page layout's field that the object view's
// enrichment sets (af.ae.Container.EnrichLayoutField), beside PageLayout.cs because they name the
// page extensions' change verbs (PageChanges.cs).
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Services.WorkspaceQuery;

public sealed partial record LayoutField
{
    /// <summary>
    /// The field as a page's layout marks it (the object view's enrichment): its control name,
    /// caption and source expression, the column of its fast tab, where it comes from, the page
    /// extensions that move it (symbol, verb, anchor) and those moves as labels, and the table
    /// field's class, type, trigger and formula. The id, field name and width are the outline's:
    /// a marked copy takes them over with <c>with</c>.
    /// </summary>
    public LayoutField(string Name, FSharpOption<string> Caption, FSharpOption<string> SourceExpr, FieldVisibility Visibility, int Column,
        FSharpOption<bool> Visible, bool IsFromExtension, FSharpOption<string> ExtensionName, bool ShowMandatory, FSharpOption<int> Source,
        FSharpList<Tuple<int, ChangeVerb, string>> ExtensionMoveSources, FSharpList<Tuple<string, FSharpOption<int>>> ExtensionMoveItems,
        FSharpOption<Vallavan.Syntax.FieldClass> FieldClass, FSharpOption<string> DataType, bool HasValidate, FSharpOption<string> CalcFormula)
        : this(0, Name, Caption, null, FSharpOption<string>.Some(Caption is null ? Name : $"{Name} ({Caption.Value})"), SourceExpr, DataType, FieldClass,
            CalcFormula, HasValidate, ShowMandatory, Visible, Visibility, 0, Source, IsFromExtension, ExtensionName, ExtensionMoveItems)
    {
        this.Column = Column;
        this.ExtensionMoveSources = ExtensionMoveSources;
    }

    /// <summary>The column of its fast tab the field stands in.</summary>
    public int Column { get; init; }

    /// <summary>The page extensions that move the field: the extension's symbol, how it moves it and the anchor's caption or name.</summary>
    public FSharpList<Tuple<int, ChangeVerb, string>> ExtensionMoveSources { get; init; } = FSharpList<Tuple<int, ChangeVerb, string>>.Empty;
}
