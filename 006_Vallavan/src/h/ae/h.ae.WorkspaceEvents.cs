using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
namespace h.ae {
  internal static partial class Container {
    internal sealed partial class CodeGraphPropertyChangedAdapter
    {
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      /// <summary>
      /// This wraps a curried callback so it can be used as a PropertyChangedEventHandler, calling
      /// it with the sender and the arguments together.
      /// </summary>
      public CodeGraphPropertyChangedAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, PropertyChangedEventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class CodeGraphPropertyChangedHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, PropertyChangedEventHandler> {
      [DebuggerNonUserCode]
      internal CodeGraphPropertyChangedHandlerFactory() {
      }
      /// <summary>
      /// Each call creates a new adapter and delegate. To unsubscribe, keep the delegate that was
      /// returned and pass that same one to remove, because a second delegate made from the same
      /// callback will not match.
      /// </summary>
      public override PropertyChangedEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        return new PropertyChangedEventHandler(new global::h.ae.Container.CodeGraphPropertyChangedAdapter(callback).Invoke);
      }

      internal static readonly global::h.ae.Container.CodeGraphPropertyChangedHandlerFactory Instance = new global::h.ae.Container.CodeGraphPropertyChangedHandlerFactory();
    }

    [Serializable]
    internal sealed class CodeGraphStatusChanged : global::Microsoft.FSharp.Core.FSharpFunc<PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
      public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventArgs e) {
        // This is an ordinal match on the exact property name. A notification with a null or empty
        // name, meaning all properties changed, does not refresh the badge.
        if (global::System.String.Equals(e.PropertyName, "Status")) {
          global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel pageNavigationItem = null;
          // If the workspace has no page of this kind, the status change is dropped and nothing
          // else is updated.
          if (this.@this.Pages.TryFindPageByKind(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.Ws__sql) is { } foundPage && (pageNavigationItem = foundPage.Value) != null) {
            global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus activityStatus;
            // The status is read as its underlying integer less one, so cases 0 and 1 are raw
            // values 1 and 2 (both Busy), case 2 is raw 3 (Success) and case 3 is raw 4 (Failure).
            // Raw 0, negatives and anything above 4 fall to Hidden. For example, raw 3 minus 1 is
            // 2, which gives Success. Renumbering the status enum changes these badges.
            switch ((int)this.@this.workspaceCodeGraph.Status - 1) {
              case 0:
              case 1: {
                activityStatus = global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Busy;
                break;
              }
              case 2: {
                activityStatus = global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Success;
                break;
              }
              case 3: {
                activityStatus = global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Failure;
                break;
              }
              default: {
                activityStatus = global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Hidden;
                break;
              }
            }
            pageNavigationItem.ActivityStatus = activityStatus;
            return null;
          }
          else {
            return null;
          }
        }
        else {
          return null;
        }
      }
    }

    [Serializable]
    internal sealed class AddMcpHostPropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.Mvvm.ViewModels.Pages.McpHostServiceViewModel eventTarget;
      [DebuggerNonUserCode]
      internal AddMcpHostPropertyChanged(global::Vallavan.Prism.Mvvm.ViewModels.Pages.McpHostServiceViewModel eventTarget) {
        this.eventTarget = eventTarget;
      }
      /// <summary>
      /// The handler is attached to the ObservableObject event. Removal has to use the same
      /// delegate instance, or the handler stays attached and keeps the workspace reachable.
      /// </summary>
      public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate) {
        ((global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject)this.eventTarget).PropertyChanged += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class RemoveMcpHostPropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.Mvvm.ViewModels.Pages.McpHostServiceViewModel eventTarget;
      [DebuggerNonUserCode]
      internal RemoveMcpHostPropertyChanged(global::Vallavan.Prism.Mvvm.ViewModels.Pages.McpHostServiceViewModel eventTarget) {
        this.eventTarget = eventTarget;
      }
      /// <summary>
      /// Removing a delegate that was never added has no effect and does not throw.
      /// </summary>
      public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate) {
        ((global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject)this.eventTarget).PropertyChanged -= eventDelegate;
        return null;
      }
    }

    [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class McpHostPropertyChangedAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      public McpHostPropertyChangedAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      /// <summary>
      /// This forwards to the callback with both arguments at once. Any exception from the callback
      /// reaches the object raising the event.
      /// </summary>
      internal void Invoke(object sender, PropertyChangedEventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class McpHostPropertyChangedHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, PropertyChangedEventHandler> {
      [DebuggerNonUserCode]
      internal McpHostPropertyChangedHandlerFactory() {
      }
      /// <summary>
      /// Like the code-graph factory, this makes a fresh delegate on every call, so keep the result
      /// if it will need removing later.
      /// </summary>
      public override PropertyChangedEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        return new PropertyChangedEventHandler(new global::h.ae.Container.McpHostPropertyChangedAdapter(callback).Invoke);
      }

      internal static readonly global::h.ae.Container.McpHostPropertyChangedHandlerFactory Instance = new global::h.ae.Container.McpHostPropertyChangedHandlerFactory();
    }

    [Serializable]
    internal sealed class McpHostStateChanged : global::Microsoft.FSharp.Core.FSharpFunc<PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
      public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventArgs e) {
        // Only these two property names trigger a refresh. Other property changes, or a null name,
        // leave the badge as it was.
        if (global::System.String.Equals(e.PropertyName, "IsRunning") || global::System.String.Equals(e.PropertyName, "IsChangingState")) {
          global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel pageNavigationItem = null;
          // If there is no server page, both flags are left unread and no badge is touched.
          if (this.@this.Pages.TryFindPageByKind(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.Ws__mcp_server) is { } foundPage && (pageNavigationItem = foundPage.Value) != null) {
            bool isRunning = this.@this.mcpHostServiceViewModel.IsRunning;
            bool isChangingState = this.@this.mcpHostServiceViewModel.IsChangingState;
            // Running while still changing state shows Failure, running and settled shows Success,
            // stopped but changing shows Busy, and stopped and settled hides the badge. Both flags
            // are read fresh here, so whichever of the two notifications arrives, the badge
            // reflects the pair as it now stands.
            pageNavigationItem.ActivityStatus = (
              isRunning ? (
                isChangingState ? global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Failure : global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Success
              ) : (
                isChangingState ? global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Busy : global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageActivityStatus.Hidden
              )
            );
            return null;
          }
          else {
            return null;
          }
        }
        else {
          return null;
        }
      }
    }

    [Serializable]
    internal sealed class ReloadCurrent : global::Microsoft.FSharp.Core.FSharpFunc<Unit, global::Microsoft.FSharp.Core.Unit> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_;
      [DebuggerNonUserCode]
      internal ReloadCurrent(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_) {
        this.@_ = @_;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
        // This reopens the current location with Reload. It runs synchronously and has no async
        // result to wait on.
        @_.workspaceService.Navigator.GoToCurrent(global::Vallavan.Prism.ReloadPolicy.Reload);
        return null;
      }
    }

    [Serializable]
    internal sealed class ReloadCurrentOnDemand : global::Microsoft.FSharp.Core.FSharpFunc<Unit, global::Microsoft.FSharp.Core.Unit> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_;
      [DebuggerNonUserCode]
      internal ReloadCurrentOnDemand(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_) {
        this.@_ = @_;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
        // This does the same reload as ReloadCurrent, for callers that need a separate instance.
        @_.workspaceService.Navigator.GoToCurrent(global::Vallavan.Prism.ReloadPolicy.Reload);
        return null;
      }
    }

    [Serializable]
    internal sealed class PageKindMatches : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel, bool> {
      public global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind;
      [DebuggerNonUserCode]
      internal PageKindMatches(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind kind) {
        this.kind = kind;
      }
      public override bool Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItemViewModel x) {
        // Pages are compared only by kind, so when several pages share a kind the search decides
        // which one is returned.
        return x.PageKind == this.kind;
      }
    }

    [Serializable]
    internal sealed class GoToCurrentObject : global::Microsoft.FSharp.Core.FSharpFunc<Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_;
      [DebuggerNonUserCode]
      internal GoToCurrentObject(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_) {
        this.@_ = @_;
      }
      public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        // The activity is handed to Using, so it is disposed when the async body finishes or
        // fails, not when this method returns.
        Activity activity = global::Vallavan.Prism.ViewModel.WorkspaceViewModel.trace.Info("GoToCurrentObjectAsync");
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, global::Microsoft.FSharp.Core.Unit>(
          activity,
          new global::h.ae.Container.GoToCurrentObjectWithActivity(@_));
      }
    }

    [Serializable]
    internal sealed class GoToCurrentObjectWithActivity : global::Microsoft.FSharp.Core.FSharpFunc<Activity, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_;
      [DebuggerNonUserCode]
      internal GoToCurrentObjectWithActivity(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @_) {
        this.@_ = @_;
      }
      public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(Activity activity) {
        // When there is no current node, the result is an empty async that completes at once with
        // no navigation.
        global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode currentObjectIndexNode = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@_.@this.contents).CurrentObjectIndexNode;
        if (!(currentObjectIndexNode == null)) {
          object node = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@_.@this.contents).CurrentObjectIndexNode.Data;
          switch (node) {
            // An empty option is null, so the type pattern only matches when a link exists. A
            // reference with no link falls through to the next case and completes without
            // navigating.
            case global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference when objectReference.TryGetLink() is
                                                                                                 global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.Link> linkOption: {
              global::Vallavan.Prism.INavigator navigator = this.@_.workspaceService.Navigator;
              global::Vallavan.Prism.LinkNavigationBehaviorOptions defaults = global::Vallavan.Prism.LinkNavigationBehaviorOptions.Default;
              // Every behavior option is copied from the defaults except the reload policy, which
              // is forced to Reload so that the current object is fetched again rather than served
              // as it stands.
              global::Vallavan.Prism.LinkNavigationOptions linkNavigationOptions = new global::Vallavan.Prism.LinkNavigationOptions(
                linkOption.Value,
                null,
                FSharpOption<global::Vallavan.Prism.LinkNavigationBehaviorOptions>.Some(
                  new global::Vallavan.Prism.LinkNavigationBehaviorOptions(
                    defaults.ShowInBaseObject,
                    global::Vallavan.Prism.ReloadPolicy.Reload,
                    defaults.EnsureObjectPageShown,
                    defaults.FocusInObjectIndex,
                    defaults.ErrorPolicy)));
              FSharpAsync<global::Microsoft.FSharp.Core.Unit> task = navigator.GoToAsync(linkNavigationOptions);
              // The navigation is only started when the returned async runs. Building it here has
              // no effect until then.
              return AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(
                new global::h.ae.Container.BindGoToCurrentObject(task));
            }
            case global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel _:
              return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            default:
              return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
        else {
          return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
      }
    }

    [Serializable]
    internal sealed class ReturnUnit : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> {
      [DebuggerNonUserCode]
      internal ReturnUnit() {
      }
      public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // This completes the activation with unit, which is how the continuation after a bind
        // reports success.
        return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
      }

      internal static readonly global::h.ae.Container.ReturnUnit Instance = new global::h.ae.Container.ReturnUnit();
    }

    [Serializable]
    internal sealed class ReturnUnitAsync : global::Microsoft.FSharp.Core.FSharpFunc<Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      [DebuggerNonUserCode]
      internal ReturnUnitAsync() {
      }
      public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit result) {
        return AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(global::h.ae.Container.ReturnUnit.Instance);
      }

      internal static readonly global::h.ae.Container.ReturnUnitAsync Instance = new global::h.ae.Container.ReturnUnitAsync();
    }

    [Serializable]
    internal sealed class BindGoToCurrentObject : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [DebuggerNonUserCode]
      internal BindGoToCurrentObject(FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) {
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // This waits for the navigation to finish and then completes with unit. A failure or
        // cancellation in the navigation passes straight to the caller.
        return AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, global::h.ae.Container.ReturnUnitAsync.Instance);
      }
    }

    [Serializable]
    internal sealed class IndexTranslations : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
      public global::Vallavan.Workspace.QualifiedObjectReference objectRef;
      public global::Vallavan.Basis.LanguageToLanguage langMapping;
      public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op) {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(
          new global::h.ae.Container.IndexTranslationsBody(
            this.@this,
            this.objectRef,
            this.langMapping,
            op));
      }
    }

    [Serializable]
    internal sealed class IndexTranslationsBody : global::Microsoft.FSharp.Core.FSharpFunc<Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
      public global::Vallavan.Workspace.QualifiedObjectReference objectRef;
      public global::Vallavan.Basis.LanguageToLanguage langMapping;
      public global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op;
      internal IndexTranslationsBody(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this, global::Vallavan.Workspace.QualifiedObjectReference objectRef, global::Vallavan.Basis.LanguageToLanguage langMapping, global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op) { this.@this = @this; this.objectRef = objectRef; this.langMapping = langMapping; this.op = op; }
      public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        // The title is set before indexing starts, so the operation shows what it is doing for the
        // whole wait.
        op.Title = "Indexing translations";
        // The object is resolved to a context-free symbol before indexing. Whether the extended
        // object view is shown is read at this moment, so a later toggle does not affect a run
        // already under way.
        FSharpAsync<global::Microsoft.FSharp.Core.Unit> task1 =
          this.@this.workspaceService.LanguageTranslationIndex.CreateAsync(
            this.@this.workspaceService.Symbols.ContextFreeObjectSymbol(this.objectRef),
            this.langMapping,
            this.@this.IsExtendedObjectViewShown);
        return AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(
          new global::h.ae.Container.BindIndexTranslations(this.@this, task1));
      }
    }

    [Serializable]
    internal sealed class ReloadAfterIndexing : global::Microsoft.FSharp.Core.FSharpFunc<Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
      internal ReloadAfterIndexing(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this) { this.@this = @this; }
      public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit result) {
        // The current object is reopened with Reload so that the view picks up the index just
        // built.
        this.@this.workspaceService.Navigator.GoToCurrent(global::Vallavan.Prism.ReloadPolicy.Reload);
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed class BindIndexTranslations : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      internal BindIndexTranslations(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this, FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
      public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // The reload runs only after indexing completes successfully. If indexing fails or is
        // cancelled, Bind skips the continuation and the view is not reloaded.
        return AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(
          ctxt,
          this.computation,
          new global::h.ae.Container.ReloadAfterIndexing(this.@this));
      }
    }

    [Serializable]
    internal sealed class IsApplicableLanguage : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.SelectableTranslationLanguageViewModel, bool> {
      [DebuggerNonUserCode]
      internal IsApplicableLanguage() {
      }
      /// <summary>
      /// Only concrete translation languages can count as applicable. Any other selectable entry,
      /// such as a blank one, is always false here.
      /// </summary>
      public override bool Invoke(global::Vallavan.Prism.ViewModel.SelectableTranslationLanguageViewModel x) {
        switch (x) {
          case global::Vallavan.Prism.ViewModel.TranslationLanguageViewModel language: {
            return language.IsApplicable;
          }
          default: {
            return false;
          }
        }
      }

      internal static readonly global::h.ae.Container.IsApplicableLanguage Instance = new global::h.ae.Container.IsApplicableLanguage();
    }

    [Serializable]
    internal sealed class IsSourceOrBlankLanguage : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.SelectableTranslationLanguageViewModel, bool> {
      public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
      /// <summary>
      /// An entry passes if it is the workspace translation source language or if it is blank. The
      /// source language is read from the workspace service on each call, not captured once.
      /// </summary>
      public override bool Invoke(global::Vallavan.Prism.ViewModel.SelectableTranslationLanguageViewModel x) {
        // The source-language check comes first, so the blank check is only reached for entries
        // that are not the source language.
        if (x.IsLanguage(this.@this.workspaceService.TranslationSourceLanguage)) {
          return true;
        }
        else {
          return x.IsBlank;
        }
      }
    }

    [Serializable]
    internal sealed class ToNestedProjectAdvisoryViewModel : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.NestedProjectAdvisory, global::Vallavan.Prism.ViewModel.NestedProjectAdvisoryViewModel> {
      [DebuggerNonUserCode]
      internal ToNestedProjectAdvisoryViewModel() {
      }
      public override global::Vallavan.Prism.ViewModel.NestedProjectAdvisoryViewModel Invoke(global::Vallavan.Workspace.NestedProjectAdvisory advisory) {
        // A new view model is made for each advisory on every mapping, so earlier wrappers are not
        // reused.
        return new global::Vallavan.Prism.ViewModel.NestedProjectAdvisoryViewModel(advisory);
      }

      internal static readonly global::h.ae.Container.ToNestedProjectAdvisoryViewModel Instance = new global::h.ae.Container.ToNestedProjectAdvisoryViewModel();
    }

    [Serializable]
    internal sealed class ToMissingPackageDirectoryViewModel : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.MissingPackageDirectory, global::Vallavan.Prism.ViewModel.MissingPackageDirectoryViewModel> {
      [DebuggerNonUserCode]
      internal ToMissingPackageDirectoryViewModel() {
      }
      public override global::Vallavan.Prism.ViewModel.MissingPackageDirectoryViewModel Invoke(global::Vallavan.Workspace.MissingPackageDirectory directory) {
        // Each missing directory is wrapped in a new view model each time it is mapped.
        return new global::Vallavan.Prism.ViewModel.MissingPackageDirectoryViewModel(directory);
      }

      internal static readonly global::h.ae.Container.ToMissingPackageDirectoryViewModel Instance = new global::h.ae.Container.ToMissingPackageDirectoryViewModel();
    }

