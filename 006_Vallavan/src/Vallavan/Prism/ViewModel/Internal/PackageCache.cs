/*
 * Builds what a package-cache view model needs: blocked-package entries, the F# closures behind
 * two wipe commands (First for the selected package, Second for all packages) and the start of a
 * single-package wipe. StartWipe marks a wipe as in flight, sets the target to a deleting state,
 * raises change notifications for both wipe command properties, then starts the wipe job
 * asynchronously. NotifyWorkStateChanged raises change notifications for a module's work-state
 * properties through an F# ref cell.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel.Internal
{
    internal static class PackageCache
    {
        internal static BlockedPackageViewModel CreateBlockedPackage(PackageCacheModuleAgentViewModel packageViewModel, FSharpList<PackageHolderViewModel> holders)
        {
            Module module = packageViewModel.Module;
            // The display name joins name and version with a space, so name "Core" and version
            // "2.1" give "Core 2.1".
            return new BlockedPackageViewModel(
                module.Name + " " + module.Version, module.Publisher, packageViewModel.LocalPath, holders
            );
        }

        /// <summary>
        /// Each factory returns a closure that captures the view model, so the command reads its
        /// current state at every call.
        /// </summary>
        internal static FSharpFunc<T, bool> CreateFirstCanExecute<T>(PackageCacheAgentViewModel @this)
        {
            return new global::Prism.Core.PackageCache.CanWipeSelectedPackage<T> { @this = @this };
        }

        internal static void StartWipe(PackageCacheAgentViewModel @this, PackageCacheModuleAgentViewModel target)
        {
            // The flag and delete state are set before the notifications, so listeners that
            // re-read the commands see the wipe already under way.
            @this.wipeInFlight = true;
            target.SetDeleteState(PackageDeleteState.Deleting, null);
            @this.OnPropertiesChanged([
                                          "WipeSelectedPackageCommand",
                                          "WipeAllPackagesCommand"
                                      ]);
            // Delay defers building the job until Start runs it, and null passes no cancellation
            // token, so the default one applies.
            FSharpAsync.Start(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new global::Prism.Core.PackageCache.WipeSelectedPackageJob { @this = @this, target = target }),
                null
            );
        }

        internal static FSharpFunc<T, Unit> CreateFirstExecute<T>(PackageCacheAgentViewModel @this)
        {
            return new global::Prism.Core.PackageCache.WipeSelectedPackage<T> { @this = @this };
        }

        internal static FSharpFunc<T, bool> CreateSecondCanExecute<T>(PackageCacheAgentViewModel @this)
        {
            return new global::Prism.Core.PackageCache.CanWipeAllPackages<T> { @this = @this };
        }

        internal static FSharpFunc<T, Unit> CreateSecondExecute<T>(PackageCacheAgentViewModel @this)
        {
            return new global::Prism.Core.PackageCache.WipeAllPackages<T> { @this = @this };
        }

        internal static void NotifyWorkStateChanged<T>(FSharpRef<PackageCacheModuleAgentViewModel> @this, T argument)
        {
            FSharpRef<PackageCacheModuleAgentViewModel> fsharpRef = @this;
            // CheckThis fails while the cell's contents is still null, so this must only run after
            // the module view model has been stored in the cell.
            LanguagePrimitives.IntrinsicFunctions.CheckThis(fsharpRef.contents).OnPropertiesChanged([
                                                                                                       "WorkState",
                                                                                                       "IsReady",
                                                                                                       "IsProcessing",
                                                                                                       "IsFailed",
                                                                                                       "WorkStateGlyph",
                                                                                                       "WorkStateBrush",
                                                                                                       "WorkStateTooltip"
                                                                                                   ]);
        }
    }
}
