using System.Collections.Generic;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class ObjectIndexViewModel
    {
        /// <summary>The objects of a path group and of every group nested in it (the groups are sorted by this count).</summary>
        internal IReadOnlyList<int> allMembers(PathGroup<int> group)
        {
            var members = new List<int>(group.members);
            foreach (var child in group.children)
            {
                members.AddRange(this.allMembers(child));
            }
            return members;
        }
    }
}
