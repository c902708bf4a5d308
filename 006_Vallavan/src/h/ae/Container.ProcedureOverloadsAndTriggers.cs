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
        internal sealed partial class edh : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Binds the string computation to continuation edg for this view model.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, string>(ctxt, computation, new edg(@this));
            }
        }

        [Serializable]
        internal sealed class edi : FSharpFunc<object, bool>
        {
            public ProcedureViewModel @this;

            /// <summary>
            /// Open-in-editor is enabled only when the procedure has source.
            /// </summary>
            public override bool Invoke(object parameter)
            {
                return this.@this.HasSource;
            }
        }

        [Serializable]
        internal sealed class edj : FSharpFunc<object, FSharpAsync<Unit>>
        {
            public ProcedureViewModel @this;

            public override FSharpAsync<Unit> Invoke(object parameter)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new edk(@this));
            }
        }

        [Serializable]
        internal sealed class edk : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ProcedureViewModel @this;
      internal edk(ProcedureViewModel @this) { this.@this = @this; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Usage is recorded as soon as the async body runs, before the source is fetched,
                // so it is counted even when the source turns out to be empty.
                FeatureTelemetry.Trigger(TelemetryEventKind.ProcedureOpenInTextEditor, FSharpOption<WorkspaceId>.Some(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Id), null, null);
                // Source retrieval is bound asynchronously, and its result flows into edl.
                FSharpAsync<string> computation = this.@this.GetSourceAsync(true);
                return AsyncPrimitives.MakeAsync<Unit>(new edm(computation));
            }
        }

        [Serializable]
        internal sealed class edl : FSharpFunc<string, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal edl()
            {
            }

            /// <summary>
            /// A null, empty or whitespace-only source opens no file and the workflow completes
            /// with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(string source)
            {
                if (!string.IsNullOrWhiteSpace(source))
                {
                    FSharpAsync<Unit> openFile = Shell.openTemporaryTextFileAsync(source);
                    return AsyncPrimitives.MakeAsync<Unit>(new edp(openFile));
                }
                else
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }

            internal static readonly edl lqz = new edl();
        }

        [Serializable]
        internal sealed class edm : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<string> computation;

            [DebuggerNonUserCode]
            internal edm(FSharpAsync<string> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// Binds the source fetch to edl, so opening the file waits for the source to arrive.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, edl.lqz);
            }
        }

        [Serializable]
        internal sealed class edn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal edn()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }

            internal static readonly edn lra = new edn();
        }

        [Serializable]
        internal sealed class edo : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal edo()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<Unit>(edn.lra);
            }

            internal static readonly edo lrb = new edo();
        }

        [Serializable]
        internal sealed class edp : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal edp(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// Runs the file-open computation and then continues with a unit result from edo/edn.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, edo.lrb);
            }
        }

        [Serializable]
        internal sealed class edq : FSharpFunc<object, Unit>
        {
            public ProcedureViewModel @_;

            [DebuggerNonUserCode]
            internal edq(ProcedureViewModel @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(object parameter)
            {
                // Clipboard.SetText throws ArgumentNullException on a null name and requires an
                // STA thread, so this has to run on the UI thread.
                Clipboard.SetText(this.@_.name);
                return null;
            }
        }

        [Serializable]
        internal sealed class edr<e> : FSharpFunc<e, bool>
        {
            public ProcedureViewModel @this;
      internal edr(ProcedureViewModel @this) { this.@this = @this; }

            /// <summary>
            /// Command predicate: true when any annotation is one of the four event kinds listed in
            /// eds; the parameter is ignored.
            /// </summary>
            public override bool Invoke(e parameter)
            {
                return SeqModule.Exists<AnnotationViewModel>(eds.lrc, this.@this.Annotations);
            }
        }

        [Serializable]
        internal sealed class eds : FSharpFunc<AnnotationViewModel, bool>
        {
            [DebuggerNonUserCode]
            internal eds()
            {
            }

            public override bool Invoke(AnnotationViewModel viewModel)
            {
                FSharpValueOption<AnnotationKind> opt = AnnotationExtensions.TryKind(viewModel.Annotation);
                // Tag 1 is the ValueSome case, so a missing annotation kind always yields false.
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

            internal static readonly eds lrc = new eds();
        }

        [Serializable]
        internal sealed class edt : FSharpFunc<object, Unit>
        {
            public ProcedureViewModel @this;

            public override Unit Invoke(object arg)
            {
                // SeqModule.Pick throws KeyNotFoundException when no annotation yields a
                // descriptor. This command therefore relies on the procedure having an
                // event-publisher annotation, which the eds predicate checks for the four event
                // kinds.
                EventPublisherDescriptor ann = SeqModule.Pick<AnnotationViewModel, EventPublisherDescriptor>(edu.lrd, this.@this.Annotations);
                // Maps the first event-publisher descriptor to a generator scenario. The business,
                // external business, integration and internal kinds carry the procedure name and
                // the descriptor item. Any other descriptor becomes a page or database trigger
                // scenario with both fields left null.
                EventPublisherScenario def = ((!(ann is EventPublisherDescriptor.BusinessEvent)) ? ((ann is EventPublisherDescriptor.ExternalBusinessEvent) ? EventPublisherScenario.NewExternalBusinessEvent(this.@this.name, ((EventPublisherDescriptor.ExternalBusinessEvent)ann).Item) : ((!(ann is EventPublisherDescriptor.IntegrationEvent)) ? ((!(ann is EventPublisherDescriptor.InternalEvent)) ? (ann.IsPageTriggerEvent ? EventPublisherScenario.NewPageTriggerEvent(null, null) : EventPublisherScenario.NewDatabaseTriggerEvent(null, null)) : EventPublisherScenario.NewInternalEvent(this.@this.name, ((EventPublisherDescriptor.InternalEvent)ann).Item)) : EventPublisherScenario.NewIntegrationEvent(this.@this.name, ((EventPublisherDescriptor.IntegrationEvent)ann).Item))) : EventPublisherScenario.NewBusinessEvent(this.@this.name, ((EventPublisherDescriptor.BusinessEvent)ann).Item));
                ObjectContextViewModel context = this.@this.context;
                EventSubscriberSourceGeneratorViewModel @viewModel = new EventSubscriberSourceGeneratorViewModel(MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context, def, this.@this.context.DefinedInObject, ListModule.OfSeq(Vallavan.Syntax.Extensions.SyntaxExtensions.GetParameters(this.@this.header.Item4)), FSharpOption<string>.Some("Event subscriber source generator"));
                // The source has to be generated before either branch below, because both the
                // clipboard copy and the window show it.
                viewModel.UpdateEventSubscriberSource();
                // A missing or non-EventPublisherCommandAction argument falls back to OpenWindow.
                // Tag 1 copies the generated source to the clipboard; any other tag opens the
                // generator window.
                EventPublisherCommandAction action = arg as EventPublisherCommandAction ?? EventPublisherCommandAction.OpenWindow;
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

        [Serializable]
        internal sealed class edu : FSharpFunc<AnnotationViewModel, FSharpOption<EventPublisherDescriptor>>
        {
            [DebuggerNonUserCode]
            internal edu()
            {
            }

            public override FSharpOption<EventPublisherDescriptor> Invoke(AnnotationViewModel viewModel)
            {
                return EventPublisherDescriptor.OfAnnotation(viewModel.Annotation);
            }

            internal static readonly edu lrd = new edu();
        }

        [Serializable]
        internal sealed class edv : FSharpFunc<OverloadedProcedureViewModel, bool>
        {
            public OverloadedProcedureViewModel @this;

            /// <summary>
            /// Selects overloads whose id is strictly lower than the current one; the current
            /// overload itself is excluded.
            /// </summary>
            public override bool Invoke(OverloadedProcedureViewModel x)
            {
                // Reading .Value throws InvalidOperationException when overloadId is null, so
                // every overload handled here must carry an id.
                int? nullable = x.procedure.overloadId;
                return nullable.Value < this.@this.currentOverloadId;
            }
        }

        [Serializable]
        internal sealed class edw : OptimizedClosures.FSharpFunc<OverloadedProcedureViewModel, OverloadedProcedureViewModel, int>
        {
            [DebuggerNonUserCode]
            internal edw()
            {
            }

            public override int Invoke(OverloadedProcedureViewModel a, OverloadedProcedureViewModel b)
            {
                // Comparer for sorting overloads in descending overloadId order: b is compared to
                // a, so the result is positive when b's id is larger. Example: a=1, b=3 gives 1,
                // so a sorts after b, and the order becomes 3, 2, 1.
                int? nullable = b.procedure.overloadId;
                int num = nullable.Value;
                int? nullable2 = a.procedure.overloadId;
                int value = nullable2.Value;
                // The (x > y) - (x < y) form yields exactly -1, 0 or 1 without subtracting the
                // ids, so extreme int values cannot overflow.
                return ((num > value) ? 1 : 0) - ((num < value) ? 1 : 0);
            }

            internal static readonly edw lre = new edw();
        }

        [Serializable]
        internal sealed class edx : FSharpFunc<OverloadedProcedureViewModel, bool>
        {
            public OverloadedProcedureViewModel @this;

            /// <summary>
            /// Selects overloads whose id is strictly higher than the current one; together with
            /// the lower-id predicate, every overload except the current id is covered exactly
            /// once.
            /// </summary>
            public override bool Invoke(OverloadedProcedureViewModel x)
            {
                int? nullable = x.procedure.overloadId;
                return nullable.Value > this.@this.currentOverloadId;
            }
        }

        [Serializable]
        internal sealed class edy : FSharpFunc<OverloadedProcedureViewModel, int>
        {
            [DebuggerNonUserCode]
            internal edy()
            {
            }

            /// <summary>
            /// Key selector exposing the raw overload id; it throws like the comparer when the id
            /// is null.
            /// </summary>
            public override int Invoke(OverloadedProcedureViewModel x)
            {
                int? nullable = x.procedure.overloadId;
                return nullable.Value;
            }

            internal static readonly edy lrf = new edy();
        }

        [Serializable]
        internal sealed class edz : FSharpFunc<OverloadedProcedureViewModel, bool>
        {
            [DebuggerNonUserCode]
            internal edz()
            {
            }

            public override bool Invoke(OverloadedProcedureViewModel overload)
            {
                return overload.IsCurrentMember;
            }

            internal static readonly edz lrg = new edz();
        }

        [Serializable]
        internal sealed class eea : FSharpFunc<object, CommandArgumentStatus>
        {
            public ObjectTriggerViewModel @this;

            public override CommandArgumentStatus Invoke(object parameter)
            {
                return this.@this.returnCond<object>(parameter);
            }
        }

        [Serializable]
        internal sealed class eeb : FSharpFunc<object, CommandArgumentStatus>
        {
            public ObjectTriggerViewModel @this;

            public override CommandArgumentStatus Invoke(object parameter)
            {
                return this.@this.returnCond<object>(parameter);
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class eec
        {
            public DatabaseTriggerEventViewModel @this;

            /// <summary>
            /// Builds the node-path view for a database trigger event. Starting from the object
            /// context path, the event step is appended last in the chain. OnVisualNodePathShown is
            /// called first, before the path is built.
            /// </summary>
            internal object Invoke()
            {
                this.@this.OnVisualNodePathShown();
                NodePathViewModel viewModel = NodePathTranslation.toViewModel(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context, this.@this.context.objectContext, false);
                DatabaseTriggerEventStepViewModel node = NodePathStepViewModelMapExtensions.databaseTriggerEventStep(this.@this.@event, this.@this.fieldOpt);
                viewModel.Root.AddLastInChain(node);
                return viewModel;
            }
        }

        [Serializable]
        internal sealed class eed : OptimizedClosures.FSharpFunc<FSharpFunc<object, Unit>, object, Unit>
        {
            public DatabaseTriggerEventViewModel @this;

            /// <summary>
            /// Wraps the existing handler: usage is recorded for every invocation, and the original
            /// handler still runs with the same argument.
            /// </summary>
            public override Unit Invoke(FSharpFunc<object, Unit> oldHandler, object arg)
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsingTriggerEvent, FSharpOption<WorkspaceId>.Some(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Id), null, null);
                return oldHandler.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class eee<e> : FSharpFunc<e, Unit>
        {
            public DatabaseTriggerEventViewModel @this;
      internal eee(DatabaseTriggerEventViewModel @this) { this.@this = @this; }

            /// <summary>
            /// Copies the object's path, extended with the runtime step for this event, to the
            /// clipboard as a URI string. A notification is then created through the workspace
            /// notifications.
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

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class eef
        {
            public PageTriggerEventViewModel @this;

            /// <summary>
            /// Page-trigger counterpart of eec; the step comes from the page event and the optional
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
        internal sealed class eeg : OptimizedClosures.FSharpFunc<FSharpFunc<object, Unit>, object, Unit>
        {
            public PageTriggerEventViewModel @this;

            /// <summary>
            /// Unlike the database variant, usage is recorded only when the outline kind has every
            /// TriggerEvent flag bit set. The wrapped handler always runs.
            /// </summary>
            public override Unit Invoke(FSharpFunc<object, Unit> oldHandler, object arg)
            {
                OutlineNodeKind kind = this.@this.OutlineDescriptor.kind;
                OutlineNodeKind rhs = OutlineNodeKind.TriggerEvent;
                if ((kind.value & rhs.value) == rhs.value)
                {
                    FeatureTelemetry.Trigger(TelemetryEventKind.UsingTriggerEvent, FSharpOption<WorkspaceId>.Some(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.workspace).Context.Id), null, null);
                }
                return oldHandler.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class eeh<e> : FSharpFunc<e, Unit>
        {
            public PageTriggerEventViewModel @this;
      internal eeh(PageTriggerEventViewModel @this) { this.@this = @this; }

            /// <summary>
            /// Page-trigger counterpart of eee: it copies the runtime-step path URI and then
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

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class eei
        {
            internal static bool Invoke(AnnotationViewModel anno)
            {
                return anno.IsEventPublisher;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class eej
        {
            internal static bool Invoke(AnnotationViewModel anno)
            {
                return anno.IsEventSubscriber;
            }
        }

        [Serializable]
        internal sealed partial class eek : FSharpFunc<Unit, UIElement>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AnnotationViewModel @this;
        }
    }
}
