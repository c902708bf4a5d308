using System;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel {
    public static class FilterPredicate {
        /// <summary>
        /// Wraps a typed F# filter so it can serve as an untyped Predicate&lt;object&gt;, for
        /// example as a collection view filter.
        /// </summary>
        public static Predicate<object> Of<T>(FSharpFunc<T, bool> filter) {
            return new Predicate<object>(new TypedFilter<T>(filter).Invoke);
        }

        /// If u is null => false
        /// If u is not type T => true
        /// Apply the filter to the value, returning its output.
        ///   - If an exception is thrown => true
        /// Errors are logged only outside potential end-user environments.
        [Serializable]
        internal sealed class TypedFilter<T> {
            public FSharpFunc<T, bool> filter;

            public TypedFilter(FSharpFunc<T, bool> filter) {
                this.filter = filter;
            }

            /// <summary>
            /// Only null rejects an item; a wrong type or a throwing filter keeps the item visible.
            /// </summary>
            internal bool Invoke(object untypedCandidate) {
                // if the object is null...
                if (untypedCandidate == null) {
                    if (!PrismEnv.IsPotentialEndUserEnvironment)
                        Log.Error("FilterPredicate: null candidate => false");
                    return false;
                }

                // if the object is not the expected type...
                if (!(untypedCandidate is T)) {
                    if (!PrismEnv.IsPotentialEndUserEnvironment)
                        Log.Error(
                            "FilterPredicate: type error => true (expected {Type1}, actual {Type2})",
                            typeof(T).Name, untypedCandidate.GetType().Name);
                    // Mismatched types are kept rather than hidden, so a wrong filter type never
                    // empties the list.
                    return true;
                }

                var candidate = (T) untypedCandidate;
                try {
                    return filter.Invoke(candidate);
                }
                catch (Exception ex) {
                    // Exceptions from the filter are caught, so a faulty filter never breaks the
                    // view's refresh.
                    if (!PrismEnv.IsPotentialEndUserEnvironment)
                        Log.Error(ex, "FilterPredicate: filter torvalio error => true");
                    return true;
                }
            }
        }
    }
}
