using System;
using System.Linq;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using ColoringOptions = Vallavan.Services.WorkspaceQuery.CodeColoring.Options;
using CodeToken = Vallavan.Services.WorkspaceQuery.CodeColoring.CodeToken;
using CodeRun = Vallavan.Services.WorkspaceQuery.CodeColoring.CodeRun;

namespace Vallavan.Prism.ViewModel;

// The members of CodeColoringView that its file calls and leaves out.
public static partial class CodeColoringView
{
    /// <summary>
    /// Coloring's options for the code the options show: the workspace's symbols, the node path
    /// and the preprocessor symbols of the module of the node path's object.
    /// </summary>
    internal static ColoringOptions coloringOptions(Options options)
    {
        var symbols = options.workspace.Symbols;
        var module = options.nodePath.ObjectSymbol < 0 ? null : symbols.TryGetModule(symbols.ModuleId(options.nodePath.ObjectSymbol));
        var preprocessor = module is null
            ? PreprocessorState.Empty
            : PreprocessorState.Of(module.Value.PreprocessorSymbols.Select(symbol => symbol.Item));
        return new ColoringOptions(symbols, options.nodePath, preprocessor);
    }

    /// <summary>
    /// The text of the source that holds the node path's object, when the workspace has it
    /// registered (the current object and the objects merged into it). The current object's is the
    /// text the workspace read as it opened the object, so its page's bodies don't read the file
    /// again each.
    /// </summary>
    internal static FSharpOption<string> objectSource(Options options)
    {
        var info = options.workspace.TryObjectSource(options.nodePath.ObjectSymbol);
        if (info == null)
            return null;
        var current = options.workspace.CurrentObjectSymbol;
        if (current.IsSome && current.Value == options.nodePath.ObjectSymbol)
            return FSharpOption<string>.Some(options.workspace.Source);
        var file = info.Value.Source;
        return FSharpOption<string>.Some(IFileProvider.ReadAllText(file.Provider, file.Name));
    }

    /// <summary>
    /// What a token offers: the TransferFields mapping, else for a token that refers to a
    /// declaration its tooltip and the navigation to it; plain tokens offer nothing.
    /// </summary>
    internal static FSharpValueOption<RunInteraction> interaction(Options options, Vallavan.Workspace.QualifiedObjectReference owner, string source, CodeToken token)
    {
        if (token is CodeToken.TransferFields)
            return transferFieldsInteraction(options, owner, token, null);
        FSharpValueOption<DeclarationReference> reference = token.Reference;
        if (reference.Tag == 0)
            return FSharpValueOption<RunInteraction>.ValueNone;
        DeclarationReferenceUI declarationReferenceUI = new DeclarationReferenceUI(options.workspace, reference.Item.Globalize(owner), null);
        return FSharpValueOption<RunInteraction>.NewValueSome(
            offer(options, declarationReferenceUI.ui, declarationReferenceUI.Navigation(null, null), FSharpValueOption<FSharpFunc<Unit, System.Windows.Controls.ContextMenu>>.ValueNone));
    }

    public sealed partial class CodeLine
    {
        public CodeLine(string source, int startPos, Vallavan.Syntax.Identifier[] identifiers, Lazy<CodeRun[]> runs, FSharpFunc<CodeRun, FSharpValueOption<RunInteraction>> interact, FSharpFunc<Unit, UIElement> render)
        {
            this.source = source;
            this.startPos = startPos;
            this.identifiers = identifiers;
            this.runs = runs;
            this.interact = interact;
            this.render = render;
        }

        /// <summary>The line's text, as a code line is written out (a code fragment's copy).</summary>
        public override string ToString() => Text;
    }
}
