/*
 * Holds small function objects that other code passes around as F# functions. Each one keeps its
 * inputs in public fields and does its work in Invoke, returning null as the F# unit value where
 * no result is needed. One group writes a text digest of an XLIFF translation unit into a shared
 * PrettyTextBuilder: it nests Source, Target and Notes scopes and turns notes into table rows.
 * Another group serves declaration views: it checks graph readiness, looks up a global declaration
 * and posts a notification, runs commands, wires mouse handlers to a Run, and resolves or
 * navigates links. The rest filter by name, check and run event publisher scenarios, and register
 * the teardown steps for an object view.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Input;

namespace Prism.Core.Closures
{
    internal static partial class Container
    {
        internal sealed partial class FileDigest : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// The builder is shared with the caller, so the lines appended here go into whatever
            /// scope is open on it when Invoke runs.
            /// </summary>
            public PrettyTextBuilder sb;
            public ContextualizedXliffTranslationUnit ctu;

            /// <summary>
            /// Only captures the builder and the unit. Nothing is written until Invoke runs, so the
            /// object can be handed to a scope and run later.
            /// </summary>
            internal FileDigest(PrettyTextBuilder sb, ContextualizedXliffTranslationUnit ctu)
            {
                this.sb = sb;
                this.ctu = ctu;
            }

            /// <summary>
            /// Writes one "Name = value" line for each attribute of the unit's enclosing file. The
            /// two language lines are formatted with the invariant culture, so their text does not
            /// depend on the current thread culture.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                sb.AppendLine("Original = " + ctu.File.Original);
                sb.AppendLine(string.Create(CultureInfo.InvariantCulture, $"SourceLanguage = {ctu.File.SourceLanguage}"));
                sb.AppendLine(string.Create(CultureInfo.InvariantCulture, $"TargetLanguage = {ctu.File.TargetLanguage}"));
                sb.AppendLine("DataType = " + ctu.File.Datatype);
                sb.AppendLine("Original = " + ctu.File.Original);
                return null;
            }
        }

        [Serializable]
        internal sealed class TranslationUnitDigest : FSharpFunc<Unit, Unit>
        {
            public PrettyTextBuilder sb;
            public ContextualizedXliffTranslationUnit ctu;

            internal TranslationUnitDigest(PrettyTextBuilder sb, ContextualizedXliffTranslationUnit ctu)
            {
                this.sb = sb;
                this.ctu = ctu;
            }

            /// <summary>
            /// Writes the unit's Id, then a Source scope in every case, a Target scope only when
            /// the target option is Some, and a Notes scope only when there is at least one note.
            /// For a unit with no target and zero notes, the digest is just the Id line and the
            /// Source scope.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                XliffTranslationUnit tu = ctu.TranslationUnit;
                sb.AppendLine("Id = " + tu.Id);
                // Each scope gets a fresh function object that holds the same builder, so the
                // nested lines land in this digest.
                sb.Scope("Source", new SourceScope(sb, tu));

                FSharpOption<XliffTarget> target = tu.Target;
                if (target != null)
                {
                    // target.Value is read only after the null check, because None is represented
                    // by null.
                    sb.Scope("Target", new TargetScope(sb, target.Value));
                }

                // The check is on Length, so a unit with an empty notes array writes no Notes
                // heading at all.
                if (tu.Notes.Length > 0)
                {
                    sb.Scope("Notes", new NotesScope(sb, tu));
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class SourceScope : FSharpFunc<Unit, Unit>
        {
            public PrettyTextBuilder sb;
            public XliffTranslationUnit tu;

            internal SourceScope(PrettyTextBuilder sb, XliffTranslationUnit tu)
            {
                this.sb = sb;
                this.tu = tu;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                sb.AppendLine("Text = " + tu.Source);
                return null;
            }
        }

        [Serializable]
        internal sealed class TargetScope : FSharpFunc<Unit, Unit>
        {
            public PrettyTextBuilder sb;
            public XliffTarget target;

            internal TargetScope(PrettyTextBuilder sb, XliffTarget target)
            {
                this.sb = sb;
                this.target = target;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                sb.AppendLine("Text = " + target.Text);
                return null;
            }
        }

        [Serializable]
        internal sealed class NotesScope : FSharpFunc<Unit, Unit>
        {
            public PrettyTextBuilder sb;
            public XliffTranslationUnit tu;

            internal NotesScope(PrettyTextBuilder sb, XliffTranslationUnit tu)
            {
                this.sb = sb;
                this.tu = tu;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // Each note becomes one row through the shared NoteToRow instance. SeqModule.Map
                // is lazy, so the rows are only produced as AppendTable enumerates them.
                IEnumerable<TableRow<string, string, string, FSharpValueOption<int>, string>> rows =
                    SeqModule.Map<XliffNote, TableRow<string, string, string, FSharpValueOption<int>, string>>(NoteToRow.Instance, tu.Notes);
                sb.AppendTable(rows, null);
                return null;
            }
        }

        [Serializable]
        internal sealed class NoteToRow : FSharpFunc<XliffNote, TableRow<string, string, string, FSharpValueOption<int>, string>>
        {
            /// <summary>
            /// One shared instance serves every call, because the mapping captures nothing.
            /// </summary>
            internal static readonly NoteToRow Instance = new NoteToRow();

            internal NoteToRow()
            {
            }

            /// <summary>
            /// Unwraps the three optional string attributes into plain strings, with null standing
            /// for None. For example, a note with no From gives a row whose second cell is null.
            /// Priority stays a value option, and Text is copied as is.
            /// </summary>
            public override TableRow<string, string, string, FSharpValueOption<int>, string> Invoke(XliffNote x)
            {
                string annotates = x.Annotates.IsSome ? x.Annotates.Value : null;
                string from = x.From.IsSome ? x.From.Value : null;
                string language = x.Language.IsSome ? x.Language.Value : null;
                return new TableRow<string, string, string, FSharpValueOption<int>, string>(annotates, from, language, x.Priority, x.Text);
            }
        }

        [Serializable]
        internal sealed class FileDigestScope : FSharpFunc<Unit, Unit>
        {
            public PrettyTextBuilder sb;
            public ContextualizedXliffTranslationUnit transUnit;

            internal FileDigestScope(PrettyTextBuilder sb, ContextualizedXliffTranslationUnit transUnit)
            {
                this.sb = sb;
                this.transUnit = transUnit;
            }

            /// <summary>
            /// Runs the file digest directly inside the scope that the caller opens. A new
            /// FileDigest is built on each call from the values this object captured.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                new FileDigest(sb, transUnit).Invoke(null);
                return null;
            }
        }

        [Serializable]
        internal sealed class IsCodeGraphReady<T> : FSharpFunc<T, bool>
        {
            public DeclarationViewModel @this;

            internal IsCodeGraphReady(DeclarationViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Ignores its argument and reads IsCodeGraphReady at each call. The answer therefore
            /// follows the current graph state, not the state when this object was made.
            /// </summary>
            public override bool Invoke(T _arg87)
            {
                return @this.IsCodeGraphReady;
            }
        }

        [Serializable]
        internal sealed class FindGlobalDeclaration<T> : FSharpFunc<T, Unit>
        {
            public DeclarationViewModel @this;
            public DeclarationReference globalDeclRef;

            internal FindGlobalDeclaration(DeclarationViewModel @this, DeclarationReference globalDeclRef)
            {
                this.@this = @this;
                this.globalDeclRef = globalDeclRef;
            }

            /// <summary>
            /// Looks up the captured global declaration reference in the active graph service,
            /// using the workspace symbol index. If a node id is found, a "Declaration found"
            /// notification is posted whose body carries the id, formatted with the invariant
            /// culture, e.g. "Node ID = 42". If no id is found, an error notification titled
            /// "Declaration not found" is posted instead.
            /// </summary>
            public override Unit Invoke(T _arg88)
            {
                // ActiveGraphService is an option whose Value is read without a check, so this
                // lookup needs a graph service to be active when Invoke runs.
                ICodeGraphService graph = MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.ActiveGraphService.Value;
                FSharpValueOption<int> nodeId = CodeGraphServiceExtensions.FindGlobalNodeId(graph, globalDeclRef,
                    MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Symbols);

                if (nodeId.IsSome)
                {
                    NotificationCollectionViewModel found = MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Notifications;
                    NotificationViewModelMapExtensions.Add(found, "Declaration found",
                        FSharpOption<string>.Some("Node ID = " + nodeId.Value.ToString(null, CultureInfo.InvariantCulture)),
                        null, null, null, null, null, null);
                    return null;
                }

                NotificationCollectionViewModel notifications = MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Notifications;
                // The not-found case goes through the request builder: error starts the request,
                // title and message set its text, and the finished request is then added to the
                // workspace notifications.
                NotificationRequestBuilder builder = NotificationRequestBuilderModule.notification;
                NotificationRequest request = builder.message(
                    builder.title(builder.error(null), "Declaration not found"),
                    "Could not locate declaration in the graph");
                NotificationViewModelMapExtensions.Add(notifications, request);
                return null;
            }
        }

        [Serializable]
        internal sealed class ExecuteCommand<T> : FSharpFunc<T, Unit>
        {
            public FeatureCommand cmd;

            internal ExecuteCommand(FeatureCommand cmd)
            {
                this.cmd = cmd;
            }

            /// <summary>
            /// Runs the captured command only when CanExecute allows it. The argument given to
            /// Invoke is ignored: CanExecute receives Some(null), while Execute receives null as
            /// its parameter.
            /// </summary>
            public override Unit Invoke(T _arg89)
            {
                if (cmd.CanExecute(FSharpOption<object>.Some(null)))
                {
                    cmd.Execute(null);
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class AddMouseLeftButtonUp : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            public Run run;

            internal AddMouseLeftButtonUp(Run run)
            {
                this.run = run;
            }

            /// <summary>
            /// Subscribes the given handler to the Run's left-button-up event.
            /// RemoveMouseLeftButtonUp takes the matching handler to undo this on the same Run.
            /// </summary>
            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                run.MouseLeftButtonUp += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class RemoveMouseLeftButtonUp : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            public Run run;

            internal RemoveMouseLeftButtonUp(Run run)
            {
                this.run = run;
            }

            /// <summary>
            /// Removal matches delegates by target and method, so it undoes an earlier add only
            /// when given that same handler instance. A handler made anew by
            /// MouseButtonHandlerFactory for the same callback wraps a different invoker object, so
            /// it leaves the subscription in place.
            /// </summary>
            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                run.MouseLeftButtonUp -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseButtonCallbackInvoker
        {
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;

            public MouseButtonCallbackInvoker(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, MouseButtonEventArgs e)
            {
                // InvokeFast applies the curried callback to sender and event args in one step,
                // and the unit result is dropped.
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast(callback, sender, e);
            }
        }

        [Serializable]
        internal sealed class MouseButtonHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
        {
            internal static readonly MouseButtonHandlerFactory Instance = new MouseButtonHandlerFactory();

            internal MouseButtonHandlerFactory()
            {
            }

            /// <summary>
            /// Adapts a curried F# callback into a WPF MouseButtonEventHandler, wrapping it in a
            /// new invoker on every call.
            /// </summary>
            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                return new MouseButtonEventHandler(new MouseButtonCallbackInvoker(callback).Invoke);
            }
        }

        internal static class NoOpA
        {
            internal static void Invoke()
            {
            }
        }

        [Serializable]
        internal sealed class ShowSourceInBaseObject : FSharpFunc<object, Unit>
        {
            public DeclarationLinkableViewModel @this;
            public Link sourceLink;

            /// <summary>
            /// When an applied source link exists, it is shown in the base object. Otherwise the
            /// captured source link, switched to the extended object view, is used as the fallback.
            /// In both branches the resulting link reaches Dereference wrapped in Some.
            /// </summary>
            public override Unit Invoke(object _arg3)
            {
                FSharpOption<Link> applied = @this.GetAppliedSourceLink();
                if (applied == null)
                {
                    Link fallback = @this.context.ShowInBaseObject(sourceLink.WithView(LinkView.ExtendedObject));
                    @this.link.Dereference(FSharpOption<Link>.Some(fallback));
                    return null;
                }

                Link shown = @this.context.ShowInBaseObject(applied.Value);
                @this.link.Dereference(FSharpOption<Link>.Some(shown));
                return null;
            }
        }

        [Serializable]
        internal sealed class ShowAppliedSourceInBaseObject : FSharpFunc<object, Unit>
        {
            public DeclarationLinkableViewModel @this;

            /// <summary>
            /// Unlike ShowSourceInBaseObject, this has no fallback: when there is no applied source
            /// link, Dereference receives None (null) instead of a link.
            /// </summary>
            public override Unit Invoke(object _arg4)
            {
                FSharpOption<Link> applied = @this.GetAppliedSourceLink();
                FSharpFunc<Link, Link> mapping = new ShowInBaseObjectMapping(@this.context);
                FSharpOption<Link> mapped = applied != null
                    ? FSharpOption<Link>.Some(mapping.Invoke(applied.Value))
                    : null;
                @this.link.Dereference(mapped);
                return null;
            }
        }

        [Serializable]
        internal sealed class ShowInBaseObjectMapping : FSharpFunc<Link, Link>
        {
            public ObjectContextViewModel objectArg;

            internal ShowInBaseObjectMapping(ObjectContextViewModel objectArg)
            {
                this.objectArg = objectArg;
            }

            /// <summary>
            /// Delegates to the captured context, so a mapping made for one object context shows
            /// links in that context's base object.
            /// </summary>
            public override Link Invoke(Link link)
            {
                return objectArg.ShowInBaseObject(link);
            }
        }

        internal static class NoOpB
        {
            internal static void Invoke()
            {
            }
        }

        internal static class NoOpC
        {
            internal static void Invoke()
            {
            }
        }

        [Serializable]
        internal sealed class GoToTargetLink : FSharpFunc<object, FSharpAsync<Unit>>
        {
            public DeclarationLinkableViewModel @this;
            public Link targetLink;

            /// <summary>
            /// The navigator and the applied source link are read when Invoke runs, so the origin
            /// is whichever link is applied at that moment.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(object _arg5)
            {
                INavigator navigator = MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Navigator;
                FSharpOption<Link> sourceLink = @this.GetAppliedSourceLink();
                LinkNavigationBehaviorOptions defaults = LinkNavigationBehaviorOptions.Default;
                var behavior = new LinkNavigationBehaviorOptions(
                    FSharpValueOption<bool>.NewValueSome(true),
                    defaults.ReloadPolicy,
                    defaults.EnsureObjectPageShown,
                    defaults.FocusInObjectIndex,
                    defaults.ErrorPolicy);
                // Navigation starts from the applied source link, so the jump has an origin. The
                // target is shown in its base object; the reload policy, the object page, the
                // index focus and the error policy keep their default values.
                return navigator.GoToAsync(new LinkNavigationOptions(targetLink, sourceLink,
                    FSharpOption<LinkNavigationBehaviorOptions>.Some(behavior)));
            }
        }

        [Serializable]
        internal sealed class DereferenceAppliedSourceLink : FSharpFunc<object, Unit>
        {
            public DeclarationLinkableViewModel @this;

            public override Unit Invoke(object _arg6)
            {
                // The applied source link is passed as is, so None reaches Dereference unchanged.
                @this.link.Dereference(@this.GetAppliedSourceLink());
                return null;
            }
        }

        [Serializable]
        internal sealed class DereferenceSourceLink : FSharpFunc<object, Unit>
        {
            public DeclarationLinkableViewModel @this;

            public override Unit Invoke(object _arg7)
            {
                @this.link.Dereference(@this.GetAppliedSourceLink());
                return null;
            }
        }

        [Serializable]
        internal sealed class AlwaysFalse<T> : FSharpFunc<T, bool>
        {
            internal static readonly AlwaysFalse<T> Instance = new AlwaysFalse<T>();

            internal AlwaysFalse()
            {
            }

            /// <summary>
            /// Returns false for any argument. It fits wherever a predicate must reject every
            /// input.
            /// </summary>
            public override bool Invoke(T _arg90)
            {
                return false;
            }
        }

        [Serializable]
        internal sealed class Ignore<T> : FSharpFunc<T, Unit>
        {
            internal static readonly Ignore<T> Instance = new Ignore<T>();

            internal Ignore()
            {
            }

            /// <summary>
            /// Discards its argument. It fits any place that takes a function returning unit but
            /// needs no effect.
            /// </summary>
            public override Unit Invoke(T _arg91)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class IsScenarioApplicable<T> : FSharpFunc<T, bool>
        {
            public ObjectContextViewModel context;
            public EventPublisherScenario scenario;

            internal IsScenarioApplicable(ObjectContextViewModel context, EventPublisherScenario scenario)
            {
                this.context = context;
                this.scenario = scenario;
            }

            /// <summary>
            /// Resolves this context's object through the workspace symbol index on each call. It
            /// then asks the scenario whether it applies to that object's type, so the answer
            /// follows the current index.
            /// </summary>
            public override bool Invoke(T _arg92)
            {
                WorkspaceSymbolIndex symbols = MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.Symbols;
                int objectId = context.objectId;
                return scenario.IsApplicableTo(symbols.Object(objectId).ObjectType);
            }
        }

        [Serializable]
        internal sealed class InvokeScenario<T> : FSharpFunc<T, Unit>
        {
            public ObjectContextViewModel context;
            public EventPublisherScenario scenario;

            internal InvokeScenario(ObjectContextViewModel context, EventPublisherScenario scenario)
            {
                this.context = context;
                this.scenario = scenario;
            }

            public override Unit Invoke(T arg00)
            {
                // The context, the scenario and the argument are forwarded unchanged.
                global::af.ae.Container.ExecuteEventPublisherCommand(context, scenario, arg00);
                return null;
            }
        }

        [Serializable]
        internal sealed class ParseNameFilter<T> : FSharpFunc<string, FSharpFunc<T, bool>>
        {
            internal static readonly ParseNameFilter<T> Instance = new ParseNameFilter<T>();

            internal ParseNameFilter()
            {
            }

            /// <summary>
            /// Parses the text once into a filter that uses substring-with-wildcards matching, and
            /// returns a predicate holding that filter. Applying the predicate to many items reuses
            /// the one parsed filter.
            /// </summary>
            public override FSharpFunc<T, bool> Invoke(string text)
            {
                IdNameFilter filter = IdNameFilter.Parse(text, TextSearchKind.SubstringWithWildcards, null, null);
                return new ApplyNameFilter<T>(filter);
            }
        }

        [Serializable]
        internal sealed class ApplyNameFilter<T> : FSharpFunc<T, bool>
        {
            public IdNameFilter filter;

            internal ApplyNameFilter(IdNameFilter filter)
            {
                this.filter = filter;
            }

            public override bool Invoke(T arg00)
            {
                return global::af.ae.Container.ObjectUsageMatches(filter, arg00);
            }
        }

        [Serializable]
        internal sealed class DisposeObjectView : FSharpFunc<Unit, Task>
        {
            public ObjectViewModel @_;

            internal DisposeObjectView(ObjectViewModel @_)
            {
                this.@_ = @_;
            }

            /// <summary>
            /// Builds a teardown chain bound to the UI thread's synchronization context. The steps
            /// are added in this order: the context's disposables, objectUsages, objectUsings, the
            /// outline explorer as an async disposable, and then the ClearService step. The chain
            /// is run with its flag set to Some(true).
            /// </summary>
            public override Task Invoke(Unit unitVar0)
            {
                return global::Vallavan.Basis.Cleanup.Dispose.AdHoc(FSharpOption<SynchronizationContext>.Some(UIThreadSynchronizationContext.Current))
                    .AddDisposable(@_.context.disposables)
                    .AddDisposable(@_.objectUsages)
                    .AddDisposable(@_.objectUsings)
                    .AddAsyncDisposable(@_.outlineExplorer)
                    .AddSync(new ClearService(@_))
                    .ExecuteAsync(FSharpOption<bool>.Some(true));
            }
        }

        [Serializable]
        internal sealed partial class ClearService : FSharpFunc<Unit, Unit>
        {
            public ObjectViewModel @_;

            internal ClearService(ObjectViewModel @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // The workspace service forgets the code line marks registered for the object whose
                // view goes; a workspace already collected has nothing to clear.
                if (@_.context.weakWorkspace.TryGetTarget(out WorkspaceViewModel workspace))
                {
                    workspace.Context.ClearCodeLineMarkRegistrations(FSharpOption<int>.Some(@_.context.shownObjectSymbol));
                }
                return null;
            }
        }
    }
}
