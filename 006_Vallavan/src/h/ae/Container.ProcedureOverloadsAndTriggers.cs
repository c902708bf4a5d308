/*
 * Closure classes that implement F# function values for the commands of procedure, overload,
 * trigger-event and annotation view models. Opening a procedure in a text editor runs as an async
 * chain: OpenProcedureInTextEditor delays OpenProcedureInTextEditorBody, which records telemetry
 * and fetches the source. AwaitProcedureSourceThenOpen binds that fetch to
 * OpenProcedureSourceFile, and ProcedureAwaitThenReturnUnit, ProcedureReturnUnitAsync and
 * ProcedureCompleteWithUnit then finish the chain with unit. Stateless closures share one static
 * Instance, while the others keep their view model in a public field that must be set before
 * Invoke runs. The overload closures filter, sort and key overloads by overloadId, and the
 * trigger-event closures build node paths, copy path URIs to the clipboard and wrap usage handlers
 * with telemetry.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Quotations;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics.PrismPath;
using Vallavan.Services;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Workspace;
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace h.ae
{
    internal static partial class Container
    {
        internal sealed partial class BindProcedureSourceToClipboard : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Binds the string computation to continuation CopyProcedureSourceToClipboard for this view model.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, string>(ctxt, computation, new CopyProcedureSourceToClipboard(@this));
            }
        }

        [Serializable]
        internal sealed class ProcedureCanOpenInTextEditor : FSharpFunc<object, bool>
        {
            public ProcedureViewModel @this;

            public override bool Invoke(object parameter)
            {
                return this.@this.HasSource;
            }
        }

        /// <summary>
        /// Delay defers the body until the returned async is started, so telemetry and source
        /// retrieval happen on each run of the command rather than when the computation is created.
        /// </summary>
        [Serializable]
        internal sealed class OpenProcedureInTextEditor : FSharpFunc<object, FSharpAsync<Unit>>
        {
            public ProcedureViewModel @this;

            public override FSharpAsync<Unit> Invoke(object parameter)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OpenProcedureInTextEditorBody(@this));
            }
        }

        [Serializable]
        internal sealed class OpenProcedureInTextEditorBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ProcedureViewModel @this;
      internal OpenProcedureInTextEditorBody(ProcedureViewModel @this) { this.@this = @this; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Telemetry is recorded before the source is fetched, so an attempt is counted
                // even when the source later turns out blank and no file is opened.
                FeatureTelemetry.Trigger(TelemetryEventKind.ProcedureOpenInTextEditor, FSharpOption<WorkspaceId>.Some(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Id), null, null);
                // Source retrieval is bound asynchronously, and its result flows into OpenProcedureSourceFile.
                FSharpAsync<string> computation = this.@this.GetSourceAsync(true);
                return AsyncPrimitives.MakeAsync<Unit>(new AwaitProcedureSourceThenOpen(computation));
            }
        }

        [Serializable]
        internal sealed class OpenProcedureSourceFile : FSharpFunc<string, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal OpenProcedureSourceFile()
            {
            }

            public override FSharpAsync<Unit> Invoke(string source)
            {
                // Blank or whitespace-only source, such as "   ", takes the Zero branch: a
                // computation that completes with unit and opens nothing.
                if (!string.IsNullOrWhiteSpace(source))
                {
                    // The call only builds the open-file computation; it runs once
                    // ProcedureAwaitThenReturnUnit binds it inside the running async.
                    FSharpAsync<Unit> openFile = Shell.openTemporaryTextFileAsync(source);
                    return AsyncPrimitives.MakeAsync<Unit>(new ProcedureAwaitThenReturnUnit(openFile));
                }
                else
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }

            /// <summary>
            /// The function holds no state, so every AwaitProcedureSourceThenOpen reuses this one
            /// instance as its continuation.
            /// </summary>
            internal static readonly OpenProcedureSourceFile Instance = new OpenProcedureSourceFile();
        }

        /// <summary>
        /// Wraps the pending source computation so MakeAsync can start it later with the caller's
        /// async activation context.
        /// </summary>
        [Serializable]
        internal sealed class AwaitProcedureSourceThenOpen : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<string> computation;

            [DebuggerNonUserCode]
            internal AwaitProcedureSourceThenOpen(FSharpAsync<string> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// Binds the source fetch to OpenProcedureSourceFile, so opening the file waits for the source to arrive.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, OpenProcedureSourceFile.Instance);
            }
        }

        /// <summary>
        /// Last step of the open chain: it reports success to the activation's continuation with
        /// null, the compiled representation of F#'s single Unit value.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureCompleteWithUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ProcedureCompleteWithUnit()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }

            internal static readonly ProcedureCompleteWithUnit Instance = new ProcedureCompleteWithUnit();
        }

        /// <summary>
        /// Continuation that discards the unit result of opening the file and returns an async that
        /// simply completes through ProcedureCompleteWithUnit.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ProcedureReturnUnitAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<Unit>(ProcedureCompleteWithUnit.Instance);
            }

            internal static readonly ProcedureReturnUnitAsync Instance = new ProcedureReturnUnitAsync();
        }

        [Serializable]
        internal sealed class ProcedureAwaitThenReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal ProcedureAwaitThenReturnUnit(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// Runs the file-open computation and then continues with a unit result from ProcedureReturnUnitAsync/ProcedureCompleteWithUnit.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, ProcedureReturnUnitAsync.Instance);
            }
        }

        /// <summary>
        /// Copies the procedure's name to the WPF clipboard; Clipboard.SetText needs an STA thread
        /// and rejects a null string, so the name must be set and the command invoked on such a
        /// thread.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureCopyName : FSharpFunc<object, Unit>
        {
            public ProcedureViewModel @_;

            [DebuggerNonUserCode]
            internal ProcedureCopyName(ProcedureViewModel @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(object parameter)
            {
                Clipboard.SetText(this.@_.name);
                // Null is the Unit value the F# function type expects as its return.
                return null;
            }
        }

        [Serializable]
        internal sealed class ProcedureHasEventAnnotation<e> : FSharpFunc<e, bool>
        {
            public ProcedureViewModel @this;
      internal ProcedureHasEventAnnotation(ProcedureViewModel @this) { this.@this = @this; }

            /// <summary>
            /// Command predicate: true when any annotation is one of the four event kinds listed in
            /// IsEventAnnotation; the parameter is ignored.
            /// </summary>
            public override bool Invoke(e parameter)
            {
                // An empty annotation sequence makes Exists return false, so the command stays
                // disabled for procedures without annotations.
                return SeqModule.Exists<AnnotationViewModel>(IsEventAnnotation.Instance, this.@this.Annotations);
            }
        }

        /// <summary>
        /// Classifies one annotation: it is an event annotation only when TryKind yields a kind and
        /// that kind is one of the four event cases.
        /// </summary>
        [Serializable]
        internal sealed class IsEventAnnotation : FSharpFunc<AnnotationViewModel, bool>
        {
            [DebuggerNonUserCode]
            internal IsEventAnnotation()
            {
            }

            public override bool Invoke(AnnotationViewModel viewModel)
            {
                FSharpValueOption<AnnotationKind> opt = AnnotationExtensions.TryKind(viewModel.Annotation);
                // Tag 1 is ValueSome; ValueNone (tag 0) means the annotation has no recognised
                // kind and falls through to false.
                if (opt.Tag == 1)
                {
                    switch (opt.Item)
                    {
                    case AnnotationKind.BusinessEvent:
                    case AnnotationKind.ExternalBusinessEvent:
                    case AnnotationKind.IntegrationEvent:
                    case AnnotationKind.InternalEvent:
                        return true;
                    }
                }
                return false;
            }

            internal static readonly IsEventAnnotation Instance = new IsEventAnnotation();
        }

        [Serializable]
        internal sealed class ProcedureOpenEventSubscriberSourceGenerator : FSharpFunc<object, Unit>
        {
            public ProcedureViewModel @this;

            public override Unit Invoke(object arg)
            {
                // SeqModule.Pick throws KeyNotFoundException when no annotation yields a
                // descriptor. This command therefore relies on the procedure having an
                // event-publisher annotation, which the IsEventAnnotation predicate checks for the four event
                // kinds.
                EventPublisherDescriptor ann = SeqModule.Pick<AnnotationViewModel, EventPublisherDescriptor>(AnnotationEventPublisherDescriptor.Instance, this.@this.Annotations);
                // Maps the first annotation descriptor that Pick finds to a scenario, checking its
                // case in order: BusinessEvent, ExternalBusinessEvent, IntegrationEvent, then
                // InternalEvent, each combining the procedure name with the descriptor's Item. For
                // example, an IntegrationEvent descriptor carrying X gives
                // NewIntegrationEvent(name, X). Any other descriptor yields a page-trigger
                // scenario when IsPageTriggerEvent is true and a database-trigger scenario
                // otherwise, both built with null arguments.
                EventPublisherScenario def = ((!(ann is EventPublisherDescriptor.BusinessEvent)) ? ((ann is EventPublisherDescriptor.ExternalBusinessEvent) ? EventPublisherScenario.NewExternalBusinessEvent(this.@this.name, ((EventPublisherDescriptor.ExternalBusinessEvent)ann).Item) : ((!(ann is EventPublisherDescriptor.IntegrationEvent)) ? ((!(ann is EventPublisherDescriptor.InternalEvent)) ? (ann.IsPageTriggerEvent ? EventPublisherScenario.NewPageTriggerEvent(null, null) : EventPublisherScenario.NewDatabaseTriggerEvent(null, null)) : EventPublisherScenario.NewInternalEvent(this.@this.name, ((EventPublisherDescriptor.InternalEvent)ann).Item)) : EventPublisherScenario.NewIntegrationEvent(this.@this.name, ((EventPublisherDescriptor.IntegrationEvent)ann).Item))) : EventPublisherScenario.NewBusinessEvent(this.@this.name, ((EventPublisherDescriptor.BusinessEvent)ann).Item));
                ObjectContextViewModel context = this.@this.context;
                // The generator view model gets the workspace context, the chosen scenario, the
                // object that defines the procedure, the parameters read from the fourth header
                // item converted to an F# list, and a fixed window title.
                EventSubscriberSourceGeneratorViewModel @viewModel = new EventSubscriberSourceGeneratorViewModel(MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context, def, this.@this.context.DefinedInObject, ListModule.OfSeq(Vallavan.Syntax.Extensions.SyntaxExtensions.GetParameters(this.@this.header.Item4)), FSharpOption<string>.Some("Event subscriber source generator"));
                // Source is generated before either branch, so the clipboard copy and the window
                // both work on the generated text.
                viewModel.UpdateEventSubscriberSource();
                // A parameter that is not an EventPublisherCommandAction, including null, falls
                // back to OpenWindow.
                EventPublisherCommandAction action = arg as EventPublisherCommandAction ?? EventPublisherCommandAction.OpenWindow;
                // Tag 1 copies the generated source straight to the clipboard without a window;
                // every other tag shows the generator through the application's window service.
                if (action.Tag == 1)
                {
                    viewModel.CopyEventSubscriberSourceToClipboard();
                }
                else
                {
                    EventPublisherCommands.Show(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Application.WindowService, viewModel);
                }
                return null;
            }
        }

        /// <summary>
        /// Chooser for SeqModule.Pick: annotations for which OfAnnotation returns None are skipped,
        /// and the first Some stops the search.
        /// </summary>
        [Serializable]
        internal sealed class AnnotationEventPublisherDescriptor : FSharpFunc<AnnotationViewModel, FSharpOption<EventPublisherDescriptor>>
        {
            [DebuggerNonUserCode]
            internal AnnotationEventPublisherDescriptor()
            {
            }

            public override FSharpOption<EventPublisherDescriptor> Invoke(AnnotationViewModel viewModel)
            {
                return EventPublisherDescriptor.OfAnnotation(viewModel.Annotation);
            }

            internal static readonly AnnotationEventPublisherDescriptor Instance = new AnnotationEventPublisherDescriptor();
        }

        /// <summary>
        /// Keeps overloads whose id is strictly below the current overload id, so the current
        /// overload itself is excluded; overloadId must have a value, because Value throws
        /// InvalidOperationException when it is null.
        /// </summary>
        [Serializable]
        internal sealed class IsLowerOverload : FSharpFunc<OverloadedProcedureViewModel, bool>
        {
            public OverloadedProcedureViewModel @this;

            public override bool Invoke(OverloadedProcedureViewModel x)
            {
                int? nullable = x.procedure.overloadId;
                return nullable.Value < this.@this.currentOverloadId;
            }
        }

        /// <summary>
        /// Comparer that orders overloads by overloadId from highest to lowest; both ids must have
        /// values.
        /// </summary>
        [Serializable]
        internal sealed class CompareOverloadIdsDescending : OptimizedClosures.FSharpFunc<OverloadedProcedureViewModel, OverloadedProcedureViewModel, int>
        {
            [DebuggerNonUserCode]
            internal CompareOverloadIdsDescending()
            {
            }

            public override int Invoke(OverloadedProcedureViewModel a, OverloadedProcedureViewModel b)
            {
                int? nullable = b.procedure.overloadId;
                int num = nullable.Value;
                int? nullable2 = a.procedure.overloadId;
                int value = nullable2.Value;
                // Gives 1 when b's id is larger, -1 when smaller and 0 when equal; for example a=2
                // and b=5 gives 1-0=1, so 5 sorts before 2. Unlike b-a, subtracting the two
                // comparison flags cannot overflow for extreme ids.
                return ((num > value) ? 1 : 0) - ((num < value) ? 1 : 0);
            }

            internal static readonly CompareOverloadIdsDescending Instance = new CompareOverloadIdsDescending();
        }

        /// <summary>
        /// Mirror of IsLowerOverload: it keeps overloads whose id is strictly above the current
        /// one, with the same requirement that overloadId is set.
        /// </summary>
        [Serializable]
        internal sealed class IsHigherOverload : FSharpFunc<OverloadedProcedureViewModel, bool>
        {
            public OverloadedProcedureViewModel @this;

            public override bool Invoke(OverloadedProcedureViewModel x)
            {
                int? nullable = x.procedure.overloadId;
                return nullable.Value > this.@this.currentOverloadId;
            }
        }

        /// <summary>
        /// Key projection that returns the raw overloadId for sorting or grouping in ascending
        /// order; it throws when the id is missing.
        /// </summary>
        [Serializable]
        internal sealed class OverloadIdKey : FSharpFunc<OverloadedProcedureViewModel, int>
        {
            [DebuggerNonUserCode]
            internal OverloadIdKey()
            {
            }

            public override int Invoke(OverloadedProcedureViewModel x)
            {
                int? nullable = x.procedure.overloadId;
                return nullable.Value;
            }

            internal static readonly OverloadIdKey Instance = new OverloadIdKey();
        }

        /// <summary>
        /// Picks out the overload view model flagged as the current member.
        /// </summary>
        [Serializable]
        internal sealed class IsCurrentOverload : FSharpFunc<OverloadedProcedureViewModel, bool>
        {
            [DebuggerNonUserCode]
            internal IsCurrentOverload()
            {
            }

            public override bool Invoke(OverloadedProcedureViewModel overload)
            {
                return overload.IsCurrentMember;
            }

            internal static readonly IsCurrentOverload Instance = new IsCurrentOverload();
        }

        /// <summary>
        /// Command argument check that forwards the untyped parameter to the trigger view model's
        /// returnCond, instantiated at object; the CommandArgumentStatus it returns is passed back
        /// unchanged.
        /// </summary>
        [Serializable]
        internal sealed class TriggerReturnUsagesCondition : FSharpFunc<object, CommandArgumentStatus>
        {
            public ObjectTriggerViewModel @this;

            public override CommandArgumentStatus Invoke(object parameter)
            {
                return this.@this.returnCond<object>(parameter);
            }
        }

        /// <summary>
        /// Same forwarding to returnCond as TriggerReturnUsagesCondition, used for a separate
        /// command.
        /// </summary>
        [Serializable]
        internal sealed class TriggerReturnFlowsToCondition : FSharpFunc<object, CommandArgumentStatus>
        {
            public ObjectTriggerViewModel @this;

            public override CommandArgumentStatus Invoke(object parameter)
            {
                return this.@this.returnCond<object>(parameter);
            }
        }

        /// <summary>
        /// Builds the node-path view model that is shown for a database trigger event and returns
        /// it typed as object.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class DatabaseTriggerEventNodePath
        {
            public DatabaseTriggerEventViewModel @this;

            internal object Invoke()
            {
                // The view model is told the path is being shown before the path is built, so this
                // notification happens even if translation fails.
                this.@this.OnVisualNodePathShown();
                NodePathViewModel viewModel = NodePathTranslation.toViewModel(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context, this.@this.context.objectContext, false);
                DatabaseTriggerEventStepViewModel node = NodePathStepViewModelMapExtensions.databaseTriggerEventStep(this.@this.@event, this.@this.fieldOpt);
                // The trigger event step goes at the end of the root's chain, so it becomes the
                // last step after the translated object-context path.
                viewModel.Root.AddLastInChain(node);
                return viewModel;
            }
        }

        /// <summary>
        /// Wraps an existing command handler: each invocation records trigger-event telemetry and
        /// then calls the old handler, returning its result.
        /// </summary>
        [Serializable]
        internal sealed class DatabaseTriggerEventRecordUsage : OptimizedClosures.FSharpFunc<FSharpFunc<object, Unit>, object, Unit>
        {
            public DatabaseTriggerEventViewModel @this;

            public override Unit Invoke(FSharpFunc<object, Unit> oldHandler, object arg)
            {
                // Telemetry is sent before delegating, so a usage is counted even if the wrapped
                // handler throws.
                FeatureTelemetry.Trigger(TelemetryEventKind.UsingTriggerEvent, FSharpOption<WorkspaceId>.Some(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Id), null, null);
                return oldHandler.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class DatabaseTriggerEventCopyPrismPath<e> : FSharpFunc<e, Unit>
        {
            public DatabaseTriggerEventViewModel @this;
      internal DatabaseTriggerEventCopyPrismPath(DatabaseTriggerEventViewModel @this) { this.@this = @this; }

            public override Unit Invoke(e parameter)
            {
                PrismPath path = this.@this.GetPrismPath();
                // The event's text is appended as a runtime step to the element's path, and the
                // URI string of that extended path is the text placed on the clipboard.
                PrismPath runtimePath = PrismPathResolution.appendRuntimeStep(TriggerEventExtensions.getText(this.@this.@event), path);
                string text = runtimePath.UriString;
                Clipboard.SetText(text);
                // The copied-to-clipboard notification is created only after SetText returns, so a
                // failed copy raises no notification.
                NotificationViewModel notificationViewModel = NotificationViewModelMapExtensions.CopiedToClipboard(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Notifications, null, null);
                return null;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PageTriggerEventNodePath
        {
            /// <summary>
            /// Page trigger event view model whose context, event and optional field build the node
            /// path.
            /// </summary>
            public PageTriggerEventViewModel @this;

            /// <summary>
            /// Page-trigger counterpart of DatabaseTriggerEventNodePath; the step comes from the page event and the optional
            /// field.
            /// </summary>
            internal object Invoke()
            {
                this.@this.OnVisualNodePathShown();
                NodePathViewModel viewModel = NodePathTranslation.toViewModel(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context, this.@this.context.objectContext, false);
                PageTriggerEventStepViewModel node = NodePathStepViewModelMapExtensions.pageTriggerEventStep(this.@this.@event, this.@this.fieldOpt);
                viewModel.Root.AddLastInChain(node);
                return viewModel;
            }
        }

        [Serializable]
        internal sealed class PageTriggerEventRecordUsage : OptimizedClosures.FSharpFunc<FSharpFunc<object, Unit>, object, Unit>
        {
            public PageTriggerEventViewModel @this;

            /// <summary>
            /// Unlike the database version, telemetry here depends on the outline kind, while the
            /// old handler runs in every case.
            /// </summary>
            public override Unit Invoke(FSharpFunc<object, Unit> oldHandler, object arg)
            {
                OutlineNodeKind kind = this.@this.OutlineDescriptor.kind;
                OutlineNodeKind rhs = OutlineNodeKind.TriggerEvent;
                // Flag test: telemetry is recorded only when every bit of TriggerEvent is set in
                // the node's kind, so a kind that combines TriggerEvent with other bits still
                // matches.
                if ((kind.value & rhs.value) == rhs.value)
                {
                    FeatureTelemetry.Trigger(TelemetryEventKind.UsingTriggerEvent, FSharpOption<WorkspaceId>.Some(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Id), null, null);
                }
                return oldHandler.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class PageTriggerEventCopyPrismPath<e> : FSharpFunc<e, Unit>
        {
            public PageTriggerEventViewModel @this;
      internal PageTriggerEventCopyPrismPath(PageTriggerEventViewModel @this) { this.@this = @this; }

            /// <summary>
            /// Page-trigger counterpart of DatabaseTriggerEventCopyPrismPath: it copies the runtime-step path URI and then
            /// creates a notification.
            /// </summary>
            public override Unit Invoke(e parameter)
            {
                PrismPath path = this.@this.GetPrismPath();
                PrismPath runtimePath = PrismPathResolution.appendRuntimeStep(TriggerEventExtensions.getText(this.@this.@event), path);
                string text = runtimePath.UriString;
                Clipboard.SetText(text);
                NotificationViewModel notificationViewModel = NotificationViewModelMapExtensions.CopiedToClipboard(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Notifications, null, null);
                return null;
            }
        }

        /// <summary>
        /// Static predicate closure that reports whether an annotation is an event publisher.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class AnnotationIsEventPublisher
        {
            internal static bool Invoke(AnnotationViewModel anno)
            {
                return anno.IsEventPublisher;
            }
        }

        /// <summary>
        /// Static predicate closure that reports whether an annotation is an event subscriber.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class AnnotationIsEventSubscriber
        {
            internal static bool Invoke(AnnotationViewModel anno)
            {
                return anno.IsEventSubscriber;
            }
        }

        [Serializable]
        internal sealed partial class BuildAnnotationDisplay : FSharpFunc<Unit, UIElement>
        {
            /// <summary>
            /// Annotation view model captured by this closure; the UIElement built by the function
            /// is made for this annotation.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AnnotationViewModel @this;
        }
    }
}
