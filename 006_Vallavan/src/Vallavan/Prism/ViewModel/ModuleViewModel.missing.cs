using Microsoft.FSharp.Core;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

public static partial class ModuleViewModelTypeExtensions
{
    /// <summary>An option as text: its value's text, or "" for None.</summary>
    internal static string OptionToString<T>(FSharpOption<T> x) =>
        x == null ? "" : x.Value?.ToString() ?? "";

    internal sealed partial class NotNullPredicate<T>
    {
        public override bool Invoke(T x) => x != null;
    }

    /// <summary>Shows the workspace itself: its solution page.</summary>
    internal sealed partial class WorkspaceSelectAction<T>
    {
        public override Unit Invoke(T _arg1)
        {
            workspace.SelectPage(Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.SolutionView);
            return null;
        }
    }
}

public static partial class NodePathViewModelTypeExtensions
{
    /// <summary>A path can be navigated to only when it has a link.</summary>
    internal sealed partial class LinkPredicate<T>
    {
        public override bool Invoke(T _arg1) => link != null;
    }
}
