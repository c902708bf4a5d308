using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
namespace h.ae {
  internal static partial class Container {
    internal sealed partial class @ReadAndOpenSourceFile : FSharpFunc<Vallavan.Workspace.SourceFileInfo,FSharpAsync<Unit>> {
      /// <summary>
      /// Reads the source text of the resolved file and opens it in a temporary text file; this
      /// chain has no try/with, so a read or open failure propagates to the caller.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Vallavan.Workspace.SourceFileInfo sourceInfo) {
        // ReadTextAsync only builds the computation; reading starts when the bind step below runs.
        FSharpAsync<string> readText = sourceInfo.Source.ReadTextAsync();
        return AsyncPrimitives.MakeAsync<Unit>(new ReadSourceBindStep(readText));
      }
      internal static readonly @ReadAndOpenSourceFile Instance = new @ReadAndOpenSourceFile();
    }
    [Serializable]
    internal sealed class OpenSourceDoneReturn : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      [DebuggerNonUserCode]
      internal OpenSourceDoneReturn() {
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        // Final step shared by the open-source chain: completes the activation with unit,
        // represented as null.
        return AsyncActivation<Unit>.Success(ctxt, null);
      }
      internal static readonly OpenSourceDoneReturn Instance = new OpenSourceDoneReturn();
    }
    [Serializable]
    internal sealed class OpenSourceDoneContinuation : FSharpFunc<Unit,FSharpAsync<Unit>> {
      [DebuggerNonUserCode]
      internal OpenSourceDoneContinuation() {
      }
      public override FSharpAsync<Unit> Invoke(Unit _arg127) {
        return AsyncPrimitives.MakeAsync<Unit>(OpenSourceDoneReturn.Instance);
      }
      internal static readonly OpenSourceDoneContinuation Instance = new OpenSourceDoneContinuation();
    }
    [Serializable]
    internal sealed class OpenSourceBindStep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerNonUserCode]
      internal OpenSourceBindStep(FSharpAsync<Unit> computation) {
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        // Binds the file-open step and then completes with unit; the continuation discards the
        // open result.
        return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation, OpenSourceDoneContinuation.Instance);
      }
    }
    [Serializable]
    internal sealed class OpenSourceTextContinuation : FSharpFunc<string,FSharpAsync<Unit>> {
      [DebuggerNonUserCode]
      internal OpenSourceTextContinuation() {
      }
      public override FSharpAsync<Unit> Invoke(string source) {
        FSharpAsync<Unit> openFile = Vallavan.Basis.Shell.openTemporaryTextFileAsync(source);
        return AsyncPrimitives.MakeAsync<Unit>(new OpenSourceBindStep(openFile));
      }
      internal static readonly OpenSourceTextContinuation Instance = new OpenSourceTextContinuation();
    }
    [Serializable]
    internal sealed class ReadSourceBindStep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<string> computation;
      [DebuggerNonUserCode]
      internal ReadSourceBindStep(FSharpAsync<string> computation) {
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        // Passes the text read from the source into the continuation that writes it to a temporary
        // file.
        return AsyncPrimitives.Bind<Unit,string>(ctxt, computation, OpenSourceTextContinuation.Instance);
      }
    }
    [Serializable]
    internal sealed class SourceInfoBindStep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Vallavan.Workspace.SourceFileInfo> computation;
      [DebuggerNonUserCode]
      internal SourceInfoBindStep(FSharpAsync<Vallavan.Workspace.SourceFileInfo> computation) {
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        // Resolves the source file for the symbol first, then hands it to @ReadAndOpenSourceFile to read and open.
        return AsyncPrimitives.Bind<Unit,Vallavan.Workspace.SourceFileInfo>(ctxt, computation, @ReadAndOpenSourceFile.Instance);
      }
    }
    [Serializable]
    internal sealed class @OpenInEditorLookup : FSharpFunc<Unit,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
      internal OpenInEditorLookup(ObjectReferenceViewModel @this) { this.@this = @this; }
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        // Symbols are read at invocation, not capture time, so the current workspace index is
        // used.
        var symbols = @this.context.Symbols;
        FSharpValueOption<int> symbol = @this.lazySymbol.Value;
        // symbol.Value is read without checking for a value, so this path relies on the command
        // being enabled only for resolved references; an unresolved lazySymbol would throw here
        // rather than show a notification.
        FSharpAsync<Vallavan.Workspace.SourceFileInfo> computation = Vallavan.Workspace.ObjectLookup.SourceFileInfoAsync(symbols, symbol.Value);
        return AsyncPrimitives.MakeAsync<Unit>(new SourceInfoBindStep(computation));
      }
    }
    [Serializable]
    internal sealed class @RenderLayoutStatus<e> : FSharpFunc<e,CommandArgumentStatus> {
      public ObjectReferenceViewModel @this;
      public override CommandArgumentStatus Invoke(e _arg129) {
        // The command is disabled, with an explanatory reason, whenever the reference is not
        // resolved to a single object; the symbol reads in the execute path depend on this gate.
        return this.@this.IsResolved ? CommandArgumentStatus.Enabled : CommandArgumentStatus.NewConditionFailure("ambiguous object");
      }
    }
    [Serializable]
    internal sealed class @RenderLayoutExecute<e> : FSharpFunc<e,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
      public override FSharpAsync<Unit> Invoke(e _arg130) {
        // Delay defers the whole lookup until the command actually runs, so creating the async
        // does no workspace work.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RenderLayoutBody(@this));
      }
    }
    [Serializable]
    internal sealed class RenderLayoutErrorHandler : FSharpFunc<Exception,FSharpOption<FSharpAsync<Unit>>> {
      public ObjectReferenceViewModel @this;
      internal RenderLayoutErrorHandler(ObjectReferenceViewModel @this) { this.@this = @this; }
      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex) {
        Vallavan.Basis.LoggerErrorExtensions.LogError(@this.logger, ex, "Error rendering page layout for {ObjectReference}.", new object[]{@this.qualifiableObjectRef});
        // Returning Some(Zero) marks every exception as handled; returning None would rethrow it
        // to the command runner instead.
        return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
    }
    [Serializable]
    internal sealed class RenderLayoutTryWithStep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      public ObjectReferenceViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      internal RenderLayoutTryWithStep(ObjectReferenceViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        // Any exception raised by the object lookup, the outline query, the renderer or opening
        // the file is caught here, logged and turned into a normal completion, so the command
        // never faults and the user sees no notification for these failures.
        return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new RenderLayoutErrorHandler(@this));
      }
    }
    [Serializable]
    internal sealed class RenderLayoutBody : FSharpFunc<Unit,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
      internal RenderLayoutBody(ObjectReferenceViewModel @this) { this.@this = @this; }
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        // The lookup is delayed inside the try/with so that exceptions thrown while starting it
        // are caught as well, not only those raised after the first await.
        FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ObjectLookupBody(this.@this));
        return AsyncPrimitives.MakeAsync<Unit>(new RenderLayoutTryWithStep(this.@this, computation));
      }
    }
