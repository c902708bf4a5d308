namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections;
using System.Windows.Data;

public sealed partial class ObjectPickerViewModel
{
    /// <summary>
    /// The view of a picker node's children (object types or objects) that shows those the
    /// picker's filter accepts.
    /// </summary>
    internal static ListCollectionView CreateChildrenView(IWorkspaceService workspaceService, IList children, Predicate<object> filter) =>
        new ListCollectionView(children) { Filter = filter };
}
