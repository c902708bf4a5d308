using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>A page's layout section: its control areas.</summary>
    [Serializable]
    public sealed record PageLayout(PageControlArea Item1, ImmutableArray<Position> Item2);
    /// <summary>A page's actions section: its action areas.</summary>
    [Serializable]
    public sealed record PageActions(PageActionArea Item1, ImmutableArray<Position> Item2);
    /// <summary>A page extension's layout section: its changes to the controls.</summary>
    [Serializable]
    public sealed record PageExtensionLayout(ControlChange Item1, ImmutableArray<Position> Item2);
    /// <summary>A page extension's actions section: its changes to the actions.</summary>
    [Serializable]
    public sealed record PageExtensionActions(ActionChange Item1, ImmutableArray<Position> Item2);
    /// <summary>A page extension's views section.</summary>
    [Serializable]
    public sealed record PageExtensionViews(ViewChange Item1, ImmutableArray<Position> Item2);
    /// <summary>A page extension's analysis views section.</summary>
    [Serializable]
    public sealed record PageExtensionAnalysisViews(AnalysisViewChange Item1, ImmutableArray<Position> Item2);
    /// <summary>A page's views: name, properties, its own layout changes and positions.</summary>
    [Serializable]
    public sealed record PageViews(FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>> Item1, ImmutableArray<Position> Item2);
    /// <summary>One analysis view of a page.</summary>
    [Serializable]
    public sealed record AnalysisView(Identifier Identifier, Property Properties, ImmutableArray<Position> Positions);
    [Serializable]
    public sealed record AnalysisViews(FSharpList<AnalysisView> Item1, ImmutableArray<Position> Item2);
    /// <summary>A field group a table extension changes.</summary>
    [Serializable]
    public sealed record FieldGroupModification(Identifier Identifier, FSharpList<Identifier> Fields, Property Properties, ImmutableArray<Position> Positions);
}
