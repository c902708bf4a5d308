/*
 * Base view model for one version constraint together with where it came from: file path, module,
 * constraint and a highlight flag. Create checks which case of TraceableVersionConstraint it
 * received and builds the matching subclass for Dependency, Application or Intrinsic, then applies
 * the highlight. Display members derive the operator and version from the stored constraint, and
 * the open-path command is built from package-cache helpers bound to this instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class TraceableVersionConstraintViewModel
    {
        internal VersionConstraint versionConstraint;

        internal FilePath path;

        internal Module workspaceModule;

        internal bool isHighlighted;

        internal string physicalPath;

        /// <summary>
        /// Shows the Name of the stored FilePath, while PhysicalPath is kept as a separate string.
        /// </summary>
        public string Path => path.Name;

        public string PhysicalPath => physicalPath;

        /// <summary>
        /// Builds a new command on every read, pairing the package-cache open action with its
        /// CanOpenPath check for this view model.
        /// </summary>
        public IRelayCommand<object> OpenPathCommand => Command.Sync<object>(DialogActions.Helpers.PackageCache.OpenPathAction<object>(this), FSharpOption<FSharpFunc<object, bool>>.Some(DialogActions.Helpers.PackageCache.CanOpenPath<object>(this)));

        public Module Module => workspaceModule;

        /// <summary>
        /// Only an Exact constraint shows "="; every other constraint case shows "≥".
        /// </summary>
        public string VersionOperator
        {
            get
            {
                if (!(versionConstraint is VersionConstraint.Exact))
                {
                    return "≥";
                }
                return "=";
            }
        }

        public Version Version => versionConstraint.Version;

        /// <summary>
        /// The setter writes only when the value differs and raises no change notification, because
        /// this class has no ViewModel base.
        /// </summary>
        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }
            set
            {
                if (value != isHighlighted)
                {
                    isHighlighted = value;
                }
            }
        }

        /// <summary>
        /// Dependency is tested first, then Application, and anything else is cast to Intrinsic, so
        /// an unexpected case would throw InvalidCastException here. Both file providers go
        /// unchanged to the chosen subclass. For example, a Dependency case yields a
        /// DependencyVersionConstraintViewModel built from its path, module, dependency, constraint
        /// and source.
        /// </summary>
        public static TraceableVersionConstraintViewModel Create(IFileProvider fileProvider, IFileProvider packageCacheFileProvider, TraceableVersionConstraint tc, bool isHighlighted)
        {
            TraceableVersionConstraintViewModel traceableVersionConstraintViewModel;
            TraceableVersionConstraint traceableVersionConstraint = tc;
            if (!(traceableVersionConstraint is TraceableVersionConstraint.Dependency))
            {
                if (!(traceableVersionConstraint is TraceableVersionConstraint.Application))
                {
                    TraceableVersionConstraint.Intrinsic intrinsic = (TraceableVersionConstraint.Intrinsic)(object)tc;
                    FilePath item = intrinsic.Item1;
                    Module item2 = intrinsic.Item2;
                    VersionConstraint constraint = intrinsic.Item3;
                    traceableVersionConstraintViewModel = new IntrinsicVersionConstraintViewModel(fileProvider, packageCacheFileProvider, item, item2, constraint);
                }
                else
                {
                    TraceableVersionConstraint.Application application = (TraceableVersionConstraint.Application)(object)tc;
                    FilePath item3 = application.Item1;
                    Module item4 = application.Item2;
                    VersionConstraint constraint = application.Item3;
                    ModuleSource source = application.Item4;
                    traceableVersionConstraintViewModel = new ApplicationVersionConstraintViewModel(fileProvider, packageCacheFileProvider, item3, item4, constraint, source);
                }
            }
            else
            {
                TraceableVersionConstraint.Dependency dependency = (TraceableVersionConstraint.Dependency)(object)tc;
                FilePath item5 = dependency.Item1;
                Module item6 = dependency.Item2;
                ModuleDependency item7 = dependency.Item3;
                VersionConstraint constraint = dependency.Item4;
                ModuleSource source = dependency.Item5;
                traceableVersionConstraintViewModel = new DependencyVersionConstraintViewModel(fileProvider, packageCacheFileProvider, item5, item6, item7, constraint, source);
            }
            // The highlight is set after construction through the property, so every subclass gets
            // it the same way whatever its constructor does.
            traceableVersionConstraintViewModel.IsHighlighted = isHighlighted;
            return traceableVersionConstraintViewModel;
        }
    }
}
