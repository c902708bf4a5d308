/*
 * Represents a target that is either an MSAGL drawing node, an MSAGL drawing edge, or nothing.
 * Callers build values with NewNode, NewEdge and the shared None instance. They test values with
 * IsNode, IsEdge, IsNone or the numeric Tag, where Node is 0, Edge is 1 and None is 2. Equality
 * and hashing first separate values by that tag, then hand the wrapped MSAGL object to
 * FSharp.Core's generic helpers. As a result, two values match when they are the same case holding
 * equal items. The nested debug-view classes only shape what a debugger displays for each case.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism.ViewModel.GraphHost{[CompilationMapping(SourceConstructFlags.SumType)]
[Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[RequireQualifiedAccess]
[NoComparison]
public abstract class CursorObject : IEquatable<CursorObject>, IStructuralEquatable{
/// <summary>
/// The single None value returned by the None property. Because _None has an internal constructor,
/// code outside this assembly cannot create another.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly CursorObject _unique_None = new CursorObject._None();
[SpecialName]
[DebuggerNonUserCode]
internal object __DebugDisplay()
{
    // Backs the DebuggerDisplay attributes on this type and on each case, formatting the value
    // with FSharp.Core's structured %A printing.
    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CursorObject, string>>(new PrintfFormat<FSharpFunc<CursorObject, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
}

[DebuggerNonUserCode]
[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CursorObject))]
internal CursorObject()
{
}

/// <summary>
/// Wraps the node with no null check, so a null item still produces a Node case.
/// </summary>
[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
[DebuggerNonUserCode]
public static CursorObject NewNode(Microsoft.Msagl.Drawing.Node item)
{
    return new CursorObject.Node(item);
}

[DebuggerNonUserCode]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsNode
{
    [DebuggerNonUserCode]
    get
    {
        // This is a plain type test on the case class, so the item's value plays no part.
        return this is CursorObject.Node;
    }
}

/// <summary>
/// Node case. Its item field is readonly, so a Node never changes after construction.
/// </summary>
[SpecialName]
[DebuggerTypeProxy(typeof(CursorObject.NodeDebugView))]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[Serializable]
public class Node : CursorObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Microsoft.Msagl.Drawing.Node item;
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CursorObject))]
    internal Node(Microsoft.Msagl.Drawing.Node item)
    {
        this.item = item;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public Microsoft.Msagl.Drawing.Node Item
    {
        [DebuggerNonUserCode]
        get
        {
            return this.item;
        }
    }
}

/// <summary>
/// Edge counterpart of NewNode, also with no null check.
/// </summary>
[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
[DebuggerNonUserCode]
public static CursorObject NewEdge(Microsoft.Msagl.Drawing.Edge item)
{
    return new CursorObject.Edge(item);
}

[DebuggerNonUserCode]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsEdge
{
    [DebuggerNonUserCode]
    get
    {
        return this is CursorObject.Edge;
    }
}

[SpecialName]
[DebuggerTypeProxy(typeof(CursorObject.EdgeDebugView))]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[Serializable]
public class Edge : CursorObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Microsoft.Msagl.Drawing.Edge item;
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CursorObject))]
    internal Edge(Microsoft.Msagl.Drawing.Edge item)
    {
        this.item = item;
    }

    [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
    [DebuggerNonUserCode]
    public Microsoft.Msagl.Drawing.Edge Item
    {
        [DebuggerNonUserCode]
        get
        {
            return this.item;
        }
    }
}

/// <summary>
/// Returns the shared singleton rather than a new object each time.
/// </summary>
[DebuggerNonUserCode]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static CursorObject None
{
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerNonUserCode]
    get
    {
        return CursorObject._unique_None;
    }
}

[DebuggerNonUserCode]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsNone
{
    [DebuggerNonUserCode]
    get
    {
        return this is CursorObject._None;
    }
}

[SpecialName]
[DebuggerTypeProxy(typeof(CursorObject.NoneDebugView))]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[Serializable]
internal class _None : CursorObject
{
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CursorObject))]
    internal _None()
    {
    }
}

/// <summary>
/// Debugger proxy classes: each one exposes only the wrapped Item, or nothing for None, instead of
/// the raw fields.
/// </summary>
[SpecialName]
internal class NodeDebugView
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CursorObject.Node _obj;
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CursorObject))]
    public NodeDebugView(CursorObject.Node obj)
    {
        this._obj = obj;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public Microsoft.Msagl.Drawing.Node Item
    {
        [DebuggerNonUserCode]
        get
        {
            return this._obj.item;
        }
    }
}

[SpecialName]
internal class EdgeDebugView
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CursorObject.Edge _obj;
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CursorObject))]
    public EdgeDebugView(CursorObject.Edge obj)
    {
        this._obj = obj;
    }

    [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
    [DebuggerNonUserCode]
    public Microsoft.Msagl.Drawing.Edge Item
    {
        [DebuggerNonUserCode]
        get
        {
            return this._obj.item;
        }
    }
}

[SpecialName]
internal class NoneDebugView
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CursorObject._None _obj;
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CursorObject))]
    public NoneDebugView(CursorObject._None obj)
    {
        this._obj = obj;
    }
}

/// <summary>
/// Numbers the cases 0, 1 and 2. The Equals overloads compare these tags before they cast obj to
/// this instance's case class.
/// </summary>
[DebuggerNonUserCode]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public int Tag
{
    [DebuggerNonUserCode]
    get
    {
        int item;
        // None is tested first and Edge second, and any other subclass falls through to 0.
        if (this is CursorObject._None)
        {
            item = 2;
        }
        else
        {
            if (this is CursorObject.Edge)
            {
                item = 1;
            }
            else
            {
                item = 0;
            }
        }
        return item;
    }
}

public override string ToString()
{
    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CursorObject, string>>(new PrintfFormat<FSharpFunc<CursorObject, string>, Unit, string, string, CursorObject>("%+A")).Invoke(this);
}

/// <summary>
/// Mixes the case tag into the item's hash, so a Node and an Edge whose items hash equally still
/// get different results.
/// </summary>
public int GetHashCode(IEqualityComparer comp)
{
    if (this != null)
    {
        int tag;
        if (this is CursorObject.Node node)
        {
            tag = 0;
            // With tag 0, the shift term is (0<<6)+(0>>2)=0, so the result is -1640531527 plus the
            // item's hash. Any overflow wraps under C#'s default unchecked arithmetic.
            tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.Msagl.Drawing.Node>(comp, node.item) + ((tag << 6) + (tag >> 2)));
            return tag;
        }

        if (this is CursorObject.Edge edge)
        {
            tag = 1;
            // With tag 1, the shift term is (1<<6)+(1>>2)=64+0=64, so an Edge hashes 64 higher
            // than a Node whose item has the same hash.
            tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.Msagl.Drawing.Edge>(comp, edge.item) + ((tag << 6) + (tag >> 2)));
            return tag;
        }

        // Only None reaches this line, so every None hashes to its tag value, 2.
        return this.Tag;
    }
    return 0;
}

/// <summary>
/// Uses FSharp.Core's GenericEqualityComparer, so this override and the comparer overload produce
/// the same result.
/// </summary>
public sealed override int GetHashCode()
{
    return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
}

/// <summary>
/// Compares two values using a caller-supplied comparer, which is passed down to the item
/// comparison.
/// </summary>
public bool Equals(CursorObject obj, IEqualityComparer comp)
{
    if (this != null)
    {
        if (obj != null)
        {
            // Checking the tag first means the casts below cannot fail: equal tags mean obj is the
            // same case class as this.
            if (this.Tag == obj.Tag)
            {
                if (this is CursorObject.Node thisNode)
                {
                    CursorObject.Node node = (CursorObject.Node)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.Msagl.Drawing.Node>(comp, thisNode.item, node.item);
                }

                if (this is CursorObject.Edge thisEdge)
                {
                    CursorObject.Edge edge = (CursorObject.Edge)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.Msagl.Drawing.Edge>(comp, thisEdge.item, edge.item);
                }

                // Both values are None, which carries no data, so matching tags alone decide the
                // result.
                return true;
            }
            return false;
        }
        else
        {
            // A null obj never equals an existing instance.
            return false;
        }
    }
    return obj == null;
}

/// <summary>
/// Returns false for a null obj or an object of another type before the typed overload runs.
/// </summary>
public bool Equals(object obj, IEqualityComparer comp)
{
    CursorObject cursorObject = obj as CursorObject;
    return cursorObject != null && this.Equals(cursorObject, comp);
}

/// <summary>
/// Follows the same steps as the comparer overload, but compares items with FSharp.Core's generic
/// ER equality instead of a supplied comparer.
/// </summary>
public bool Equals(CursorObject obj)
{
    if (this != null)
    {
        if (obj != null)
        {
            if (this.Tag == obj.Tag)
            {
                if (this is CursorObject.Node thisNode)
                {
                    CursorObject.Node node = (CursorObject.Node)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.Msagl.Drawing.Node>(thisNode.item, node.item);
                }

                if (this is CursorObject.Edge thisEdge)
                {
                    CursorObject.Edge edge = (CursorObject.Edge)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.Msagl.Drawing.Edge>(thisEdge.item, edge.item);
                }

                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }
    return obj == null;
}

/// <summary>
/// Gives object.Equals the same rule as the typed overload, which keeps it consistent with the
/// sealed GetHashCode override for hash-based collections.
/// </summary>
public sealed override bool Equals(object obj)
{
    CursorObject cursorObject = obj as CursorObject;
    return cursorObject != null && this.Equals(cursorObject);
}
}}
