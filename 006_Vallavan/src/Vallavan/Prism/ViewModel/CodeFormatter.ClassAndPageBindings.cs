/*
 * Closures that each combine the folded results of a class, an interface, a page or a page
 * extension into a single sequence of Container values. Each receives Folded values and reads only
 * their Result sequences, joining them with SeqModule.Append, which concatenates lazily and
 * enumerates nothing itself. Stateless handlers are shared through a static Instance. Factories
 * take the first group of arguments and return a thunk that captures them, and the thunk is later
 * invoked with the remaining arguments. Container order is fixed: property containers first, then
 * any optional sections, then the containers of the trailing declarations tuple.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
   internal sealed partial class AliasedExpressionClosure
      : FSharpFunc<ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// The position array is ignored, and the captured accumulated result is returned unchanged.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(ImmutableArray<Position> p) => pacc.Result;
   }

   /// <summary>
   /// Joins a node's property containers with the containers folded from its declarations tuple
   /// (variable declarations, procedure, event and positions).
   /// </summary>
   [Serializable]
   internal sealed class AppendContainersFunc
      : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, IEnumerable<CodeFormatter.Container>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>, IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// The class has no fields, so this single shared instance serves every caller.
      /// </summary>
      internal static readonly CodeFormatter.AppendContainersFunc Instance = new CodeFormatter.AppendContainersFunc();
      [DebuggerNonUserCode]
      internal AppendContainersFunc()
      {
      }

      /// <summary>
      /// Property containers come before declaration containers in the output. ctx is not used. No
      /// element is produced until the returned sequence is enumerated.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(NodePath ctx,
         Folded<Property, IEnumerable<CodeFormatter.Container>> pacc,
         Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>
            cacc) =>
         SeqModule.Append(pacc.Result, cacc.Result);
   }

   /// <summary>
   /// Handles a class binding in two steps: the first five arguments are captured, and the function
   /// returned by Invoke waits for the position array.
   /// </summary>
   [Serializable]
   internal sealed class ClassBindingFactory
      : OptimizedClosures.FSharpFunc<NodePath, int, string, FSharpList<ObjectReference>, Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>>>
   {
      /// <summary>
      /// Stateless singleton. Each Invoke allocates a separate thunk to hold per-call state.
      /// </summary>
      internal static readonly CodeFormatter.ClassBindingFactory Instance = new CodeFormatter.ClassBindingFactory();
      [DebuggerNonUserCode]
      internal ClassBindingFactory()
      {
      }

      /// <summary>
      /// Returns a new ClassBindingThunk per call, holding the factory and every argument. Nothing
      /// is computed until that thunk runs.
      /// </summary>
      [DebuggerNonUserCode]
      public override FSharpFunc<ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>> Invoke(NodePath ctx,
         int id, string name, FSharpList<ObjectReference> interfaces,
         Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>>
            cbacc) =>
         new CodeFormatter.ClassBindingThunk(this, ctx, id, name, interfaces, cbacc);
   }

   /// <summary>
   /// Second stage of ClassBindingFactory. It keeps every captured argument, but only cbacc affects
   /// what Invoke returns.
   /// </summary>
   [Serializable]
   internal sealed class ClassBindingThunk
      : FSharpFunc<ImmutableArray<Position>, IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// Back-reference to the factory that created this thunk, hidden from debugger variable
      /// views.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ClassBindingFactory Factory;
      public NodePath ctx;
      public int id;
      public string name;
      public FSharpList<ObjectReference> interfaces;
      public Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>>
         cbacc;
      [DebuggerNonUserCode]
      internal ClassBindingThunk(CodeFormatter.ClassBindingFactory a, NodePath ctx, int id, string name, FSharpList<ObjectReference> interfaces,
         Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>>
            cbacc)
      {
         this.Factory = a;
         this.ctx = ctx;
         this.id = id;
         this.name = name;
         this.interfaces = interfaces;
         // The folded class body, whose Result is the only value Invoke returns.
         this.cbacc = cbacc;
      }

      /// <summary>
      /// The position argument, id, name and interfaces are all ignored. The output is the class
      /// body's containers exactly as folded.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(ImmutableArray<Position> p)
      {
         return cbacc.Result;
      }
   }

   /// <summary>
   /// Same shape as AppendContainersFunc, except the second folded input covers a procedure
   /// declaration alone instead of the full declarations tuple.
   /// </summary>
   [Serializable]
   internal sealed class AppendProcedureContainersFunc
      : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, IEnumerable<CodeFormatter.Container>>, Folded<ProcedureDeclaration,
          IEnumerable<CodeFormatter.Container>>, IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly CodeFormatter.AppendProcedureContainersFunc Instance = new CodeFormatter.AppendProcedureContainersFunc();
      [DebuggerNonUserCode]
      internal AppendProcedureContainersFunc()
      {
      }

      /// <summary>
      /// Output is property containers followed by procedure containers. ctx is not read.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(NodePath ctx,
         Folded<Property, IEnumerable<CodeFormatter.Container>> pacc, Folded<ProcedureDeclaration,
            IEnumerable<CodeFormatter.Container>> pdacc) =>
         SeqModule.Append(pacc.Result, pdacc.Result);
   }

   /// <summary>
   /// Interface handler that returns the folded body result alone. The extends name, the object
   /// reference list and the positions do not affect the output.
   /// </summary>
   [Serializable]
   internal sealed class InterfaceResultSelector
      : OptimizedClosures.FSharpFunc<NodePath, string, FSharpList<ObjectReference>,
            Folded<System.Tuple<Property, ProcedureDeclaration>, IEnumerable<CodeFormatter.Container>>, ImmutableArray<Position>,
         IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly CodeFormatter.InterfaceResultSelector Instance = new CodeFormatter.InterfaceResultSelector();
      [DebuggerNonUserCode]
      internal InterfaceResultSelector()
      {
      }

      /// <summary>
      /// ctx, extends, name and p are ignored. Only ibacc.Result flows through.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(NodePath ctx, string extends,
         FSharpList<ObjectReference> name,
         Folded<System.Tuple<Property, ProcedureDeclaration>, IEnumerable<CodeFormatter.Container>> ibacc,
         ImmutableArray<Position> p) => ibacc.Result;
   }

   /// <summary>
   /// First stage of a page's section combination. It takes properties and three optional sections,
   /// and returns a curried function of the optional analysis views and then the declarations
   /// tuple.
   /// </summary>
   [Serializable]
   internal sealed class PageSectionsFactory
      : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, IEnumerable<CodeFormatter.Container>>, FSharpOption<Folded<PageLayout,
         IEnumerable<CodeFormatter.Container>>>, FSharpOption<Folded<PageActions, IEnumerable<CodeFormatter.Container>>>,
         FSharpOption<Folded<PageViews, IEnumerable<CodeFormatter.Container>>>, FSharpFunc<FSharpOption<Folded
            <AnalysisViews, IEnumerable<CodeFormatter.Container>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>,
            ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>,
         IEnumerable<CodeFormatter.Container>>>>
   {
      /// <summary>
      /// Shared stateless instance. Per-page state lives in the PageSectionsThunk that Invoke
      /// creates.
      /// </summary>
      internal static readonly CodeFormatter.PageSectionsFactory Instance = new CodeFormatter.PageSectionsFactory();
      [DebuggerNonUserCode]
      internal PageSectionsFactory()
      {
      }

      /// <summary>
      /// Captures the five arguments in a new PageSectionsThunk. The returned value is both the
      /// function of analysis views and the function of the declarations tuple, because the thunk
      /// is an optimized two-argument closure.
      /// </summary>
      [DebuggerNonUserCode]
      public override FSharpFunc<FSharpOption<Folded<AnalysisViews, IEnumerable<CodeFormatter.Container>>>,
            FSharpFunc<Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
               ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>, IEnumerable<CodeFormatter.Container>>>
         Invoke(NodePath ctx,
            Folded<Property, IEnumerable<CodeFormatter.Container>> pacc,
            FSharpOption<Folded<PageLayout, IEnumerable<CodeFormatter.Container>>> placc,
            FSharpOption<Folded<PageActions, IEnumerable<CodeFormatter.Container>>> paacc,
            FSharpOption<Folded<PageViews, IEnumerable<CodeFormatter.Container>>> pvacc) =>
         new CodeFormatter.PageSectionsThunk(this, ctx, pacc, placc, paacc, pvacc);
   }

   /// <summary>
   /// Second stage of PageSectionsFactory. It appends each present optional section to the property
   /// containers in a fixed order.
   /// </summary>
   [Serializable]
   internal sealed class PageSectionsThunk
      : OptimizedClosures.FSharpFunc<FSharpOption<Folded<AnalysisViews, IEnumerable<CodeFormatter.Container>>>, Folded<System.Tuple<
         FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>,
         IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// Back-reference to the creating factory, hidden from the debugger.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PageSectionsFactory Factory;
      public NodePath ctx;
      public Folded<Property, IEnumerable<CodeFormatter.Container>> pacc;
      /// <summary>
      /// Optional layout section. FSharpOption None is represented as null.
      /// </summary>
      public FSharpOption<Folded<PageLayout, IEnumerable<CodeFormatter.Container>>> placc;
      public FSharpOption<Folded<PageActions, IEnumerable<CodeFormatter.Container>>> paacc;
      public FSharpOption<Folded<PageViews, IEnumerable<CodeFormatter.Container>>> pvacc;
      [DebuggerNonUserCode]
      internal PageSectionsThunk(CodeFormatter.PageSectionsFactory a, NodePath ctx, Folded<Property, IEnumerable<CodeFormatter.Container>> pacc,
         FSharpOption<Folded<PageLayout, IEnumerable<CodeFormatter.Container>>> placc,
         FSharpOption<Folded<PageActions, IEnumerable<CodeFormatter.Container>>> paacc,
         FSharpOption<Folded<PageViews, IEnumerable<CodeFormatter.Container>>> pvacc)
      {
         this.Factory = a;
         this.ctx = ctx;
         this.pacc = pacc;
         this.placc = placc;
         this.paacc = paacc;
         this.pvacc = pvacc;
      }

      /// <summary>
      /// Output order is properties, layout, actions, views, analysis views, then declarations. Any
      /// missing section is skipped and leaves no gap.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(FSharpOption<Folded<AnalysisViews,
            IEnumerable<CodeFormatter.Container>>> avacc,
         Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
            ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>> cacc)
      {
         // Fields are copied to locals once, and every later step reads only the locals.
         var pacc = this.pacc;
         var placc = this.placc;
         var paacc = this.paacc;
         var pvacc = this.pvacc;
         IEnumerable<CodeFormatter.Container> pacc2;
         // A null check here is the test for None. A Some value contributes its Result after the
         // property containers.
         if (placc != null)
         {
            var s = placc;
            var sbacc = s.Value;
            pacc2 = SeqModule.Append(pacc.Result, sbacc.Result);
         }
         else
         {
            // With no layout, the chain continues from the property containers alone.
            pacc2 = pacc.Result;
         }

         IEnumerable<CodeFormatter.Container> pacc3;
         // Example: with layout None and actions Some, pacc2 is just the properties, so pacc3
         // becomes properties followed by actions.
         if (paacc != null)
         {
            var a = paacc;
            var abacc = a.Value;
            pacc3 = SeqModule.Append(pacc2, abacc.Result);
         }
         else
         {
            pacc3 = pacc2;
         }

         IEnumerable<CodeFormatter.Container> pacc4;
         // Views are appended after whatever the previous two steps produced.
         if (pvacc != null)
         {
            var v = pvacc;
            pacc4 = SeqModule.Append(pacc3, v.Value.Result);
         }
         else
         {
            pacc4 = pacc3;
         }

         // Analysis views come after views but before the declarations tuple's containers.
         // Declarations are always last.
         if (avacc != null)
         {
            var a = avacc;
            // Example: with views and analysis views present and nothing else, the result is
            // properties, views, analysis views, declarations.
            return SeqModule.Append(SeqModule.Append(pacc4, a.Value.Result), cacc.Result);
         }

         // With no analysis views, the declarations are appended directly after pacc4.
         return SeqModule.Append(pacc4, cacc.Result);
      }
   }

   /// <summary>
   /// Page handler that passes the already-combined page body result through unchanged.
   /// </summary>
   [Serializable]
   internal sealed class PageBindingFunc
      : OptimizedClosures.FSharpFunc<NodePath, int, string, Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption
            <PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration,
            EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>>, ImmutableArray<Position>,
         IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// Shared stateless instance.
      /// </summary>
      internal static readonly CodeFormatter.PageBindingFunc Instance = new CodeFormatter.PageBindingFunc();
      [DebuggerNonUserCode]
      internal PageBindingFunc()
      {
      }

      /// <summary>
      /// ctx, id, name and positions are ignored. The page body's Result is the output.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(NodePath ctx, int id, string name,
         Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>,
               FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                  ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> pbacc, ImmutableArray<Position> p) => pbacc.Result;
   }

   /// <summary>
   /// Page-extension counterpart of PageSectionsFactory. It uses the extension layout, actions,
   /// views and analysis-views types, and hands its captured arguments to a ContainerCombiner.
   /// </summary>
   [Serializable]
   internal sealed class PageExtensionSectionsFactory
      : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, IEnumerable<CodeFormatter.Container>>, FSharpOption<Folded
         <PageExtensionLayout, IEnumerable<CodeFormatter.Container>>>, FSharpOption<Folded<PageExtensionActions,
            IEnumerable<CodeFormatter.Container>>>, FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>>,
         FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>>, FSharpFunc<Folded
            <Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable
            <CodeFormatter.Container>>, IEnumerable<CodeFormatter.Container>>>>
   {
      /// <summary>
      /// Shared stateless instance. Per-call state is held by each ContainerCombiner.
      /// </summary>
      internal static readonly CodeFormatter.PageExtensionSectionsFactory Instance = new CodeFormatter.PageExtensionSectionsFactory();
      [DebuggerNonUserCode]
      internal PageExtensionSectionsFactory()
      {
      }

      /// <summary>
      /// Allocates a new ContainerCombiner per call with the factory and the five arguments. The
      /// combiner is the function applied next to the optional analysis views and then the
      /// declarations tuple.
      /// </summary>
      [DebuggerNonUserCode]
      public override FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>>,
            FSharpFunc<Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
               ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>, IEnumerable<CodeFormatter.Container>>>
         Invoke(NodePath ctx,
            Folded<Property, IEnumerable<CodeFormatter.Container>> pacc,
            FSharpOption<Folded<PageExtensionLayout, IEnumerable<CodeFormatter.Container>>> pelaccOpt,
            FSharpOption<Folded<PageExtensionActions, IEnumerable<CodeFormatter.Container>>> peaaccOpt,
            FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>> pvaccOpt) =>
         new CodeFormatter.ContainerCombiner(this, ctx, pacc, pelaccOpt, peaaccOpt, pvaccOpt);
   }

   [Serializable]
   internal sealed partial class ContainerCombiner
      : OptimizedClosures.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, IEnumerable<CodeFormatter.Container>>>, Folded<System.Tuple<
         FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>>,
         IEnumerable<CodeFormatter.Container>>
   {
      /// <summary>
      /// Reference to the factory that built this combiner, hidden from debugger variable views.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PageExtensionSectionsFactory Factory;
      public NodePath ctx;
      /// <summary>
      /// Folded property containers of the page extension.
      /// </summary>
      public Folded<Property, IEnumerable<CodeFormatter.Container>> pacc;
      /// <summary>
      /// Optional layout section. A null value means None.
      /// </summary>
      public FSharpOption<Folded<PageExtensionLayout, IEnumerable<CodeFormatter.Container>>> pelaccOpt;
      /// <summary>
      /// Optional actions section. A null value means None.
      /// </summary>
      public FSharpOption<Folded<PageExtensionActions, IEnumerable<CodeFormatter.Container>>> peaaccOpt;
      /// <summary>
      /// Optional views section. A null value means None.
      /// </summary>
      public FSharpOption<Folded<PageExtensionViews, IEnumerable<CodeFormatter.Container>>> pvaccOpt;
   }
}
