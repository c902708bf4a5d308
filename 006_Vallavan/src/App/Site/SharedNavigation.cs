/*
 * Builds the addresses of the learn section's pages, and of places on them, from C# names. Each
 * nested class of LearnPages names a page through nameof, and PageResource.Page turns that name
 * into a kebab-case path and a sentence-case title. Each Anchors class derives its entries from
 * the enclosing page's Link with At, so they share that page's path. Every value is made once, in
 * a static property initializer, and is equal to another by its path and anchor alone. Renaming a
 * nested class or property therefore changes the address the app links to.
 */
using System.Text.RegularExpressions;

namespace Vallavan.Site.SharedNavigation;

/// <summary>
/// A page of the site's learn section, or a place on it (an anchor): its path under learn/, made
/// from the page's name in kebab case, its anchor, likewise, and the title a link to it shows.
/// VallavanSite.LearnResource gives its address on the site in use.
/// </summary>
public sealed class PageResource : IEquatable<PageResource>
{
    /// <summary>
    /// Private, so every instance comes from Page or At, and its path and anchor are always the
    /// kebab form of a name; the anchor stays null for a page.
    /// </summary>
    private PageResource(string path, string anchor, string title)
    {
        this.Path = path;
        this.Anchor = anchor;
        this.Title = title;
    }

    /// <summary>The page's path under learn/, such as "object-view".</summary>
    public string Path { get; }

    /// <summary>The place on the page, such as "find-usages-menu-item"; null for the page itself.</summary>
    public string Anchor { get; }

    /// <summary>The words of the name, such as "Find usages menu item".</summary>
    public string Title { get; }

    /// <summary>The path and anchor as they follow learn/ ("object-view#find-usages-menu-item").</summary>
    public string Relative => this.Anchor == null ? this.Path : this.Path + "#" + this.Anchor;

    /// <summary>
    /// The path and the title come from the same name, e.g. "ObjectView" gives path "object-view",
    /// title "Object view" and Relative "object-view".
    /// </summary>
    internal static PageResource Page(string name) => new PageResource(Kebab(name), null, Words(name));

    /// <summary>
    /// Keeps this page's path and replaces the anchor and title, so FindUsagesMenuItem on
    /// ObjectView's Link gives Relative "object-view#find-usages-menu-item" and title "Find usages
    /// menu item"; the page's own title is not carried over.
    /// </summary>
    internal PageResource At(string name) => new PageResource(this.Path, Kebab(name), Words(name));

    /// <summary>
    /// Splits at zero-width boundaries only, so no character is lost. It splits before an
    /// upper-case letter that follows a lower-case letter or digit, and before the last capital of
    /// a run when a lower-case letter follows it. "PrismForALConnector" gives Prism, For, AL,
    /// Connector; "GoToAPrismPath" gives Go, To, A, Prism, Path.
    /// </summary>
    private static string[] Parts(string name) => Regex.Split(name, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])");

    /// <summary>
    /// Lower-cases after joining, so a run of capitals stays one word: "OpenFromBcButton" becomes
    /// "open-from-bc-button".
    /// </summary>
    private static string Kebab(string name) => string.Join("-", Parts(name)).ToLowerInvariant();

    private static string Words(string name)
    {
        // The whole name is lower-cased before the first letter is raised, so capitals inside the
        // name are lost in the title too: "OpenFromBcWindow" reads "Open from bc window".
        var words = string.Join(" ", Parts(name)).ToLowerInvariant();
        // Only the first character goes back to upper case; the name must not be empty, since
        // words[0] would throw on an empty string.
        return char.ToUpperInvariant(words[0]) + words[1..];
    }

    /// <summary>
    /// Equality rests on Relative alone, so the title plays no part, and two names with the same
    /// kebab form give equal resources; a null other is never equal.
    /// </summary>
    public bool Equals(PageResource other) => other is not null && other.Relative == this.Relative;

    /// <summary>
    /// Any object that is not a PageResource, or null, casts to null and so compares unequal.
    /// </summary>
    public override bool Equals(object obj) => this.Equals(obj as PageResource);

    /// <summary>
    /// Hashes the same string that Equals compares, so equal resources hash alike in dictionaries
    /// and sets.
    /// </summary>
    public override int GetHashCode() => this.Relative.GetHashCode();

    /// <summary>
    /// The relative form only, e.g. "usages-window#copy-to-clipboard", not an address on the site.
    /// </summary>
    public override string ToString() => this.Relative;
}

