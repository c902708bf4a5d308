/*
 * Builds the flat sequence of formatter containers for a page extension and its object binding by
 * joining the container sequences already produced for each of its parts. The factories take their
 * arguments in stages. ExtensionCombinerFactory takes the context and the property, layout,
 * actions and views results, and returns an AnalysisViewsCombiner that waits for the
 * analysis-views result. ContainerCombiner works the same way but also appends the code-member
 * result at the end. ObjectBinding and ChildResultSelector do no joining; they pass an already
 * folded result through. State lives only in fields set at construction, and the stateless
 * factories are shared through their Default instances.
 */
#pragma warning disable 1182

namespace Vallavan.Prism.ViewModel {
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Vallavan;
  using Vallavan.Folder;
  using Vallavan.Syntax;
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using Microsoft.FSharp.Control;
  using Vallavan.Semantics;
  using System.Linq;

  public static partial class CodeFormatter {
    internal sealed partial class ContainerCombiner : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>, IEnumerable<CodeFormatter.Container>> {
      /// <summary>
      /// Captures the context and the part results known so far, so that a later Invoke with the
      /// analysis-views and code-member results can join everything in one step.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ContainerCombiner(CodeFormatter.PageExtensionSectionsFactory factory, NodePath ctx, Folded<Property, IEnumerable<CodeFormatter.Container>> pacc, FSharpOption<Folded<PageExtensionLayout, IEnumerable<CodeFormatter.Container>>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, IEnumerable<CodeFormatter.Container>>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>> pvaccOpt) {
        this.Factory = factory;
        this.ctx = ctx;
        this.pacc = pacc;
        this.pelaccOpt = pelaccOpt;
        this.peaaccOpt = peaaccOpt;
        this.pvaccOpt = pvaccOpt;
      }
      /// <summary>
      /// Absent optional parts add nothing, so with layout and views absent, properties [A],
      /// actions [B, C], analysis views [D] and code members [E], the result is A, B, C, D, E.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(global::Microsoft.FSharp.Core.FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>> peavaccOpt, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>> cacc) {
        // The property result is not optional, so it always starts the sequence even when every
        // other part is absent.
        IEnumerable<CodeFormatter.Container> acc = this.pacc.Result;
        // The pieces are appended in a fixed order: properties, layout, actions, views, analysis
        // views, then code members, as a page's are. Changing the order changes the formatted
        // output.
        if (this.pelaccOpt != null) {
          // A None option is represented as null, so each check skips an absent part. Seq.append
          // is lazy: no container is produced until the joined sequence is enumerated.
          acc = Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, this.pelaccOpt.Value.Result);
        }
        if (this.peaaccOpt != null) {
          acc = Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, this.peaaccOpt.Value.Result);
        }
        if (this.pvaccOpt != null) {
          acc = Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, this.pvaccOpt.Value.Result);
        }
        // Unlike the captured parts, the analysis-views option arrives as an argument in this
        // call.
        if (peavaccOpt != null) {
          acc = Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, peavaccOpt.Value.Result);
        }
        // The code-member result is not optional, so it is appended without a check and always
        // forms the tail.
        return Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, cacc.Result);
      }
    }
    /// <summary>
    /// Takes the context, id, name, object reference and the folded page-extension binding, and
    /// returns an ObjectBinding that still needs a position array before it yields containers.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ObjectBindingFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, int, string, ObjectReference, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>>> {
      /// <summary>
      /// The factory holds no per-call state, so a single shared instance serves every call.
      /// </summary>
      internal static readonly CodeFormatter.ObjectBindingFactory Default = new CodeFormatter.ObjectBindingFactory();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ObjectBindingFactory() {
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public override FSharpFunc<ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>> Invoke(NodePath ctx, int id, string name, ObjectReference oref, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> pebacc) {
        // The cast only widens ObjectBinding to its function base type, so callers can hold it as
        // a plain function from positions to containers.
        return (global::Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>)new CodeFormatter.ObjectBinding(this, ctx, id, name, oref, pebacc);
      }
    }
    /// <summary>
    /// Holds the arguments given to ObjectBindingFactory until the position array is supplied.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ObjectBinding : global::Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>> {
      /// <summary>
      /// Keeps the back reference to the creating factory out of the debugger's variable views.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public CodeFormatter.ObjectBindingFactory Binder;
      /// <summary>
      /// These public fields are assigned once in the constructor and not changed by any code in
      /// this class.
      /// </summary>
      public NodePath ctx;
      public int id;
      public string name;
      public ObjectReference oref;
      /// <summary>
      /// The folded binding whose Result is returned as is; its tuple type lists the property, four
      /// optional page-extension parts and the code-member group.
      /// </summary>
      public Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> pebacc;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ObjectBinding(CodeFormatter.ObjectBindingFactory binder, NodePath ctx, int id, string name, ObjectReference oref, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> pebacc) {
        this.Binder = binder;
        this.ctx = ctx;
        this.id = id;
        this.name = name;
        this.oref = oref;
        this.pebacc = pebacc;
      }
      /// <summary>
      /// The result depends only on pebacc; the position array argument and the stored context, id,
      /// name and reference do not change it.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(ImmutableArray<Position> p) {
        return this.pebacc.Result;
      }
    }
    /// <summary>
    /// Takes the context and the property, layout, actions and views results, and returns a
    /// function that waits for the analysis-views option.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExtensionCombinerFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Folded<Property, IEnumerable<CodeFormatter.Container>>, FSharpOption<Folded<PageExtensionLayout, IEnumerable<CodeFormatter.Container>>>, FSharpOption<Folded<PageExtensionActions, IEnumerable<CodeFormatter.Container>>>, FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>>, IEnumerable<CodeFormatter.Container>>> {
      /// <summary>
      /// Stateless, so one shared instance is enough, as with the other factories here.
      /// </summary>
      internal static readonly CodeFormatter.ExtensionCombinerFactory Default = new CodeFormatter.ExtensionCombinerFactory();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ExtensionCombinerFactory() {
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public override FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>>, IEnumerable<CodeFormatter.Container>> Invoke(NodePath ctx, Folded<Property, IEnumerable<CodeFormatter.Container>> pacc, FSharpOption<Folded<PageExtensionLayout, IEnumerable<CodeFormatter.Container>>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, IEnumerable<CodeFormatter.Container>>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>> pvaccOpt) {
        // The returned AnalysisViewsCombiner keeps these five values until it is called with the
        // last optional part.
        return (global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionAnalysisViews, System.Collections.Generic.IEnumerable<CodeFormatter.Container>>>, System.Collections.Generic.IEnumerable<CodeFormatter.Container>>)new CodeFormatter.AnalysisViewsCombiner(this, ctx, pacc, pelaccOpt, peaaccOpt, pvaccOpt);
      }
    }
    /// <summary>
    /// Joins the page-extension parts in the same order as ContainerCombiner, but ends after the
    /// analysis views and has no code-member tail.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AnalysisViewsCombiner : global::Microsoft.FSharp.Core.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>>, IEnumerable<CodeFormatter.Container>> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public CodeFormatter.ExtensionCombinerFactory Factory;
      /// <summary>
      /// As in ObjectBinding, these fields are set once by the constructor and only read
      /// afterwards.
      /// </summary>
      public NodePath ctx;
      public Folded<Property, IEnumerable<CodeFormatter.Container>> pacc;
      public FSharpOption<Folded<PageExtensionLayout, IEnumerable<CodeFormatter.Container>>> pelaccOpt;
      public FSharpOption<Folded<PageExtensionActions, IEnumerable<CodeFormatter.Container>>> peaaccOpt;
      public FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>> pvaccOpt;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal AnalysisViewsCombiner(CodeFormatter.ExtensionCombinerFactory factory, NodePath ctx, Folded<Property, IEnumerable<CodeFormatter.Container>> pacc, FSharpOption<Folded<PageExtensionLayout, IEnumerable<CodeFormatter.Container>>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, IEnumerable<CodeFormatter.Container>>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>> pvaccOpt) {
        this.Factory = factory;
        this.ctx = ctx;
        this.pacc = pacc;
        this.pelaccOpt = pelaccOpt;
        this.peaaccOpt = peaaccOpt;
        this.pvaccOpt = pvaccOpt;
      }
      /// <summary>
      /// The appended pieces come in this order: properties, layout, actions, views, then analysis
      /// views, the same order as in ContainerCombiner.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>> avsaccOpt) {
        // The property result starts the sequence. If every option is absent, this exact object is
        // returned unwrapped.
        IEnumerable<CodeFormatter.Container> acc = this.pacc.Result;
        // A null option is None here, so absent parts are skipped rather than appended as empty
        // sequences.
        if (this.pelaccOpt != null) {
          acc = Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, this.pelaccOpt.Value.Result);
        }
        if (this.peaaccOpt != null) {
          acc = Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, this.peaaccOpt.Value.Result);
        }
        if (this.pvaccOpt != null) {
          acc = Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, this.pvaccOpt.Value.Result);
        }
        // The analysis-views part is the last one, so its result is returned directly after
        // appending instead of being stored in acc.
        if (avsaccOpt != null) {
          return Microsoft.FSharp.Collections.SeqModule.Append<CodeFormatter.Container>(acc, avsaccOpt.Value.Result);
        }
        // Reached only when the analysis-views option is None, so the result ends with whichever
        // earlier parts were present.
        return acc;
      }
    }
    /// <summary>
    /// Stateless selector that hands back the folded container result for a child binding. The
    /// context, name, reference and position arguments do not affect the result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ChildResultSelector : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, string, ObjectReference, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, IEnumerable<CodeFormatter.Container>>, ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>> {
      /// <summary>
      /// Shared instance; nothing is captured, so no per-call allocation is needed.
      /// </summary>
      internal static readonly CodeFormatter.ChildResultSelector Default = new CodeFormatter.ChildResultSelector();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ChildResultSelector() {
      }
      public override IEnumerable<CodeFormatter.Container> Invoke(NodePath ctx, string name, ObjectReference @ref, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, IEnumerable<CodeFormatter.Container>> cbacc, ImmutableArray<Position> p) {
        // Returns the folded result unchanged and adds no containers of its own.
        return cbacc.Result;
      }
    }
    [global::System.Serializable]
    internal sealed partial class ContainerJoinFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Folded<Property, IEnumerable<CodeFormatter.Container>>, FSharpOption<Folded<DataSet, IEnumerable<CodeFormatter.Container>>>, FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>>, FSharpOption<Folded<Rendering, IEnumerable<CodeFormatter.Container>>>, FSharpFunc<FSharpOption<Folded<Labels, IEnumerable<CodeFormatter.Container>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>, IEnumerable<CodeFormatter.Container>>>> {
      /// <summary>
      /// The parameterless constructor captures nothing. Every argument reaches the type through
      /// the staged invoke that its base type declares: context, properties, optional dataset,
      /// page, rendering, then the labels option and finally the code-member result.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ContainerJoinFactory() {
      }
    }
  }
}
