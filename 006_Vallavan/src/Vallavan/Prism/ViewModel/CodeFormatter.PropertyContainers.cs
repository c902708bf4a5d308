/*
 * Supplies the function objects that turn each kind of syntax node into a sequence of Container
 * values while types, expressions, annotations, permissions and properties are folded. Each class
 * does one of three things: it returns a fixed sequence captured in its initial field, passes on
 * the Result of one child's Folded accumulator, or joins two children's Results with
 * SeqModule.Append, first child first. None of them reads the NodePath, the node or the position
 * array it receives. Classes without fields are shared through static Instance fields, and the
 * others are built with the sequence they must return.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
  public static partial class CodeFormatter
  {
    /// <summary>
    /// For a type definition, returns what its folded body already produced. The four-argument
    /// OptimizedClosures base lets a caller pass all four arguments in one Invoke instead of
    /// applying them one at a time.
    /// </summary>
    [Serializable]
    internal sealed class TypeResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, TypeDefinition, Vallavan.Folder.Folded<TypeDefinition, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      /// <summary>
      /// Nothing is captured, so every instance behaves the same and the shared Instance is enough.
      /// </summary>
      [DebuggerNonUserCode]
      internal TypeResultSelector()
      {
      }
      /// <summary>
      /// ctx, td and p are accepted only to match the expected signature and play no part in the
      /// result.
      /// </summary>
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, TypeDefinition td, Vallavan.Folder.Folded<TypeDefinition, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
      {
        // The body's Result is handed back as is, so the type definition adds no containers of its
        // own around it.
        return eacc.Result;
      }

      /// <summary>
      /// Shared because the class has no fields, so one object can serve every call.
      /// </summary>
      internal static readonly TypeResultSelector Instance = new TypeResultSelector();
    }

    /// <summary>
    /// Maps every (NodePath, TypeDefinition) pair to the same captured sequence, whatever the path
    /// or the type.
    /// </summary>
    [Serializable]
    internal sealed class ConstantTypeContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, TypeDefinition, IEnumerable<Container>>
    {
      /// <summary>
      /// The sequence every Invoke returns. It is set by the constructor and read on each call.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal ConstantTypeContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      /// <summary>
      /// The same reference is returned on every call, so two calls give the same sequence object.
      /// </summary>
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, TypeDefinition td)
      {
        return initial;
      }
    }

    /// <summary>
    /// For an identifier bound to an expression, passes the expression's folded Result through
    /// unchanged. The identifier itself adds nothing.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionResultSelector3 : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Vallavan.Folder.Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal ExpressionResultSelector3()
      {
      }
      /// <summary>
      /// Only eacc is read. ctx, id and the position array p have no effect on the output.
      /// </summary>
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Identifier id, Vallavan.Folder.Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
      {
        return eacc.Result;
      }

      /// <summary>
      /// Shared, field-free instance.
      /// </summary>
      internal static readonly ExpressionResultSelector3 Instance = new ExpressionResultSelector3();
    }

    /// <summary>
    /// Joins the containers from one annotation with those from the annotation list folded after
    /// it.
    /// </summary>
    [Serializable]
    internal sealed class AnnotationContainerAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Annotation, IEnumerable<Container>>, Vallavan.Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal AnnotationContainerAppender()
      {
      }
      /// <summary>
      /// Worked example: if aacc.Result yields [A] and asacc.Result yields [B, C], the result
      /// yields [A, B, C]. SeqModule.Append is lazy, so neither input is enumerated until the
      /// returned sequence is.
      /// </summary>
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Annotation, IEnumerable<Container>> aacc, Vallavan.Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>> asacc)
      {
        return SeqModule.Append<Container>(aacc.Result, asacc.Result);
      }

      /// <summary>
      /// Shared instance, since the appender holds no state.
      /// </summary>
      internal static readonly AnnotationContainerAppender Instance = new AnnotationContainerAppender();
    }

    /// <summary>
    /// Single-argument form: any NodePath maps to the sequence captured at construction.
    /// </summary>
    [Serializable]
    internal sealed class ConstantNodePathContainers : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal ConstantNodePathContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx)
      {
        // The path is ignored. Callers that need containers depending on the path must not use
        // this class.
        return initial;
      }
    }

    /// <summary>
    /// Joins the container sequences of two permission children in order. The containers from p1acc
    /// come before those from p2acc.
    /// </summary>
    [Serializable]
    internal sealed class PermissionContainerAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Permission, IEnumerable<Container>>, Vallavan.Folder.Folded<Permission, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal PermissionContainerAppender()
      {
      }
      /// <summary>
      /// The position array p is ignored. Only the two child results feed the output.
      /// </summary>
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Permission, IEnumerable<Container>> p1acc, Vallavan.Folder.Folded<Permission, IEnumerable<Container>> p2acc, ImmutableArray<Position> p)
      {
        // If either child produced an empty sequence, the result yields exactly the other child's
        // containers.
        return SeqModule.Append<Container>(p1acc.Result, p2acc.Result);
      }

      /// <summary>
      /// Shared, field-free instance.
      /// </summary>
      internal static readonly PermissionContainerAppender Instance = new PermissionContainerAppender();
    }

    /// <summary>
    /// For a property that carries PermissionInfo, returns the captured sequence without inspecting
    /// the permission info or the property.
    /// </summary>
    [Serializable]
    internal sealed class PermissionInfoContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, PermissionInfo, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PermissionInfoContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, PermissionInfo pi, ImmutableArray<Position> p)
      {
        // The same captured reference comes back for every property and permission info passed in.
        return initial;
      }
    }

    /// <summary>
    /// Behaves the same as ConstantNodePathContainers: every NodePath maps to the captured
    /// sequence.
    /// </summary>
    [Serializable]
    internal sealed class ConstantNodeContainers2 : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal ConstantNodeContainers2(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx)
      {
        return initial;
      }
    }

    /// <summary>
    /// Joins the container sequences produced for two property children, the first child's
    /// containers first.
    /// </summary>
    [Serializable]
    internal sealed class PropertyContainerAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Property, IEnumerable<Container>>, Vallavan.Folder.Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal PropertyContainerAppender()
      {
      }
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Property, IEnumerable<Container>> p1acc, Vallavan.Folder.Folded<Property, IEnumerable<Container>> p2acc, ImmutableArray<Position> p)
      {
        // Worked example: p1acc.Result empty and p2acc.Result yielding [X] gives a sequence
        // yielding just [X]. The order of arguments fixes the order of output.
        return SeqModule.Append<Container>(p1acc.Result, p2acc.Result);
      }

      /// <summary>
      /// Shared, field-free instance.
      /// </summary>
      internal static readonly PropertyContainerAppender Instance = new PropertyContainerAppender();
    }

    /// <summary>
    /// For a property whose value is only a key identifier: the key k and the node are ignored, and
    /// the captured sequence is returned.
    /// </summary>
    [Serializable]
    internal sealed class PropertyKeyContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyKeyContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key with a single string value: the string v is not examined, so any value, null or
    /// empty included, gives the same result.
    /// </summary>
    [Serializable]
    internal sealed class PropertyStringContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyStringContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, string v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// Same signature and body as PropertyStringContainers. The string v and the key k do not
    /// change the output.
    /// </summary>
    [Serializable]
    internal sealed class PropertyStringValueContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyStringValueContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, string v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key bound to a list of strings. An empty list and a long list give the same captured
    /// sequence.
    /// </summary>
    [Serializable]
    internal sealed class PropertyStringListContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, FSharpList<string>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyStringListContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, FSharpList<string> v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// Curried in two stages. Five arguments produce a function that still waits for the position
    /// array before it returns containers.
    /// </summary>
    [Serializable]
    internal sealed class LabelAttributesClosure : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, string, FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal LabelAttributesClosure(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      /// <summary>
      /// Each call builds a new LabelAttributesInvocation that holds this closure, its initial
      /// sequence and all five arguments.
      /// </summary>
      [DebuggerNonUserCode]
      public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, string v, FSharpOption<LabelAttributes> attributes)
      {
        // Passing this as the owner lets the invocation reach the closure's initial field later.
        return new LabelAttributesInvocation(this.initial, this, ctx, node, k, v, attributes);
      }
    }

    /// <summary>
    /// Second stage of LabelAttributesClosure. It holds the values from the first stage and
    /// finishes when it gets the position array.
    /// </summary>
    [Serializable]
    internal sealed class LabelAttributesInvocation : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public LabelAttributesClosure owner2;

      public Vallavan.Semantics.NodePath ctx;

      public Property node;

      public Identifier key;

      public string v;

      public FSharpOption<LabelAttributes> attributes;

      [DebuggerNonUserCode]
      internal LabelAttributesInvocation(IEnumerable<Container> initial, LabelAttributesClosure owner, Vallavan.Semantics.NodePath ctx, Property node, Identifier key, string v, FSharpOption<LabelAttributes> attributes)
      {
        this.initial = initial;
        this.owner2 = owner;
        this.ctx = ctx;
        this.node = node;
        this.key = key;
        this.v = v;
        this.attributes = attributes;
      }

      /// <summary>
      /// The position array p is not read.
      /// </summary>
      public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
      {
        // Reads initial through owner2 instead of this object's own field. Both hold the same
        // reference, because LabelAttributesClosure passes its own initial when it builds this
        // object.
        return this.owner2.initial;
      }
    }

    /// <summary>
    /// For a key bound to a list of optional identifiers: returns the folded Result of that list,
    /// so the containers come from the list's elements and not from the property itself.
    /// </summary>
    [Serializable]
    internal sealed class PropertyValuesSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, Vallavan.Folder.Folded<FSharpList<FSharpOption<Identifier>>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal PropertyValuesSelector()
      {
      }
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, Vallavan.Folder.Folded<FSharpList<FSharpOption<Identifier>>, IEnumerable<Container>> valuesacc, ImmutableArray<Position> p)
      {
        // valuesacc.Result is passed on as is. The property node, key k and positions p are
        // ignored.
        return valuesacc.Result;
      }

      /// <summary>
      /// Shared, field-free instance.
      /// </summary>
      internal static readonly PropertyValuesSelector Instance = new PropertyValuesSelector();
    }

    /// <summary>
    /// For a key bound to a list of IdentifierEqualsString entries. The list iess is not walked,
    /// and the captured sequence is returned.
    /// </summary>
    [Serializable]
    internal sealed class PropertyIdentifierEqualsContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyIdentifierEqualsContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, FSharpList<IdentifierEqualsString> iess, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key bound to a list of QualifiedNameEqualsQualifiedName pairs. The pairs are ignored,
    /// and the captured sequence is returned.
    /// </summary>
    [Serializable]
    internal sealed class PropertyQualifiedNameContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyQualifiedNameContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, FSharpList<QualifiedNameEqualsQualifiedName> v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key with an integer value. Zero, negative and positive values all give the same
    /// captured sequence.
    /// </summary>
    [Serializable]
    internal sealed class PropertyIntContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, int, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyIntContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, int v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key with a boolean value. true and false lead to the same result.
    /// </summary>
    [Serializable]
    internal sealed class PropertyBoolContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, bool, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyBoolContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, bool v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key bound to one ObjectReference. The reference is not followed, and the captured
    /// sequence is returned.
    /// </summary>
    [Serializable]
    internal sealed class PropertyObjectReferenceContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, ObjectReference, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyObjectReferenceContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, ObjectReference v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key bound to a list of ObjectReference values. An empty list gives the same result as
    /// a full one.
    /// </summary>
    [Serializable]
    internal sealed class PropertyObjectReferenceListContainers : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<Container> initial;

      [DebuggerNonUserCode]
      internal PropertyObjectReferenceListContainers(IEnumerable<Container> initial)
      {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, FSharpList<ObjectReference> v, ImmutableArray<Position> p)
      {
        return initial;
      }
    }

    /// <summary>
    /// For a key bound to a permission: returns the permission's folded Result, so its containers
    /// come through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class PropertyPermissionSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, Vallavan.Folder.Folded<Permission, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      [DebuggerNonUserCode]
      internal PropertyPermissionSelector()
      {
      }
      public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Property node, Identifier k, Vallavan.Folder.Folded<Permission, IEnumerable<Container>> permacc, ImmutableArray<Position> p)
      {
        // Only permacc is read. ctx, node, k and p have no effect.
        return permacc.Result;
      }

      /// <summary>
      /// Shared, field-free instance.
      /// </summary>
      internal static readonly PropertyPermissionSelector Instance = new PropertyPermissionSelector();
    }

    [Serializable]
    internal sealed partial class ContainerBinder : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Property, Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Position, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
      /// <summary>
      /// Parameterless constructor. The class captures no values.
      /// </summary>
      [DebuggerNonUserCode]
      internal ContainerBinder()
      {
      }
    }
  }
}
