/*
 * Turns a page kind into a freshly built navigation menu item view model carrying its title,
 * automation id, description, icon glyphs with their font families and the caller's selection
 * flag. The lowercase create does the mapping through one switch, and every branch passes the same
 * shared page-type resolver into the item's constructor and fills the rest by object initializer.
 * The private adapter exposes create through the navigation-item provider interface, and the
 * Provider property hands out that single shared adapter instance. The uppercase Create does not
 * use the switch at all: it forwards to the same-named class in the view-model pages namespace,
 * which takes an optional selection and data context.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
  /// <summary>
  /// Builds the page menu.
  /// </summary>
  [RequireQualifiedAccess]
  [CompilationMapping (SourceConstructFlags.Module, 0)]
  public static class PageNavigationItems
  {
    /// <summary>
    /// Page-type resolver handed to each page item; every page kind resolves to <c>object</c>.
    /// </summary>
    internal static Vallavan.Prism.Mvvm.ViewModels.Pages.ResolvePageType resolvePageType { get; } =
      new Vallavan.Prism.Mvvm.ViewModels.Pages.ResolvePageType (_ => typeof (object));

    /// <summary>
    /// Builds a new item on each call, so two calls for the same kind give two distinct objects and
    /// nothing is cached. Font families are fetched from the skin resources by key each time a
    /// branch runs, once per font property it sets, rather than being stored here.
    /// </summary>
    public static Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel create (
      Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind,
      bool isSelected)
    {
      // Kinds fall into two icon styles. Home, Settings, About, MCP Server and Mirrors set
      // separate normal and selected glyphs, each with its own font. The object, report and search
      // pages set only a default glyph in the regular font. Any kind without a case reaches
      // default.
      switch (kind)
      {
        // Home pairs a regular-font glyph for the unselected state with a different glyph in the
        // filled font for the selected state, so selecting it swaps the icon.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.HomePage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Home",
            AutomationId = "HomePage",
            Description = "Open new or recent workspaces",
            IconGlyph = "\uF480",
            IconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            SelectedIconGlyph = "\uF487",
            SelectedIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Filled"),
            IsSelected = isSelected
          };

        // From here through Universal Search, the branches set only DefaultIconGlyph and
        // DefaultIconFontFamily. They leave the normal and selected icon properties at whatever
        // the view model starts with.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.ObjectSolutionPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Solution",
            AutomationId = "SolutionPage",
            Description = "Workspace overview",
            DefaultIconGlyph = "\uE45F",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        // Description repeats the title word for word here, unlike the other object pages.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.ObjectsPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Objects",
            AutomationId = "ObjectsPage",
            Description = "Objects",
            DefaultIconGlyph = "\uE3BA",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        // Interop References is the only kind whose item is created with ActivityStatus set to
        // DecorationRequested; every other branch leaves the status at the view model's default.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.ObjectsReferencesPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Interop References",
            AutomationId = "InteropReferencesPage",
            Description = "DotNet, Automation & OCX references",
            DefaultIconGlyph = "\uE4AD",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected,
            ActivityStatus = Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.DecorationRequested
          };

        // Most automation ids equal the enum member name, but Solution, Interop References and
        // Universal Search use ids that differ from their member names. The default branch uses
        // the member name instead, so a new kind added without a case would get an id that follows
        // the name, not the patterns seen in these three.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.ReportsPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Reports",
            AutomationId = "ReportsPage",
            Description = "Run reports on the whole workspace",
            DefaultIconGlyph = "\uE54B",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        // Usages, Code Lines, Text Constants, System Functions and Universal Search all set the
        // same default glyph string. These five items therefore show the same icon and differ only
        // in title, description and id.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.UsagesPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Usages",
            AutomationId = "UsagesPage",
            Description = "Find usages results",
            DefaultIconGlyph = "\uF68F",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.FindCodeLinesPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Code Lines",
            AutomationId = "FindCodeLinesPage",
            Description = "Search code lines",
            DefaultIconGlyph = "\uF68F",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.FindTextConstantsPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Text Constants",
            AutomationId = "FindTextConstantsPage",
            Description = "Search text constants",
            DefaultIconGlyph = "\uF68F",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.FindSystemFunctionUsagesPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "System Functions",
            AutomationId = "FindSystemFunctionUsagesPage",
            Description = "Search system function usages",
            DefaultIconGlyph = "\uF68F",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        // The automation id here is SearchPalettePage even though the kind is SearchPage, so
        // anything locating this item by id must use the palette name.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.SearchPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Universal Search",
            AutomationId = "SearchPalettePage",
            Description = "Universal Search, pinned into a window",
            DefaultIconGlyph = "\uF68F",
            DefaultIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        // Settings is the only item flagged IsFooterItem; like Home, it swaps from a regular glyph
        // to a different filled-font glyph when selected.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.SettingsPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Settings",
            AutomationId = "SettingsPage",
            Description = "Application settings",
            IconGlyph = "\uF6A9",
            IconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            SelectedIconGlyph = "\uF6B2",
            SelectedIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Filled"),
            IsSelected = isSelected,
            IsFooterItem = true
          };

        // About follows the Home pattern of a regular glyph when unselected and a different glyph
        // in the filled font when selected.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.AboutPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "About",
            AutomationId = "AboutPage",
            Description = "About Vallavan Prism for C/AL",
            IconGlyph = "\uF4A3",
            IconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            SelectedIconGlyph = "\uF4AA",
            SelectedIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Filled"),
            IsSelected = isSelected
          };

        // MCP Server sets its selected glyph and font equal to the normal ones, so unlike Home,
        // Settings and About its icon does not change on selection. Mirrors below does the same.
        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.McpServerPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "MCP Server",
            AutomationId = "McpServerPage",
            Description = "AI assistant connectivity",
            IconGlyph = "\uF6A5",
            IconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            SelectedIconGlyph = "\uF6A5",
            SelectedIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.MirrorsPage:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = "Mirrors",
            AutomationId = "MirrorsPage",
            Description = "Manage database mirrors",
            IconGlyph = "\uE645",
            IconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            SelectedIconGlyph = "\uE645",
            SelectedIconFontFamily = SkinResources.lookupAs<System.Windows.Media.FontFamily> ("FluentSystemIcons-Regular"),
            IsSelected = isSelected
          };

        // Fallback for kinds with no case. Title and automation id both come from kind.ToString(),
        // which gives the enum member name, or the number when the value is not a defined member
        // (a kind cast from 99 gives "99"). No description or icon is set, so the item shows text
        // only.
        default:
          return new Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel (resolvePageType)
          {
            PageKind = kind,
            Title = kind.ToString (),
            AutomationId = kind.ToString (),
            IsSelected = isSelected
          };
      }
    }

    /// <summary>
    /// Provider satisfying <see cref="Vallavan.Prism.Mvvm.ViewModels.Pages.IPageNavigationItemProvider"/>
    /// via <see cref="create"/>.
    /// </summary>
    internal static Vallavan.Prism.Mvvm.ViewModels.Pages.IPageNavigationItemProvider providerInstance { get; } =
      new PageNavigationItemProvider ();

    /// <summary>Accessor for the shared provider instance.</summary>
    public static Vallavan.Prism.Mvvm.ViewModels.Pages.IPageNavigationItemProvider Provider =>
      PageNavigationItems.providerInstance;

    /// <summary>The item of a page kind, selected or not, showing the data context given (the library's form, with options).</summary>
    public static Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel Create (
      Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind,
      FSharpOption<bool> isSelected,
      FSharpOption<object> dataContext) =>
      Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItems.Create (kind, isSelected, dataContext);

    /// <summary>Adapter type satisfying <see cref="Vallavan.Prism.Mvvm.ViewModels.Pages.IPageNavigationItemProvider"/>.</summary>
    private sealed class PageNavigationItemProvider
      : Vallavan.Prism.Mvvm.ViewModels.Pages.IPageNavigationItemProvider
    {
      /// <summary>
      /// Only kind and isSelected reach create, and the data context argument is dropped. Items
      /// made through Provider therefore never carry a data context, whereas the uppercase Create
      /// passes one on to the library.
      /// </summary>
      public Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel Create (
        Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind,
        bool isSelected = false,
        object? _dataContext = null) =>
        PageNavigationItems.create (kind, isSelected);
    }
  }
}
