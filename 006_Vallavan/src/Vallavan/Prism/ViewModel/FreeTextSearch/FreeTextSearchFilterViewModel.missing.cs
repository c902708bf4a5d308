namespace Vallavan.Prism.ViewModel.FreeTextSearch;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using DomainSearchScope = Vallavan.Prism.ViewModel.SearchScopeEnum;

// What the free text search view model and the filter's selected scope option call and
// FreeTextSearchFilterViewModel.cs leaves out.
public sealed partial class FreeTextSearchFilterViewModel
{
    /// <summary>An empty search over all objects, case-insensitive, with unpinned results shown.</summary>
    public FreeTextSearchFilterViewModel()
    {
        this.filterChanged = new FSharpEvent<FreeTextSearchFilterChanged>();
        this.searchExpression = "";
        this.isCaseSensitive = false;
        this.searchScope = DomainSearchScope.AllObjects;
        this.includeUnpinned = true;
    }
}

/// <summary>Which of the scope options the filter's scope is.</summary>
public static class ScopeOptionSelection
{
    /// <summary>The option with the filter's scope; null when none of the options has it.</summary>
    public static SearchScopeOption SelectedFor(FreeTextSearchFilterViewModel filter, FSharpList<SearchScopeOption> options)
    {
        foreach (var option in options ?? FSharpList<SearchScopeOption>.Empty)
        {
            if (option.scope == filter.searchScope)
            {
                return option;
            }
        }
        return null;
    }
}
