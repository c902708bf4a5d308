namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;

    using Vallavan.Workspace;

    /// <summary>
    /// Owner of a list of mirror view models; removing and updating persist the list, while
    /// refreshing does not.
    /// </summary>
    public interface IMirrorMaster<t>
    {
        void RemoveMirrorViewModel(t vm); // remove from list, save, dispose
        void MirrorViewModelUpdated(); // save
        void RefreshMirrorViewModelList(); // refresh, do not save
        bool CheckUnsavedChanges(); // help user to resolve unsaved changes in any of the mirror view models
        /// <summary>
        /// Looks up a mirror with unsaved changes by its Guid; None means no such unsaved mirror.
        /// </summary>
        FSharpOption<t> TryFindUnsavedMirror(Guid id);
    }
}
