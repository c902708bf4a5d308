/*
 * Turns a FeatureEventKind into a FeatureInformation help entry: the kind's metadata, a title, a
 * one-line summary, a rich WPF document and, for some kinds, extra trailing strings. Generate
 * holds all of the entry text in one switch expression. It builds each document by nesting helper
 * calls such as doc, para, ul, li, readMore and seeAlso around hyperlinks made by link. link aims
 * each hyperlink at an anchor on the Learn site taken from VallavanSite.Current, applies the
 * shared hyperlink style when the application defines one, and sends clicks to followLink through
 * a command. Nothing is cached, so each call builds new WPF objects, and those objects are tied to
 * the thread that created them.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Run = System.Windows.Documents.Run;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// The `FeatureInformationGenerator` class generates `FeatureInformation`
/// objects based on the specified `FeatureEventKind`. It contains a method called `Generate` that takes a
/// `FeatureEventKind` as input and returns a `FeatureInformation` object with details about the specified
/// feature event.
/// </summary>
[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class FeatureInformationGenerator
{
    /// <summary>
    /// Internal rather than private, so other code in the same assembly can read or assign it. It
    /// is a field without an initializer, so it holds null until some code assigns it.
    /// </summary>
    internal IDialogService dialogService;

    /// <summary>
    /// Every arm passes the same feature value to FeatureEventKindMetadata.Find, so the metadata
    /// always belongs to the requested kind. The rest of each arm is literal text plus a document
    /// whose inner para, li and link calls run before the doc call that wraps them. For example,
    /// GoToObject yields the title "Go to object", the summary "Navigate to an object", a
    /// one-paragraph document and no trailing strings. A kind without an arm reaches the discard
    /// arm and throws MatchFailureException, and so does an integer cast to the enum that has no
    /// named member, so a new kind needs its own arm here.
    /// </summary>
    public FeatureInformation Generate(FeatureEventKind feature) => feature switch {
        FeatureEventKind.OpenWorkspace =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Open workspace",
                "Open a workspace to explore and analyze a solution.",
                doc(para("You can open a .code-workspace file, a folder, or a single package (.app file.)"),
                    para("The folder option offers great flexibility and can open e.g. a full solution downloaded\r\n" +
                         "                        with DownLoad-Artifacts from Microsoft's artifact repository."),
                    readMore(
                        link("Open workspace", "open-workspace"), link("Open folder", "open-folder"),
                        link("Open package", "open-package")))),

        FeatureEventKind.OpenFromBc =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Open from BC",
                "Open a workspace from a Business Central instance.",
                doc(para("View the full solution of a running Business Central instance."),
                    para("To get started, simply paste in the URL of any cloud or on-premises Business Central instance.\r\n" +
                         "                        Prism for AL will\r\n" +
                         "                        download all published apps to a directory of your choice and then analyze and show the solution."),
                    para(
                        "When you later reopen the solution, Prism for AL will ask you if you want to re-download the apps.")),
                "BC", "instance"
            ),

        FeatureEventKind.GoToObject =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Go to object", "Navigate to an object",
                doc(para("Click any object reference to navigate to the object definition."))),

        FeatureEventKind.RemoteNavigation =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Navigate from Visual Studio Code",
                "Navigate to a code line in Prism from Visual Studio Code via the Prism for AL Connector",
                doc(para("Browse and analyse in Prism—edit in Visual Studio Code!"),
                    para("Install our Visual Studio Code extension, Prism for AL Connector, from Visual Studio Marketplace to\r\n" +
                         "                        enable easy navigation from a code line in Visual Studio Code directly to Prism for AL."),
                    para("Prism is insulated from code changes made in Visual Studio Code (or any other tool).\r\n" +
                         "                        Use the reload button to refresh the solution in Prism."),
                    readMore(
                        link("Prism for AL Connector", "prism-for-al-connector"),
                        link("Reload workspace", "reload")
                    ))),

        FeatureEventKind.CodeLineMarking =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Select code lines", "Select code lines to enable copying or to simply bookmark the lines",
                doc(para("To select code lines, right-click the start of a code line just right to the line number."),
                    readMore(link("Select code lines", "select-code-lines")),
                    seeAlso(link("Copy code to clipboard", "copy-code-to-clipboard-without-context"),
                        link("Copy code to clipboard with context", "copy-code-to-clipboard")))),

        FeatureEventKind.CodelineCopyToClipboard =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Copy code line to clipboard",
                "Copy lines of code to share or document.",
                doc(para("Copy code lines to the clipboard when you want to share some code with a colleague or\r\n" +
                         "                        build some documentation."), para(""" You can copy code with or without context."""),
                    readMore(link("Copy code to clipboard", "copy-code-to-clipboard-without-context"),
                        link("Copy code to clipboard with context", "copy-code-to-clipboard")),
                    seeAlso(link("Select code lines", "select-code-lines")))),

        FeatureEventKind.CodelineCopyToNewWindow =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Copy selected code lines to new window",
                "Copy selected code lines to a new window to collect key code fragments.",
                doc(para("Copy code lines to a new window to build a collection of code fragments that is relevant for\r\n" +
                         "                        your current work."), para("You can write a comment about the copied code in the new window."),
                    para("""
                         To share or build documentation, copy to clipboard.
                         """), readMore(link("Copy code to new window", "copy-code-to-new-window")),
                    seeAlso(link("Select code lines", "select-code-lines")))),

        FeatureEventKind.GoToLineInVsCode =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Go to line in Visual Studio Code",
                "Navigate to a line in Visual Studio Code",
                doc(para("Navigate to a line of code in Visual Studio Code when you want to\r\n" +
                         "                        add or change code."),
                    para("Notice that navigation to non-workspace object (i.e. objects defined in .app files) requires our\r\n" +
                         "                        Visual Studio Code extension, Prism for AL Connector."),
                    para("Likewise, navigation the other way—from Visual Studio Code to Prism—also requires the Prism for AL Connector."),
                    readMore(link("Go to line in Visual Studio Code", "go-to-line-in-vscode")))),

        FeatureEventKind.FindObjectUsages =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find object usages",
                "Find where objects  are referenced.",
                doc(para("Right-click an object and use the context menu to find all references to an object."),
                    para("An alternative to this is to use the Dependency view."),
                    para("To find where a built-in function is used on an object, e.g. where Insert is called on a record,\r\n" +
                         "                        use Find built-in function usages."),
                    readMore(link("Find object usages", "workspace-windows_usages")),
                    seeAlso(link("Dependency view", "workspace-windows_dependencies-view"),
                        link("Find built-in function usages",
                            "workspace-windows_find-system-function-usages")))),

        FeatureEventKind.FindDeclarationUsages =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find declaration usages",
                "Find usages of any declaration. This helps you understand how e.g. a procedure or a key is used.",
                doc(para("Find usages of any declaration, also keys, across the whole solution."),
                    para("Left-click a declaration identifier in the object view or right-click the identifier in the\r\n" +
                         "                        object outline to activate the context-menu."),
                    para("Alternatively, to see the whole flow leading e.g. a trigger getting called, use the 'Find inbound flow' function."),
                    readMore(link("Invoke find usages", "invoke-find-usages"),
                        link("Usages window", "workspace-windows_usages")),
                    seeAlso(link("Flows window", "workspace-windows_flows")))),

        FeatureEventKind.FindBuiltInFunctionObjectUsages =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find built-in function usages",
                "Find where a built-in function is used on an object instance, e.g. 'Insert' on a certain table.",
                doc(para("How did we get this data into the database?"),
                    para("Find system \r\n" +
                         "                        function usages allows you to quickly answer questions like the one above. \r\n" +
                         "                        Select which instance methods you search for."
                    ),
                    para("For table functions like Insert, save time by narrowing the result to non-temporary records."),
                    para("Tip: If you want to find database operations (Read, Insert, Modify and Delete – RIMD) potentially caused\r\n" +
                         "                        by a given procedure or trigger, then use 'Find outbound flow'."),
                    readMore(link("Find built-in function usages", "find-system-function-usages")),
                    seeAlso(link("Flows from - RIMD analysis", "graph-rimd-analysis"),
                        link("Glossary—RIMD", "glossary-rimd"))),
                "built-in"),

        FeatureEventKind.FindFlowsTo =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find inbound flow to declaration",
                "Backtrack flows to e.g. a procedure. Example usage: Find user actions that lead to the procedure getting called.",
                doc(para("To enable find flows, first build the code graph."),
                    para("Then run 'Find inbound flow to' on e.g. a procedure and explore the result:"),
                    ul(li(para("Collapse results as appropriate, e.g. to object member level.")),
                        li(para("Filter to 'User action' to see which users actions can lead to the procedure getting called.")),
                        li(para("Use 'Find shortest path' to see step-by-step how the user action can end up calling the procedure."
                        ))),
                    readMore(link("Code graph explainer video", "videos_code-graph-explainer"),
                        link("Build code graph", "build-graph"),
                        link("Invoke 'Find inbound flow'", "find-flows-to"),
                        link("Flows window", "workspace-windows_flows")),
                    seeAlso(link("Glossary—Code graph", "glossary-code-graph"),
                        link("Glossary—Flow", "glossary-flow"),
                        link("Shortest path", "find-shortest-path"))),
                "graph"
            ),

        FeatureEventKind.FindFlowsFrom =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find outbound flow from declaration",
                "Reachable code from e.g. a procedure. Example usages: Find event publishers or database operations (RIMD) reachable from procedure.",
                doc(para("To enable find flows, first build the code graph."),
                    para("Then run 'Find outbound flow from' on e.g. a procedure and explore the result:"),
                    ul(li(para("Collapse results as appropriate, e.g. to object member level.")),
                        li(para("Filter to 'Event publisher' or 'RIMD'.")),
                        li(para("Use 'Find shortest path' to see step-by-step how e.g. an event publisher can be reached."))),
                    readMore(link("Code graph explainer video", "videos_code-graph-explainer"),
                        link("Build code graph", "build-graph"),
                        link("Invoke 'Find outbound flow'", "find-flows-from"),
                        link("Flows window", "workspace-windows_flows")),
                    seeAlso(link("Glossary—Code graph", "glossary-code-graph"),
                        link("Glossary—Flow", "glossary-flow"),
                        link("Shortest path", "find-shortest-path"))),
                "graph"
            ),

        FeatureEventKind.FindShortestPath =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find shortest path",
                "Find the shortest control flow path between a declaration (e.g. procedure) and a flow result node.",
                doc(para("No matter if you used 'Find inbound flow' or 'Find outbound flow', 'Find Shortest Path' shows you the shortest control\r\n" +
                         "                        flow path between a start and an end point."),
                    para("Identify branching and looping statements to understand under which circumstances the flow is possible."),
                    readMore(link("Shortest path", "find-shortest-path"), link("Flows window", "workspace-windows_flows")),
                    seeAlso(link("Code graph explainer video", "videos_code-graph-explainer"),
                        link("Build code graph", "build-graph"),
                        link("Invoke 'Find outbound flow'", "find-flows-from"),
                        link("Glossary—Code graph", "glossary-code-graph"),
                        link("Glossary—Flow", "glossary-flow"))),
                "graph"
            ),

        FeatureEventKind.InboundProceduralFlowGraph =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Visualize inbound procedural flow-graph",
                "Gain insight into how a procedure or trigger may get called/executed.",
                doc(
                    para("This visualization shows you how a procedure or trigger can be reached through other procedures and triggers as well as \r\n" +
                         "                        runtime/dispatch nodes such as database operations (RIMD) and user actions."),
                    para("To view the inbound procedural flow graph of a procedure or trigger, hold down the Shift key and click the little triangle/graph on the immediate insights line."),
                    para("This visualization goes in the same direction as 'Find Usages' but is in-depth rather than a single step."),
                    para("Here are some ways you can explore the graph:"),
                    ul(li(para("Pan and zoom")), li(para("Change the depth of the graph")),
                        li(para("Use node tooltips to see context")), li(para("Click a node to navigate"))),
                    readMore(link("Procedural flow graph", "workspace-windows_procedural-flow-graph")),
                    seeAlso(link("Immediate insights", "immediate-insights"),
                        link("Glossary—Code graph", "glossary-code-graph"),
                        link("Glossary—Flow", "glossary-flow"),
                        link("Glossary—RIMD", "glossary-rimd"))
                ),
                "graph", "visualization"
            ),

        FeatureEventKind.OutboundProceduralFlowGraph =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Visualize outbound procedural flow-graph",
                "Gain insight into what may happen when the procedure/trigger is executed.",
                doc(
                    para("From a starting point, this visualization shows you reachable procedures, triggers, and runtime/dispatch nodes\r\n" +
                         "                    such as database operations (RIMD), user actions and explicit commit calls."),
                    para("To view the outbound procedural flow graph of a procedure or trigger, click the little triangle/graph on the immediate insights line."),
                    para("Here are some ways you can explore the graph:"),
                    ul(li(para("Pan and zoom")), li(para("Change the depth of the graph")),
                        li(para("Use node tooltips to see context")), li(para("Click a node to navigate"))),
                    readMore(link("Procedural flow graph", "workspace-windows_procedural-flow-graph")),
                    seeAlso(link("Immediate insights", "immediate-insights"),
                        link("Glossary—Code graph", "glossary-code-graph"),
                        link("Glossary—Flow", "glossary-flow"),
                        link("Glossary—RIMD", "glossary-rimd"))
                ),
                "graph", "visualization"
            ),

        FeatureEventKind.FindReachableCommitting =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find reachable committing procedures",
                "From a procedure or trigger, show which reachable procedures and triggers explicitly perform a commit.",
                doc(
                    para("When a procedure or trigger is marked with 'Commit' as immediate insights, use this feature to\r\n" +
                         "                    find out where the commits calls actually occur."),
                    para(
                        "Invoke this feature from the context menu on immediate insights."),
                    para(
                        "In the result window you can use 'Find shortest path' to view procedure-level steps from the original procedure or trigger."),
                    readMore(link("Flows window", "workspace-windows_flows")),
                    seeAlso(link("Immediate insights", "immediate-insights"),
                        link("Find outbound flow", "find-flows-from"))
                ),
                "graph"
            ),

        FeatureEventKind.RimdOverview =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Find RIMD 'signature' of procedure/trigger",
                "For a procedure or trigger, show how tables could be used (RIMD) when the procedure or trigger is executed.",
                doc(
                    para("When a procedure or trigger is marked with database operations (RIMD) as immediate insights, use this feature to\r\n" +
                         "                    get a per table overview."),
                    para(
                        "Invoke this feature from the context menu on immediate insights."),
                    para(
                        "In the result window you can use 'Find reachable RIMD invocation sites' to find where these operations can happen."),
                    readMore(link("RIMD overview", "workspace-windows_rimd-overview")),
                    seeAlso(link("Immediate insights", "immediate-insights"),
                        link("Find outbound flow", "find-flows-from"),
                        link("Glossary—RIMD", "glossary-rimd"))
                ),
                "graph", "table"
            ),

        FeatureEventKind.UsagesFieldFilterChange =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Filter field usages (assign vs. read)", "Filter field usages to where the field is assigned.",
                doc(para("Where is a field assigned to a (new) value?"),
                    para("Filter field usages to where a field is assigned a value."),
                    readMore(link("Show where assigned", "usages-field-filter")),
                    seeAlso(link("Usages window", "workspace-windows_usages"))
                )
            ),

        FeatureEventKind.UsagesTemporaryFilterChange =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Filter record usages to temporary/non-temporary",
                "Zoom in on real (not temporary) usages of record built-in functions.",
                doc(para(
                        "Filter usages of record built-in functions (such as 'Insert') to where the record is 'real' (not temporary)."),
                    readMore(link("Usages temporary filter", "usages-temporary-filter"))
                )
            ),

        FeatureEventKind.UsagesCopyToClipboard =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Copy usages to clipboard", "Copy usages to clipboard to share or analyze further",
                doc(
                    para(
                        "From the usages window, copy the result to your clipboard and paste into e.g. Excel."),
                    para("This provides an easy way to share a set of usages with a colleague\r\n" +
                         "                        or write your own analysis comments."),
                    readMore(link("Copy usages to clipboard", "usages-copy-to-clipboard"))
                )
            ),

        FeatureEventKind.NamespaceToNamespaceObjectUsages =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Explore namespaces",
                "Explore namespaces, their objects and dependencies.",
                doc(para(
                        "To explore namespaces, their objects and dependencies, go to the namespaces page or click\r\n" +
                        "                          a namespace declaration or a using declaration."),
                    para(
                        "For a selected namespace (the list on the left), view (on the right side):"),
                    ol(li(para("Key metrics")), li(para(
                        "Objects defined in the namespace.")), li(para(
                        "Usings: Which namespaces the selected namespace uses.")), li(para(
                        "Usages: Which namespaces use the selected namespace."))),
                    para("In the Usings and Usages tabs, double-click to drill down to the object level.\r\n" +
                         "                          This will show you pairs of objects in the source and target namespaces where the\r\n" +
                         "                          source object refers to the target object."), para("""
                         For a pair of such objects, double-click to find references to the target object in the source object.
                         """)
                ),
                "Namespace"
            ),

        FeatureEventKind.TransferFields =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "View TransferFields mapping",
                "Provides an overview of which fields are mapped by the TransferFields function.",
                doc(para("Fields not mapped correctly?"),
                    para("The mapping indicates which fields are mapped and when mapped fields have a type mismatch."),
                    para(
                        "This feature is enabled when the source and target tables are different, only."),
                    readMore(link("TransferFields mapping",
                        "workspace-windows_fieldtransfer-mappings"))
                ), "table"
            ),

        FeatureEventKind.GoToPrismPath =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Go to Prism path",
                "Navigates to the declaration that the Prism path points to.",
                doc(para(
                        "Prism Path is a URI format for Prism code links. Prism path URIs are prefixed\r\n" +
                        "                        with 'prism:'. First open the context menu for any declaration or object and select\r\n" +
                        "                        'Copy Prism Path to Clipboard'. Next, press Ctrl+Shift+G to open the 'Go To Prism Path'\r\n" +
                        "                        window. Here you can enter the Prism path and press Enter to navigate to the path."),
                    para("Prism paths are useful when communicating about code. For example, you can use Prism\r\n" +
                         "                        paths in documentation, code comments, wikis, e-mails, etc.")
                ), "path", "URI", "URL"
            ),

        FeatureEventKind.GoToShortcut =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Go to section shortcut",
                "Shortcuts to declaration sections (e.g. Event Triggers) of the current object.",
                doc(para("The shortcuts lists declaration sections such as Trigger Events, Procedure and Triggers\r\n" +
                         "                        when there is at least one occurence of that kind."),
                    para("Event Triggers are listed if they have at least one subscriber."),
                    para("Click on the shortcut to navigate to the code section."),
                    para("Then continue by looking at the code or maybe use 'Find usages' to find out where an\r\n" +
                         "                        event subscriber is subscribed to."),
                    readMore(
                        link("Declaration section shortcuts", "declaration-section-shortcuts")
                    )
                )
            ),

        FeatureEventKind.FreeTextSearch =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Free text search",
                "Free text search of .al objects with wildcard support.",
                doc(
                    para(
                        "Use Ctrl-F to search current object and Ctrl-Shift-F to search all objects."),
                    para("The search is line-by-line and allows wildcards '?' for single character and and '*' for zero or more characters."),
                    para(
                        "The structured view provides context for the results without the need to actually navigate."),
                    readMore(
                        link("Free text search", "workspace-windows_free-text-search")))
            ),

        FeatureEventKind.FindFields =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Search fields",
                "Find all table fields matching a name.",
                doc(
                    para("Find all table fields that match a name."),
                    para("Use '?' for single character and '*' for zero or more characters."),
                    para("Example: word*att"), readMore(link("Search fields", "workspace-windows_search-fields"))
                )
            ),

        FeatureEventKind.FindProcedures =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find procedures",
                "Find all procedures matching a name.",
                doc(
                    para("Find all procedures that match a name."),
                    para("Use '?' for single character and '*' for zero or more characters."),
                    para("Example: write*xml"),
                    para("Filter by normal procedures, event publishers and event subscribers."),
                    readMore(link("Search procedures", "workspace-windows_search-procedures"))
                )
            ),

        FeatureEventKind.FindPublishers =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Search event publishers", "Search event publishers matching a name.",
                doc(
                    para("Use '?' for single character and '*' for zero or more characters."),
                    para("Example: after*attach"),
                    para("Navigate to the publisher and use 'Find usages' to find event subscribers and\r\n" +
                         "                        see where the event publisher is triggered."),
                    para("For deep analysis of how the publisher is triggered, use 'Find inbound flow'."),
                    para("For deep analysis of subscriber behaviour, use 'Find outbound flow'."),
                    readMore(
                        link("Search event publishers", "workspace-windows_search-event-publishers")),
                    seeAlso(link("Find inbound flow", "find-flows-to"),
                        link("Find outbound flow", "find-flows-from"),
                        link("Flows window—filter on Event publisher", "graph-filter-event-publisher")
                    )
                )
            ),

        FeatureEventKind.ModuleGraph =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "View module graph",
                "Visualization of the module dependencies.",
                doc(
                    para("Visualizes of all module dependencies of the current workspace in a single image."),
                    para("The dependency information is gathered from app.json and NavxManifest.xml files."),
                    para("Dependency propagating modules and propagated dependencies have a distinct colour."),
                    readMore(link("Module graph", "module-graph")),
                    seeAlso(link("Module overview", "module-overview"))
                ), "graph"
            ),

        FeatureEventKind.TableRelations =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Explore table relations",
                "Explore your data model visually.",
                doc(para("Understanding the data model is crucial for efficient AL development.\r\n" +
                         "                        With approximately 1500 tables in Microsoft's base application alone, presenting the full data\r\n" +
                         "                        model in one diagram in not an option. Instead, Prism for AL lets you explore the data\r\n" +
                         "                        model gradually."),
                    readMore(
                        link("Explore table relations", "workspace-windows_explore-table-relations")
                    )
                ), "graph"
            ),

        FeatureEventKind.Outline =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Open outline in new window",
                "Open the outline in a separate window, so it is pinned while browsing.",
                doc(
                    para("When the outline is opened in a separate window, the window sticks to the object that\r\n" +
                         "                        was current/selected when opened. "),
                    para("Several outline windows can be open at the same time, so you can view details of multiple\r\n" +
                         "                        objects at once."),
                    readMore(
                        link("Open outline in new Windows", "open-outline-in-new-window"),
                        link("Object outline window", "workspace-windows_object-outline"))
                )),

        FeatureEventKind.OutlineFilterChange =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Change outline settings",
                "Flexible settings for outline contents.",
                doc(
                    para(
                        "Use outline settings to change which elements are displayed in the outline and how detailed."),
                    para("Tip: To see how an object is extended and leave out everything else,\r\n" +
                         "                        view the base object in the Extended view and check the 'Extensions' checkbox in the outline settings."),
                    readMore(
                        link("Outline settings", "outline-settings")),
                    seeAlso(link("Extended view", "workspace-windows_extended-view"))
                )
            ),

        FeatureEventKind.DependencyView =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Open dependencies view",
                "View incoming and outgoing dependencies of an object.",
                doc(para("Understand the purpose of an object better by looking at how it relates to other objects."),
                    para("Answer questions like 'Which pages have a certain table as SourceTable?'"),
                    para("From the dependencies view, find dependency details by running 'Find usages' for a dependency."),
                    readMore(link("Dependencies view", "workspace-windows_dependencies-view")),
                    seeAlso(link("Explore table relations", "workspace-windows_explore-table-relations"))
                )
            ),

        FeatureEventKind.SourceView =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Open source view",
                "View the source code as plain text",
                doc(para("View source as plain text in Prism for AL when you want to see the exact syntax\r\n" +
                         "                        and maybe copy some code."),
                    para("There are two ways to go the source view:"),
                    ol(li(para("Right-click any code line and select 'Go to source'.\r\n" +
                               "                                This will position the marker on the current link in the source view.")),
                        li(para("Click the view selector.\r\n" +
                                "                                This will change to the source view without synchronizing the current 'position'.")
                        )),
                    readMore(link("View selector", "view-selector"),
                        link("Source view", "workspace-windows_source-view")),
                    seeAlso(link("Go to line in Visual Studio Code", "go-to-line-in-vscode"))
                )
            ),

        FeatureEventKind.ObjectDependencies =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find object dependencies (report)",
                "Run the objects dependencies report to dump all object dependencies.",
                doc(
                    para("Keeping track of object dependencies is key for good modularisation."),
                    para("Use the data to analyze current dependencies and enforce whatever rules you like."),
                    para("You can run the report from the menu or from the command-line."),
                    readMore(link("Reports menu", "reports-menu"),
                        link("Command line: Objects dependencies report",
                            "command-line_report-object-dependencies")
                    )
                )
            ),

        FeatureEventKind.UnreferencedObjects =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Find unreferenced objects (report)",
                "Run the unreferenced objects report to find objects which are not referenced anywhere.",
                doc(para("Analyzes a workspace and produces a tab-separated list of unreferenced objects."),
                    para("Use this to find potentially 'dead' code that should be cleaned up."),
                    para("You can run the report from the menu or from the command-line."),
                    readMore(link("Reports menu", "reports-menu"),
                        link("Command line: Unreferenced objects report", "command_line_report-unreferenced-objects")
                    )
                )
            ),

        FeatureEventKind.OnPremProcedureUsages =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Find usages of on-prem procedures (report)",
                "Run the on-prem procedure usages report to keep OnPrem annotated code in check.",
                doc(para("Use this report to monitor code that uses OnPrem annotated procedures.\r\n" +
                         "                        This is important to ensure that your code is cloud ready."),
                    para("You can run the report from the Reports menu (please build the code graph first)\r\n" +
                         "                        or from the command-line."),
                    para("NOTE: This requires the *full* graph. See the workspace options panel in the control panel\r\n" +
                         "                         window."),
                    readMore(link("Reports menu", "reports-menu"),
                        link("Command line: Unreferenced objects report", "command-line_report-unreferenced-objects")
                    )
                )
            ),

        FeatureEventKind.ViewPackageCache =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "View package cache",
                "Open the package cache window to see which packages Prism for AL has cached.",
                doc(para("The package cache speeds up analysis of previously seen packages (.app files)\r\n" +
                         "                        during loading of a solution."),
                    para("However, the size of the package cache also influences Prism for AL's startup time,\r\n" +
                         "                        so consider regularly deleting unused packages."),
                    para("Optimize the package cache by excluding certain paths from virus scanning. Copy the optimization script\r\n" +
                         "                        to clipboard to see the paths to exclude. If you are using Windows Defender, you can run the script in PowerShell."),
                    readMore(link("Open package cache window", "open-package-cache"),
                        link("Package cache window", "control-windows_package-cache")),
                    seeAlso(link("Package resolution options", "package-resolution-options"),
                        link("Optimize package cache", "package-cache-optimization"))
                )
            ),

        FeatureEventKind.SendFeedback =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Send feedback to Vallavan",
                "Send us some feedback, we'd love to hear your thoughts!",
                doc(
                    para("Help us help yourself and others by sending us feedback such as:"),
                    ul(li(para("Ideas for new features")), li(para("Ideas for changes to current features")),
                        li(para("Bug reports")), li(para("Your favourite features")),
                        li(para("\"Low hanging fruit\"")), li(para("Hard problems you cannot solve today")),
                        li(para("Examples of hard problems you solved with Prism for AL")),
                        li(para("A greeting to get your number of unused features down:-)"))),
                    para("You can open the feedback window from the Help menus in both the control panel\r\n" +
                         "                        and workspace windows."),
                    readMore(
                        link("Feedback window", "control-windows_feedback")))
            ),

        FeatureEventKind.ViewDocumentation =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "View built-in function documentation",
                "Click a built-in function of a code line to browse to its corresponding MSDN documentation.",
                doc(para("While normal declarations are linked to their declaration\r\n" +
                         "                        (a click on a table field navigates to the field declaration),\r\n" +
                         "                        a click on a built-in function instead opens a browser and navigates to the\r\n" +
                         "                        corresponding MSDN documentation.")
                )
            ),

        FeatureEventKind.ViewSettings =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "View settings",
                "Open the settings window to configure Prism for AL to your liking.",
                doc(para(
                        "Change settings that control how Prism for AL works and looks."),
                    readMore(
                        link("Settings window", "control-windows_settings")
                    )
                )
            ),

        FeatureEventKind.OptimizePackageCache =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Get anti-virus exclusion script",
                "Copy the Windows Defender exclusion script to the clipboard for improved performance.",
                doc(para("Prism uses the file system for various things such as:"),
                    ul(li(para("Caching of packages")), li(para("Code graph data"))),
                    para("Anti-virus system can degrade performance significantly, so\r\n" +
                         "                        you should consider excluding Prism for AL's local application data path\r\n" +
                         "                        (this is %LOCALAPPDATA%\\Vallavan\\PrismAL and/or a corresponding MSIX virtualized path)\r\n" +
                         "                        from being scanned."),
                    para("No matter which anti-virus program you are using, please use Prism for AL's\r\n" +
                         "                        Help | Optimize Prism Package Cache Performance menu to copy to clipboard a PowerShell script\r\n" +
                         "                        that excludes Prism's local application data paths from Windows Defender.\r\n" +
                         "                        You need to run the script as administrator."),
                    para("If you use a different anti-virus program, you can read the paths to exclude in the script."),
                    bold(para(
                        "Note: the script was broken and is fixed in Prism for AL 3.1.0 - please rerun!")),
                    readMore(
                        link("Optimize package cache", "package-cache-optimization")
                    ))
            ),

        FeatureEventKind.SelectTranslationLanguage =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature), "Select translation language",
                "Select a translation language to see translated labels inlined.",
                doc(
                    para(
                        "View label translations inlined so it is easier to relate code to what you see in Business Central pages etc."),
                    para("Use the tooltips to see how duplicate translations are resolved."),
                    readMore(
                        link("Select translation language", "translation-select-language"),
                        link("In place translations", "translation-in-place"),
                        link("Settings window (default language)", "control-windows_settings"))
                ),
                "xliff"
            ),

        FeatureEventKind.ObjectIndexViewSettings =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Change object index grouping and sorting",
                "Change how objects are grouped and ordered in the object index.",
                doc(
                    para("By default, objects are grouped by module and object type and modules are sorted by\r\n" +
                         "                    'topological order' (see link below) induced by the module dependencies."),
                    para(
                        "Change grouping and sorting to fit your needs."),
                    para("Modules can be sorted ascending/descending by:"),
                    ul(li(para("Topology")), li(para("Publisher")), li(para("Name"))),
                    readMore(link("Object index", "workspace-windows_object-index")),
                    seeAlso(link("Topological order", "glossary-topological-order"))
                )
            ),

        FeatureEventKind.ExploreTableRelationsNode =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Expand table relation diagram",
                "Expand the current table relation diagram with more incoming or outgoing relations and tables.",
                doc(
                    para("Add more tables to your current table relation diagram by adding more yet unexplored\r\n" +
                         "                        incoming and outgoing relations and tables."),
                    para(
                        "You can add all or selected incoming or outgoing relations."),
                    readMore(
                        link("Explore table relations", "workspace-windows_explore-table-relations"))
                ), "graph"
            ),

        FeatureEventKind.TriggerEvent =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Trigger events are shown when subscribed",
                "Database and page trigger events are displayed when subscribers exist—use 'Find usages' to find subscribers.",
                doc(
                    para("Inspect shortcuts at object top to discover that object level trigger events are subscribed—click to navigate."),
                    para("The user interface displays database and page trigger events (both at object level and at field/action level) when\r\n" +
                         "                        subscribers exist."),
                    para("Use 'Find usages' to find all subscribers."),
                    para("This feature is marked as used when you have used the context menu on a trigger event.")
                )
            ),

        FeatureEventKind.ImportedExtensionDeclaration =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Declarations inlining (extended view)",
                "In the extended view mode, base objects are displayed with declarations from extending objects merged in.",
                doc(
                    para("When in 'Extended' object view mode, the base object includes declarations from all its extensions.\r\n" +
                         "                        Each imported declaration is marked with an 'import arrow'."),
                    para(
                        "Hover over the 'import arrow' to see in which object extension the declaration originates from."),
                    para("Click on the 'import arrow' to navigate to the declaration in the object extension."),
                    para("This feature is marked as used when you have seen the tooltip on the 'import arrow'."),
                    readMore(link("Extended view", "workspace-windows_extended-view"))
                )
            ),

        FeatureEventKind.EventSubscriberSourceGenerated =>
            new FeatureInformation(FeatureEventKindMetadata.Find(feature),
                "Generate event subscriber code",
                "Generate event subscriber source code for event publishers and database/page trigger events.",
                doc(
                    para("Invoke event subscriber source generations from:"),
                    ul(li(para("Event publisher procedures (context menu)")),
                        li(para("Tables for object-level table trigger events (button)")),
                        li(para("Table fields for field-level table trigger events (context menu)")),
                        li(para("Pages for object-level page trigger events (button)")),
                        li(para("Page fields and actions for field-level page trigger events (context menu")
                        )),
                    para(
                        "Adjust the source code generation options and copy the subscriber code to the clipboard."),
                    para("Navigate to Visual Studio Code and paste in the subscriber code.")
                ), "event", "subscriber"
            ),

        _ => throw new MatchFailureException(
            "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\FeatureInformation.fs", 115, 14)
    };

    /// <summary>
    /// Builds one clickable inline for the help documents: text is what the reader sees, and htmlId
    /// becomes the anchor fragment on the Learn site. For example, link("Flows window",
    /// "workspace-windows_flows") shows "Flows window" and points at the Learn address followed by
    /// "#workspace-windows_flows". htmlId is inserted as is, with no escaping, so it must contain
    /// only characters that are valid in a URI fragment. Every id that Generate passes uses only
    /// lower-case letters, hyphens and underscores.
    /// </summary>
    internal Hyperlink link(string text, string htmlId)
    {
        // A new Hyperlink is made on every call because a WPF content element can have only one
        // parent. The same instance therefore could not appear in two documents, or twice in one,
        // such as the "Glossary—Flow" link that several arms list.
        var hyperlink = new Hyperlink();
        // Looks up the "DefaultHyperlink" resource on the running WPF Application on every call.
        // The result is an F# option, and that option is null when no resource is found.
        var style = ApplicationExtensions.TryGetResource<Style>(Application.Current, "DefaultHyperlink", null);
        if (style != null)
        {
            // A style is applied only when one was found. Without the resource, the hyperlink
            // keeps WPF's default look instead of being given a null Style.
            hyperlink.Style = style.Value;
        }

        // The visible text is a single Run that holds text exactly as passed. An empty string
        // would produce a link with nothing to click on.
        hyperlink.Inlines.Add(new Run(text));
        // The address is the Learn base from VallavanSite.Current, then "#", then htmlId. The
        // single-string Uri constructor expects an absolute URI and throws UriFormatException
        // otherwise, so Learn must supply the scheme and host.
        hyperlink.NavigateUri = new Uri($"{VallavanSite.Current.Learn}#{htmlId}");
        // Outside a navigation host, setting NavigateUri alone does not open anything when
        // clicked, so the click is routed through this command. The torvalio captures this
        // hyperlink, so followLink always receives the link that was clicked. The command
        // parameter is ignored.
        hyperlink.Command = FuncCommand.New(FuncConvert.FromAction<object>(_ => followLink(hyperlink)));
        // The hyperlink comes back without a parent, ready to be added to exactly one inline
        // collection. Its style, text, address and click command are already set.
        return hyperlink;
    }

}
