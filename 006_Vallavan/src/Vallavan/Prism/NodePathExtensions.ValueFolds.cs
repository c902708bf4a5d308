/*
 * Holds the function objects that map one property visit to an optional NodePath. Each visit
 * passes a NodePath context, a Property, an Identifier, a value whose type depends on the kind of
 * property, and an ImmutableArray of Position. Some handlers capture an initial
 * FSharpValueOption<NodePath> when built and return it whatever the visit holds. Others take a
 * Folded accumulator and return its Result. LabelPropertyPath, ExpressionFolder and
 * SecondExpressionFolder take five arguments and return a second closure that waits for the
 * position array. Handlers with no fields are reached through static Instance singletons; the
 * others are built per initial value.
 */
namespace Vallavan.Prism
{
  public static partial class NodePathExtensions
  {
    internal sealed partial class LabelPropertyPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, string, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes>, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>
    {
      /// <summary>
      /// The value every LabelResult made by this instance hands back. It is public and writable,
      /// and LabelResult reads it at call time through its parent link rather than at construction.
      /// Any change made here between the two stages is therefore seen by results that were already
      /// handed out.
      /// </summary>
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;

      /// <summary>
      /// Stores the captured result and nothing else. This object keeps no state from any visit, so
      /// one instance can serve any number of visits.
      /// </summary>
      internal LabelPropertyPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }

