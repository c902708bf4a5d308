/*
 * Wraps a workspace service behind a WeakReference so that holders of the wrapper do not keep the
 * real service alive. Of builds the wrapper from a service that must not already be of the
 * memory-safe kind, and ClearInternalWeakReference drops the target on demand. Every interface
 * member except Id and IsDisposed fetches the target through @this() on each call, and no values
 * are cached here. Id answers from a stored field and IsDisposed reads the weak reference
 * directly, so both stay usable once the target is gone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using NP = global::Vallavan.Semantics.NodePath;

namespace Vallavan.Prism
{
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.SealedAttribute]
  public sealed partial class WeaklyReferencedWorkspaceService : IMemorySafeWorkspaceService
  {
    /// <summary>
    /// This weak reference is the only link to the real service. The garbage collector may reclaim
    /// the service once no strong reference remains elsewhere, and ClearInternalWeakReference can
    /// empty the reference explicitly. After either event, TryGetTarget in IsDisposed fails.
    /// </summary>
    internal WeakReference<IMemoryUnsafeWorkspaceService> impl;
    internal global::Vallavan.Workspace.WorkspaceId workspaceId;
    internal global::Serilog.ILogger logger;


    /// <summary>
    /// A service that already implements IMemorySafeWorkspaceService is refused with a plain
    /// Exception, so this wrapper type is never wrapped in a second weak layer. Otherwise the given
    /// service is held only through a new WeakReference, and the caller must keep its own strong
    /// reference if the service should stay alive.
    /// </summary>
    public static IMemorySafeWorkspaceService Of(IMemoryUnsafeWorkspaceService unsafeService)
    {
      if (unsafeService is IMemorySafeWorkspaceService) throw new Exception($"Implementation already implements {nameof(IMemorySafeWorkspaceService)}");
      return new WeaklyReferencedWorkspaceService(new WeakReference<IMemoryUnsafeWorkspaceService>(unsafeService));
    }
    /// <summary>
    /// Setting the weak target to null detaches the wrapper from the service at once, without
    /// waiting for collection. Afterwards IsDisposed returns true even if the service object itself
    /// is still alive and not disposed.
    /// </summary>
    public void ClearInternalWeakReference()
    {
      this.impl.SetTarget(null);
    }

    /// <summary>
    /// Reads the stored workspaceId instead of the target, so the id can still be read after the
    /// service has been collected or cleared.
    /// </summary>
    global::Vallavan.Workspace.WorkspaceId Vallavan.Prism.IMemoryUnsafeWorkspaceService.Id => this.workspaceId;
    global::Vallavan.Prism.Mvvm.Messaging.PrismMessenger Vallavan.Prism.IMemoryUnsafeWorkspaceService.Messenger => this.@this().Messenger;
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.Activate() => this.@this().Activate();
    Vallavan.Prism.IPrismService Vallavan.Prism.IMemoryUnsafeWorkspaceService.Application => this.@this().Application;
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.ManageCurrentObjectResource(IDisposable resource) => this.@this().ManageCurrentObjectResource(resource);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.ClearCodeLineMarkRegistrations(FSharpOption<int> osym) => this.@this().ClearCodeLineMarkRegistrations(osym);
    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Vallavan.Prism.IMemoryUnsafeWorkspaceService.CloseAsync() => this.@this().CloseAsync();
    Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.QualifiedObjectReference> Vallavan.Prism.IMemoryUnsafeWorkspaceService.CurrentObjectReference => this.@this().CurrentObjectReference;
    Microsoft.FSharp.Core.FSharpValueOption<int> Vallavan.Prism.IMemoryUnsafeWorkspaceService.CurrentObjectSymbol => this.@this().CurrentObjectSymbol;
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.NavigateToLink(global::Vallavan.Prism.LinkNavigationOptions a) => this.@this().NavigateToLink(a);
    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Vallavan.Prism.IMemoryUnsafeWorkspaceService.NavigateToLinkAsync(global::Vallavan.Prism.LinkNavigationOptions x) => this.@this().NavigateToLinkAsync(x);
    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Vallavan.Prism.IMemoryUnsafeWorkspaceService.NavigateToPathAsync(global::Vallavan.Syntax.PrismPath.PrismPath x, FSharpOption<global::Vallavan.Prism.LinkNavigationBehaviorOptions> o)
    {
      // An absent option (null, F#'s None) is passed on as null. A present one is rebuilt as Some
      // around the same value, so the target sees the choice the caller made.
      return (o is null) ? this.@this().NavigateToPathAsync(x, null) : this.@this().NavigateToPathAsync(x, FSharpOption<global::Vallavan.Prism.LinkNavigationBehaviorOptions>.Some(o.Value));
    }
    global::Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService Vallavan.Prism.IMemoryUnsafeWorkspaceService.DialogService => this.@this().DialogService;
    global::Vallavan.Prism.IWorkspaceDialogService Vallavan.Prism.IMemoryUnsafeWorkspaceService.WorkspaceDialogService => this.@this().WorkspaceDialogService;
    global::Vallavan.Services.ModelContextProtocol.IMcpHostService Vallavan.Prism.IMemoryUnsafeWorkspaceService.McpHostService => this.@this().McpHostService;

    /// <summary>
    /// CloseAsync and ForceCloseAsync return the target's FSharpAsync as is. The target is looked
    /// up when the async is requested, not when it is started.
    /// </summary>
    FSharpAsync<Unit> Vallavan.Prism.IMemoryUnsafeWorkspaceService.ForceCloseAsync() => this.@this().ForceCloseAsync();
    FSharpAsync<FSharpValueOption<NP>> Vallavan.Prism.IMemoryUnsafeWorkspaceService.TryNodePathAsync(DeclarationReference declRef) => this.@this().TryNodePathAsync(declRef);
    IEnumerable<global::System.Windows.UIElement> IMemoryUnsafeWorkspaceService.GetExpressionUi(NP arg1, global::Vallavan.Syntax.Expression arg2, global::Vallavan.Syntax.Position arg3) => this.@this().GetExpressionUi(arg1, arg2, arg3);
    /// <summary>
    /// The two GetDeclarationPathUiAsync overloads differ only in how the declaration is named: by
    /// reference, with an optional secondary reference, or by osym and localKey. Compacted is
    /// passed on as given, None included.
    /// </summary>
    FSharpAsync<object> IMemoryUnsafeWorkspaceService.GetDeclarationPathUiAsync(DeclarationReference primary, FSharpOption<DeclarationReference> secondary, FSharpOption<bool> compacted) => this.@this().GetDeclarationPathUiAsync(primary, secondary, compacted);
    FSharpAsync<object> Vallavan.Prism.IMemoryUnsafeWorkspaceService.GetDeclarationPathUiAsync(int osym, int localKey, [global::Microsoft.FSharp.Core.OptionalArgument] FSharpOption<bool> compacted) => this.@this().GetDeclarationPathUiAsync(osym, localKey, compacted);
    object Vallavan.Prism.IMemoryUnsafeWorkspaceService.GetDeclarationPathUi(NP arg1, FSharpOption<bool> compacted) => this.@this().GetDeclarationPathUi(arg1, compacted);
    FSharpOption<DeclarationReference> IMemoryUnsafeWorkspaceService.TryDeclarationReference(NavigationKey key) => this.@this().TryDeclarationReference(key);
    global::System.Windows.UIElement IMemoryUnsafeWorkspaceService.GetTypeDefinitionUi(NP arg1, global::Vallavan.Syntax.TypeDefinition arg2) => this.@this().GetTypeDefinitionUi(arg1, arg2);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.GoToPositionInSourceView(int position) => this.@this().GoToPositionInSourceView(position);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.GoToRangeInSourceView(int position, int length) => this.@this().GoToRangeInSourceView(position, length);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.GotoLineInVSCode(string filePath, int lineNo) => this.@this().GotoLineInVSCode(filePath, lineNo);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.GotoLineInVSCode(global::Vallavan.Workspace.Module moduleDef, global::Vallavan.Syntax.ObjectType objType, FSharpValueOption<int> objId, string objName, int lineNo) => this.@this().GotoLineInVSCode(moduleDef, objType, objId, objName, lineNo);
    FSharpOption<ICodeGraphService> Vallavan.Prism.IMemoryUnsafeWorkspaceService.ActiveGraphService => this.@this().ActiveGraphService;
    FSharpOption<ICodeGraphService> Vallavan.Prism.IMemoryUnsafeWorkspaceService.McpGraphService => this.@this().McpGraphService;
    bool Vallavan.Prism.IMemoryUnsafeWorkspaceService.HasLinkRegistrationErrors => this.@this().HasLinkRegistrationErrors;
    /// <summary>
    /// Hands the memory-safe service supplied by the caller to the target; the argument is
    /// forwarded as is and is not replaced with this wrapper.
    /// </summary>
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.Initialize(Vallavan.Prism.IMemorySafeWorkspaceService safe) => this.@this().Initialize(safe);
    bool Vallavan.Prism.IMemoryUnsafeWorkspaceService.IsCodeLineMarkRegistered(int arg1, int arg2) => this.@this().IsCodeLineMarkRegistered(arg1, arg2);
    bool Vallavan.Prism.IMemoryUnsafeWorkspaceService.IsCurrentModuleSymbolSource => this.@this().IsCurrentModuleSymbolSource;
    bool Vallavan.Prism.IMemoryUnsafeWorkspaceService.IsDisposed
    {
      get
      {
        // For example, after ClearInternalWeakReference, TryGetTarget returns false and the
        // property returns true. With a live target whose IsDisposed is false, the result is
        // false.
        if (!this.impl.TryGetTarget(out IMemoryUnsafeWorkspaceService target) || target == null)
        {
          return true;
        }
        return target.IsDisposed;
      }
    }
    bool Vallavan.Prism.IMemoryUnsafeWorkspaceService.IsMemoryCached => this.@this().IsMemoryCached;
    FSharpValueOption<long> IMemoryUnsafeWorkspaceService.MemoryCacheSize => this.@this().MemoryCacheSize;
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.SelectPage(Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind x) => this.@this().SelectPage(x);
    FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind> Vallavan.Prism.IMemoryUnsafeWorkspaceService.CurrentPage => this.@this().CurrentPage;
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.SelectModule(Guid arg1) => this.@this().SelectModule(arg1);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.SelectNamespace(global::Vallavan.Syntax.NamespaceName arg1) => this.@this().SelectNamespace(arg1);
    FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.ViewModel> Vallavan.Prism.IMemoryUnsafeWorkspaceService.TryNamespace(global::Vallavan.Syntax.NamespaceName arg1) => this.@this().TryNamespace(arg1);
    WorkspaceLanguageTranslationIndexAgent IMemoryUnsafeWorkspaceService.LanguageTranslationIndex => this.@this().LanguageTranslationIndex;
    FSharpAsync<Unit> Vallavan.Prism.IMemoryUnsafeWorkspaceService.NavigateToFileAsync(FilePath arg1, int arg2) => this.@this().NavigateToFileAsync(arg1, arg2);
    INavigator Vallavan.Prism.IMemoryUnsafeWorkspaceService.Navigator => this.@this().Navigator;
    IdNameFilter IMemoryUnsafeWorkspaceService.ObjectIndexFilter => this.@this().ObjectIndexFilter;
    FSharpValueOption<NP> IMemoryUnsafeWorkspaceService.TryNodePath(int osym, int localKey, global::Vallavan.Workspace.ModuleItem<AlObject> mo) => this.@this().TryNodePath(osym, localKey, mo);
    FSharpAsync<FSharpValueOption<NP>> IMemoryUnsafeWorkspaceService.TryNodePathAsync(int osym, int localKey) => this.@this().TryNodePathAsync(osym, localKey);
    FSharpOption<global::Vallavan.Workspace.SourceFileInfo> Vallavan.Prism.IMemoryUnsafeWorkspaceService.TryObjectSource(int arg1) => this.@this().TryObjectSource(arg1);
    OperationsViewModel IMemoryUnsafeWorkspaceService.Operations => this.@this().Operations;
    NotificationCollectionViewModel IMemoryUnsafeWorkspaceService.Notifications => this.@this().Notifications;
    event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
    {
      add
      {
        ((INotifyPropertyChanged)this.@this()).PropertyChanged += value;
      }
      remove
      {
        ((INotifyPropertyChanged)this.@this()).PropertyChanged -= value;
      }
    }
    QualifiedNameFormat Vallavan.Prism.IMemoryUnsafeWorkspaceService.QualifiedNameFormat => this.@this().QualifiedNameFormat;
    IObjectReferenceViewModel Vallavan.Prism.IMemoryUnsafeWorkspaceService.GetObjectReference(int x) => this.@this().GetObjectReference(x);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.RegisterCodeLineMark(int arg1, int arg2, bool arg3) => this.@this().RegisterCodeLineMark(arg1, arg2, arg3);
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.RegisterLink(Vallavan.Semantics.Link arg1, Vallavan.Prism.Mvvm.Interfaces.ITreeNode arg2) => this.@this().RegisterLink(arg1, arg2);
    FSharpAsync<Unit> Vallavan.Prism.IMemoryUnsafeWorkspaceService.ReopenAsync() => this.@this().ReopenAsync();
    /// <summary>
    /// Returns the target's Task directly, without awaiting it here.
    /// </summary>
    Task Vallavan.Prism.IMemoryUnsafeWorkspaceService.ShowAsync() => this.@this().ShowAsync();
    void Vallavan.Prism.IMemoryUnsafeWorkspaceService.ShowLinkRegistrationErrors() => this.@this().ShowLinkRegistrationErrors();
    /// <summary>
    /// Both the getter and the setter go to the target, so a value written here is stored by the
    /// service and read back from it.
    /// </summary>
    string Vallavan.Prism.IMemoryUnsafeWorkspaceService.Source { get => this.@this().Source; set => this.@this().Source = value; }
    FSharpList<Tuple<ObjectOpenStage, double>> Vallavan.Prism.IMemoryUnsafeWorkspaceService.LastOpenStages => this.@this().LastOpenStages;
    global::Vallavan.Index.Symbol.WorkspaceSymbolIndex Vallavan.Prism.IMemoryUnsafeWorkspaceService.Symbols => this.@this().Symbols;
    global::Vallavan.Basis.LanguageTag IMemoryUnsafeWorkspaceService.TranslationSourceLanguage => this.@this().TranslationSourceLanguage;
    FSharpValueOption<global::Vallavan.Basis.LanguageTag> IMemoryUnsafeWorkspaceService.TranslationTargetLanguage => this.@this().TranslationTargetLanguage;
    /// <summary>
    /// ViewChoice is read and written on the target in the same way as Source.
    /// </summary>
    PrismViewChoice IMemoryUnsafeWorkspaceService.ViewChoice { get => this.@this().ViewChoice; set => this.@this().ViewChoice = value; }
    global::System.Windows.Window IMemoryUnsafeWorkspaceService.Window => this.@this().Window;
    global::Vallavan.Workspace.IWorkspace IMemoryUnsafeWorkspaceService.Workspace => this.@this().Workspace;
    /// <summary>
    /// A caller that stores what Window, Workspace or WorkspaceSource return holds those objects
    /// strongly, whatever later happens to the weak link.
    /// </summary>
    global::Vallavan.Workspace.WorkspaceSourceRef IMemoryUnsafeWorkspaceService.WorkspaceSource => this.@this().WorkspaceSource;
  }
}
