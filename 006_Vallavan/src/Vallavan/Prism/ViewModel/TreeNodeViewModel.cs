/*
 * Base for nodes of a tree: each node owns an observable list of children exposed read-only, keeps
 * a back link to its parent, and tracks selection, expansion and a level that sets its left
 * indent. AddChild and ClearChildren keep parent links in step with the child list, tree-wide
 * walks go through TreeNodeWalk, and the indentation settings are static and shared by all nodes.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Tree
{
    using Vallavan.Prism.ViewModel;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[System.Serializable]
public abstract class TreeNodeViewModel : ViewModel, Vallavan.Prism.Mvvm.Interfaces.ITreeNode
                                                             , ISelectable
{
    internal IWorkspaceService workspaceService;

    /*+static only */internal static System.Windows.Thickness defaultThickness;

    /*+static only */internal static int indentationFactor;

    public IWorkspaceService Context => workspaceService;

    /// <summary>The text the node's row shows as its tooltip; null shows none.</summary>
    public virtual string ToolTipLabel => null;

    public bool HasDeveloperFeature => workspaceService.Application.HasDeveloperFeature;

    internal System.Collections.ObjectModel.ObservableCollection<TreeNodeViewModel> children;

    /// <summary>Starts with no children; the read-only view follows the list.</summary>
    protected TreeNodeViewModel()
    {
        // The read-only wrapper is a live view of this same list, so callers see later additions
        // without being able to make them.
        children = new System.Collections.ObjectModel.ObservableCollection<TreeNodeViewModel>();
        readOnlyChildren = new System.Collections.ObjectModel.ReadOnlyObservableCollection<TreeNodeViewModel>(children);
        // Copies the shared default at construction, so a later change to defaultThickness reaches
        // only nodes built afterwards, until Level is set.
        thickness = defaultThickness;
    }

    internal System.Collections.ObjectModel.ReadOnlyObservableCollection<TreeNodeViewModel> readOnlyChildren;

    internal Vallavan.Prism.Mvvm.Interfaces.ITreeNode parent;

    public Vallavan.Prism.Mvvm.Interfaces.ITreeNode Parent
    {
        get => parent;
        set => parent = value;
    }

    public System.Collections.ObjectModel.ReadOnlyObservableCollection<TreeNodeViewModel> Children => readOnlyChildren;

    public System.Collections.Generic.IEnumerable<TreeNodeViewModel>
        DescendantsDepthFirst => Vallavan.Prism.ViewModel.TreeNodeWalk.DescendantsDepthFirst(this);

    internal bool isSelected, isExpanded;

    public void AddChild<T>(T /*!*/ child) where T : TreeNodeViewModel
    {
        // The back link is set before the add, so handlers of the collection change already see
        // the parent.
        child.parent = this;

        children.Add(child);
    }

    /// <summary>Adds the children in their order, each as AddChild does.</summary>
    public void AddChildren<T>(System.Collections.Generic.IEnumerable<T> items) where T : TreeNodeViewModel
    {
        foreach (var child in items)
            AddChild(child);
    }

    /// <summary>Takes every child away (their back links go too), so the node can be built anew.</summary>
    public void ClearChildren()
    {
        // Parent links are cut before the clear, because Clear drops the children without touching
        // them.
        foreach (var child in children)
            child.parent = null;

        children.Clear();
    }

    /// <summary>
    /// Passes 0 as the level of this node itself.
    /// </summary>
    public void ApplyLevels() => Vallavan.Prism.ViewModel.TreeNodeWalk.ApplyLevels(this, 0);

    public System.Collections.Immutable.ImmutableArray<TreeNodeViewModel> Flatten()
    {
        // Copies the walk into an immutable array, so the result stays fixed when the tree changes
        // later.
        return System.Collections.Immutable.ImmutableArray.CreateRange(Vallavan.Prism.ViewModel.TreeNodeWalk.Flatten(this));
    }

    public virtual bool IsSelectionEnabled => true;

    /// <summary>Whether the node is drawn as a header row (object elements say so for themselves).</summary>
    public virtual bool IsHeader => false;

    /// <summary>The declaration the node stands for, when it stands for one.</summary>
    public virtual Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.DeclarationReference> DeclarationReference => null;

    public bool IsSelected => isSelected;

    public void Select()
    {
        // Selecting twice raises the notification only once; there is no deselect here, and the
        // ISelectable setter below changes the flag without any notification.
        if (isSelected)
        {
            return;
        }

        isSelected = true;

        propertyChanged.Trigger(this,
                                new System.ComponentModel.PropertyChangedEventArgs(
                                    propertyName: nameof(IsSelected)));
    }

    public virtual void OnSelect()
    {
    }

    public bool IsExpanded => isExpanded;

    /// <summary>
    /// Writes the flag with no change notification.
    /// </summary>
    public void SetExpansionStateSilent(bool value) => isExpanded = value;

    internal int level;

    public int Level
    {
        get => level;
        set
        {
            level = value;

            {
                // With indentationFactor 16, level 3 gives a left margin of 48.
                var distance = value * indentationFactor;

                thickness = new System.Windows.Thickness(left: distance,
                                                         top: 0.0,
                                                         right: 0.0,
                                                         bottom: 0.0);
            };

            // Raised even when the level is unchanged; Indent gets no notification of its own.
            propertyChanged.Trigger(this,
                                    new System.ComponentModel.PropertyChangedEventArgs(
                                        propertyName: nameof(Level)));
        }
    }

    internal System.Windows.Thickness thickness;

    public System.Windows.Thickness Indent => thickness;

    public System.Windows.Input.ICommand SelectCommand
    {
        get
        {
            // The command can run only while the node is not selected.
            var check = new System.Func<object, bool>(_ => !IsSelected);

            var act = new System.Action<object>(_ => Select());

            return new FuncCommand(Microsoft.FSharp.Core.FuncConvert.FromFunc(check),
                                   Microsoft.FSharp.Core.FuncConvert.FromAction(act));
        }
    }

    bool ISelectable.        IsSelected
    {
        get =>                         isSelected;
        set =>                         isSelected =                 value;
    }

    Vallavan.Prism.Mvvm.Interfaces.ITreeNode Vallavan.Prism.Mvvm.Interfaces.ITreeNode.        Parent
    {
        get =>                         parent;
        set =>                         parent =                 value;
    }
}

}
