/*
 * Constructors for the Collapse and Expand closures: each stores the
 * BuiltInFunctionSearchViewModel it is given in its own @this field, and T is not used by either
 * constructor.
 */
namespace Vallavan.Prism.ViewModel.Closures
{
    internal static partial class BuiltInFunctionSearch
    {
        internal sealed partial class Collapse<T>
        {
            internal Collapse(global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class Expand<T>
        {
            internal Expand(global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this)
            {
                this.@this = @this;
            }
        }
    }
}