#if OTHER_VERSION // another version of TryGetModuleById; the built copy is in Container.WorkspaceCommands.cs
    [Serializable]
    internal sealed class TryGetModuleById : global::Microsoft.FSharp.Core.FSharpFunc<Guid, FSharpOption<global::Vallavan.Workspace.Module>> {
      public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
      [DebuggerNonUserCode]
      internal TryGetModuleById(global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols) {
        this.symbols = symbols;
      }
      public override FSharpOption<global::Vallavan.Workspace.Module> Invoke(System.Guid moduleId) {
        // An unknown module id yields an empty option rather than an exception, so callers can
        // filter those ids out.
        return this.symbols.TryGetModule(moduleId);
      }
    }
#endif

    [Serializable]
    internal sealed class ToModulePublisherAndName : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.Module, global::System.Tuple<string, string>> {
      [DebuggerNonUserCode]
      internal ToModulePublisherAndName() {
      }
      public override global::System.Tuple<string, string> Invoke(global::Vallavan.Workspace.Module md) {
        // The pair is ordered publisher first and then name. Consumers that sort or compare by
        // this tuple depend on that order.
        return new global::System.Tuple<string, string>(md.Publisher, md.Name);
      }

      internal static readonly global::h.ae.Container.ToModulePublisherAndName Instance = new global::h.ae.Container.ToModulePublisherAndName();
    }
  }
}
