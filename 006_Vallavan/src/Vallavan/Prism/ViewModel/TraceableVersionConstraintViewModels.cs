using System;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// The rows of the constraint list, one kind for each case of TraceableVersionConstraint: the
    /// file the constraint is read from, the module it stands in, and where that file is on disk
    /// (looked up in the source's file provider).
    /// </summary>
    public sealed class IntrinsicVersionConstraintViewModel : TraceableVersionConstraintViewModel
    {
        public IntrinsicVersionConstraintViewModel(IFileProvider fileProvider, IFileProvider packageCacheFileProvider, FilePath path, Module module, VersionConstraint constraint)
        {
            this.path = path;
            this.workspaceModule = module;
            this.versionConstraint = constraint;
            this.physicalPath = PhysicalPathOf(fileProvider, path);
        }

        /// <summary>The file on disk, or "" when the provider holds no physical copy.</summary>
        internal static string PhysicalPathOf(IFileProvider provider, FilePath path)
        {
            if (provider == null)
                return "";
            FSharpOption<FileName> physical = provider.TryGetPhysicalFileName(FileName.NewFile(path));
            return physical == null ? "" : physical.Value.Name;
        }

        /// <summary>A module from the package cache is read through the cache's provider.</summary>
        internal static string PhysicalPathOf(IFileProvider fileProvider, IFileProvider packageCacheFileProvider, FilePath path, ModuleSource source) =>
            PhysicalPathOf(source.Equals(ModuleSource.PackageCache) ? packageCacheFileProvider : fileProvider, path);
    }

    public sealed class ApplicationVersionConstraintViewModel : TraceableVersionConstraintViewModel
    {
        internal ModuleSource source;

        public ApplicationVersionConstraintViewModel(IFileProvider fileProvider, IFileProvider packageCacheFileProvider, FilePath path, Module module, VersionConstraint constraint, ModuleSource source)
        {
            this.path = path;
            this.workspaceModule = module;
            this.versionConstraint = constraint;
            this.source = source;
            this.physicalPath = IntrinsicVersionConstraintViewModel.PhysicalPathOf(fileProvider, packageCacheFileProvider, path, source);
        }

        public ModuleSource Source => source;
    }

    public sealed class DependencyVersionConstraintViewModel : TraceableVersionConstraintViewModel
    {
        internal ModuleDependency dependency;
        internal ModuleSource source;

        public DependencyVersionConstraintViewModel(IFileProvider fileProvider, IFileProvider packageCacheFileProvider, FilePath path, Module module, ModuleDependency dependency, VersionConstraint constraint, ModuleSource source)
        {
            this.path = path;
            this.workspaceModule = module;
            this.dependency = dependency;
            this.versionConstraint = constraint;
            this.source = source;
            this.physicalPath = IntrinsicVersionConstraintViewModel.PhysicalPathOf(fileProvider, packageCacheFileProvider, path, source);
        }

        public ModuleDependency Dependency => dependency;

        public ModuleSource Source => source;
    }
}

namespace DialogActions.Helpers
{
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.ViewModel;

    /// <summary>The constraint rows' Open command: shows the constraint's file in the file explorer.</summary>
    internal static partial class PackageCache
    {
        internal static FSharpFunc<T, Unit> OpenPathAction<T>(TraceableVersionConstraintViewModel row) =>
            FuncConvert.FromAction<T>(_ => Vallavan.Basis.Shell.revealInFileExplorer(row.physicalPath));

        /// <summary>Only a file that is on disk can be shown.</summary>
        internal static FSharpFunc<T, bool> CanOpenPath<T>(TraceableVersionConstraintViewModel row) =>
            FuncConvert.FromFunc<T, bool>(_ => !string.IsNullOrEmpty(row.physicalPath));
    }
}