#if OTHER_VERSION // another version of ObjectLookupContinuation; the built copy is in Container.PageLayoutVisualizer.cs
    [Serializable]
    internal sealed class ObjectLookupContinuation : FSharpFunc<Vallavan.Workspace.ObjectLookupResult,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
      public override FSharpAsync<Unit> Invoke(Vallavan.Workspace.ObjectLookupResult result) {
        FSharpValueOption<Vallavan.Syntax.AlObject> matchValue = result.Body;
        // Tag 1 is the branch that carries an object and falls through to the outline query; the
        // other branch means the lookup produced no parsed object, so the user is told and the
        // workflow ends without error.
        if (matchValue.Tag == 1) {
        }
        else {
          // The notification result is not awaited or used; the workflow completes immediately
          // after posting it.
          var notification = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.WarningTrace(@this.context.Notifications, "Show Page Layout", FSharpOption<string>.Some("Page layout preview is not available (no parsed AL object)."), null, null, null, null, null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        Vallavan.Syntax.AlObject alObject = matchValue.Item;
        var symbols = @this.context.Symbols;
        FSharpValueOption<int> symbol = @this.lazySymbol.Value;
        // The outline query runs with CancellationToken.None, so closing the view or leaving the
        // page does not stop it; both boolean options are passed as true.
        FSharpAsync<Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation1 = FSharpAsync.AwaitTask<Vallavan.Services.WorkspaceQuery.OutlineQueryResult>(Vallavan.Services.WorkspaceQuery.OutlineQuery.run(new Vallavan.Services.WorkspaceQuery.OutlineQueryOptions(symbols, symbol.Value, true, true, CancellationToken.None)));
        return AsyncPrimitives.MakeAsync<Unit>(new OutlineBindStep(this.@this, alObject, computation1));
      }
    }
#endif
    [Serializable]
    internal sealed class ObjectLookupBindStep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      public ObjectReferenceViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Vallavan.Workspace.ObjectLookupResult> computation;
      internal ObjectLookupBindStep(ObjectReferenceViewModel @this, FSharpAsync<Vallavan.Workspace.ObjectLookupResult> computation) { this.@this = @this; this.computation = computation; }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit,Vallavan.Workspace.ObjectLookupResult>(ctxt, computation, new ObjectLookupContinuation(@this));
      }
    }
    [Serializable]
    internal sealed class ObjectLookupBody : FSharpFunc<Unit,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
      internal ObjectLookupBody(ObjectReferenceViewModel @this) { this.@this = @this; }
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        var symbols = @this.context.Symbols;
        FSharpValueOption<int> symbol = @this.lazySymbol.Value;
        // The object lookup must succeed before the outline query, because the outline
        // continuation needs the parsed object to decide the layout kind.
        FSharpAsync<Vallavan.Workspace.ObjectLookupResult> computation = Vallavan.Workspace.ObjectLookup.LookupObjectAsync(symbols, symbol.Value);
        return AsyncPrimitives.MakeAsync<Unit>(new ObjectLookupBindStep(this.@this, computation));
      }
    }
