using System;

namespace Vallavan.Prism.ViewModel;

/// <summary>What a page extension does to the page's views (adds, modifies or moves them).</summary>
[Serializable]
public abstract partial class ViewChangeViewModel : DeclarationLinkableViewModel
{
}

/// <summary>What a page extension does to the page's analysis views (adds, modifies or moves them).</summary>
[Serializable]
public abstract partial class AnalysisViewChangeViewModel : DeclarationLinkableViewModel
{
}

/// <summary>What a report extension does to the report's data set (adds columns or data items, modifies an item).</summary>
[Serializable]
public abstract partial class ReportDataItemChangeViewModel : DeclarationLinkableViewModel
{
}
