/*
 * These are the window's commands, each a property that wraps one of the view model's methods with
 * a can-execute test over its current state, plus the matching expansion, clipboard, dispose and
 * key-binding members. Every read of a command property calls Sync or Async again. That is why
 * UpdateBindings raises change notifications under the command names: bindings then read the
 * command again and re-check its test.
 */
using System;
using System.Collections.Immutable;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Services.FeatureTelemetry;
using static Vallavan.Prism.Command;
using static Vallavan.Prism.Commands.Clipboard;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    public sealed partial class FreeTextSearchViewModel
    {
        /// <summary>
        /// The parameter is ignored, and searching is enabled only while IsSearchableState holds.
        /// </summary>
        public IAsyncRelayCommand<object> SearchCommand =>
            Async<object>(
                FuncConvert.FromFunc((object _) => Search()),
                FuncConvert.FromFunc((object _) => IsSearchableState));
        public IRelayCommand<object> CancelCommand =>
            Sync<object>(
                FuncConvert.FromAction((object _) => Cancel()),
                FuncConvert.FromFunc((object _) => IsCancelableState));

        /// <summary>
        /// This is enabled only when IsResultLimitReached holds, that is, when the last search
        /// ended on the limit and lineCount is at least maxLineCount.
        /// </summary>
        public IAsyncRelayCommand<object> SearchWithNextLimitCommand =>
            Async<object>(
                FuncConvert.FromFunc((object _) => SearchWithNextLimit()),
                FuncConvert.FromFunc((object _) => IsResultLimitReached));

        /// <summary>
        /// Every scope, AllObjects included, can be picked only while CurrentObjectExists.
        /// </summary>
        public IRelayCommand<SearchScopeEnum> ChangeSearchScopeCommand =>
            Sync<SearchScopeEnum>(
                FuncConvert.FromAction<SearchScopeEnum>(scope => SetSearchScope(scope)), 
                FuncConvert.FromFunc<SearchScopeEnum, bool>(_ => CurrentObjectExists));

        public void SetExpansion(ExpansionCommand command) {
            // Only module and object nodes are expanded or collapsed by the command.
            forest.SetExpansionWithTypes<ModuleFtsDataViewModel, ObjectFtsDataViewModel>(command);
        }

        public void CopyToClipboard() {
            // The telemetry event is raised before the copy.
            FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowCopyToClipboard, workspaceService.Id, null, null);
            copy(FreeTextSearchModule.resultsAsText(this, null));
        }

        public IRelayCommand<ExpansionCommand> ChangeExpansionStateCommand
            => Sync<ExpansionCommand>(FuncConvert.FromAction<ExpansionCommand>(command => SetExpansion(command)), null);

        public IRelayCommand<object> CopyToClipboardCommand
            => Sync<object>(
                FuncConvert.FromAction((object _) => CopyToClipboard()),
                FuncConvert.FromFunc((object _) => forest.rootNodes.Count > 0));

        void IDisposable.Dispose() {
            // The usage tracker is released with a no-op callback.
            usage.DisposeSync(FuncConvert.FromAction(() => {})); }

        /// <summary>Ctrl+1, Ctrl+2 and Ctrl+3 pick the All, Filtered and This scopes (as the scope options' tooltips say).</summary>
        FSharpList<KeyBinding> IKeyBindingsProvider.KeyBindings =>
            ListModule.OfSeq(new h.ae.FreeTextSearch.SearchScopeKeyBindings(this, 0, null));
    }
}
