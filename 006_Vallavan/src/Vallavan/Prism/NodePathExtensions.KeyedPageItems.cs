/*
 * Supplies the per-node steps of a fold that searches for a node path using a stored integer key,
 * with one closure class per kind of page, page extension or view node. Each step takes the node's
 * context path, its identifier and the already folded results of its child parts. It asks
 * PathIfIdentifierAt about the identifier with localKey, then returns the first ValueSome in a
 * fixed order: the node's own identifier first, then each child accumulator. Optional child parts
 * arrive as FSharpOption values and are skipped when absent. The two sections closures take the
 * context and accumulators first, and return a second-stage closure that waits for the keyword
 * identifier and positions.
 */
using System;
using System.Buffers;
using System.Collections.Immutable;
using System.Diagnostics;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
#pragma warning disable
  public static partial class NodePathExtensions
  {
    /// <summary>
    /// Fold step for a node with an identifier and a property accumulator. An identifier result
    /// wins; otherwise pacc's result is passed up unchanged, so ValueNone from both gives
    /// ValueNone. For example, if PathIfIdentifierAt returns ValueNone and pacc.Result is ValueSome
    /// of a property path, that property path is the result.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageFileUploadActionPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Key handed to PathIfIdentifierAt on every call. Only the constructor assigns it, so each
      /// instance works with the one key it was built with.
      /// </summary>
      public int localKey;

      internal KeyedPageFileUploadActionPath(int localKey)
      {
        this.localKey = localKey;
      }

      public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier aid, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
      {
        // The identifier check runs first, and pacc.Result is read on every call, even when the
        // identifier already produced a path.
        FSharpValueOption<Vallavan.Semantics.NodePath> k = PathIfIdentifierAt(localKey, aid, ctx);

        FSharpValueOption<Vallavan.Semantics.NodePath> result = pacc.Result;

        // Tag 1 is ValueSome in an F# ValueOption. The empty branch lets a match fall through to
        // return k, so the accumulator's value is returned only when the identifier gave
        // ValueNone.
        if (k.Tag == 1)
        {

        }
        else
        {
          return result;
        }

        return k;
      }
    }

    [Serializable]
    internal sealed class KeyedPageSystemActionPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
      public int localKey;

      internal KeyedPageSystemActionPath(int localKey)
      {
        this.localKey = localKey;
      }

      /// <summary>
      /// Same rule as KeyedPageFileUploadActionPath: the identifier result wins, and otherwise the property accumulator's
      /// result is returned unchanged.
      /// </summary>
      public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier aid, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
      {
        // The body matches KeyedPageFileUploadActionPath.Invoke line for line, so both node kinds
        // resolve in the same order.
        FSharpValueOption<Vallavan.Semantics.NodePath> k = PathIfIdentifierAt(localKey, aid, ctx);

        FSharpValueOption<Vallavan.Semantics.NodePath> result = pacc.Result;

        if (k.Tag == 1)
        {

        }
        else
        {
          return result;
        }

        return k;
      }
    }

    /// <summary>
    /// Fold step for a node that carries an identifier, a folded page action and a folded property
    /// list. It returns the first ValueSome of the three.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageActionAreaPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>>, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
      public int localKey;

      internal KeyedPageActionAreaPath(int localKey)
      {
        this.localKey = localKey;
      }

      public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier id, Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>> paacc, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
      {
        FSharpValueOption<Vallavan.Semantics.NodePath> pidOpt = PathIfIdentifierAt(localKey, id, ctx);

        FSharpValueOption<Vallavan.Semantics.NodePath> result = paacc.Result;

        FSharpValueOption<Vallavan.Semantics.NodePath> k;

        // Identifier first, then the page action result, then properties. Actions come before
        // properties here, the reverse of the page-level order in KeyedPageSectionsRestPath.
        if (pidOpt.Tag == 1)
        {
          k = pidOpt;
        }
        else
        {
          k = result;
        }

        // Example: identifier ValueNone, paacc.Result ValueSome a, pacc.Result ValueSome b. The
        // first choice sets k to a, which is ValueSome, so a is returned and b is not used.
        FSharpValueOption<Vallavan.Semantics.NodePath> result1 = pacc.Result;

        if (k.Tag == 1)
        {

        }
        else
        {
          return result1;
        }

        return k;
      }
    }

    /// <summary>
    /// Fold step for a view node: identifier first, then properties, then an optional page
    /// extension layout accumulator.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageViewPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>>, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
      public int localKey;

      internal KeyedPageViewPath(int localKey)
      {
        this.localKey = localKey;
      }

      public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier id, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> laccOpt, ImmutableArray<Position> p)
      {
        FSharpValueOption<Vallavan.Semantics.NodePath> pidOpt = PathIfIdentifierAt(localKey, id, ctx);

        FSharpValueOption<Vallavan.Semantics.NodePath> result = pacc.Result;

        FSharpValueOption<Vallavan.Semantics.NodePath> k;

        if (pidOpt.Tag == 1)
        {
          k = pidOpt;
        }
        else
        {
          k = result;
        }

        // FSharpOption's None is represented as null. A missing layout therefore leaves k as the
        // result, whether k is ValueSome or ValueNone.
        if (laccOpt is null) { }
        else
        {
          FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> faccOpt = laccOpt;

          Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>> facc = faccOpt.Value;

          FSharpValueOption<Vallavan.Semantics.NodePath> result1 = facc.Result;

          // With a layout present, its result is used only when neither the identifier nor pacc
          // produced a path. Both return statements below give k when k is ValueSome.
          if (k.Tag == 1)
          {

          }
          else
          {
            return result1;
          }

          return k;
        }

        return k;
      }
    }

    /// <summary>
    /// Fold step for an analysis view node. It uses the same identifier-then-properties rule as
    /// KeyedPageFileUploadActionPath and also takes a position array.
    /// </summary>
    [Serializable]
    internal sealed class KeyedAnalysisViewPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
      public int localKey;

      internal KeyedAnalysisViewPath(int localKey)
      {
        this.localKey = localKey;
      }

      public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier vid, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, ImmutableArray<Position> p)
      {
        FSharpValueOption<Vallavan.Semantics.NodePath> k = PathIfIdentifierAt(localKey, vid, ctx);

        FSharpValueOption<Vallavan.Semantics.NodePath> result = pacc.Result;

        if (k.Tag == 1)
        {

        }
        else
        {
          return result;
        }

        return k;
      }
    }

    /// <summary>
    /// First stage of a two-stage page fold step. It receives the context plus the property,
    /// optional layout, optional actions and code-section accumulators. It returns a
    /// KeyedPageSectionsRestPath holding them, typed as a curried function that still needs the
    /// keyword identifier and positions.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageSectionsPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpOption<Folded<PageLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>>, FSharpOption<Folded<PageActions, FSharpValueOption<Vallavan.Semantics.NodePath>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>>>
    {
      public int localKey;

      internal KeyedPageSectionsPath(int localKey)
      {
        this.localKey = localKey;
      }

      public override FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>> Invoke(Vallavan.Semantics.NodePath ctx, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, FSharpOption<Folded<PageLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> placc, FSharpOption<Folded<PageActions, FSharpValueOption<Vallavan.Semantics.NodePath>>> paacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>> cacc)
      {
        // Passing this as outer lets the second stage read localKey through it. Each call builds a
        // new closure, so every context keeps its own set of accumulators.
        return new KeyedPageSectionsRestPath(localKey, this, ctx, pacc, placc, paacc, cacc);
      }
    }

    /// <summary>
    /// Second stage of KeyedPageSectionsPath. It holds the page accumulators and settles a page match when it gets
    /// the keyword identifier.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageSectionsRestPath : OptimizedClosures.FSharpFunc<Identifier, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
      public int localKey;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KeyedPageSectionsPath outer;

      /// <summary>
      /// Context path of the page. It is passed to PathIfIdentifierAt together with the keyword
      /// identifier when the second stage runs.
      /// </summary>
      public Vallavan.Semantics.NodePath ctx;

      public Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc;

      public FSharpOption<Folded<PageLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> placc;

      public FSharpOption<Folded<PageActions, FSharpValueOption<Vallavan.Semantics.NodePath>>> paacc;

      /// <summary>
      /// Accumulator folded over tuples of variable declaration lists, a procedure, an event and
      /// positions. Its result is the last fallback in Invoke.
      /// </summary>
      public Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>> cacc;

      internal KeyedPageSectionsRestPath(int localKey, KeyedPageSectionsPath outer, Vallavan.Semantics.NodePath ctx, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, FSharpOption<Folded<PageLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> placc, FSharpOption<Folded<PageActions, FSharpValueOption<Vallavan.Semantics.NodePath>>> paacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>> cacc)
      {
        this.localKey = localKey;
        this.outer = outer;
        this.ctx = ctx;
        this.pacc = pacc;
        this.placc = placc;
        this.paacc = paacc;
        this.cacc = cacc;
      }

      public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Identifier keywordId, ImmutableArray<Position> p)
      {
        // Reads the key from outer rather than this.localKey. Both hold the same value, because
        // KeyedPageSectionsPath passes its own localKey and itself to this constructor.
        FSharpValueOption<Vallavan.Semantics.NodePath> fsharpValueOption = PathIfIdentifierAt(outer.localKey, keywordId, ctx);

        // The property result is the first fallback after the keyword identifier, ahead of the
        // layout and actions.
        FSharpValueOption<Vallavan.Semantics.NodePath> result = pacc.Result;

        FSharpValueOption<Vallavan.Semantics.NodePath> pidOpt;

        if (fsharpValueOption.Tag == 1)
        {
          pidOpt = fsharpValueOption;
        }
        else
        {
          pidOpt = result;
        }

        FSharpValueOption<Vallavan.Semantics.NodePath> k;

        // A null placc means there is no layout (F# None), so the layout step is skipped and
        // pidOpt carries through.
        if (placc is null)
        {
          k = pidOpt;
        }
        else
        {
          FSharpOption<Folded<PageLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> faccOpt = placc;

          Folded<PageLayout, FSharpValueOption<Vallavan.Semantics.NodePath>> facc = faccOpt.Value;

          FSharpValueOption<Vallavan.Semantics.NodePath> result1 = facc.Result;

          // pidOpt already holds the keyword or property path, so the layout result only fills in
          // for a ValueNone.
          if (pidOpt.Tag == 1)
          {
            k = pidOpt;
          }
          else
          {
            k = result1;
          }
        }

        FSharpValueOption<Vallavan.Semantics.NodePath> result2;

        // The actions step works the same way: k passes through unchanged when no actions
        // accumulator exists.
        if (paacc is null)
        {
          result2 = k;
        }
        else
        {
          FSharpOption<Folded<PageActions, FSharpValueOption<Vallavan.Semantics.NodePath>>> faccOpt1 = paacc;

          Folded<PageActions, FSharpValueOption<Vallavan.Semantics.NodePath>> facc1 = faccOpt1.Value;

          FSharpValueOption<Vallavan.Semantics.NodePath> result3 = facc1.Result;

          if (k.Tag == 1)
          {
            result2 = k;
          }
          else
          {
            result2 = result3;
          }
        }

        // cacc.Result is read on every call but returned only when every earlier step gave
        // ValueNone. Example: keyword ValueNone, pacc ValueNone, placc null, paacc ValueSome a.
        // Then pidOpt and k are ValueNone, result2 becomes a, and a is returned instead of the
        // code-section result.
        FSharpValueOption<Vallavan.Semantics.NodePath> result4 = cacc.Result;

        if (result2.Tag == 1)
        {

        }
        else
        {
          return result4;
        }

        return result2;
      }
    }

    /// <summary>
    /// Page-extension counterpart of KeyedPageSectionsPath. It captures the extension layout and actions accumulators
    /// in place of page ones.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageExtensionSectionsPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>>, FSharpOption<Folded<PageExtensionActions, FSharpValueOption<Vallavan.Semantics.NodePath>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>>>
    {
      public int localKey;

      internal KeyedPageExtensionSectionsPath(int localKey)
      {
        this.localKey = localKey;
      }

      public override FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>> Invoke(Vallavan.Semantics.NodePath ctx, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> pelacc, FSharpOption<Folded<PageExtensionActions, FSharpValueOption<Vallavan.Semantics.NodePath>>> peaacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>> cacc)
      {
        // The captured accumulators are shared with KeyedPageExtensionSectionsRestPath, not copied per call.
        return new KeyedPageExtensionSectionsRestPath(localKey, this, ctx, pacc, pelacc, peaacc, cacc);
      }
    }

    [Serializable]
    internal sealed partial class KeyedPageExtensionSectionsRestPath : OptimizedClosures.FSharpFunc<Identifier, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
      /// <summary>
      /// Copy of the creating closure's localKey, stored alongside the reference to that closure.
      /// </summary>
      public int localKey;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KeyedPageExtensionSectionsPath owner;

      /// <summary>
      /// Context path captured from the first stage.
      /// </summary>
      public Vallavan.Semantics.NodePath ctx;

      public Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc;

      /// <summary>
      /// Optional page extension layout accumulator; null stands for F# None, as in the page
      /// variant.
      /// </summary>
      public FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> pelacc;

      public FSharpOption<Folded<PageExtensionActions, FSharpValueOption<Vallavan.Semantics.NodePath>>> peaacc;

      public Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>> cacc;

      /// <summary>
      /// Stores the key, the creating closure, the context and the four accumulators exactly as
      /// KeyedPageExtensionSectionsPath.Invoke passes them.
      /// </summary>
      internal KeyedPageExtensionSectionsRestPath(int localKey, KeyedPageExtensionSectionsPath outer, Vallavan.Semantics.NodePath ctx, Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<Vallavan.Semantics.NodePath>>> pelacc, FSharpOption<Folded<PageExtensionActions, FSharpValueOption<Vallavan.Semantics.NodePath>>> peaacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>> cacc)
      {
        this.localKey = localKey;
        // The field is named owner but holds the creating KeyedPageExtensionSectionsPath, like outer in KeyedPageSectionsRestPath.
        owner = outer;
        this.ctx = ctx;
        this.pacc = pacc;
        this.pelacc = pelacc;
        this.peaacc = peaacc;
        this.cacc = cacc;
      }
    }
  }
#pragma warning restore
}
