/*
 * Backs a window that lists per-table operation results and filters them by a search expression
 * and by which operation kinds are enabled. acceptedRimd holds the enabled kinds: the Is*Enabled
 * properties read and write it, and each real change raises a notification and refreshes the
 * collection view. The Has* flags record which kinds occur in any result, and UpdateRimdAllowances
 * recomputes them. filterObject combines the name/id match with the kind match. The fields must be
 * assigned before any member that uses them is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

using Microsoft.FSharp.Core;
using Microsoft.Msagl.WpfGraphControl;

using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel{
    [Serializable]
    public sealed partial class ProceduralRimdWindowViewModel : NavigationWindowViewModel {
        internal IMemorySafeWorkspaceService workspace;
        internal System.Collections.ObjectModel.ObservableCollection<
            RimdDetailViewModel> results;
        internal Microsoft.FSharp.Core.FSharpFunc<
            ObjectIndexProperty, string> resolvePath;
        internal DeclarationStaticAnalysisViewModel decl;
        internal string searchExpression;
        internal IdNameFilter searchExpressionFilter;
        internal bool hasRead;

        internal bool hasRename;

        internal bool hasInsert;

        internal bool hasModify;

        internal bool hasDelete;

        internal Microsoft.FSharp.Collections.FSharpList<
            RimdPlus> rimds;
        internal System.Collections.Generic.HashSet<
            RimdPlus> acceptedRimd;
        internal System.ComponentModel.ICollectionView view;
        internal bool isViewExpanded;

        /// <summary>
        /// Adds the declaration analysis page, with its option set to Some(true), first and the
        /// table page second.
        /// </summary>
        public void AddDefaultPages(){
            Pages.Add(
                PageNavigationItems.Create(PrismPageKind.DeclarationStaticAnalysisPageRoute, FSharpOption<bool>.Some(true), null)
            );
            Pages.Add(
                PageNavigationItems.Create(
                    PrismPageKind.TablePage, null, null
                )
            );
        }

        public ObjectStaticAnalysisViewModel ObjectAnalysis => decl.objectAnalysis;
        public DeclarationStaticAnalysisViewModel Declaration => decl;
        public System.ComponentModel.ICollectionView View => view;

        /// <summary>
        /// Always false, so the filter bar is never shown from this view model.
        /// </summary>
        public bool ShowFilterBar {
            get {
                return false;
            }
        }

        public string SearchExpression {
            get => searchExpression;
        }

        public bool IsViewExpanded {
            get => isViewExpanded;
            set {
                Set(ref isViewExpanded, value);
            }
        }

        /// <summary>
        /// This is a plain membership test in acceptedRimd, so it relies on RimdPlus equality and
        /// hashing.
        /// </summary>
        internal bool GetRimdState(RimdPlus flag) {
            return acceptedRimd.Contains(flag);
        }

        /// <summary>
        /// HashSet Add and Remove return false when nothing changes, so enabling an already enabled
        /// kind raises no notification and no refresh. When the call comes from a property setter
        /// such as IsReadEnabled, memberName is that property's name, so the bound property gets
        /// the notification.
        /// </summary>
        public void SetRimdState(RimdPlus flag, bool enable, [CallerMemberName] string? memberName = "") {
            if (enable ? acceptedRimd.Add(flag) : acceptedRimd.Remove(flag)) {
                OnPropertyChanged(memberName);
                Refresh();
            }
        }

        public bool IsReadEnabled {
            get => GetRimdState(RimdPlus.Read);
            set => SetRimdState(RimdPlus.Read, value);
        }

        public bool IsRenameEnabled {
            get => GetRimdState(RimdPlus.Rename);
            set => SetRimdState(RimdPlus.Rename, value);
        }

        public bool IsInsertEnabled {
            get => GetRimdState(RimdPlus.Insert);
            set => SetRimdState(RimdPlus.Insert, value);
        }

        public bool IsModifyEnabled {
            get => GetRimdState(RimdPlus.Modify);
            set => SetRimdState(RimdPlus.Modify, value);
        }

        public bool IsDeleteEnabled {
            get => GetRimdState(RimdPlus.Delete);
            set => SetRimdState(RimdPlus.Delete, value);
        }

        public bool HasRead {
            get => (hasRead);
            set => Set(ref hasRead, value);
        }

        public bool HasRename {
            get => (hasRename);
            set => Set(ref hasRename, value);
        }

        public bool HasInsert {
            get => (hasInsert);
            set => Set(ref hasInsert, value);
        }

        public bool HasModify {
            get => (hasModify);
            set => Set(ref hasModify, value);
        }

        public bool HasDelete {
            get => (hasDelete);
            set => Set(ref hasDelete, value);
        }

        /// <summary>
        /// Keeps only the given kind enabled. For Modify, Read, Rename and Insert are removed, then
        /// Modify is added, then Delete is removed. Each real change refreshes the view, so one
        /// call can refresh up to five times.
        /// </summary>
        public void SetExcusiveRimdState(RimdPlus rimd) {
            IsReadEnabled = rimd.Equals(RimdPlus.Read);
            IsRenameEnabled = rimd.Equals(RimdPlus.Rename);
            IsInsertEnabled = rimd.Equals(RimdPlus.Insert);
            IsModifyEnabled = rimd.Equals(RimdPlus.Modify);
            IsDeleteEnabled = rimd.Equals(RimdPlus.Delete);
        }

        /// <summary>
        /// Each flag is true when at least one result reports that kind, and with no results all
        /// five become false. The list is scanned once for each kind.
        /// </summary>
        public void UpdateRimdAllowances() {
            HasRead = results.Any(vm => vm.IsSet(RimdPlus.Read));
            HasRename = results.Any(vm => vm.IsSet(RimdPlus.Rename));
            HasInsert = results.Any(vm => vm.IsSet(RimdPlus.Insert));
            HasModify = results.Any(vm => vm.IsSet(RimdPlus.Modify));
            HasDelete = results.Any(vm => vm.IsSet(RimdPlus.Delete));
        }

        public void Refresh() {
            view.Refresh();
        }

        /// <summary>
        /// Adds a "Table." prefix to the resolved path, so a resolved "Customer.Name" becomes
        /// "Table.Customer.Name".
        /// </summary>
        internal string resolveTablePath(ObjectIndexProperty property) {
            return $"Table.{resolvePath.Invoke(property)}";
        }

        /// <summary>
        /// Looks up both the id and the name of the result's table symbol in the workspace and lets
        /// the filter judge the pair.
        /// </summary>
        internal bool matchesSearchExpression(RimdDetailViewModel vm) {
            var id = workspace.Symbols.Id(vm.TableSymbol);
            var s = workspace.Symbols.Name(vm.TableSymbol);
            return searchExpressionFilter.Accept(s, id);
        }

        /// <summary>
        /// A result matches when some kind in rimds is both enabled and set on it. With no kind
        /// enabled, or an empty rimds list, nothing matches.
        /// </summary>
        internal bool matchesRimdFlags(RimdDetailViewModel vm) {
            return rimds.Any(rimd => GetRimdState(rimd) && vm.IsSet(rimd));
        }

        /// <summary>
        /// &amp;&amp; stops early, so the kind check runs only for results that pass the search
        /// filter.
        /// </summary>
        internal bool filterObject(RimdDetailViewModel vm) {
            return this.matchesSearchExpression(vm) && this.matchesRimdFlags(vm);
        }
    }
}
