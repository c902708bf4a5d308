using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>The mirror view's filters as the mirror stores them (see MirrorModule).</summary>
static class MirrorFilters
{
    /// <summary>The object ranges an object filter names; filters by name are refused.</summary>
    internal static FSharpList<MirrorObjectRange> ToMirrorObjectRanges(this ObjectFilter filter) =>
        MirrorModule.ObjectFilterToMirrorObjectRange(filter);

    /// <summary>The version patterns a text filter names; a negated pattern is refused.</summary>
    internal static FSharpList<string> ToVersions(this TextFilterModule.TextFilter filter) =>
        MirrorModule.textFilterToFilterExpression(filter);
}
