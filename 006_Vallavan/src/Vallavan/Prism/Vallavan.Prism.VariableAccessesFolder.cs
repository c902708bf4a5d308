/*
 * Supplies the callbacks for a fold over syntax nodes whose result is an optional NodePath. Leaf
 * callbacks return the value they were built with, whatever arguments they get. Node callbacks
 * merge their children's folded results by taking the first that holds a value, checking children
 * from left to right. If no child holds a value, the last child's result is returned, so ValueNone
 * stays ValueNone. Combiners with no fields are shared through a static Instance, while each leaf
 * closure keeps its own initial value. VariableDefinitionPath works in two stages: it returns a
 * VariableDefinitionPathAtPositions closure that does the merge once it is given the position
 * array.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using PrintfModule = Microsoft.FSharp.Core.PrintfModule;

namespace Vallavan.Prism
{
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  [global::Microsoft.FSharp.Core.AutoOpen]
  public static partial class NodePathExtensions
  {
    /// <summary>
    /// Leaf callback taking a context path, a string and a position array, and returning the value
    /// captured when it was built. It never looks at its arguments, so two nodes with different
    /// text or positions both yield the same initial value.
    /// </summary>
    [Serializable]
    internal sealed class InitialPathWithText1
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, string, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Every call returns whatever this field holds at that moment. The constructor is the only
      /// place shown that assigns it, and it may be ValueNone.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InitialPathWithText1(FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        // Stores the starting result that each later Invoke hands back unchanged.
        this.initial = initial;
      }
      /// <summary>
      /// Invoke comes in through the three-argument OptimizedClosures form, so a caller that
      /// applies all three arguments at once gets the captured value without building partial
      /// closures. For example, Invoke(ctx, "x", positions) returns initial directly.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, string s, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        return this.initial;
      }
    }

    /// <summary>
    /// Same shape and behaviour as InitialPathWithText1. Each instance carries its own initial
    /// value, independent of the other leaf closures in this class.
    /// </summary>
    [Serializable]
    internal sealed class InitialPathWithText2
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, string, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Read by every Invoke call; the constructor is its only assignment shown.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InitialPathWithText2(FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      /// <summary>
      /// Returns the captured value no matter what the context, text or positions are.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, string s, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        return this.initial;
      }
    }

    /// <summary>
    /// A third text-and-positions leaf with the same behaviour as the two above. Callers can pick
    /// whichever instance holds the initial value they need.
    /// </summary>
    [Serializable]
    internal sealed class InitialPathWithText3
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, string, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Holds the result that Invoke returns for every input.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InitialPathWithText3(FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      /// <summary>
      /// Constant result: the string and positions have no effect on it.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, string s, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        return this.initial;
      }
    }

    /// <summary>
    /// Two-argument leaf callback for nodes that carry only positions and no text. It returns the
    /// captured initial value whatever it is given.
    /// </summary>
    [Serializable]
    internal sealed class InitialPathWithPositions
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Set once by the constructor, then returned as it stands by every Invoke.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InitialPathWithPositions(FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      /// <summary>
      /// Both the context and the position array pass through without affecting the result.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        return this.initial;
      }
    }

    /// <summary>
    /// Single-argument leaf callback that depends only on the context path. It uses the plain
    /// FSharpFunc base, because a one-argument function needs no multi-argument fast path.
    /// </summary>
    [Serializable]
    internal sealed class InitialPath
      : FSharpFunc<global::Vallavan.Semantics.NodePath, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// The value every call returns; ValueNone here makes the leaf contribute nothing to the
      /// merge.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InitialPath(FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      /// <summary>
      /// Returns the captured initial value for any context.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx)
      {
        return this.initial;
      }
    }

    /// <summary>
    /// Merges the folded results of two declaration-and-scope pairs. The first pair's result wins
    /// when it holds a value. It has no fields, so the single Instance serves every call.
    /// </summary>
    [Serializable]
    internal sealed class VariableDeclarationPairPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal VariableDeclarationPairPath()
      {
      }
      /// <summary>
      /// Both arguments are Folded values; only their Result properties feed the merged answer.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, FSharpValueOption<global::Vallavan.Semantics.NodePath>> d1acc, global::Vallavan.Folder.Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, FSharpValueOption<global::Vallavan.Semantics.NodePath>> d2acc)
      {
        // Both results are read before either is tested, so the second Result is always evaluated
        // even when the first already holds a value.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = d1acc.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = d2acc.Result;
        // Worked cases: p1 = ValueSome a, p2 = ValueSome b gives a; p1 = ValueNone, p2 = ValueSome
        // b gives b; both ValueNone gives ValueNone.
        if (p1.IsSome)
        {
          return p1;
        }
        return p2;
      }

      /// <summary>
      /// Shared stateless instance; concurrent use is fine because Invoke reads only its arguments.
      /// </summary>
      internal static readonly VariableDeclarationPairPath Instance = new VariableDeclarationPairPath();
    }

    /// <summary>
    /// Callback for a variable definition, taking the context, the folded annotations, an
    /// identifier, the folded type and a scope. Instead of a result, it returns a function that
    /// still awaits the position array. This two-stage shape means a caller must apply positions
    /// before any path is produced.
    /// </summary>
    [Serializable]
    internal sealed class VariableDefinitionPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<FSharpList<global::Vallavan.Syntax.Annotation>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.TypeDefinition, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Syntax.VariableScope, FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal VariableDefinitionPath()
      {
      }

      /// <summary>
      /// Takes the five leading arguments in one call and defers the merge to the returned closure.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      public override FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<FSharpList<global::Vallavan.Syntax.Annotation>, FSharpValueOption<global::Vallavan.Semantics.NodePath>> annosacc, global::Vallavan.Syntax.Identifier id, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.TypeDefinition, FSharpValueOption<global::Vallavan.Semantics.NodePath>> tacc, global::Vallavan.Syntax.VariableScope scope)
      {
        // Packs this instance and all five arguments into a new closure. Nothing is computed until
        // that closure is invoked with positions.
        return new VariableDefinitionPathAtPositions(this, ctx, annosacc, id, tacc, scope);
      }

      /// <summary>
      /// One shared instance; each call allocates a fresh VariableDefinitionPathAtPositions, so
      /// captured arguments are never shared between calls.
      /// </summary>
      internal static readonly VariableDefinitionPath Instance = new VariableDefinitionPath();
    }

    /// <summary>
    /// Second stage of VariableDefinitionPath, holding the five captured arguments until the
    /// position array arrives. Its result is the first of the annotations' and the type's folded
    /// results that holds a value.
    /// </summary>
    [Serializable]
    internal sealed class VariableDefinitionPathAtPositions
      : FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Back reference to the VariableDefinitionPath that created this closure.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public VariableDefinitionPath owner;

      /// <summary>
      /// Context path captured from the first stage.
      /// </summary>
      public global::Vallavan.Semantics.NodePath ctx;

      /// <summary>
      /// Folded annotations; their result takes precedence in the merge.
      /// </summary>
      public global::Vallavan.Folder.Folded<FSharpList<global::Vallavan.Syntax.Annotation>, FSharpValueOption<global::Vallavan.Semantics.NodePath>> annosacc;

      /// <summary>
      /// Identifier captured from the first stage; the merge reads only annosacc and tacc.
      /// </summary>
      public global::Vallavan.Syntax.Identifier id;

      /// <summary>
      /// Folded type definition, consulted only when the annotations yield ValueNone.
      /// </summary>
      public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.TypeDefinition, FSharpValueOption<global::Vallavan.Semantics.NodePath>> tacc;

      /// <summary>
      /// Scope captured from the first stage.
      /// </summary>
      public global::Vallavan.Syntax.VariableScope scope;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal VariableDefinitionPathAtPositions(VariableDefinitionPath owner, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<FSharpList<global::Vallavan.Syntax.Annotation>, FSharpValueOption<global::Vallavan.Semantics.NodePath>> annosacc, global::Vallavan.Syntax.Identifier id, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.TypeDefinition, FSharpValueOption<global::Vallavan.Semantics.NodePath>> tacc, global::Vallavan.Syntax.VariableScope scope)
      {
        // Each field is copied from the matching constructor argument, so the closure sees the
        // values as they were at the first-stage call.
        this.owner = owner;
        this.ctx = ctx;
        this.annosacc = annosacc;
        this.id = id;
        this.tacc = tacc;
        this.scope = scope;
      }

      /// <summary>
      /// The merged path is drawn from annosacc and tacc alone, so the same closure gives the same
      /// answer for any position array.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Both results are fetched before the test, the same order as in the other pair combiners.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = this.annosacc.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = this.tacc.Result;
        // An annotation hit beats a type hit. For example, annotations ValueSome a and type
        // ValueSome t give a, while annotations ValueNone and type ValueSome t give t.
        if (p1.IsSome)
        {
          return p1;
        }
        return p2;
      }
    }

    /// <summary>
    /// Callback for a variable declaration with an optional access modifier. It passes the inner
    /// declaration's folded result straight through.
    /// </summary>
    [Serializable]
    internal sealed class AccessModifiedVariablePath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, FSharpOption<global::Vallavan.Syntax.VariableAccessModifier>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.VariableDeclaration, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal AccessModifiedVariablePath()
      {
      }
      /// <summary>
      /// The result is vacc.Result as it stands. The modifier, whether present or absent, and the
      /// positions do not change it.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, FSharpOption<global::Vallavan.Syntax.VariableAccessModifier> vam, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.VariableDeclaration, FSharpValueOption<global::Vallavan.Semantics.NodePath>> vacc, ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // When the inner declaration yields ValueNone, the whole access-modified node yields
        // ValueNone as well.
        return vacc.Result;
      }

      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly AccessModifiedVariablePath Instance = new AccessModifiedVariablePath();
    }

    /// <summary>
    /// Merges the folded result of one VariableDeclarations group with the folded result of a list
    /// of such groups. The single group takes precedence over the list.
    /// </summary>
    [Serializable]
    internal sealed class VariableDeclarationsPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.VariableDeclarations, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<FSharpList<global::Vallavan.Syntax.VariableDeclarations>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal VariableDeclarationsPath()
      {
      }
      /// <summary>
      /// vdsacc stands for the lone group and vdssacc for the list; the order of preference follows
      /// that argument order.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.VariableDeclarations, FSharpValueOption<global::Vallavan.Semantics.NodePath>> vdsacc, global::Vallavan.Folder.Folded<FSharpList<global::Vallavan.Syntax.VariableDeclarations>, FSharpValueOption<global::Vallavan.Semantics.NodePath>> vdssacc)
      {
        // Both results are read up front, before the test.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = vdsacc.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = vdssacc.Result;
        // If the single group has a path, the list's result is dropped even when it also holds a
        // value.
        if (p1.IsSome)
        {
          return p1;
        }
        return p2;
      }

      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly VariableDeclarationsPath Instance = new VariableDeclarationsPath();
    }

    /// <summary>
    /// Another single-argument leaf with the same behaviour as InitialPath. Its instances hold
    /// their own initial value.
    /// </summary>
    [Serializable]
    internal sealed class InitialPath2
      : FSharpFunc<global::Vallavan.Semantics.NodePath, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Returned unchanged by every Invoke; set only in the constructor.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InitialPath2(FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
      {
        this.initial = initial;
      }
      /// <summary>
      /// Constant over the context argument.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx)
      {
        return this.initial;
      }
    }

    /// <summary>
    /// Merges two parameter declarations' folded results. The first parameter wins when it holds a
    /// value, and the trailing positions have no effect.
    /// </summary>
    [Serializable]
    internal sealed class ParameterPairPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ParameterDeclaration, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ParameterDeclaration, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ParameterPairPath()
      {
      }
      /// <summary>
      /// d1acc is preferred over d2acc; swapping the arguments would change which path is returned
      /// when both hold one.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ParameterDeclaration, FSharpValueOption<global::Vallavan.Semantics.NodePath>> d1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ParameterDeclaration, FSharpValueOption<global::Vallavan.Semantics.NodePath>> d2acc, ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Both results are evaluated before the comparison.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = d1acc.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = d2acc.Result;
        // Example: d1acc yields ValueNone and d2acc yields ValueSome q, so q is returned.
        if (p1.IsSome)
        {
          return p1;
        }
        return p2;
      }

      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly ParameterPairPath Instance = new ParameterPairPath();
    }
    /// <summary>
    /// Callback for a unary expression that forwards its operand's folded result. The operator and
    /// positions do not enter into the result.
    /// </summary>
    [Serializable]
    internal sealed class UnaryExpressionPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.UnaryOperator, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal UnaryExpressionPath()
      {
      }
      /// <summary>
      /// Returns eacc.Result directly, so a unary node finds a path exactly when its operand does.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.UnaryOperator op, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        return eacc.Result;
      }

      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly UnaryExpressionPath Instance = new UnaryExpressionPath();
    }

    /// <summary>
    /// Callback for a binary expression that prefers the left operand's result over the right's.
    /// The operator plays no part in the choice.
    /// </summary>
    [Serializable]
    internal sealed class BinaryExpressionPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Syntax.BinaryOperator, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal BinaryExpressionPath()
      {
      }
      /// <summary>
      /// Left to right: e1acc is checked first, e2acc is the fallback.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Syntax.BinaryOperator op, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Both operands' results are read before choosing.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = e1acc.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = e2acc.Result;
        // Example: left ValueSome l, right ValueSome r gives l; left ValueNone, right ValueSome r
        // gives r.
        if (p1.IsSome)
        {
          return p1;
        }
        return p2;
      }

      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly BinaryExpressionPath Instance = new BinaryExpressionPath();
    }

    /// <summary>
    /// Callback for a conditional expression that picks the first path among condition, ifTrue and
    /// ifFalse, in that order. It does this with two nested first-with-a-value merges.
    /// </summary>
    [Serializable]
    internal sealed class ConditionalExpressionPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ConditionalExpressionPath()
      {
      }
      /// <summary>
      /// All three branches come in already folded; only their Result values are combined.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> condition, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> ifTrue, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> ifFalse, ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // The first merge combines condition and ifTrue into p3.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = condition.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = ifTrue.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p3;
        // p3 takes the condition's path when present, otherwise ifTrue's result, which may itself
        // be ValueNone.
        if (p1.IsSome)
        {
          p3 = p1;
        }
        else
        {
          p3 = p2;
        }
        // ifFalse is read after the first merge but before the final test, so all three Result
        // values are always evaluated.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p5 = ifFalse.Result;
        // Worked case: condition ValueNone and ifTrue ValueNone make p3 ValueNone, so the ifFalse
        // result z is returned. A condition of ValueSome c returns c even if both branches also
        // hold paths.
        if (p3.IsSome)
        {
          return p3;
        }
        return p5;
      }

      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly ConditionalExpressionPath Instance = new ConditionalExpressionPath();
    }

    /// <summary>
    /// Merges two expression results with a two-expression-plus-positions signature, preferring the
    /// first expression. The positions do not affect the outcome.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionPairPath
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ExpressionPairPath()
      {
      }
      /// <summary>
      /// e1acc is checked before e2acc.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Both results are obtained before the test.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = e1acc.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = e2acc.Result;
        // Example: e1acc ValueNone and e2acc ValueNone give ValueNone.
        if (p1.IsSome)
        {
          return p1;
        }
        return p2;
      }

      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly ExpressionPairPath Instance = new ExpressionPairPath();
    }

    /// <summary>
    /// Same signature and body as ExpressionPairPath: the first expression's result wins when it
    /// holds a value. It is a separate type with its own Instance.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionPairPath2
      : OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>>, ImmutableArray<global::Vallavan.Syntax.Position>, FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ExpressionPairPath2()
      {
      }
      /// <summary>
      /// Same precedence rule: e1acc first, e2acc as fallback, positions ignored.
      /// </summary>
      public override FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, ImmutableArray<global::Vallavan.Syntax.Position> p)
      {
        // Both Result values are read before the comparison.
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p1 = e1acc.Result;
        FSharpValueOption<global::Vallavan.Semantics.NodePath> p2 = e2acc.Result;
        // Example: e1acc ValueSome a and e2acc ValueNone give a.
        if (p1.IsSome)
        {
          return p1;
        }
        return p2;
      }

      /// <summary>
      /// Shared stateless instance of this second pair combiner.
      /// </summary>
      internal static readonly ExpressionPairPath2 Instance = new ExpressionPairPath2();
    }
  }
}
