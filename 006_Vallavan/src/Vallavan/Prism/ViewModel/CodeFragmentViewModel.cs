/*
 * Backs a window that shows a fragment of code lines. The constructor keeps only the code-line
 * nodes. When the declaration node is an object element, it also takes the workspace context,
 * logger, object reference and a link from that element. The link drives both the title and
 * navigation: fragment navigation globalizes it against the object's qualified reference, and line
 * navigation attaches the line's start position. Copying sends a tagged line to the clipboard
 * through the same context.
 */
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Semantics;
using Vallavan.Workspace;
using CommunityToolkit.Mvvm.Input;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Microsoft.Win32;

namespace Vallavan.Prism.ViewModel;


[Serializable]
public sealed class CodeFragmentViewModel : WindowViewModel
{
    internal string source;
    internal ObjectReferenceViewModel orefViewModel;
    internal Link link;
    
    internal IMemorySafeWorkspaceService context;
    internal ILogger logger;

    internal ObservableCollection<CodeLineViewModel> codelines;
    internal string notes;

    /// <summary>
    /// A piece of code in its own window: its code lines among the nodes, the declaration node that
    /// names it (its link, object and workspace) and its source text.
    /// </summary>
    public CodeFragmentViewModel(Vallavan.Prism.Mvvm.Interfaces.ITreeNode[] nodes, Vallavan.Prism.Mvvm.Interfaces.ITreeNode declNode, string source)
    {
        this.source = source;
        // OfType drops every node that is not a code line, so other tree nodes never reach the
        // list.
        this.codelines = new ObservableCollection<CodeLineViewModel>(System.Linq.Enumerable.OfType<CodeLineViewModel>(nodes));
        this.notes = string.Empty;
        if (declNode is ObjectElementViewModel element)
        {
            var workspace = MemoryManagement.Deref<WorkspaceViewModel>(element.context.workspace);
            this.context = workspace.Context;
            this.logger = element.Logger;
            this.orefViewModel = element.DefinedInObject;
            var declaration = element.DeclarationReference;
            // With no declaration reference, the link falls back to the object that defines the
            // element, resolved through the workspace symbols.
            this.link = declaration != null
                ? declaration.Value.Link
                : DeclarationReference.NewObjectReference(workspace.Context.Symbols.Object(element.context.DefinedInObject).QualifiedNameReference).Link;
        }
    }


    /// <summary>The fragment's code lines.</summary>
    public ObservableCollection<CodeLineViewModel> CodeLines => codelines;

    public override string WindowTitle
    {
        get
        {
            // Any failure while localizing the link, including a link that was never set, yields
            // the generic title instead.
            try
            {
                var localized = link.Localize;
                return localized.Kind + " " + localized.Name;
            }
            catch
            {
                return "Code fragment";
            }
        }
    }

    public void Dereference()
    {
        var x = orefViewModel.qualifiedObjectRef.Value;
        // Without a qualified object reference there is nothing to globalize the link against, so
        // the method returns without navigating.
        if (x is null) return;
        var qor = x.Value;

        var link = this.link.Globalize(
            qor, 
            FSharpOption<ImmutableArray<DeclarationReference>>.Some(ImmutableArray<DeclarationReference>.Empty),
            null,
            null);

        context.Navigator.GoTo(new LinkNavigationOptions(link, null, null));
    }

    public IRelayCommand<object> NavigateCommand => Command.Sync<object>(o =>
    {
        if (o is not CodeLineViewModel vm) return;
        // A skipped row stands for elided code and a row without a line number has no position, so
        // neither navigates.
        if (vm.IsSkipped) return;
        if (vm.LineNo is not int lineNo) return;

        var link = this.link.WithCodeLineLink(vm.Line.StartPos);
        context.Navigator.GoTo(new LinkNavigationOptions(link, null, null));
    });


    public IRelayCommand<object> CopyToClipboardCommand => Command.Sync<object>(o =>
    {
        if (o is not CodeLineViewModel vm) return;
        var line = vm.LineNo is int lineNo ? "L#" + lineNo : string.Empty;
        var code = vm.IsSkipped ? "... " : vm.Notes + vm.Line; // if skipped, Line represents the code of before skipped
        Vallavan.Prism.Common.Extensions.Clipboard.SetText($"{line}\r\n{code}", context);
    });


    public string Notes
    {
        set
        { 
            // Notification is raised only when the text actually changes, so setting the same
            // notes again causes no update.
            if(!string.Equals(value, notes))
            {
                notes = value;
                OnPropertyChanged();
            } 
        }
    }
}
