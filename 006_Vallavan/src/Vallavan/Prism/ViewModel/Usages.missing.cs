using System.Text.RegularExpressions;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// The members of the usage rows that Usages.cs reads or overrides and no base holds: a row's name,
// its match against the search pattern, its declaration, how it is used and its navigation.
public abstract partial class UsageDataViewModel
{
    /// <summary>The row's name: the name its link gives, when it has one.</summary>
    public virtual string Name => Link?.Value.Name;

    /// <summary>Whether the row's name matches the search pattern.</summary>
    public virtual bool NodeMatches(Regex regex) => Name != null && regex.IsMatch(Name);

    /// <summary>The declaration the row stands for; none for module, object and line rows.</summary>
    public virtual FSharpOption<DeclarationReference> DeclarationReference => null;

    /// <summary>How the row's declaration is used; none by default.</summary>
    public virtual CodeUsageFlags CodeUsageFlags => CodeUsageFlags.None;

    /// <summary>Goes to the row's link.</summary>
    public virtual ICommand NavigateCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            if (Link != null)
                workspace.Navigator.GoTo(new LinkNavigationOptions(Link.Value, null, null));
        }), null);
}