#if OTHER_VERSION // another version of OutlineContinuation; the built copy is in Container.PageLayoutVisualizer.cs
    [Serializable]
    internal sealed class OutlineContinuation : FSharpFunc<Vallavan.Services.WorkspaceQuery.OutlineQueryResult,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
      public Vallavan.Syntax.AlObject alObject;
      public override FSharpAsync<Unit> Invoke(Vallavan.Services.WorkspaceQuery.OutlineQueryResult outline) {
        // The outline trees are taken before the kind check so both later steps work from the same
        // query result.
        FSharpList<Vallavan.Services.WorkspaceQuery.OutlineTree> trees = outline.Trees;
        FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayoutKind> matchValue = Vallavan.Services.WorkspaceQuery.PageLayoutQuery.kindOf(alObject);
        // kindOf yields nothing for objects that have no page layout of their own, which the
        // message describes as extensions or customizations.
        if (matchValue is null) {
          var notification = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.WarningTrace(this.@this.context.Notifications, "Show Page Layout", FSharpOption<string>.Some("Page layout preview is only available for page objects (not extensions or customizations)."), null, null, null, null, null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayoutKind> value = matchValue;
        Vallavan.Services.WorkspaceQuery.PageLayoutKind kind = value.Value;
        FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayout> matchValue1 = Vallavan.Services.WorkspaceQuery.PageLayoutQuery.computeFromOutline(trees, kind);
        // computeFromOutline can still yield nothing for a page whose outline gives no layout; the
        // same message as above is shown in that case too.
        if (matchValue1 is null) {
          var notification1 = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.WarningTrace(this.@this.context.Notifications, "Show Page Layout", FSharpOption<string>.Some("Page layout preview is only available for page objects (not extensions or customizations)."), null, null, null, null, null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayout> value1 = matchValue1;
        Vallavan.Services.WorkspaceQuery.PageLayout layout = value1.Value;
        FSharpValueOption<Guid> module = this.@this.qualifiableObjectRef.Module;
        // module.Value is read unchecked: the rendered header assumes the reference already
        // carries a module, and a reference without one throws inside the try/with, which logs it
        // as a rendering error.
        string objectRef = (new Vallavan.Workspace.QualifiedObjectReference(module.Value, this.@this.qualifiableObjectRef.Object)).ToString();
        // The rendered text includes the qualified reference string so the opened file identifies
        // which object it shows.
        string rendered = Vallavan.Services.WorkspaceQuery.PageLayoutRenderer.render(objectRef, layout);
        FSharpAsync<Unit> openFile = Vallavan.Basis.Shell.openTemporaryTextFileAsync(rendered);
        // The layout file is opened as the last step; failures here are still covered by the
        // surrounding try/with.
        return AsyncPrimitives.MakeAsync<Unit>(new OpenLayoutBindStep(openFile));
      }
    }
#endif
    [Serializable]
    internal sealed class OutlineBindStep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      public ObjectReferenceViewModel @this;
      public Vallavan.Syntax.AlObject alObject;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation;
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit,Vallavan.Services.WorkspaceQuery.OutlineQueryResult>(ctxt, computation, new OutlineContinuation(this.@this, alObject));
      }
    }
    [Serializable]
    internal sealed class LayoutDoneReturn : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      [DebuggerNonUserCode]
      internal LayoutDoneReturn() {
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        // Final step of the layout chain, completing with unit the same way as
        // OpenSourceDoneReturn.
        return AsyncActivation<Unit>.Success(ctxt, null);
      }
      internal static readonly LayoutDoneReturn Instance = new LayoutDoneReturn();
    }
    [Serializable]
    internal sealed class LayoutDoneContinuation : FSharpFunc<Unit,FSharpAsync<Unit>> {
      [DebuggerNonUserCode]
      internal LayoutDoneContinuation() {
      }
      public override FSharpAsync<Unit> Invoke(Unit _arg133) {
        return AsyncPrimitives.MakeAsync<Unit>(LayoutDoneReturn.Instance);
      }
      internal static readonly LayoutDoneContinuation Instance = new LayoutDoneContinuation();
    }
    [Serializable]
    internal sealed class OpenLayoutBindStep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerNonUserCode]
      internal OpenLayoutBindStep(FSharpAsync<Unit> computation) {
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation, LayoutDoneContinuation.Instance);
      }
    }
    [Serializable]
    internal sealed class @PageLayoutVisualizerStatus<e> : FSharpFunc<e,CommandArgumentStatus> {
      public ObjectReferenceViewModel @this;
      public override CommandArgumentStatus Invoke(e _arg135) {
        // Same enablement rule as the layout preview command.
        return this.@this.IsResolved ? CommandArgumentStatus.Enabled : CommandArgumentStatus.NewConditionFailure("ambiguous object");
      }
    }
    [Serializable]
    internal sealed class @PageLayoutVisualizerExecute<e> : FSharpFunc<e,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
      public override FSharpAsync<Unit> Invoke(e _arg136) {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new @PageLayoutVisualizerBody(@this));
      }
    }
    [Serializable]
    internal sealed class VisualizerErrorHandler : FSharpFunc<Exception,FSharpOption<FSharpAsync<Unit>>> {
      public ObjectReferenceViewModel @this;
      internal VisualizerErrorHandler(ObjectReferenceViewModel @this) { this.@this = @this; }
      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex) {
        // Same policy as the layout render handler: log with the object reference and complete
        // normally.
        Vallavan.Basis.LoggerErrorExtensions.LogError(@this.logger, ex, "Error opening page layout visualizer for {ObjectReference}.", new object[]{@this.qualifiableObjectRef});
        return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
    }
    [Serializable]
    internal sealed class @PageLayoutVisualizerTryWith : FSharpFunc<AsyncActivation<Unit>,AsyncReturn> {
      public ObjectReferenceViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      internal PageLayoutVisualizerTryWith(ObjectReferenceViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new VisualizerErrorHandler(@this));
      }
    }
    [Serializable]
    internal sealed partial class @PageLayoutVisualizerBody : FSharpFunc<Unit,FSharpAsync<Unit>> {
      public ObjectReferenceViewModel @this;
    internal PageLayoutVisualizerBody(ObjectReferenceViewModel @this) { this.@this = @this; }
    }
  }
}
