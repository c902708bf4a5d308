/*
 * Wraps a FeatureDashboardViewModel in closure objects typed as F# functions, so F# code can pass
 * dashboard behaviour, such as search checks and view setters, as ordinary function values. Each
 * call makes a new closure that captures the given view model, and T is the argument type.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    internal static class FeatureDashboard
    {
        internal static FSharpFunc<T, bool> IsValidSearch<T>(FeatureDashboardViewModel @this)
        {
            return new FeatureDashboardClosures.IsValidSearchClosure<T>(@this);
        }

        internal static FSharpFunc<T, Unit> SetView<T>(FeatureDashboardViewModel @this)
        {
            return new FeatureDashboardClosures.SetViewClosure<T>(@this);
        }

        internal static FSharpFunc<T, bool> ValidateSearch<T>(FeatureDashboardViewModel @this)
        {
            return new FeatureDashboardClosures.ValidateSearchClosure<T>(@this);
        }

        internal static FSharpFunc<T, Unit> SetCardView<T>(FeatureDashboardViewModel @this)
        {
            return new FeatureDashboardClosures.SetCardViewClosure<T>(@this);
        }
    }
}
