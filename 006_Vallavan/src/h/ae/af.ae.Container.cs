/*
 * Holds small F# function objects that view-model code passes to F# sequence, command and async
 * APIs. Most are stateless selectors and predicates over procedure and dependency view models,
 * exposed through a shared Instance. Others capture a view model, a weak reference, a Guid or a
 * shared FSharpRef<bool> in public fields and read them only when Invoke runs, so they see state
 * at call time, not at construction. Several return an FSharpAsync that chains steps to read a
 * module's source text and open it as a temporary file. Unit-returning Invoke methods return null,
 * which is the runtime value of F# Unit.
 */
namespace h.ae
{
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using Serilog;
  using Vallavan.Basis;
  using Vallavan.FileSystem;
  using Vallavan.Prism.ViewModel;
  using Vallavan.Syntax;
  using Vallavan.Workspace;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  
  internal static partial class Container
  {
    internal sealed partial class ClearViewDisposables : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// The view model whose context is cleared; it is read at call time, so whatever context the
      /// view model holds then is the one affected.
      /// </summary>
      public ObjectViewModel @_;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ClearViewDisposables(ObjectViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      public override Unit Invoke(Unit unitVar0)
      {
        // Clears the context's viewDisposables collection and returns unit.
        @_.context.viewDisposables.Clear();
        // null is the F# Unit value, which is what an FSharpFunc<Unit, Unit> caller expects back.
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class InheritedProcedures : FSharpFunc<Tuple<InheritedFromViewModel, List<ProcedureViewModel>>, List<ProcedureViewModel>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InheritedProcedures()
        : base()
      {
      }
      
      /// <summary>
      /// Keeps the procedure list of an (inherited-from, procedures) pair and drops the
      /// InheritedFromViewModel, which suits flattening grouped inherited procedures into plain
      /// lists.
      /// </summary>
      public override List<ProcedureViewModel> Invoke(Tuple<InheritedFromViewModel, List<ProcedureViewModel>> tupledArg)
      {
        return tupledArg.Item2;
      }
      
      /// <summary>
      /// Stateless, so one shared instance serves every caller.
      /// </summary>
      internal static readonly InheritedProcedures Instance = new InheritedProcedures();
    }
    
    [global::System.Serializable]
    internal sealed class LowerCaseProcedureName : FSharpFunc<ProcedureViewModel, string>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal LowerCaseProcedureName()
        : base()
      {
      }
      
      public override string Invoke(ProcedureViewModel _arg93)
      {
        // ToLower uses the current culture and gives a case-insensitive key, e.g. "Init" and
        // "INIT" both map to "init"; a null Name throws NullReferenceException.
        return _arg93.Name.ToLower();
      }
      
      internal static readonly LowerCaseProcedureName Instance = new LowerCaseProcedureName();
    }
    
    [global::System.Serializable]
    internal sealed class IsOverloadGroup : FSharpFunc<Tuple<string, IEnumerable<ProcedureViewModel>>, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal IsOverloadGroup()
        : base()
      {
      }
      
      public override bool Invoke(Tuple<string, IEnumerable<ProcedureViewModel>> tupledArg)
      {
        IEnumerable<ProcedureViewModel> procedures = tupledArg.Item2;
        // True only for groups of two or more: a group of 2 gives 2.CompareTo(1) = 1, which is >
        // 0, while a group of 1 gives 0; the key in Item1 is ignored.
        return SeqModule.Length<ProcedureViewModel>(procedures).CompareTo(1) > 0;
      }
      
      internal static readonly IsOverloadGroup Instance = new IsOverloadGroup();
    }
    
    [global::System.Serializable]
    internal sealed class GroupLacksOverloadIds : FSharpFunc<Tuple<string, IEnumerable<ProcedureViewModel>>, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal GroupLacksOverloadIds()
        : base()
      {
      }
      
      public override bool Invoke(Tuple<string, IEnumerable<ProcedureViewModel>> tupledArg)
      {
        // True when no procedure in the group has an OverloadId; an empty group also gives true,
        // because ForAll holds vacuously.
        return SeqModule.ForAll<ProcedureViewModel>(new LacksOverloadId(), tupledArg.Item2);
      }
      
