using System.Collections;

namespace Vallavan.Semantics
{
    // The structural equality the app's callers compare link views with (view.Equals(LinkView.X, comparer)).
    public abstract partial class LinkView
    {
        public bool Equals(object obj, IEqualityComparer comparer) => obj is LinkView other && this.Equals(other);
    }
}
