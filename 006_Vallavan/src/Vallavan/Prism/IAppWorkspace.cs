/*
 * Declares what a single workspace window offers. It links back to the application-wide IApp and
 * exposes its notifications and Window. It has a lifecycle from Initialize and Show through Reopen
 * to Close or ForceClose. It covers navigation and link dereferencing, and records code-line marks
 * keyed by object reference and line number. It also exposes the symbol index, index store and
 * object filter behind the workspace. Two status callbacks report mirror synchronization and
 * mirror update changes.
 */
namespace Vallavan.Prism
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;

    using System;
    using System.ComponentModel;
    using System.Windows;

    using Vallavan.Basis;
    using Vallavan.License;
    using Vallavan.Index;
    using Vallavan.Index.Symbol;
    using Vallavan.Workspace;
    using Vallavan.Syntax;
    using Vallavan.Semantics;

    using Vallavan.Prism.Mvvm;

    public interface IAppWorkspace : INotifyPropertyChanged
    {
        IApp Application { get; }
        Mvvm.ViewModels.Notification.NotificationCollectionViewModel Notifications { get; }
        Window Window { get; }
        void Initialize();
        void Show();
        void Activate();
        void Reopen();
        void Close();
        void ForceClose();
        INavigator Navigator { get; }
        void Dereference(Semantics.Link link);
        /// <summary>
        /// F# async values are cold, so the returned FSharpAsync does nothing until it is started,
        /// for example with FSharpAsync.StartAsTask.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Unit> DereferenceAsync(Semantics.Link link);
        void RegisterLink(Semantics.Link link, Mvvm.Interfaces.ITreeNode viewModel);
        FSharpOption<Semantics.Link> TryGlobalize(FSharpOption<Semantics.Link> link);
        void RegisterCodeLineMark(ObjectReference objref, int lineNumber, bool isOtherMark);
        bool IsCodeLineMarkRegistered(ObjectReference objref, int lineNumber);
        void ClearCodeLineMarkRegistrations(FSharpOption<ObjectReference> objref);
        string Source { get; set; }
        FSharpOption<ObjectReference> CurrentObjectReference { get; }
        WorkspaceSymbolIndex SymbolIndex { get; }
        /// <summary>
        /// The global:: prefix resolves the Vallavan namespace from the root rather than from
        /// inside Vallavan.Prism.
        /// </summary>
        global::Vallavan.Index.ObjectIndexNode.ObjectIndexNode<Semantics.NodePath> SymbolIndexNode { get; }
        global::Vallavan.Index.ObjectIndexStore Workspace { get; }
        Syntax.ObjectFilter ObjectFilter { get; }
        FSharpOption<ApplicationVersion> ApplicationVersion { get; }
        void SynchronizationStatusUpdated();
        void UpdateStatusUpdated(Mirror mirror, MirrorUpdateStatus update);
        WindowManager WindowManager { get; }
        IWorkspaceDialogService WorkspaceDialogService { get; }
        ObjectStorePath ObjectStorePath { get; }
        Vallavan.Workspace.WorkspaceId WorkspaceId { get; }
    }
}
