/*
 * Produces a lazily started async sequence of links to declarations whose names match a search
 * pattern, across the searchable objects of a workspace symbol index. `findDeclarationsAsync`
 * defers all work to `SearchRunner`, which compiles the name pattern once, narrows the object
 * references and sets the progress total. It then runs `ObjectReferenceSearch` for each object.
 * `ObjectReferenceSearch` picks one of three per-member mappers by search kind; each mapper yields
 * zero or one external-reference link per procedure or field. After an object's links it appends a
 * delayed step that advances the shared `ObservableProgressInfo`. The regex and the progress
 * object are created once per run and shared by every per-object and per-member function.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text.RegularExpressions;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    [RequireQualifiedAccess]
    public static class DeclarationSearch
    {
        /// <summary>
        /// Wrapping `SearchRunner` in `Delay` means regex compilation, filtering and the progress
        /// total happen when the sequence is enumerated, not when this method is called.
        /// </summary>
        public static global::FSharp.Control.IAsyncEnumerable<Link> findDeclarationsAsync(
            IdentifierSearch search,
            WorkspaceSymbolIndex symbols,
            IProgress<ProgressInfo> progress)
        {
            return AsyncSeqExtensions.asyncSeq.Delay<Link>(new SearchRunner(search, symbols, progress));
        }

        [Serializable]
        internal sealed class ObjectReferenceFilter : FSharpFunc<QualifiedObjectReference, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ObjectReferenceFilter()
            {
            }

            /// <summary>
            /// Stateless predicate that keeps only objects whose referenced object reports itself
            /// searchable; a single shared `Instance` serves every search.
            /// </summary>
            public override bool Invoke(QualifiedObjectReference qoref) => ObjectReferenceExtensions.IsSearchable(qoref.Object);

            internal static readonly ObjectReferenceFilter Instance = new ObjectReferenceFilter();
        }

        [Serializable]
        internal sealed class ProcedureSearchMapper : FSharpFunc<ProcedureSymbolNode<SymbolContext>, global::FSharp.Control.IAsyncEnumerable<Link>>
        {
            public IdentifierSearch search;
            public Regex regex;
            public QualifiedObjectReference qoref;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal ProcedureSearchMapper(IdentifierSearch search, Regex regex, QualifiedObjectReference qoref)
            {
                this.search = search;
                this.regex = regex;
                this.qoref = qoref;
            }

            /// <summary>
            /// The procedure is classified by checking publisher first, then subscriber, then
            /// treating it as normal. A procedure flagged as both publisher and subscriber is
            /// therefore governed by `EventPublishers` alone. Example: with `EventPublishers` false
            /// and `NormalProcedures` true, a matching event publisher is skipped.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<Link> Invoke(ProcedureSymbolNode<SymbolContext> procedure)
            {
                bool include;
                if (procedure.IsEventPublisher)
                {
                    include = search.EventPublishers;
                }
                else if (procedure.IsEventSubscriber)
                {
                    include = search.EventSubscribers;
                }
                else
                {
                    include = search.NormalProcedures;
                }

                if (include)
                {
                    Identifier id = ((AbstractDeclarationSymbolNode<SymbolContext>)procedure).Identifier;
                    // The regex is applied to the bare identifier name; a match anywhere in it
                    // counts, subject to how the pattern was compiled in `SearchRunner`.
                    if (regex.IsMatch(id.Name))
                    {
                        // The procedure link is wrapped as an external reference carrying the
                        // object reference, so each result records which object the declaration
                        // lives in.
                        Link link = Link.NewProcedureLink(id, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None);
                        return AsyncSeq.singleton<Link>(Link.NewExternalReferenceLink(LinkInfo.Create(qoref, link, null, null)));
                    }
                }
                return AsyncSeq.empty<Link>();
            }
        }

        [Serializable]
        internal sealed class EventPublisherSearch : FSharpFunc<ProcedureSymbolNode<SymbolContext>, global::FSharp.Control.IAsyncEnumerable<Link>>
        {
            public Regex regex;
            public QualifiedObjectReference qoref;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal EventPublisherSearch(Regex regex, QualifiedObjectReference qoref)
            {
                this.regex = regex;
                this.qoref = qoref;
            }

            /// <summary>
            /// Unlike `ProcedureSearchMapper`, this ignores the search's include flags and
            /// considers only event publishers.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<Link> Invoke(ProcedureSymbolNode<SymbolContext> procedure)
            {
                if (procedure.IsEventPublisher)
                {
                    Identifier id = ((AbstractDeclarationSymbolNode<SymbolContext>)procedure).Identifier;
                    if (regex.IsMatch(id.Name))
                    {
                        Link link = Link.NewProcedureLink(id, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None);
                        return AsyncSeq.singleton<Link>(Link.NewExternalReferenceLink(LinkInfo.Create(qoref, link, null, null)));
                    }
                }
                return AsyncSeq.empty<Link>();
            }
        }

        [Serializable]
        internal sealed class FieldSearch : FSharpFunc<FieldSymbolNode<SymbolContext>, global::FSharp.Control.IAsyncEnumerable<Link>>
        {
            public Regex regex;
            public QualifiedObjectReference qoref;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal FieldSearch(Regex regex, QualifiedObjectReference qoref)
            {
                this.regex = regex;
                this.qoref = qoref;
            }

            /// <summary>
            /// Every field of the object is tested; only the identifier name inside the typed
            /// identifier takes part in the match.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<Link> Invoke(FieldSymbolNode<SymbolContext> field)
            {
                TypedIdentifier tid = field.TypedIdentifier;
                Identifier id = tid.Identifier;
                if (regex.IsMatch(id.Name))
                {
                    Link link = Link.NewFieldLink(id);
                    return AsyncSeq.singleton<Link>(Link.NewExternalReferenceLink(LinkInfo.Create(qoref, link, null, null)));
                }
                return AsyncSeq.empty<Link>();
            }
        }

        [Serializable]
        internal sealed class ProgressIncrement : FSharpFunc<Unit, global::FSharp.Control.IAsyncEnumerable<Link>>
        {
            public ObservableProgressInfo progress;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal ProgressIncrement(ObservableProgressInfo progress)
            {
                this.progress = progress;
            }

            /// <summary>
            /// Contributes no links; its only effect is advancing progress at the moment this part
            /// of the sequence is enumerated.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<Link> Invoke(Unit unitVar)
            {
                progress.Increment();
                return AsyncSeq.empty<Link>();
            }
        }

        [Serializable]
        internal sealed class ObjectReferenceSearch : FSharpFunc<QualifiedObjectReference, global::FSharp.Control.IAsyncEnumerable<Link>>
        {
            public IdentifierSearch search;
            public WorkspaceSymbolIndex symbols;
            public ObservableProgressInfo progress;
            public Regex regex;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal ObjectReferenceSearch(IdentifierSearch search, WorkspaceSymbolIndex symbols, ObservableProgressInfo progress, Regex regex)
            {
                this.search = search;
                this.symbols = symbols;
                this.progress = progress;
                this.regex = regex;
            }

            /// <summary>
            /// Invoked by the outer `For` when enumeration reaches this object, so the progress
            /// title names the object currently being scanned.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<Link> Invoke(QualifiedObjectReference qoref)
            {
                progress.Title = qoref.FormatQuoted;
                ObjectSymbolIndexNode s = WorkspaceSymbolIndexExtensions.GetObjectNode(symbols, qoref);
                AsyncSeq.AsyncSeqBuilder builder = AsyncSeqExtensions.asyncSeq;
                global::FSharp.Control.IAsyncEnumerable<Link> links;
                // Kind is checked as publisher, then field; any other kind falls through to the
                // general procedure search, which uses the search's include flags.
                if (search.Kind.IsPublisher)
                {
                    links = builder.For<ProcedureSymbolNode<SymbolContext>, Link>(
                        (IEnumerable<ProcedureSymbolNode<SymbolContext>>)s.Procedures,
                        new EventPublisherSearch(regex, qoref));
                }
                else if (search.Kind.IsField)
                {
                    links = builder.For<FieldSymbolNode<SymbolContext>, Link>(
                        (IEnumerable<FieldSymbolNode<SymbolContext>>)s.Fields,
                        new FieldSearch(regex, qoref));
                }
                else
                {
                    links = builder.For<ProcedureSymbolNode<SymbolContext>, Link>(
                        (IEnumerable<ProcedureSymbolNode<SymbolContext>>)s.Procedures,
                        new ProcedureSearchMapper(search, regex, qoref));
                }
                // `Combine` runs the delayed increment only after this object's links are
                // exhausted, so progress advances once per fully scanned object.
                return builder.Combine<Link>(links, AsyncSeqExtensions.asyncSeq.Delay<Link>(new ProgressIncrement(progress)));
            }
        }

        [Serializable]
        internal sealed class SearchRunner : FSharpFunc<Unit, global::FSharp.Control.IAsyncEnumerable<Link>>
        {
            public IdentifierSearch search;
            public WorkspaceSymbolIndex symbols;
            public IProgress<ProgressInfo> progress;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal SearchRunner(IdentifierSearch search, WorkspaceSymbolIndex symbols, IProgress<ProgressInfo> progress)
            {
                this.search = search;
                this.symbols = symbols;
                this.progress = progress;
            }

            /// <summary>
            /// Runs once per enumeration start via `Delay` in `findDeclarationsAsync`; it builds
            /// the shared state that every `ObjectReferenceSearch` uses.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<Link> Invoke(Unit unitVar)
            {
                // Wraps the caller's `IProgress` so title, total and increments reach it through
                // one shared object.
                ObservableProgressInfo observableProgress = new ObservableProgressInfo { Progress = progress };
                // The name pattern is compiled as a substring search with wildcards, so a plain
                // name matches any identifier that contains it.
                Regex regex = TextPattern.ToRegex(search.NamePattern, TextSearchKind.SubstringWithWildcards);
                // Searchability is filtered first, then the search's own object scope.
                // Materialising the result gives a fixed count for the progress total and a stable
                // set to iterate.
                ImmutableArray<QualifiedObjectReference> qorefs = ImmutableArray.CreateRange<QualifiedObjectReference>(
                    SeqModule.Filter<QualifiedObjectReference>(
                        search.ObjectScope,
                        SeqModule.Filter<QualifiedObjectReference>(ObjectReferenceFilter.Instance, symbols.ObjectReferences)));
                // The total equals the number of objects, matching one increment per object. For
                // example, 40 objects give a total of 40 and, on full enumeration, 40 increments.
                observableProgress.SetTotal((uint)qorefs.Length);
                return AsyncSeqExtensions.asyncSeq.For<QualifiedObjectReference, Link>(
                    qorefs,
                    new ObjectReferenceSearch(search, symbols, observableProgress, regex));
            }
        }
    }
}
