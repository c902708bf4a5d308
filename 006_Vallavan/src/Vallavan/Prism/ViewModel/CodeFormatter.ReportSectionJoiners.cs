/*
 * Builds one flat sequence of Container values by joining the separately folded results of a
 * node's sections, and does the same for an extension form whose dataset and page types differ. A
 * five-argument factory closure receives a node path, the folded properties and the optional
 * folded dataset, page-like and rendering sections. It returns a joiner closure that still needs
 * the optional labels and the folded code section. When that joiner runs, it appends each present
 * section after the properties in a fixed order and ends with the code section. ResultSelector
 * ignores a node's path, id, name and positions and passes the body's folded result through. The
 * two factories and the selector each expose one shared static Instance.
 */
namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        internal sealed partial class ContainerJoinFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Labels, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>>
        {
            // Takes the first five arguments of the curried join in one call and returns a
            // ContainerJoiner holding them, so nothing is concatenated yet. The result still needs
            // the optional labels and the folded code section. ContainerJoiner is itself a
            // two-argument optimized closure, so a caller that applies both remaining arguments
            // together reaches its two-argument Invoke directly, without building an intermediate
            // one-argument closure.
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Labels, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> dsacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> rpacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> reacc)
            {
                // The factory passes itself along with the five values. No argument is unwrapped
                // or enumerated here, so a None option is stored as null and only tested when the
                // joiner runs.
                return new Vallavan.Prism.ViewModel.CodeFormatter.ContainerJoiner(this, ctx, pacc, dsacc, rpacc, reacc);
            }

            // The factory keeps no per-call state, so this single object serves every call and
            // each call gets its own joiner.
            internal static readonly Vallavan.Prism.ViewModel.CodeFormatter.ContainerJoinFactory Instance = new Vallavan.Prism.ViewModel.CodeFormatter.ContainerJoinFactory();
        }

        /// <summary>
        /// Holds the five values bound by ContainerJoinFactory and finishes the join once it
        /// receives the labels and code-section accumulators. It is marked Serializable, so its
        /// captured fields are serialized together with the closure.
        /// </summary>
        [System.Serializable()]
        internal sealed class ContainerJoiner : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Labels, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>
        {
            /// <summary>
            /// Back reference to the factory that created this joiner; it is hidden from debugger
            /// variable views.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.CodeFormatter.ContainerJoinFactory Factory;

            /// <summary>
            /// Path value passed to the factory together with the section accumulators.
            /// </summary>
            public Vallavan.Semantics.NodePath ctx;

            /// <summary>
            /// Folded properties; unlike the other captured sections this one is not optional, and
            /// its Result always opens the joined sequence.
            /// </summary>
            public Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc;

            /// <summary>
            /// Folded dataset section, or null when the F# option is None, in which case no dataset
            /// containers are added.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> dsacc;

            /// <summary>
            /// Folded page-like section whose source tuple holds properties, an optional layout,
            /// optional actions, the code-member tuple, an identifier and positions; null when the
            /// option is None.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> rpacc;

            /// <summary>
            /// Folded rendering section; null when the option is None.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> reacc;

            /// <summary>
            /// Only stores the arguments. No option is unwrapped or checked, so None stays as null
            /// in the fields until Invoke tests it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ContainerJoiner(Vallavan.Prism.ViewModel.CodeFormatter.ContainerJoinFactory factory, Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSet, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> dsacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> rpacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> reacc)
            {
                // Each field is set once here and only read by Invoke, so repeated calls on the
                // same joiner use the same captured sections in the same order.
                this.Factory = factory;
                this.ctx = ctx;
                this.pacc = pacc;
                this.dsacc = dsacc;
                this.rpacc = rpacc;
                this.reacc = reacc;
            }

            /// <summary>
            /// Builds the result as a chain of appends in a fixed order: properties, dataset,
            /// page-like section, rendering, labels, then code. An absent option leaves the chain
            /// unchanged. For example, with properties [A, B], no dataset, page-like [C], no
            /// rendering, labels [D] and code [E], the result enumerates A, B, C, D, E. Seq.append
            /// is lazy, so no section is enumerated here; each one is walked only when the caller
            /// enumerates the returned sequence, and again on every later enumeration.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Labels, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> lsacc, Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> cacc)
            {
                // The chain starts from the properties, and every other section is appended after
                // them.
                System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container> properties = this.pacc.Result;

                System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container> withDataSet;
                // F# represents None as null at runtime, so this null test is the None case; Value
                // is read only in the else branch, where it is known to be Some.
                if (this.dsacc == null)
                {
                    // With no dataset, the properties pass on unchanged instead of having an empty
                    // sequence appended.
                    withDataSet = properties;
                }
                else
                {
                    // Dataset containers follow the properties.
                    withDataSet = Microsoft.FSharp.Collections.SeqModule.Append<Vallavan.Prism.ViewModel.CodeFormatter.Container>(properties, this.dsacc.Value.Result);
                }

                System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container> withRequestPage;
                // Page-like containers go after the dataset ones, or straight after the properties
                // when the dataset was None.
                if (this.rpacc == null)
                {
                    withRequestPage = withDataSet;
                }
                else
                {
                    // Appended to whichever chain the dataset step produced, so the order of the
                    // earlier sections is kept.
                    withRequestPage = Microsoft.FSharp.Collections.SeqModule.Append<Vallavan.Prism.ViewModel.CodeFormatter.Container>(withDataSet, this.rpacc.Value.Result);
                }

                System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container> withRendering;
                // Rendering output comes after both optional sections above, whether or not either
                // was present.
                if (this.reacc == null)
                {
                    withRendering = withRequestPage;
                }
                else
                {
                    // Extends the chain again without enumerating anything.
                    withRendering = Microsoft.FSharp.Collections.SeqModule.Append<Vallavan.Prism.ViewModel.CodeFormatter.Container>(withRequestPage, this.reacc.Value.Result);
                }

                System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container> withLabels;
                // Labels are an argument of this call rather than a captured field, but None is
                // handled in the same way as for the captured options.
                if (lsacc == null)
                {
                    withLabels = withRendering;
                }
                else
                {
                    // Labels come after rendering and before the code section.
                    withLabels = Microsoft.FSharp.Collections.SeqModule.Append<Vallavan.Prism.ViewModel.CodeFormatter.Container>(withRendering, lsacc.Value.Result);
                }

                // The code section is not optional, so it is always appended and always ends the
                // sequence. If every option is None, the result is just the properties followed by
                // the code containers.
                return Microsoft.FSharp.Collections.SeqModule.Append<Vallavan.Prism.ViewModel.CodeFormatter.Container>(withLabels, cacc.Result);
            }
        }

        /// <summary>
        /// Five-argument function that returns the folded body's Result and ignores the path, id,
        /// name and positions. Whatever containers the body fold produced become the output as they
        /// are, with nothing added, dropped or reordered.
        /// </summary>
        [System.Serializable()]
        internal sealed class ResultSelector : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, string, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.DataSet>, Microsoft.FSharp.Core.FSharpOption<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Rendering>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Labels>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>
        {
            /// <summary>
            /// The selector has no fields, so the constructor has nothing to set; the shared
            /// Instance is built with it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ResultSelector()
            {
            }

            /// <summary>
            /// Only rbacc is read, so changing ctx, id, name or p never changes the output. The
            /// body's source tuple holds properties, an optional dataset, an optional page-like
            /// tuple, an optional rendering, optional labels and the code tuple, which are the same
            /// pieces ContainerJoiner joins.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.DataSet>, Microsoft.FSharp.Core.FSharpOption<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Rendering>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Labels>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> rbacc, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
            {
                // Nothing is enumerated here; the caller decides when, and how often, the sequence
                // is walked.
                return rbacc.Result;
            }

            /// <summary>
            /// The selector is stateless, so one shared instance serves every call.
            /// </summary>
            internal static readonly Vallavan.Prism.ViewModel.CodeFormatter.ResultSelector Instance = new Vallavan.Prism.ViewModel.CodeFormatter.ResultSelector();
        }

        /// <summary>
        /// Counterpart of ContainerJoinFactory for the extension form. The second optional section
        /// is a folded DataSetChanges, and the page-like section carries PageExtensionLayout and
        /// PageExtensionActions instead of PageLayout and PageActions. The two remaining curried
        /// arguments, optional labels and the folded code section, have the same types as before,
        /// so the resulting joiner takes the same inputs.
        /// </summary>
        [System.Serializable()]
        internal sealed class ChangesJoinFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Labels, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>>
        {
            // The factory has no fields, so the constructor has nothing to set; the shared
            // Instance is built with it.
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ChangesJoinFactory()
            {
            }

            // Binds the five arguments into a ChangesJoiner and returns it, leaving labels and the
            // code section to be supplied later. Nothing is unwrapped, checked or enumerated at
            // this point.
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Labels, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> dscacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> rpeacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> reacc)
            {
                // The argument order matches the ChangesJoiner constructor: the factory itself,
                // then path, properties, dataset changes, page-extension section and rendering.
                return new Vallavan.Prism.ViewModel.CodeFormatter.ChangesJoiner(this, ctx, pacc, dscacc, rpeacc, reacc);
            }

            // The factory keeps no per-call state, so this single object serves every call.
            internal static readonly Vallavan.Prism.ViewModel.CodeFormatter.ChangesJoinFactory Instance = new Vallavan.Prism.ViewModel.CodeFormatter.ChangesJoinFactory();
        }

        [System.Serializable()]
        internal sealed partial class ChangesJoiner : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Labels, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>>, Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>
        {
            /// <summary>
            /// One partially applied changes join, holding the five bound values; this back
            /// reference to the creating factory is hidden from debugger views.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.CodeFormatter.ChangesJoinFactory Factory;

            /// <summary>
            /// Path value passed to the factory.
            /// </summary>
            public Vallavan.Semantics.NodePath ctx;

            /// <summary>
            /// Folded properties; like pacc in ContainerJoiner, this section is not optional.
            /// </summary>
            public Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc;

            /// <summary>
            /// Folded dataset changes, or null when the option is None.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> dscacc;

            /// <summary>
            /// Folded page-extension section, or null for None. Its source tuple mirrors the one in
            /// ContainerJoiner, with extension layout and actions in place of page layout and
            /// actions.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> rpeacc;

            /// <summary>
            /// Folded rendering, or null for None; it has the same type as in ContainerJoiner.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> reacc;

            /// <summary>
            /// Stores the arguments as given. Options are not unwrapped, so None stays as null in
            /// the fields.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ChangesJoiner(Vallavan.Prism.ViewModel.CodeFormatter.ChangesJoinFactory factory, Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.DataSetChanges, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> dscacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> rpeacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.Rendering, System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeFormatter.Container>>> reacc)
            {
                // Each field is assigned once here, so a joiner always carries the sections it was
                // created with.
                this.Factory = factory;
                this.ctx = ctx;
                this.pacc = pacc;
                this.dscacc = dscacc;
                this.rpeacc = rpeacc;
                this.reacc = reacc;
            }
        }
    }

}
