/*
 * Models six kinds of flow query as an F#-style discriminated union: an abstract base holding an
 * integer tag, with one nested subclass per case that carries that case's data. Callers create
 * cases through the static New* factories and branch on Tag or the Is* properties. The base
 * answers per-case questions (flow direction, source or target declaration, origin graph node,
 * telemetry kind, titles) by switching on the tag and downcasting this to the matching subclass.
 * Origin lookup and title rendering take a WorkspaceSymbolIndex, and the node lookup also takes an
 * ICodeGraphService, as arguments. The nested *DebugView classes only expose case fields to the
 * debugger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.License;
using FlowDirection = Vallavan.License.FlowDirection;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    /// <summary>A discriminated union of six user-selectable flow scenarios.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [NoEquality]
    [NoComparison]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class FlowScenario
    {
        /// <summary>
        /// Case number from 0 to 5, in declaration order: InboundFlows, OutboundFlows,
        /// ShortestPath, ShortestCycle, ReachableCommitting, ReachableRimding. Each case subclass
        /// sets it once through base(n). Every switch below downcasts this to the subclass that
        /// matches the tag, and several send any unlisted tag to their default branch, so a tag
        /// that disagreed with the runtime subclass would throw InvalidCastException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Keeps the fields, properties and nested case types of FlowScenario when the assembly is
        /// trimmed, because F# %A printing in ToString and the debugger display reaches them by
        /// reflection. The constructor is internal, so only this assembly can add cases; outside
        /// code uses the New* factories.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
        [DebuggerNonUserCode]
        internal FlowScenario(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Factory for tag 0. It returns the base type, so callers recover the case through Tag,
        /// IsInboundFlows or a type test. A None mode is stored as given.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        public static FlowScenario NewInboundFlows(DeclarationReference _target, FSharpOption<InboundFlowFilterMode> _mode) => new InboundFlows(_target, _mode);

        /// <summary>
        /// True only for tag 0. The Is* properties compare the stored tag and never inspect the
        /// runtime type.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsInboundFlows
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag == 0;
            }
        }

        /// <summary>
        /// Factory for tag 1, the outbound counterpart: its declaration is the flow's source rather
        /// than its target.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        public static FlowScenario NewOutboundFlows(DeclarationReference _source, FSharpOption<OutboundFlowFilterMode> _mode) => new OutboundFlows(_source, _mode);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsOutboundFlows
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag == 1;
            }
        }

        /// <summary>
        /// Factory for tag 2, the only case built from two NodeDescriptor values. Each descriptor
        /// carries a node Id and an optional DeclarationReference, so either end of the path may
        /// have no declaration.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerNonUserCode]
        public static FlowScenario NewShortestPath(NodeDescriptor _source, NodeDescriptor _target) => new ShortestPath(_source, _target);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsShortestPath
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag == 2;
            }
        }

        /// <summary>
        /// Factory for tag 3. It stores the declaration the cycle runs through, together with the
        /// cycle as an F# list of Int32 values.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        [DebuggerNonUserCode]
        public static FlowScenario NewShortestCycle(DeclarationReference _source, FSharpList<Int32> _cycle) => new ShortestCycle(_source, _cycle);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsShortestCycle
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag == 3;
            }
        }

        /// <summary>
        /// Factory for tag 4. It pairs the starting declaration with a FindFlowsResultSet supplied
        /// by the caller.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        [DebuggerNonUserCode]
        public static FlowScenario NewReachableCommitting(DeclarationReference _source, FindFlowsResultSet _resultSet) => new ReachableCommitting(_source, _resultSet);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsReachableCommitting
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag == 4;
            }
        }

        /// <summary>
        /// Factory for tag 5, the only case with four fields: the start declaration, an Int32 table
        /// identifier that Title formats through WorkspaceSymbolIndex.Format, a result set, and a
        /// dictionary from Int32 keys to untyped objects.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        [DebuggerNonUserCode]
        public static FlowScenario NewReachableRimding(DeclarationReference _source, Int32 _table, FindFlowsResultSet _resultSet, IReadOnlyDictionary<Int32, System.Object> _descriptors) => new ReachableRimding(_source, _table, _resultSet, _descriptors);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsReachableRimding
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag == 5;
            }
        }

        /// <summary>
        /// Raw case number. It matches the CompilationMapping index on each New* factory and case
        /// class; the Is* properties are the single-case tests.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Int32 Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Backs the DebuggerDisplay attribute on the base class and on every case class. The nq
        /// specifier drops the quotes from the returned string.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Builds an F# printf formatter for %A structured output and applies it to this, so
            // the text names the case and lists its fields.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowScenario, string>>(new PrintfFormat<FSharpFunc<FlowScenario, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // Uses the same structured %A rendering as the debugger display, with the %+A flags,
            // so logs and interpolated strings show the case and its field values.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowScenario, string>>(new PrintfFormat<FSharpFunc<FlowScenario, string>, Unit, string, string, FlowScenario>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Flow direction of the scenario: Inbound for InboundFlows, None for ShortestPath, and
        /// Outbound for the other four cases. F# represents None as null here, so callers test the
        /// result against null or use IsSome.
        /// </summary>
        public FSharpOption<FlowDirection> TryDirection
        {
            get
            {
                // Tags 3, 4 and 5 share Outbound with tag 1.
                switch (this._tag)
                {
                    case 0:
                        {
                            return FSharpOption<FlowDirection>.Some(FlowDirection.Inbound);
                        }
                    case 1:
                        {
                            return FSharpOption<FlowDirection>.Some(FlowDirection.Outbound);
                        }
                    case 2:
                        {
                            return null;
                        }
                    case 3:
                        {
                            return FSharpOption<FlowDirection>.Some(FlowDirection.Outbound);
                        }
                    case 4:
                        {
                            return FSharpOption<FlowDirection>.Some(FlowDirection.Outbound);
                        }
                    // Tag 5 (ReachableRimding) lands here, as would any tag outside 0 to 5.
                    default:
                        {
                            return FSharpOption<FlowDirection>.Some(FlowDirection.Outbound);
                        }
                }
            }
        }

        /// <summary>
        /// Only InboundFlows exposes a target declaration. Every other case returns None, including
        /// ShortestPath, whose target NodeDescriptor may hold a declaration.
        /// </summary>
        public FSharpOption<DeclarationReference> TryTargetDeclarationReference
        {
            get
            {
                switch (this._tag)
                {
                    case 0:
                        {
                            return FSharpOption<DeclarationReference>.Some(((InboundFlows)this)._target);
                        }
                    case 1:
                        {
                            return null;
                        }
                    case 2:
                        {
                            return null;
                        }
                    case 3:
                        {
                            return null;
                        }
                    case 4:
                        {
                            return null;
                        }
                    default:
                        {
                            return null;
                        }
                }
            }
        }

        /// <summary>
        /// Declaration the scenario starts from. InboundFlows gives None; tags 1, 3, 4 and 5 wrap
        /// their stored source; ShortestPath gives the optional reference carried by its source
        /// NodeDescriptor.
        /// </summary>
        public FSharpOption<DeclarationReference> TrySourceDeclarationReference
        {
            get
            {
                switch (this._tag)
                {
                    case 0:
                        {
                            return null;
                        }
                    case 1:
                        {
                            return FSharpOption<DeclarationReference>.Some(((OutboundFlows)this)._source);
                        }
                    case 2:
                        {
                            // Returned without wrapping because
                            // NodeDescriptor.DeclarationReference is already an FSharpOption. A
                            // source node without a declaration therefore yields None, even though
                            // the case has a source.
                            return ((ShortestPath)this)._source.DeclarationReference;
                        }
                    case 3:
                        {
                            return FSharpOption<DeclarationReference>.Some(((ShortestCycle)this)._source);
                        }
                    case 4:
                        {
                            return FSharpOption<DeclarationReference>.Some(((ReachableCommitting)this)._source);
                        }
                    // Reached by tag 5. The cast would throw for any other tag that fell through
                    // to this branch.
                    default:
                        {
                            return FSharpOption<DeclarationReference>.Some(((ReachableRimding)this)._source);
                        }
                }
            }
        }

        /// <summary>
        /// Prefers the source declaration and falls back to the target. Example: InboundFlows(t,
        /// mode) has no source, so a is None and t is returned; OutboundFlows(s, mode) returns s.
        /// Only a ShortestPath whose source node lacks a declaration yields None, because
        /// TryTargetDeclarationReference never exposes a ShortestPath target.
        /// </summary>
        public FSharpOption<DeclarationReference> TryAnyDeclarationReference
        {
            get
            {
                FSharpOption<DeclarationReference> a = this.TrySourceDeclarationReference;
                FSharpOption<DeclarationReference> b = this.TryTargetDeclarationReference;

                // A null FSharpOption is None, so this reference comparison is the IsSome check.
                if (a != null)
                {
                    return a;
                }
                else
                {
                    return b;
                }
            }
        }

        /// <summary>
        /// Finds the graph node id where the scenario starts and returns it as a struct
        /// FSharpValueOption. ShortestPath already holds its source node id and needs no lookup.
        /// Every other case maps a declaration to a node through service.NodeFromDeclaration and
        /// returns that call's result unchanged.
        /// </summary>
        public FSharpValueOption<Int32> TryOriginNode(ICodeGraphService service, WorkspaceSymbolIndex symbols)
        {
            // Tag 2 is handled first because its endpoints are NodeDescriptors that carry an Id,
            // not DeclarationReferences; neither the service nor the symbol index is touched on
            // this path.
            if (this._tag == 2)
            {
                return FSharpValueOption<Int32>.NewValueSome(((ShortestPath)this)._source.Id);
            }

            // Chooses the declaration by tag. InboundFlows uses its target, the node that flows
            // arrive at. Tags 3, 4 and 5 use their source. The final branch casts to OutboundFlows
            // and is reached only by tag 1, since tag 2 returned above.
            return service.NodeFromDeclaration(
                          this._tag == 0
                            ? ((InboundFlows)this)._target
                            : this._tag == 3
                              ? ((ShortestCycle)this)._source
                              : this._tag == 4
                                ? ((ReachableCommitting)this)._source
                                : this._tag == 5
                                  ? ((ReachableRimding)this)._source
                                  : ((OutboundFlows)this)._source,
                          symbols);
        }

        /// <summary>
        /// Maps each case to a TelemetryEventKind. Tags 0, 1, 4 and 5 each have their own kind;
        /// tags 2 and 3 fall to the default branch.
        /// </summary>
        public TelemetryEventKind TelemetryEventKind
        {
            get
            {
                switch (this._tag)
                {
                    case 0:
                        {
                            return TelemetryEventKind.OpenFindFlowsToWindow;
                        }
                    case 1:
                        {
                            return TelemetryEventKind.OpenFindFlowsFromWindow;
                        }
                    case 4:
                        {
                            return TelemetryEventKind.OpenReachableCommittingWindow;
                        }
                    case 5:
                        {
                            return TelemetryEventKind.OpenReachableRimdingWindow;
                        }
                    // Tags 2 and 3 (ShortestPath and ShortestCycle) both reach this branch and
                    // share one event kind.
                    default:
                        {
                            return TelemetryEventKind.OpenFindShortestPathWindow;
                        }
                }
            }
        }

        /// The fixed title of the "Reachable committing" scenario, without a source reference.
        public static string ReachableCommittingShortTitle { get { return "Reachable nodes that perform Commit"; } }

        /// The fixed title of the "Reachable RIMD" scenario, without a source reference.
        public static string ReachableRimdingShortTitle { get { return "Reachable nodes that perform RIMD"; } }

        /// <summary>
        /// The short title for the scenario, without the source/target declaration reference.
        /// Used as the main header when the filter bar provides the additional context.
        /// </summary>
        public string ShortTitle
        {
            get
            {
                // Fixed text per case with no symbol lookup, so no WorkspaceSymbolIndex is needed.
                // The two Reachable cases reuse the static short-title properties, so each of
                // those strings is defined in one place.
                switch (this._tag)
                {
                    case 0:
                        return "Inbound flow";
                    case 1:
                        return "Outbound flow";
                    case 2:
                        return "Shortest path";
                    case 3:
                        return "Shortest cycle";
                    case 4:
                        return FlowScenario.ReachableCommittingShortTitle;
                    // Tag 5.
                    default:
                        return FlowScenario.ReachableRimdingShortTitle;
                }
            }
        }

        /// <summary>The title of the flow scenario window.</summary>
        public string Title(WorkspaceSymbolIndex symbols)
        {
            // Builds a window title that names the scenario's declarations, rendered through
            // DeclarationReferenceDisplayExtensions.DisplayText with the given symbol index.
            // ShortestPath omits each end whose NodeDescriptor has no declaration.
            switch (this._tag)
            {
                // Example: an InboundFlows whose target displays as Foo gives "Find inbound flow
                // to Foo".
                case 0:
                    {
                        FlowScenario.InboundFlows inboundFlows = (FlowScenario.InboundFlows)this;
                        DeclarationReference target = inboundFlows._target;
                        return "Find inbound flow to " + DeclarationReferenceDisplayExtensions.DisplayText(target, symbols);
                    }
                case 1:
                    {
                        FlowScenario.OutboundFlows outboundFlows = (FlowScenario.OutboundFlows)this;
                        DeclarationReference source = outboundFlows._source;
                        return "Find outbound flow from " + DeclarationReferenceDisplayExtensions.DisplayText(source, symbols);
                    }
                case 2:
                    {
                        FlowScenario.ShortestPath shortestPath = (FlowScenario.ShortestPath)this;
                        NodeDescriptor target = shortestPath._target;
                        NodeDescriptor source = shortestPath._source;
                        // Starts from the bare label and appends a part for each endpoint that has
                        // a declaration. Example: a source that displays as A and a target with
                        // none give "Shortest path from A"; with neither, the title is just
                        // "Shortest path".
                        string title = "Shortest path";

                        FSharpOption<DeclarationReference> sourceReference = source.DeclarationReference;
                        // .Value is read only after the null check, because None is null and
                        // reading .Value through it would throw.
                        string sourcePart = sourceReference != null
                            ? " from " + DeclarationReferenceDisplayExtensions.DisplayText(sourceReference.Value, symbols)
                            : "";

                        FSharpOption<DeclarationReference> targetReference = target.DeclarationReference;
                        string targetPart = targetReference != null
                            ? " to " + DeclarationReferenceDisplayExtensions.DisplayText(targetReference.Value, symbols)
                            : "";

                        // Absent endpoints contribute empty strings, and each present part carries
                        // its own leading space, so no stray spaces appear.
                        return string.Concat(title, sourcePart, targetPart);
                    }
                case 3:
                    {
                        FlowScenario.ShortestCycle shortestCycle = (FlowScenario.ShortestCycle)this;
                        DeclarationReference source = shortestCycle._source;
                        return "Shortest cycle through " + DeclarationReferenceDisplayExtensions.DisplayText(source, symbols);
                    }
                case 4:
                    {
                        FlowScenario.ReachableCommitting reachableCommitting = (FlowScenario.ReachableCommitting)this;
                        DeclarationReference source = reachableCommitting._source;
                        return "Find committing procedure/triggers from " + DeclarationReferenceDisplayExtensions.DisplayText(source, symbols);
                    }
                // Tag 5 formats the table with SimpleNameOrId through the symbol index, then
                // appends the source declaration. Example: a table that formats as T and a source
                // that displays as P give "Find RIMD sites for table T from P".
                default:
                    {
                        FlowScenario.ReachableRimding reachableRimding = (FlowScenario.ReachableRimding)this;
                        Int32 table = reachableRimding._table;
                        DeclarationReference source = reachableRimding._source;
                        return "Find RIMD sites for table " + symbols.Format(table, ObjectReferenceFormat.SimpleNameOrId) + " from " + DeclarationReferenceDisplayExtensions.DisplayText(source, symbols);
                    }
            }
        }

        /// <summary>
        /// Case 0. Its fields are readonly and set only by the internal constructor, so they are
        /// never reassigned after the factory builds it. The debugger shows it through
        /// InboundFlowsDebugView.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(FlowScenario.InboundFlowsDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class InboundFlows : FlowScenario
        {
            /// <summary>
            /// The case's target declaration. Title, TryTargetDeclarationReference and
            /// TryOriginNode read it; for this case it is also the origin node.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference _target;

            /// <summary>
            /// None means no InboundFlowFilterMode was chosen. Only the mode accessor and the debug
            /// view read this field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<InboundFlowFilterMode> _mode;

            /// <summary>
            /// base(0) fixes the tag this class must carry, because every switch on _tag casts tag
            /// 0 to this type.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            internal InboundFlows(DeclarationReference _target, FSharpOption<InboundFlowFilterMode> _mode) : base(0)
            {
                this._target = _target;
                this._mode = _mode;
            }

            /// <summary>
            /// Case 0, field 0 in the CompilationMapping metadata, which F# reflection and %A
            /// printing use to order the case's fields.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference target
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._target;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<InboundFlowFilterMode> mode
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._mode;
                }
            }
        }

        /// <summary>
        /// Case 1, shaped like InboundFlows but holding the source declaration and an optional
        /// OutboundFlowFilterMode.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(FlowScenario.OutboundFlowsDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class OutboundFlows : FlowScenario
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference _source;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<OutboundFlowFilterMode> _mode;

            /// <summary>
            /// Passes tag 1. OutboundFlows is also the fallback cast in TryOriginNode, so this
            /// pairing must hold.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            internal OutboundFlows(DeclarationReference _source, FSharpOption<OutboundFlowFilterMode> _mode) : base(1)
            {
                this._source = _source;
                this._mode = _mode;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._source;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<OutboundFlowFilterMode> mode
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._mode;
                }
            }
        }

        /// <summary>
        /// Case 2. Both ends are NodeDescriptor values, so this is the only case whose endpoints
        /// can lack a declaration, and the only one that TryOriginNode answers without the graph
        /// service.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(FlowScenario.ShortestPathDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ShortestPath : FlowScenario
        {
            /// <summary>
            /// Path start. Its Id is what TryOriginNode returns, and its optional declaration feeds
            /// TrySourceDeclarationReference and Title.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly NodeDescriptor _source;

            /// <summary>
            /// Path end. Only Title reads its declaration; nothing in the base class exposes its
            /// Id.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly NodeDescriptor _target;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            internal ShortestPath(NodeDescriptor _source, NodeDescriptor _target) : base(2)
            {
                this._source = _source;
                this._target = _target;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public NodeDescriptor source
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._source;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            public NodeDescriptor target
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._target;
                }
            }
        }

        /// <summary>
        /// Case 3: the declaration a cycle passes through, plus the cycle as an F# list.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(FlowScenario.ShortestCycleDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ShortestCycle : FlowScenario
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference _source;

            /// <summary>
            /// An immutable F# list; the accessors return this same instance.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Int32> _cycle;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            internal ShortestCycle(DeclarationReference _source, FSharpList<Int32> _cycle) : base(3)
            {
                this._source = _source;
                this._cycle = _cycle;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._source;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public FSharpList<Int32> cycle
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._cycle;
                }
            }
        }

        /// <summary>
        /// Case 4: a source declaration and its result set. base(4) ties it to the
        /// ReachableCommitting branches and to the OpenReachableCommittingWindow telemetry kind.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(FlowScenario.ReachableCommittingDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ReachableCommitting : FlowScenario
        {

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference _source;

            /// <summary>
            /// Result set supplied to the factory. Only the accessor and the debug view read it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FindFlowsResultSet _resultSet;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            internal ReachableCommitting(DeclarationReference _source, FindFlowsResultSet _resultSet) : base(4)
            {
                this._source = _source;
                this._resultSet = _resultSet;
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source { [DebuggerNonUserCode] get { return this._source; } }
            [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
            [DebuggerNonUserCode]
            public FindFlowsResultSet resultSet { [DebuggerNonUserCode] get { return this._resultSet; } }
        }

        /// <summary>
        /// Case 5, the widest case. The base switches reach it through their default branches, so
        /// it relies on 5 being the only tag those switches leave unlisted.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(FlowScenario.ReachableRimdingDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ReachableRimding : FlowScenario
        {

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference _source;

            /// <summary>
            /// Identifier that Title formats with WorkspaceSymbolIndex.Format in SimpleNameOrId
            /// style.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _table;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FindFlowsResultSet _resultSet;

            /// <summary>
            /// Read-only view with Int32 keys and untyped values. The constructor stores the
            /// reference passed in, and no member of the base class reads it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IReadOnlyDictionary<int, object> _descriptors;

            /// <summary>
            /// base(5) must match, because the default branches of the base switches cast to this
            /// type.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            internal ReachableRimding(DeclarationReference _source, int _table, FindFlowsResultSet _resultSet, IReadOnlyDictionary<int, object> _descriptors) : base(5)
            {
                this._source = _source;
                this._table = _table;
                this._resultSet = _resultSet;
                this._descriptors = _descriptors;
            }

            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source { [DebuggerNonUserCode] get { return this._source; } }
            [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
            [DebuggerNonUserCode]
            public int table { [DebuggerNonUserCode] get { return this._table; } }
            [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
            [DebuggerNonUserCode]
            public FindFlowsResultSet resultSet { [DebuggerNonUserCode] get { return this._resultSet; } }
            [CompilationMapping(SourceConstructFlags.Field, 5, 3)]
            [DebuggerNonUserCode]
            public IReadOnlyDictionary<int, object> descriptors { [DebuggerNonUserCode] get { return this._descriptors; } }
        }

        /// <summary>
        /// Debugger proxy for InboundFlows, named by the DebuggerTypeProxy attribute on that class.
        /// It re-exposes the case fields under their F# names, so the watch window shows target and
        /// mode instead of the hidden underscore fields.
        /// </summary>
        [SpecialName]
        internal class InboundFlowsDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FlowScenario.InboundFlows _obj;

            /// <summary>
            /// The debugger passes in the inspected instance; the proxy keeps it and reads its
            /// internal fields directly.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            public InboundFlowsDebugView(FlowScenario.InboundFlows obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference target
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._target;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<InboundFlowFilterMode> mode
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._mode;
                }
            }
        }

        /// <summary>
        /// Same proxy pattern for OutboundFlows, exposing source and mode.
        /// </summary>
        [SpecialName]
        internal class OutboundFlowsDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FlowScenario.OutboundFlows _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            public OutboundFlowsDebugView(FlowScenario.OutboundFlows obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._source;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<OutboundFlowFilterMode> mode
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._mode;
                }
            }
        }

        /// <summary>
        /// Same proxy pattern for ShortestPath, exposing both NodeDescriptor ends.
        /// </summary>
        [SpecialName]
        internal class ShortestPathDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FlowScenario.ShortestPath _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            public ShortestPathDebugView(FlowScenario.ShortestPath obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public NodeDescriptor source
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._source;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            public NodeDescriptor target
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._target;
                }
            }
        }

        /// <summary>
        /// Same proxy pattern for ShortestCycle, exposing source and the cycle list.
        /// </summary>
        [SpecialName]
        internal class ShortestCycleDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FlowScenario.ShortestCycle _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            public ShortestCycleDebugView(FlowScenario.ShortestCycle obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._source;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public FSharpList<Int32> cycle
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._cycle;
                }
            }
        }

        /// <summary>
        /// Same proxy pattern for ReachableCommitting, exposing source and resultSet.
        /// </summary>
        [SpecialName]
        internal class ReachableCommittingDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FlowScenario.ReachableCommitting _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            public ReachableCommittingDebugView(FlowScenario.ReachableCommitting obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source { [DebuggerNonUserCode] get { return this._obj._source; } }
            [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
            [DebuggerNonUserCode]
            public FindFlowsResultSet resultSet { [DebuggerNonUserCode] get { return this._obj._resultSet; } }
        }

        /// <summary>
        /// Same proxy pattern for ReachableRimding, exposing all four fields in their
        /// CompilationMapping order.
        /// </summary>
        [SpecialName]
        internal class ReachableRimdingDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FlowScenario.ReachableRimding _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowScenario))]
            [DebuggerNonUserCode]
            public ReachableRimdingDebugView(FlowScenario.ReachableRimding obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            [DebuggerNonUserCode]
            public DeclarationReference source { [DebuggerNonUserCode] get { return this._obj._source; } }
            [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
            [DebuggerNonUserCode]
            public int table { [DebuggerNonUserCode] get { return this._obj._table; } }
            [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
            [DebuggerNonUserCode]
            public FindFlowsResultSet resultSet { [DebuggerNonUserCode] get { return this._obj._resultSet; } }
            /// <summary>
            /// Returns the stored dictionary reference itself, so expanding it in the debugger
            /// shows its current entries.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 5, 3)]
            [DebuggerNonUserCode]
            public IReadOnlyDictionary<int, object> descriptors { [DebuggerNonUserCode] get { return this._obj._descriptors; } }
        }
    }
}
