/*
 * Combines the per-part results of a fold over report and report-extension declarations into one
 * optional NodePath. ReportBodyPath and ReportExtensionBodyPath are curried closures. Given a
 * context path and accumulators for properties, dataset, a page-like tuple and rendering, each
 * returns a second closure that stores those five values and waits for the labels and code
 * accumulators. ReportBodyRestPath then returns the first accumulator Result that is Some,
 * checking them in a fixed order. ReportPath takes five arguments and returns only the Result of
 * the body accumulator. ReportBodyPath, ReportPath and ReportExtensionBodyPath are each reached
 * through a shared Instance field, and the per-call values live in the rest closures built on each
 * call.
 */
namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
    internal sealed partial class ReportBodyPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>>
    {
        // Overrides the five-argument Invoke of the FSharp.Core OptimizedClosures base. A caller
        // that supplies all five arguments at once gets the rest closure directly, without
        // building a chain of one-argument closures. Each call allocates a new ReportBodyRestPath,
        // so closures from different calls keep their accumulators apart.
        [global::System.Diagnostics.DebuggerNonUserCode]
        public override global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> pacc, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> dsacc, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> rpacc, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> reacc)
        {
            // F# curried closure over the first five arguments. It returns a ReportBodyRestPath that waits for
            // the labels and code accumulators before choosing the location. The ctx and parent
            // references are carried along, but the choice in ReportBodyRestPath reads only the accumulators.
            return new ReportBodyRestPath(
                this,
                ctx,
                pacc,
                dsacc,
                rpacc,
                reacc
            );
        }

        // Each call stores its arguments in the ReportBodyRestPath it returns, not in this object,
        // so one shared instance can serve every call.
        internal static readonly ReportBodyPath Instance =
              new ReportBodyPath()
            ;
    }

    /// <summary>
    /// Second stage of the curried ReportBodyPath. It derives from the two-argument
    /// OptimizedClosures base, so it is the labels-to-code-to-result function that
    /// ReportBodyPath.Invoke declares as its return type. It holds the five captured values and,
    /// once given labels and code, returns one path chosen from six sources.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportBodyRestPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Vallavan.Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// Holds the ReportBodyPath that created this closure, and the attribute hides it from
        /// debugger variable views. Invoke never reads it, so the chosen path does not depend on
        /// it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.NodePathExtensions.ReportBodyPath parent;

        /// <summary>
        /// Context path from the first stage. If every accumulator's Result is ValueNone, Invoke
        /// returns ValueNone and does not fall back to this value.
        /// </summary>
        public global::Vallavan.Semantics.NodePath ctx;

        /// <summary>
        /// Property accumulator, the only captured accumulator not wrapped in an option. Its Result
        /// is the first candidate, so it wins whenever it is Some.
        /// </summary>
        public global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> pacc;
        
        /// <summary>
        /// Dataset accumulator as an F# option, where null means None. It is second in the order
        /// and is skipped entirely when null.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> dsacc;

        /// <summary>
        /// Accumulator over the page-like tuple of property, optional layout, optional actions,
        /// code tuple, identifier and positions. It is third in the order, and null means it is
        /// absent.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> rpacc;

        /// <summary>
        /// Rendering accumulator, fourth in the order. It outranks the labels and code accumulators
        /// that arrive later as Invoke arguments.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> reacc;

        /// <summary>
        /// Stores each argument as given, with no checks. Null option arguments are expected,
        /// because they stand for None and Invoke tests for them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportBodyRestPath(global::Vallavan.Prism.NodePathExtensions.ReportBodyPath parent,
        global::Vallavan.Semantics.NodePath ctx,
        global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> pacc,
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> dsacc,
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> rpacc,
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> reacc)
        {
            // Fields are assigned once here and never changed, so a ReportBodyRestPath value fixes the first four
            // sources for any later call.
            this.parent =
            parent;
            // Stored alongside the accumulators even though the selection in Invoke does not use
            // it.
            this.ctx =
            ctx;
            this.pacc =
            pacc;
            // A null here makes Invoke skip the dataset step.
            this.dsacc =
            dsacc;
            // A null here makes Invoke skip the page-tuple step.
            this.rpacc =
            rpacc;
            // A null here makes Invoke skip the rendering step.
            this.reacc =
            reacc;
        }

        /// <summary>
        /// Returns the first Some among pacc, dsacc, rpacc, reacc, lsacc and cacc, in that order.
        /// For example, suppose pacc gives ValueNone, dsacc is null, rpacc holds Some(pageA) and
        /// reacc holds Some(renderB). Then path stays ValueNone through the dataset step, becomes
        /// pageA at the page step, and keeps pageA at every later step, so pageA is returned. If
        /// all six are empty, cacc.Result supplies ValueNone.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> lsacc, global::Vallavan.Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> cacc)
        {
            // Starts from the property result. Because it is a value option it may be ValueNone,
            // which lets the later steps fill it in.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> path = this.pacc.Result;
            // FSharpOption None is represented as null, so this checks for Some. Value is read
            // only inside the branch.
            if (this.dsacc != null)
            {
                // The dataset Result is read even when path is already Some; only the choice on
                // the next line depends on path.
                global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> dataSetPath = this.dsacc.Value.Result;
                // Replaces path only while it is still empty, so an earlier Some is never
                // overwritten by a later source.
                path = path.IsSome ? path : dataSetPath;
            }

            // Same null-as-None test as for the dataset, applied to the page-tuple accumulator.
            if (this.rpacc != null)
            {
                global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> pagePath = this.rpacc.Value.Result;
                // The page result counts only if neither the property nor the dataset gave a path.
                path = path.IsSome ? path : pagePath;
            }

            // Rendering is the last of the captured option sources.
            if (this.reacc != null)
            {
                global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> renderingPath = this.reacc.Value.Result;
                // By this point path is taken from rendering only if the property, dataset and
                // page steps were all empty.
                path = path.IsSome ? path : renderingPath;
            }

            // The labels accumulator comes in as an argument rather than a field. It can be null
            // (None) and ranks after all four captured sources.
            if (lsacc != null)
            {
                // Value is reached only after the null test above.
                global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> labelsPath = lsacc.Value.Result;
                // Labels fill path only when every earlier source was ValueNone.
                path = path.IsSome ? path : labelsPath;
            }

            // The code accumulator is not optional, so it is the final fallback. It is read
            // without a null test.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> codePath = cacc.Result;
            // Whatever cacc.Result holds, Some or ValueNone, is returned as is when no earlier
            // source matched. So the whole method yields ValueNone only when all six are empty.
            return path.IsSome ? path : codePath;
        }
    }

    /// <summary>
    /// Five-argument closure over a context path, an int, a string, the folded body tuple and a
    /// position array. Only the body accumulator affects the result, so ctx, id, name and p never
    /// change the returned path.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, int, string, global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.DataSet>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Rendering>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Labels>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportPath()
        {
        }

        // The body tuple holds a property, optional dataset, optional page tuple, optional
        // rendering, optional labels and a code tuple. These match the six sources
        // ReportBodyRestPath ranks, but only the already folded Result of the whole tuple is used
        // here.
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, int id, string name, global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.DataSet>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Rendering>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Labels>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> rbacc, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
        {
            // There is no fallback, so a ValueNone body result is returned as ValueNone.
            return rbacc.Result;
        }

        // ReportPath declares no instance fields, so one shared object serves every call.
        internal static readonly ReportPath Instance =
              new ReportPath()
            ;
    }

    /// <summary>
    /// Page-extension counterpart of ReportBodyPath. It takes dataset changes and extension layout and actions
    /// in place of the page's dataset, layout and actions, and keeps the same curried shape so both
    /// kinds of definition fold the same way.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportExtensionBodyPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>>
    {
        // Parameterless; callers use the shared Instance below.
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportExtensionBodyPath()
        {
        }

        // Captures the same five slots as ReportBodyPath.Invoke, but the dataset slot takes a
        // DataSetChanges accumulator. The page-like tuple carries PageExtensionLayout and
        // PageExtensionActions. The return type is identical, so callers get the same kind of
        // labels-then-code function from either closure.
        [global::System.Diagnostics.DebuggerNonUserCode]
        public override global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> pacc, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> dscacc, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> rpeacc, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> reacc)
        {
            // Captures the first five arguments, and the returned ReportExtensionBodyRestPath waits for the labels and
            // code accumulators.
            return new ReportExtensionBodyRestPath(
                this,
                ctx,
                pacc,
                dscacc,
                rpeacc,
                reacc
            );
        }

        // ReportExtensionBodyPath declares no fields; each call's values go into a new
        // ReportExtensionBodyRestPath, so calls do not affect each other.
        internal static readonly ReportExtensionBodyPath Instance =
              new ReportExtensionBodyPath()
            ;
    }

    [global::System.Serializable]
    internal sealed partial class ReportExtensionBodyRestPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>>, global::Vallavan.Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// Holds the closure that built this instance. It is named owner here, though the
        /// constructor parameter is named parent, and the attribute hides it from debugger views.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.NodePathExtensions.ReportExtensionBodyPath owner;

        /// <summary>
        /// Context path handed over from the first stage.
        /// </summary>
        public global::Vallavan.Semantics.NodePath ctx;

        /// <summary>
        /// Property accumulator; unlike the other captured accumulators it is not wrapped in an
        /// option.
        /// </summary>
        public global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> pacc;
        
        /// <summary>
        /// Dataset-changes accumulator, an F# option where null stands for None.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> dscacc;

        /// <summary>
        /// Accumulator over the extension tuple of property, optional PageExtensionLayout, optional
        /// PageExtensionActions, code tuple, identifier and positions. Null means None.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> rpeacc;

        /// <summary>
        /// Rendering accumulator, with the same type as the matching field of ReportBodyRestPath.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> reacc;

        /// <summary>
        /// Takes the same six values in the same order as the ReportBodyRestPath constructor. Only
        /// the dataset and page-tuple types differ.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportExtensionBodyRestPath(global::Vallavan.Prism.NodePathExtensions.ReportExtensionBodyPath parent,
        global::Vallavan.Semantics.NodePath ctx,
        global::Vallavan.Folder.Folded<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> pacc,
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> dscacc,
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<global::System.Tuple<Vallavan.Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> rpeacc,
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>> reacc)
        {
            // The parent closure is stored as owner. It is the ReportExtensionBodyPath that built this instance.
            this.owner =
            parent;
            // Context path is copied unchanged from the first-stage call.
            this.ctx =
            ctx;
            this.pacc =
            pacc;
            // Stored as given, null included, since null stands for None.
            this.dscacc =
            dscacc;
            // Stored as given, null included, for the same reason as dscacc.
            this.rpeacc =
            rpeacc;
            this.reacc =
            reacc;
        }
    }
}
