using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;

namespace Vallavan.Prism;

// The object page of the workspace service: once a link has made an object the current one, its
// page is built from the language model's object and shown (the Build and Present stages), and the
// page goes to the place the link names.
public sealed partial class WorkspaceService
{
    /// <summary>Shows the current object's page, or none when no object is current. The page
    /// registers its places in the emptied navigation registry as it is built.</summary>
    internal void presentCurrentObject()
    {
        FSharpOption<int> symbol = currentObject.symbol;
        UIThread.Safe(FuncConvert.FromFunc<Unit, Unit>(_ =>
        {
            localNavRegistry.Clear();
            viewModel.CurrentObject = symbol is null ? null : ViewModelProjection.project(viewModel, symbol.Value);
            return null;
        }), null);
    }

    /// <summary>
    /// Goes to the place in the current object a link names: a link to the source view shows the
    /// source at its position (as Show in source does); any other selects the page's line for it.
    /// A link to the whole object, or to a place the page has no line for, stays at the top.
    /// </summary>
    internal async Task<Unit> goToPlace(Link link)
    {
        if (link.LinkView.IsSource)
        {
            if (link.Key is { } position)
                await FSharpAsync.StartAsTask(this.GoToPositionInSourceViewAsync(position.Value, null, null), null, null);
            return null;
        }
        UIThread.Safe(FuncConvert.FromFunc<Unit, Unit>(_ =>
        {
            if (placeOf(link) is { } line)
            {
                // Cleared first, so going to the line already selected goes to it again.
                viewModel.CurrentObjectSelectedLine = null;
                viewModel.CurrentObjectSelectedLine = line;
            }
            return null;
        }), null);
        return null;
    }

    /// <summary>
    /// The current page's line for a link: for a code line link, the code line of the link's object
    /// whose span holds its offset in that object's text, else (a key's fields, a page field's source
    /// expression, a property) the deepest row of that object whose declaration, read in that object's
    /// text (not an inherited interface's procedure), holds the offset's line; else the node
    /// registered for the link's navigation key.
    /// </summary>
    internal ITreeNode placeOf(Link link)
    {
        if (link.Localize is Link.CodeLineLink codeLine)
        {
            if (link.TryObjectSymbol(symbols) is not { IsSome: true } inObject || viewModel.CurrentObject is not { } page)
                return null;
            var rows = page.DescendantsDepthFirst.OfType<ObjectElementViewModel>().Where(row => row.context?.DefinedInObject == inObject.Item).ToList();
            return (ITreeNode)rows.OfType<CodeLineViewModel>().FirstOrDefault(line => line.Position.StartIndex <= codeLine.Item && codeLine.Item <= line.Position.StopIndex)
                ?? ViewModelProjection.deepestHolding(rows.Select(row => (row, row.context.NodePath)), codeLine.Item);
        }
        return link.NavigationKey(symbols) is { IsSome: true } key && localNavRegistry.TryNavigationTarget(key.Item) is { } target
            ? target.Value.Node
            : null;
    }
}
