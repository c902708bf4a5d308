/*
 * Builds the WPF view of colored code lines: each line's tokens are colored into runs, each run
 * with a declaration reference gets a tooltip, a left-click navigation and a context menu, and the
 * runs are placed in a TextBlock. Options carries the workspace, the selected object's symbol and
 * the node path; every helper reads them to globalize references, pick cursors and, in
 * ShowInBaseObject, rewrite external links. codeLines wraps each CodeLineTokens in a CodeLine
 * whose coloring is deferred until its runs or UI are first asked for. procedureBody2CodeLines and
 * expression2CodeLines are the public entry points; they fetch the object's source and coloring
 * options, then hand the lines to codeLines.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Vallavan.Semantics;
using Vallavan.Syntax;
using static Vallavan.Services.WorkspaceQuery.CodeColoring;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Basis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// GUI ViewModel for CodeColoring.CodeLine
/// </summary>
public static partial class CodeColoringView
{
    /// <summary>
    /// Builds an external reference link from owner and local, carrying the line number and the
    /// shown source line. ShowInBaseObject then runs on it, so the result may be redirected to the
    /// selected object.
    /// </summary>
    internal static Link externalLink
        (Options options, Vallavan.Workspace.QualifiedObjectReference owner, Link local, FSharpValueOption<int> lineNo, string sourceLine)
    {
        Options options2 = options;
        // LinkInfo.Create supplies the defaults for the other fields; only LineNo and Source are
        // replaced in the copy below.
        LinkInfo linkInfo = LinkInfo.Create(owner, local, null, null);
        Options options3 = options2;
        return
            options3.ShowInBaseObject(
                Link
                    .NewExternalReferenceLink(
                        new LinkInfo(
                            linkInfo.Object, linkInfo.Local, linkInfo.Resolution, linkInfo.View,
                            linkInfo.ShowInBaseObject, linkInfo.ShownIn, lineNo, linkInfo.IsSkipped, FSharpValueOption<string>.NewValueSome (sourceLine))));
    }
    
    

    /// <summary>
    /// Options to tune the navigation and inspection behavior on line-of-code markup.
    /// </summary>
    [Serializable]
    public sealed class Options
    {
        /// <summary>
        /// Workspace service that supplies symbols, navigation, dialogs, view choice and resource
        /// management to every helper here.
        /// </summary>
        internal IMemorySafeWorkspaceService workspace;
        /// <summary>
        /// Symbol of the selected object. When it differs from nodePath.ObjectSymbol, the code is
        /// shown inside an object other than its own.
        /// </summary>
        internal int selectedObject;
        /// <summary>
        /// Path of the node being shown. Its QualifiedObjectRef is the owner against which every
        /// reference is globalized.
        /// </summary>
        internal NodePath nodePath;
        internal bool defaultShowComments;
        public IMemorySafeWorkspaceService Workspace => workspace;
        public int SelectedObject => selectedObject;
        public NodePath NodePath => nodePath;
        public bool DefaultShowComments => defaultShowComments;
        [DynamicDependency (DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (Options))]
        public Options (IMemorySafeWorkspaceService workspace, int selectedObject, NodePath nodePath, bool defaultShowComments)
        {
            this.workspace = workspace;
            this.selectedObject = selectedObject;
            this.nodePath = nodePath;
            this.defaultShowComments = defaultShowComments;
        }

        public override string ToString () =>
            "Options { Workspace = " + Workspace
                + "; SelectedObject = " + SelectedObject
                + "; NodePath = " + NodePath
                + "; DefaultShowComments = " + DefaultShowComments + " }";

        public IPrismService Application => workspace.Application;
        public Vallavan.Index.Symbol.WorkspaceSymbolIndex Symbols => workspace.Symbols;
        /// <summary>
        /// True when the node's own object is not the selected object, the same test
        /// ShowInBaseObject applies.
        /// </summary>
        public bool IsExtensionalImport => !nodePath.ObjectSymbol.Equals (selectedObject);

        /// <summary>
        /// Returns any non-external link unchanged. An external link is rewritten only when the
        /// shown object is not the node's own object and its view asks for base-object display.
        /// </summary>
        public Link ShowInBaseObject (Link link)
        {
            if (link.IsExternalReferenceLink)
            {
                Link.ExternalReferenceLink externalReferenceLink = (Link.ExternalReferenceLink) link;
                LinkInfo linkInfo = externalReferenceLink.Item;
                bool showBaseObjectComments;
                // ExtendedObject always asks for base-object display. Current follows the
                // workspace's present view choice. Any other view never does.
                if (linkInfo.View.Equals (LinkView.ExtendedObject, LanguagePrimitives.GenericEqualityComparer))
                    showBaseObjectComments = true;
                else if (linkInfo.View.Equals (LinkView.Current, LanguagePrimitives.GenericEqualityComparer))
                    showBaseObjectComments = workspace.ViewChoice == PrismViewChoice.ExtendedObject;
                else
                    showBaseObjectComments = false;
                // Example: a node in object 5 shown while object 7 is selected, with view
                // ExtendedObject, takes the rewrite branch. If both symbols are 7, the link is
                // returned as is.
                if (!nodePath.ObjectSymbol.Equals (selectedObject) && showBaseObjectComments)
                {
                    Vallavan.Workspace.QualifiedObjectReference @object = linkInfo.Object;
                    Link local = linkInfo.Local;
                    ImmutableArray<DeclarationReference> resolution = linkInfo.Resolution;
                    LinkView linkView = linkInfo.View;
                    bool showInBaseObject = true;
                    Vallavan.Index.Symbol.WorkspaceSymbolIndex index = workspace.Symbols;
                    int objectSymbol = selectedObject;
                    // The copy keeps every field except two: ShowInBaseObject becomes true and
                    // ShownIn names the selected object, looked up through the symbol index.
                    return
                        Link.NewExternalReferenceLink (new LinkInfo (
                            @object, local, resolution, linkView, showInBaseObject,
                            FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference>.NewValueSome (index.Object (objectSymbol).QualifiedNameReference),
                            linkInfo.LineNo, linkInfo.IsSkipped, linkInfo.Source));
                }
                else
                    return link;
            }
            else
                return link;
        }
    }

    /// <summary>
    /// The prepared interaction for a <see cref="CodeToken"/>.
    /// </summary>
    [Serializable]
    public sealed class RunInteraction
    {
        /// <summary>
        /// Tooltip content set on the run. offer fills it with a DeclarationReferenceUI's ui.
        /// </summary>
        internal object toolTip;
        /// <summary>
        /// Action for a left mouse button release. adorn wires it only when it is ValueSome.
        /// </summary>
        internal FSharpValueOption<FSharpFunc<Unit, Unit>> navigate;
        /// <summary>
        /// Factory for the run's context menu. adorn calls it once, at adorn time, not on each
        /// right-click.
        /// </summary>
        internal FSharpValueOption<FSharpFunc<Unit, ContextMenu>> menu;
        /// <summary>
        /// Cursor chosen by offer. A null cursor leaves the run's default.
        /// </summary>
        internal System.Windows.Input.Cursor cursor;
        public object ToolTip => toolTip;
        public FSharpValueOption<FSharpFunc<Unit, Unit>> Navigate => navigate;
        public FSharpValueOption<FSharpFunc<Unit, ContextMenu>> Menu => menu;
        public System.Windows.Input.Cursor Cursor => cursor;
        [DynamicDependency (DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (RunInteraction))]
        public RunInteraction
            (object toolTip, FSharpValueOption<FSharpFunc<Unit, Unit>> navigate, FSharpValueOption<FSharpFunc<Unit, ContextMenu>> menu, System.Windows.Input.Cursor cursor)
        {
            this.toolTip = toolTip;
            this.navigate = navigate;
            this.menu = menu;
            this.cursor = cursor;
        }

        public override string ToString () =>
            "RunInteraction { ToolTip = " + ToolTip
                + "; Navigate = " + Navigate
                + "; Menu = " + Menu
                + "; Cursor = " + Cursor + " }";
    }

    /// <summary>
    /// Packs an interaction and chooses its cursor from what is offered. A menu takes precedence,
    /// so a run with both a menu and a navigation shows the window service's context cursor, not
    /// the hand.
    /// </summary>
    internal static RunInteraction offer<T> (
        Options options,
        T toolTip,
        FSharpValueOption<FSharpFunc<Unit, Unit>> navigate,
        FSharpValueOption<FSharpFunc<Unit, ContextMenu>> menu)
    {
        System.Windows.Input.Cursor cursor;
        // Tag 1 is ValueSome. A run with neither menu nor navigation gets a null cursor.
        if (menu.Tag == 1)
            cursor = options.workspace.Application.WindowService.ContextCursor;
        else if (navigate.Tag == 1)
            cursor = Cursors.Hand;
        else
            cursor = null;
        return new RunInteraction (toolTip, navigate, menu, cursor);
    }

    /// <summary>
    /// Builds a context menu with a single item labelled header. Clicking the item invokes handler.
    /// </summary>
    internal static ContextMenu menu (string header, FSharpFunc<Unit, Unit> handler)
    {
        MenuItem menuItem = new MenuItem ();
        menuItem.Header = header;
        MenuItem item = menuItem;
        // The handler runs on every click of the item. The sender and event arguments are ignored.
        item.Click += (_, _) => handler.Invoke (null);
        ContextMenu contextMenu = new ContextMenu ();
        // The index returned by Add is not used.
        int num = contextMenu.Items.Add (item);
        return contextMenu;
    }

    internal static RunInteraction secondaryInteraction
        (Options options, Vallavan.Workspace.QualifiedObjectReference owner,
         string source, Position p, DeclarationReference functionDeclRef, DeclarationReference secondary,
         string header, FSharpValueOption<int> lineNo, FSharpFunc<string, string> shownLine)
    {
        // Both references are globalized against the owner, for the tooltip as for the left-click
        // navigation and the secondary link, so a local reference resolves in the owner's object.
        DeclarationReferenceUI declarationReferenceUI = new DeclarationReferenceUI (options.workspace, functionDeclRef.Globalize (owner), FSharpOption<DeclarationReference>.Some (secondary.Globalize (owner)));
        // Left-click target. It navigates through NavigateToLink to the function reference,
        // globalized against owner.
        FSharpFunc<Unit, Unit> goToFunction = FSharpFunc<Unit, Unit>.FromConverter (_ => { options.workspace.NavigateToLink(new LinkNavigationOptions(DeclarationReferenceLinkExtensions.ToLink(functionDeclRef.Globalize (owner), options.workspace.Symbols), null, null)); return null; });
        // Menu target. It goes through the Navigator with the secondary reference as the target,
        // and passes an external link to the clicked position as the second option.
        FSharpFunc<Unit, Unit> goToSecondary = FSharpFunc<Unit, Unit>.FromConverter (_ => {
            // The source text from the token's start index to the end. shownLine turns it into the
            // line text stored in the link.
            string rest = StringExtensions.SliceFrom (source, p.StartIndex).ToString ();
            // The local part is a code-line link at p.StartIndex. externalLink may redirect it to
            // the selected object through ShowInBaseObject.
            Link link = CodeColoringView.externalLink (options, owner, Link.NewCodeLineLink (p.StartIndex), lineNo, shownLine.Invoke (rest)); 
            options.workspace.Navigator.GoTo (
                new LinkNavigationOptions (
                    DeclarationReferenceLinkExtensions.ToLink (secondary.Globalize (owner), options.workspace.Symbols),
                    FSharpOption<Link>.Some (link), null));
            return null;
        });
        FSharpValueOption<FSharpFunc<Unit, Unit>> navigation;
        // An unresolvable function reference still gets a tooltip but no navigation, and offer
        // then picks no hand cursor.
        if (functionDeclRef.IsResolvable)
            navigation = FSharpValueOption<FSharpFunc<Unit, Unit>>.NewValueSome(goToFunction);
        else
            navigation = FSharpValueOption<FSharpFunc<Unit, Unit>>.ValueNone;
        FSharpValueOption<FSharpFunc<Unit, ContextMenu>> secondaryMenu;
        // The menu is offered only when the secondary reference resolves. Its factory builds a
        // fresh one-item menu each time it is called.
        if (secondary.IsResolvable)
            secondaryMenu = FSharpValueOption<FSharpFunc<Unit, ContextMenu>>.NewValueSome(FSharpFunc<Unit, ContextMenu>.FromConverter (_ => menu (header, goToSecondary)));
        else
            secondaryMenu = FSharpValueOption<FSharpFunc<Unit, ContextMenu>>.ValueNone;
        // The DeclarationReferenceUI's ui is the tooltip. offer picks the cursor from the
        // navigation and menu decided above.
        return offer<AsyncValueViewModel> (options, declarationReferenceUI.ui, navigation, secondaryMenu);
    }

    /// <summary>
    /// Only runs whose token carries a declaration reference get an interaction. Every other run
    /// stays plain text.
    /// </summary>
    internal static FSharpValueOption<RunInteraction> runInteraction (
        Options options,
        Vallavan.Workspace.QualifiedObjectReference owner,
        string source,
        CodeRun codeRun)
    {
        FSharpValueOption<DeclarationReference> reference = codeRun.Token.Reference;
        // Tag 1 means the token's reference is ValueSome.
        if (reference.Tag == 1)
            return interaction (options, owner, source, codeRun.Token);
        else
            return FSharpValueOption<RunInteraction>.ValueNone;
    }

    /// <summary>
    /// Applies a prepared interaction to a WPF Run: tooltip and cursor always, a mouse-up handler
    /// if there is a navigation, and a context menu if there is a menu.
    /// </summary>
    internal static void adorn (Options options, Run run, RunInteraction offered)
    {
        run.ToolTip = offered.toolTip;
        run.Cursor = offered.cursor;
        FSharpValueOption<FSharpFunc<Unit, Unit>> option = offered.navigate;
        if (option.Tag == 0) { }
        else
        {
            FSharpFunc<Unit, Unit> item = option.Item;
            // Wraps the Run's MouseLeftButtonUp event as an IObservable. The add and remove
            // delegates attach and detach the handler when subscribed or disposed.
            IObservable<MouseButtonEventArgs> mouseUp = RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs> (
                FSharpFunc<MouseButtonEventHandler, Unit>.FromConverter (handler => { run.MouseLeftButtonUp += handler; return null; }),
                FSharpFunc<MouseButtonEventHandler, Unit>.FromConverter (handler => { run.MouseLeftButtonUp -= handler; return null; }),
                FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>.FromConverter (callback => (sender, e) => FSharpFunc<object, MouseButtonEventArgs>.InvokeFast (callback, sender, e)));
            // The subscription is handed to ManageCurrentObjectResource, so its lifetime is
            // managed by the workspace, not by the Run. Each left-button release invokes the
            // navigation action.
            options.workspace.ManageCurrentObjectResource (System.ObservableExtensions.Subscribe (mouseUp, new System.Action<MouseButtonEventArgs> (_ => item.Invoke (null))));
        }
        FSharpValueOption<FSharpFunc<Unit, ContextMenu>> option2 = offered.menu;
        if (option2.Tag == 0) { }
        else
        {
            FSharpFunc<Unit, ContextMenu> item2 = option2.Item;
            // The menu factory runs here, once per adorned run, and its result stays on the run.
            run.ContextMenu = item2.Invoke (null);
        }
    }

    /// <summary>
    /// Renders one line as a TextBlock. It adds one Run per CodeRun in array order, styled by the
    /// run's kind and adorned when runInteraction offers something. An empty array yields an empty
    /// TextBlock.
    /// </summary>
    internal static UIElement render
        (Options options,
         Vallavan.Workspace.QualifiedObjectReference owner,
         string source, CodeRun[] runs)
    {
        TextBlock lineNode = new TextBlock ();
        int num = 0;
        for (; num < runs.Length; ++num)
        {
            CodeRun codeRun = runs[num];
            Run run = new Run (codeRun.Text);
            SkinExtensions.ApplySkin (run, codeRun.Kind);
            FSharpValueOption<RunInteraction> option = runInteraction (options, owner, source, codeRun);
            if (option.Tag == 0) { }
            else
            {
                RunInteraction offered = option.Item;
                adorn (options, run, offered);
            }
            // Runs are added in the loop's order, so the TextBlock shows the tokens in the same
            // sequence as the array.
            lineNode.Inlines.Add (run);
        }
        return lineNode;
    }

    /// <summary>
    /// Code line repesented by a list of colored code runs. Each
    /// run will for instance now contain all required information
    /// for interacting with the runs using a GUI.
    /// 
    /// A CodeLine can be tranformed by <c>CreateUI ()</c> to
    /// create the UI at the moment it is required or cached by the
    /// property <c>UI</c>, i.e. the code re-filling the code text box.
    /// </summary>
    [Serializable]
    public sealed partial class CodeLine
    {
        /// <summary>
        /// Offset in source where this line starts.
        /// </summary>
        internal int startPos;
        /// <summary>
        /// The whole source text, shared by all lines made from it. Text, StopPos and the coloring
        /// all index into it.
        /// </summary>
        internal string source;
        /// <summary>
        /// Colored runs, computed on first use. codeLines uses the same Lazy in render, so coloring
        /// runs at most once per line.
        /// </summary>
        internal Lazy<CodeRun[]> runs;
        /// <summary>
        /// Builds a fresh UIElement on each call. CreateUI calls it directly, while UI caches the
        /// first result.
        /// </summary>
        internal FSharpFunc<Unit, UIElement> render;
        /// <summary>
        /// Maps a run to its interaction through runInteraction, with the options, owner and source
        /// fixed when the line was made.
        /// </summary>
        internal FSharpFunc<CodeRun, FSharpValueOption<RunInteraction>> interact;
        internal Identifier[] identifiers;
        /// <summary>
        /// Cached UI. F# None is null, so null means no UI has been rendered yet.
        /// </summary>
        internal FSharpOption<UIElement> ui;
        internal int objectLineNo;
        internal int procedureLineNo;
        public CodeRun[] Runs => runs.Value;
        public FSharpValueOption<RunInteraction> Interaction (CodeRun run) => interact.Invoke (run);
        
        public int ObjectLineNo
        {
            get => objectLineNo;
            set => objectLineNo = value;
        }
        
        public int ProcedureLineNo
        {
            get => procedureLineNo;
            set => procedureLineNo = value;
        }
        
        public int StartPos => startPos;

        public int StopPos => StringTokenization.endOfLine (source, startPos);

        /// <summary>
        /// The line's text from startPos up to the next '\n', without a '\r' right before it. With
        /// no '\n', the text runs to the end of source.
        /// </summary>
        public string Text
        {
            get
            {
                // Example with source "ab\r\ncd": startPos 0 finds '\n' at 3 and source[2] is
                // '\r', so the text is Substring(0, 2) = "ab". startPos 4 finds no '\n', so the
                // text is Substring(4, 2) = "cd".
                int lineEnd = source.IndexOf ('\n', startPos);
                int num;
                // The lineEnd > startPos test keeps an empty line such as "\n" at startPos 0 from
                // looking behind its start. It yields "".
                if (lineEnd == -1)
                    num = source.Length;
                else if (lineEnd > startPos && source[lineEnd - 1] == '\r')
                    num = lineEnd - 1;
                else
                    num = lineEnd;
                int num2 = num;
                return source.Substring (startPos, num2 - startPos);
            }
        }

        public IEnumerable<Identifier> Identifiers => identifiers;

        public UIElement CreateUI () => render.Invoke (null);

        /// <summary>
        /// Returns the cached element once one exists. Otherwise it renders once and stores the
        /// result, so later reads share the same element.
        /// </summary>
        public UIElement UI
        {
            get
            {
                FSharpOption<UIElement> ui = this.ui;
                if (ui == null) { }
                else
                    return ui.Value;
                UIElement uIElement = render.Invoke (null);
                this.ui = FSharpOption<UIElement>.Some (uIElement);
                return uIElement;
            }
        }
    }

    /// <summary>
    /// Collects the Identifier carried as Item2 by identifier, SetCurrentKey, TransferFields,
    /// ClearRecord and TableTrigger tokens, in token order. Every other token kind is dropped,
    /// because null is F# None for Choose.
    /// </summary>
    internal static Identifier[] identifiers (CodeLineTokens line) =>
        ArrayModule.Choose (FSharpFunc<CodeToken, FSharpOption<Identifier>>.FromConverter (token => token switch
        {
            CodeToken.Identifier identifier => FSharpOption<Identifier>.Some (identifier.Item2),
            CodeToken.SetCurrentKey setCurrentKey => FSharpOption<Identifier>.Some (setCurrentKey.Item2),
            CodeToken.TransferFields transferFields => FSharpOption<Identifier>.Some (transferFields.Item2),
            CodeToken.ClearRecord clearRecord => FSharpOption<Identifier>.Some (clearRecord.Item2),
            CodeToken.TableTrigger tableTrigger => FSharpOption<Identifier>.Some (tableTrigger.Item2),
            _ => null
        }), line.Tokens);
    
    /// <summary>
    /// Lazily maps each token line to a CodeLine. Because Seq.map is deferred, each enumeration of
    /// the result builds new CodeLine objects with their own Lazy coloring and UI caches.
    /// </summary>
    internal static IEnumerable<CodeLine> codeLines
        (Options options, global::Vallavan.Services.WorkspaceQuery.CodeColoring.Options coloring,
         string source, IEnumerable<CodeLineTokens> lines)
    {
        // The owner is read once, from the node path. Every line's interactions and rendering
        // globalize references against it.
        Vallavan.Workspace.QualifiedObjectReference owner = options.nodePath.QualifiedObjectRef;
        return SeqModule.Map (FSharpFunc<CodeLineTokens, CodeLine>.FromConverter (line => {
            // Coloring is deferred until Runs or the UI is first needed, and is done with the
            // given coloring options and the whole source.
            Lazy<CodeRun[]> lazy = Microsoft.FSharp.Control.LazyExtensions.Create<CodeRun[]>(FSharpFunc<Unit, CodeRun[]>.FromConverter(_ => CodeLineTokensExtensions.Colored(coloring, source, line)));
            // The render closure reads lazy.Value, so rendering a line forces its coloring if Runs
            // has not already done so.
            CodeLine codeLine = new CodeLine (source, line.StartPos, identifiers (line), lazy, FSharpFunc<CodeRun, FSharpValueOption<RunInteraction>>.FromConverter (codeRun => runInteraction (options, owner, source, codeRun)), FSharpFunc<Unit, UIElement>.FromConverter (_ => render (options, owner, source, lazy.Value)));
            // The line numbers are copied after construction.
            codeLine.objectLineNo = line.ObjectLineNo;
            codeLine.procedureLineNo = line.ProcedureLineNo;
            return codeLine;
        }), lines);
    }

    /// <summary>
    /// Lines for a procedure body: proc holds optional variable declarations, the body statement
    /// and positions. Its lines are numbered from procOffsetLineNo. The object must have registered
    /// source, or an InvalidOperationException is thrown.
    /// </summary>
    public static IEnumerable<CodeLine> procedureBody2CodeLines (Options options, Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>> proc, int procOffsetLineNo, ParameterDeclaration parameters = null)
    {
        FSharpOption<string> option = objectSource (options);
        string errorMessage;
        if (option != null) { }
        else
        {
            // The message prints the node's qualified object reference with F# %A formatting.
            errorMessage = "No source is registered for " + Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen (new PrintfFormat<FSharpFunc<Vallavan.Workspace.QualifiedObjectReference, string>, Unit, string, string, Vallavan.Workspace.QualifiedObjectReference> ("%A")).Invoke (options.nodePath.QualifiedObjectRef) + ": a procedure body is formatted only for the current object and the objects merged into it.";
            throw new System.InvalidOperationException (errorMessage);
        }
        FSharpOption<string> sourceOption = option;
        // From here errorMessage holds the object's source text, used both for splitting the body
        // into lines and for coloring them.
        errorMessage = sourceOption.Value;
        // The same coloring options drive both procedureBodyLines and the later coloring in
        // codeLines, so line splitting and coloring agree.
        global::Vallavan.Services.WorkspaceQuery.CodeColoring.Options options2 = coloringOptions (options);
        return
            codeLines (
                options,
                options2,
                errorMessage,
                global::Vallavan.Services.WorkspaceQuery.CodeColoring
                    .procedureBodyLines
                        (options2, errorMessage, proc.Item1, proc.Item2, proc.Item3, procOffsetLineNo, parameters));
    }

    /// <summary>
    /// An expression's lines (a report column's or an xmlport field's source), made as a procedure
    /// body's are, for an object whose source the workspace holds; its last line ends where it stops.
    /// </summary>
    public static IEnumerable<CodeLine> expression2CodeLines (Options options, Position expression, int procOffsetLineNo)
    {
        // Requires objectSource to return a value. No message is built here as in
        // procedureBody2CodeLines.
        string source = objectSource (options).Value;
        // The source is cut just after the expression's StopIndex. Example: StopIndex 41 in a
        // 100-character source keeps Substring(0, 42); a StopIndex past the end keeps the whole
        // source.
        source = source.Substring (0, Math.Min (expression.StopIndex + 1, source.Length));
        global::Vallavan.Services.WorkspaceQuery.CodeColoring.Options coloring = coloringOptions (options);
        // Because the truncated source is shared by every line, the last line's Text and coloring
        // stop at the expression's end.
        return codeLines (options, coloring, source, expressionLines (coloring, source, expression, procOffsetLineNo));
    }

    /// <summary>
    /// Interaction for a TransferFields token, which must be that case or the cast fails. It always
    /// returns ValueSome, with a tooltip and navigation for the reference and, when the two tables
    /// differ, a mapping menu.
    /// </summary>
    internal static FSharpValueOption<RunInteraction> transferFieldsInteraction (Options options, Vallavan.Workspace.QualifiedObjectReference owner, CodeToken token, Unit unitVar)
    {
        CodeToken.TransferFields transferFields = (CodeToken.TransferFields) token;
        DeclarationReference reference = transferFields.Item3;
        FSharpOption<Vallavan.Workspace.QualifiedObjectReference> source = transferFields.Item4;
        DeclarationReferenceUI declarationReferenceUI = new DeclarationReferenceUI (options.workspace, reference.Globalize (owner), null);
        FSharpValueOption<int> option;
        // The target table symbol is known only when the reference is the built-in TRANSFERFIELDS,
        // matched case-insensitively, with a scope present. A None scope is null, so the type
        // pattern does not match.
        if (reference is DeclarationReference.BuiltInFunctionDeclarationReference builtInFunctionDeclarationReference
            && builtInFunctionDeclarationReference.Item2 is FSharpOption<Vallavan.Semantics.ScopeModule.Scope> scopeOp
            && string.Equals (builtInFunctionDeclarationReference.Item1.Name, "TRANSFERFIELDS", StringComparison.OrdinalIgnoreCase))
        {
            Vallavan.Semantics.ScopeModule.Scope scope = scopeOp.Value;
            option = scope.TryTableSymbol (options.workspace.Symbols);
        }
        else
            option = FSharpValueOption<int>.ValueNone;
        FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference> qualifiedObjectOption;
        // Item4 is the optional source table object. When present, it is mapped to a symbol
        // through the context-free object lookup below.
        if (source != null)
        {
            FSharpOption<Vallavan.Workspace.QualifiedObjectReference> tableObjectOption = source;
            qualifiedObjectOption = FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference>.NewValueSome (tableObjectOption.Value);
        }
        else
            qualifiedObjectOption = FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference>.ValueNone;
        FSharpFunc<Vallavan.Workspace.QualifiedObjectReference, int> fSharpFunc;
        Vallavan.Index.Symbol.WorkspaceSymbolIndex workspaceSymbolIndex = options.workspace.Symbols;
        fSharpFunc = FSharpFunc<Vallavan.Workspace.QualifiedObjectReference, int>.FromConverter (objectRef => workspaceSymbolIndex.ContextFreeObjectSymbol (objectRef));
        FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference> qualifiedObjectOption2 = qualifiedObjectOption;
        FSharpValueOption<int> rhsOption;
        if (qualifiedObjectOption2.Tag == 1)
            rhsOption = FSharpValueOption<int>.NewValueSome (fSharpFunc.Invoke (qualifiedObjectOption2.Item));
        else
            rhsOption = FSharpValueOption<int>.ValueNone;
        FSharpValueOption<int> rhsOption2 = rhsOption;
        FSharpValueOption<FSharpFunc<Unit, ContextMenu>> menuOption;
        // The menu is offered only when both table symbols are known and unequal. Example: symbols
        // 12 and 12 give no menu; 12 and 30 give one.
        if (option.Tag == 1 && rhsOption2.Tag == 1 && option.Item != rhsOption2.Item)
        {
            int rhs = rhsOption2.Item;
            int lhs = option.Item;
            // The dialog receives the source table symbol first, then the target's, and the
            // owner's module id.
            menuOption = FSharpValueOption<FSharpFunc<Unit, ContextMenu>>.NewValueSome(FSharpFunc<Unit, ContextMenu>.FromConverter(_ => menu ("Show TransferFields Mapping", FSharpFunc<Unit, Unit>.FromConverter(_ => { options.workspace.WorkspaceDialogService.OpenTransferFieldsDialog(rhs, lhs, FSharpOption<Guid>.Some(owner.Module)); return null; }))));
        }
        else
            menuOption = FSharpValueOption<FSharpFunc<Unit, ContextMenu>>.ValueNone;
        // Navigation comes from the DeclarationReferenceUI itself, and offer chooses the context
        // cursor when the mapping menu exists.
        return
            FSharpValueOption<RunInteraction>
                .NewValueSome (
                    offer (options, declarationReferenceUI.ui, declarationReferenceUI.Navigation (null, null), menuOption));
    }
}
