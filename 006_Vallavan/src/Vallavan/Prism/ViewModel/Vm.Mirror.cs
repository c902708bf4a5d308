/*
 * Holds the view models behind a mirror editing window, with MirrorsViewModel at the centre: it
 * keeps the list of mirror view models and runs most of its commands against whichever mirror is
 * current in its collection view. Child view models report edits through the IMirrorMaster
 * callbacks, which bump a change counter and set the unsaved flag. That flag's setter re-raises
 * notifications for the command properties so bindings fetch fresh command objects. Creating a
 * mirror or starting a sync first goes through CheckUnsavedChanges, which asks to save, discard or
 * cancel. Alongside sit the service tier list, import candidates with conflict lookup, a four-case
 * index filter, a single-selection tracker and a recursive outline record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Input;
using IcedTasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Mirror = Vallavan.Workspace.Mirror;
using File = System.IO.File;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class MirrorsViewModel : ViewModel, IMirrorMaster<MirrorViewModel>
    {
        /// <summary>
        /// Application services shared with every wrapped mirror view model; used for dialogs, the
        /// mirror manager, the synchronizer and backend status.
        /// </summary>
        internal IApp context;

        /// <summary>
        /// Every mirror view model shown in the window, including ones that exist only in memory
        /// and have no stored entry yet.
        /// </summary>
        internal ObservableCollection<MirrorViewModel> mirrors;

        /// <summary>
        /// View over the mirror list whose CurrentItem decides which mirror the Save, Revert,
        /// SyncNow and LoadMirror commands act on.
        /// </summary>
        internal ICollectionView mirrorsView;

        // Total number of changes. See also hasUnsavedChanges.
        internal int changes;

        /// <summary>
        /// Set by MirrorViewModelUpdated and cleared through the HasUnsavedChanges setter; clearing
        /// it also zeroes the change counter.
        /// </summary>
        internal bool hasUnsavedChanges;

        /// <summary>
        /// Backing text for SynchronizationStatus, compared by ordinal string equality before any
        /// notification is raised.
        /// </summary>
        internal string syncStatus;

        internal bool syncPending;

        /// <summary>
        /// Resets the counter only when the flag is false, so a save that clears the flag starts
        /// the next round of edits from zero. The command properties are re-announced because each
        /// getter builds a new FuncCommand, so bindings must read them again to see the changed
        /// state.
        /// </summary>
        internal void UpdateChangeStatus()
        {
            if (!hasUnsavedChanges)
            {
                changes = 0;
            }

            OnPropertyChanged(nameof(HasUnsavedChanges));
            OnPropertyChanged(nameof(SaveCommand));
            OnPropertyChanged(nameof(ExportCommand));
            OnPropertyChanged(nameof(RevertCommand));
            OnPropertyChanged(nameof(SyncNowCommand));
        }

        /// <summary>
        /// Builds a view model for a stored mirror, passing this object as its master so that the
        /// child's edits come back through the IMirrorMaster callbacks.
        /// </summary>
        internal MirrorViewModel Wrap(Mirror mirror)
        {
            return new MirrorViewModel(context, this, mirror);
        }

        public ObservableCollection<MirrorViewModel> Mirrors
        {
            get { return this.mirrors; }
        }

        public ICollectionView MirrorsView
        {
            get { return this.mirrorsView; }
        }

        /// <summary>
        /// Read from the settings singleton on every access, so a changed setting shows up on the
        /// next binding read without any notification from this class.
        /// </summary>
        public bool EscapeClosesWindow
        {
            get { return PrismSettings.Instance.EscapeClosesWindow; }
        }

        public bool HasUnsavedChanges
        {
            get { return this.hasUnsavedChanges; }

            set
            {
                // Assigning the value already held raises nothing, so repeated edits while the
                // flag is already true do not re-announce the commands.
                if (value != this.hasUnsavedChanges)
                {
                    this.hasUnsavedChanges = value;
                    this.UpdateChangeStatus();
                }
            }
        }

        public string SynchronizationStatus
        {
            get { return this.syncStatus; }

            set
            {
                // IsSynchronizing is announced together with the status text, so bindings re-read
                // it whenever the status text changes.
                if (!string.Equals(value, this.syncStatus))
                {
                    this.syncStatus = value;
                    OnPropertyChanged(nameof(SynchronizationStatus));
                    OnPropertyChanged(nameof(IsSynchronizing));
                }
            }
        }

        public bool IsSynchronizing
        {
            // True while the synchronizer reports some mirror in progress; an absent result is a
            // null option, which maps to false.
            get { return (object)this.context.MirrorSynchronizerStatus.MirrorCurrentlySynchronizing() != null; }
        }

        public ICommand NewCommand
        {
            get
            {
                // Always enabled; running it first asks about unsaved edits and does nothing when
                // the user cancels.
                return new FuncCommand(() => true,
                    () =>
                    {
                        bool canContinue = ((IMirrorMaster<MirrorViewModel>)this).CheckUnsavedChanges();
                        if (canContinue)
                        {
                            // The new item is made current in the view and its first service tier
                            // is selected, so the editor opens on a complete selection.
                            var newMirrorVm = this.NewMirror();
                            this.mirrorsView.MoveCurrentTo(newMirrorVm);
                            newMirrorVm.tsos.serviceTierViewModels.ThisView.MoveCurrentToFirst();
                        }
                    });
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return new FuncCommand(
                /* canExecute */
                () =>
                {
                    // Enabled only when the current mirror has its own unsaved edits, not merely
                    // when the window-wide flag is set.
                    if (this.mirrorsView.CurrentItem is MirrorViewModel mvm)
                    {
                        return mvm.hasUnsavedChanges;
                    }

                    // Should not happen.
                    return false;
                }
                /* execute */
                ,
                () =>
                {
                    // Saves only the current mirror; other mirrors with pending edits are left as
                    // they are.
                    if (this.mirrorsView.CurrentItem is MirrorViewModel mvm)
                    {
                        mvm.Save();
                    }
                }
                /* end execute */
                );
            }
        }

        public ICommand RevertCommand
        {
            get
            {
                return new FuncCommand(
                /* canExecute */
                () =>
                {
                    // Uses the same rule as SaveCommand, so Save and Revert are enabled and
                    // disabled together.
                    if (this.mirrorsView.CurrentItem is MirrorViewModel mvm)
                    {
                        return mvm.hasUnsavedChanges;
                    }

                    // Should not happen.
                    return false;
                }
                /* execute */
                , () =>
                {
                    if (this.mirrorsView.CurrentItem is MirrorViewModel mvm)
                    {
                        // Recorded before the view models are rebuilt, because replacing tsos
                        // below replaces the view this position belongs to.
                        int selectedTierIndex = mvm.tsos.serviceTierViewModels.ThisView.CurrentPosition;

                        // Revert reloads the stored mirror by Guid, so a mirror that exists only
                        // in memory has no stored entry and is removed instead. The view models are
                        // rebuilt from that copy, which drops the edits.
                        var storedMirror = this.context.MirrorManager.Mirrors.Seq.FirstOrDefault(m => m.Guid == mvm.mirrorId);
                        if ((object)storedMirror == null)
                        {
                            ((IMirrorMaster<MirrorViewModel>)this).RemoveMirrorViewModel(mvm);
                            return;
                        }

                        // The reloaded mirror replaces the edited one before TreeSearchObjects is
                        // rebuilt from it, so the new tier list reflects stored data.
                        mvm.mirror = storedMirror;
                        mvm.tsos =
                            TreeSearchObjects.TryCreate(this.context, mvm, mvm.mirror)
                                .Value;
                        // The stored index is reapplied to the new view. If the reloaded mirror
                        // has fewer tiers, the position is limited to the last tier.
                        mvm.tsos.serviceTierViewModels.ThisView.MoveCurrentToPosition(Math.Min(selectedTierIndex,
                            mvm.tsos.serviceTierViewModels.ThisView.Cast<object>().Count() - 1));
                    }
                }
                /* end execute */
                );
            }
        }

        public ICommand SyncNowCommand
        {
            get
            {
                return new FuncCommand(
                /* canExecute */
                () =>
                {
                    if (this.mirrorsView.CurrentItem is MirrorViewModel mvm)
                    {
                        // The tier currently selected in the mirror's tier view; it is null when
                        // nothing is selected or the item is of another type.
                        var tierOption = mvm.tsos.serviceTierViewModels.ThisView.CurrentItem as ServiceTierViewModel;
                        // Three states: null when no tier is selected, otherwise whether that tier
                        // has a NAV version.
                        bool? navVersionKnown = (object)tierOption == null ? (bool?)null : tierOption.NavVersion != null;
                        bool neverSynchronized = mvm.mirror.LastSynchronized == null ||
                                                 mvm.mirror.LastSynchronized == DateTime.MinValue;
                        bool backendRunning = mvm.context.BackendServerRunning();
                        // Enabled when the mirror was never synchronized and the backend is
                        // running, unless a selected tier lacks a NAV version. With no tier
                        // selected the version check passes, because only an explicit false blocks
                        // it.
                        return navVersionKnown != false && neverSynchronized && backendRunning;
                    }

                    return false;
                }
                /* execute */
                ,
                () =>
                {
                    if (this.mirrorsView.CurrentItem is MirrorViewModel mvm)
                    {
                        // Asks about unsaved edits again at run time, since edits may have
                        // happened after canExecute was last evaluated.
                        if (((IMirrorMaster<MirrorViewModel>)this).CheckUnsavedChanges())
                        {
                            var tierOption =
                                mvm.tsos.serviceTierViewModels.ThisView.CurrentItem as ServiceTierViewModel;
                            // With no selected tier nothing starts, even though canExecute may
                            // have allowed the click.
                            if ((object)tierOption != null)
                            {
                                // Starts synchronization of the selected tier's version list with
                                // a one-day TimeSpan option and no cancellation. The task goes to
                                // Forget instead of being awaited, so the command returns at once.
                                TaskExtensions.Forget<Unit>(CancellableValueTaskExtensions
                                    .StartAsValueTask<Unit>(
                                        this.context.MirrorSynchronizer.SynchronizeTablesFromSelectionAsync(
                                            tierOption.VersionListId), new FSharpOption<TimeSpan>(TimeSpan.FromDays(1)),
                                        new FSharpOption<CancellationToken>(CancellationToken.None)));
                            }
                        }
                    }
                }
                /* end execute */
                );
            }
        }

        public ICommand LoadMirrorCommand
        {
            get
            {
                return new FuncCommand(
                /* canExecute */
                () =>
                {
                    // Asks the store for the current mirror's id; enabled only when a non-null
                    // option comes back.
                    if ((this.mirrorsView.CurrentItem is MirrorViewModel mvm) &&
                        IsoStorageFile.loadMirror(mvm.mirrorId) != null)
                    {
                        return true;
                    }

                    return false;
                }
                /* execute */
                ,
                () =>
                {
                    // Repeats the same lookup at run time rather than reusing the canExecute
                    // result, then starts a process for the returned path.
                    if ((this.mirrorsView.CurrentItem is MirrorViewModel mvm) &&
                        IsoStorageFile.loadMirror(mvm.mirrorId) is var pathOption && pathOption != null)
                    {
                        System.Diagnostics.Process.Start(pathOption.Value);
                    }
                }
                /* end execute */
                );
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                // Enabled as soon as the list holds at least one mirror, saved or not.
                return new FuncCommand(
                // canExecute
                () => mirrors.Any(),
                // execute
                () => this.ExportMirrors());
            }
        }

        public ICommand ImportCommand
        {
            get
            {
                // Checks the exchange folder on every canExecute query, so files added outside the
                // program enable the command without a notification.
                return new FuncCommand(() => IsoStorageFile.mirror_exchange_files().Any(),
                    () => this.ImportMirrors());
            }
        }

        public ICommand SynchronizeMirrorsCommand
        {
            get
            {
                return new FuncCommand(() => true, () => this.SynchronizeMirrors());
            }
        }

        public ICommand MirrorManagerCommand
        {
            get
            {
                // Always enabled; shows the mirror manager for the shared application context.
                return new FuncCommand(() => true, () =>
                {
                    ShowMirrorManager(this.context);
                });
            }
        }

        /// <summary>
        /// Removes the view model from the list; Revert also calls this for mirrors that were never
        /// stored.
        /// </summary>
        void IMirrorMaster<MirrorViewModel>.RemoveMirrorViewModel(MirrorViewModel viewModel)
        {
            this.mirrors.Remove(viewModel);
        }

        /// <summary>
        /// Each reported edit counts, but only the first one flips the flag and raises
        /// notifications. For example, three edits after a save leave changes at 3 and re-announce
        /// the commands once.
        /// </summary>
        void IMirrorMaster<MirrorViewModel>.MirrorViewModelUpdated()
        {
            ++this.changes;
            this.HasUnsavedChanges = true;
        }

        void IMirrorMaster<MirrorViewModel>.RefreshMirrorViewModelList()
        {
            this.mirrorsView.Refresh();
        }

        /// <summary>
        /// Returns true when the caller may go on. Primary saves through SaveCommand and continues,
        /// Secondary continues without saving, None stops. Any other dialog result leaves the
        /// switch and also continues.
        /// </summary>
        bool IMirrorMaster<MirrorViewModel>.CheckUnsavedChanges()
        {
            if (this.hasUnsavedChanges)
            {
                switch (this.context.ContentDialog(

                    /* title */
                    "Save your changes?"

                    /* content */
                    , "There are unsaved changes to one or more mirrors.",
                    null,

                    /* primaryButtonOption */
                    "Save",

                    /* secondaryButtonOption */
                    "Don't save",

                    /* cancelButtonOption */
                    "Cancel"))
                {
                    case Vallavan.Prism.Mvvm.ContentDialogResult.Primary:
                        this.SaveCommand.Execute(null);
                        return true;

                    case Vallavan.Prism.Mvvm.ContentDialogResult.Secondary:
                        return true;

                    case Vallavan.Prism.Mvvm.ContentDialogResult.None:
                        return false;
                }
            }

            // Reached directly when there are no unsaved edits, so no dialog is shown in that
            // case.
            return true;
        }

        /// <summary>
        /// Returns the first view model in the list whose mirror id matches, whatever its own
        /// unsaved flag is, or a null option when none matches.
        /// </summary>
        FSharpOption<MirrorViewModel> IMirrorMaster<MirrorViewModel>.TryFindUnsavedMirror(Guid mirrorId)
        {
            return SeqModule.TryFind(
                FSharpFunc<MirrorViewModel, bool>.FromConverter(m => m.mirrorId == mirrorId),
                this.mirrors);
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class ServiceTiersViewModel : ViewModel
    {
        /// <summary>
        /// Owning mirror view model; the selected tier is written into its syncTables when
        /// SelectServiceTierCommand runs.
        /// </summary>
        internal MirrorViewModel mirrorViewModel;

        internal IApp context;

        internal ObservableCollection<ServiceTierViewModel> serviceTiers;

        internal ICollectionView serviceTiersView;

        public ICommand SelectServiceTierCommand
        {
            get
            {
                // Enabled only while the current item is a ServiceTierViewModel, which makes the
                // cast in the execute lambda hold.
                return new FuncCommand(() => this.ThisView.CurrentItem is ServiceTierViewModel, () =>
                    this.mirrorViewModel.syncTables.serviceTierViewModel =
                        (ServiceTierViewModel)this.ThisView.CurrentItem);
            }
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class ImportMirrorsViewModel : ViewModel
    {
        /// <summary>
        /// Candidate mirrors read for import; each candidate carries its own isSelected flag.
        /// </summary>
        internal ObservableCollection<ImportMirrorViewModel> mirrorImportCandidates;

        public ICommand ImportCommand
        {
            get
            {
                // Running it does not import anything itself; it filters the view down to
                // candidates whose isSelected is true. Setting the Filter makes the view re-apply
                // it to every item.
                return new FuncCommand(() => this.Seq.Any(),
                    () => { this.MirrorsView.Filter = o => ((ImportMirrorViewModel)o).isSelected; });
            }
        }
    }

    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class ImportMirrorViewModel : ViewModel
    {
        /// <summary>
        /// Mirror read from the import source, compared against stored mirrors by server and
        /// database name.
        /// </summary>
        internal Mirror mirror;

        internal IMirrorMaster<MirrorViewModel> master;

        internal IApp context;

        internal ImportMirrorsViewModel contextViewModel;

        /// <summary>
        /// Cached NAV version read from the FinSql file; a null option means it is not known yet,
        /// or the file was missing on the last try.
        /// </summary>
        internal FSharpOption<NavVersion> navVersion;

        internal bool isSelected;

        public FSharpOption<Mirror> ConflictMirror
        {
            get
            {
                // A stored mirror conflicts when both DbServer and DbName match, whatever its
                // Guid.
                var conflictMirror = SeqModule.TryFind(
                    FSharpFunc<Mirror, bool>.FromConverter(m =>
                        (m.DbServer == this.mirror.DbServer) && (m.DbName == this.mirror.DbName)),
                    this.context.MirrorManager.Mirrors.Seq);
                if ((object)conflictMirror != null)
                {
                    return conflictMirror;
                }

                // If no stored mirror matches, the master list is searched by Guid instead. A view
                // model with the same id then supplies the conflicting mirror.
                var unsavedMirror = this.master.TryFindUnsavedMirror(this.mirror.Guid);
                if ((object)unsavedMirror == null)
                {
                    return null;
                }

                return FSharpOption<Mirror>.Some(unsavedMirror.Value.mirror);
            }
        }

        public string HeaderLabel
        {
            get
            {
                // Falls through from the name to server and database parts. For example, an empty
                // name with server "S" and database "" gives "S.?", and all three empty give "<New
                // Mirror>".
                var name = this.Name;
                if (!string.Equals(name, ""))
                {
                    return name;
                }

                var dbServer = this.DbServer;
                var dbName = this.DbName;
                if (!string.Equals(dbServer, "") && !string.Equals(dbName, ""))
                {
                    return dbServer + "." + dbName;
                }

                if (!string.Equals(dbServer, ""))
                {
                    return dbServer + ".?";
                }

                if (!string.Equals(dbName, ""))
                {
                    return "?." + dbName;
                }

                return "<New Mirror>";
            }
        }

        public bool ServiceTierEnabled
        {
            get
            {
                // Reading this property can fill the version cache as a side effect. Once a
                // version is cached, a later change to FinSqlPath is not picked up here, because
                // the call does not force a reload.
                if (!string.IsNullOrWhiteSpace(this.mirror.FinSqlPath))
                {
                    var path = this.mirror.FinSqlPath;
                    this.setNavVersion(path, false);
                }

                var navVersionOption = this.navVersion;
                // False when the version is unknown, for example when FinSqlPath is blank or names
                // a missing file.
                return navVersionOption != null && navVersionOption.Value.SupportsServiceTier;
            }
        }

        /// <summary>
        /// Without force, the version is computed only while the cache is empty. A missing file
        /// stores a null option, so the next call tries again.
        /// </summary>
        internal void setNavVersion(string path, bool force)
        {
            if (force || (this.navVersion == null))
            {
                this.navVersion = File.Exists(path)
                    ? FSharpOption<NavVersion>.Some(new NavVersion(path))
                    : null;
            }
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class ObjectIndexFilter :
        IEquatable<ObjectIndexFilter>,
        IStructuralEquatable,
        IComparable<ObjectIndexFilter>,
        IComparable,
        IStructuralComparable
    {
        /// <summary>
        /// Case number, 0 through 3 for SearchText, ObjectType, IdRange and ObjectProperty;
        /// equality, ordering and hashing all read this alone.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly int _tag;

        /// <summary>
        /// Tells the trimmer to keep this type's fields, properties and nested types, which
        /// reflection-based printing and equality need.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
                           DynamicallyAccessedMemberTypes.PublicNestedTypes |
                           DynamicallyAccessedMemberTypes.NonPublicNestedTypes |
                           DynamicallyAccessedMemberTypes.PublicProperties |
                           DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(ObjectIndexFilter))]
        [DebuggerNonUserCode]
        internal ObjectIndexFilter(int _tag)
        {
            this._tag = _tag;
        }

        [SpecialName] [DebuggerNonUserCode] internal object __DebugDisplay()
        {
            // Feeds the DebuggerDisplay attribute on the type, so the debugger shows the printed
            // case instead of the type name.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ObjectIndexFilter, string>,
                Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ObjectIndexFilter, string>,
                Unit, string, string, ObjectIndexFilter>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders cases by tag difference. For example, SearchText (0) compared with IdRange (2)
        /// returns -2, and any instance compared with null returns 1.
        /// </summary>
        public int CompareTo(ObjectIndexFilter obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    var objTag = this._tag;
                    var tag = obj._tag;
                    return objTag == tag ? 0 : objTag - tag;
                }

                return 1;
            }

            return (ObjectIndexFilter)obj is not null ? -1 : 0;
        }

        public int CompareTo(object obj)
        {
            // The explicit cast throws InvalidCastException when obj is of another type; a null
            // obj casts and compares as greater.
            return this.CompareTo((ObjectIndexFilter)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // Casts before any check, so a non-matching type throws here; the IComparer argument
            // is not consulted.
            var typedObj = (ObjectIndexFilter)obj;
            if (this is not null)
            {
                if ((ObjectIndexFilter)obj is not null)
                {
                    var objTag = this._tag;
                    var tag = typedObj._tag;
                    return objTag == tag ? 0 : objTag - tag;
                }

                return 1;
            }

            return (ObjectIndexFilter)obj is not null ? -1 : 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The hash equals the tag, so equal cases always hash alike and the comparer argument
            // is unused.
            return this is { } ? this._tag : 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(ObjectIndexFilter obj, IEqualityComparer comp)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    var objTag = this._tag;
                    var tag = obj._tag;
                    return objTag == tag;
                }

                return false;
            }

            return (ObjectIndexFilter)obj is null;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var tvalue = this;
            // Any object that is not an ObjectIndexFilter, including null, is unequal here instead
            // of throwing.
            var uobj = obj as ObjectIndexFilter;
            return uobj is not null && tvalue.Equals(uobj, comp);
        }

        public bool Equals(ObjectIndexFilter obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    var objTag = this._tag;
                    var tag = obj._tag;
                    return objTag == tag;
                }

                return false;
            }

            return (ObjectIndexFilter)obj is null;
        }

        public sealed override bool Equals(object obj)
        {
            // Matches the typed Equals, comparing tags only, for objects of this type; anything
            // else returns false.
            var uobj = obj as ObjectIndexFilter;
            return uobj is not null && this.Equals(uobj);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ObjectIndexFilter SearchText
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get
            {
                // Each case property hands out one shared static instance, so callers normally
                // compare instances whose tags already tell them apart.
                return ObjectIndexFilter._unique_SearchText;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSearchText
        {
            [DebuggerNonUserCode] get { return this.Tag == 0; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ObjectIndexFilter ObjectType
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get
            {
                return ObjectIndexFilter._unique_ObjectType;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsObjectType
        {
            [DebuggerNonUserCode] get { return this.Tag == 1; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ObjectIndexFilter IdRange
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [DebuggerNonUserCode]
            get
            {
                return ObjectIndexFilter._unique_IdRange;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsIdRange
        {
            [DebuggerNonUserCode] get { return this.Tag == 2; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ObjectIndexFilter ObjectProperty
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            [DebuggerNonUserCode]
            get
            {
                return ObjectIndexFilter._unique_ObjectProperty;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsObjectProperty
        {
            [DebuggerNonUserCode] get { return this.Tag == 3; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Shared instance for tag 0; the other three below carry tags 1, 2 and 3 to match the case
        /// properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly ObjectIndexFilter _unique_SearchText =
            new ObjectIndexFilter(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly ObjectIndexFilter _unique_ObjectType =
            new ObjectIndexFilter(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly ObjectIndexFilter _unique_IdRange =
            new ObjectIndexFilter(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectIndexFilter _unique_ObjectProperty = new ObjectIndexFilter(3);
    }

    /// <summary>
    /// Tracks at most one selected tree node, clearing the previous node's flag when another is
    /// chosen.
    /// </summary>
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class ObjectIndexSelection
    {
        internal ObservableTreeNode selected;

        public void Select(ObservableTreeNode node)
        {
            var selectedNode = this.selected;
            // The previous node is left alone when the same node is selected again, so its flag is
            // not briefly cleared.
            if ((object)selectedNode != null && !object.ReferenceEquals((object)selectedNode, (object)node))
            {
                selectedNode.IsSelected = false;
            }

            // Stored before the null check, so passing null clears the tracked selection after
            // deselecting the old node.
            this.selected = node;
            if ((object)node == null)
            {
                return;
            }

            node.IsSelected = true;
        }
    }

    /// <summary>
    /// Recursive outline node: a tree node view model together with its child entries, which can
    /// nest to any depth.
    /// </summary>
    [Serializable]
    [NoComparison]
    [NoEquality]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class OutlineEntry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TreeNodeViewModel data;

        /// <summary>
        /// Immutable F# list of child entries; an empty list marks a leaf.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<OutlineEntry> children;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public TreeNodeViewModel Data
        {
            [DebuggerNonUserCode]
            get
            {
                return this.data;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<OutlineEntry> Children
        {
            [DebuggerNonUserCode]
            get
            {
                return this.children;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
                           DynamicallyAccessedMemberTypes.PublicProperties |
                           DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(OutlineEntry))]
        public OutlineEntry(TreeNodeViewModel data, FSharpList<OutlineEntry> children)
        {
            this.data = data;
            this.children = children;
        }

        public override string ToString()
        {
            // Prints the whole entry with %+A formatting, which includes its nested children.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OutlineEntry, string>, Unit,
                string, string, OutlineEntry>("%+A")).Invoke(this);
        }
    }
}