      /// <summary>
      /// This takes the five visit arguments at once and defers the position list to the returned
      /// closure. The starting result comes from LabelPropertyPath's initial field.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, string v, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes> attributes)
      {
        // Each call allocates a fresh LabelResult holding all five visit arguments, the current
        // initial value and a reference back to this object. Nothing is computed yet: the answer
        // is produced only when the returned function is applied to a position array. Through the
        // FSharp.Core base class, supplying the arguments one at a time also ends here once all
        // five have arrived.
        return new global::Vallavan.Prism.NodePathExtensions.LabelResult(initial, this, ctx, node, k, v, attributes);
      }
    }
    /// <summary>
    /// Second stage of LabelPropertyPath: a one-argument function from the position array to the
    /// result. It keeps the visit arguments, a copy of initial and the owner. Its answer comes from
    /// the owner's field alone, so two LabelResults from the same owner return the same value for
    /// any visit and any positions.
    /// </summary>
    [global::System.Serializable]
    internal sealed class LabelResult : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Copy of the owner's initial value, taken when this stage was built. Invoke reads the
      /// owner's field instead, so this copy is never the one returned. It and parent are hidden
      /// from debugger variable views.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.NodePathExtensions.LabelPropertyPath parent;
      /// <summary>
      /// The visit arguments as given to LabelPropertyPath.Invoke. They are public fields set once
      /// by the constructor, and Invoke does not read them when it builds its result.
      /// </summary>
      public global::Vallavan.Semantics.NodePath ctx;
      public global::Vallavan.Syntax.Property node;
      public global::Vallavan.Syntax.Identifier k;
      public string v;
      public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes> attributes;
      /// <summary>
      /// Only assigns fields. It performs no null or range checks, so null arguments are stored as
      /// given and surface only if some other code reads them.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal LabelResult(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial, global::Vallavan.Prism.NodePathExtensions.LabelPropertyPath parent, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, string v, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes> attributes)
      {
        this.initial = initial;
        this.parent = parent;
        this.ctx = ctx;
        this.node = node;
        this.k = k;
        this.v = v;
        this.attributes = attributes;
      }
      /// <summary>
      /// The position array does not take part in the result. For example, if the owner was built
      /// with ValueSome(x), then applying this to an empty array or to any other array returns
      /// ValueSome(x). If the owner holds ValueNone, every application returns ValueNone.
      /// </summary>
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        global::Vallavan.Prism.NodePathExtensions.LabelPropertyPath owner = this.parent;
        // The result is read from the owning LabelPropertyPath when this runs, not from the copy stored in this
        // object's own initial field. The two only match while LabelPropertyPath's initial is not reassigned
        // after construction.
        return owner.initial;
      }
    }
    /// <summary>
    /// Stateless handler for properties whose value was already folded into a Folded over a list of
    /// optional Identifiers. The answer is whatever Result that fold produced, with no further work
    /// done here.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ValuesFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ValuesFolder()
      {
      }
      /// <summary>
      /// Accepts all five arguments in one call. The FSharp.Core base class also lets them arrive
      /// one at a time and calls this method once the fifth is supplied. Only valuesacc affects the
      /// answer; ctx, node, k and p do not.
      /// </summary>
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> valuesacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Result is returned as it stands. A ValueNone from the fold passes through as ValueNone,
        // and a ValueSome keeps the same NodePath, so this handler never turns a miss into a hit
        // or the reverse.
        return valuesacc.Result;
      }

      /// <summary>
      /// The type has no fields, so one shared instance serves every caller. The constructor is
      /// internal, and callers are expected to use this field rather than building new objects.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.ValuesFolder Instance = new global::Vallavan.Prism.NodePathExtensions.ValuesFolder();
    }
    /// <summary>
    /// Handler for properties holding a list of IdentifierEqualsString entries. The list is not
    /// examined: the answer is the value captured at construction. An empty list, a one-entry list
    /// and a long list all give the same result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdentifierEqualsStringsFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.IdentifierEqualsString>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IdentifierEqualsStringsFolder(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.IdentifierEqualsString> iess, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // The result comes solely from the captured field. For example, a handler built with
        // ValueNone returns ValueNone for any identifier list, any context and any positions.
        return this.initial;
      }
    }
    /// <summary>
    /// Same pattern as IdentifierEqualsStringsFolder, applied to a list of
    /// QualifiedNameEqualsQualifiedName pairs. Each pair list, including an empty one, maps to the
    /// captured initial value.
    /// </summary>
    [global::System.Serializable]
    internal sealed class QualifiedNamePairsFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.QualifiedNameEqualsQualifiedName>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal QualifiedNamePairsFolder(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.QualifiedNameEqualsQualifiedName> v, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // The pair list v does not influence the answer, so a caller that needs a different result
        // per pair has to build a different handler with a different initial value.
        return this.initial;
      }
    }
    /// <summary>
    /// Handler for integer-valued properties that returns the value captured at construction.
    /// Because the integer is not read, no range, sign or overflow case exists here.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IntegerFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, int, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntegerFolder(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, int v, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Worked case: built with ValueSome(path), a call with v set to 42, 0 or -1 returns
        // ValueSome(path) each time.
        return this.initial;
      }
    }
    /// <summary>
    /// Handler for boolean-valued properties that returns its captured value. A call with true and
    /// a call with false give the same answer.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BooleanFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, bool, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BooleanFolder(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, bool v, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // The flag v is not consulted, so the two branches a boolean might suggest collapse to one
        // result.
        return this.initial;
      }
    }
    /// <summary>
    /// Handler for a property holding a single ObjectReference. The reference is not inspected, so
    /// a null reference passed as v causes no failure here and yields the captured value.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ObjectReferenceFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.ObjectReference, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ObjectReferenceFolder(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Syntax.ObjectReference v, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Returns the captured initial value whatever ObjectReference arrived in v.
        return this.initial;
      }
    }
    /// <summary>
    /// Handler for a property holding a list of ObjectReference values. The list is neither walked
    /// nor counted, so it costs the same for any length and an empty list gives the same answer as
    /// a full one.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ObjectReferencesFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ObjectReferencesFolder(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.ObjectReference> v, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Returns the captured initial value whatever list arrived in v.
        return this.initial;
      }
    }
    /// <summary>
    /// Stateless handler for permission properties. The permission was folded into a Folded
    /// accumulator before this runs, and the result is that accumulator's Result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PermissionFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Permission, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PermissionFolder()
      {
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Permission, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> permacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Passes the folded result through unchanged. Which NodePath, if any, comes back is
        // decided entirely by the fold that built permacc.
        return permacc.Result;
      }

      /// <summary>
      /// Shared singleton. The class has no fields, so every visit can reuse it.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.PermissionFolder Instance = new global::Vallavan.Prism.NodePathExtensions.PermissionFolder();
    }
    /// <summary>
    /// Handler for expression-valued properties that takes an extra Position, epos, as its fifth
    /// argument. It returns a function that still waits for the position array, so a full
    /// application is ctx, node, k, eacc, epos and then the array, six arguments in all.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExpressionFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Syntax.Position, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ExpressionFolder()
      {
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::Vallavan.Syntax.Position epos)
      {
        // A new ExpressionResult is built for each call and holds all five arguments plus this
        // folder. The folded result is read only when that closure is applied to the positions.
        return new global::Vallavan.Prism.NodePathExtensions.ExpressionResult(this, ctx, node, k, eacc, epos);
      }

      /// <summary>
      /// Shared singleton. The folder has no fields, so all state for a visit lives in the
      /// ExpressionResult objects it creates.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.ExpressionFolder Instance = new global::Vallavan.Prism.NodePathExtensions.ExpressionFolder();
    }
    /// <summary>
    /// Second stage of ExpressionFolder. It maps the position array to the Result of the expression
    /// accumulator captured in the first stage.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExpressionResult : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.NodePathExtensions.ExpressionFolder parent;
      public global::Vallavan.Semantics.NodePath ctx;
      public global::Vallavan.Syntax.Property node;
      public global::Vallavan.Syntax.Identifier k;
      /// <summary>
      /// The accumulator captured in the first stage. It is the only field Invoke reads when
      /// forming the answer.
      /// </summary>
      public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc;
      /// <summary>
      /// The single position given with the expression in the first stage. It is kept here apart
      /// from the position array that arrives later.
      /// </summary>
      public global::Vallavan.Syntax.Position epos;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ExpressionResult(global::Vallavan.Prism.NodePathExtensions.ExpressionFolder parent, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::Vallavan.Syntax.Position epos)
      {
        this.parent = parent;
        this.ctx = ctx;
        this.node = node;
        this.k = k;
        this.eacc = eacc;
        this.epos = epos;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> folded = this.eacc;
        // The answer is eacc's Result, so, for example, applying this closure to two different
        // position arrays returns the same value both times.
        return folded.Result;
      }
    }
    /// <summary>
    /// Has the same signature and the same behaviour as ExpressionFolder but is a separate type
    /// with its own singleton. Both yield the folded expression Result after the position array is
    /// supplied.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SecondExpressionFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Syntax.Position, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SecondExpressionFolder()
      {
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::Vallavan.Syntax.Position epos)
      {
        // Builds a SecondExpressionResult with the five arguments and this folder. The result is
        // read only when that closure receives the positions.
        return new global::Vallavan.Prism.NodePathExtensions.SecondExpressionResult(this, ctx, node, k, eacc, epos);
      }

      /// <summary>
      /// Shared singleton for this second expression handler. It is a distinct object from
      /// ExpressionFolder.Instance even though the two compute the same thing.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.SecondExpressionFolder Instance = new global::Vallavan.Prism.NodePathExtensions.SecondExpressionFolder();
    }
    /// <summary>
    /// Second stage of SecondExpressionFolder, mirroring ExpressionResult field for field. Applying
    /// it to any position array returns the Result of the stored accumulator.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SecondExpressionResult : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.NodePathExtensions.SecondExpressionFolder parent;
      public global::Vallavan.Semantics.NodePath ctx;
      public global::Vallavan.Syntax.Property node;
      public global::Vallavan.Syntax.Identifier k;
      public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc;
      public global::Vallavan.Syntax.Position epos;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SecondExpressionResult(global::Vallavan.Prism.NodePathExtensions.SecondExpressionFolder parent, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::Vallavan.Syntax.Position epos)
      {
        this.parent = parent;
        this.ctx = ctx;
        this.node = node;
        this.k = k;
        this.eacc = eacc;
        this.epos = epos;
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> folded = this.eacc;
        // As in ExpressionResult, neither p nor epos changes the value returned; only the folded
        // expression does.
        return folded.Result;
      }
    }
    /// <summary>
    /// Stateless handler for table relation properties. The result is the Result of a Folded over a
    /// list of TableRelation values, taken unchanged.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TableRelationsFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.TableRelation>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TableRelationsFolder()
      {
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier k, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.TableRelation>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> trsacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Returns the folded result directly, with no check on whether the relation list was
        // empty.
        return trsacc.Result;
      }

      /// <summary>
      /// Shared singleton. The class has no fields, so one instance serves every visit.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.TableRelationsFolder Instance = new global::Vallavan.Prism.NodePathExtensions.TableRelationsFolder();
    }
    /// <summary>
    /// Stateless handler for view expression properties. Its identifier parameter is named s rather
    /// than k, and the result is the Result of the view expression accumulator.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ViewExpressionFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ViewExpression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ViewExpressionFolder()
      {
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier s, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ViewExpression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> veacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // ValueNone or ValueSome from the accumulator is returned as is, so the fold that built
        // veacc decides the outcome.
        return veacc.Result;
      }

      /// <summary>
      /// Shared singleton. The class has no fields, so every visit can reuse it.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.ViewExpressionFolder Instance = new global::Vallavan.Prism.NodePathExtensions.ViewExpressionFolder();
    }
    /// <summary>
    /// Stateless handler for order-by properties. It returns the Result of a Folded built over the
    /// list of OrderByExpression values.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OrderByFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.OrderByExpression>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal OrderByFolder()
      {
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier s, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.OrderByExpression>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> obesacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // The identifier s, the context and the positions do not affect the returned value.
        return obesacc.Result;
      }

      /// <summary>
      /// Shared singleton. The class has no fields, so every visit can reuse it.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.OrderByFolder Instance = new global::Vallavan.Prism.NodePathExtensions.OrderByFolder();
    }
    /// <summary>
    /// Stateless handler for properties holding a list of Condition values. The answer is the
    /// Result of the Folded accumulator that arrives as leacc.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConditionsFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Property, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Condition>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConditionsFolder()
      {
      }
      public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Property node, global::Vallavan.Syntax.Identifier s, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Condition>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> leacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Returns the accumulator's Result unchanged, so any NodePath found while folding the
        // conditions is passed on to the caller.
        return leacc.Result;
      }

      /// <summary>
      /// Shared singleton, in the same way as the other field-less handlers in this class.
      /// </summary>
      internal static readonly global::Vallavan.Prism.NodePathExtensions.ConditionsFolder Instance = new global::Vallavan.Prism.NodePathExtensions.ConditionsFolder();
    }
  }
}
