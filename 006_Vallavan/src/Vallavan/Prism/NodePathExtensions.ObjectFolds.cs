/*
 * Merges the results of folds over the parts of report-extension and table syntax nodes into one
 * optional NodePath, by taking the first accumulator whose Result is present in a fixed order. The
 * types are curried F# closure objects. An entry class such as TableBodyPath or
 * ReportExtensionPath is used through its shared Instance, takes the context and the folded
 * accumulators, and returns a second closure that keeps them in fields until the last argument
 * arrives. Each merging Invoke walks its accumulators in declaration order, treats a null
 * FSharpOption as absent, and keeps an earlier value once one is present, so earlier parts outrank
 * later ones. The code-section accumulator cacc is consulted last in both merges.
 */
using Vallavan.Syntax;
using Vallavan.Semantics;
using System;
namespace Vallavan.Prism
{
    public static partial class NodePathExtensions
    {
        internal sealed partial class ReportExtensionBodyRestPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>>, Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>
        {
            /// <summary>
            /// Returns the first present Result among, in order, the captured pacc, dscacc, rpeacc
            /// and reacc, then the argument lsacc, then cacc. pacc and cacc are plain Folded values
            /// and are read unconditionally, while the other four are options that are skipped when
            /// null. Example: pacc gives ValueNone, dscacc is null, rpeacc gives Some P1 and reacc
            /// gives Some P2. The result is then Some P1, and neither P2 nor cacc's value is
            /// chosen.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> lsacc, Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> cacc)
            {
                // The locals a to e are reused as scratch holders. e, d and c are later
                // overwritten with other accumulators' results, so a name does not stay tied to
                // one stage of the chain.
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> a;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> c;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> d;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> e;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.DataSetChanges, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> f;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> g;
                Folder.Folded<Syntax.DataSetChanges, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> i;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> k;
                Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> l;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> m;
                Folder.Folded<Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> n;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> o;
                Folder.Folded<Syntax.Labels, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> p;
                // Copies the captured fields into locals once, so the chain below reads each field
                // a single time.
                Folder.Folded<Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> t = this.pacc;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.DataSetChanges, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> v = this.dscacc;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> w = this.rpeacc;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.Rendering, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> x = this.reacc;
                // Stage one: the property accumulator's result is the starting candidate. It is
                // dereferenced without a null check, so pacc has to be non-null when Invoke runs.
                e = t.Result;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> y;
                // F# represents None as null, so a missing data-set-changes accumulator leaves the
                // candidate unchanged.
                if ((object)(v) == null)
                {
                    y = e;
                }
                else
                {
                    f = v;
                    // Value is read only after the null test, so f is always a Some here.
                    i = f.Value;
                    g = i.Result;
                    // The data-set-changes result replaces the candidate only when the property
                    // result is ValueNone; a present earlier value always wins.
                    if (e.IsNone)
                    {
                        y = g;
                    }
                    else
                    {
                        y = e;
                    }
                }
                d = y;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> ac;
                // The optional request-page-extension accumulator is merged by the same
                // first-present rule.
                if ((object)(w) == null)
                {
                    ac = d;
                }
                else
                {
                    k = w;
                    l = k.Value;
                    // This Result is read before the IsNone test, so it is evaluated even when d
                    // already holds a value; it is simply not chosen then.
                    e = l.Result;
                    if (d.IsNone)
                    {
                        ac = e;
                    }
                    else
                    {
                        ac = d;
                    }
                }
                c = ac;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> @as;
                // Third optional stage, for the rendering accumulator, with the same skip-if-null
                // and keep-earlier rule.
                if ((object)(x) == null)
                {
                    @as = c;
                }
                else
                {
                    m = x;
                    n = m.Value;
                    d = n.Result;
                    if (c.IsNone)
                    {
                        @as = d;
                    }
                    else
                    {
                        @as = c;
                    }
                }
                b = @as;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> by;
                // The labels accumulator comes in as the Invoke argument lsacc rather than a
                // captured field, but it is merged by the same rule.
                if ((object)(lsacc) == null)
                {
                    by = b;
                }
                else
                {
                    o = lsacc;
                    p = o.Value;
                    c = p.Result;
                    if (b.IsNone)
                    {
                        by = c;
                    }
                    else
                    {
                        by = b;
                    }
                }
                // a now holds the first present result among the property and the four optional
                // stages, or ValueNone if none had one.
                a = by;
                // cacc's Result is read on every call, even when a is present. It is returned only
                // as the last fallback, so when every earlier part gives ValueNone the result is
                // whatever cacc yields, which may itself be ValueNone.
                b = cacc.Result;
                if (a.IsNone)
                {
                    return b;
                }
                else
                {
                    return a;
                }
            }
        }
        /// <summary>
        /// Curried entry point for object kinds with an id, name and object reference. It only
        /// captures its arguments in a ReportExtensionAtPositions; no search happens until the position array is passed
        /// in.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReportExtensionPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, global::System.Int32, global::System.String, Syntax.ObjectReference, Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.DataSetChanges>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Rendering>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Labels>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>>
        {
            /// <summary>
            /// Instances hold no state, so the single shared instance Instance is enough.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReportExtensionPath() { }
            // Takes the five leading arguments in one call through the OptimizedClosures base, so
            // F# callers avoid building intermediate closures. It then returns the stage that
            // waits for the position array.
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, Syntax.ObjectReference oref, Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.DataSetChanges>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Rendering>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Labels>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> rebacc)
            {
                // Allocates a new ReportExtensionAtPositions on each call, holding this instance
                // as owner together with every argument.
                return new NodePathExtensions.ReportExtensionAtPositions(this, ctx, id, name, oref, rebacc);
            }
            // Created once by the static initializer; callers reach the closure through this field
            // rather than the internal constructor.
            internal static readonly NodePathExtensions.ReportExtensionPath Instance = new NodePathExtensions.ReportExtensionPath();
        }
        /// <summary>
        /// Final stage of the ReportExtensionPath closure, waiting for the position array.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReportExtensionAtPositions : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>
        {
            /// <summary>
            /// Back reference to the ReportExtensionPath that built this closure. It is hidden from
            /// the debugger view and is not read by Invoke.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public NodePathExtensions.ReportExtensionPath owner;
            /// <summary>
            /// The captured fields keep the values passed to ReportExtensionPath.Invoke; only rebacc is read when
            /// the closure runs.
            /// </summary>
            public Vallavan.Semantics.NodePath ctx;
            public int id;
            public string name;
            public Syntax.ObjectReference oref;
            /// <summary>
            /// The folded report-extension body; its Result becomes the value of Invoke.
            /// </summary>
            public Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.DataSetChanges>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Rendering>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Labels>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> rebacc;
            /// <summary>
            /// Stores each argument as given, with no checks. A null rebacc is not detected here
            /// and would only fail when Invoke dereferences it.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReportExtensionAtPositions(NodePathExtensions.ReportExtensionPath a, Vallavan.Semantics.NodePath ctx, int id, string name, Syntax.ObjectReference oref, Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.DataSetChanges>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Rendering>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Labels>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> rebacc)
            {
                this.owner = a;
                this.ctx = ctx;
                this.id = id;
                this.name = name;
                this.oref = oref;
                this.rebacc = rebacc;
            }
            /// <summary>
            /// p completes the curried signature but does not affect the result. Two calls with
            /// different position arrays return the same rebacc.Result.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(global::System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                Folder.Folded<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.DataSetChanges>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Syntax.Property, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, Syntax.Identifier, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Rendering>, global::Microsoft.FSharp.Core.FSharpOption<Syntax.Labels>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> f = this.rebacc;
                return f.Result;
            }
        }
        /// <summary>
        /// Curried entry point for table-like objects: it takes the context and the property,
        /// fields, keys and optional field-group accumulators, then returns a TableBodyRestPath that waits for
        /// the code-section accumulator.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TableBodyPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Fields, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Keys, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>>, global::Microsoft.FSharp.Core.FSharpFunc<Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>>
        {
            /// <summary>
            /// Stateless; the shared instance Instance is used instead of new allocations.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TableBodyPath() { }
            /// <summary>
            /// Five arguments are taken in one call. The sixth, the code-section accumulator cacc,
            /// arrives later through the returned TableBodyRestPath.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::Microsoft.FSharp.Core.FSharpFunc<Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, Folder.Folded<Syntax.Fields, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> facc, Folder.Folded<Syntax.Keys, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> kacc, global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> gacc)
            {
                // Only captures the accumulators; the merge happens in TableBodyRestPath.Invoke.
                return new NodePathExtensions.TableBodyRestPath(this, ctx, pacc, facc, kacc, gacc);
            }
            /// <summary>
            /// Created once by the static initializer and shared by all callers.
            /// </summary>
            internal static readonly NodePathExtensions.TableBodyPath Instance = new NodePathExtensions.TableBodyPath();
        }
        /// <summary>
        /// Holds the table context and the property, fields, keys and optional field-group
        /// accumulators until the code-section accumulator arrives, then merges their results by
        /// taking the first one present.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TableBodyRestPath : global::Microsoft.FSharp.Core.FSharpFunc<Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>
        {
            /// <summary>
            /// Back reference to the creating TableBodyPath; Invoke never reads it.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public NodePathExtensions.TableBodyPath owner;
            /// <summary>
            /// Stored for the closure but not read by Invoke.
            /// </summary>
            public Vallavan.Semantics.NodePath ctx;
            public Folder.Folded<Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> pacc;
            public Folder.Folded<Syntax.Fields, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> facc;
            public Folder.Folded<Syntax.Keys, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> kacc;
            /// <summary>
            /// An F# option: null (None) makes Invoke skip the field-group stage entirely.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> gacc;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TableBodyRestPath(NodePathExtensions.TableBodyPath a, Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, Folder.Folded<Syntax.Fields, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> facc, Folder.Folded<Syntax.Keys, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> kacc, global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> gacc)
            {
                this.owner = a;
                this.ctx = ctx;
                this.pacc = pacc;
                this.facc = facc;
                this.kacc = kacc;
                this.gacc = gacc;
            }
            /// <summary>
            /// The result order is property, fields, keys, field groups, then code section.
            /// Example: pacc and facc give ValueNone, kacc gives Some K and gacc is null. The chain
            /// settles on Some K, and cacc's value is read but not returned.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Folder.Folded<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> cacc)
            {
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> a;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> c;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> d;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> e;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> f;
                Folder.Folded<Syntax.FieldGroups, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> i;
                Folder.Folded<Syntax.Property, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> m = this.pacc;
                Folder.Folded<Syntax.Fields, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> n = this.facc;
                Folder.Folded<Syntax.Keys, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> o = this.kacc;
                global::Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>> q = this.gacc;
                // Unlike the later stages, facc's Result is read only when the property result is
                // ValueNone, so a present property result leaves the fields accumulator
                // unevaluated.
                e = m.Result;
                d = e;
                if (e.IsNone)
                {
                    d = n.Result;
                }
                c = d;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> r;
                // The keys accumulator is likewise read only when both earlier results are
                // ValueNone.
                if (c.IsNone)
                {
                    r = o.Result;
                }
                else
                {
                    r = c;
                }
                b = r;
                global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> s;
                // When the field-group option is present, its Result is read even if b already
                // holds a value. It is chosen only when b is ValueNone.
                if ((object)(q) == null)
                {
                    s = b;
                }
                else
                {
                    f = q;
                    i = f.Value;
                    c = i.Result;
                    if (b.IsNone)
                    {
                        s = c;
                    }
                    else
                    {
                        s = b;
                    }
                }
                a = s;
                // cacc is read on every call and returned only when all four earlier stages gave
                // ValueNone.
                b = cacc.Result;
                if (a.IsNone)
                {
                    return b;
                }
                else
                {
                    return a;
                }
            }
        }
        /// <summary>
        /// Curried entry point for tables that take an id, a name, a folded table body and a folded
        /// system-field list. It only captures these in a TableAtPositions, which runs once the position array
        /// is supplied.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TablePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, global::System.Int32, global::System.String, Folder.Folded<global::System.Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, global::Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<Syntax.SystemField>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>>
        {
            /// <summary>
            /// Stateless, so the single shared instance Instance is used.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TablePath() { }
            /// <summary>
            /// tbacc is the fold over the whole table-body tuple (property, fields, keys, optional
            /// field groups and code section), and sfsacc is the fold over the system-field list.
            /// Both are handed on unchanged.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, Folder.Folded<global::System.Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, global::Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> tbacc, Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<Syntax.SystemField>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sfsacc)
            {
                // Defers all work to TableAtPositions by passing along every argument and this instance.
                return new NodePathExtensions.TableAtPositions(this, ctx, id, name, tbacc, sfsacc);
            }
            /// <summary>
            /// Created once by the static initializer and shared by all callers.
            /// </summary>
            internal static readonly NodePathExtensions.TablePath Instance = new NodePathExtensions.TablePath();
        }

        /// <summary>
        /// The table step built by TablePath, waiting for the position array.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TableAtPositions : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>
        {
            /// <summary>
            /// The TablePath that created this closure; Invoke does not read it.
            /// </summary>
            public NodePathExtensions.TablePath parent;
            public Vallavan.Semantics.NodePath ctx;
            public int id;
            public string name;
            public Folder.Folded<global::System.Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, global::Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> tbacc;
            public Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<Syntax.SystemField>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sfsacc;

            /// <summary>
            /// Only assigns fields. Nothing is validated or evaluated here, and tbacc and sfsacc
            /// are not touched until Invoke passes them on.
            /// </summary>
            internal TableAtPositions(NodePathExtensions.TablePath parent, Vallavan.Semantics.NodePath ctx, int id, string name, Folder.Folded<global::System.Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, global::Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, global::System.Collections.Immutable.ImmutableArray<Syntax.Position>>>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> tbacc, Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<Syntax.SystemField>, global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sfsacc)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.id = id;
                this.name = name;
                this.tbacc = tbacc;
                this.sfsacc = sfsacc;
            }

            /// <summary>
            /// Unlike the report-extension step, this one uses the position array. p is passed,
            /// with every captured value except parent, to N_TableBody_Some, and that call's return
            /// value is the result.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(global::System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                return NodePathExtensions.N_TableBody_Some(ctx, id, name, tbacc, sfsacc, p);
            }
        }
    }
}
