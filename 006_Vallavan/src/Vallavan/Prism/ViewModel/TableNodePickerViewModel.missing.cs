using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

// What ExploreTableRelationsViewModel.ExploreDetailsObject calls on the related-objects picker
// (the SelectObjects window): the constructor, Initialize and OnSelectionChanged.
public sealed partial class TableNodePickerViewModel
{
    public TableNodePickerViewModel(IMemorySafeWorkspaceService context, string windowTitle, Window window)
    {
        this.context = context;
        WindowTitle = windowTitle;
        // OK (the command, or a double-click) ends the modal window with a true dialog result.
        closeOk = FuncConvert.FromAction(() => window.DialogResult = true);
        objects = new ObservableCollection<PickableTableNodeViewModel>();
        objectsView = new ListCollectionView<PickableTableNodeViewModel, ObservableCollection<PickableTableNodeViewModel>>(objects);
        objectsView.AddSortByAscending(Pickers.Closures.TableNodePicker.DisplayMemberPath.Instance);
    }

    /// <summary>
    /// Lists the nodes, none selected or checked. A node with a symbol gets the workspace's
    /// reference view model; a syntactic node (no symbol) one made from its object reference.
    /// </summary>
    public void Initialize(FSharpList<ObjectGraphNode> nodes)
    {
        objects.Clear();
        foreach (var node in nodes)
        {
            ObjectReferenceViewModel objectRef;
            if (node is ObjectGraphNode.Symbolic symbolic)
            {
                objectRef = (ObjectReferenceViewModel)context.GetObjectReference(symbolic.Item);
            }
            else
            {
                var reference = ((ObjectGraphNode.Syntactic)node).Item;
                // A reference by id alone has no name to show.
                objectRef = new ObjectReferenceViewModel(
                    context,
                    new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, reference),
                    reference.Reference.Name is { IsValueSome: true } name ? name.Value : null,
                    null, null, null);
            }
            objects.Add(new PickableTableNodeViewModel(objectRef, node));
        }
    }

    /// <summary>The list view's selection, mirrored onto the items' IsSelected.</summary>
    public void OnSelectionChanged(SelectionChangedEventArgs args)
    {
        foreach (var item in args.RemovedItems.OfType<PickableTableNodeViewModel>())
            item.IsSelected = false;
        foreach (var item in args.AddedItems.OfType<PickableTableNodeViewModel>())
            item.IsSelected = true;
    }
}

public sealed partial class PickableTableNodeViewModel
{
    public PickableTableNodeViewModel(ObjectReferenceViewModel objectRef, ObjectGraphNode node)
    {
        this.objectRef = objectRef;
        this.node = node;
    }

    /// <summary>The object, as the list shows and sorts it ("Object.Id").</summary>
    public ObjectReferenceViewModel Object => objectRef;

    public ObjectGraphNode ObjectGraphNode => node;
}
