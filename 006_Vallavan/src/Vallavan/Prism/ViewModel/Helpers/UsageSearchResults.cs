/*
 * Provides ordering and hashing for UsageCsvRecord, plus factories for the run closures of
 * UsageSearchResultsViewModel. Both compare methods order records the same way: ordinal
 * comparisons of ObjectType, ObjectName, MemberName, Caller and then Location, returning at the
 * first field that differs. The hash folds six string fields, one after another, through the same
 * mixing step.
 */
using System.Collections.Immutable;
using Vallavan.Syntax;
using Vallavan.Graph;
using Vallavan.Workspace;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.ViewModel.Helpers
{
    internal static class UsageSearchResults
    {
        /// <summary>
        /// Ordinal comparison looks at character codes, not culture rules. So "Zeta" sorts before
        /// "alpha", because 'Z' (90) is less than 'a' (97). If two records share ObjectType but
        /// have ObjectName "A" and "B", the second step returns a negative value and the later
        /// fields are never read. The Unit parameter is not used.
        /// </summary>
        internal static int CompareRecords(global::Vallavan.Prism.ViewModel.UsageCsvRecord @this, global::Vallavan.Prism.ViewModel.UsageCsvRecord obj, global::Microsoft.FSharp.Core.Unit unit)
        {
            int result = string.CompareOrdinal(@this.ObjectType, obj.ObjectType);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(@this.ObjectName, obj.ObjectName);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(@this.MemberName, obj.MemberName);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(@this.Caller, obj.Caller);
            if (result != 0)
            {
                return result;
            }
            // Location is the last tie-breaker, so 0 is returned only when all five fields are
            // equal. CompareOrdinal places null before any non-null string.
            return string.CompareOrdinal(@this.Location, obj.Location);
        }

        /// <summary>
        /// Has the same logic and ordering as CompareRecords, so the two always agree on the same
        /// pair of records.
        /// </summary>
        internal static int CompareToRecord(global::Vallavan.Prism.ViewModel.UsageCsvRecord @this, global::Vallavan.Prism.ViewModel.UsageCsvRecord objTemp, global::Microsoft.FSharp.Core.Unit unit)
        {
            int result = string.CompareOrdinal(@this.ObjectType, objTemp.ObjectType);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(@this.ObjectName, objTemp.ObjectName);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(@this.MemberName, objTemp.MemberName);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(@this.Caller, objTemp.Caller);
            if (result != 0)
            {
                return result;
            }
            return string.CompareOrdinal(@this.Location, objTemp.Location);
        }

        /// <summary>
        /// Fields are folded in the order Location, Caller, MemberName, ObjectName, ObjectType,
        /// Source. A null field adds 0, so a record with every field null still gets a defined
        /// hash.
        /// </summary>
        internal static int GetRecordHashCode(global::Vallavan.Prism.ViewModel.UsageCsvRecord @this, global::Microsoft.FSharp.Core.Unit unit)
        {
            int hash = 0;
            string location = @this.Location;
            int locationHash;
            if (((object)location) == null)
            {
                locationHash = 0;
            }
            else
            {
                locationHash = ((object)location).GetHashCode();
            }
            // Each step sets hash to the constant plus the field hash plus hash << 6 plus hash >>
            // 2. On this first step hash is 0, so the result is the constant plus locationHash.
            // Integer overflow wraps, since the arithmetic is unchecked. Because each step depends
            // on the one before, the order of fields changes the result.
            hash = (-1640531527 + (locationHash + ((hash << 6) + (hash >> 2))));
            string caller = @this.Caller;
            int callerHash;
            if (((object)caller) == null)
            {
                callerHash = 0;
            }
            else
            {
                callerHash = ((object)caller).GetHashCode();
            }
            hash = (-1640531527 + (callerHash + ((hash << 6) + (hash >> 2))));
            string memberName = @this.MemberName;
            int memberNameHash;
            if (((object)memberName) == null)
            {
                memberNameHash = 0;
            }
            else
            {
                memberNameHash = ((object)memberName).GetHashCode();
            }
            hash = (-1640531527 + (memberNameHash + ((hash << 6) + (hash >> 2))));
            string objectName = @this.ObjectName;
            int objectNameHash;
            if (((object)objectName) == null)
            {
                objectNameHash = 0;
            }
            else
            {
                objectNameHash = ((object)objectName).GetHashCode();
            }
            hash = (-1640531527 + (objectNameHash + ((hash << 6) + (hash >> 2))));
            string objectType = @this.ObjectType;
            int objectTypeHash;
            if (((object)objectType) == null)
            {
                objectTypeHash = 0;
            }
            else
            {
                objectTypeHash = ((object)objectType).GetHashCode();
            }
            hash = (-1640531527 + (objectTypeHash + ((hash << 6) + (hash >> 2))));
            string source = @this.Source;
            int sourceHash;
            if (((object)source) == null)
            {
                sourceHash = 0;
            }
            else
            {
                sourceHash = ((object)source).GetHashCode();
            }
            // The Source step's value is returned directly instead of being stored in hash.
            return (-1640531527 + (sourceHash + ((hash << 6) + (hash >> 2))));
        }

        /// <summary>
        /// Returns a new CanRun&lt;T&gt; closure bound to the view model. The generic T lets one
        /// factory fit any parameter type the caller uses.
        /// </summary>
        internal static global::Microsoft.FSharp.Core.FSharpFunc<T, bool> CanRunHandler<T>(global::Vallavan.Prism.ViewModel.UsageSearchResultsViewModel @this)
        {
            return new global::Vallavan.Prism.ViewModel.Closures.UsageSearchResults.CanRun<T>(@this: @this);
        }

        /// <summary>
        /// Returns a new Run&lt;T&gt; closure bound to the view model, paired with the closure from
        /// CanRunHandler.
        /// </summary>
        internal static global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit> RunHandler<T>(global::Vallavan.Prism.ViewModel.UsageSearchResultsViewModel @this)
        {
            return new global::Vallavan.Prism.ViewModel.Closures.UsageSearchResults.Run<T>(@this: @this);
        }
    }
}
