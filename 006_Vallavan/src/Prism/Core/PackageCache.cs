/*
 * Holds the function objects behind the package cache window, the packages-in-use dialog and task
 * status display, written as chains of F# async continuations. A rescan runs on the thread pool
 * and turns any exception into an optional value. It then snapshots foreign pin counts and
 * switches to the UI thread to reconcile rows, refresh pin states, stamp the refresh time and
 * report a failure. Single and bulk wipes both delete on the thread pool and apply the outcome on
 * the UI thread, collecting in-use packages for a modal dialog that can offer a retry. Many
 * closures pass down the same mutable lists, dictionary, ref cell and progress window, so every
 * step writes into one set of accumulators. A static constructor fills the resolution-depth
 * singletons and the trace, recording its progress in per-type stage counters.
 */
namespace Prism.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.FileSystem;
    using Vallavan.Index.Symbol;
    using Vallavan.Prism;
    using Vallavan.Prism.Mvvm.ViewModels.Notification;
    using Vallavan.Prism.Mvvm.ViewModels.Windows;
    using Vallavan.Prism.ViewModel;
    using Vallavan.Workspace;
    using static Vallavan.Workspace.PackageCacheLocks;

    internal static partial class PackageCache
    {
        /// <summary>
        /// Publishes each static in a fixed order and bumps the owning type's initStage after each
        /// store with Volatile.Write, so a reader that sees a stage value through Volatile.Read
        /// also sees the fields written before it. PackageCacheAgentViewModel goes straight to
        /// stage 6 once its trace exists. The resolution-depth type climbs from 1 to 4 as its four
        /// singletons are stored and reaches 5 only after items is built from them.
        /// </summary>
        static PackageCache()
        {
            // The trace is read by WipeAllPackagesJob and WipePackage only after they check that
            // initStage has reached 6, which is written on the next line.
            PackageCacheAgentViewModel.trace = new Trace<PackageCacheAgentViewModel>(PrismActivitySources.activitySource);
            Volatile.Write(ref PackageCacheAgentViewModel.initStage, 6);
            PackageResolutionDepthViewModel.workspace = new PackageResolutionDepthViewModel(PackageResolutionDepth.Workspace);
            Volatile.Write(ref PackageResolutionDepthViewModel.initStage, 1);
            PackageResolutionDepthViewModel.workspaceToPackage = new PackageResolutionDepthViewModel(PackageResolutionDepth.WorkspaceToPackage);
            Volatile.Write(ref PackageResolutionDepthViewModel.initStage, 2);
            PackageResolutionDepthViewModel.workspaceToPackageAndPropagated = new PackageResolutionDepthViewModel(PackageResolutionDepth.WorkspaceToPackageAndPropagated);
            Volatile.Write(ref PackageResolutionDepthViewModel.initStage, 3);
            PackageResolutionDepthViewModel.transitive = new PackageResolutionDepthViewModel(PackageResolutionDepth.Transitive);
            Volatile.Write(ref PackageResolutionDepthViewModel.initStage, 4);
            // Each read below is guarded: if the stage recorded for a field is lower than the one
            // that field needs, FailStaticInit throws instead of handing back an unset field.
            // Because the writes just above have already reached stage 4, every check passes on
            // the normal path.
            if (Volatile.Read(ref PackageResolutionDepthViewModel.initStage) < 1) { LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            PackageResolutionDepthViewModel workspace = PackageResolutionDepthViewModel.workspace;
            if (Volatile.Read(ref PackageResolutionDepthViewModel.initStage) < 2) { LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            PackageResolutionDepthViewModel workspaceToPackage = PackageResolutionDepthViewModel.workspaceToPackage;
            if (Volatile.Read(ref PackageResolutionDepthViewModel.initStage) < 3) { LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            PackageResolutionDepthViewModel workspaceToPackageAndPropagated = PackageResolutionDepthViewModel.workspaceToPackageAndPropagated;
            if (Volatile.Read(ref PackageResolutionDepthViewModel.initStage) < 4) { LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
            // items lists the depths in the order workspace, workspaceToPackage,
            // workspaceToPackageAndPropagated, transitive, so anything that shows or searches
            // items sees them in that order. It reuses the singleton instances stored above rather
            // than creating new ones.
            PackageResolutionDepthViewModel.items = FSharpList<PackageResolutionDepthViewModel>.Cons(
                workspace,
                FSharpList<PackageResolutionDepthViewModel>.Cons(
                    workspaceToPackage,
                    FSharpList<PackageResolutionDepthViewModel>.Cons(
                        workspaceToPackageAndPropagated,
                        FSharpList<PackageResolutionDepthViewModel>.Cons(PackageResolutionDepthViewModel.transitive, FSharpList<PackageResolutionDepthViewModel>.Empty))));
            // Stage 5 marks items as ready. Anything that checks for stage 5 can rely on all four
            // singletons and the list being set.
            Volatile.Write(ref PackageResolutionDepthViewModel.initStage, 5);
        }
        /// <summary>
        /// Keyed weakly by WorkspaceSymbolIndex: an entry lasts only while its index object is
        /// reachable elsewhere, and the table itself never keeps an index alive.
        /// </summary>
        internal static readonly ConditionalWeakTable<WorkspaceSymbolIndex, FSharpSet<Guid>> workspaceSymbolGuids = new ConditionalWeakTable<WorkspaceSymbolIndex, FSharpSet<Guid>>();
        internal static int initializationState;
        /// <summary>
        /// Formats one holder detail line as indent, two spaces, label, ': ' and value. With indent
        /// '  ', label 'Size' and value '3 MB' the result is '    Size: 3 MB'. The indent is fixed
        /// when the object is built, so one instance serves a whole list of details at the same
        /// depth.
        /// </summary>
        internal sealed class FormatHolderDetail : FSharpFunc<PackageHolderDetailViewModel, string>
        {
            /// <summary>
            /// Prefix shared by every line this formatter produces. The two extra spaces added in
            /// Invoke place details one level deeper than this indent.
            /// </summary>
            public string indent;
            public FormatHolderDetail(string indent)
            {
                this.indent = indent;
            }
            public override string Invoke(PackageHolderDetailViewModel detail) => this.indent + "  " + detail.label + ": " + detail.value;
        }
        /// <summary>
        /// Returns the option it is given unchanged. A None, which F# represents as null, goes in
        /// and comes out as null, so this fits wherever an option-to-option mapper is required
        /// without altering anything.
        /// </summary>
        internal sealed class IdentityHolderDetail : FSharpFunc<FSharpOption<PackageHolderDetailViewModel>, FSharpOption<PackageHolderDetailViewModel>>
        {
            internal static readonly IdentityHolderDetail Instance = new IdentityHolderDetail();
            public override FSharpOption<PackageHolderDetailViewModel> Invoke(FSharpOption<PackageHolderDetailViewModel> x) => x;
        }
        /// <summary>
        /// Renders a holder through its own ToPlainText with a two-space indent, placing its text
        /// one level in from the surrounding output.
        /// </summary>
        internal sealed class HolderToPlainText : FSharpFunc<PackageHolderViewModel, string>
        {
            internal static readonly HolderToPlainText Instance = new HolderToPlainText();
            public override string Invoke(PackageHolderViewModel holder) => holder.ToPlainText("  ");
        }
        /// <summary>
        /// Produces two spaces, the publisher, ' - ' and the display name. A publisher 'North' with
        /// display name 'Tools' gives '  North - Tools'. C# string concatenation turns a null part
        /// into an empty string rather than throwing.
        /// </summary>
        internal sealed class FormatBlockedPackage : FSharpFunc<BlockedPackageViewModel, string>
        {
            internal static readonly FormatBlockedPackage Instance = new FormatBlockedPackage();
            public override string Invoke(BlockedPackageViewModel package) => "  " + package.publisher + " - " + package.displayName;
        }
        /// <summary>
        /// Expands one blocked package into one (holder, package) pair per holder, in holder order.
        /// A package with three holders yields three pairs, and one with no holders yields an empty
        /// list. Together with HolderKeyOfPair and ToBlockingHolder this turns package-to-holders
        /// data into holder-to-packages data.
        /// </summary>
        internal sealed class PairHoldersWithPackage : FSharpFunc<BlockedPackageViewModel, FSharpList<Tuple<PackageHolderViewModel, BlockedPackageViewModel>>>
        {
            internal static readonly PairHoldersWithPackage Instance = new PairHoldersWithPackage();
            public override FSharpList<Tuple<PackageHolderViewModel, BlockedPackageViewModel>> Invoke(BlockedPackageViewModel package)
            {
                // A new PairHolderWithPackage is built per package because it has to carry that
                // package into every pair it creates.
                return ListModule.Map(new PairHolderWithPackage(package), package.holders);
            }
        }
        /// <summary>
        /// Pairs each holder with the one package captured at construction, so every pair mapped
        /// from a package's holders points back to that same package.
        /// </summary>
        internal sealed class PairHolderWithPackage : FSharpFunc<PackageHolderViewModel, Tuple<PackageHolderViewModel, BlockedPackageViewModel>>
        {
            public BlockedPackageViewModel package;
            public PairHolderWithPackage(BlockedPackageViewModel package)
            {
                this.package = package;
            }
            public override Tuple<PackageHolderViewModel, BlockedPackageViewModel> Invoke(PackageHolderViewModel holder) => new Tuple<PackageHolderViewModel, BlockedPackageViewModel>(holder, package);
        }
        /// <summary>
        /// Grouping key for the pairs: the holder's key string. Two different holder objects with
        /// equal keys therefore fall into the same group.
        /// </summary>
        internal sealed class HolderKeyOfPair : FSharpFunc<Tuple<PackageHolderViewModel, BlockedPackageViewModel>, string>
        {
            internal static readonly HolderKeyOfPair Instance = new HolderKeyOfPair();
            public override string Invoke(Tuple<PackageHolderViewModel, BlockedPackageViewModel> pair)
            {
                PackageHolderViewModel holder = pair.Item1;
                return holder.key;
            }
        }
        /// <summary>
        /// Turns one (key, pairs) group into a BlockingHolderViewModel. The holder shown is taken
        /// from the first pair, and ListModule.Head throws on an empty list, so a group must
        /// contain at least one pair.
        /// </summary>
        internal sealed class ToBlockingHolder : FSharpFunc<Tuple<string, FSharpList<Tuple<PackageHolderViewModel, BlockedPackageViewModel>>>, BlockingHolderViewModel>
        {
            internal static readonly ToBlockingHolder Instance = new ToBlockingHolder();
            public override BlockingHolderViewModel Invoke(Tuple<string, FSharpList<Tuple<PackageHolderViewModel, BlockedPackageViewModel>>> group)
            {
                FSharpList<Tuple<PackageHolderViewModel, BlockedPackageViewModel>> pairs = group.Item2;
                PackageHolderViewModel holder = ListModule.Head(pairs).Item1;
                // Packages are taken from every pair and de-duplicated by cacheKey, keeping the
                // first of each. If a holder reaches the same package through two pairs, that
                // package is listed once.
                FSharpList<BlockedPackageViewModel> packages = ListModule.DistinctBy(new BlockedPackageCacheKey(), ListModule.Map(new PackageOfPair(), pairs));
                return new BlockingHolderViewModel(holder, packages);
            }
        }
        /// <summary>
        /// Second half of a pair: the blocked package, used to collect a holder's packages.
        /// </summary>
        internal sealed class PackageOfPair : FSharpFunc<Tuple<PackageHolderViewModel, BlockedPackageViewModel>, BlockedPackageViewModel>
        {
            internal static readonly PackageOfPair Instance = new PackageOfPair();
            public override BlockedPackageViewModel Invoke(Tuple<PackageHolderViewModel, BlockedPackageViewModel> pair) => pair.Item2;
        }
        /// <summary>
        /// Key used for de-duplication: two blocked packages with the same cacheKey count as one
        /// package.
        /// </summary>
        internal sealed class BlockedPackageCacheKey : FSharpFunc<BlockedPackageViewModel, string>
        {
            internal static readonly BlockedPackageCacheKey Instance = new BlockedPackageCacheKey();
            public override string Invoke(BlockedPackageViewModel package) => package.cacheKey;
        }
        /// <summary>
        /// Orders holders by how many packages they block, largest count first. The result is
        /// always -1, 0 or 1.
        /// </summary>
        internal sealed class CompareByPackageCountDescending : OptimizedClosures.FSharpFunc<BlockingHolderViewModel, BlockingHolderViewModel, int>
        {
            internal static readonly CompareByPackageCountDescending Instance = new CompareByPackageCountDescending();
            public override int Invoke(BlockingHolderViewModel a, BlockingHolderViewModel b)
            {
                int countB = b.packages.Length;
                int countA = a.packages.Length;
                // The result is (countB > countA) minus (countB < countA). With a holding 2
                // packages and b holding 5 this gives 1 - 0 = 1, which places a after b. Equal
                // counts give 0, so their relative order is left to the sort routine that uses
                // this comparer.
                return (countB > countA ? 1 : 0) - (countB < countA ? 1 : 0);
            }
        }
        /// <summary>
        /// Command body for copying the blocking holders. Each holder becomes its plain-text block,
        /// the blocks are joined so that a blank line separates them, the text goes to the
        /// clipboard and a 'copied' notification is raised.
        /// </summary>
        internal sealed class CopyHoldersToClipboard : FSharpFunc<object, Unit>
        {
            public PackagesInUseViewModel self;
            public CopyHoldersToClipboard(PackagesInUseViewModel self)
            {
                this.self = self;
            }
            public override Unit Invoke(object parameter)
            {
                FSharpList<string> lines = ListModule.Map(new BlockingHolderToPlainText(), this.self.holders);
                // Two newlines between blocks leave one empty line after each holder's text. With
                // holders A and B the clipboard holds A's text, a blank line, then B's text.
                string clipboard = StringModule.Concat(Environment.NewLine + Environment.NewLine, lines);
                // The WPF Clipboard has to be used from an STA thread, which the UI thread running
                // a command handler is.
                Clipboard.SetText(clipboard);
                // self.@this is the view model's own reference cell. CheckThis throws if that cell
                // is still unset, which can only happen if this runs before the view model has
                // finished construction.
                NotificationViewModelMapExtensions.CopiedToClipboard(LanguagePrimitives.IntrinsicFunctions.CheckThis<PackagesInUseViewModel>(this.self.@this.contents).Notifications, null, null);
                return null;
            }
        }
        internal sealed class BlockingHolderToPlainText : FSharpFunc<BlockingHolderViewModel, string>
        {
            internal static readonly BlockingHolderToPlainText Instance = new BlockingHolderToPlainText();
            public override string Invoke(BlockingHolderViewModel holder) => holder.ToPlainText();
        }
        /// <summary>
        /// Command that closes the in-use dialog and then retries. With no retry supplied, which F#
        /// represents as a null option, it only closes the window.
        /// </summary>
        internal sealed class CloseAndRetry : FSharpFunc<object, Unit>
        {
            public PackagesInUseViewModel self;
            public CloseAndRetry(PackagesInUseViewModel self)
            {
                this.self = self;
            }
            public override Unit Invoke(object parameter)
            {
                // The window closes before the retry runs, so anything the retry shows, such as
                // another in-use dialog, appears after this modal dialog has gone.
                LanguagePrimitives.IntrinsicFunctions.CheckThis<PackagesInUseViewModel>(this.self.@this.contents).CloseWindow();
                FSharpOption<FSharpFunc<Unit, Unit>> retry = this.self.retry;
                if (retry == null)
                {
                    return null;
                }
                else
                {
                    // Whatever the retry returns becomes this command's result. Any exception the
                    // retry throws propagates to the command caller, because nothing here catches
                    // it.
                    return retry.Value.Invoke((Unit)null);
                }
            }
        }
        /// <summary>
        /// Enables the retry command exactly when a retry function was supplied. A null option is
        /// F# None.
        /// </summary>
        internal sealed class CanRetry : FSharpFunc<object, bool>
        {
            public PackagesInUseViewModel self;
            public CanRetry(PackagesInUseViewModel self)
            {
                this.self = self;
            }
            public override bool Invoke(object parameter) => this.self.retry != null;
        }
        /// <summary>
        /// Close-only command: it never runs the retry, even when one exists.
        /// </summary>
        internal sealed class CloseInUseWindow : FSharpFunc<object, Unit>
        {
            public PackagesInUseViewModel self;
            public CloseInUseWindow(PackagesInUseViewModel self)
            {
                this.self = self;
            }
            public override Unit Invoke(object parameter)
            {
                LanguagePrimitives.IntrinsicFunctions.CheckThis<PackagesInUseViewModel>(this.self.@this.contents).CloseWindow();
                return null;
            }
        }
        internal sealed partial class CopyDefenderScript : FSharpFunc<object, Unit>
        {
            public PackageCacheViewModel @this;
            /// <summary>
            /// Runs the view model's copyDefenderScript function and then raises the 'copied'
            /// notification on that same view model's Notifications. If the first call throws, no
            /// notification is shown.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                this.@this.copyDefenderScript.Invoke((Unit)null);
                NotificationViewModelMapExtensions.CopiedToClipboard(this.@this.Notifications, null, null);
                return null;
            }
        }
        internal sealed partial class PackageSortOrder : FSharpFunc<IPackageCacheModuleAgent, Tuple<string, string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Sort key for a package: a triple of strings from the view model's sortOrder. Tuples
            /// compare element by element, so the second and third strings only decide ties in the
            /// first.
            /// </summary>
            public override Tuple<string, string, string> Invoke(IPackageCacheModuleAgent p) => this.@this.sortOrder(p);
        }
        internal sealed class PackageLocalName : FSharpFunc<IPackageCacheModuleAgent, string>
        {
            internal static readonly PackageLocalName Instance = new PackageLocalName();
            /// <summary>
            /// Uses the Name of the package's LocalPath as the key.
            /// </summary>
            public override string Invoke(IPackageCacheModuleAgent p)
            {
                FilePath LocalPath = p.LocalPath;
                return LocalPath.Name;
            }
        }
        internal sealed class RowLocalPath : FSharpFunc<PackageCacheModuleAgentViewModel, string>
        {
            internal static readonly RowLocalPath Instance = new RowLocalPath();
            /// <summary>
            /// Projects a row to its LocalPath string.
            /// </summary>
            public override string Invoke(PackageCacheModuleAgentViewModel row) => row.LocalPath;
        }
        internal sealed partial class PackageSortOrderForView : FSharpFunc<IPackageCacheModuleAgent, Tuple<string, string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Uses the same sortOrder as PackageSortOrder, so ordering here and ordering there
            /// agree for the same package.
            /// </summary>
            public override Tuple<string, string, string> Invoke(IPackageCacheModuleAgent p) => this.@this.sortOrder(p);
        }
        internal sealed partial class FilterPackage : FSharpFunc<PackageCacheModuleAgentViewModel, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Filter predicate for the packages view. ListCollectionView calls it for each row,
            /// and a row is shown only while filterPackage returns true for it. After the filter
            /// criteria change, RefreshPackagesView has to run before the view re-evaluates them.
            /// </summary>
            public override bool Invoke(PackageCacheModuleAgentViewModel vm) => this.@this.filterPackage(vm);
        }
        internal sealed partial class GetPackagesView : FSharpFunc<Unit, ListCollectionView>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Creates the packages view on first use and caches it in packagesView, so later calls
            /// return the same instance. Until this has run once, RefreshPackagesView has nothing
            /// to refresh.
            /// </summary>
            public override ListCollectionView Invoke(Unit unit)
            {
                FSharpOption<ListCollectionView> tmp = this.@this.packagesView;
                if (tmp != null)
                {
                    return tmp.Value;
                }

                // createPackagesView runs only while packagesView is None. Storing Some(view)
                // straight afterwards sends every later call down the cached path.
                ListCollectionView view = this.@this.createPackagesView();
                this.@this.packagesView = FSharpOption<ListCollectionView>.Some(view);
                return view;
            }
        }
        internal sealed partial class RefreshPackagesView : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Re-applies filter and sort on the cached view. Before GetPackagesView has run there
            /// is no view, and this returns without creating one.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                FSharpOption<ListCollectionView> tmp = this.@this.packagesView;
                if (tmp != null)
                {
                    ListCollectionView view = tmp.Value;
                    // ListCollectionView.Refresh re-runs filter and sort over the whole source
                    // collection. It is reached after rescans and after size totals are recomputed
                    // in this file.
                    view.Refresh();
                    return null;
                }

                return null;
            }
        }
        internal sealed partial class RescanJob : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RescanJob(PackageCacheAgentViewModel @this) { this.@this = @this; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Builds the core of a rescan. The delayed DelayRescan yields an optional exception
            /// instead of throwing, and BindRescanResult passes that option to AfterRescan. Because
            /// of Delay, nothing starts and the agent is not called until the returned async runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<FSharpOption<Exception>> job = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new DelayRescan(this.@this));
                return AsyncPrimitives.MakeAsync(new BindRescanResult(this.@this, job));
            }
        }
        internal sealed class CaptureRescanFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<FSharpOption<Exception>>>>
        {
            internal static readonly CaptureRescanFailure Instance = new CaptureRescanFailure();
            /// <summary>
            /// Exception handler of the rescan try/with. Every exception becomes Some ex and is
            /// returned as a normal result, so the chain goes on to the UI steps and the failure is
            /// reported there. Returning Some tells TryWith that the exception is handled and must
            /// not be rethrown.
            /// </summary>
            public override FSharpOption<FSharpAsync<FSharpOption<Exception>>> Invoke(Exception ex)
            {
                FSharpOption<Exception> failure = FSharpOption<Exception>.Some(ex);
                return FSharpOption<FSharpAsync<FSharpOption<Exception>>>.Some(AsyncPrimitives.MakeAsync(new ReturnFailure(failure)));
            }
        }
        /// <summary>
        /// Runs the rescan computation under TryWith, so any exception raised while it runs reaches
        /// CaptureRescanFailure.
        /// </summary>
        internal sealed class TryRescan : FSharpFunc<AsyncActivation<FSharpOption<Exception>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpOption<Exception>> computation;
            public TryRescan(FSharpAsync<FSharpOption<Exception>> computation)
            {
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpOption<Exception>> ctxt) => AsyncPrimitives.TryWith(ctxt, this.computation, new CaptureRescanFailure());
        }
        internal sealed partial class DelayRescan : FSharpFunc<Unit, FSharpAsync<FSharpOption<Exception>>>
        {
            internal DelayRescan(PackageCacheAgentViewModel @this) { this.@this = @this; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// StartRescan is wrapped in Delay before the try/with. An exception thrown while
            /// StartRescan builds its async, including one thrown by agent.RescanAsync itself, is
            /// therefore caught as well, and not only one raised while the async runs.
            /// </summary>
            public override FSharpAsync<FSharpOption<Exception>> Invoke(Unit unit)
            {
                FSharpAsync<FSharpOption<Exception>> rescan = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartRescan(this.@this));
                return AsyncPrimitives.MakeAsync(new TryRescan(rescan));
            }
        }
        internal sealed class RescanSucceeded : FSharpFunc<Unit, FSharpAsync<FSharpOption<Exception>>>
        {
            internal static readonly RescanSucceeded Instance = new RescanSucceeded();
            /// <summary>
            /// Success branch: once RescanAsync has completed without an exception the result is
            /// None, meaning no failure.
            /// </summary>
            public override FSharpAsync<FSharpOption<Exception>> Invoke(Unit unit)
            {
                FSharpOption<Exception> value = null;
                return AsyncPrimitives.MakeAsync(new ReturnNoFailure(value));
            }
        }
        internal sealed class ReturnNoFailure : FSharpFunc<AsyncActivation<FSharpOption<Exception>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Exception> value;
            public ReturnNoFailure(FSharpOption<Exception> value)
            {
                this.value = value;
            }
            /// <summary>
            /// Completes the activation with the stored option as the result of the rescan step.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpOption<Exception>> ctxt) => AsyncActivation<FSharpOption<Exception>>.Success(ctxt, this.value);
        }
        internal sealed class BindRescan : FSharpFunc<AsyncActivation<FSharpOption<Exception>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public BindRescan(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            /// <summary>
            /// Runs agent.RescanAsync and, when it completes, continues with RescanSucceeded to
            /// produce None.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpOption<Exception>> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation, new RescanSucceeded());
        }
        internal sealed partial class StartRescan : FSharpFunc<Unit, FSharpAsync<FSharpOption<Exception>>>
        {
            internal StartRescan(PackageCacheAgentViewModel @this) { this.@this = @this; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            public override FSharpAsync<FSharpOption<Exception>> Invoke(Unit unit)
            {
                // Asks the agent for its rescan computation. The call happens only when this
                // delayed step runs, inside the try/with set up by DelayRescan.
                FSharpAsync<Unit> computation1 = this.@this.agent.RescanAsync();
                return AsyncPrimitives.MakeAsync(new BindRescan(computation1));
            }
        }
        internal sealed class ReturnFailure : FSharpFunc<AsyncActivation<FSharpOption<Exception>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Exception> value;
            public ReturnFailure(FSharpOption<Exception> value)
            {
                this.value = value;
            }
            /// <summary>
            /// Completes with the captured Some ex, so the try/with ends normally while carrying
            /// the failure as its value.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpOption<Exception>> ctxt) => AsyncActivation<FSharpOption<Exception>>.Success(ctxt, this.value);
        }
        internal sealed partial class AfterRescan : FSharpFunc<FSharpOption<Exception>, FSharpAsync<Unit>>
        {
            internal AfterRescan(PackageCacheAgentViewModel @this) { this.@this = @this; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Runs after the rescan result is known. It first takes one snapshot of foreign pin
            /// counts from the agent and then switches to the UI thread. The snapshot is passed
            /// down the chain, so every row in RefreshPinStates uses the same counts even if the
            /// agent's counts change later.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpOption<Exception> rescanFailure)
            {
                // Taken before the switch to the UI thread, so the agent is queried on the thread
                // the rescan finished on.
                IReadOnlyDictionary<string, int> foreignSnapshot = this.@this.agent.SnapshotForeignPinCounts();
                FSharpAsync<Unit> await_ = UIThreadExtensions.switchToUI();
                return AsyncPrimitives.MakeAsync(new BindReconcile(this.@this, rescanFailure, foreignSnapshot, await_));
            }
        }
        internal sealed partial class BindRescanResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindRescanResult(PackageCacheAgentViewModel @this, FSharpAsync<FSharpOption<Exception>> computation) { this.@this = @this; this.computation = computation; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpOption<Exception>> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the guarded rescan and passes its optional exception to AfterRescan.
                return AsyncPrimitives.Bind(ctxt, this.computation, new AfterRescan(this.@this));
            }
        }
        internal sealed partial class BindRescanJob : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindRescanJob(PackageCacheAgentViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs the thread-pool switch first and then RescanJob, so the rescan, including
                // StartRescan's call into the agent, starts on a pool thread.
                return AsyncPrimitives.Bind(ctxt, this.computation, new RescanJob(this.@this));
            }
        }
        internal sealed partial class SwitchToThreadPoolForRescan : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Entry of the rescan chain: switch to the thread pool, run the guarded rescan, then
            /// return to the UI thread in AfterRescan. When started from a UI command, this keeps
            /// the rescan itself off the UI thread.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> switch_ = FSharpAsync.SwitchToThreadPool();
                return AsyncPrimitives.MakeAsync(new BindRescanJob(this.@this, switch_));
            }
        }
        internal sealed class ReconcileContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            public ReconcileContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            /// <summary>
            /// Returns the second part of a two-step sequence whatever the unit value.
            /// SequenceReconcile runs it after the first part completes.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) => this.computation2;
        }
        internal sealed class SequenceReconcile : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            public SequenceReconcile(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            /// <summary>
            /// Runs computation1 and then the continuation. It is the shape used here for an
            /// optional first step followed by the rest of the workflow.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
        }
        internal sealed partial class ReconcilePackages : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ReconcilePackages(PackageCacheAgentViewModel @this, FSharpOption<Exception> rescanFailure, IReadOnlyDictionary<string, int> foreignSnapshot) { this.@this = @this; this.rescanFailure = rescanFailure; this.foreignSnapshot = foreignSnapshot; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            public FSharpOption<Exception> rescanFailure;
            public IReadOnlyDictionary<string, int> foreignSnapshot;
            /// <summary>
            /// Runs on the UI thread. If reconcilePackages reports a change, totals are recomputed
            /// and both wipe commands are announced again so that their CanExecute is read anew.
            /// Either way RefreshPinStates follows, so pin states are refreshed even when the set
            /// of rows did not change.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> tmp;
                if (this.@this.reconcilePackages())
                {
                    // CalculateTotalSize has to follow reconciliation because it sums over the
                    // current rows. It also refreshes the packages view.
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<PackageCacheAgentViewModel>(this.@this.@this.contents).CalculateTotalSize();
                    // Raising PropertyChanged for the command properties makes bindings fetch them
                    // again. CanWipeAllPackages depends on the agent's package count, which a
                    // rescan can change.
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<PackageCacheAgentViewModel>(this.@this.@this.contents).OnPropertiesChanged(new string[] { "WipeSelectedPackageCommand", "WipeAllPackagesCommand" });
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                FSharpAsync<Unit> await1 = tmp;
                // Delay keeps RefreshPinStates from being built or run until the first part has
                // completed.
                FSharpAsync<Unit> await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RefreshPinStates(this.@this, this.rescanFailure, this.foreignSnapshot));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ReconcileContinuation(await2);
                return AsyncPrimitives.MakeAsync(new SequenceReconcile(await1, part2));
            }
        }
        internal sealed partial class BindReconcile : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindReconcile(PackageCacheAgentViewModel @this, FSharpOption<Exception> rescanFailure, IReadOnlyDictionary<string, int> foreignSnapshot, FSharpAsync<Unit> computation) { this.@this = @this; this.rescanFailure = rescanFailure; this.foreignSnapshot = foreignSnapshot; this.computation = computation; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            public FSharpOption<Exception> rescanFailure;
            public IReadOnlyDictionary<string, int> foreignSnapshot;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, new ReconcilePackages(this.@this, this.rescanFailure, this.foreignSnapshot));
            }
        }
        internal sealed partial class RefreshPinState : FSharpFunc<int, FSharpAsync<Unit>>
        {
            internal RefreshPinState(PackageCacheAgentViewModel @this, IReadOnlyDictionary<string, int> foreignSnapshot) { this.@this = @this; this.foreignSnapshot = foreignSnapshot; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            public IReadOnlyDictionary<string, int> foreignSnapshot;
            /// <summary>
            /// Refreshes the pin state of row i from the shared snapshot. The index is used when
            /// this step runs, so the loop expects packages to keep at least as many rows as when
            /// its range was built; all steps of the loop run on the UI thread.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(int i)
            {
                this.@this.packages[i].RefreshPinState(this.foreignSnapshot);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        internal sealed class PinRefreshContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            public PinRefreshContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unit) => this.computation2;
        }
        internal sealed class SequencePinRefresh : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            public SequencePinRefresh(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
        }
        internal sealed partial class RefreshPinStates : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RefreshPinStates(PackageCacheAgentViewModel @this, FSharpOption<Exception> rescanFailure, IReadOnlyDictionary<string, int> foreignSnapshot) { this.@this = @this; this.rescanFailure = rescanFailure; this.foreignSnapshot = foreignSnapshot; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            public FSharpOption<Exception> rescanFailure;
            public IReadOnlyDictionary<string, int> foreignSnapshot;
            /// <summary>
            /// Loops i from 0 to Count - 1 over packages, calling RefreshPinState for each row, and
            /// then runs FinishRescan. With 3 rows the range is 0, 1, 2. With no rows RangeInt32(0,
            /// 1, -1) is empty, so the loop does nothing and FinishRescan still runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> await1;
                // Count is read once, here. Rows added while the loop runs are not visited.
                IEnumerable<int> range = Operators.OperatorIntrinsics.RangeInt32(0, 1, this.@this.packages.Count - 1);
                await1 = ExtraTopLevelOperators.DefaultAsyncBuilder.For(range, new RefreshPinState(this.@this, this.foreignSnapshot));
                FSharpAsync<Unit> await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FinishRescan(this.@this, this.rescanFailure));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new PinRefreshContinuation(await2);
                return AsyncPrimitives.MakeAsync(new SequencePinRefresh(await1, part2));
            }
        }
        internal sealed partial class FinishRescan : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal FinishRescan(PackageCacheAgentViewModel @this, FSharpOption<Exception> rescanFailure) { this.@this = @this; this.rescanFailure = rescanFailure; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheAgentViewModel @this;
            public FSharpOption<Exception> rescanFailure;
            /// <summary>
            /// Last UI step of a rescan. It stamps lastRefreshed with the local time, refreshes the
            /// view and announces LastRefreshed, PinnedCount and HasPinnedPackages. A captured
            /// rescan failure is then shown as an error notification; the timestamp is updated in
            /// that case too.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.@this.lastRefreshed = new DateTimeOffset?(DateTimeOffset.Now);
                this.@this.refreshPackagesView();
                LanguagePrimitives.IntrinsicFunctions.CheckThis<PackageCacheAgentViewModel>(this.@this.@this.contents).OnPropertiesChanged(new string[] { "LastRefreshed", "PinnedCount", "HasPinnedPackages" });
                if (this.rescanFailure != null)
                {
                    Exception message = this.rescanFailure.Value;
                    // Only the exception's message is shown. The exception is not rethrown, so the
                    // workflow ends normally after reporting it.
                    NotificationViewModelMapExtensions.ErrorTrace(this.@this.notifications, "Could not re-read the package cache", FSharpOption<string>.Some(message.Message), null, null, null, null, null);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        internal sealed class RefreshAllMetadata : FSharpFunc<object, Unit>
        {
            public PackageCacheAgentViewModel self;
            public RefreshAllMetadata(PackageCacheAgentViewModel self)
            {
                this.self = self;
            }
            /// <summary>
            /// Command body that calls refreshAllMetadata on the view model. The command parameter
            /// is ignored.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                this.self.refreshAllMetadata();
                return null;
            }
        }
        internal sealed partial class CalculateTotalSize : FSharpFunc<Unit, Unit>
        {
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Sums every row's Size and finds the largest. With sizes of 10, 40 and 25 bytes,
            /// total becomes 75 and largest 40. With no rows both stay 0.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                long total = 0L;
                long largest = 0L;
                for (int i = 0, last = this.@this.packages.Count - 1; i <= last; ++i)
                {
                    long len = this.@this.packages[i].Size.LengthInBytes;
                    total += len;
                    // largest starts at 0, so a row whose length is 0 or less never becomes the
                    // largest.
                    if (len > largest)
                    {
                        largest = len;
                    }
                }

                // totalSize is updated in place through its LengthInBytes setter rather than being
                // replaced.
                this.@this.totalSize.LengthInBytes = total;
                // MaxPackageSizeInBytes is announced only when its value actually changes, which
                // avoids needless binding updates when the largest package stays the same.
                if (this.@this.maxPackageSizeInBytes != largest)
                {
                    this.@this.maxPackageSizeInBytes = largest;
                    this.@this.OnPropertyChanged("MaxPackageSizeInBytes");
                }

                // The view is refreshed last, so sorting or filtering that depends on size sees
                // the new numbers.
                this.@this.refreshPackagesView();
                return null;
            }
        }
        internal sealed class WipeOutcomeOfException : FSharpFunc<Exception, FSharpOption<FSharpAsync<PackageWipeOutcome>>>
        {
            internal static readonly WipeOutcomeOfException Instance = new WipeOutcomeOfException();
            /// <summary>
            /// Handler of the single-wipe try/with. Any exception becomes a PackageWipeOutcome
            /// built by OfException and is returned as a normal result, so a caller of WipeOnce
            /// gets an outcome instead of an exception.
            /// </summary>
            public override FSharpOption<FSharpAsync<PackageWipeOutcome>> Invoke(Exception ex)
            {
                PackageWipeOutcome outcome = PackageWipeOutcome.OfException(ex);
                return FSharpOption<FSharpAsync<PackageWipeOutcome>>.Some(AsyncPrimitives.MakeAsync(new ReturnCaughtWipeOutcome(outcome)));
            }
        }
        internal sealed class TryWipePackage : FSharpFunc<AsyncActivation<PackageWipeOutcome>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<PackageWipeOutcome> computation;
            public TryWipePackage(FSharpAsync<PackageWipeOutcome> computation)
            {
                this.computation = computation;
            }
            /// <summary>
            /// Runs the wipe computation under TryWith, so exceptions from the thread switch, from
            /// building the path and from the agent call all reach WipeOutcomeOfException.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<PackageWipeOutcome> ctxt) => AsyncPrimitives.TryWith(ctxt, this.computation, new WipeOutcomeOfException());
        }
        internal sealed class WipeOnce : FSharpFunc<Unit, FSharpAsync<PackageWipeOutcome>>
        {
            public PackageCacheAgentViewModel self;
            public PackageCacheModuleAgentViewModel packageViewModel;
            public WipeOnce(PackageCacheAgentViewModel self, PackageCacheModuleAgentViewModel packageViewModel)
            {
                this.self = self;
                this.packageViewModel = packageViewModel;
            }
            /// <summary>
            /// Builds one wipe attempt: switch to the thread pool, ask the agent to wipe the row's
            /// LocalPath, and report Removed. Delay defers all of this until the returned async
            /// runs, so any exception thrown along the way is caught by the try/with.
            /// </summary>
            public override FSharpAsync<PackageWipeOutcome> Invoke(Unit unit)
            {
                FSharpAsync<PackageWipeOutcome> job = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SwitchToThreadPoolForWipe(this.self, this.packageViewModel));
                return AsyncPrimitives.MakeAsync(new TryWipePackage(job));
            }
        }
        internal sealed class WipeCleanPackage : FSharpFunc<Unit, FSharpAsync<PackageWipeOutcome>>
        {
            public PackageCacheAgentViewModel self;
            public PackageCacheModuleAgentViewModel packageViewModel;
            public WipeCleanPackage(PackageCacheAgentViewModel self, PackageCacheModuleAgentViewModel packageViewModel)
            {
                this.self = self;
                this.packageViewModel = packageViewModel;
            }
            public override FSharpAsync<PackageWipeOutcome> Invoke(Unit unit)
            {
                // FilePath.New wraps the row's LocalPath string. This runs after the thread-pool
                // switch and inside the try/with, so an invalid path becomes a failed outcome.
                FSharpAsync<Unit> await_ = this.self.agent.WipeCleanPackageAsync(FilePath.New(this.packageViewModel.LocalPath));
                return AsyncPrimitives.MakeAsync(new BindWipeClean(await_));
            }
        }
        internal sealed class ReturnRemoved : FSharpFunc<Unit, FSharpAsync<PackageWipeOutcome>>
        {
            internal static readonly ReturnRemoved Instance = new ReturnRemoved();
            public override FSharpAsync<PackageWipeOutcome> Invoke(Unit unit)
            {
                // Reached only when WipeCleanPackageAsync completed without throwing; Removed is
                // the outcome for that case.
                PackageWipeOutcome value = PackageWipeOutcome.Removed;
                return AsyncPrimitives.MakeAsync(new ReturnWipeOutcome(value));
            }
        }
        internal sealed class ReturnWipeOutcome : FSharpFunc<AsyncActivation<PackageWipeOutcome>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageWipeOutcome value;
            public ReturnWipeOutcome(PackageWipeOutcome value)
            {
                this.value = value;
            }
            /// <summary>
            /// Completes the activation with the Removed outcome.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<PackageWipeOutcome> ctxt) => AsyncActivation<PackageWipeOutcome>.Success(ctxt, this.value);
        }
        internal sealed class BindWipeClean : FSharpFunc<AsyncActivation<PackageWipeOutcome>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public BindWipeClean(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<PackageWipeOutcome> ctxt)
            {
                // Waits for the agent's wipe and then yields Removed through ReturnRemoved.
                return AsyncPrimitives.Bind(ctxt, this.computation, new ReturnRemoved());
            }
        }
        internal sealed class BindWipeCleanPackage : FSharpFunc<AsyncActivation<PackageWipeOutcome>, AsyncReturn>
        {
            public PackageCacheAgentViewModel self;
            public PackageCacheModuleAgentViewModel packageViewModel;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public BindWipeCleanPackage(PackageCacheAgentViewModel self, PackageCacheModuleAgentViewModel packageViewModel, FSharpAsync<Unit> computation)
            {
                this.self = self;
                this.packageViewModel = packageViewModel;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<PackageWipeOutcome> ctxt)
            {
                // Runs the thread-pool switch and then WipeCleanPackage for the stored row.
                return AsyncPrimitives.Bind(ctxt, this.computation, new WipeCleanPackage(this.self, this.packageViewModel));
            }
        }
        internal sealed class SwitchToThreadPoolForWipe : FSharpFunc<Unit, FSharpAsync<PackageWipeOutcome>>
        {
            public PackageCacheAgentViewModel self;
            public PackageCacheModuleAgentViewModel packageViewModel;
            public SwitchToThreadPoolForWipe(PackageCacheAgentViewModel self, PackageCacheModuleAgentViewModel packageViewModel)
            {
                this.self = self;
                this.packageViewModel = packageViewModel;
            }
            /// <summary>
            /// Switches to the thread pool before the wipe, so the agent call does not run on the
            /// calling thread, and then continues with WipeCleanPackage.
            /// </summary>
            public override FSharpAsync<PackageWipeOutcome> Invoke(Unit unit)
            {
                FSharpAsync<Unit> switch_ = FSharpAsync.SwitchToThreadPool();
                return AsyncPrimitives.MakeAsync(new BindWipeCleanPackage(this.self, this.packageViewModel, switch_));
            }
        }
        internal sealed class ReturnCaughtWipeOutcome : FSharpFunc<AsyncActivation<PackageWipeOutcome>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageWipeOutcome value;
            public ReturnCaughtWipeOutcome(PackageWipeOutcome value)
            {
                this.value = value;
            }
            /// <summary>
            /// Completes the try/with with the outcome that WipeOutcomeOfException built from the
            /// caught exception.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<PackageWipeOutcome> ctxt) => AsyncActivation<PackageWipeOutcome>.Success(ctxt, this.value);
        }
        internal sealed class HolderOfLocalWorkspace : FSharpFunc<string, PackageHolderViewModel>
        {
            internal static readonly HolderOfLocalWorkspace Instance = new HolderOfLocalWorkspace();
            /// <summary>
            /// Builds a holder that stands for a local workspace, from that workspace's string.
            /// </summary>
            public override PackageHolderViewModel Invoke(string workspace) => PackageHolderViewModel.OfLocalWorkspace(workspace);
        }
        internal sealed class PinOwnerSummary : FSharpFunc<PinOwner, string>
        {
            internal static readonly PinOwnerSummary Instance = new PinOwnerSummary();
            /// <summary>
            /// Text form of a pin owner, taken from the owner's Describe.
            /// </summary>
            public override string Invoke(PinOwner owner) => owner.Describe();
        }
        internal sealed class HolderOfPinOwner : FSharpFunc<PinOwner, PackageHolderViewModel>
        {
            internal static readonly HolderOfPinOwner Instance = new HolderOfPinOwner();
            /// <summary>
            /// Builds a holder view model from a pin owner.
            /// </summary>
            public override PackageHolderViewModel Invoke(PinOwner owner) => PackageHolderViewModel.OfPinOwner(owner);
        }
        internal sealed class ShowPackagesInUse : FSharpFunc<Unit, Unit>
        {
            public PackageCacheAgentViewModel self;
            public FSharpList<BlockedPackageViewModel> blocked;
            public FSharpOption<FSharpFunc<Unit, Unit>> retry;
            public ShowPackagesInUse(PackageCacheAgentViewModel self, FSharpList<BlockedPackageViewModel> blocked, FSharpOption<FSharpFunc<Unit, Unit>> retry)
            {
                this.self = self;
                this.blocked = blocked;
                this.retry = retry;
            }
            /// <summary>
            /// Opens the in-use dialog with a fresh PackagesInUseViewModel over the blocked list
            /// and the optional retry. ShowDialog is modal and returns only when the dialog closes,
            /// so code after a call to this runs after the user has dismissed it. It has to run on
            /// the UI thread, because WPF windows must be used there.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                Window wnd = this.self.windowService.GetWindow(PrismWindowKind.PackagesInUse);
                // Setting Owner ties the dialog to the main window, keeping it above that window
                // while it is open.
                wnd.Owner = ApplicationWindowExtensions.getMainWindow(this.self.windowService.Application);
                wnd.DataContext = new PackagesInUseViewModel(this.blocked, this.retry);
                wnd.ShowDialog();
                return null;
            }
        }
        internal sealed partial class CanWipeSelectedPackage<T> : FSharpFunc<T, bool>
        {
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Allows a single wipe only when a row is selected, that row is not already being
            /// deleted and no single wipe is in flight. wipeInFlight is cleared in ApplyWipeOutcome
            /// on the UI thread, and FinishWipe announces the command again so this is re-read.
            /// </summary>
            public override bool Invoke(T parameter) => this.@this.selectedPackage is not null && !this.@this.selectedPackage.IsDeleting && !this.@this.wipeInFlight;
        }
        internal sealed partial class AfterWipeOnce : FSharpFunc<PackageWipeOutcome, FSharpAsync<Unit>>
        {
            internal AfterWipeOnce(PackageCacheAgentViewModel @this, PackageCacheModuleAgentViewModel target) { this.@this = @this; this.target = target; }
            public PackageCacheAgentViewModel @this;
            public PackageCacheModuleAgentViewModel target;
            /// <summary>
            /// Receives the outcome on whatever thread the wipe finished on and switches to the UI
            /// thread before touching rows or notifications.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(PackageWipeOutcome outcome)
            {
                FSharpAsync<Unit> await_ = UIThreadExtensions.switchToUI();
                return AsyncPrimitives.MakeAsync(new BindApplyWipeOutcome(this.@this, this.target, outcome, await_));
            }
        }
        internal sealed partial class ApplyWipeOutcome : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ApplyWipeOutcome(PackageCacheAgentViewModel @this, PackageCacheModuleAgentViewModel target, PackageWipeOutcome outcome) { this.@this = @this; this.target = target; this.outcome = outcome; }
            public PackageCacheAgentViewModel @this;
            public PackageCacheModuleAgentViewModel target;
            public PackageWipeOutcome outcome;
            /// <summary>
            /// UI-thread step after a single wipe. The view model applies the outcome to the row
            /// and returns Some blocked when the package is in use. Failed shows an error naming
            /// the path, Removed takes the row out and clears the selection, and any other outcome
            /// changes nothing here. FinishWipe runs after every outcome.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Cleared before anything else, so the flag is reset even when the rest of this
                // step only reports an error.
                this.@this.wipeInFlight = false;
                FSharpOption<BlockedPackageViewModel> blocked = this.@this.ApplyWipeOutcome(this.target, this.outcome);
                FSharpAsync<Unit> tmp;
                if (this.outcome is PackageWipeOutcome.Failed failed)
                {
                    Exception ex = failed.Item;
                    NotificationViewModelMapExtensions.ErrorTrace(this.@this.notifications, "Could not delete " + this.target.LocalPath, FSharpOption<string>.Some(ex.Message), null, null, null, null, null);
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else if (this.outcome.IsRemoved)
                {
                    this.@this.packages.Remove(this.target);
                    // The selection is reset to none because the selected row has just left the
                    // collection.
                    this.@this.SelectedPackage = null;
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                FSharpAsync<Unit> await1 = tmp;
                // blocked was computed above and is passed on, so the in-use dialog opens only
                // after the outcome has been applied and the commands have been refreshed.
                FSharpAsync<Unit> await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FinishWipe(this.@this, this.target, blocked));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new WipeContinuation(await2);
                return AsyncPrimitives.MakeAsync(new SequenceWipe(await1, part2));
            }
        }
        internal sealed partial class BindApplyWipeOutcome : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindApplyWipeOutcome(PackageCacheAgentViewModel @this, PackageCacheModuleAgentViewModel target, PackageWipeOutcome outcome, FSharpAsync<Unit> computation) { this.@this = @this; this.target = target; this.outcome = outcome; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public PackageCacheModuleAgentViewModel target;
            public PackageWipeOutcome outcome;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the UI switch and then applies the outcome for the stored target.
                return AsyncPrimitives.Bind(ctxt, this.computation, new ApplyWipeOutcome(this.@this, this.target, this.outcome));
            }
        }
        internal sealed partial class BindWipeOnce : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindWipeOnce(PackageCacheAgentViewModel @this, PackageCacheModuleAgentViewModel target, FSharpAsync<PackageWipeOutcome> computation) { this.@this = @this; this.target = target; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public PackageCacheModuleAgentViewModel target;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<PackageWipeOutcome> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the guarded wipe and passes its outcome to AfterWipeOnce.
                return AsyncPrimitives.Bind(ctxt, this.computation, new AfterWipeOnce(this.@this, this.target));
            }
        }
        internal sealed partial class WipeSelectedPackageJob : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public PackageCacheAgentViewModel @this;
            public PackageCacheModuleAgentViewModel target;
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Single-wipe workflow: WipeOnceAsync for the target, then AfterWipeOnce. The
                // target is fixed in this closure, so changing the selection during the wipe does
                // not change which row receives the result.
                FSharpAsync<PackageWipeOutcome> job = this.@this.WipeOnceAsync(this.target);
                return AsyncPrimitives.MakeAsync(new BindWipeOnce(this.@this, this.target, job));
            }
        }
        internal sealed class WipeContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            public WipeContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            /// <summary>
            /// Returns the stored second step whatever the unit value; SequenceWipe runs it after
            /// the first step.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) => this.computation2;
        }
        internal sealed class SequenceWipe : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            public SequenceWipe(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            /// <summary>
            /// Runs the outcome-specific step and then FinishWipe, in that order.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
        }
        internal sealed partial class FinishWipe : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal FinishWipe(PackageCacheAgentViewModel @this, PackageCacheModuleAgentViewModel target, FSharpOption<BlockedPackageViewModel> blocked) { this.@this = @this; this.target = target; this.blocked = blocked; }
            public PackageCacheAgentViewModel @this;
            public PackageCacheModuleAgentViewModel target;
            public FSharpOption<BlockedPackageViewModel> blocked;
            /// <summary>
            /// Announces both wipe commands so their CanExecute is read again now that wipeInFlight
            /// is false, then refreshes all metadata. If the package was in use, it opens the
            /// in-use dialog for that one package.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.@this.OnPropertiesChanged(new string[] { "WipeSelectedPackageCommand", "WipeAllPackagesCommand" });
                this.@this.refreshAllMetadata();
                if (this.blocked != null)
                {
                    BlockedPackageViewModel blocked = this.blocked.Value;
                    // The retry restarts the wipe on the same target through StartWipe, so a retry
                    // takes the same path as the first attempt. ShowPackagesInUse is modal, so
                    // this step does not finish until the dialog closes.
                    this.@this.ShowPackagesInUse(FSharpList<BlockedPackageViewModel>.Cons(blocked, FSharpList<BlockedPackageViewModel>.Empty), FSharpOption<FSharpFunc<Unit, Unit>>.Some(new RetryWipe(this.@this, this.target)));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        internal sealed partial class RetryWipe : FSharpFunc<Unit, Unit>
        {
            internal RetryWipe(PackageCacheAgentViewModel @this, PackageCacheModuleAgentViewModel target) { this.@this = @this; this.target = target; }
            public PackageCacheAgentViewModel @this;
            public PackageCacheModuleAgentViewModel target;
            /// <summary>
            /// Starts a new wipe for the stored target. It is invoked by CloseAndRetry after the
            /// dialog has closed.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                global::Vallavan.Prism.ViewModel.Internal.PackageCache.StartWipe(this.@this, this.target);
                return null;
            }
        }
        internal sealed partial class WipeSelectedPackage<T> : FSharpFunc<T, Unit>
        {
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Wipe command body. It reads the selection once and does nothing when no row is
            /// selected; otherwise it hands that row to StartWipe.
            /// </summary>
            public override Unit Invoke(T parameter)
            {
                PackageCacheModuleAgentViewModel target = this.@this.selectedPackage;
                if (target == null)
                {
                    return null;
                }

                global::Vallavan.Prism.ViewModel.Internal.PackageCache.StartWipe(this.@this, target);
                return null;
            }
        }
        internal sealed partial class CanWipeAllPackages<T> : FSharpFunc<T, bool>
        {
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Enabled when the agent lists at least one package. The count comes from
            /// agent.Packages, not from the rows in packages.
            /// </summary>
            public override bool Invoke(T parameter) => this.@this.agent.Packages.Length > 0;
        }
        internal sealed class AddClosingHandler : FSharpFunc<CancelEventHandler, Unit>
        {
            public Window progressWindow;
            public AddClosingHandler(Window progressWindow)
            {
                this.progressWindow = progressWindow;
            }
            /// <summary>
            /// Subscribes the given handler to the progress window's Closing event.
            /// </summary>
            public override Unit Invoke(CancelEventHandler eventDelegate)
            {
                this.progressWindow.Closing += eventDelegate;
                return null;
            }
        }
        internal sealed class RemoveClosingHandler : FSharpFunc<CancelEventHandler, Unit>
        {
            public Window progressWindow;
            public RemoveClosingHandler(Window progressWindow)
            {
                this.progressWindow = progressWindow;
            }
            /// <summary>
            /// Unsubscribes the handler. Removal only has an effect for the same delegate instance
            /// that was added, so the delegate returned by CreateClosingHandler has to be kept and
            /// passed here.
            /// </summary>
            public override Unit Invoke(CancelEventHandler eventDelegate)
            {
                this.progressWindow.Closing -= eventDelegate;
                return null;
            }
        }
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ClosingHandlerAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback;
            public ClosingHandlerAdapter(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            /// <summary>
            /// Adapts the curried F# callback, which takes the sender and then the arguments, to
            /// the two-argument shape of CancelEventHandler.
            /// </summary>
            internal void Invoke(object sender, CancelEventArgs e)
            {
                FSharpFunc<object, CancelEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }
        internal sealed class CreateClosingHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>>, CancelEventHandler>
        {
            internal static readonly CreateClosingHandler Instance = new CreateClosingHandler();
            /// <summary>
            /// Each call wraps the callback in a new adapter and a new delegate, so two calls for
            /// the same callback give delegates that do not compare equal.
            /// </summary>
            public override CancelEventHandler Invoke(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback) => 
                new CancelEventHandler(new ClosingHandlerAdapter(callback).Invoke);
        }
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CancelOnClosing
        {
            public CancellationTokenSource cts;
            public ProgressDialogViewModel progressViewModel;
            public CancelOnClosing(CancellationTokenSource cts, ProgressDialogViewModel progressViewModel)
            {
                this.cts = cts;
                this.progressViewModel = progressViewModel;
            }

            /// <summary>
            /// Closing the progress window while progress has not completed cancels the token
            /// source, which stops the wipe-all workflow. Once progress has completed, closing
            /// cancels nothing. e.Cancel is left unchanged, so the window closes in both cases.
            /// </summary>
            internal void Invoke(CancelEventArgs e)
            {
                ProgressIndex progress = this.progressViewModel.Progress;
                if (!progress.HasCompleted)
                {
                    this.cts.Cancel();
                    return;
                }
            }
        }
        internal sealed partial class WipeAllPackagesJob : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public PackageCacheAgentViewModel @this;
            public Activity wipeAllPackagesSpan;
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            /// <summary>
            /// Ref cell shared with HandleWipeAllFailure; it becomes true when an exception escapes
            /// the wipe loop.
            /// </summary>
            public FSharpRef<bool> wipeFailed;
            /// <summary>
            /// Names of packages skipped because they were in use.
            /// </summary>
            public List<string> skippedInUse;
            /// <summary>
            /// One blocked entry for each in-use package, in wipe order.
            /// </summary>
            public List<BlockedPackageViewModel> blockedEntries;
            /// <summary>
            /// Delete detail keyed by LocalPath. A path seen twice keeps the later detail.
            /// </summary>
            public Dictionary<string, string> blockedDetails;
            /// <summary>
            /// One (name, message) pair for each package whose wipe failed.
            /// </summary>
            public List<Tuple<string, string>> failures;
            /// <summary>
            /// Top of the wipe-all workflow. The lists, the dictionary and the ref cell come from
            /// the caller and are shared with every later step, which is how results come back.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The trace is set by the static constructor before initStage reaches 6.
                // FailStaticInit throws if this runs before then.
                if (Volatile.Read(ref PackageCacheAgentViewModel.initStage) < 6) { LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
                Activity span = PackageCacheAgentViewModel.trace.Info("wipeAllPackagesJob");
                // Using disposes the 'wipeAllPackagesJob' activity when the workflow ends, whether
                // it completes, fails or is cancelled.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(
                    span,
                    new WipeAllWithSpan(
                        this.@this,
                        this.wipeAllPackagesSpan,
                        this.progressWindow,
                        this.progressViewModel,
                        this.wipeFailed,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures));
            }
        }
        internal sealed partial class HandleWipeAllFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            internal HandleWipeAllFailure(PackageCacheAgentViewModel @this, Activity wipeAllPackagesSpan, FSharpRef<bool> wipeFailed) { this.@this = @this; this.wipeAllPackagesSpan = wipeAllPackagesSpan; this.wipeFailed = wipeFailed; }
            public PackageCacheAgentViewModel @this;
            public Activity wipeAllPackagesSpan;
            public FSharpRef<bool> wipeFailed;
            /// <summary>
            /// Handles an exception that escapes the wipe loop. It records the exception on
            /// wipeAllPackagesSpan, sets wipeFailed to true and then asks the agent to wipe clean
            /// on the thread pool. Any exception from that clean-up is swallowed by TryWipeClean,
            /// so the try/with ends normally and FinishWipeAll still runs.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
            {
                OTelExtensions.RecordException(this.wipeAllPackagesSpan, ex);
                this.wipeFailed.contents = true;
                FSharpAsync<Unit> await_ = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SwitchToThreadPoolForWipeClean(this.@this));
                return FSharpOption<FSharpAsync<Unit>>.Some(AsyncPrimitives.MakeAsync(new TryWipeClean(await_)));
            }
        }
        internal sealed partial class TryWipeAll : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal TryWipeAll(PackageCacheAgentViewModel @this, Activity wipeAllPackagesSpan, FSharpRef<bool> wipeFailed, FSharpAsync<Unit> computation) { this.@this = @this; this.wipeAllPackagesSpan = wipeAllPackagesSpan; this.wipeFailed = wipeFailed; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public Activity wipeAllPackagesSpan;
            public FSharpRef<bool> wipeFailed;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs the loop under TryWith, so an exception from the loop or its UI switch
                // reaches HandleWipeAllFailure.
                return AsyncPrimitives.TryWith(ctxt, this.computation, new HandleWipeAllFailure(this.@this, this.wipeAllPackagesSpan, this.wipeFailed));
            }
        }
        internal sealed class WipeAllContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            public WipeAllContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            /// <summary>
            /// Returns the stored finish step whatever the unit value.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) => this.computation2;
        }
        internal sealed class SequenceWipeAll : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            public SequenceWipeAll(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            /// <summary>
            /// Runs the guarded loop and then the finish step.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
        }
        internal sealed partial class WipeAllWithSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            internal WipeAllWithSpan(PackageCacheAgentViewModel @this, Activity wipeAllPackagesSpan, Window progressWindow, ProgressDialogViewModel progressViewModel, FSharpRef<bool> wipeFailed, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures) { this.@this = @this; this.wipeAllPackagesSpan = wipeAllPackagesSpan; this.progressWindow = progressWindow; this.progressViewModel = progressViewModel; this.wipeFailed = wipeFailed; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; }
            public PackageCacheAgentViewModel @this;
            public Activity wipeAllPackagesSpan;
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            public FSharpRef<bool> wipeFailed;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            /// <summary>
            /// Composes the wipe-all body: WipeAllOnUiThread tried with HandleWipeAllFailure, then
            /// FinishWipeAll. await2 first holds the loop and is then reused for the finish step;
            /// the loop has already been captured inside TryWipeAll, so reassigning the local does
            /// not change it.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Activity span)
            {
                FSharpAsync<Unit> await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    new WipeAllOnUiThread(
                        this.@this,
                        this.progressWindow,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures));
                FSharpAsync<Unit> await1 = AsyncPrimitives.MakeAsync(new TryWipeAll(this.@this, this.wipeAllPackagesSpan, this.wipeFailed, await2));
                // FinishWipeAll is sequenced after the try/with, so it runs both after a normal
                // loop and after a handled failure.
                await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FinishWipeAll(this.progressWindow, this.progressViewModel));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new WipeAllContinuation(await2);
                return AsyncPrimitives.MakeAsync(new SequenceWipeAll(await1, part2));
            }
        }
        internal sealed partial class WipeEachPackage : FSharpFunc<IDisposable, FSharpAsync<Unit>>
        {
            internal WipeEachPackage(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            /// <summary>
            /// Runs inside the cancel registration. It starts the progress dialog, copies packages
            /// into an immutable list, sets the total to the list's length and then wipes each
            /// package in order. With 7 rows the total is 7 and the loop runs 7 times.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(IDisposable registration)
            {
                this.progressViewModel.Start();
                // Iterating this copy means that changes to packages during the loop do not alter
                // which rows are visited.
                FSharpList<PackageCacheModuleAgentViewModel> packages = SeqModule.ToList(this.@this.packages);
                // A list length is never negative, so the cast to uint keeps the value unchanged.
                this.progressViewModel.SetTotal((uint)packages.Length);
                IEnumerable<PackageCacheModuleAgentViewModel> packagesToWipe = packages;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                    packagesToWipe,
                    new WipePackage(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures));
            }
        }
        internal sealed partial class UseCancelRegistration : FSharpFunc<IDisposable, FSharpAsync<Unit>>
        {
            internal UseCancelRegistration(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            /// <summary>
            /// Holds the OnCancel registration with Using, so it is disposed when the loop ends.
            /// After that, a cancellation no longer closes the window through this registration.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(IDisposable registration)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(
                    registration,
                    new WipeEachPackage(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures));
            }
        }
        internal sealed partial class BindCancelRegistration : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindCancelRegistration(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, FSharpAsync<IDisposable> computation) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<IDisposable> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the registration and then uses it for the lifetime of the loop.
                return AsyncPrimitives.Bind(
                     ctxt,
                     this.computation,
                     new UseCancelRegistration(
                         this.@this,
                         this.progressViewModel,
                         this.skippedInUse,
                         this.blockedEntries,
                         this.blockedDetails,
                         this.failures));
            }
        }
        internal sealed partial class RegisterCancel : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RegisterCancel(PackageCacheAgentViewModel @this, Window progressWindow, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures) { this.@this = @this; this.progressWindow = progressWindow; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; }
            public PackageCacheAgentViewModel @this;
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            /// <summary>
            /// Registers CloseProgressWindow to run if the workflow is cancelled, then continues
            /// into the loop. Together with CancelOnClosing this links the window and the token
            /// both ways: closing early cancels the workflow, and a cancellation closes the window.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<IDisposable> await_ = FSharpAsync.OnCancel(new CloseProgressWindow(this.progressWindow));
                return AsyncPrimitives.MakeAsync(
                    new BindCancelRegistration(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        await_));
            }
        }
        internal sealed partial class BindWipeAllOnUiThread : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindWipeAllOnUiThread(PackageCacheAgentViewModel @this, Window progressWindow, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, FSharpAsync<Unit> computation) { this.@this = @this; this.progressWindow = progressWindow; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the UI switch and then registers the cancellation handler.
                return AsyncPrimitives.Bind(
                    ctxt,
                    this.computation,
                    new RegisterCancel(
                        this.@this,
                        this.progressWindow,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures));
            }
        }
        internal sealed partial class WipeAllOnUiThread : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal WipeAllOnUiThread(PackageCacheAgentViewModel @this, Window progressWindow, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures) { this.@this = @this; this.progressWindow = progressWindow; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; }
            public PackageCacheAgentViewModel @this;
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            /// <summary>
            /// Switches to the UI thread before registering cancellation and starting the loop,
            /// because progress and row updates touch WPF objects.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> await_ = UIThreadExtensions.switchToUI();
                return AsyncPrimitives.MakeAsync(
                    new BindWipeAllOnUiThread(
                        this.@this,
                        this.progressWindow,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        await_));
            }
        }
        internal sealed class CloseProgressWindow : FSharpFunc<Unit, Unit>
        {
            public Window progressWindow;
            public CloseProgressWindow(Window progressWindow)
            {
                this.progressWindow = progressWindow;
            }
            /// <summary>
            /// Closes the progress window; reached from the cancel registration.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                this.progressWindow.Close();
                return null;
            }
        }
        internal sealed partial class WipePackage : FSharpFunc<PackageCacheModuleAgentViewModel, FSharpAsync<Unit>>
        {
            internal WipePackage(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            /// <summary>
            /// Per-package step of the loop. It opens a 'WipeAllPackages' activity for this one
            /// package and disposes it when the package is done, so each package gets its own span.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(PackageCacheModuleAgentViewModel packageToWipe)
            {
                // Same readiness check as in WipeAllPackagesJob: the trace is available only once
                // initStage has reached 6.
                if (Volatile.Read(ref PackageCacheAgentViewModel.initStage) < 6) { LanguagePrimitives.IntrinsicFunctions.FailStaticInit(); }
                Activity wipePackageSpan = PackageCacheAgentViewModel.trace.Info("WipeAllPackages");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(
                    wipePackageSpan,
                    new WipePackageWithSpan(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        packageToWipe));
            }
        }
        internal sealed partial class WipePackageWithSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            internal WipePackageWithSpan(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, PackageCacheModuleAgentViewModel packageToWipe) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.packageToWipe = packageToWipe; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            public PackageCacheModuleAgentViewModel packageToWipe;
            /// <summary>
            /// Tags the package's span with its module id, publisher, name and version and its file
            /// name, builds the FilePath, and switches to the UI thread before changing the
            /// selection or progress.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Activity wipePackageSpan)
            {
                OTelExtensions.AddTag(wipePackageSpan, "module.id", this.packageToWipe.Module.Id);
                OTelExtensions.AddTag(wipePackageSpan, "module.publisher", this.packageToWipe.Module.Publisher);
                OTelExtensions.AddTag(wipePackageSpan, "module.name", this.packageToWipe.Module.Name);
                OTelExtensions.AddTag(wipePackageSpan, "module.version", this.packageToWipe.Module.Version);
                OTelExtensions.AddTag(wipePackageSpan, "file.name", this.packageToWipe.LocalPath);
                FilePath localPath = FilePath.New(this.packageToWipe.LocalPath);
                FSharpAsync<Unit> await_ = UIThreadExtensions.switchToUI();
                return AsyncPrimitives.MakeAsync(new BindStartPackageWipe(this.@this, this.progressViewModel, this.skippedInUse, this.blockedEntries, this.blockedDetails, this.failures, this.packageToWipe, wipePackageSpan, localPath, await_));
            }
        }
        internal sealed partial class StartPackageWipe : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal StartPackageWipe(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, PackageCacheModuleAgentViewModel packageToWipe, Activity wipePackageSpan, FilePath localPath) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.packageToWipe = packageToWipe; this.wipePackageSpan = wipePackageSpan; this.localPath = localPath; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            public PackageCacheModuleAgentViewModel packageToWipe;
            public Activity wipePackageSpan;
            public FilePath localPath;
            /// <summary>
            /// On the UI thread it selects the package, marks it Deleting and sets the progress
            /// label to 'Deleting ' followed by the name and '...', then waits for WipeOnceAsync.
            /// The row being deleted becomes the selected one while its wipe runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.@this.SelectedPackage = this.packageToWipe;
                this.packageToWipe.SetDeleteState(PackageDeleteState.Deleting, null);
                this.progressViewModel.Label = "Deleting " + this.localPath.Name + "...";
                FSharpAsync<PackageWipeOutcome> await_ = this.@this.WipeOnceAsync(this.packageToWipe);
                return AsyncPrimitives.MakeAsync(
                    new BindPackageWipe(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        this.packageToWipe,
                        this.wipePackageSpan,
                        this.localPath,
                        await_));
            }
        }
        internal sealed partial class BindStartPackageWipe : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindStartPackageWipe(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, PackageCacheModuleAgentViewModel packageToWipe, Activity wipePackageSpan, FilePath localPath, FSharpAsync<Unit> computation) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.packageToWipe = packageToWipe; this.wipePackageSpan = wipePackageSpan; this.localPath = localPath; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            public PackageCacheModuleAgentViewModel packageToWipe;
            public Activity wipePackageSpan;
            public FilePath localPath;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the UI switch and then starts this package's wipe.
                return AsyncPrimitives.Bind(
                    ctxt,
                    this.computation,
                    new StartPackageWipe(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        this.packageToWipe,
                        this.wipePackageSpan,
                        this.localPath));
            }
        }
        internal sealed partial class AfterPackageWipe : FSharpFunc<PackageWipeOutcome, FSharpAsync<Unit>>
        {
            internal AfterPackageWipe(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, PackageCacheModuleAgentViewModel packageToWipe, Activity wipePackageSpan, FilePath localPath) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.packageToWipe = packageToWipe; this.wipePackageSpan = wipePackageSpan; this.localPath = localPath; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            public PackageCacheModuleAgentViewModel packageToWipe;
            public Activity wipePackageSpan;
            public FilePath localPath;
            /// <summary>
            /// The outcome may arrive on a pool thread, so this switches back to the UI thread
            /// before the outcome is recorded.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(PackageWipeOutcome outcome)
            {
                FSharpAsync<Unit> await_ = UIThreadExtensions.switchToUI();
                return AsyncPrimitives.MakeAsync(
                    new BindRecordPackageWipeOutcome(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        this.packageToWipe,
                        this.wipePackageSpan,
                        this.localPath,
                        outcome,
                        await_));
            }
        }
        internal sealed class PackageWipeContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            public PackageWipeContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            /// <summary>
            /// Returns the stored progress step whatever the unit value.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) => this.computation2;
        }
        internal sealed class SequencePackageWipe : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            public SequencePackageWipe(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            /// <summary>
            /// Runs the outcome-recording branch and then the progress increment.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
        }
        internal sealed partial class RecordPackageWipeOutcome : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RecordPackageWipeOutcome(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, PackageCacheModuleAgentViewModel packageToWipe, Activity wipePackageSpan, FilePath localPath, PackageWipeOutcome outcome) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.packageToWipe = packageToWipe; this.wipePackageSpan = wipePackageSpan; this.localPath = localPath; this.outcome = outcome; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            public PackageCacheModuleAgentViewModel packageToWipe;
            public Activity wipePackageSpan;
            public FilePath localPath;
            public PackageWipeOutcome outcome;
            /// <summary>
            /// Applies the outcome to the row and sorts it into the shared results; progress is
            /// incremented after every outcome.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> tmp;
                // A blocked package is checked before Failed, so it is counted as skipped and
                // never as a failure.
                FSharpOption<BlockedPackageViewModel> blocked_ = this.@this.ApplyWipeOutcome(this.packageToWipe, this.outcome);
                if (blocked_ != null)
                {
                    BlockedPackageViewModel blocked = blocked_.Value;
                    // A blocked package adds its name to skippedInUse, its entry to blockedEntries
                    // and the row's DeleteDetail under its LocalPath.
                    this.skippedInUse.Add(this.localPath.Name);
                    this.blockedEntries.Add(blocked);
                    // Indexer assignment: a second package with the same LocalPath overwrites the
                    // earlier entry rather than throwing, as Add would.
                    this.blockedDetails[this.packageToWipe.LocalPath] = this.packageToWipe.DeleteDetail;
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else if (this.outcome is PackageWipeOutcome.Failed failed)
                {
                    Exception ex = failed.Item;
                    // The exception goes on this package's span, not on the job's span, and the
                    // name and message are kept for later reporting.
                    OTelExtensions.RecordException(this.wipePackageSpan, ex);
                    this.failures.Add(new Tuple<string, string>(this.localPath.Name, ex.Message));
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    // A Removed outcome, or any other one, adds nothing to the result lists.
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                FSharpAsync<Unit> await1 = tmp;
                FSharpAsync<Unit> await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new IncrementProgress(this.progressViewModel));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new PackageWipeContinuation(await2);
                return AsyncPrimitives.MakeAsync(new SequencePackageWipe(await1, part2));
            }
        }
        internal sealed partial class BindRecordPackageWipeOutcome : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindRecordPackageWipeOutcome(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, PackageCacheModuleAgentViewModel packageToWipe, Activity wipePackageSpan, FilePath localPath, PackageWipeOutcome outcome, FSharpAsync<Unit> computation) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.packageToWipe = packageToWipe; this.wipePackageSpan = wipePackageSpan; this.localPath = localPath; this.outcome = outcome; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            public PackageCacheModuleAgentViewModel packageToWipe;
            public Activity wipePackageSpan;
            public FilePath localPath;
            public PackageWipeOutcome outcome;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the UI switch and then records the stored outcome.
                return AsyncPrimitives.Bind(
                    ctxt,
                    this.computation,
                    new RecordPackageWipeOutcome(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        this.packageToWipe,
                        this.wipePackageSpan,
                        this.localPath,
                        this.outcome));
            }
        }
        internal sealed partial class BindPackageWipe : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindPackageWipe(PackageCacheAgentViewModel @this, ProgressDialogViewModel progressViewModel, List<string> skippedInUse, List<BlockedPackageViewModel> blockedEntries, Dictionary<string, string> blockedDetails, List<Tuple<string, string>> failures, PackageCacheModuleAgentViewModel packageToWipe, Activity wipePackageSpan, FilePath localPath, FSharpAsync<PackageWipeOutcome> computation) { this.@this = @this; this.progressViewModel = progressViewModel; this.skippedInUse = skippedInUse; this.blockedEntries = blockedEntries; this.blockedDetails = blockedDetails; this.failures = failures; this.packageToWipe = packageToWipe; this.wipePackageSpan = wipePackageSpan; this.localPath = localPath; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            public ProgressDialogViewModel progressViewModel;
            public List<string> skippedInUse;
            public List<BlockedPackageViewModel> blockedEntries;
            public Dictionary<string, string> blockedDetails;
            public List<Tuple<string, string>> failures;
            public PackageCacheModuleAgentViewModel packageToWipe;
            public Activity wipePackageSpan;
            public FilePath localPath;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<PackageWipeOutcome> computation;
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for this package's wipe and passes the outcome to AfterPackageWipe.
                return AsyncPrimitives.Bind(
                    ctxt,
                    this.computation,
                    new AfterPackageWipe(
                        this.@this,
                        this.progressViewModel,
                        this.skippedInUse,
                        this.blockedEntries,
                        this.blockedDetails,
                        this.failures,
                        this.packageToWipe,
                        this.wipePackageSpan,
                        this.localPath));
            }
        }
        internal sealed class IncrementProgress : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ProgressDialogViewModel progressViewModel;
            public IncrementProgress(ProgressDialogViewModel progressViewModel)
            {
                this.progressViewModel = progressViewModel;
            }
            /// <summary>
            /// Advances the progress by one and then waits 1 ms with Async.Sleep. Async.Sleep
            /// observes cancellation, so this gives a point between packages where a cancellation
            /// from closing the window takes effect.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.progressViewModel.Increment();
                FSharpAsync<Unit> sleep = FSharpAsync.Sleep(1);
                return AsyncPrimitives.MakeAsync(new BindSleep(sleep));
            }
        }
        internal sealed class ReturnAfterSleep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal static readonly ReturnAfterSleep Instance = new ReturnAfterSleep();
            /// <summary>
            /// Completes the sleep step with unit.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, (Unit)null);
        }
        internal sealed class AfterSleep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly AfterSleep Instance = new AfterSleep();
            /// <summary>
            /// Continuation after the sleep; it only completes with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) => AsyncPrimitives.MakeAsync(ReturnAfterSleep.Instance);
        }
        internal sealed class BindSleep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public BindSleep(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            /// <summary>
            /// Runs the 1 ms sleep and then AfterSleep.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation, AfterSleep.Instance);
        }
        internal sealed class IgnoreWipeCleanFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            internal static readonly IgnoreWipeCleanFailure Instance = new IgnoreWipeCleanFailure();
            /// <summary>
            /// Clean-up failures after a failed wipe-all are ignored entirely; Zero ends the
            /// try/with with unit.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x) => FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }
        internal sealed class TryWipeClean : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public TryWipeClean(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            /// <summary>
            /// Runs the clean-up under TryWith, so none of its exceptions escape
            /// HandleWipeAllFailure.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.TryWith(ctxt, this.computation, new IgnoreWipeCleanFailure());
        }
        internal sealed class ReturnAfterWipeClean : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal static readonly ReturnAfterWipeClean Instance = new ReturnAfterWipeClean();
            /// <summary>
            /// Completes the clean-up step with unit.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, (Unit)null);
        }
        internal sealed class AfterWipeClean : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly AfterWipeClean Instance = new AfterWipeClean();
            public override FSharpAsync<Unit> Invoke(Unit unit) => AsyncPrimitives.MakeAsync(ReturnAfterWipeClean.Instance);
        }
        internal sealed class BindWipeCleanAll : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public BindWipeCleanAll(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            /// <summary>
            /// Waits for the agent's wipe-clean and then completes.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation, AfterWipeClean.Instance);
        }
        internal sealed partial class WipeCleanAll : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal WipeCleanAll(PackageCacheAgentViewModel @this) { this.@this = @this; }
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Asks the agent to wipe the whole cache clean. It runs after the thread-pool switch
            /// in BindWipeCleanAllJob and completes with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> await_ = this.@this.agent.WipeCleanAsync();
                return AsyncPrimitives.MakeAsync(new BindWipeCleanAll(await_));
            }
        }
        internal sealed partial class BindWipeCleanAllJob : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal BindWipeCleanAllJob(PackageCacheAgentViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
            public PackageCacheAgentViewModel @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            /// <summary>
            /// Runs the thread-pool switch first and then WipeCleanAll.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation, new WipeCleanAll(this.@this));
        }
        internal sealed partial class SwitchToThreadPoolForWipeClean : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal SwitchToThreadPoolForWipeClean(PackageCacheAgentViewModel @this) { this.@this = @this; }
            public PackageCacheAgentViewModel @this;
            /// <summary>
            /// Entry of the clean-up: switch to the thread pool, then WipeCleanAll.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> switch_ = FSharpAsync.SwitchToThreadPool();
                return AsyncPrimitives.MakeAsync(new BindWipeCleanAllJob(this.@this, switch_));
            }
        }
        internal sealed class FinishWipeAll : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            public FinishWipeAll(Window progressWindow, ProgressDialogViewModel progressViewModel)
            {
                this.progressWindow = progressWindow;
                this.progressViewModel = progressViewModel;
            }
            /// <summary>
            /// Switches to the UI thread; StopProgress then stops the progress view model and
            /// closes the window.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> await_ = UIThreadExtensions.switchToUI();
                return AsyncPrimitives.MakeAsync(new BindStopProgress(this.progressWindow, this.progressViewModel, await_));
            }
        }
        internal sealed class StopProgress : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            public StopProgress(Window progressWindow, ProgressDialogViewModel progressViewModel)
            {
                this.progressWindow = progressWindow;
                this.progressViewModel = progressViewModel;
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Stop is called before Close, so any Closing handler sees the progress after it
                // has been stopped.
                this.progressViewModel.Stop();
                this.progressWindow.Close();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        internal sealed class BindStopProgress : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Window progressWindow;
            public ProgressDialogViewModel progressViewModel;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public BindStopProgress(Window progressWindow, ProgressDialogViewModel progressViewModel, FSharpAsync<Unit> computation)
            {
                this.progressWindow = progressWindow;
                this.progressViewModel = progressViewModel;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Waits for the UI switch and then runs StopProgress.
                return AsyncPrimitives.Bind(ctxt, this.computation, new StopProgress(this.progressWindow, this.progressViewModel));
            }
        }
        internal sealed partial class ComputeSize : FSharpFunc<Unit, Task>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheModuleAgentViewModel @this;
            /// <summary>
            /// Starts a size computation stamped with a version number. The size of the agent's
            /// LocalPath comes from the file provider and can be cancelled through the row's cts.
            /// The result is posted to the UI thread with UIThread.Safe.
            /// </summary>
            public override async Task Invoke(Unit unit)
            {
                // Interlocked.Increment gives each call its own increasing number, even when two
                // calls race. If call A gets 1 and call B then gets 2, only B's result will be
                // applied.
                int version = Interlocked.Increment(ref this.@this.cacheVersion);
                long size = await FileProviderExtensions.GetSizeAsync(this.@this.agent.FileProvider, FSharpOption<FilePath>.Some(this.@this.agent.LocalPath), null, FSharpOption<CancellationToken>.Some(this.@this.cts.Token));
                UIThread.Safe<Unit>(new ApplyComputedSize(this.@this, version, size), null);
            }
        }
        internal sealed partial class ApplyComputedSize : FSharpFunc<Unit, Unit>
        {
            internal ApplyComputedSize(PackageCacheModuleAgentViewModel @this, int version, long size) { this.@this = @this; this.version = version; this.size = size; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PackageCacheModuleAgentViewModel @this;
            public int version;
            public long size;
            public override Unit Invoke(Unit unit)
            {
                // Applies the size only if no newer computation has started since. In the example
                // above, A's result finds cacheVersion at 2 instead of 1 and is dropped, while B's
                // matches and is applied.
                if (Volatile.Read(ref this.@this.cacheVersion) == this.version)
                {
                    this.@this.cachedSize.LengthInBytes = this.size;
                    // After the row's cached size changes, the owning cache recomputes its totals,
                    // its largest size and its view.
                    this.@this.cache.CalculateTotalSize();
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
        internal sealed class RevealResolvedModule : FSharpFunc<object, Unit>
        {
            public ResolvedModuleViewModel self;
            public RevealResolvedModule(ResolvedModuleViewModel self)
            {
                this.self = self;
            }
            /// <summary>
            /// Reveals a resolved module in the file explorer. With a physical path it uses that
            /// path's Name; without one it lets the module's file provider reveal resolution.Path.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                if (this.self.resolution.PhysicalPath != null)
                {
                    FilePath path_ = this.self.resolution.PhysicalPath.Value;
                    Shell.revealInFileExplorer(path_.Name);
                    return null;
                }
                else
                {
                    FileProviderExtensions.RevealInFileExplorer(this.self.fileProvider, this.self.resolution.Path);
                    return null;
                }
            }
        }
        internal sealed class PathOfCacheEntry : FSharpFunc<Tuple<FilePath, long, DateTimeOffset, Module>, FSharpOption<FilePath>>
        {
            internal static readonly PathOfCacheEntry Instance = new PathOfCacheEntry();
            /// <summary>
            /// Always returns Some of the entry's first item; the size, timestamp and module are
            /// dropped.
            /// </summary>
            public override FSharpOption<FilePath> Invoke(Tuple<FilePath, long, DateTimeOffset, Module> entry)
            {
                FilePath path = entry.Item1;
                return FSharpOption<FilePath>.Some(path);
            }
        }
        internal sealed class IgnoreTaskFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            internal static readonly IgnoreTaskFailure Instance = new IgnoreTaskFailure();
            /// <summary>
            /// Any exception from waiting on the task is swallowed here. The task keeps its own
            /// state, which RaiseOutcomeChanged reads afterwards.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x) => FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }
        internal sealed class TryAwaitTask : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public TryAwaitTask(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            /// <summary>
            /// Waits on the task under TryWith, so a task that faults does not stop the
            /// notifications that follow.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.TryWith(ctxt, this.computation, new IgnoreTaskFailure());
        }
        internal sealed class TaskObserveContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            public TaskObserveContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unit) => this.computation2;
        }
        internal sealed class SequenceTaskObserve : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            public SequenceTaskObserve(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
        }
        internal sealed partial class ObserveTask<TResult> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TaskViewModel<TResult> @this;
            public FSharpRef<TaskViewModel<TResult>> selfRef;
            /// <summary>
            /// Waits for the task to finish, ignoring its result and swallowing any exception, then
            /// raises the property changes a binding needs: status properties first, then outcome
            /// properties. Because the wait swallows failures, the notifications follow a faulted
            /// end as well as a successful one.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AwaitTask<TResult>(this.@this));
                FSharpAsync<Unit> await1 = AsyncPrimitives.MakeAsync(new TryAwaitTask(await2));
                await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RaiseStatusChanged<TResult>(this.@this, this.selfRef));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new TaskObserveContinuation(await2);
                return AsyncPrimitives.MakeAsync(new SequenceTaskObserve(await1, part2));
            }
        }
        internal sealed class ReturnAfterTask : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal static readonly ReturnAfterTask Instance = new ReturnAfterTask();
            /// <summary>
            /// Completes the wait step with unit.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, (Unit)null);
        }
        internal sealed class AfterTask : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly AfterTask Instance = new AfterTask();
            public override FSharpAsync<Unit> Invoke(Unit unit) => AsyncPrimitives.MakeAsync(ReturnAfterTask.Instance);
        }
        internal sealed class BindAwaitTask : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            public BindAwaitTask(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            /// <summary>
            /// Waits for the ignored task and then AfterTask.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation, AfterTask.Instance);
        }
        internal sealed partial class AwaitTask<TResult> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal AwaitTask(TaskViewModel<TResult> @this) { this.@this = @this; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TaskViewModel<TResult> @this;
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Async.Ignore drops the TResult value; only completion matters here.
                FSharpAsync<Unit> ignored = FSharpAsync.Ignore(FSharpAsync.AwaitTask(this.@this.task));
                return AsyncPrimitives.MakeAsync(new BindAwaitTask(ignored));
            }
        }
        internal sealed partial class RaiseStatusChanged<TResult> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RaiseStatusChanged(TaskViewModel<TResult> @this, FSharpRef<TaskViewModel<TResult>> selfRef) { this.@this = @this; this.selfRef = selfRef; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TaskViewModel<TResult> @this;
            public FSharpRef<TaskViewModel<TResult>> selfRef;
            /// <summary>
            /// Always announces Status, IsCompleted and IsNotCompleted, and also IsCanceled when
            /// the task was cancelled, then continues with RaiseOutcomeChanged. The notifications
            /// go through selfRef, the view model's own reference cell, and CheckThis requires that
            /// cell to be set.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("Status");
                LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("IsCompleted");
                LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("IsNotCompleted");
                FSharpAsync<Unit> tmp;
                if (this.@this.task.IsCanceled)
                {
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("IsCanceled");
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    tmp = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                FSharpAsync<Unit> await1 = tmp;
                FSharpAsync<Unit> await2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RaiseOutcomeChanged<TResult>(this.@this, this.selfRef));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new TaskStatusContinuation(await2);
                return AsyncPrimitives.MakeAsync(new SequenceTaskStatus(await1, part2));
            }
        }
        internal sealed class TaskStatusContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            public TaskStatusContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            /// <summary>
            /// Returns the stored outcome step whatever the unit value.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) => this.computation2;
        }
        internal sealed class SequenceTaskStatus : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            public SequenceTaskStatus(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            /// <summary>
            /// Runs the status notifications and then the outcome notifications.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
        }
        internal sealed partial class RaiseOutcomeChanged<TResult> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RaiseOutcomeChanged(TaskViewModel<TResult> @this, FSharpRef<TaskViewModel<TResult>> selfRef) { this.@this = @this; this.selfRef = selfRef; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TaskViewModel<TResult> @this;
            public FSharpRef<TaskViewModel<TResult>> selfRef;
            /// <summary>
            /// A faulted task announces IsFaulted, Exception, InnerException and ErrorMessage. Any
            /// other task announces IsSuccessfullyCompleted and Result; IsFaulted is false for a
            /// cancelled task, so that case takes this second branch too.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                if (this.@this.task.IsFaulted)
                {
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("IsFaulted");
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("Exception");
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("InnerException");
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("ErrorMessage");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("IsSuccessfullyCompleted");
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<TaskViewModel<TResult>>(this.selfRef.contents).OnPropertyChanged("Result");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }
        internal sealed class MatchesDepth : FSharpFunc<PackageResolutionDepthViewModel, bool>
        {
            public PackageResolutionDepth depth;
            public MatchesDepth(PackageResolutionDepth depth)
            {
                this.depth = depth;
            }
            /// <summary>
            /// True when the view model's depth equals the stored one under F# generic equality, so
            /// a search over items finds the view model for a given depth.
            /// </summary>
            public override bool Invoke(PackageResolutionDepthViewModel x) => 
                x.GetDepth().Equals(this.depth, LanguagePrimitives.GenericEqualityComparer);
        }
        internal sealed class RevealPath : FSharpFunc<object, Unit>
        {
            public string path;
            public RevealPath(string path)
            {
                this.path = path;
            }
            /// <summary>
            /// Opens the file explorer at the path stored when the command was built. The command
            /// parameter is ignored.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                Shell.revealInFileExplorer(this.path);
                return null;
            }
        }
        internal sealed partial class WipeAllPackages<T> : FSharpFunc<T, Unit>
        {
            public PackageCacheAgentViewModel @this;
            /// <summary>Wipes the whole cache as the view model's command does (confirmation, lock, outcome).</summary>
            public override Unit Invoke(T parameter)
            {
                // The command decides for itself whether it may run; this wrapper only forwards
                // the parameter and checks nothing.
                this.@this.WipeAllPackagesCommand.Execute(parameter);
                return null;
            }
        }
    }
}