      internal static readonly GroupLacksOverloadIds Instance = new GroupLacksOverloadIds();
    }
    
    [global::System.Serializable]
    internal sealed class LacksOverloadId : FSharpFunc<ProcedureViewModel, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal LacksOverloadId()
        : base()
      {
      }
      
      /// <summary>
      /// OverloadId is a nullable value, so HasValue false means no overload id was assigned.
      /// </summary>
      public override bool Invoke(ProcedureViewModel x) => !x.OverloadId.HasValue;
        
      internal static readonly LacksOverloadId Instance = new LacksOverloadId();
    }
    
    [global::System.Serializable]
    internal sealed class ProcedureNameOf : FSharpFunc<ProcedureViewModel, string>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ProcedureNameOf()
        : base()
      {
      }
      
      /// <summary>
      /// Keeps the name's original case, unlike LowerCaseProcedureName.
      /// </summary>
      public override string Invoke(ProcedureViewModel x) => x.Name;
        
      internal static readonly ProcedureNameOf Instance = new ProcedureNameOf();
    }
    
    [global::System.Serializable]
    internal sealed partial class AddDeclarationGroupFunc<e> : FSharpFunc<Tuple<IEnumerable<e>, bool, bool>, Unit>
      where e : DeclarationViewModel
    {
      /// <summary>
      /// The object view that receives the declaration items.
      /// </summary>
      public ObjectViewModel @this;
      
      /// <summary>
      /// A mutable cell handed in, not copied, so whatever AddDeclarationGroupItems writes to it is
      /// seen by later calls through any adapter holding the same cell.
      /// </summary>
      public FSharpRef<bool> topSpaceBefore;
      internal AddDeclarationGroupFunc(ObjectViewModel @this, FSharpRef<bool> topSpaceBefore) { this.@this = @this; this.topSpaceBefore = topSpaceBefore; }
      
      public override Unit Invoke(Tuple<IEnumerable<e>, bool, bool> tupledArg)
      {
        // Passes the (items, flag, flag) tuple on unchanged; the meaning of the two bools belongs
        // to AddDeclarationGroupItems.
        af.ae.Container.AddDeclarationGroupItems<e>(@this, topSpaceBefore, tupledArg);
        return null;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Closure)]
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [SpecialName]
    internal sealed class AddDeclarationGroupClosure
    {
      /// <summary>
      /// The same view and spacing cell as the adapters it builds; keeping them here lets one set
      /// of values produce adapters for several declaration types.
      /// </summary>
      public ObjectViewModel @this;
      
      public FSharpRef<bool> topSpaceBefore;
      
      internal FSharpFunc<Tuple<IEnumerable<e>, bool, bool>, Unit> DirectInvoke<e>()
        where e : DeclarationViewModel
      {
        // Creates a new adapter typed for e on each call, but every adapter gets the same
        // FSharpRef object, so all of them share one spacing state.
        return new AddDeclarationGroupFunc<e>(this.@this, topSpaceBefore);
      }
    }
    
    [global::System.Serializable]
    internal sealed class AddDeclarationItemsFunc<e> : FSharpFunc<IEnumerable<e>, Unit>
      where e : DeclarationViewModel
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObjectViewModel @this;
      
      /// <summary>
      /// Shared spacing cell, the same kind of object AddDeclarationGroupFunc holds.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<bool> topSpaceBefore;
      internal AddDeclarationItemsFunc(ObjectViewModel @this, FSharpRef<bool> topSpaceBefore) { this.@this = @this; this.topSpaceBefore = topSpaceBefore; }
      
      public override Unit Invoke(IEnumerable<e> items)
      {
        // Fixes both flags to true, so a call with just items acts like AddDeclarationGroupFunc
        // given (items, true, true).
        af.ae.Container.AddDeclarationGroupItems<e>(this.@this, topSpaceBefore, new Tuple<IEnumerable<e>, bool, bool>(items, true, true));
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed partial class AddInheritedDeclarationGroupFunc<e> : FSharpFunc<Tuple<InheritedFromViewModel, IEnumerable<e>>, Unit>
      where e : DeclarationViewModel
    {
      public ObjectViewModel @this;
      
      public FSharpRef<bool> topSpaceBefore;
      internal AddInheritedDeclarationGroupFunc(ObjectViewModel @this, FSharpRef<bool> topSpaceBefore) { this.@this = @this; this.topSpaceBefore = topSpaceBefore; }
      
      public override Unit Invoke(Tuple<InheritedFromViewModel, IEnumerable<e>> tupledArg)
      {
        // The InheritedFromViewModel travels with its items to AddInheritedDeclarations, sharing
        // the same spacing cell as the plain group adapters.
        af.ae.Container.AddInheritedDeclarations<e>(@this, topSpaceBefore, tupledArg);
        return null;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Closure)]
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [SpecialName]
    internal sealed class AddInheritedDeclarationGroupClosure
    {
      public ObjectViewModel @this;
      
      public FSharpRef<bool> topSpaceBefore;
      
      internal FSharpFunc<Tuple<InheritedFromViewModel, IEnumerable<e>>, Unit> DirectInvoke<e>()
        where e : DeclarationViewModel
      {
        // Mirrors AddDeclarationGroupClosure.DirectInvoke: a fresh typed adapter over the same
        // shared cell.
        return new AddInheritedDeclarationGroupFunc<e>(this.@this, topSpaceBefore);
      }
    }
    
    [global::System.Serializable]
    internal sealed class BuildClonedOutline : FSharpFunc<Tuple<ObjectViewSettingsViewModel, ILogger>, OutlineResult>
    {
      /// <summary>
      /// Captured once; every Invoke combines this same outline with the settings and logger
      /// supplied at call time.
      /// </summary>
      public OutlineResult clonedOutline;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal BuildClonedOutline(OutlineResult clonedOutline)
        : base()
      {
        this.clonedOutline = clonedOutline;
      }
      
      public override OutlineResult Invoke(Tuple<ObjectViewSettingsViewModel, ILogger> tupledArg)
      {
        ObjectViewSettingsViewModel settings = tupledArg.Item1;
        ILogger logger = tupledArg.Item2;
        // The result comes from withViewSettings, so one captured outline can be paired with
        // different settings on each call.
        return OutlineResultExtensions.withViewSettings(clonedOutline, settings, logger);
      }
    }
    
    [global::System.Serializable]
    internal sealed class HasOutlineKind : FSharpFunc<TopViewModel, bool>
    {
      public OutlineNodeKind outlineType;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HasOutlineKind(OutlineNodeKind outlineType)
        : base()
      {
        this.outlineType = outlineType;
      }
      
      /// <summary>
      /// Bitmask containment test, true when every bit of the filter is set in the node's
      /// OutlineType, e.g. filter 6 with node 7 gives 7 &amp; 6 = 6, which matches, so true; node 4
      /// gives 4 &amp; 6 = 4, which is not 6, so false. A filter of 0 matches every node.
      /// </summary>
      public override bool Invoke(TopViewModel _arg94) => (_arg94.OutlineType.value & this.outlineType.value).CompareTo(this.outlineType.value) == 0;
        
    }
    
    [global::System.Serializable]
    internal sealed class InheritedProcedures2 : FSharpFunc<Tuple<InheritedFromViewModel, List<ProcedureViewModel>>, List<ProcedureViewModel>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InheritedProcedures2()
        : base()
      {
      }
      
      public override List<ProcedureViewModel> Invoke(Tuple<InheritedFromViewModel, List<ProcedureViewModel>> tupledArg)
      {
        // Same projection as InheritedProcedures: keeps Item2 and drops the
        // InheritedFromViewModel.
        return tupledArg.Item2;
      }
      
      internal static readonly InheritedProcedures2 Instance = new InheritedProcedures2();
    }
    
    [global::System.Serializable]
    internal sealed class OpenDependencyWindowCanExecute : FSharpFunc<object, bool>
    {
      public ObjectViewModel @_;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenDependencyWindowCanExecute(ObjectViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      /// <summary>
      /// Enabled when the object has any usage or using, e.g. 0 usages and 2 usings gives 2 &gt; 0,
      /// so true; both empty gives false. The casts give access to Collection.Count.
      /// </summary>
      public override bool Invoke(object _arg10) => ((System.Collections.ObjectModel.Collection<Vallavan.Prism.ViewModel.ObjectUsageViewModel>) @_.objectUsages.Items).Count + ((System.Collections.ObjectModel.Collection<Vallavan.Prism.ViewModel.ObjectUsageViewModel>) @_.objectUsings.Items).Count > 0;
    }
    
    [global::System.Serializable]
    internal sealed class OpenDependencyWindowAction : FSharpFunc<object, Unit>
    {
      public ObjectViewModel @_;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenDependencyWindowAction(ObjectViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      public override Unit Invoke(object _arg11)
      {
        ObjectContextViewModel objectContext = @_.context;
        // The workspace is reached through a weak reference and dereferenced at call time; the
        // window is opened by the workspace's dialog service, not by the object view.
        MemoryManagement.Deref<WorkspaceViewModel>(objectContext.weakWorkspace).Context.WorkspaceDialogService.OpenDependencyWindow();
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class ShowLinkRegistrationErrorsCanExecute : FSharpFunc<object, bool>
    {
      /// <summary>
      /// Held weakly so the command does not keep the context alive; it is dereferenced on every
      /// call.
      /// </summary>
      public WeakReference<ObjectContextViewModel> context;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ShowLinkRegistrationErrorsCanExecute(WeakReference<ObjectContextViewModel> context)
        : base()
      {
        this.context = context;
      }
      
      public override bool Invoke(object _arg12)
      {
        ObjectContextViewModel objectContext = MemoryManagement.Deref<ObjectContextViewModel>(context);
        // Without the application's developer feature the command stays disabled, whatever the
        // link registration errors are.
        if (MemoryManagement.Deref<WorkspaceViewModel>(objectContext.weakWorkspace).Context.Application.HasDeveloperFeature)
        {
          // Resolves the context and then the workspace again before reading the error flag.
          objectContext = MemoryManagement.Deref<ObjectContextViewModel>(context);
          return MemoryManagement.Deref<WorkspaceViewModel>(objectContext.weakWorkspace).Context.HasLinkRegistrationErrors;
        }
        return false;
      }
    }
    
    [global::System.Serializable]
    internal sealed class ShowLinkRegistrationErrorsAction : FSharpFunc<object, Unit>
    {
      public WeakReference<ObjectContextViewModel> context;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ShowLinkRegistrationErrorsAction(WeakReference<ObjectContextViewModel> context)
        : base()
      {
        this.context = context;
      }
      
      public override Unit Invoke(object _arg13)
      {
        ObjectContextViewModel objectContext = MemoryManagement.Deref<ObjectContextViewModel>(context);
        // Resolves the context and then the workspace through their weak references on each call,
        // so it acts on whatever workspace context is current.
        MemoryManagement.Deref<WorkspaceViewModel>(objectContext.weakWorkspace).Context.ShowLinkRegistrationErrors();
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class GoToDeclarationGroupAction : FSharpFunc<object, Unit>
    {
      public DeclarationGroupShortcutViewModel @_;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal GoToDeclarationGroupAction(DeclarationGroupShortcutViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      public override Unit Invoke(object _arg14)
      {
        ObjectContextViewModel objectContext = @_.context;
        // Navigates the workspace's CurrentObject, not a captured object, to the declaration title
        // for this shortcut's nodeKind.
        MemoryManagement.Deref<WorkspaceViewModel>(objectContext.weakWorkspace).CurrentObject.GoToDeclarationTitle(@_.nodeKind);
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class DereferenceLinkAction : FSharpFunc<object, Unit>
    {
      public DeclarationLinkViewModel @this;
      
      public override Unit Invoke(object _arg15)
      {
        @this.Dereference(null);
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class RevealModuleCanExecute<e> : FSharpFunc<e, bool>
    {
      public DiscoveredModuleViewModel @_;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RevealModuleCanExecute(DiscoveredModuleViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      /// <summary>
      /// An F# None option is null at run time, so this is enabled only when the module has a
      /// physical path; the argument is ignored.
      /// </summary>
      public override bool Invoke(e _arg97) => null != (object)@_.physicalPathOpt;
        
    }
    
    [global::System.Serializable]
    internal sealed class RevealModuleInExplorer<e> : FSharpFunc<e, Unit>
    {
      public DiscoveredModuleViewModel @_;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RevealModuleInExplorer(DiscoveredModuleViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      public override Unit Invoke(e _arg98)
      {
        // Precondition: physicalPathOpt must be Some; with None, .Value throws
        // NullReferenceException. Only the path's Name is handed to the shell.
        FileName path = @_.physicalPathOpt.Value;
        Shell.revealInFileExplorer(path.Name);
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class ShowModuleDiscovery : FSharpFunc<object, Unit>
    {
      public DiscoveredModuleViewModel @this;
      
      public override Unit Invoke(object _arg16)
      {
        // The selected discovery is assigned first, so it is already set when ShowDiscovery runs.
        @this.workspaceViewModel.Modules.SelectedDiscovery = @this;
        @this.workspaceViewModel.ShowDiscovery();
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class NamespaceNameIdentity : FSharpFunc<NamespaceName, NamespaceName>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal NamespaceNameIdentity()
        : base()
      {
      }
      
      public override NamespaceName Invoke(NamespaceName x)
      {
        // Identity mapping, usable where an API needs a projection but the NamespaceName itself is
        // the key.
        return x;
      }
      
      internal static readonly NamespaceNameIdentity Instance = new NamespaceNameIdentity();
    }
    
    [global::System.Serializable]
    internal sealed class CurrentModuleDefinition : FSharpFunc<Unit, Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WorkspaceModuleViewModel @this;
      
      /// <summary>
      /// Looks the definition up by moduleDef.Id on each call, so the result reflects the workspace
      /// at call time, or the default when no definition exists for that id.
      /// </summary>
      public override Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel Invoke(Unit unitVar) => this.@this.workspace.GetModuleDefinitionOrDefault(this.@this.moduleDef.Id);
        
    }
    
    [global::System.Serializable]
    internal sealed class SelectInboundModule : FSharpFunc<object, Unit>
    {
      public WorkspaceModuleViewModel @_;
      
      /// <summary>
      /// Each command object carries its own target id, so one WorkspaceModuleViewModel can back a
      /// separate select command per inbound module.
      /// </summary>
      public Guid inboundId;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SelectInboundModule(WorkspaceModuleViewModel @_, Guid inboundId)
        : base()
      {
        this.@_ = @_;
        this.inboundId = inboundId;
      }
      
      public override Unit Invoke(object _arg17)
      {
        @_.workspaceService.SelectModule(inboundId);
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class SelectOutboundModule : FSharpFunc<object, Unit>
    {
      public WorkspaceModuleViewModel @_;
      
      /// <summary>
      /// The outbound module to select, fixed when the command is built.
      /// </summary>
      public Guid outboundId;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SelectOutboundModule(WorkspaceModuleViewModel @_, Guid outboundId)
        : base()
      {
        this.@_ = @_;
        this.outboundId = outboundId;
      }
      
      public override Unit Invoke(object _arg18)
      {
        @_.workspaceService.SelectModule(outboundId);
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class IsOutboundDependency : FSharpFunc<ModuleDependency, bool>
    {
      public Guid outboundId;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal IsOutboundDependency(Guid outboundId)
        : base()
      {
        this.outboundId = outboundId;
      }
      
      /// <summary>
      /// F# generic equality on Guid: true only for the dependency whose Id equals the captured
      /// outboundId.
      /// </summary>
      public override bool Invoke(ModuleDependency dep) => LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(dep.Id, outboundId);
        
    }
    
    [global::System.Serializable]
    internal sealed class SelectOutboundModule2 : FSharpFunc<object, Unit>
    {
      public WorkspaceModuleViewModel @_;
      
      public Guid outboundId;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SelectOutboundModule2(WorkspaceModuleViewModel @_, Guid outboundId)
        : base()
      {
        this.@_ = @_;
        this.outboundId = outboundId;
      }
      
      public override Unit Invoke(object _arg19)
      {
        // Selection goes through the workspace service by id.
        @_.workspaceService.SelectModule(outboundId);
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class OpenModuleSourceCommand : FSharpFunc<object, FSharpAsync<Unit>>
    {
      public WorkspaceModuleViewModel @_;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenModuleSourceCommand(WorkspaceModuleViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      public override FSharpAsync<Unit> Invoke(object _arg20)
      {
        // Delay defers all work until the async is started, and each start runs
        // OpenModuleSourceAsync again, which repeats the module-file lookup.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OpenModuleSourceAsync(@_));
      }
    }
    
    [global::System.Serializable]
    internal sealed class OpenModuleSourceAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public WorkspaceModuleViewModel @_;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenModuleSourceAsync(WorkspaceModuleViewModel @_)
        : base()
      {
        this.@_ = @_;
      }
      
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Looks the module file up by moduleId; an unknown module gives None, which is null at run
        // time.
        FSharpOption<ModuleFile> moduleFileOpt = @_.workspaceService.Symbols.TryGetModuleFile(@_.moduleId);
        if (moduleFileOpt == null)
        {
          // No module file means the workflow completes with unit and opens nothing.
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        ModuleFile moduleFile = moduleFileOpt.Value;
        // Builds the read of the file at the filestamp path; the returned async is handed to the
        // next step instead of being awaited here.
        FSharpAsync<string> moduleText = new Vallavan.Workspace.SourceFile(@_.fileProvider, Vallavan.FileSystem.FileName.NewFile(moduleFile.Filestamp.Path)).ReadTextAsync();
        // The rest of the work is carried by AwaitModuleTextThenOpen, given the pending text read.
        return AsyncPrimitives.MakeAsync<Unit>(new AwaitModuleTextThenOpen(moduleText));
      }
    }
    
    [global::System.Serializable]
    internal sealed class OpenModuleSourceDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenModuleSourceDone()
        : base()
      {
      }
      
      /// <summary>
      /// Final step: completes the activation with null, which is the F# Unit result.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);
        
      internal static readonly OpenModuleSourceDone Instance = new OpenModuleSourceDone();
    }
    
    [global::System.Serializable]
    internal sealed class OpenModuleSourceFinish : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenModuleSourceFinish()
        : base()
      {
      }
      
      public override FSharpAsync<Unit> Invoke(Unit _arg102)
      {
        // Ends the workflow once the temporary file has been opened.
        return AsyncPrimitives.MakeAsync<Unit>(OpenModuleSourceDone.Instance);
      }
      
      internal static readonly OpenModuleSourceFinish Instance = new OpenModuleSourceFinish();
    }
    
    [global::System.Serializable]
    internal sealed class OpenTemporaryModuleFileStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenTemporaryModuleFileStep(FSharpAsync<Unit> computation)
        : base()
      {
        this.computation = computation;
      }
      
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind runs the file-opening computation on this activation, then continues with
        // OpenModuleSourceFinish, which completes with unit.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new OpenModuleSourceFinish());
      }
    }
    
    [global::System.Serializable]
    internal sealed class OpenModuleTextAsTemporaryFile : FSharpFunc<string, FSharpAsync<Unit>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenModuleTextAsTemporaryFile()
        : base()
      {
      }
      
      public override FSharpAsync<Unit> Invoke(string moduleText)
      {
        // The text passes through unchanged to the shell, which opens it as a temporary text file.
        FSharpAsync<Unit> openFile = Shell.openTemporaryTextFileAsync(moduleText);
        // Wraps the open in a step, so it runs inside the caller's async activation instead of as
        // a separate workflow.
        return AsyncPrimitives.MakeAsync<Unit>(new OpenTemporaryModuleFileStep(openFile));
      }
      
      internal static readonly OpenModuleTextAsTemporaryFile Instance = new OpenModuleTextAsTemporaryFile();
    }
  }
}
