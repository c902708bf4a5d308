/*
 * Supplies the callbacks for a fold over declaration syntax whose result type is Unit, so walking
 * the tree yields no value of its own. Each callback is an F# function object. Steps with up to
 * five arguments override a single OptimizedClosures Invoke. The six- and seven-argument steps
 * take the first five in one call and return a second object that stores them in fields and
 * accepts the rest. Ignore steps return null, which is how F# represents the unit value, and
 * result steps hand back the Result of the child fold they receive. Stateless callbacks are shared
 * through a static Instance field, while the objects holding captured arguments are created on
 * every call.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadataLocation {
    internal sealed partial class IgnoreEmptyTypeDeclarations : FSharpFunc<NodePath, Unit> {
        /// <summary>
        /// Takes only the node path and nothing from any child fold, so there is nothing to
        /// combine.
        /// </summary>
        public override Unit Invoke(NodePath ctx) {
            // F# represents the unit value as null, so null here is the normal unit result and not
            // a missing value.
            return null;
        }

        /// <summary>
        /// One shared instance is enough because the function keeps no state between calls.
        /// </summary>
        internal static readonly IgnoreEmptyTypeDeclarations Instance = new();
    }

    /// <summary>
    /// Combines the folded results of two type declarations found at one path, and drops both
    /// accumulators.
    /// </summary>
    [Serializable]
    internal sealed class IgnoreTypeDeclarationPair
        : OptimizedClosures.FSharpFunc<NodePath, Folded<DotNetTypeDeclaration, Unit>, Folded<DotNetTypeDeclaration, Unit>, Unit> {
        [DebuggerNonUserCode]
        internal IgnoreTypeDeclarationPair() {
        }

        /// <summary>
        /// Neither t1acc nor t2acc is read, so the step yields unit whatever the two children
        /// produced.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<DotNetTypeDeclaration, Unit> t1acc, Folded<DotNetTypeDeclaration, Unit> t2acc) {
            return null;
        }

        /// <summary>
        /// The class has no fields, so reusing this instance across folds cannot carry anything
        /// from one call to the next.
        /// </summary>
        internal static readonly IgnoreTypeDeclarationPair Instance = new();
    }

    /// <summary>
    /// First stage of a six-argument step for an expression with an optional alias. An
    /// OptimizedClosures Invoke carries at most five arguments, so the trailing positions argument
    /// is taken by the returned AliasedExpressionResultAt.
    /// </summary>
    [Serializable]
    internal sealed class AliasedExpressionResult
        : OptimizedClosures.FSharpFunc<NodePath, Identifier, Expression, FSharpOption<Identifier>,
            Folded<Property, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>> {
        [DebuggerNonUserCode]
        internal AliasedExpressionResult() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(NodePath ctx, Identifier id,
            Expression exp,
            FSharpOption<Identifier> @alias,
            Folded<Property, Unit> pacc) {
            // Takes the first five arguments and returns a closure that waits for the positions.
            // The values captured here are what the resulting AliasedExpressionResultAt sees when it is later invoked.
            return new AliasedExpressionResultAt(this, ctx, id, exp, @alias, pacc);
        }

        /// <summary>
        /// The shared stage holds nothing, but each Invoke allocates a fresh
        /// AliasedExpressionResultAt, so captured arguments are never shared between calls.
        /// </summary>
        internal static readonly AliasedExpressionResult Instance = new();
    }

    /// <summary>
    /// Second stage, created per call by AliasedExpressionResult.Invoke; its public fields hold the
    /// five captured arguments until the positions arrive.
    /// </summary>
    [Serializable]
    internal sealed class AliasedExpressionResultAt : FSharpFunc<ImmutableArray<Position>, Unit> {
        /// <summary>
        /// Link back to the stage that created this object; the debugger hides it so the captured
        /// arguments stay readable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AliasedExpressionResult parent;

        /// <summary>
        /// Path of the node whose fold produced these arguments, kept exactly as received.
        /// </summary>
        public NodePath ctx;

        public Identifier id;

        public Expression exp;

        public FSharpOption<Identifier> @alias;

        /// <summary>
        /// The property fold whose Result becomes the result of this closure.
        /// </summary>
        public Folded<Property, Unit> pacc;

        [DebuggerNonUserCode]
        internal AliasedExpressionResultAt(AliasedExpressionResult parent, NodePath ctx, Identifier id, Expression exp, FSharpOption<Identifier> @alias,
            Folded<Property, Unit> pacc) {
            this.parent = parent;
            this.ctx = ctx;
            this.id = id;
            this.exp = exp;
            this.@alias = @alias;
            this.pacc = pacc;
        }

        /// <summary>
        /// Of everything captured, only pacc is used, so id, exp, alias and the positions p have no
        /// effect on the outcome.
        /// </summary>
        public override Unit Invoke(ImmutableArray<Position> p) {
            return pacc.Result;
        }
    }

    /// <summary>
    /// Step for a node made of a property fold and a code fold over variable, procedure and event
    /// declarations with positions; both accumulators are discarded.
    /// </summary>
    [Serializable]
    internal sealed class IgnorePropertiesAndCode
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit> {
        [DebuggerNonUserCode]
        internal IgnorePropertiesAndCode() {
        }

        public override Unit Invoke(NodePath ctx, Folded<Property, Unit> pacc,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit> cacc) {
            // Neither pacc nor cacc is read, so unit comes back even though both children were
            // folded.
            return null;
        }

        internal static readonly IgnorePropertiesAndCode Instance = new();
    }

    /// <summary>
    /// Six-argument step for a codeunit's id, name, interface references and body fold. Like
    /// AliasedExpressionResult, it takes five arguments and defers the positions to
    /// CodeunitResultAt.
    /// </summary>
    [Serializable]
    internal sealed class CodeunitResult
        : OptimizedClosures.FSharpFunc<NodePath, int, string, FSharpList<ObjectReference>,
            Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>>, Unit>, FSharpFunc<
            ImmutableArray<Position>, Unit>> {
        [DebuggerNonUserCode]
        internal CodeunitResult() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(NodePath ctx, int id, string name,
            FSharpList<ObjectReference> interfaces,
            Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>>, Unit> cbacc) {
            // The first five arguments are captured. The positions argument is applied later
            // through CodeunitResultAt.
            return new CodeunitResultAt(this, ctx, id, name, interfaces, cbacc);
        }

        /// <summary>
        /// Shared and stateless; each Invoke still allocates its own CodeunitResultAt.
        /// </summary>
        internal static readonly CodeunitResult Instance = new();
    }

    /// <summary>
    /// Holds the five arguments captured by CodeunitResult.Invoke until the positions argument is
    /// applied.
    /// </summary>
    [Serializable]
    internal sealed class CodeunitResultAt : FSharpFunc<ImmutableArray<Position>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CodeunitResult parent;

        public NodePath ctx;

        public int id;

        public string name;

        public FSharpList<ObjectReference> interfaces;

        /// <summary>
        /// Fold of the body pairs, each made of a property and a code tuple; its Result is what
        /// this closure returns.
        /// </summary>
        public Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
            ImmutableArray<Position>>>, Unit> cbacc;

        [DebuggerNonUserCode]
        internal CodeunitResultAt(CodeunitResult parent, NodePath ctx, int id, string name, FSharpList<ObjectReference> interfaces,
            Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>>, Unit> cbacc) {
            this.parent = parent;
            this.ctx = ctx;
            this.id = id;
            this.name = name;
            this.interfaces = interfaces;
            this.cbacc = cbacc;
        }

        /// <summary>
        /// The result is cbacc.Result, so id, name, interfaces and the positions p are stored or
        /// received but never consulted.
        /// </summary>
        public override Unit Invoke(ImmutableArray<Position> p) {
            return cbacc.Result;
        }
    }

    /// <summary>
    /// Folds an interface body from a property fold and a procedure declaration fold, keeping
    /// neither.
    /// </summary>
    [Serializable]
    internal sealed class IgnoreInterfaceBody : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>, Folded<ProcedureDeclaration, Unit>
        , Unit> {
        [DebuggerNonUserCode]
        internal IgnoreInterfaceBody() {
        }

        public override Unit Invoke(NodePath ctx, Folded<Property, Unit> pacc, Folded<ProcedureDeclaration, Unit> pdacc
        ) {
            // The result is unit regardless of pacc and pdacc.
            return null;
        }

        internal static readonly IgnoreInterfaceBody Instance = new();
    }

    /// <summary>
    /// Its five arguments fit one OptimizedClosures Invoke, so unlike the codeunit step it needs no
    /// second stage and takes the positions directly.
    /// </summary>
    [Serializable]
    internal sealed class InterfaceResult
        : OptimizedClosures.FSharpFunc<NodePath, string, FSharpList<ObjectReference>,
            Folded<Tuple<Property, ProcedureDeclaration>, Unit>, ImmutableArray<Position>, Unit> {
        [DebuggerNonUserCode]
        internal InterfaceResult() {
        }

        /// <summary>
        /// The string arrives in extends and the object reference list in name. Only ibacc.Result
        /// is returned, so neither of those nor p changes the result.
        /// </summary>
        public override Unit Invoke(NodePath ctx, string extends, FSharpList<ObjectReference> name,
            Folded<Tuple<Property, ProcedureDeclaration>, Unit> ibacc, ImmutableArray<Position> p) {
            return ibacc.Result;
        }

        internal static readonly InterfaceResult Instance = new();
    }

    /// <summary>
    /// Seven-argument step for a page body: a property fold, optional layout, actions, views and
    /// analysis-views folds, and the code fold. The declared return type is the curried function
    /// over the last two arguments, which IgnorePageBodyTail provides.
    /// </summary>
    [Serializable]
    internal sealed class IgnorePageBody
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>,
            FSharpOption<Folded<PageLayout, Unit>>, FSharpOption<Folded<PageActions, Unit>>,
            FSharpOption<Folded<PageViews, Unit>>, FSharpFunc<
                FSharpOption<Folded<AnalysisViews, Unit>>,
                FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                    ImmutableArray<Position>>, Unit>, Unit>>> {
        [DebuggerNonUserCode]
        internal IgnorePageBody() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<FSharpOption<Folded<AnalysisViews, Unit>>, FSharpFunc<
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit>> Invoke(NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageLayout, Unit>> placc,
            FSharpOption<Folded<PageActions, Unit>> paacc, FSharpOption<Folded<PageViews, Unit>> pvacc) {
            // Split point of a seven-argument step. The first five arguments are captured here,
            // and the analysis views and code fold arrive through IgnorePageBodyTail in a second call.
            return new IgnorePageBodyTail(this, ctx, pacc, placc, paacc, pvacc);
        }

        /// <summary>
        /// Shared because it keeps no state; each call still allocates a new IgnorePageBodyTail to
        /// hold its arguments.
        /// </summary>
        internal static readonly IgnorePageBody Instance = new();
    }

    /// <summary>
    /// Derives from the two-argument OptimizedClosures type, which is itself an FSharpFunc
    /// returning an FSharpFunc. It can therefore stand where the curried function is expected and
    /// also be called with both arguments at once.
    /// </summary>
    [Serializable]
    internal sealed class IgnorePageBodyTail : OptimizedClosures.FSharpFunc<FSharpOption<Folded<AnalysisViews, Unit>>,
        Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
            ImmutableArray<Position>>, Unit>,
        Unit> {
        /// <summary>
        /// Points at the IgnorePageBody instance that created this tail.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IgnorePageBody parent;

        public NodePath ctx;

        public Folded<Property, Unit> pacc;

        public FSharpOption<Folded<PageLayout, Unit>> placc;

        public FSharpOption<Folded<PageActions, Unit>> paacc;

        /// <summary>
        /// The option folds are kept as passed, None included, without being unwrapped.
        /// </summary>
        public FSharpOption<Folded<PageViews, Unit>> pvacc;

        [DebuggerNonUserCode]
        internal IgnorePageBodyTail(IgnorePageBody parent, NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageLayout, Unit>> placc,
            FSharpOption<Folded<PageActions, Unit>> paacc, FSharpOption<Folded<PageViews, Unit>> pvacc) {
            this.parent = parent;
            this.ctx = ctx;
            this.pacc = pacc;
            this.placc = placc;
            this.paacc = paacc;
            this.pvacc = pvacc;
        }

        public override Unit Invoke(FSharpOption<Folded<AnalysisViews, Unit>> avacc,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit> cacc) {
            // Neither avacc, cacc nor any captured option is inspected, so whether each is None or
            // Some, the result is unit.
            return null;
        }
    }

    /// <summary>
    /// Combines a page's id and name with its body fold; the body tuple holds the property,
    /// optional layout, actions, views and analysis views, and the code tuple.
    /// </summary>
    [Serializable]
    internal sealed class PageResult
        : OptimizedClosures.FSharpFunc<NodePath, int, string,
            Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>,
                FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>,
                    ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, Unit>,
            ImmutableArray<Position>, Unit> {
        [DebuggerNonUserCode]
        internal PageResult() {
        }

        public override Unit Invoke(NodePath ctx, int id, string name,
            Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>,
                FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration,
                    EventDeclaration, ImmutableArray<Position>>>, Unit> pbacc, ImmutableArray<Position> p) {
            // Returns the body fold's Result; id, name and p do not feed into it.
            return pbacc.Result;
        }

        internal static readonly PageResult Instance = new();
    }

    /// <summary>
    /// Page-extension counterpart of IgnorePageBody, using the extension layout, actions, views and
    /// analysis views types. The last two arguments are taken by IgnorePageExtensionBodyTail.
    /// </summary>
    [Serializable]
    internal sealed class IgnorePageExtensionBody
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>, FSharpOption<Folded<PageExtensionLayout, Unit>>,
            FSharpOption<Folded<PageExtensionActions, Unit>>, FSharpOption<Folded<PageExtensionViews, Unit>>, FSharpFunc
                <FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>,
                    FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                        ImmutableArray<Position>>, Unit>, Unit>>> {
        [DebuggerNonUserCode]
        internal IgnorePageExtensionBody() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>, FSharpFunc<
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit>> Invoke(NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt,
            FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt,
            FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt) {
            // The same split as IgnorePageBody, for page extensions. The first five arguments wait in IgnorePageExtensionBodyTail for
            // the analysis views and the code fold.
            return new IgnorePageExtensionBodyTail(this, ctx, pacc, pelaccOpt, peaaccOpt, pvaccOpt);
        }

        /// <summary>
        /// Stateless and shared; every Invoke creates a separate IgnorePageExtensionBodyTail.
        /// </summary>
        internal static readonly IgnorePageExtensionBody Instance = new();
    }

    [Serializable]
    internal sealed partial class IgnorePageExtensionBodyTail
        : OptimizedClosures.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit> {
        /// <summary>
        /// Set from the constructor's parent argument, so it refers to the IgnorePageExtensionBody
        /// that made this object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IgnorePageExtensionBody owner;

        public NodePath ctx;

        public Folded<Property, Unit> pacc;

        /// <summary>
        /// Each Opt field keeps the FSharpOption exactly as passed, including None, so which
        /// sections existed stays visible to whatever reads these fields.
        /// </summary>
        public FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt;

        public FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt;

        public FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt;

        [DebuggerNonUserCode]
        internal IgnorePageExtensionBodyTail(IgnorePageExtensionBody parent, NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt,
            FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt,
            FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt) {
            // The constructor's parent argument is stored under the field name owner, while the
            // other arguments go to fields of the same name.
            owner = parent;
            this.ctx = ctx;
            this.pacc = pacc;
            this.pelaccOpt = pelaccOpt;
            this.peaaccOpt = peaaccOpt;
            this.pvaccOpt = pvaccOpt;
        }
    }
}
