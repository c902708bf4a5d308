/*
 * Value type pairing a PrismFeature with an optional required CodeGraphDetail. It has structural
 * equality, ordering and hashing over both fields, in the style of an F# record. CheckIsSatisfied
 * tells whether a given graph detail is enough for the feature.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.License;

namespace Vallavan.Prism
{
    [Serializable]
    public sealed class SearchFeature :
        IEquatable<SearchFeature>,
        IStructuralEquatable,
        IComparable<SearchFeature>,
        IComparable,
        IStructuralComparable
    {
        internal PrismFeature feature;
        internal FSharpOption<CodeGraphDetail> requiresFlowDetail;

        public SearchFeature(PrismFeature feature, FSharpOption<CodeGraphDetail> requiresFlowDetail)
        {
            this.feature = feature;
            this.requiresFlowDetail = requiresFlowDetail;
        }

        public PrismFeature Feature => feature;

        public FSharpOption<CodeGraphDetail> RequiresFlowDetail => requiresFlowDetail;

        public override string ToString()
        {
            return "SearchFeature { Feature = " + Feature
                + "; RequiresFlowDetail = " + RequiresFlowDetail + " }";
        }

        /// Ok when the given graph detail meets the detail this feature requires.
        public FSharpResult<Unit, string> CheckIsSatisfied([OptionalArgument] FSharpOption<CodeGraphDetail> detail)
        {
            // No detail means no graph at all: a feature with Some requirement gets Error
            // "Requires graph", and one with None gets Ok.
            if (detail == null)
            {
                return requiresFlowDetail == null
                    ? FSharpResult<Unit, string>.NewOk(null)
                    : FSharpResult<Unit, string>.NewError("Requires graph");
            }
            if (requiresFlowDetail == null)
            {
                return FSharpResult<Unit, string>.NewOk(null);
            }
            // Only a Full requirement against a Summary graph fails; for example, a Summary
            // requirement with a Full graph reaches the last line and gets Ok.
            if (requiresFlowDetail.Value.IsFull && detail.Value.IsSummary)
            {
                return FSharpResult<Unit, string>.NewError("Requires full graph");
            }
            return FSharpResult<Unit, string>.NewOk(null);
        }

        public int CompareTo(SearchFeature obj)
        {
            return CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object obj)
        {
            // A non-SearchFeature argument throws InvalidCastException here; null goes through and
            // yields 1.
            return CompareTo((SearchFeature)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (SearchFeature)obj;
            // Any instance sorts after null.
            if (other == null)
            {
                return 1;
            }
            // Orders by feature first; requiresFlowDetail only breaks ties.
            int result = feature.CompareTo(other.feature, comp);
            if (result != 0)
            {
                return result;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                comp, requiresFlowDetail, other.requiresFlowDetail);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            // Mixes requiresFlowDetail first, then feature, from a start of 0. Equals uses the
            // same two fields, so equal values hash equally. Swapping the order changes every hash
            // value.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, requiresFlowDetail) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (feature.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(SearchFeature obj, IEqualityComparer comp)
        {
            if (obj == null)
            {
                return false;
            }
            return feature.Equals(obj.feature, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(
                    comp, requiresFlowDetail, obj.requiresFlowDetail);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Returns false for null or for any other type.
            return obj is SearchFeature other && Equals(other, comp);
        }

        public bool Equals(SearchFeature obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The ER comparison treats NaN as equal to itself, unlike the comparer-based overload
            // above.
            return feature.Equals(obj.feature)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                    requiresFlowDetail, obj.requiresFlowDetail);
        }

        public override bool Equals(object obj)
        {
            return obj is SearchFeature other && Equals(other);
        }
    }
}
