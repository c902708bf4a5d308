using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.License;

namespace Vallavan.Prism
{
    public static partial class SearchMatrix
    {
        /// <summary>A procedural flow search (calls between procedures, triggers and events): it needs the procedural graph.</summary>
        internal static FSharpOption<SearchFeature> opp(PrismFeature feature) =>
            FSharpOption<SearchFeature>.Some(new SearchFeature(feature, FSharpOption<CodeGraphDetail>.Some(CodeGraphDetail.Procedural)));

        /// <summary>A data flow search (into parameters, variables, fields, returns and values): it needs the full graph.</summary>
        internal static FSharpOption<SearchFeature> opq(PrismFeature feature) =>
            FSharpOption<SearchFeature>.Some(new SearchFeature(feature, FSharpOption<CodeGraphDetail>.Some(CodeGraphDetail.Full)));
    }
}
