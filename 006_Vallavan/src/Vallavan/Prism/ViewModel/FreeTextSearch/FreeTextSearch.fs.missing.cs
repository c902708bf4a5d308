using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel.FreeTextSearch;

// The members of the free text search's rows that FreeTextSearch.fs.cs reads or overrides and no
// base holds: a row's name, declaration and navigation, and the module and object rows' keys and links.
public abstract partial class FtsDataViewModel
{
    /// <summary>The row's name: the name its link gives, when it has one.</summary>
    public virtual string Name => Link?.Value.Name;

    /// <summary>The declaration the row stands for; none for module, object and line rows.</summary>
    public virtual FSharpOption<DeclarationReference> DeclarationReference => null;

    /// <summary>Goes to the row's link.</summary>
    public virtual ICommand NavigateCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            if (Link != null)
                workspace.Navigator.GoTo(new LinkNavigationOptions(Link.Value, null, null));
        }), null);
}

public sealed partial class ModuleFtsDataViewModel
{
    public override UsageForest.Key Key => key;

    /// <summary>A module row links to nothing (its navigation opens the module).</summary>
    public override FSharpOption<Link> Link => null;

    public override string Name => details.Name;
}

public sealed partial class ObjectFtsDataViewModel
{
    public override UsageForest.Key Key => key;

    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);
}
