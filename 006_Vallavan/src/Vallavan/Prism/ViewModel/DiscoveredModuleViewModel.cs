/*
 * Presents one module found during workspace discovery as a tree node for display. Nearly every
 * property reads the WorkspaceDiscovery union held in discovery and branches on its Tag: 0 is a
 * module found in the workspace and 1 is one found as a package. From that case it picks the
 * length, timestamp, load result, signature or package-path resolutions. The resolution properties
 * all read the first entry of PackageCachePathSettingResolution and turn it into a label, a
 * tooltip and a brush. The used-state properties ask the shared workspace service about path on
 * every read, so they follow its current state, and the commands are built anew on every get.
 */
using System;
using System.Runtime.CompilerServices;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using System.IO;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using static Vallavan.Prism.ViewModel.WorkspaceViewModel;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class DiscoveredModuleViewModel : TreeNodeViewModel
    {
        internal WorkspaceViewModel workspaceViewModel;
        /// <summary>
        /// Union whose Tag selects the case: 0 is WorkspaceModule and 1 is PackageModule. Each
        /// getter checks that tag before it casts to the case type.
        /// </summary>
        internal WorkspaceDiscovery discovery;
        /// <summary>
        /// Queried on every read of IsUsed, IsOkAndUsed, StatusColor and PathColor, so those
        /// results can change while this object stays the same.
        /// </summary>
        internal IMemorySafeWorkspaceService context;
        /// <summary>
        /// Key passed to IsDiscoveryUsed, and the source of the name that Path returns.
        /// </summary>
        internal FilePath path;
        internal FSharpOption<FileName> physicalPathOpt;
        /// <summary>
        /// Returned unchanged by ModuleDefinition; nothing in this class assigns it.
        /// </summary>
        internal Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel moduleDef;
        public string Path
        {
            get
            {
                // The path is shown whole.
                return this.path.Name;
            }
        }

        public FSharpOption<Vallavan.Workspace.Module> DiscoveredModule
        {
            get
            {
                // TryGetModule is an F# option, where None is null; IsResolved relies on that null
                // check.
                return this.discovery.TryGetModule;
            }
        }
        public DataLengthViewModel Length
        {
            get
            {
                var discovery = this.discovery;
                // Both cases keep the length in Item2, and each read wraps it in a new
                // DataLengthViewModel. Any other tag gives null.
                switch (discovery.Tag)
                {
                    case 0:
                        WorkspaceDiscovery.WorkspaceModule workspaceModule = ((WorkspaceDiscovery.WorkspaceModule)discovery);
#pragma warning disable 618
                        return new DataLengthViewModel(workspaceModule.Item2);
#pragma warning restore 618
                    case 1:
                        WorkspaceDiscovery.PackageModule packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
#pragma warning disable 618
                        return new DataLengthViewModel(packageModule.Item2);
#pragma warning restore 618
                    default:
                        return null;
                }
            }
        }
        public DateTimeOffset? Timestamp
        {
            get
            {
                var discovery = this.discovery;
                // Both cases keep the timestamp in Item3; only a tag other than 0 or 1 yields
                // null.
                switch (discovery.Tag)
                {
                    case 0:
                        WorkspaceDiscovery.WorkspaceModule workspaceModule = ((WorkspaceDiscovery.WorkspaceModule)discovery);
#pragma warning disable 618
                        return new DateTimeOffset?(workspaceModule.Item3);
#pragma warning restore 618
                    case 1:
                        WorkspaceDiscovery.PackageModule packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
#pragma warning disable 618
                        return new DateTimeOffset?(packageModule.Item3);
#pragma warning restore 618
                    default:
                        return null;
                }
            }
        }
        public string ShortPackageSignature
        {
            get
            {
                var discovery = this.discovery;
                // Only package modules carry a signature, so workspace modules get null.
                if (discovery.Tag == 1)
                {
                    WorkspaceDiscovery.PackageModule packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
#pragma warning disable 618
                    FSharpOption<string> arg0;
                    // Item5 is an optional signature whose None is null, so a missing signature
                    // becomes None here and a null return below.
                    if ((packageModule.Item5 == null))
                    {
                        arg0 = null;
                    }
                    else
                    {
                        PackageSignature value = packageModule.Item5.Value;
                        // The getter only lowercases the text, for example "ABC" becomes "abc"; it
                        // does not cut it.
                        arg0 = FSharpOption<string>.Some(value.Item.ToLower());
                    }
#pragma warning restore 618
#pragma warning disable 618
                    FSharpOption<string> matchResult;
                    if ((arg0 != null))
                    {
                        matchResult = arg0;
                    }
                    else
                    {
                        return null;
                    }
#pragma warning restore 618
#pragma warning disable 618
                    // Reached only when arg0 is Some, so Value holds the lowercased text.
                    return matchResult.Value;
#pragma warning restore 618
                }
                else
                {
                    return null;
                }
            }
        }
        public bool IsPackage
        {
            get
            {
                if (this.discovery.Tag == 1)
                {
                    return true;
                }
                return false;
            }
        }
        internal FSharpList<PackagePathSettingResolution> PackageCachePathSettingResolution
        {
            get
            {
                var discovery = this.discovery;
                // Brings both cases to a list. A workspace module already has one in Item4, which
                // may be empty. A package module's single Item6 becomes a one-element list. Any
                // other tag gives an empty list, which the properties below treat as having no
                // resolution.
                switch (discovery.Tag)
                {
                    case 0:
                        WorkspaceDiscovery.WorkspaceModule workspaceModule = ((WorkspaceDiscovery.WorkspaceModule)discovery);
#pragma warning disable 618
                        return workspaceModule.Item4;
#pragma warning restore 618
                    case 1:
                        WorkspaceDiscovery.PackageModule packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
#pragma warning disable 618
                        return FSharpList<PackagePathSettingResolution>.Cons(packageModule.Item6, FSharpList<PackagePathSettingResolution>.Empty);
#pragma warning restore 618
                    default:
                        return FSharpList<PackagePathSettingResolution>.Empty;
                }
            }
        }
        public PackagePathSettingResolutionKind PackageSettingResolutionKind
        {
            get
            {
                FSharpList<PackagePathSettingResolution> packageCachePathSettingResolution = this.PackageCachePathSettingResolution;
                // An F# list's TailOrNull is null only for the empty list, so this is the
                // emptiness test; the same test guards each property below.
                if (packageCachePathSettingResolution.TailOrNull == null)
                {
                    return PackagePathSettingResolutionKind.Default;
                }
#pragma warning disable 618
                FSharpList<PackagePathSettingResolution> list2 = packageCachePathSettingResolution;
#pragma warning restore 618
                // Only the head's Kind is reported. Later entries in a workspace module's list are
                // ignored here and in the type, tooltip and colour properties.
                return list2.HeadOrDefault.Kind;
            }
        }
        public string PackageSettingResolutionType
        {
            get
            {
                FSharpList<PackagePathSettingResolution> packageCachePathSettingResolution = this.PackageCachePathSettingResolution;
                if (packageCachePathSettingResolution.TailOrNull == null)
                {
                    return null;
                }
#pragma warning disable 618
                FSharpList<PackagePathSettingResolution> list2 = packageCachePathSettingResolution;
#pragma warning restore 618
                PackagePathSettingResolution packagePathSettingResolution = list2.HeadOrDefault;
                // Tags 1 to 4 map to fixed labels. Every other tag falls to default and is cast to
                // PrismSpecial, which the tooltip getter matches as tag 0.
                switch (packagePathSettingResolution.Tag)
                {
                    case 1:
                        return ".vscode/setting.json";
                    case 2:
                        return ".code-workspace";
                    case 3:
                        return "%APPDATA%/Code/User/settings.json";
                    case 4:
                        return "Default";
                    default:
#pragma warning disable 618
                        PackagePathSettingResolution.PrismSpecial prismSpecial = ((PackagePathSettingResolution.PrismSpecial)packagePathSettingResolution);
                        PathRecursionDepth pathRecursionDepth = prismSpecial.Item2;
                        // A depth with Tag 1 carries no count and shows "Special*". Otherwise Item
                        // is the depth: 0 shows "Special", and 3 shows "Special[3]".
                        if (pathRecursionDepth.Tag == 1)
                        {
                            return "Special*";
                        }
#pragma warning restore 618
#pragma warning disable 618
                        if ((pathRecursionDepth.Item == 0u))
                        {
                            return "Special";
                        }
#pragma warning restore 618
#pragma warning disable 618
                        uint item = pathRecursionDepth.Item;
#pragma warning restore 618
                        return "Special[" + item + "]";
                }
            }
        }
        public string PackageSettingResolutionTypeToolTip
        {
            get
            {
                FSharpList<PackagePathSettingResolution> packageCachePathSettingResolution = this.PackageCachePathSettingResolution;
                if (packageCachePathSettingResolution.TailOrNull == null)
                {
                    return null;
                }
#pragma warning disable 618
                FSharpList<PackagePathSettingResolution> list2 = packageCachePathSettingResolution;
#pragma warning restore 618
                PackagePathSettingResolution packagePathSettingResolution = list2.HeadOrDefault;
                // Same choice as PackageSettingResolutionType, but here PrismSpecial is matched as
                // case 0. The default branch covers tag 4 and any other tag with "Default
                // setting".
                switch (packagePathSettingResolution.Tag)
                {
                    case 0:
#pragma warning disable 618
                        PackagePathSettingResolution.PrismSpecial prismSpecial = ((PackagePathSettingResolution.PrismSpecial)packagePathSettingResolution);
                        PathRecursionDepth pathRecursionDepth = prismSpecial.Item2;
                        if (pathRecursionDepth.Tag == 1)
                    {
                        return "Special Prism setting for directory workspaces. Uses recursive (top-down) package search.";
                    }
#pragma warning restore 618
#pragma warning disable 618
                    if ((pathRecursionDepth.Item == 0u))
                        {
                            return "Special Prism setting for directory workspaces.";
                    }
#pragma warning restore 618
#pragma warning disable 618
                    uint item = pathRecursionDepth.Item;
#pragma warning restore 618
                    // Example: a depth of 2 gives text ending in "to a depth of 2.".
                    return "Special Prism setting for directory workspaces. Uses recursive (top-down) package search to a depth of " + item + ".";
                    case 1:
                        return "Module-specific Visual Studio Code setting.";
                    case 2:
                        return "Visual Studio Code workspace file-specific setting.";
                    case 3:
                        return "Visual Studio Code global user setting.";
                    default:
                        return "Default setting";
                }
            }
        }
        public SolidColorBrush PackageSettingResolutionTypeColor
        {
            get
            {
                FSharpList<PackagePathSettingResolution> packageCachePathSettingResolution = this.PackageCachePathSettingResolution;
                if (packageCachePathSettingResolution.TailOrNull == null)
                {
                    return null;
                }
#pragma warning disable 618
                FSharpList<PackagePathSettingResolution> list2 = packageCachePathSettingResolution;
#pragma warning restore 618
                // Tags 1 to 3 share orange, and tag 4 uses the skin's tertiary text brush. The
                // default branch, which includes PrismSpecial, uses the accent brush.
                switch (list2.HeadOrDefault.Tag)
                {
                    case 1:
                        return Brushes.Orange;
                    case 2:
                        return Brushes.Orange;
                    case 3:
                        return Brushes.Orange;
                    case 4:
                        return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                    default:
                        return SkinResources.lookupAs<SolidColorBrush>("AccentTextFillColorPrimaryBrush");
                }
            }
        }
        public Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel ModuleDefinition
        {
            get
            {
                return this.moduleDef;
            }
        }
        public bool IsUsed
        {
            get
            {
                // Asked of the shared service on each read; no answer is stored.
                return this.context.Workspace.Discovery.IsDiscoveryUsed(this.path);
            }
        }
        public bool IsOk
        {
            get
            {
                // Ok means the case's load result, Item5 for a workspace module and Item7 for a
                // package, has Tag 0, the FSharpResult Ok case. Any other discovery tag counts as
                // not ok.
                var discovery = this.discovery;
                switch (discovery.Tag)
                {
                    case 0:
                        WorkspaceDiscovery.WorkspaceModule workspaceModule = ((WorkspaceDiscovery.WorkspaceModule)discovery);
#pragma warning disable 618
                        FSharpResult<Vallavan.Workspace.Module, Exception> a = workspaceModule.Item5;
#pragma warning restore 618
#pragma warning disable 618
                        return a.Tag == 0;
#pragma warning restore 618
                    case 1:
                        WorkspaceDiscovery.PackageModule packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
#pragma warning disable 618
                        a = packageModule.Item7;
#pragma warning restore 618
#pragma warning disable 618
                        return a.Tag == 0;
#pragma warning restore 618
                    default:
                        return false;
                }
            }
        }
        public bool HasRuntimePackageSignature
        {
            get
            {
                var discovery = this.discovery;
                // True only for a package whose load result is an error that
                // ExceptionExtensions.is matches as RuntimePackageFormatNotSupportedException.
                // Successful loads and workspace modules give false.
                if (discovery.Tag == 1)
                {
#pragma warning disable 618
                    WorkspaceDiscovery.PackageModule packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
#pragma warning restore 618
#pragma warning disable 618
                    FSharpResult<Vallavan.Workspace.Module, Exception> fSharpResult = packageModule.Item7;
#pragma warning restore 618
#pragma warning disable 618
                    if (fSharpResult.Tag == 1)
#pragma warning restore 618
                    {
#pragma warning disable 618
                        Exception errorValue = fSharpResult.ErrorValue;
#pragma warning restore 618
#pragma warning disable 618
                        return ExceptionExtensions.@is<RuntimePackageFormatNotSupportedException>(errorValue);
#pragma warning restore 618
                    }
                }
                return false;
            }
        }
        public bool HasError
        {
            get
            {
                // Plain negation, so an unknown discovery tag also counts as an error.
                return !this.IsOk;
            }
        }
        public bool IsOkAndUsed
        {
            get
            {
                // The load result is checked first, so a failed module never reports as used, even
                // if the service lists its path.
                if (this.IsOk)
                {
                    return this.context.Workspace.Discovery.IsDiscoveryUsed(this.path);
                }
                return false;
            }
        }
        public string Status
        {
            get
            {
                if (this.IsOk)
                {
                    return "Ok";
                }
                return "Error";
            }
        }
        public SolidColorBrush StatusColor
        {
            get
            {
                // Three states: loaded and used gets the success brush, loaded but unused gets the
                // tertiary brush, and a failed load gets the critical brush whether used or not.
                if (this.IsOk)
                {
                    if (context.Workspace.Discovery.IsDiscoveryUsed(path))
                    {
                        return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorSuccessBrush");
                    }
                    else
                    {
                        return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                    }
                }
                return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
            }
        }
        public SolidColorBrush PathColor
        {
            get
            {
                // Unlike StatusColor, a failed module keeps the primary text brush, so only loaded
                // but unused paths are dimmed.
                if (this.IsOk)
                {
                    if (context.Workspace.Discovery.IsDiscoveryUsed(path))
                    {
                        return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                    }
                    else
                    {
                        return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                    }
                }
                return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
            }
        }
        public string StatusMessage
        {
            get
            {
                var discovery = this.discovery;
                // Gives the trimmed exception message of a failed load. A successful load or an
                // unknown tag gives null.
                switch (discovery.Tag)
                {
                    case 0:
                        WorkspaceDiscovery.WorkspaceModule workspaceModule = ((WorkspaceDiscovery.WorkspaceModule)discovery);
#pragma warning disable 618
                        FSharpResult<Vallavan.Workspace.Module, Exception> a2 = workspaceModule.Item5;
#pragma warning restore 618
#pragma warning disable 618
                        FSharpResult<Vallavan.Workspace.Module, Exception> fSharpResult2 = a2;
#pragma warning restore 618
#pragma warning disable 618
                        if ((fSharpResult2.Tag == 1))
                        {
#pragma warning disable 618
                            Exception errorValue2 = fSharpResult2.ErrorValue;
#pragma warning restore 618
#pragma warning disable 618
                            return errorValue2.Message.Trim();
#pragma warning restore 618
                        }
                        return null;
                    case 1:
                        WorkspaceDiscovery.PackageModule packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
#pragma warning disable 618
                        a2 = packageModule.Item7;
#pragma warning restore 618
#pragma warning disable 618
                        fSharpResult2 = a2;
#pragma warning restore 618
#pragma warning disable 618
                        if ((fSharpResult2.Tag == 1))
#pragma warning restore 618
                        {
#pragma warning disable 618
                            Exception errorValue2 = fSharpResult2.ErrorValue;
#pragma warning restore 618
#pragma warning disable 618
                            return errorValue2.Message.Trim();
#pragma warning restore 618
                        }
                        return null;
                    default:
                        return null;
                }
            }
        }
        public string Kind
        {
            get
            {
                // The numeric prefixes make an ordinal sort by this string put workspace modules
                // before packages. Any other tag throws rather than returning a value.
                switch (this.discovery.Tag)
                {
                    case 0:
                        return "1. Workspace";
                    case 1:
                        return "2. Package";
                    default:
                        throw new Exception("Unexpected discrmininator");
                }
            }
        }
        public bool IsResolved
        {
            get
            {
                // A module counts as resolved when the discovery yields Some; OpenPathCommand's
                // can-execute check reads this.
                FSharpOption<Vallavan.Workspace.Module> discoveredModule = this.DiscoveredModule;
                return discoveredModule != null;
            }
        }
        public IRelayCommand<object> OpenPathCommand
        {
            get
            {
                // The can-execute predicate reads IsResolved when it is evaluated, not when the
                // command is built. Each get builds a new command object, so a caller holding an
                // earlier one keeps that one.
                FSharpOption<FSharpFunc<object, bool>> canExecute = FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter((object p) => this.IsResolved));
                IRelayCommand<object> command = Command.Sync(FSharpFunc<object, Unit>.FromConverter((object p) =>
                {
                    this.OpenPath();
                    // Null is how F# unit is returned from the converter.
                    return null;
                }), canExecute);
                return command;
            }
        }
        public IRelayCommand<object> ShowCommand
        {
            get
            {
                IRelayCommand<object> command = Command.Sync(FSharpFunc<object, Unit>.FromConverter((object p) =>
                {
                    this.Show();
                    return null;
                }), FSharpOption<FSharpFunc<object, bool>>.None);
                return command;
            }
        }
    }
}
