/*
 * Models which source a file explorer reads from as a closed choice of two cases, a workspace
 * service or a prism service, with value equality on the case and its wrapped service. It pairs
 * this with a window view model that exposes a file list and tree roots and collects disposables
 * to release together.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Each instance is one of the nested Workspace or Prism cases, built through the static
    /// factories; equality and hashing compare the case first and then the wrapped service.
    /// </summary>
    public abstract class ExploreFileProviderContext : IEquatable<ExploreFileProviderContext>, IStructuralEquatable
    {
        internal ExploreFileProviderContext()
        {
        }

        public static ExploreFileProviderContext NewWorkspace(IMemorySafeWorkspaceService item)
        {
            return new Workspace(item);
        }

        public static ExploreFileProviderContext NewPrism(IPrismService item)
        {
            return new Prism(item);
        }

        public bool IsWorkspace => this is Workspace;

        public bool IsPrism => this is Prism;

        /// <summary>
        /// Numeric case marker used by hashing and equality: 1 for Prism, 0 otherwise, so a
        /// Workspace and a Prism wrapping the same object never compare equal.
        /// </summary>
        public int Tag => this is Prism ? 1 : 0;

        /// <summary>
        /// Returns the wrapped service of whichever case this is; anything that is not a Workspace
        /// is cast to Prism.
        /// </summary>
        private object ItemOf()
        {
            if (this is Workspace workspace)
            {
                return workspace.item;
            }
            return ((Prism)this).item;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int tag = Tag;
            object item = ItemOf();
            int itemHash = item == null ? 0 : comp.GetHashCode(item);
            // Mixes the tag into the item hash over a fixed offset: for a Prism, (1 << 6) + (1 >>
            // 2) adds 64, and for a Workspace the tag adds 0, so a null item hashes to the offset
            // plus 64 or plus 0.
            return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
        }

        public sealed override int GetHashCode()
        {
            // Delegates to the comparer overload with the default object comparer, so both hash
            // paths give the same value.
            return GetHashCode(System.Collections.Generic.EqualityComparer<object>.Default);
        }

        public bool Equals(ExploreFileProviderContext obj, IEqualityComparer comp)
        {
            if (obj == null || Tag != obj.Tag)
            {
                return false;
            }
            return comp.Equals(ItemOf(), obj.ItemOf());
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            ExploreFileProviderContext other = obj as ExploreFileProviderContext;
            if (other != null)
            {
                return Equals(other, comp);
            }
            return false;
        }

        public bool Equals(ExploreFileProviderContext obj)
        {
            if (obj == null || Tag != obj.Tag)
            {
                return false;
            }
            // object.Equals treats two null items as equal, so two cases of the same kind with
            // null services match.
            return object.Equals(ItemOf(), obj.ItemOf());
        }

        public sealed override bool Equals(object obj)
        {
            ExploreFileProviderContext other = obj as ExploreFileProviderContext;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }

        public class Workspace : ExploreFileProviderContext
        {
            internal readonly IMemorySafeWorkspaceService item;

            internal Workspace(IMemorySafeWorkspaceService item)
            {
                this.item = item;
            }

            public IMemorySafeWorkspaceService Item => item;
        }

        public class Prism : ExploreFileProviderContext
        {
            internal readonly IPrismService item;

            internal Prism(IPrismService item)
            {
                this.item = item;
            }

            public IPrismService Item => item;
        }
    }

    public sealed partial class ExploreFileProviderViewModel : WindowViewModel, IDisposable
    {
        private readonly ObservableCollection<FileViewModel> files = new ObservableCollection<FileViewModel>();
        /// <summary>
        /// Holds every resource passed to Manage, so one Dispose call releases them all.
        /// </summary>
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        private ObservableTreeNode[] rootNodes;

        public ObservableCollection<FileViewModel> Files => files;

        public ObservableTreeNode[] RootNodes => rootNodes;

        public void Manage(IDisposable resource)
        {
            disposable.Add(resource);
        }

        /// <summary>
        /// Explicit implementation: callers must go through IDisposable to release the managed
        /// resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            disposable.Dispose();
        }
    }
}
