namespace Vallavan.Prism.ViewModel;

// The scope option's constructor and the flag its module initializers publish once the list of
// options (all) is set (FindCodeLinesViewModel.cs, h/ae/FreeTextSearch.cs).
public partial class SearchScopeOption
{
    internal static int init;

    public SearchScopeOption(string title, string description, SearchScopeEnum scope)
    {
        this.title = title;
        this.description = description;
        this.scope = scope;
    }
}
