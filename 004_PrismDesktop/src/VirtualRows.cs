using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>
/// A vertical list that only describes the rows something can see, each a
/// <see cref="VirtualRow"/>. A row that is scrolled clear of the list is simply not
/// rendered, so what it shows goes too, and coming back builds it again.
/// </summary>
public class VirtualRows : PanelComponent
{
    public VirtualRows() => ElementName = "virtualrows";

    /// <summary>One row's height in UI pixels.</summary>
    [Parameter] public float ItemHeight { get; set; } = 32;

    /// <summary>How many rows there are, whether or not any of them is built.</summary>
    [Parameter] public int Count { get; set; }

    /// <summary>Class of the list element.</summary>
    [Parameter] public string? ListClass { get; set; }

    /// <summary>What each row looks like. The index is the whole input.</summary>
    [Parameter] public RenderFragment<int>? Row { get; set; }

    int _first, _last;

    protected override void OnEvent(PanelEvent e)
    {
        base.OnEvent(e);
        // The host reports which rows are in view.
        if (e is RangePanelEvent range && (range.First != _first || range.Last != _last))
        {
            _first = range.First;
            _last = range.Last;
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The host lays the list out from its count and row height.
        builder.OpenElement(0, "virtuallist");
        builder.AddAttribute(1, "class", ListClass);
        builder.AddAttribute(2, "count", Count);
        builder.AddAttribute(3, "itemheight", ItemHeight);

        // Between _first and _last only, and keyed by index, so the states behind rows
        // that stay on screen between two frames are the same components both times.
        for (var i = Math.Max(_first, 0); i <= Math.Min(_last, Count - 1); i++)
        {
            builder.OpenComponent<VirtualRow>(4);
            // Keying by index means a row index that leaves and comes back gets a new component,
            // with its earlier state gone.
            builder.SetKey(i);
            builder.AddComponentParameter(5, "Index", i);
            // With no Row template each row is built with no content.
            builder.AddComponentParameter(6, "ChildContent", Row?.Invoke(i));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}

/// <summary>
/// One row of a <see cref="VirtualRows"/>, carrying its index in the list.
/// </summary>
public class VirtualRow : PanelComponent
{
    public VirtualRow() => ElementName = "virtualrow";

    [Parameter] public int Index { get; set; }

    /// <summary>
    /// Copies the index to the panel on every parameter set, so the host knows which slot the row
    /// fills.
    /// </summary>
    protected override void OnParametersSet() => VirtualIndex = Index;
}