/// <summary>The learn section's pages the app links to (help, F1, feature information), and their anchors.</summary>
public static class LearnPages
{
    /// <summary>
    /// AboutPage gives path "about-page" and title "About page".
    /// </summary>
    public static class AboutPage
    {
        /// <summary>
        /// Made once when AboutPage is first touched; every read returns that same instance.
        /// </summary>
        public static PageResource Link { get; } = PageResource.Page(nameof(AboutPage));
    }

    public static class BuiltInFunctionUsagesWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(BuiltInFunctionUsagesWindow));
    }

    public static class CodeFragmentWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(CodeFragmentWindow));
    }

    public static class CodeGraphPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(CodeGraphPage));
    }

    public static class DependencyView
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(DependencyView));
    }

    public static class DiagnosticsPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(DiagnosticsPage));
    }

    public static class DiscoveryPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(DiscoveryPage));
    }

    public static class EventSubscriberSourceGenerator
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(EventSubscriberSourceGenerator));
    }

    public static class ExploreTableRelationsWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ExploreTableRelationsWindow));
    }

    public static class ExtendedView
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ExtendedView));
    }

    public static class FeaturesPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(FeaturesPage));
    }

    public static class FeedbackWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(FeedbackWindow));
    }

    public static class FileExplorerWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(FileExplorerWindow));
    }

    public static class FlowsWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(FlowsWindow));

        /// <summary>
        /// Link here is the enclosing class's, which the nested class sees by its simple name.
        /// Reading an anchor first initialises the enclosing class, so Link is set before At runs.
        /// </summary>
        public static class Anchors
        {
            /// <summary>
            /// "Drop" and "Down" split like any other words, giving anchor "flow-filter-drop-down".
            /// </summary>
            public static PageResource FlowFilterDropDown { get; } = Link.At(nameof(FlowFilterDropDown));
            public static PageResource ShortestPath { get; } = Link.At(nameof(ShortestPath));
        }
    }

    public static class FreeTextSearchWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(FreeTextSearchWindow));
    }

    public static class Glossary
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(Glossary));

        public static class Anchors
        {
            public static PageResource CodeGraph { get; } = Link.At(nameof(CodeGraph));
            public static PageResource Flow { get; } = Link.At(nameof(Flow));
            /// <summary>
            /// "Rimd" has no inner capital, so it stays one part: anchor "rimd", title "Rimd".
            /// </summary>
            public static PageResource Rimd { get; } = Link.At(nameof(Rimd));
            public static PageResource TopologicalOrder { get; } = Link.At(nameof(TopologicalOrder));
        }
    }

    public static class HomePage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(HomePage));

        public static class Anchors
        {
            public static PageResource OpenFolderButton { get; } = Link.At(nameof(OpenFolderButton));
            public static PageResource OpenFromBcButton { get; } = Link.At(nameof(OpenFromBcButton));
            public static PageResource OpenPackageButton { get; } = Link.At(nameof(OpenPackageButton));
            public static PageResource OpenWorkspaceButton { get; } = Link.At(nameof(OpenWorkspaceButton));
            public static PageResource PackageResolutionOptions { get; } = Link.At(nameof(PackageResolutionOptions));
        }
    }

    public static class LicenseKeyWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(LicenseKeyWindow));
    }

    public static class LoadingWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(LoadingWindow));
    }

    public static class MainWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(MainWindow));
    }

    public static class ModuleGraphPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ModuleGraphPage));
    }

    public static class NamespaceUsageDetailsWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(NamespaceUsageDetailsWindow));
    }

    public static class NamespacesPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(NamespacesPage));
    }

    public static class ObjectDependencyWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ObjectDependencyWindow));
    }

    public static class ObjectView
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ObjectView));

        public static class Anchors
        {
            public static PageResource CopyCodeToClipboardMenuItem { get; } = Link.At(nameof(CopyCodeToClipboardMenuItem));
            /// <summary>
            /// Differs from CopyCodeToClipboardMenuItem's anchor, so the two compare unequal though
            /// they share the page.
            /// </summary>
            public static PageResource CopyCodeToClipboardNoContextMenuItem { get; } = Link.At(nameof(CopyCodeToClipboardNoContextMenuItem));
            public static PageResource CopyCodeToNewWindowMenuItem { get; } = Link.At(nameof(CopyCodeToNewWindowMenuItem));
            public static PageResource DeclarationSectionShortcuts { get; } = Link.At(nameof(DeclarationSectionShortcuts));
            public static PageResource FindInboundFlowMenuItem { get; } = Link.At(nameof(FindInboundFlowMenuItem));
            public static PageResource FindOutboundFlowMenuItem { get; } = Link.At(nameof(FindOutboundFlowMenuItem));
            public static PageResource FindUsagesMenuItem { get; } = Link.At(nameof(FindUsagesMenuItem));
            public static PageResource ImmediateInsights { get; } = Link.At(nameof(ImmediateInsights));
            /// <summary>
            /// Gives anchor "inlined-xliff-translations" and title "Inlined xliff translations".
            /// </summary>
            public static PageResource InlinedXliffTranslations { get; } = Link.At(nameof(InlinedXliffTranslations));
            public static PageResource SelectAndCopyCode { get; } = Link.At(nameof(SelectAndCopyCode));
        }
    }

    public static class ObjectsPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ObjectsPage));

        public static class Anchors
        {
            public static PageResource LanguageSelector { get; } = Link.At(nameof(LanguageSelector));
            public static PageResource ViewSelectorButtons { get; } = Link.At(nameof(ViewSelectorButtons));
        }
    }

    public static class ObjectsPanel
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ObjectsPanel));
    }

    public static class OpenFromBcWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(OpenFromBcWindow));
    }

    public static class OutlinePanel
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(OutlinePanel));

        public static class Anchors
        {
            public static PageResource FilterDialogue { get; } = Link.At(nameof(FilterDialogue));
            public static PageResource SettingsDialogue { get; } = Link.At(nameof(SettingsDialogue));
        }
    }

    public static class PackageCachePage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(PackageCachePage));

        public static class Anchors
        {
            /// <summary>
            /// Gives Relative "package-cache-page#package-cache-optimization".
            /// </summary>
            public static PageResource PackageCacheOptimization { get; } = Link.At(nameof(PackageCacheOptimization));
        }
    }

    /// <summary>
    /// Gives path "prism-for-al-connector" and title "Prism for al connector".
    /// </summary>
    public static class PrismForALConnector
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(PrismForALConnector));
    }

    public static class ProceduralFlowGraphWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ProceduralFlowGraphWindow));
    }

    public static class ReferenceManual
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ReferenceManual));
    }

    public static class ReportsPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(ReportsPage));
    }

    public static class RimdOverviewWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(RimdOverviewWindow));
    }

    public static class SearchEventPublishersWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(SearchEventPublishersWindow));
    }

    public static class SearchFieldsWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(SearchFieldsWindow));
    }

    public static class SearchProceduresWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(SearchProceduresWindow));
    }

    public static class SettingsPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(SettingsPage));
    }

    public static class SolutionPage
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(SolutionPage));
    }

    public static class SourceView
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(SourceView));
    }

    public static class TransferFieldsWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(TransferFieldsWindow));
    }

    public static class TrialLicenseWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(TrialLicenseWindow));
    }

    public static class UniversalSearch
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(UniversalSearch));

        public static class Anchors
        {
            /// <summary>
            /// Gives Relative "universal-search#go-to-a-prism-path".
            /// </summary>
            public static PageResource GoToAPrismPath { get; } = Link.At(nameof(GoToAPrismPath));
        }
    }

    public static class UsagesWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(UsagesWindow));

        public static class Anchors
        {
            public static PageResource CopyToClipboard { get; } = Link.At(nameof(CopyToClipboard));
            /// <summary>
            /// Both words are kept: anchor "field-filter-filter".
            /// </summary>
            public static PageResource FieldFilterFilter { get; } = Link.At(nameof(FieldFilterFilter));
            public static PageResource TemporaryRecordFilter { get; } = Link.At(nameof(TemporaryRecordFilter));
        }
    }

    public static class Videos
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(Videos));

        public static class Anchors
        {
            /// <summary>
            /// The anchor's path is that of Videos, not of the code graph page: Relative
            /// "videos#code-graph-introduction".
            /// </summary>
            public static PageResource CodeGraphIntroduction { get; } = Link.At(nameof(CodeGraphIntroduction));
        }
    }

    public static class WorkspaceWindow
    {
        public static PageResource Link { get; } = PageResource.Page(nameof(WorkspaceWindow));

        public static class Anchors
        {
            /// <summary>
            /// Gives anchor "go-to-line-in-vs-code-menu-item" under path "workspace-window".
            /// </summary>
            public static PageResource GoToLineInVsCodeMenuItem { get; } = Link.At(nameof(GoToLineInVsCodeMenuItem));
            public static PageResource ReloadButton { get; } = Link.At(nameof(ReloadButton));
            public static PageResource StartCodeGraphButton { get; } = Link.At(nameof(StartCodeGraphButton));
            public static PageResource ViewMenu { get; } = Link.At(nameof(ViewMenu));
        }
    }
}
