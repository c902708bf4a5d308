/*
 * Maps each FeatureEventKind value to a FeatureInformation record that holds a title, a one-line
 * caption, a help document and a list of search keywords. Generate is a single switch. Each case
 * assembles its document from paragraph, list, read-more and see-also blocks built by helpers on
 * the same instance. listOf turns C# argument lists into F# lists in argument order. Links inside
 * those blocks come from link, which resolves a PageResource to a Uri and attaches a click command
 * that hands that Uri to dialogService. That field is the only instance state, and it is read when
 * a link is clicked, not when the document is built.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Site;
using Vallavan.Site.SharedNavigation;

namespace Vallavan.Prism.Site.FeatureTelemetry
{
    public sealed partial class FeatureInformationGenerator
    {
        /// <summary>
        /// Service that opens a link's Uri. The command lambda in link reaches this field through
        /// this, so it is read at click time. It must be assigned before any generated hyperlink is
        /// clicked, not before Generate runs. If it is null at that moment, the click throws a
        /// NullReferenceException, while building the document still succeeds.
        /// </summary>
        internal IDialogService dialogService;

        /// <summary>
        /// Converts a params argument list into an F# list of the same elements in the same order,
        /// so listOf("a", "b") gives ["a"; "b"]. Without an explicit type argument, T is inferred
        /// from the arguments. A run of link calls therefore yields FSharpList&lt;Hyperlink&gt;,
        /// which is what readMore and seeAlso receive throughout Generate.
        /// </summary>
        private static FSharpList<T> listOf<T>(params T[] items)
        {
            // OfArray walks the array by index, so element 0 becomes the head of the list and the
            // order of arguments at the call site is the order the consuming helper sees.
            return ListModule.OfArray(items);
        }

        /// <summary>
        /// Builds and returns a new FeatureInformation for the given kind. Each call constructs new
        /// objects, including new Hyperlink elements through link, so results from two calls never
        /// share those hyperlinks. C# rejects duplicate case labels, so each kind maps to exactly
        /// one entry. A kind with no case throws instead of returning null. The feature argument is
        /// stored unchanged in the result, so the record always reports the kind it was asked for.
        /// </summary>
        public FeatureInformation Generate(FeatureEventKind feature)
        {
            // Local alias for this. Every builder call below goes through it, so all helpers act
            // on the same instance and share the same dialogService.
            FeatureInformationGenerator gen = this;
            // Every case returns directly, so there is no fall-through and nothing runs after the
            // switch. Keyword lists are built with FSharpList<string>.Cons(head, tail), which
            // prepends. Cons("a", Cons("b", Empty)) therefore reads ["a"; "b"], and Empty means
            // the entry has no keywords.
            switch (feature) {
                        // OpenWorkspace: two paragraphs, then a read-more block with three links
                        // to the home page's workspace, folder and package button anchors, then a
                        // see-also block with one link to the open-from-instance button anchor.
                        // Keywords are empty.
                        case FeatureEventKind.OpenWorkspace:
                        // listOf<Block> fixes T as Block for the whole document, so each block
                        // argument need only convert to Block, whatever its own type. Without the
                        // explicit type argument, C# would have to infer one common type from the
                        // arguments, which is not guaranteed when they differ in type.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Open workspace",
                                caption: "Open a workspace to explore and analyze a solution.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("You can open a .code-workspace file, a folder, or a single package (.app file.)"),
                                    gen.para("The folder option offers great flexibility and can open e.g. a full solution downloaded\r\n                        with DownLoad-Artifacts from Microsoft's artifact repository."),
                                    gen.readMore(listOf(
                                        gen.link("Open workspace", LearnPages.HomePage.Anchors.OpenWorkspaceButton),
                                        gen.link("Open folder", LearnPages.HomePage.Anchors.OpenFolderButton),
                                        gen.link("Open package", LearnPages.HomePage.Anchors.OpenPackageButton))),
                                    gen.seeAlso(listOf(
                                        gen.link("Open from BC", LearnPages.HomePage.Anchors.OpenFromBcButton))))),
                                keywords: FSharpList<string>.Empty);
                        // OpenFromBc: three paragraphs and a read-more block holding one link to
                        // the same home-page button anchor that OpenWorkspace lists under
                        // see-also. The keywords nest "BC" outside "instance", giving ["BC";
                        // "instance"].
                        case FeatureEventKind.OpenFromBc:
                        // The second paragraph is a regular string with escaped CR LF pairs. The
                        // text itself carries those line breaks and the indentation spaces after
                        // them. How they appear on screen is decided by para, not here.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Open from BC",
                                caption: "Open a workspace from a Business Central instance.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("View the full solution of a running Business Central instance."),
                                    gen.para("To get started, simply paste in the URL of any cloud or on-premises Business Central instance.\r\n                        Prism for AL will\r\n                        download all published apps to a directory of your choice and then analyze and show the solution."),
                                    gen.para("When you later reopen the solution, Prism for AL will ask you if you want to re-download the apps."),
                                    gen.readMore(listOf(gen.link("Open from BC", LearnPages.HomePage.Anchors.OpenFromBcButton))))),
                                keywords: FSharpList<string>.Cons("BC", FSharpList<string>.Cons("instance", FSharpList<string>.Empty)));
                // Namespaces: two paragraphs, an ordered list of four items, then two more
                // paragraphs. Each list item is li wrapping a single para. There is no read-more
                // or see-also block, so no hyperlink is created for this entry. Keywords are
                // ["Namespace"].
                case FeatureEventKind.Namespaces:
                // The four li arguments reach ol in the order written, because listOf keeps index
                // order. Reordering the arguments reorders the list ol receives.
                return new FeatureInformation(
                    feature: feature,
                    title: "Explore namespaces",
                    caption: "Explore namespaces, their objects and dependencies.",
                    document: gen.doc(listOf<Block>(
                        gen.para("To explore namespaces, their objects and dependencies, go to the namespaces page or click\r\n                          a namespace declaration or a using declaration."),
                        gen.para("For a selected namespace (the list on the left), view (on the right side):"),
                        gen.ol(listOf(
                            gen.li(gen.para("Key metrics")),
                            gen.li(gen.para("Objects defined in the namespace.")),
                            gen.li(gen.para("Usings: Which namespaces the selected namespace uses.")),
                            gen.li(gen.para("Usages: Which namespaces use the selected namespace.")))),
                        gen.para("In the Usings and Usages tabs, double-click to drill down to the object level.\r\n                          This will show you pairs of objects in the source and target namespaces where the\r\n                          source object refers to the target object."),
                        gen.para("For a pair of such objects, double-click to find references to the target object in the source object."))),
                    keywords: FSharpList<string>.Cons("Namespace", FSharpList<string>.Empty));
                        // TransferFieldsMapping: four paragraphs and a read-more link. That link
                        // uses a page-level resource (TransferFieldsWindow.Link) rather than an
                        // anchor, so link's PageResource parameter takes both page links and
                        // anchors here. Keywords are ["table"].
                        case FeatureEventKind.TransferFieldsMapping:
                        // Named arguments let the constructor parameters be matched by name. Each
                        // case repeats the same five: feature, title, caption, document and
                        // keywords.
                        return new FeatureInformation(
                            feature: feature,
                            title: "View TransferFields mapping",
                            caption: "Provides an overview of which fields are mapped by the TransferFields function.",
                            document: gen.doc(listOf<Block>(
                                    gen.para("Fields not mapped correctly?"),
                                    gen.para("The mapping indicates which fields are mapped and when mapped fields have a type mismatch."),
                                    gen.para("This feature is enabled when the source and target tables are different, only."),
                                    gen.readMore(listOf(gen.link("TransferFields mapping", LearnPages.TransferFieldsWindow.Link))))),
                            keywords: FSharpList<string>.Cons("table", FSharpList<string>.Empty));
                        // GoToPrismPath: two paragraphs and no link blocks, so link is never
                        // called and dialogService plays no part in this entry. Keywords are
                        // ["path"; "URI"; "URL"], built from three nested Cons calls.
                        case FeatureEventKind.GoToPrismPath:
                        // Here the keyword list is passed positionally after four named arguments.
                        // C# allows that only while the named ones sit in their declared
                        // positions, so this argument binds by position and must stay last. The
                        // first paragraph is a verbatim string, so its newlines and the
                        // indentation before each continuation line are part of the text.
                        return new FeatureInformation(
                            feature: feature,
                            title: "Go to Prism path",
                            caption: "Navigates to the declaration that the Prism path points to.",
                            document: gen.doc(listOf<Block>(
                                gen.para(@"Prism Path is a URI format for Prism code links. Prism path URIs are prefixed
                        with 'prism:'. First open the context menu for any declaration or object and select
                        'Copy Prism Path to Clipboard'. Next, press Ctrl+Shift+G to open the 'Go To Prism Path'
                        window. Here you can enter the Prism path and press Enter to navigate to the path."),
                                gen.para("Prism paths are useful when communicating about code. For example, you can use Prism\r\n                        paths in documentation, code comments, wikis, e-mails, etc."))),
                                FSharpList<string>.Cons("path", FSharpList<string>.Cons("URI", FSharpList<string>.Cons("URL", FSharpList<string>.Empty))));
                        // DeclarationSectionShortcuts: four paragraphs, then a read-more link to
                        // the object view's declaration-section-shortcuts anchor. Keywords are
                        // empty.
                        case FeatureEventKind.DeclarationSectionShortcuts:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Go to section shortcut",
                                caption: "Shortcuts to declaration sections (e.g. Event Triggers) of the current object.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("The shortcuts lists declaration sections such as Trigger Events, Procedure and Triggers\r\n                        when there is at least one occurence of that kind."),
                                    gen.para("Event Triggers are listed if they have at least one subscriber."),
                                    gen.para("Click on the shortcut to navigate to the code section."),
                                    gen.para("Then continue by looking at the code or maybe use 'Find usages' to find out where an\r\n                        event subscriber is subscribed to."),
                                    gen.readMore(listOf(gen.link("Declaration section shortcuts", LearnPages.ObjectView.Anchors.DeclarationSectionShortcuts))))),
                                    keywords: FSharpList<string>.Empty);
                        // FreeTextSearch: three paragraphs and a single read-more link to the
                        // free-text-search window page. Keywords are empty.
                        case FeatureEventKind.FreeTextSearch:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Free text search",
                                caption: "Free text search of .al objects with wildcard support.",
                                document: gen.doc(listOf<Block>(
                                        gen.para("Use Ctrl-F to search current object and Ctrl-Shift-F to search all objects."),
                                        gen.para("The search is line-by-line and allows wildcards '?' for single character and and '*' for zero or more characters."),
                                        gen.para("The structured view provides context for the results without the need to actually navigate."),
                                        gen.readMore(listOf(gen.link("Free text search", LearnPages.FreeTextSearchWindow.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // SearchFields: the sample wildcard pattern is a paragraph of its own,
                        // placed between the wildcard explanation and the read-more link to the
                        // search-fields window. Keywords are empty.
                        case FeatureEventKind.SearchFields:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Search fields",
                                caption: "Find all table fields matching a name.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Find all table fields that match a name."),
                                    gen.para("Use '?' for single character and '*' for zero or more characters."),
                                    gen.para("Example: word*att"),
                                    gen.readMore(listOf(gen.link("Search fields", LearnPages.SearchFieldsWindow.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // SearchProcedures: the same shape as SearchFields, plus a fourth
                        // paragraph on filtering by procedure kind, with a read-more link to the
                        // search-procedures window. Keywords are empty.
                        case FeatureEventKind.SearchProcedures:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find procedures",
                                caption: "Find all procedures matching a name.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Find all procedures that match a name."),
                                    gen.para("Use '?' for single character and '*' for zero or more characters."),
                                    gen.para("Example: write*xml"),
                                    gen.para("Filter by normal procedures, event publishers and event subscribers."),
                                    gen.readMore(listOf(gen.link("Search procedures", LearnPages.SearchProceduresWindow.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // SearchEventPublishers: six paragraphs, a one-link read-more block, and a
                        // see-also block of four links. Two of those target the object view's
                        // inbound and outbound flow menu-item anchors, and one targets the flows
                        // window's filter drop-down anchor. Keywords are empty.
                        case FeatureEventKind.SearchEventPublishers:
                        // Link text may hold non-ASCII characters, such as the em dash in the
                        // flows-window link. link passes it unchanged into a Run.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Search event publishers",
                                caption: "Search event publishers matching a name.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Use '?' for single character and '*' for zero or more characters."),
                                    gen.para("Example: after*attach"),
                                    gen.para(@"Navigate to the publisher and use 'Find usages' to find event subscribers and
                        see where the event publisher is triggered."),
                                    gen.para("For deep analysis of how the publisher is triggered, use 'Find inbound flow'."),
                                    gen.para("For deep analysis of subscriber behaviour, use 'Find outbound flow'."),
                                    gen.para("If you want to find publishers that are reachable from a certain trigger og procedure then\r\n                        use use immediate insights instead."),
                                    gen.readMore(listOf(gen.link("Search event publishers", LearnPages.SearchEventPublishersWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Find inbound flow", LearnPages.ObjectView.Anchors.FindInboundFlowMenuItem),
                                        gen.link("Find outbound flow", LearnPages.ObjectView.Anchors.FindOutboundFlowMenuItem),
                                        gen.link("Flows window—filter on event publisher", LearnPages.FlowsWindow.Anchors.FlowFilterDropDown),
                                        gen.link("Immediate insights", LearnPages.ObjectView.Anchors.ImmediateInsights))))),
                                keywords: FSharpList<string>.Empty);
                        // ViewModuleGraph: three paragraphs, a read-more link to the module-graph
                        // page, and a see-also link to the solution page. Keywords are ["graph"].
                        case FeatureEventKind.ViewModuleGraph:
                        return new FeatureInformation(
                                feature: feature,
                                title: "View module graph",
                                caption: "Visualization of the module dependencies.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Visualizes of all module dependencies of the current workspace in a single image."),
                                    gen.para("The dependency information is gathered from app.json and NavxManifest.xml files."),
                                    gen.para("Dependency propagating modules and propagated dependencies have a distinct colour."),
                                    gen.readMore(listOf(gen.link("Module graph", LearnPages.ModuleGraphPage.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Solution overview", LearnPages.SolutionPage.Link))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Empty));
                        // ExploreTableRelations: a single paragraph whose string has three escaped
                        // CR LF breaks, then one read-more link to the table-relations window
                        // page. Keywords are ["graph"].
                        case FeatureEventKind.ExploreTableRelations:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Explore table relations",
                                caption: "Explore your data model visually.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Understanding the data model is crucial for efficient AL development.\r\n                        With approximately 1500 tables in Microsoft's base application alone, presenting the full data\r\n                        model in one diagram in not an option. Instead, Prism for AL lets you explore the data\r\n                        model gradually."),
                                    gen.readMore(listOf(gen.link("Explore table relations", LearnPages.ExploreTableRelationsWindow.Link))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Empty));
                        // OpenOutlineInNewWindow: two verbatim paragraphs and a read-more link to
                        // the workspace window's view-menu anchor. Keywords are empty.
                        case FeatureEventKind.OpenOutlineInNewWindow:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Open outline in new window",
                                caption: "Open the outline in a separate window, so it is pinned while browsing.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"When the outline is opened in a separate window, the window sticks to the object that
                        was current/selected when opened. "),
                                    gen.para(@"Several outline windows can be open at the same time, so you can view details of multiple
                        objects at once."),
                                    gen.readMore(listOf(gen.link("Open outline in new Windows from View menu", LearnPages.WorkspaceWindow.Anchors.ViewMenu))))),
                                keywords: FSharpList<string>.Empty);
                        // OutlineSettings: two paragraphs, a read-more link to the outline
                        // settings-dialogue anchor, and see-also links to the filter-dialogue
                        // anchor and the extended-view page. Keywords are empty.
                        case FeatureEventKind.OutlineSettings:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Change outline settings",
                                caption: "Flexible settings for outline contents.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Use outline settings to change which elements are displayed in the outline and how detailed."),
                                    gen.para(@"Tip: To see how an object is extended and leave out everything else,
                        view the base object in the Extended view and check the 'Extensions' checkbox in the outline settings."),
                                    gen.readMore(listOf(gen.link("Outline settings", LearnPages.OutlinePanel.Anchors.SettingsDialogue))),
                                    gen.seeAlso(listOf(
                                        gen.link("Outline filters", LearnPages.OutlinePanel.Anchors.FilterDialogue),
                                        gen.link("Extended view", LearnPages.ExtendedView.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // DependenciesView: three paragraphs, a read-more link to the
                        // dependency-view page, and a see-also link to the same table-relations
                        // window page that ExploreTableRelations uses. Each use builds its own
                        // Hyperlink. Keywords are empty.
                        case FeatureEventKind.DependenciesView:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Open dependencies view",
                                caption: "View incoming and outgoing dependencies of an object.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Understand the purpose of an object better by looking at how it relates to other objects."),
                                    gen.para("Answer questions like 'Which pages have a certain table as SourceTable?'"),
                                    gen.para("From the dependencies view, find dependency details by running 'Find usages' for a dependency."),
                                    gen.readMore(listOf(gen.link("Dependency view", LearnPages.DependencyView.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Explore table relations", LearnPages.ExploreTableRelationsWindow.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // SourceView: two paragraphs, an ordered list of two items, a read-more
                        // block of two links (view-selector anchor and source-view page), and a
                        // see-also link to the workspace window's go-to-line anchor. Keywords are
                        // empty.
                        case FeatureEventKind.SourceView:
                        // Each ordered-list item wraps one verbatim para. The newline and
                        // indentation before each item's second sentence are kept in the string.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Open source view",
                                caption: "View the source code as plain text",
                                document: gen.doc(listOf<Block>(
                                    gen.para("View source as plain text in Prism for AL when you want to see the exact syntax\r\n                        and maybe copy some code."),
                                    gen.para("There are two ways to go the source view:"),
                                    gen.ol(listOf(
                                            gen.li(gen.para(@"Right-click any code line and select 'Go to source'.
                                This will position the marker on the current link in the source view.")),
                                            gen.li(gen.para(@"Click the view selector.
                                This will change to the source view without synchronizing the current 'position'.")))),
                                    gen.readMore(listOf(
                                        gen.link("View selector", LearnPages.ObjectsPage.Anchors.ViewSelectorButtons),
                                        gen.link("Source view", LearnPages.SourceView.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Go to line in Visual Studio Code", LearnPages.WorkspaceWindow.Anchors.GoToLineInVsCodeMenuItem))))),
                                keywords: FSharpList<string>.Empty);
                        // ObjectsDependenciesReport: three paragraphs and a read-more link to the
                        // reports page. The next two report entries link the same page, and each
                        // call to link builds a separate Hyperlink for it.
                        case FeatureEventKind.ObjectsDependenciesReport:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find object dependencies (report)",
                                caption: "Run the objects dependencies report to dump all object dependencies.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Keeping track of object dependencies is key for good modularisation."),
                                    gen.para("Use the data to analyze current dependencies and enforce whatever rules you like."),
                                    gen.para("You can run the report from the menu or from the command-line."),
                                    gen.readMore(listOf(gen.link("Reports page", LearnPages.ReportsPage.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // UnreferencedObjectsReport: the same layout as the dependencies report,
                        // with three paragraphs and a reports-page read-more link. Keywords are
                        // empty.
                        case FeatureEventKind.UnreferencedObjectsReport:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find unreferenced objects (report)",
                                caption: "Run the unreferenced objects report to find objects which are not referenced anywhere.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Analyzes a workspace and produces a tab-separated list of unreferenced objects."),
                                    gen.para("Use this to find potentially 'dead' code that should be cleaned up."),
                                    gen.para("You can run the report from the menu or from the command-line."),
                                    gen.readMore(listOf(gen.link("Reports page", LearnPages.ReportsPage.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // UsagesOfLimitedUseReport: three verbatim paragraphs, the last saying the
                        // report needs the full code graph, then the reports-page read-more link.
                        // Keywords are empty.
                        case FeatureEventKind.UsagesOfLimitedUseReport:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find usages of on-prem procedures (report)",
                                caption: "Run the on-prem procedure usages report to keep OnPrem annotated code in check.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"Use this report to monitor code that uses OnPrem annotated procedures.
                        This is important to ensure that your code is cloud ready."),
                                    gen.para(@"You can run the report from the Reports menu (please build the code graph first)
                        or from the command-line."),
                                    gen.para(@"NOTE: This requires the *full* graph. See the workspace options panel in the control panel
                         window."),
                                    gen.readMore(listOf(gen.link("Reports page", LearnPages.ReportsPage.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // PackageCache: three verbatim paragraphs and a read-more link to the
                        // package-cache page. See-also links go to the home page's
                        // package-resolution-options anchor and the package-cache optimization
                        // anchor. Keywords are empty.
                        case FeatureEventKind.PackageCache:
                        return new FeatureInformation(
                                feature: feature,
                                title: "View package cache",
                                caption: "Open the package cache page to see which packages Prism for AL has cached.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"The package cache speeds up analysis of previously seen packages (.app files)
                        during loading of a solution."),
                                    gen.para(@"However, the size of the package cache also influences Prism for AL's startup time,
                        so consider regularly deleting unused packages."),
                                    gen.para(@"Optimize the package cache by excluding certain paths from virus scanning. Copy the optimization script
                        to clipboard to see the paths to exclude. If you are using Windows Defender, you can run the script in PowerShell."),
                                    gen.readMore(listOf(gen.link("Package cache page", LearnPages.PackageCachePage.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Package resolution options", LearnPages.HomePage.Anchors.PackageResolutionOptions),
                                        gen.link("Optimize package cache", LearnPages.PackageCachePage.Anchors.PackageCacheOptimization))))),
                                keywords: FSharpList<string>.Empty);
                        // Feedback: a lead paragraph, then an unordered list of eight items, each
                        // a single para. After that come a verbatim paragraph on where the window
                        // is opened and a read-more link to the feedback window. Keywords are
                        // empty.
                        case FeatureEventKind.Feedback:
                        // The fifth list item escapes its quotation marks with \", so they are
                        // part of the string. The last item's text ends with a smiley written as
                        // plain characters.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Send feedback to Vallavan",
                                caption: "Send us some feedback, we'd love to hear your thoughts!",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Help us help yourself and others by sending us feedback such as:"),
                                    gen.ul(listOf(gen.li(gen.para("Ideas for new features")),
                                        gen.li(gen.para("Ideas for changes to current features")),
                                        gen.li(gen.para("Bug reports")),
                                        gen.li(gen.para("Your favourite features")),
                                        gen.li(gen.para("\"Low hanging fruit\"")),
                                        gen.li(gen.para("Hard problems you cannot solve today")),
                                        gen.li(gen.para("Examples of hard problems you solved with Prism for AL")),
                                        gen.li(gen.para("A greeting to get your number of unused features down:-)")))),
                                    gen.para(@"You can open the feedback window from the Help menus in both the control panel
                        and workspace windows."),
                                    gen.readMore(listOf(gen.link("Feedback window", LearnPages.FeedbackWindow.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // ClickableBuiltInFunctions: one verbatim paragraph and no link blocks, so
                        // nothing in this entry uses dialogService. Keywords are empty.
                        case FeatureEventKind.ClickableBuiltInFunctions:
                        return new FeatureInformation(
                                feature: feature,
                                title: "View built-in function documentation",
                                caption: "Click a built-in function of a code line to browse to its corresponding MSDN documentation.",
                                document: gen.doc(listOf<Block>(
                                        gen.para(@"While normal declarations are linked to their declaration
                        (a click on a table field navigates to the field declaration),
                        a click on a built-in function instead opens a browser and navigates to the
                        corresponding MSDN documentation."))),
                                keywords: FSharpList<string>.Empty);
                        // ViewSettings: one paragraph and a read-more link to the settings page.
                        // That page is also linked from LanguageSelector. Keywords are empty.
                        case FeatureEventKind.ViewSettings:
                        return new FeatureInformation(
                                feature: feature,
                                title: "View settings",
                                caption: "Open the settings window to configure Prism for AL to your liking.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Change settings that control how Prism for AL works and looks."),
                                    gen.readMore(listOf(gen.link("Settings window", LearnPages.SettingsPage.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // AntiVirusOptimizationScript: a paragraph, a two-item unordered list,
                        // three verbatim paragraphs, a bold-wrapped paragraph, and a read-more
                        // link to the package-cache optimization anchor. Keywords are empty.
                        case FeatureEventKind.AntiVirusOptimizationScript:
                        // bold receives a para result, and its own result goes straight into the
                        // Block list, so it must convert to Block as listOf<Block> requires. The
                        // backslashes inside the verbatim paragraph need no escaping, because
                        // verbatim strings take them literally.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Get anti-virus exclusion script",
                                caption: "Copy the Windows Defender exclusion script to the clipboard for improved performance.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Prism uses the file system for various things such as:"),
                                    gen.ul(listOf(
                                        gen.li(gen.para("Caching of packages")),
                                        gen.li(gen.para("Code graph data")))),
                                    gen.para(@"Anti-virus system can degrade performance significantly, so
                        you should consider excluding Prism for AL's local application data path
                        (this is %LOCALAPPDATA%\Vallavan\PrismAL and/or a corresponding MSIX virtualized path)
                        from being scanned."),
                                    gen.para(@"No matter which anti-virus program you are using, please use Prism for AL's
                        Help | Optimize Prism Package Cache Performance menu to copy to clipboard a PowerShell script
                        that excludes Prism's local application data paths from Windows Defender.
                        You need to run the script as administrator."),
                                    gen.para(@"If you use a different anti-virus program, you can read the paths to exclude in the script."),
                                    gen.bold(gen.para("Note: the script was broken and is fixed in Prism for AL 3.1.0 - please rerun!")),
                                    gen.readMore(listOf(gen.link("Optimize package cache", LearnPages.PackageCachePage.Anchors.PackageCacheOptimization))))),
                                keywords: FSharpList<string>.Empty);
                        // LanguageSelector: two paragraphs and a read-more block of three links.
                        // The first link takes its text from the anchor's own Title property
                        // instead of a literal, so changing that title changes the link text here.
                        // Keywords are ["xliff"].
                        case FeatureEventKind.LanguageSelector:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Select translation language",
                                caption: "Select a translation language to see translated labels inlined.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"View label translations inlined so it is easier to relate code to what you see in Business Central pages etc."),
                                    gen.para("Use the tooltips to see how duplicate translations are resolved."),
                                    gen.readMore(listOf(
                                            gen.link(LearnPages.ObjectsPage.Anchors.LanguageSelector.Title, LearnPages.ObjectsPage.Anchors.LanguageSelector),
                                            gen.link("In place translations", LearnPages.ObjectView.Anchors.InlinedXliffTranslations),
                                            gen.link("Settings window (default language)", LearnPages.SettingsPage.Link))))),
                                keywords: FSharpList<string>.Cons("xliff", FSharpList<string>.Empty));
                        // ObjectIndexGroupingAndSorting: three paragraphs, an unordered list of
                        // three sort keys, a read-more link to the objects-panel page, and a
                        // see-also link to the glossary's topological-order anchor. Keywords are
                        // empty.
                        case FeatureEventKind.ObjectIndexGroupingAndSorting:
                        // The first paragraph uses an escaped CR LF followed by indentation inside
                        // a regular string, so that whitespace is part of the text passed to para.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Change object index grouping and sorting",
                                caption: "Change how objects are grouped and ordered in the object index.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("By default, objects are grouped by module and object type and modules are sorted by\r\n                    'topological order' (see link below) induced by the module dependencies."),
                                    gen.para("Change grouping and sorting to fit your needs."),
                                    gen.para("Modules can be sorted ascending/descending by:"),
                                    gen.ul(listOf(
                                        gen.li(gen.para("Topology")),
                                        gen.li(gen.para("Publisher")),
                                        gen.li(gen.para("Name")))),
                                    gen.readMore(listOf(gen.link("Objects panel", LearnPages.ObjectsPanel.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Topological order", LearnPages.Glossary.Anchors.TopologicalOrder))))),
                                keywords: FSharpList<string>.Empty);
                        // ExpandTableRelationDiagram: two verbatim paragraphs and the same
                        // table-relations window read-more link as ExploreTableRelations. Keywords
                        // are ["graph"].
                        case FeatureEventKind.ExpandTableRelationDiagram:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Expand table relation diagram",
                                caption: "Expand the current table relation diagram with more incoming or outgoing relations and tables.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"Add more tables to your current table relation diagram by adding more yet unexplored
                        incoming and outgoing relations and tables."),
                                    gen.para(@"You can add all or selected incoming or outgoing relations."),
                                    gen.readMore(listOf(gen.link("Explore table relations", LearnPages.ExploreTableRelationsWindow.Link))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Empty));
                        // FindOutboundFlowToDeclaration: two paragraphs and a three-item unordered
                        // list. These are followed by a read-more block of four links (explainer
                        // video, start-code-graph button, outbound-flow menu item, flows window)
                        // and a see-also block of three glossary and shortest-path links. Keywords
                        // are ["graph"].
                        case FeatureEventKind.FindOutboundFlowToDeclaration:
                        // The caption is longer than most and holds two sentences. It is passed as
                        // one string like every other caption.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find outbound flow from declaration",
                                caption: "Reachable code from e.g. a procedure. Example usages: Find event publishers or database operations (RIMD) reachable from procedure.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("To enable find flows, first build the code graph."),
                                    gen.para("Then run 'Find outbound flow from' on e.g. a procedure and explore the result:"),
                                    gen.ul(listOf(
                                        gen.li(gen.para("Collapse results as appropriate, e.g. to object member level.")),
                                        gen.li(gen.para("Filter to 'Event publisher' or 'RIMD'.")),
                                        gen.li(gen.para("Use 'Find shortest path' to see step-by-step how e.g. an event publisher can be reached.")))),
                                    gen.readMore(listOf(
                                        gen.link("Code graph explainer video", LearnPages.Videos.Anchors.CodeGraphIntroduction),
                                        gen.link("Start code graph", LearnPages.WorkspaceWindow.Anchors.StartCodeGraphButton),
                                        gen.link("Invoke 'Find outbound flow'", LearnPages.ObjectView.Anchors.FindOutboundFlowMenuItem),
                                        gen.link("Flows window", LearnPages.FlowsWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Glossary—Code graph", LearnPages.Glossary.Anchors.CodeGraph),
                                        gen.link("Glossary—Flow", LearnPages.Glossary.Anchors.Flow),
                                        gen.link("Shortest path", LearnPages.FlowsWindow.Anchors.ShortestPath))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Empty));
                        // FindInboundFlowToDeclaration: mirrors the outbound entry block for
                        // block. It differs only in its texts and in linking the inbound-flow
                        // menu-item anchor instead of the outbound one. Keywords are ["graph"].
                        case FeatureEventKind.FindInboundFlowToDeclaration:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find inbound flow to declaration",
                                caption: "Backtrack flows to e.g. a procedure. Example usage: Find user actions that lead to the procedure getting called.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("To enable find flows, first build the code graph."),
                                    gen.para("Then run 'Find inbound flow to' on e.g. a procedure and explore the result:"),
                                    gen.ul(listOf(
                                        gen.li(gen.para("Collapse results as appropriate, e.g. to object member level.")),
                                        gen.li(gen.para("Filter to 'User action' to see which users actions can lead to the procedure getting called.")),
                                        gen.li(gen.para("Use 'Find shortest path' to see step-by-step how the user action can end up calling the procedure.")))),
                                    gen.readMore(listOf(
                                        gen.link("Code graph explainer video", LearnPages.Videos.Anchors.CodeGraphIntroduction),
                                        gen.link("Start code graph", LearnPages.WorkspaceWindow.Anchors.StartCodeGraphButton),
                                        gen.link("Invoke 'Find inbound flow'", LearnPages.ObjectView.Anchors.FindInboundFlowMenuItem),
                                        gen.link("Flows window", LearnPages.FlowsWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Glossary—Code graph", LearnPages.Glossary.Anchors.CodeGraph),
                                        gen.link("Glossary—Flow", LearnPages.Glossary.Anchors.Flow),
                                        gen.link("Shortest path", LearnPages.FlowsWindow.Anchors.ShortestPath))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Empty));
                        // FindShortestPath: two paragraphs, a read-more block of two flows-window
                        // links (shortest-path anchor and page), and a see-also block of five
                        // links also used by the flow entries. Keywords are ["graph"].
                        case FeatureEventKind.FindShortestPath:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find shortest path",
                                caption: "Find the shortest control flow path between a declaration (e.g. procedure) and a flow result node.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"No matter if you used 'Find inbound flow' or 'Find outbound flow', 'Find Shortest Path' shows you the shortest control
                        flow path between a start and an end point."),
                                    gen.para("Identify branching and looping statements to understand under which circumstances the flow is possible."),
                                    gen.readMore(listOf(
                                        gen.link("Shortest path", LearnPages.FlowsWindow.Anchors.ShortestPath),
                                        gen.link("Flows window", LearnPages.FlowsWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Code graph explainer video", LearnPages.Videos.Anchors.CodeGraphIntroduction),
                                        gen.link("Start code graph", LearnPages.WorkspaceWindow.Anchors.StartCodeGraphButton),
                                        gen.link("Invoke 'Find outbound flow'", LearnPages.ObjectView.Anchors.FindOutboundFlowMenuItem),
                                        gen.link("Glossary—Code graph", LearnPages.Glossary.Anchors.CodeGraph),
                                        gen.link("Glossary—Flow", LearnPages.Glossary.Anchors.Flow))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Empty));
                        // VisualizeInboundProceduralFlowGraph: four paragraphs and a four-item
                        // unordered list. Then comes a read-more link to the procedural-flow-graph
                        // window and four see-also links, ending with the glossary's RIMD anchor.
                        // Keywords are ["graph"; "visualization"].
                        case FeatureEventKind.VisualizeInboundProceduralFlowGraph:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Visualize inbound procedural flow-graph",
                                caption: "Gain insight into how a procedure or trigger may get called/executed.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"This visualization shows you how a procedure or trigger can be reached through other procedures and triggers as well as 
                        runtime/dispatch nodes such as database operations (RIMD) and user actions."),
                                    gen.para("To view the inbound procedural flow graph of a procedure or trigger, hold down the Shift key and click the little triangle/graph on the immediate insights line."),
                                    gen.para("This visualization goes in the same direction as 'Find Usages' but is in-depth rather than a single step."),
                                    gen.para("Here are some ways you can explore the graph:"),
                                    gen.ul(listOf(
                                        gen.li(gen.para(@"Pan and zoom")),
                                        gen.li(gen.para(@"Change the depth of the graph")),
                                        gen.li(gen.para(@"Use node tooltips to see context")),
                                        gen.li(gen.para(@"Click a node to navigate")))),
                                    gen.readMore(listOf(
                                            gen.link("Procedural flow graph", LearnPages.ProceduralFlowGraphWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Immediate insights", LearnPages.ObjectView.Anchors.ImmediateInsights),
                                        gen.link("Glossary—Code graph", LearnPages.Glossary.Anchors.CodeGraph),
                                        gen.link("Glossary—Flow", LearnPages.Glossary.Anchors.Flow),
                                        gen.link("Glossary—RIMD", LearnPages.Glossary.Anchors.Rimd))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Cons("visualization", FSharpList<string>.Empty)));
                        // VisualizeOutboundProceduralFlowGraph: the same layout as the inbound
                        // graph entry, but with three paragraphs instead of four. The four list
                        // items, read-more link and see-also links are identical. Keywords are
                        // ["graph"; "visualization"].
                        case FeatureEventKind.VisualizeOutboundProceduralFlowGraph:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Visualize outbound procedural flow-graph",
                                caption: "Gain insight into what may happen when the procedure/trigger is executed.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"From a starting point, this visualization shows you reachable procedures, triggers, and runtime/dispatch nodes
                    such as database operations (RIMD), user actions and explicit commit calls."),
                                    gen.para(@"To view the outbound procedural flow graph of a procedure or trigger, click the little triangle/graph on the immediate insights line."),
                                    gen.para("Here are some ways you can explore the graph:"),
                                    gen.ul(listOf(
                                        gen.li(gen.para(@"Pan and zoom")),
                                        gen.li(gen.para(@"Change the depth of the graph")),
                                        gen.li(gen.para(@"Use node tooltips to see context")),
                                        gen.li(gen.para(@"Click a node to navigate")))),
                                    gen.readMore(listOf(
                                            gen.link("Procedural flow graph", LearnPages.ProceduralFlowGraphWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Immediate insights", LearnPages.ObjectView.Anchors.ImmediateInsights),
                                        gen.link("Glossary—Code graph", LearnPages.Glossary.Anchors.CodeGraph),
                                        gen.link("Glossary—Flow", LearnPages.Glossary.Anchors.Flow),
                                        gen.link("Glossary—RIMD", LearnPages.Glossary.Anchors.Rimd))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Cons("visualization", FSharpList<string>.Empty)));
                        // FindReachableCommittingProcedures: three verbatim paragraphs, a
                        // read-more link to the flows window, and see-also links to the
                        // immediate-insights anchor and the outbound-flow menu item. Keywords are
                        // ["graph"].
                        case FeatureEventKind.FindReachableCommittingProcedures:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find reachable committing procedures",
                                caption: "From a procedure or trigger, show which reachable procedures and triggers explicitly perform a commit.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"When a procedure or trigger is marked with 'Commit' as immediate insights, use this feature to
                    find out where the commits calls actually occur."),
                                    gen.para(@"Invoke this feature from the context menu on immediate insights."),
                                    gen.para(@"In the result window you can use 'Find shortest path' to view procedure-level steps from the original procedure or trigger."),
                                    gen.readMore(listOf(
                                            gen.link("Flows window", LearnPages.FlowsWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Immediate insights", LearnPages.ObjectView.Anchors.ImmediateInsights),
                                        gen.link("Find outbound flow", LearnPages.ObjectView.Anchors.FindOutboundFlowMenuItem))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Empty));
                        // FindReachableRimdDatabaseOperations: three verbatim paragraphs and a
                        // read-more link to the RIMD overview window. Three see-also links follow,
                        // ending with the glossary's RIMD anchor. Keywords are ["graph"; "table"].
                        case FeatureEventKind.FindReachableRimdDatabaseOperations:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find RIMD 'signature' of procedure/trigger",
                                caption: "For a procedure or trigger, show how tables could be used (RIMD) when the procedure or trigger is executed.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"When a procedure or trigger is marked with database operations (RIMD) as immediate insights, use this feature to
                    get a per table overview."),
                                    gen.para(@"Invoke this feature from the context menu on immediate insights."),
                                    gen.para(@"In the result window you can use 'Find reachable RIMD invocation sites' to find where these operations can happen."),
                                    gen.readMore(listOf(
                                            gen.link("RIMD overview", LearnPages.RimdOverviewWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Immediate insights", LearnPages.ObjectView.Anchors.ImmediateInsights),
                                        gen.link("Find outbound flow", LearnPages.ObjectView.Anchors.FindOutboundFlowMenuItem),
                                        gen.link("Glossary—RIMD", LearnPages.Glossary.Anchors.Rimd))))),
                                keywords: FSharpList<string>.Cons("graph", FSharpList<string>.Cons("table", FSharpList<string>.Empty)));
                        // FindObjectUsages: three paragraphs, a read-more link to the usages
                        // window, and see-also links to the dependency-view page and the
                        // built-in-function-usages window. Keywords are empty.
                        case FeatureEventKind.FindObjectUsages:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find object usages",
                                caption: "Find where objects  are referenced.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Right-click an object and use the context menu to find all references to an object."),
                                    gen.para("An alternative to this is to use the Dependency view."),
                                    gen.para("To find where a built-in function is used on an object, e.g. where Insert is called on a record,\r\n                        use Find built-in function usages."),
                                    gen.readMore(listOf(gen.link("Find object usages", LearnPages.UsagesWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Dependency view", LearnPages.DependencyView.Link),
                                        gen.link("Find built-in function usages", LearnPages.BuiltInFunctionUsagesWindow.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // FindDeclarationUsages: three paragraphs, a two-link read-more block
                        // (find-usages menu anchor and usages-window page), and a see-also link to
                        // the flows window. Keywords are empty.
                        case FeatureEventKind.FindDeclarationUsages:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find declaration usages",
                                caption: "Find usages of any declaration. This helps you understand how e.g. a procedure or a key is used.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Find usages of any declaration, also keys, across the whole solution."),
                                    gen.para("Left-click a declaration identifier in the object view or right-click the identifier in the\r\n                        object outline to activate the context-menu."),
                                    gen.para("Alternatively, to see the whole flow leading e.g. a trigger getting called, use the 'Find inbound flow' function."),
                                    gen.readMore(listOf(
                                        gen.link("Invoke find usages", LearnPages.ObjectView.Anchors.FindUsagesMenuItem),
                                        gen.link("Usages window", LearnPages.UsagesWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Flows window", LearnPages.FlowsWindow.Link))))),
                                keywords: FSharpList<string>.Empty);
                        // FindBuiltInFunctionUsages: four paragraphs, a read-more link to the
                        // built-in-function-usages window, and two see-also links (RIMD overview
                        // window and glossary RIMD anchor). Keywords are ["built-in"].
                        case FeatureEventKind.FindBuiltInFunctionUsages:
                        // The second paragraph mixes escaped CR LF pairs with trailing spaces in a
                        // regular string. All of that whitespace reaches para unchanged.
                        return new FeatureInformation(
                                feature: feature,
                                title: "Find built-in function usages",
                                caption: "Find where a built-in function is used on an object instance, e.g. 'Insert' on a certain table.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("How did we get this data into the database?"),
                                    gen.para("Find system \r\n                        function usages allows you to quickly answer questions like the one above. \r\n                        Select which instance methods you search for."),
                                    gen.para("For table functions like Insert, save time by narrowing the result to non-temporary records."),
                                    gen.para("Tip: If you want to find database operations (Read, Insert, Modify and Delete – RIMD) potentially caused\r\n                        by a given procedure or trigger, then use 'Find outbound flow'."),
                                    gen.readMore(listOf(gen.link("Find built-in function usages", LearnPages.BuiltInFunctionUsagesWindow.Link))),
                                    gen.seeAlso(listOf(
                                        gen.link("Flows from - RIMD analysis", LearnPages.RimdOverviewWindow.Link),
                                        gen.link("Glossary—RIMD", LearnPages.Glossary.Anchors.Rimd))))),
                                keywords: FSharpList<string>.Cons("built-in", FSharpList<string>.Empty));
                        // UsagesFieldFilterWindow: two short verbatim paragraphs, a read-more link
                        // to the usages window's field-filter anchor, and a see-also link to the
                        // usages-window page. Keywords are empty.
                        case FeatureEventKind.UsagesFieldFilterWindow:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Filter field usages (assign vs. read)",
                                caption: "Filter field usages to where the field is assigned.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"Where is a field assigned to a (new) value?"),
                                    gen.para(@"Filter field usages to where a field is assigned a value."),
                                    gen.readMore(listOf(
                                        gen.link("Show where assigned", LearnPages.UsagesWindow.Anchors.FieldFilterFilter))),
                                    gen.seeAlso(listOf(
                                        gen.link("Usages window", LearnPages.UsagesWindow.Link))))),
                                        keywords: FSharpList<string>.Empty);
                        // UsagesTemporaryFilterWindow: one paragraph and one read-more link to the
                        // usages window's temporary-record-filter anchor. There is no see-also
                        // block. Keywords are empty.
                        case FeatureEventKind.UsagesTemporaryFilterWindow:
                        return new FeatureInformation(
                                    feature: feature,
                                    title: "Filter record usages to temporary/non-temporary",
                                    caption: "Zoom in on real (not temporary) usages of record built-in functions.",
                                    document: gen.doc(listOf<Block>(
                                        gen.para("Filter usages of record built-in functions (such as 'Insert') to where the record is 'real' (not temporary)."),
                                        gen.readMore(listOf(
                                            gen.link("Usages temporary filter", LearnPages.UsagesWindow.Anchors.TemporaryRecordFilter))))),
                                    keywords: FSharpList<string>.Empty);
                        // UsagesCopyToClipboardWindow: two paragraphs, the second verbatim, and a
                        // read-more link to the usages window's copy-to-clipboard anchor. Keywords
                        // are empty.
                        case FeatureEventKind.UsagesCopyToClipboardWindow:
                        return new FeatureInformation(
                                        feature: feature,
                                        title: "Copy usages to clipboard",
                                        caption: "Copy usages to clipboard to share or analyze further",
                                        document: gen.doc(listOf<Block>(
                                                gen.para("From the usages window, copy the result to your clipboard and paste into e.g. Excel."),
                                                gen.para(@"This provides an easy way to share a set of usages with a colleague
                        or write your own analysis comments."),
                                                gen.readMore(listOf(
                                                    gen.link("Copy usages to clipboard", LearnPages.UsagesWindow.Anchors.CopyToClipboard))))),
                                        keywords: FSharpList<string>.Empty);
                        // GoToDefinition: the smallest document in the switch, one paragraph and
                        // no link blocks. Keywords are empty.
                        case FeatureEventKind.GoToDefinition:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Go to object",
                                caption: "Navigate to an object",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Click any object reference to navigate to the object definition."))),
                                        keywords: FSharpList<string>.Empty);
                        // NavigateFromVisualStudioCode: three paragraphs, a two-link read-more
                        // block (connector page and the workspace window's reload-button anchor),
                        // and a see-also link to the go-to-line anchor. Keywords are empty.
                        case FeatureEventKind.NavigateFromVisualStudioCode:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Navigate from Visual Studio Code",
                                caption: "Navigate to a code line in Prism from Visual Studio Code via the Prism for AL Connector",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Browse and analyse in Prism—edit in Visual Studio Code!"),
                                    gen.para(@"Install our Visual Studio Code extension, Prism for AL Connector, from Visual Studio Marketplace to
                        enable easy navigation from a code line in Visual Studio Code directly to Prism for AL."),
                                    gen.para(@"Prism is insulated from code changes made in Visual Studio Code (or any other tool).
                        Use the reload button to refresh the solution in Prism."),
                                    gen.readMore(listOf(
                                            gen.link("Prism for AL Connector", LearnPages.PrismForALConnector.Link),
                                            gen.link("Reload workspace", LearnPages.WorkspaceWindow.Anchors.ReloadButton))),
                                    gen.seeAlso(listOf(
                                            gen.link("Go to line in Visual Studio Code", LearnPages.WorkspaceWindow.Anchors.GoToLineInVsCodeMenuItem))))),
                                keywords: FSharpList<string>.Empty);
                        // CopyCodeLines: one paragraph, a read-more link to the select-and-copy
                        // anchor, and see-also links to the two copy-to-clipboard menu anchors.
                        // Keywords are empty.
                        case FeatureEventKind.CopyCodeLines:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Select code lines",
                                caption: "Select code lines to enable copying or to simply bookmark the lines",
                                document: gen.doc(listOf<Block>(
                                    gen.para("To select code lines, right-click the start of a code line just right to the line number."),
                                    gen.readMore(listOf(
                                            gen.link("Select code lines", LearnPages.ObjectView.Anchors.SelectAndCopyCode))),
                                    gen.seeAlso(listOf(
                                            gen.link("Copy code to clipboard", LearnPages.ObjectView.Anchors.CopyCodeToClipboardNoContextMenuItem),
                                            gen.link("Copy code to clipboard with context", LearnPages.ObjectView.Anchors.CopyCodeToClipboardMenuItem))))),
                                        keywords: FSharpList<string>.Empty);
                        // CopyCodeLineToClipboardNoContext: two paragraphs, then a single
                        // read-more block with the same three anchors that CopyCodeLines splits
                        // between read-more and see-also. Keywords are empty.
                        case FeatureEventKind.CopyCodeLineToClipboardNoContext:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Copy code line to clipboard",
                                caption: "Copy lines of code to share or document.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"Copy code lines to the clipboard when you want to share some code with a colleague or
                        build some documentation."),
                                    gen.para(" You can copy code with or without context."),
                                    gen.readMore(listOf(
                                        gen.link("Select code lines", LearnPages.ObjectView.Anchors.SelectAndCopyCode),
                                        gen.link("Copy code to clipboard", LearnPages.ObjectView.Anchors.CopyCodeToClipboardNoContextMenuItem),
                                        gen.link("Copy code to clipboard with context", LearnPages.ObjectView.Anchors.CopyCodeToClipboardMenuItem))))),
                                keywords: FSharpList<string>.Empty);
                        // CopyCodeLinesToNewWindow: three paragraphs, a read-more link to the
                        // copy-to-new-window menu anchor, and a see-also link to the
                        // select-and-copy anchor. Keywords are empty.
                        case FeatureEventKind.CopyCodeLinesToNewWindow:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Copy selected code lines to new window",
                                caption: "Copy selected code lines to a new window to collect key code fragments.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"Copy code lines to a new window to build a collection of code fragments that is relevant for
                        your current work."),
                                    gen.para("You can write a comment about the copied code in the new window."),
                                    gen.para("To share or build documentation, copy to clipboard."),
                                    gen.readMore(listOf(gen.link("Copy code to new window", LearnPages.ObjectView.Anchors.CopyCodeToNewWindowMenuItem))),
                                    gen.seeAlso(listOf(gen.link("Select code lines", LearnPages.ObjectView.Anchors.SelectAndCopyCode))))),
                                keywords: FSharpList<string>.Empty);
                        // GoToLineInVSCode: three verbatim paragraphs and one read-more link to
                        // the workspace window's go-to-line anchor, which SourceView and
                        // NavigateFromVisualStudioCode also link. Keywords are empty.
                        case FeatureEventKind.GoToLineInVSCode:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Go to line in Visual Studio Code",
                                caption: "Navigate to a line in Visual Studio Code",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"Navigate to a line of code in Visual Studio Code when you want to
                        add or change code."),
                                    gen.para(@"Notice that navigation to non-workspace object (i.e. objects defined in .app files) requires our
                        Visual Studio Code extension, Prism for AL Connector."),
                                    gen.para(@"Likewise, navigation the other way—from Visual Studio Code to Prism—also requires the Prism for AL Connector."),
                                    gen.readMore(listOf(
                                            gen.link("Go to line in Visual Studio Code", LearnPages.WorkspaceWindow.Anchors.GoToLineInVsCodeMenuItem))))),
                                keywords: FSharpList<string>.Empty);
                        // EventTriggersAreShownWhenSubscribed: four paragraphs and no link blocks.
                        // The last paragraph names the user action that marks the feature as used,
                        // but nothing in Generate records usage; it only builds text. Keywords are
                        // empty.
                        case FeatureEventKind.EventTriggersAreShownWhenSubscribed:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Trigger events are shown when subscribed",
                                caption: "Database and page trigger events are displayed when subscribers exist—use 'Find usages' to find subscribers.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Inspect shortcuts at object top to discover that object level trigger events are subscribed—click to navigate."),
                                    gen.para(@"The user interface displays database and page trigger events (both at object level and at field/action level) when
                        subscribers exist."),
                                    gen.para(@"Use 'Find usages' to find all subscribers."),
                                    gen.para(@"This feature is marked as used when you have used the context menu on a trigger event."))),
                                        keywords: FSharpList<string>.Empty);
                        // ExtendedViewImportedDeclaration: four paragraphs and a read-more link to
                        // the extended-view page, which OutlineSettings also links. Keywords are
                        // empty.
                        case FeatureEventKind.ExtendedViewImportedDeclaration:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Declarations inlining (extended view)",
                                caption: "In the extended view mode, base objects are displayed with declarations from extending objects merged in.",
                                document: gen.doc(listOf<Block>(
                                    gen.para(@"When in 'Extended' object view mode, the base object includes declarations from all its extensions.
                        Each imported declaration is marked with an 'import arrow'."),
                                    gen.para("Hover over the 'import arrow' to see in which object extension the declaration originates from."),
                                    gen.para("Click on the 'import arrow' to navigate to the declaration in the object extension."),
                                    gen.para("This feature is marked as used when you have seen the tooltip on the 'import arrow'."),
                                    gen.readMore(listOf(gen.link("Extended view", LearnPages.ExtendedView.Link))))),
                                        keywords: FSharpList<string>.Empty);
                        // ShowSubscriberSourceCode: a lead paragraph and a five-item unordered
                        // list of places where generation can be invoked. Two closing paragraphs
                        // follow, with no link blocks. Keywords are ["event"; "subscriber"].
                        case FeatureEventKind.ShowSubscriberSourceCode:
                        return new FeatureInformation(
                                feature: feature,
                                title: "Generate event subscriber code",
                                caption: "Generate event subscriber source code for event publishers and database/page trigger events.",
                                document: gen.doc(listOf<Block>(
                                    gen.para("Invoke event subscriber source generations from:"),
                                    gen.ul(listOf(
                                        gen.li(gen.para("Event publisher procedures (context menu)")),
                                        gen.li(gen.para("Tables for object-level table trigger events (button)")),
                                        gen.li(gen.para("Table fields for field-level table trigger events (context menu)")),
                                        gen.li(gen.para("Pages for object-level page trigger events (button)")),
                                        gen.li(gen.para("Page fields and actions for field-level page trigger events (context menu")))),
                                    gen.para("Adjust the source code generation options and copy the subscriber code to the clipboard."),
                                    gen.para("Navigate to Visual Studio Code and paste in the subscriber code."))),
                                        keywords: FSharpList<string>.Cons("event", FSharpList<string>.Cons("subscriber", FSharpList<string>.Empty)));
                        // Reached by any FeatureEventKind value without a case above, including a
                        // number cast to the enum that names no member. A new enum member needs a
                        // matching case here, or Generate throws for it.
                        default:
                        // MatchFailureException is the F# core exception for an unmatched pattern.
                        // Its location string and two integers are fixed and do not depend on the
                        // feature passed in.
                        throw new MatchFailureException(@"C:\workspace\repos\vallavan-prism\PrismForAL\src\Prism.Core\FeatureInformation.fs", 124, 14);
        }
    }


    /// <summary>
    /// Builds one clickable Hyperlink: text becomes its single Run, resource is resolved to a Uri
    /// once, and a click runs a command that passes that Uri to dialogService.OpenUri. Each call
    /// returns a new element. This is required because a WPF inline can belong to only one parent,
    /// so linking the same resource twice needs two Hyperlinks.
    /// </summary>
    internal Hyperlink link(string text, PageResource resource)
    {
        // The Uri is resolved when the link is built, not when it is clicked. A later change to
        // the current site object therefore does not alter links already built.
        Uri uri = VallavanSite.Current.LearnResource(resource);
        // The hyperlink is created without its own NavigateUri. Clicking works only through the
        // Command set below.
        Hyperlink hyperlink = new Hyperlink();
        // Looks up a Style keyed "DefaultHyperlink" in the current application's resources. The
        // result is an F# option, and F# represents its None value as null, which is why the next
        // line compares with null rather than testing IsSome.
        FSharpOption<Style> style = ApplicationWindowExtensions.TryFindResource<Style>(Application.Current, "DefaultHyperlink", null);
        // When no such style resource is found, the hyperlink keeps the default WPF hyperlink
        // style and the rest of the method still runs.
        if (style != null) {
            // Value is read only after the null check, so a missing style never reaches this
            // assignment.
            hyperlink.Style = style.Value;
        }
        // The text is wrapped in a single Run, so it is shown as plain text with no further inline
        // formatting.
        hyperlink.Inlines.Add(new Run(text));
        // FuncConvert.FromAction wraps the C# lambda as an F# function returning unit, in the form
        // Command.Sync takes. The lambda ignores its command parameter, closes over uri from this
        // call, and reads dialogService through this on each click. Every click therefore opens
        // the same Uri with whatever service is assigned at that moment.
        hyperlink.Command = Command.Sync<object>(FuncConvert.FromAction<object>(_ => dialogService.OpenUri(uri)), null);
        // The caller places the returned Hyperlink into an F# list via listOf, typically for
        // readMore or seeAlso.
        return hyperlink;
    }
}
}
