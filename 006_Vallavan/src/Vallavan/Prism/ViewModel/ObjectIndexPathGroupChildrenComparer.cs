using System;
using System.Collections;
using System.ComponentModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Orders the children of a path group (namespace or folder) node: the nested groups of the
    /// same level come first, by name in the level's direction; the nodes of the next level follow,
    /// sorted by that level's sort descriptions (property paths on the tree node).
    /// </summary>
    public sealed class ObjectIndexPathGroupChildrenComparer : IComparer
    {
        readonly ObjectIndexLevel level;
        readonly ListSortDirection direction;
        readonly SortDescription[] childSorts;

        public ObjectIndexPathGroupChildrenComparer(ObjectIndexLevel level, ListSortDirection direction, SortDescription[] childSorts)
        {
            this.level = level;
            this.direction = direction;
            this.childSorts = childSorts ?? Array.Empty<SortDescription>();
        }

        public int Compare(object x, object y)
        {
            var xGroup = this.nestedGroup(x);
            var yGroup = this.nestedGroup(y);
            if (xGroup != null && yGroup != null)
            {
                var byName = StringComparer.OrdinalIgnoreCase.Compare(xGroup.Name, yGroup.Name);
                return this.direction == ListSortDirection.Descending ? -byName : byName;
            }
            if (xGroup != null) return -1;
            if (yGroup != null) return 1;
            foreach (var sort in this.childSorts)
            {
                var result = Comparer.Default.Compare(valueAt(x, sort.PropertyName), valueAt(y, sort.PropertyName));
                if (result != 0)
                {
                    return sort.Direction == ListSortDirection.Descending ? -result : result;
                }
            }
            return 0;
        }

        ObjectIndexPathGroupViewModel nestedGroup(object item) =>
            item is ObservableTreeNode { Data: ObjectIndexPathGroupViewModel group } && group.Level != null && group.Level.Value.Equals(this.level) ? group : null;

        /// <summary>The value at a dotted property path ("Data.Name"), null where a step is missing.</summary>
        static object valueAt(object item, string path)
        {
            if (string.IsNullOrEmpty(path)) return item;
            foreach (var name in path.Split('.'))
            {
                if (item == null) return null;
                var property = item.GetType().GetProperty(name);
                if (property == null) return null;
                item = property.GetValue(item);
            }
            return item;
        }
    }
}
