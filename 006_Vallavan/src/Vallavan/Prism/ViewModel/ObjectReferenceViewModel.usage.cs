using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>The object at the other end of a dependency, as a row of an object's using and used-by lists shows it.</summary>
public sealed partial class ObjectReferenceViewModel
{
    /// <summary>
    /// The graph node's object in the shown object's workspace. The symbol, when given, names the
    /// object; otherwise the node's own symbol does, and a syntactic node (one the workspace does
    /// not resolve) stands as its reference, in no known module.
    /// </summary>
    public ObjectReferenceViewModel(ObjectGraphNode node, ObjectContextViewModel objectContext, FSharpValueOption<int> symbol)
        : this(MemoryManagement.Deref(objectContext.workspace).Context,
               qualifiableOf(MemoryManagement.Deref(objectContext.workspace).Context, node, symbol),
               nameOf(MemoryManagement.Deref(objectContext.workspace).Context, node, symbol),
               null, null, null)
    {
    }

    static FSharpValueOption<int> symbolOf(ObjectGraphNode node, FSharpValueOption<int> symbol) =>
        symbol.IsValueSome ? symbol : node.Symbol;

    static QualifiableObjectReference qualifiableOf(IMemorySafeWorkspaceService workspace, ObjectGraphNode node, FSharpValueOption<int> symbol)
    {
        var s = symbolOf(node, symbol);
        if (s.IsValueSome)
        {
            var qoref = workspace.Symbols.Dereference(s.Value);
            return new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(qoref.Module), qoref.Object);
        }
        return new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, ((ObjectGraphNode.Syntactic)node).Item);
    }

    static string nameOf(IMemorySafeWorkspaceService workspace, ObjectGraphNode node, FSharpValueOption<int> symbol)
    {
        var s = symbolOf(node, symbol);
        return s.IsValueSome ? workspace.Symbols.Name(s.Value) : Vallavan.Syntax.ReferenceExtensions.DisplayName(((ObjectGraphNode.Syntactic)node).Item.Reference);
    }
}
