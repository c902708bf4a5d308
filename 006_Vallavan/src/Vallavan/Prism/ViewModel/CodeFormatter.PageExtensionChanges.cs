/*
 * Callback objects for a fold over syntax nodes, each of which builds a node's sequence of
 * Container values from the Folded results already produced for its children. Most are stateless
 * singletons reached through Instance. Each Invoke either appends child results in a fixed order,
 * passes one child's result through unchanged, or returns a sequence it was built with. Pages and
 * page extensions are folded in two steps: a factory captures the children's accumulators in an
 * instance object, and calling that instance with an identifier and positions concatenates
 * properties, optional layout, optional actions and code, in that order. Joining goes through
 * SeqModule.Append, so child sequences are walked only when the combined sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        /// <summary>
        /// Takes the node path and the page's four child accumulators, and returns a function that
        /// still needs the page identifier and positions. Nothing is combined at this stage; the
        /// values are only captured in a PageFolderInstance, so the concatenation happens when that
        /// function is called.
        /// </summary>
        [Serializable]
        internal sealed class PageFolderFactory : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.Property, IEnumerable<Container>>, FSharpOption<Folder.Folded<Syntax.PageLayout, IEnumerable<Container>>>, FSharpOption<Folder.Folded<Syntax.PageActions, IEnumerable<Container>>>, Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, FSharpFunc<Syntax.Identifier, FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>>>
        {
            /// <summary>
            /// One shared instance is enough because the factory holds no state; every call gets
            /// its own PageFolderInstance.
            /// </summary>
            internal static readonly PageFolderFactory Instance = new PageFolderFactory();

            [DebuggerNonUserCode]
            internal PageFolderFactory() { }

            /// <summary>
            /// Passing this as the factory argument gives the instance a back-reference; all
            /// per-page data travels in the other five arguments.
            /// </summary>
            [DebuggerNonUserCode]
            public override FSharpFunc<Syntax.Identifier, FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>> Invoke(NodePath ctx, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc, FSharpOption<Folder.Folded<Syntax.PageLayout, IEnumerable<Container>>> placc, FSharpOption<Folder.Folded<Syntax.PageActions, IEnumerable<Container>>> paacc, Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc)
            {
                return new PageFolderInstance(this, ctx, pacc, placc, paacc, cacc);
            }
        }

        /// <summary>
        /// Holds the accumulators captured by PageFolderFactory.Invoke, one instance per page node.
        /// The fields are public and mutable, so anything that changes them before Invoke runs
        /// changes the page's result.
        /// </summary>
        [Serializable]
        internal sealed class PageFolderInstance : OptimizedClosures.FSharpFunc<Syntax.Identifier, ImmutableArray<Syntax.Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PageFolderFactory Factory;
            public NodePath ctx;
            public Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc;
            /// <summary>
            /// An FSharpOption whose None value is null, so a null field means the page has no
            /// layout section; the same holds for paacc.
            /// </summary>
            public FSharpOption<Folder.Folded<Syntax.PageLayout, IEnumerable<Container>>> placc;
            public FSharpOption<Folder.Folded<Syntax.PageActions, IEnumerable<Container>>> paacc;
            public Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc;

            [DebuggerNonUserCode]
            internal PageFolderInstance(PageFolderFactory factory, NodePath ctx, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc, FSharpOption<Folder.Folded<Syntax.PageLayout, IEnumerable<Container>>> placc, FSharpOption<Folder.Folded<Syntax.PageActions, IEnumerable<Container>>> paacc, Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc)
            {
                Factory = factory;
                this.ctx = ctx;
                this.pacc = pacc;
                this.placc = placc;
                this.paacc = paacc;
                this.cacc = cacc;
            }

            /// <summary>
            /// Builds the page's sequence as properties, then layout if present, then actions if
            /// present, then code. For example, properties [A], no layout, actions [B, C] and code
            /// [D] give A, B, C, D. keywordId and p take no part in the result.
            /// </summary>
            public override IEnumerable<Container> Invoke(Syntax.Identifier keywordId, ImmutableArray<Syntax.Position> p)
            {
                IEnumerable<Container> enumerable2 = pacc.Result;
                // The null test is the None check; when there is no layout, the properties
                // sequence passes through as it is rather than being appended to an empty one.
                IEnumerable<Container> s = (placc != null)
                    ? SeqModule.Append<Container>(enumerable2, placc.Value.Result)
                    : enumerable2;
                IEnumerable<Container> s2 = (paacc != null)
                    ? SeqModule.Append<Container>(s, paacc.Value.Result)
                    : s;
                // The code accumulator is not optional, so its result is always appended last,
                // even when it is empty.
                return SeqModule.Append<Container>(s2, cacc.Result);
            }
        }

        /// <summary>
        /// Same two-step shape as PageFolderFactory, but the optional layout and actions
        /// accumulators hold the extension forms of those sections. It returns
        /// PageExtensionFolderInstance objects.
        /// </summary>
        [Serializable]
        internal sealed class PageExtensionFolderFactory : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.Property, IEnumerable<Container>>, FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, IEnumerable<Container>>>, FSharpOption<Folder.Folded<Syntax.PageExtensionActions, IEnumerable<Container>>>, Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, FSharpFunc<Syntax.Identifier, FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>>>
        {
            internal static readonly PageExtensionFolderFactory Instance = new PageExtensionFolderFactory();

            [DebuggerNonUserCode]
            internal PageExtensionFolderFactory() { }

            [DebuggerNonUserCode]
            public override FSharpFunc<Syntax.Identifier, FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>> Invoke(NodePath ctx, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc, FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, IEnumerable<Container>>> pelacc, FSharpOption<Folder.Folded<Syntax.PageExtensionActions, IEnumerable<Container>>> peaacc, Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc)
            {
                return new PageExtensionFolderInstance(this, ctx, pacc, pelacc, peaacc, cacc);
            }
        }

        /// <summary>
        /// Per-extension capture of the accumulators; it mirrors PageFolderInstance field for
        /// field, except for the extension layout and actions types.
        /// </summary>
        [Serializable]
        internal sealed class PageExtensionFolderInstance : OptimizedClosures.FSharpFunc<Syntax.Identifier, ImmutableArray<Syntax.Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PageExtensionFolderFactory Factory;
            public NodePath ctx;
            public Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc;
            /// <summary>
            /// A null value means the extension has no layout section (None); the same convention
            /// applies to peaacc.
            /// </summary>
            public FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, IEnumerable<Container>>> pelacc;
            public FSharpOption<Folder.Folded<Syntax.PageExtensionActions, IEnumerable<Container>>> peaacc;
            public Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc;

            [DebuggerNonUserCode]
            internal PageExtensionFolderInstance(PageExtensionFolderFactory factory, NodePath ctx, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc, FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, IEnumerable<Container>>> pelacc, FSharpOption<Folder.Folded<Syntax.PageExtensionActions, IEnumerable<Container>>> peaacc, Folder.Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc)
            {
                Factory = factory;
                this.ctx = ctx;
                this.pacc = pacc;
                this.pelacc = pelacc;
                this.peaacc = peaacc;
                this.cacc = cacc;
            }

            /// <summary>
            /// The concatenation order is the same as for pages: properties, then extension layout
            /// if present, then extension actions if present, then code. With all three optional
            /// parts missing except code, the result is the properties followed by the code
            /// containers.
            /// </summary>
            public override IEnumerable<Container> Invoke(Syntax.Identifier keywordId, ImmutableArray<Syntax.Position> p)
            {
                IEnumerable<Container> enumerable2 = pacc.Result;
                IEnumerable<Container> s = (pelacc != null)
                    ? SeqModule.Append<Container>(enumerable2, pelacc.Value.Result)
                    : enumerable2;
                IEnumerable<Container> s2 = (peaacc != null)
                    ? SeqModule.Append<Container>(s, peaacc.Value.Result)
                    : s;
                return SeqModule.Append<Container>(s2, cacc.Result);
            }
        }

        /// <summary>
        /// For a concrete control change, the node's result is exactly its folded child result; the
        /// path and the position array do not change it.
        /// </summary>
        [Serializable]
        internal sealed class ConcreteControlChangeFolder : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.ConcreteControlChange, IEnumerable<Container>>, ImmutableArray<Syntax.Position>, IEnumerable<Container>>
        {
            internal static readonly ConcreteControlChangeFolder Instance = new ConcreteControlChangeFolder();

            [DebuggerNonUserCode]
            internal ConcreteControlChangeFolder() { }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<Syntax.ConcreteControlChange, IEnumerable<Container>> cccacc, ImmutableArray<Syntax.Position> p)
            {
                return cccacc.Result;
            }
        }

        /// <summary>
        /// Puts the anchor identifier's containers first and the page control's containers after
        /// them. If the identifier yields [X] and the control yields [Y, Z], the result is X, Y, Z.
        /// The Positioning argument does not affect the output.
        /// </summary>
        [Serializable]
        internal sealed class PageControlFolder : OptimizedClosures.FSharpFunc<NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, IEnumerable<Container>>, Folder.Folded<Syntax.PageControl, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal static readonly PageControlFolder Instance = new PageControlFolder();

            [DebuggerNonUserCode]
            internal PageControlFolder() { }

            /// <summary>
            /// Ordering matters here: swapping the two arguments of Append would list the control's
            /// containers before the identifier's.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Syntax.Positioning p, Folder.Folded<Syntax.Identifier, IEnumerable<Container>> aidacc, Folder.Folded<Syntax.PageControl, IEnumerable<Container>> pcacc)
            {
                return SeqModule.Append<Container>(aidacc.Result, pcacc.Result);
            }
        }

        /// <summary>
        /// Appends the properties' containers after the identifier's. An empty identifier result
        /// simply yields the property containers.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierPropertyMerger : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.Identifier, IEnumerable<Container>>, Folder.Folded<Syntax.Property, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal static readonly IdentifierPropertyMerger Instance = new IdentifierPropertyMerger();

            [DebuggerNonUserCode]
            internal IdentifierPropertyMerger() { }

            /// <summary>
            /// The identifier's result always comes first, whatever either sequence contains.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<Syntax.Identifier, IEnumerable<Container>> aidacc, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc)
            {
                return SeqModule.Append<Container>(aidacc.Result, pacc.Result);
            }
        }

        /// <summary>
        /// Combines the head identifier's containers with those already folded for the rest of the
        /// list, head first. This keeps list order: for identifiers a, b, c the containers of a
        /// precede those folded from b and c.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierListFolder : OptimizedClosures.FSharpFunc<NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, IEnumerable<Container>>, Folder.Folded<FSharpList<Syntax.Identifier>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal static readonly IdentifierListFolder Instance = new IdentifierListFolder();

            [DebuggerNonUserCode]
            internal IdentifierListFolder() { }

            /// <summary>
            /// psng does not affect the result; only the two Result sequences are joined.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Syntax.Positioning psng, Folder.Folded<Syntax.Identifier, IEnumerable<Container>> aidacc, Folder.Folded<FSharpList<Syntax.Identifier>, IEnumerable<Container>> cidsacc)
            {
                return SeqModule.Append<Container>(aidacc.Result, cidsacc.Result);
            }
        }

        /// <summary>
        /// A function that returns the same sequence object for any node path. It serves where a
        /// fold step needs a fixed starting or default value rather than one computed from
        /// children.
        /// </summary>
        [Serializable]
        internal sealed class ConstantContainerFunction : FSharpFunc<NodePath, IEnumerable<Container>>
        {
            /// <summary>
            /// Set once in the constructor and handed back by reference on every call, so all
            /// callers share one sequence.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal ConstantContainerFunction(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// The ctx argument is not consulted; two different paths return the identical object.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx)
            {
                return initial;
            }
        }

        /// <summary>
        /// Joins the results of two control changes, the first followed by the second. For example,
        /// [P] and [Q, R] become P, Q, R.
        /// </summary>
        [Serializable]
        internal sealed class ControlChangePairFolder : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.ControlChange, IEnumerable<Container>>, Folder.Folded<Syntax.ControlChange, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal static readonly ControlChangePairFolder Instance = new ControlChangePairFolder();

            [DebuggerNonUserCode]
            internal ControlChangePairFolder() { }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<Syntax.ControlChange, IEnumerable<Container>> cc1acc, Folder.Folded<Syntax.ControlChange, IEnumerable<Container>> cc2acc)
            {
                return SeqModule.Append<Container>(cc1acc.Result, cc2acc.Result);
            }
        }

        /// <summary>
        /// Passes through the result of a single wrapped control change unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ControlChangeResultFolder : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.ControlChange, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal static readonly ControlChangeResultFolder Instance = new ControlChangeResultFolder();

            [DebuggerNonUserCode]
            internal ControlChangeResultFolder() { }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<Syntax.ControlChange, IEnumerable<Container>> ccacc)
            {
                return ccacc.Result;
            }
        }

        /// <summary>
        /// Like ConcreteControlChangeFolder, but for actions: the concrete action change's folded
        /// result is returned as is, and the positions do not alter it.
        /// </summary>
        [Serializable]
        internal sealed class ConcreteActionChangeFolder : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.ConcreteActionChange, IEnumerable<Container>>, ImmutableArray<Syntax.Position>, IEnumerable<Container>>
        {
            internal static readonly ConcreteActionChangeFolder Instance = new ConcreteActionChangeFolder();

            [DebuggerNonUserCode]
            internal ConcreteActionChangeFolder() { }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<Syntax.ConcreteActionChange, IEnumerable<Container>> cacacc, ImmutableArray<Syntax.Position> p)
            {
                return cacacc.Result;
            }
        }

        /// <summary>
        /// Puts the anchor identifier's containers before the page action's containers, matching
        /// PageControlFolder's order for controls.
        /// </summary>
        [Serializable]
        internal sealed class PageActionFolder : OptimizedClosures.FSharpFunc<NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, IEnumerable<Container>>, Folder.Folded<Syntax.PageAction, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal static readonly PageActionFolder Instance = new PageActionFolder();

            [DebuggerNonUserCode]
            internal PageActionFolder() { }

            public override IEnumerable<Container> Invoke(NodePath ctx, Syntax.Positioning p, Folder.Folded<Syntax.Identifier, IEnumerable<Container>> aidacc, Folder.Folded<Syntax.PageAction, IEnumerable<Container>> paacc)
            {
                return SeqModule.Append<Container>(aidacc.Result, paacc.Result);
            }
        }

        /// <summary>
        /// Has the same signature and body as IdentifierPropertyMerger: identifier containers
        /// first, then property containers. It is a separate singleton, so both can be passed
        /// independently to the fold.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierPropertyJoiner : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Syntax.Identifier, IEnumerable<Container>>, Folder.Folded<Syntax.Property, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal static readonly IdentifierPropertyJoiner Instance = new IdentifierPropertyJoiner();

            [DebuggerNonUserCode]
            internal IdentifierPropertyJoiner() { }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<Syntax.Identifier, IEnumerable<Container>> aidacc, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc)
            {
                return SeqModule.Append<Container>(aidacc.Result, pacc.Result);
            }
        }
    }
}
