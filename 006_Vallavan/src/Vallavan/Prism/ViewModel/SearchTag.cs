/*
 * Pairs a search kind with a declaration reference and decides whether two such tags are
 * equivalent with the help of a workspace symbol index.
 */
namespace Vallavan.Prism.ViewModel;

using System.Diagnostics;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Semantics;

[DebuggerDisplay("{Kind}")]
public sealed class SearchTag {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal SearchKind kind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal DeclarationReference @ref;

    public SearchTag(SearchKind kind, DeclarationReference @ref) {
        this.kind = kind;
        this.@ref = @ref;
    }

    public SearchKind Kind => kind;

    public DeclarationReference Ref => @ref;

    public override string ToString() => $"{{ Kind = {Kind}; Ref = {Ref} }}";

    /// <summary>
    /// The kinds are compared first, so the reference check, which consults the index, runs only
    /// when they are equal.
    /// </summary>
    public bool IsEquivalentTo(SearchTag other, WorkspaceSymbolIndex workspaceSymbolIndex)
        => Kind == other.Kind && Ref.IsEquivalentTo(other.Ref, workspaceSymbolIndex);

    /// <summary>
    /// Any tag that is not a SearchTag, null included, gives false, so this works as a filter over
    /// untyped tags.
    /// </summary>
    public bool GetPredicate(WorkspaceSymbolIndex workspaceSymbolIndex, object otherTag)
        => otherTag is SearchTag other && IsEquivalentTo(other, workspaceSymbolIndex);
}
