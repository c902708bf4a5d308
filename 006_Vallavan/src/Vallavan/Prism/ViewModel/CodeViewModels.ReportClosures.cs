/*
 * Closure objects that a fold over report syntax uses to build sequences of Container values, each
 * written as a subclass of an F# function type so F# code can call it directly. Three kinds work
 * together. "Initial" closures return a fixed sequence whatever arguments they get. "Append"
 * closures concatenate the Result of two Folded accumulators in argument order. "Step" closures
 * take their leading arguments and return a second closure that waits for an
 * ImmutableArray<Position> before producing the combined sequence. Every Invoke shown takes a
 * NodePath context but never reads it, so the output depends only on the accumulators or stored
 * sequences passed in.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Vallavan.Prism.ViewModel { 

public static partial class CodeViewModels

{

  [Serializable]
  internal sealed partial class ReportDataItemElementStep : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, ObjectReference, Folded<ReportDataItemElement, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
  {
    /// <summary>
    /// Shared instance, so callers do not need to allocate a new step object for each node they
    /// fold.
    /// </summary>
    internal static readonly ReportDataItemElementStep Instance = new ReportDataItemElementStep();
  }


  /// <summary>
  /// Second stage of the report data item element step: it holds the arguments of the first call
  /// and yields containers once the positions array is supplied.
  /// </summary>
  [Serializable]
  internal sealed class ReportDataItemElementResult : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
  {
    /// <summary>
    /// The fields keep the values from the first stage, stored in the same order as the constructor
    /// parameters; they are public and can be reassigned after construction.
    /// </summary>
    public ReportDataItemElementStep step;
    public Vallavan.Semantics.NodePath ctx;
    public Identifier id;
    public ObjectReference tref;
    public Folded<ReportDataItemElement, IEnumerable<Container>> eltacc;
    public Folded<Property, IEnumerable<Container>> pacc;

    /// <summary>
    /// Only copies its arguments into fields; nothing is computed until Invoke runs.
    /// </summary>
    internal ReportDataItemElementResult( ReportDataItemElementStep step, Vallavan.Semantics.NodePath ctx, Identifier id, ObjectReference tref, Folded<ReportDataItemElement, IEnumerable<Container>> eltacc, Folded<Property, IEnumerable<Container>> pacc )
    {
      this.step = step;
      this.ctx = ctx;
      this.id = id;
      this.tref = tref;
      this.eltacc = eltacc;
      this.pacc = pacc;
    }

    /// <summary>
    /// The result is built only from eltacc and pacc, and the positions array p does not affect it.
    /// </summary>
    public override IEnumerable<Container> Invoke( ImmutableArray<Position> p )
    {
      // The element items come first and the property items after them. For example, element items
      // [a, b] and property items [c] enumerate as a, b, c. Both Result values are read when
      // Invoke runs, but SeqModule.Append defers enumerating them until the returned sequence is
      // enumerated.
      return SeqModule.Append( eltacc.Result, pacc.Result );
    }
  }


  /// <summary>
  /// Constant function from a NodePath: it captures one sequence at construction and gives it back
  /// on every call.
  /// </summary>
  [Serializable]
  internal sealed class InitialResult1 : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
  {
    /// <summary>
    /// Returned as the same object on every call, so every caller shares it, and a null stored here
    /// is returned as null.
    /// </summary>
    public IEnumerable<Container> initial;

    internal InitialResult1( IEnumerable<Container> initial )
    {
      this.initial = initial;
    }

    /// <summary>
    /// The ctx argument is ignored, so two different paths get an identical result.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx )
    {
      return initial;
    }
  }


  /// <summary>
  /// Merges two ReportColumns accumulators into one sequence, the first operand's items followed by
  /// the second's.
  /// </summary>
  [Serializable]
  internal sealed class AppendReportColumns : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ReportColumns, IEnumerable<Container>>, Folded<ReportColumns, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendReportColumns()
    {
    }

    /// <summary>
    /// OptimizedClosures lets F# pass all three arguments in one call instead of applying them one
    /// at a time; ctx has no effect on the result.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<ReportColumns, IEnumerable<Container>> dsi1acc, Folded<ReportColumns, IEnumerable<Container>> dsi2acc )
    {
      return SeqModule.Append( dsi1acc.Result, dsi2acc.Result );
    }

    /// <summary>
    /// Stateless, so one instance can be shared.
    /// </summary>
    internal static readonly AppendReportColumns Instance = new AppendReportColumns();
  }


  /// <summary>
  /// First stage of a curried function for a property that carries an expression: it takes five
  /// arguments and returns a closure that still waits for the positions array.
  /// </summary>
  [Serializable]
  internal sealed class PropertyWithExpressionStep : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folded<Expression, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, Position, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
  {
    internal PropertyWithExpressionStep()
    {
    }

    /// <summary>
    /// No containers are computed here; the five values are handed to a new
    /// PropertyWithExpressionResult, which combines them later.
    /// </summary>
    public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke( Vallavan.Semantics.NodePath ctx, Identifier id, Folded<Expression, IEnumerable<Container>> eacc, Folded<Property, IEnumerable<Container>> pacc, Position epos )
    {
      // Passing this lets the returned closure keep a reference to the step that made it, and a
      // new result object is allocated on every call.
      return new PropertyWithExpressionResult( this, ctx, id, eacc, pacc, epos );
    }

    internal static readonly PropertyWithExpressionStep Instance = new PropertyWithExpressionStep();
  }


  /// <summary>
  /// Second stage made by PropertyWithExpressionStep, holding the arguments of that first call.
  /// </summary>
  [Serializable]
  internal sealed class PropertyWithExpressionResult : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
  {
    public PropertyWithExpressionStep step;
    public Vallavan.Semantics.NodePath ctx;
    public Identifier id;
    public Folded<Expression, IEnumerable<Container>> eacc;
    public Folded<Property, IEnumerable<Container>> pacc;
    public Position epos;

    internal PropertyWithExpressionResult( PropertyWithExpressionStep step, Vallavan.Semantics.NodePath ctx, Identifier id, Folded<Expression, IEnumerable<Container>> eacc, Folded<Property, IEnumerable<Container>> pacc, Position epos )
    {
      this.step = step;
      this.ctx = ctx;
      this.id = id;
      this.eacc = eacc;
      this.pacc = pacc;
      this.epos = epos;
    }

    /// <summary>
    /// The output depends only on eacc and pacc, and the positions array p is not read.
    /// </summary>
    public override IEnumerable<Container> Invoke( ImmutableArray<Position> p )
    {
      // Expression items are placed before property items; with eacc giving [x] and pacc giving []
      // the result enumerates just x.
      return SeqModule.Append( eacc.Result, pacc.Result );
    }
  }


  /// <summary>
  /// Same constant-sequence pattern as InitialResult1, a separate type with the same behaviour.
  /// </summary>
  [Serializable]
  internal sealed class InitialResult2 : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
  {
    public IEnumerable<Container> initial;

    internal InitialResult2( IEnumerable<Container> initial )
    {
      this.initial = initial;
    }

    /// <summary>
    /// Returns the captured sequence for any context.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx )
    {
      return initial;
    }
  }


  /// <summary>
  /// Concatenates two ReportDataItemElement accumulators, keeping the items of di1acc ahead of
  /// those of di2acc.
  /// </summary>
  [Serializable]
  internal sealed class AppendReportDataItemElements : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ReportDataItemElement, IEnumerable<Container>>, Folded<ReportDataItemElement, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendReportDataItemElements()
    {
    }

    /// <summary>
    /// Both inputs are Folded results of the same element type, so this works as the binary combine
    /// for a list of data item elements.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<ReportDataItemElement, IEnumerable<Container>> di1acc, Folded<ReportDataItemElement, IEnumerable<Container>> di2acc )
    {
      return SeqModule.Append( di1acc.Result, di2acc.Result );
    }

    internal static readonly AppendReportDataItemElements Instance = new AppendReportDataItemElements();
  }


  /// <summary>
  /// Unwraps a report element accumulator by handing back its Result unchanged, adding no items of
  /// its own.
  /// </summary>
  [Serializable]
  internal sealed class ReportElementResult : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ReportElement, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal ReportElementResult()
    {
    }

    /// <summary>
    /// No copy is made: the sequence from reacc is returned as is.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<ReportElement, IEnumerable<Container>> reacc )
    {
      return reacc.Result;
    }

    internal static readonly ReportElementResult Instance = new ReportElementResult();
  }


  /// <summary>
  /// Unwraps a ReportLayout accumulator in the same way, returning its Result unchanged.
  /// </summary>
  [Serializable]
  internal sealed class ReportLayoutResult : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ReportLayout, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal ReportLayoutResult()
    {
    }

    /// <summary>
    /// ctx is ignored, so the result equals rlacc.Result.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<ReportLayout, IEnumerable<Container>> rlacc )
    {
      return rlacc.Result;
    }

    internal static readonly ReportLayoutResult Instance = new ReportLayoutResult();
  }


  /// <summary>
  /// Constant-sequence closure of the same shape as InitialResult1.
  /// </summary>
  [Serializable]
  internal sealed class InitialResult3 : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
  {
    public IEnumerable<Container> initial;

    internal InitialResult3( IEnumerable<Container> initial )
    {
      this.initial = initial;
    }

    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx )
    {
      return initial;
    }
  }


  /// <summary>
  /// Binary combine for ReportLayout accumulators, first operand first.
  /// </summary>
  [Serializable]
  internal sealed class AppendReportLayouts : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ReportLayout, IEnumerable<Container>>, Folded<ReportLayout, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendReportLayouts()
    {
    }

    /// <summary>
    /// For example, rl1acc giving [l1] and rl2acc giving [l2, l3] enumerate as l1, l2, l3.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<ReportLayout, IEnumerable<Container>> rl1acc, Folded<ReportLayout, IEnumerable<Container>> rl2acc )
    {
      return SeqModule.Append( rl1acc.Result, rl2acc.Result );
    }

    internal static readonly AppendReportLayouts Instance = new AppendReportLayouts();
  }


  /// <summary>
  /// Reduces a layout property to its property accumulator; the layout identifier does not change
  /// the output.
  /// </summary>
  [Serializable]
  internal sealed class ReportLayoutPropertyResult : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal ReportLayoutPropertyResult()
    {
    }

    /// <summary>
    /// Only pacc.Result is returned; lid and ctx are accepted so the signature fits the fold's
    /// expected function type.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Identifier lid, Folded<Property, IEnumerable<Container>> pacc )
    {
      return pacc.Result;
    }

    internal static readonly ReportLayoutPropertyResult Instance = new ReportLayoutPropertyResult();
  }


  /// <summary>
  /// Passes a report label accumulator through, ignoring both the context and the positions array.
  /// </summary>
  [Serializable]
  internal sealed class ReportLabelResult : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ReportLabel, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
  {
    internal ReportLabelResult()
    {
    }

    /// <summary>
    /// The three arguments arrive together through the optimized closure, and only rlacc is read.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<ReportLabel, IEnumerable<Container>> rlacc, ImmutableArray<Position> p )
    {
      return rlacc.Result;
    }

    internal static readonly ReportLabelResult Instance = new ReportLabelResult();
  }


  /// <summary>
  /// Constant-sequence closure of the same shape as InitialResult1.
  /// </summary>
  [Serializable]
  internal sealed class InitialResult4 : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
  {
    public IEnumerable<Container> initial;

    internal InitialResult4( IEnumerable<Container> initial )
    {
      this.initial = initial;
    }

    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx )
    {
      return initial;
    }
  }


  /// <summary>
  /// Binary combine for ReportLabel accumulators, first operand first.
  /// </summary>
  [Serializable]
  internal sealed class AppendReportLabels : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ReportLabel, IEnumerable<Container>>, Folded<ReportLabel, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendReportLabels()
    {
    }

    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<ReportLabel, IEnumerable<Container>> rl1acc, Folded<ReportLabel, IEnumerable<Container>> rl2acc )
    {
      // Enumeration of each side is deferred to the consumer of the appended sequence.
      return SeqModule.Append( rl1acc.Result, rl2acc.Result );
    }

    internal static readonly AppendReportLabels Instance = new AppendReportLabels();
  }


  /// <summary>
  /// Result for a label given as a concrete string: it returns the stored sequence and ignores the
  /// identifier, text, optional attributes and positions.
  /// </summary>
  [Serializable]
  internal sealed class ReportLabelConcreteInitial : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>, IEnumerable<Container>>
  {
    public IEnumerable<Container> initial;

    internal ReportLabelConcreteInitial( IEnumerable<Container> initial )
    {
      this.initial = initial;
    }

    /// <summary>
    /// Neither str nor attributesOpt is inspected, so a label with no attributes (None) gives the
    /// same result as one with attributes.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Identifier lid, string str, FSharpOption<LabelAttributes> attributesOpt, ImmutableArray<Position> p )
    {
      return initial;
    }
  }


  /// <summary>
  /// Result for a label given as a list of identifier/string pairs; like ReportLabelConcreteInitial
  /// it always returns the stored sequence.
  /// </summary>
  [Serializable]
  internal sealed class ReportLabelIdentifiersInitial : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, IEnumerable<Container>>
  {
    public IEnumerable<Container> initial;

    internal ReportLabelIdentifiersInitial( IEnumerable<Container> initial )
    {
      this.initial = initial;
    }

    /// <summary>
    /// An empty idss list gives the same output as a non-empty one, because the list is never read.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Identifier lid, FSharpList<IdentifierEqualsString> idss, ImmutableArray<Position> p )
    {
      return initial;
    }
  }


  /// <summary>
  /// Joins an identifier's items with the items of a ReportColumns accumulator, identifier items
  /// first.
  /// </summary>
  [Serializable]
  internal sealed class AppendIdentifierReportColumns : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<ReportColumns, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendIdentifierReportColumns()
    {
    }

    /// <summary>
    /// Order is fixed: idacc before rcacc.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<Identifier, IEnumerable<Container>> idacc, Folded<ReportColumns, IEnumerable<Container>> rcacc )
    {
      return SeqModule.Append( idacc.Result, rcacc.Result );
    }

    internal static readonly AppendIdentifierReportColumns Instance = new AppendIdentifierReportColumns();
  }


  /// <summary>
  /// Joins an identifier accumulator with a ReportDataItems accumulator; the Positioning argument
  /// does not affect the result.
  /// </summary>
  [Serializable]
  internal sealed class AppendIdentifierReportDataItems : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Positioning, Folded<Identifier, IEnumerable<Container>>, Folded<ReportDataItems, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendIdentifierReportDataItems()
    {
    }

    /// <summary>
    /// pos and ctx are unused in the computation; only the two Result sequences are concatenated.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Positioning pos, Folded<Identifier, IEnumerable<Container>> idacc, Folded<ReportDataItems, IEnumerable<Container>> rdiacc )
    {
      return SeqModule.Append( idacc.Result, rdiacc.Result );
    }

    internal static readonly AppendIdentifierReportDataItems Instance = new AppendIdentifierReportDataItems();
  }


  /// <summary>
  /// Joins an identifier accumulator with a property accumulator, identifier items first.
  /// </summary>
  [Serializable]
  internal sealed class AppendIdentifierProperties : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendIdentifierProperties()
    {
    }

    /// <summary>
    /// With idacc giving [i] and pacc giving [p1, p2], the result enumerates i, p1, p2.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<Identifier, IEnumerable<Container>> idacc, Folded<Property, IEnumerable<Container>> pacc )
    {
      return SeqModule.Append( idacc.Result, pacc.Result );
    }

    internal static readonly AppendIdentifierProperties Instance = new AppendIdentifierProperties();
  }


  /// <summary>
  /// Constant-sequence closure of the same shape as InitialResult1.
  /// </summary>
  [Serializable]
  internal sealed class InitialResult5 : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
  {
    public IEnumerable<Container> initial;

    internal InitialResult5( IEnumerable<Container> initial )
    {
      this.initial = initial;
    }

    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx )
    {
      return initial;
    }
  }


  /// <summary>
  /// Binary combine for DataSetChange accumulators, keeping dsc1acc's items before dsc2acc's.
  /// </summary>
  [Serializable]
  internal sealed class AppendDataSetChanges : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<DataSetChange, IEnumerable<Container>>, Folded<DataSetChange, IEnumerable<Container>>, IEnumerable<Container>>
  {
    internal AppendDataSetChanges()
    {
    }

    /// <summary>
    /// Both Result values are read at call time, and their contents are enumerated later and
    /// lazily.
    /// </summary>
    public override IEnumerable<Container> Invoke( Vallavan.Semantics.NodePath ctx, Folded<DataSetChange, IEnumerable<Container>> dsc1acc, Folded<DataSetChange, IEnumerable<Container>> dsc2acc )
    {
      return SeqModule.Append( dsc1acc.Result, dsc2acc.Result );
    }

    internal static readonly AppendDataSetChanges Instance = new AppendDataSetChanges();
  }


  [Serializable]
  internal sealed partial class ConcreteDataSetChangeResult : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded<ConcreteDataSetChange, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
  {
    /// <summary>
    /// Parameterless and stores nothing, so instances carry no state of their own.
    /// </summary>
    internal ConcreteDataSetChangeResult()
    {
    }
  }

}

}
