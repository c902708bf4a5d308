using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism;

// The object page of the workspace service: once a link has made an object the current one, its
// page is built from the language model's object and shown (the Build and Present stages).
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
}
