using System.Collections.ObjectModel;
using System.Windows.Data;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels.Tree;

/// <summary>
/// A node of a tree the views bind to: untyped data, a parent, children, and the flags a tree view
/// shows (expanded, selected, visible, pinned, accepted). Views bind to ChildrenView, a collection
/// view over the children that hides the invisible ones; ChildrenViewSetup, when set, adds its own
/// sorting and filtering when the view is made.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class ObservableTreeNode : ViewModel
{
    internal object data;
    internal ObservableTreeNode parent;
    internal readonly ObservableCollection<ObservableTreeNode> children = new ObservableCollection<ObservableTreeNode>();
    internal readonly ReadOnlyObservableCollection<ObservableTreeNode> readOnlyChildren;
    internal ListCollectionView childrenView;
    internal Action<ListCollectionView> childrenViewSetup;
    internal bool isExpanded;
    internal bool isSelected;
    internal bool isVisible = true;
    internal bool isPinned;
    internal bool isAccepted;

    public ObservableTreeNode()
    {
        this.readOnlyChildren = new ReadOnlyObservableCollection<ObservableTreeNode>(this.children);
    }

    public object Data
    {
        get => this.data;
        set => this.Set(ref this.data, value, nameof(this.Data));
    }

    /// <summary>The parent node; null for a root and for a node not in a tree.</summary>
    public ObservableTreeNode Parent => this.parent;

    /// <summary>A node is attached while it has a parent.</summary>
    public bool IsAttached => this.parent is not null;

    public ReadOnlyObservableCollection<ObservableTreeNode> Children => this.readOnlyChildren;

    /// <summary>Runs on the children view when it is made; set it before the view is first read.</summary>
    public Action<ListCollectionView> ChildrenViewSetup
    {
        get => this.childrenViewSetup;
        set => this.childrenViewSetup = value;
    }

    /// <summary>The children a view shows: the visible ones, as ChildrenViewSetup sorts and filters them.</summary>
    public ListCollectionView ChildrenView
    {
        get
        {
            if (this.childrenView is null)
            {
                var view = new ListCollectionView(this.children);
                view.Filter = child => ((ObservableTreeNode)child).isVisible;
                view.IsLiveFiltering = true;
                view.LiveFilteringProperties.Add(nameof(this.IsVisible));
                this.childrenViewSetup?.Invoke(view);
                this.childrenView = view;
            }
            return this.childrenView;
        }
    }

    /// <summary>Filters and sorts the children view again; a view not made yet has nothing to redo.</summary>
    public void Refresh() => this.childrenView?.Refresh();

    /// <summary>How many children the view shows.</summary>
    public int ChildrenViewCount => this.ChildrenView.Count;

    /// <summary>Adds the node as the last child and makes this node its parent.</summary>
    public void AddChild(ObservableTreeNode child)
    {
        child.parent = this;
        this.children.Add(child);
    }

    /// <summary>Removes every child; each loses its parent.</summary>
    public void ClearChildren()
    {
        foreach (var child in this.children)
            child.parent = null;
        this.children.Clear();
    }

    /// <summary>Sets the parent only; the parent's children are left as they are.</summary>
    public void UnsafeSetParent(ObservableTreeNode newParent) => this.parent = newParent;

    public bool IsExpanded
    {
        get => this.isExpanded;
        set => this.Set(ref this.isExpanded, value, nameof(this.IsExpanded));
    }

    public bool IsSelected
    {
        get => this.isSelected;
        set => this.Set(ref this.isSelected, value, nameof(this.IsSelected));
    }

    public bool IsVisible
    {
        get => this.isVisible;
        set => this.Set(ref this.isVisible, value, nameof(this.IsVisible));
    }

    public bool IsPinned
    {
        get => this.isPinned;
        set => this.Set(ref this.isPinned, value, nameof(this.IsPinned));
    }

    public bool IsAccepted
    {
        get => this.isAccepted;
        set => this.Set(ref this.isAccepted, value, nameof(this.IsAccepted));
    }
}
