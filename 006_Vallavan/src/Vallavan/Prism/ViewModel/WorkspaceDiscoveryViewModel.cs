/*
 * Presents one discovered module, either from the workspace or from a package, as a tree node, and
 * turns its discovery record into display values, colours and commands. Nearly every getter
 * switches on the discovery's Tag, where 0 is a workspace module and 1 is a package module, then
 * reads that case's positional items. Nothing is cached: each read recomputes from the fields.
 * Used-state is asked of the context's workspace on every read, so it follows later changes in the
 * workspace.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
namespace Vallavan.Prism.ViewModel {
  [System.Serializable()]
  [Microsoft.FSharp.Core.SealedAttribute()]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class WorkspaceDiscoveryViewModel2 : TreeNodeViewModel {
    internal WorkspaceViewModel workspaceViewModel;

    /// <summary>
    /// Discovery union that drives most getters; tag 0 is WorkspaceModule and tag 1 is
    /// PackageModule, and their item positions differ, for example the load result is Item5 for a
    /// workspace module and Item7 for a package module.
    /// </summary>
    internal WorkspaceDiscovery discovery;

    /// <summary>
    /// Workspace service whose discovery is asked, by path, whether this entry is used.
    /// </summary>
    internal IMemorySafeWorkspaceService context;

    /// <summary>
    /// Key for the used-state lookup, text for Path and target of OpenPathCommand.
    /// </summary>
    internal FilePath path;

    internal FSharpOption<FileName> physicalPathOpt;

    /// <summary>
    /// Returned unchanged by ModuleDefinition.
    /// </summary>
    internal ModuleViewModel moduleDef;

    
    /// <summary>
    /// The whole path is shown (FilePath.Name is the whole path).
    /// </summary>
    public string Path { get {
      return this.path.Name; }}
      /// <summary>
      /// Both cases keep the size in Item2 and wrap it in a new view model on each read; any other
      /// tag gives null.
      /// </summary>
      public DataLengthViewModel Length { get {
      WorkspaceDiscovery current = this.discovery;
      switch (current.Tag) {
        case 0: {
          WorkspaceDiscovery.WorkspaceModule workspaceModule = (WorkspaceDiscovery.WorkspaceModule)(current);
          return new DataLengthViewModel(workspaceModule.Item2); }
        case 1: {
          WorkspaceDiscovery.PackageModule packageModule = (WorkspaceDiscovery.PackageModule)(current);
          return new DataLengthViewModel(packageModule.Item2); }
        default: {
          return null; }}}}

      /// <summary>
      /// Item3 of either case, or an empty nullable for any other tag.
      /// </summary>
      public Nullable<System.DateTimeOffset> Timestamp { get {
      WorkspaceDiscovery current = this.discovery;
      switch (current.Tag) {
        case 0: {
          WorkspaceDiscovery.WorkspaceModule workspaceModule = (WorkspaceDiscovery.WorkspaceModule)(current);
          return new Nullable<System.DateTimeOffset>(workspaceModule.Item3); }
        case 1: {
          WorkspaceDiscovery.PackageModule packageModule = (WorkspaceDiscovery.PackageModule)(current);
          return new Nullable<System.DateTimeOffset>(packageModule.Item3); }
        default: {
          return default(Nullable<System.DateTimeOffset>); }}}}

      /// <summary>
      /// Only a package module whose optional signature (Item5) is present yields text, lowercased,
      /// so a signature "ABC" shows as "abc"; otherwise null.
      /// </summary>
      public string ShortPackageSignature { get {
      WorkspaceDiscovery current = this.discovery;
      if ((current.Tag == 1)) {
        WorkspaceDiscovery.PackageModule packageModule = (WorkspaceDiscovery.PackageModule)(current);
        FSharpOption<PackageSignature> signature = packageModule.Item5;
        FSharpOption<string> lowered = ((signature != null) ? FSharpOption<string>.Some(signature.Value.Item.ToLower()) : null);
        if ((lowered != null)) {
          return lowered.Value;
        } else {
          return default(String); }} else {
        return default(String); }}}

      /// <summary>
      /// True only for tag 1; the default Boolean is false.
      /// </summary>
      public bool IsPackage { get {
      if ((this.discovery.Tag == 1)) {
        return true;
      } else {
        return default(Boolean); }}}

      
    /// <summary>
    /// Normalises both cases to a list: a workspace module already carries a list (Item4), while a
    /// package module's single resolution (Item6) becomes a one-element list. Other tags give the
    /// empty list.
    /// </summary>
    internal FSharpList<PackagePathSettingResolution> PackageCachePathSettingResolution { get {
      WorkspaceDiscovery current = this.discovery;
      switch (current.Tag) {
        case 0: {
          return ((WorkspaceDiscovery.WorkspaceModule)(current)).Item4; }
        case 1: {
          WorkspaceDiscovery.PackageModule packageModule = (WorkspaceDiscovery.PackageModule)(current);
          return FSharpList<PackagePathSettingResolution>.Cons(packageModule.Item6, FSharpList<PackagePathSettingResolution>.Empty); }
        default: {
          return FSharpList<PackagePathSettingResolution>.Empty; }}}}

      /// <summary>
      /// A non-null TailOrNull means the F# list is not empty, so the head exists; its Kind is
      /// used, and an empty list falls back to Default.
      /// </summary>
      public PackagePathSettingResolutionKind PackageSettingResolutionKind { get {
      FSharpList<PackagePathSettingResolution> resolutions = this.PackageCachePathSettingResolution;
      if (((resolutions.TailOrNull != null))) {
        return resolutions.HeadOrDefault.Kind;
      } else {
        return PackagePathSettingResolutionKind.Default; }}}

      /// <summary>
      /// Short label for the first resolution; tags 1 to 4 map to fixed strings, and any other tag
      /// is cast to PrismSpecial. An empty list gives null.
      /// </summary>
      public string PackageSettingResolutionType { get {
      FSharpList<PackagePathSettingResolution> resolutions = this.PackageCachePathSettingResolution;
      if (((resolutions.TailOrNull != null))) {
        PackagePathSettingResolution resolution = resolutions.HeadOrDefault;
        switch (resolution.Tag) {
          case 1:
            return ".vscode/setting.json";
          case 2:
            return ".code-workspace";
          case 3:
            return "%APPDATA%/Code/User/settings.json";
          case 4:
            return "Default";
          default: {
            PackagePathSettingResolution.PrismSpecial special = (PackagePathSettingResolution.PrismSpecial)(resolution);
            // Depth picks the label: infinite gives "Special*", zero gives plain "Special", and a
            // depth of 3 gives "Special[3]".
            PathRecursionDepth depth = special.Item2;
            if ((!depth.IsInfinity)) {
              if (((depth.Item == 0u))) {
                return "Special";
              } else {
                uint depthValue = depth.Item;
                return $"Special[{depthValue}]"; }} else {
              return "Special*";}}}} else {
        return default(String); }}}

      /// <summary>
      /// Longer text for the same tag mapping as PackageSettingResolutionType, so the two must be
      /// kept in step.
      /// </summary>
      public string PackageSettingResolutionTypeToolTip { get {
      FSharpList<PackagePathSettingResolution> resolutions = this.PackageCachePathSettingResolution;
      if (((resolutions.TailOrNull != null))) {
        PackagePathSettingResolution resolution = resolutions.HeadOrDefault;
        switch (resolution.Tag) {
          case 1:
            return "Module-specific VSCode setting.";
          case 2:
            return "VSCode workspace file-specific setting.";
          case 3:
            return "VSCode global user setting.";
          case 4:
            return "Default setting";
          default: {
            PackagePathSettingResolution.PrismSpecial special = (PackagePathSettingResolution.PrismSpecial)(resolution);
            PathRecursionDepth depth = special.Item2;
            // Same depth split as the label: a depth of 3 appends "to a depth of 3", infinity
            // drops the depth clause, and zero adds no search sentence.
            if ((!depth.IsInfinity)) {
              if (((depth.Item == 0u))) {
                return "Special Prism setting for directory workspaces.";
              } else {
                uint depthValue = depth.Item;
                return $"Special Prism setting for directory workspaces. Uses recursive (top-down) package search to a depth of {depthValue}."; }} else {
              return "Special Prism setting for directory workspaces. Uses recursive (top-down) package search."; }}}} else {
        return default(String); }}}

      /// <summary>
      /// Tags 1 to 3 share orange, 4 gets the tertiary text brush, and special gets the accent
      /// brush from the skin resources; an empty list gives null.
      /// </summary>
      public System.Windows.Media.SolidColorBrush PackageSettingResolutionTypeColor { get {
      FSharpList<PackagePathSettingResolution> resolutions = this.PackageCachePathSettingResolution;
      if (((resolutions.TailOrNull != null))) {
        switch (resolutions.HeadOrDefault.Tag) {
          case 1:
            return System.Windows.Media.Brushes.Orange;
          case 2:
            return System.Windows.Media.Brushes.Orange;
          case 3:
            return System.Windows.Media.Brushes.Orange;
          case 4: {
            return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("TextFillColorTertiaryBrush"); }
          default: {
            return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("AccentTextFillColorPrimaryBrush"); }}} else {
        return default(System.Windows.Media.SolidColorBrush); }}}

      
    public ModuleViewModel ModuleDefinition { get {
      return this.moduleDef; }}
      /// <summary>
      /// Asked live on every read rather than stored.
      /// </summary>
      public bool IsUsed { get {
      return this.context.Workspace.Discovery.IsDiscoveryUsed(this.path); }}
      /// <summary>
      /// A result with tag 0 is Ok, meaning the module loaded; any other discovery tag counts as
      /// not ok.
      /// </summary>
      public bool IsOk { get {
      WorkspaceDiscovery current = this.discovery;
      switch (current.Tag) {
        case 0: {
          return ((WorkspaceDiscovery.WorkspaceModule)(current)).Item5.Tag == 0; }
        case 1: {
          WorkspaceDiscovery.PackageModule packageModule = (WorkspaceDiscovery.PackageModule)(current);
          return packageModule.Item7.Tag == 0; }
        default: {
          return false; }}}}

      /// <summary>
      /// True only for a package module whose load failed with an exception that matches
      /// RuntimePackageFormatNotSupportedException; a workspace module is always false.
      /// </summary>
      public bool HasRuntimePackageSignature { get {
      WorkspaceDiscovery current = this.discovery;
      if ((current.Tag == 1)) {
        WorkspaceDiscovery.PackageModule packageModule = (WorkspaceDiscovery.PackageModule)(current);
        FSharpResult<Module,Exception> result = packageModule.Item7;
        if ((result.Tag == 1)) {
          Exception error = result.ErrorValue;
          return ExceptionExtensions.Is<RuntimePackageFormatNotSupportedException>(error);
        } else {
          return default(Boolean); }} else {
        return default(Boolean); }}}

      public bool HasError { get {
      return (this.IsOk == false); }}

      
    /// <summary>
    /// The used lookup is only made when the module is ok, so a failed entry never reaches the
    /// workspace service.
    /// </summary>
    public bool IsOkAndUsed { get {
      if ((this.IsOk == false)) {
        return false;
      } else {
        return this.context.Workspace.Discovery.IsDiscoveryUsed(this.path); }}}

      public string Status { get {
      if ((this.IsOk == false)) {
        return "Error";
      } else {
        return "Ok"; }}}

      /// <summary>
      /// Three states: failed gives the critical brush, ok but unused the tertiary brush, and ok
      /// and used the success brush.
      /// </summary>
      public System.Windows.Media.SolidColorBrush StatusColor { get {
      if ((this.IsOk == false)) {
        return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("SystemFillColorCriticalBrush");
      } else {
        if ((!(this.context.Workspace.Discovery.IsDiscoveryUsed(this.path)))) {
          return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("TextFillColorTertiaryBrush");
        } else {
          return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("SystemFillColorSuccessBrush"); }}}}

      /// <summary>
      /// Unlike StatusColor, a failed entry keeps the primary text brush, so only an ok but unused
      /// path is dimmed.
      /// </summary>
      public System.Windows.Media.SolidColorBrush PathColor { get {
      if ((this.IsOk == false)) {
        return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("TextFillColorPrimaryBrush");
      } else {
        if ((!(this.context.Workspace.Discovery.IsDiscoveryUsed(this.path)))) {
          return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("TextFillColorTertiaryBrush");
        } else {
          return SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("TextFillColorPrimaryBrush"); }}}}

      /// <summary>
      /// Trimmed message of the load exception, from Item5 for a workspace module or Item7 for a
      /// package module; null when loading succeeded or for any other tag.
      /// </summary>
      public string StatusMessage { get {
      WorkspaceDiscovery current = this.discovery;
      switch (current.Tag) {
        case 0: {
          WorkspaceDiscovery.WorkspaceModule workspaceModule = (WorkspaceDiscovery.WorkspaceModule)(current);
          FSharpResult<Module,Exception> result = workspaceModule.Item5;
          if ((result.Tag == 1)) {
            Exception error = result.ErrorValue;
            return error.Message.Trim();
          } else {
            return default(String); }}
        case 1: {
          WorkspaceDiscovery.PackageModule packageModule = (WorkspaceDiscovery.PackageModule)(current);
          FSharpResult<Module,Exception> result = packageModule.Item7;
          if ((result.Tag == 1)) {
            Exception error = result.ErrorValue;
            return error.Message.Trim();
          } else {
            return default(String); }}
        default: {
          return default(String); }}}}

      /// <summary>
      /// The "1." and "2." prefixes make plain string ordering put workspace entries before package
      /// entries. Any other tag throws instead of returning a value.
      /// </summary>
      public string Kind { get {
      WorkspaceDiscovery current = this.discovery;
      switch (current.Tag) {
        case 0: {
          return "1. Workspace"; }
        case 1: {
          return "2. Package"; }
        default: {
          throw new Exception("Unexpected discrmininator"); }}}}

      /// <summary>
      /// Resolved whenever TryGetModule is not null, meaning the option holds a module.
      /// </summary>
      public bool IsResolved { get {
      return (this.discovery.TryGetModule != null); }}

      
    /// <summary>
    /// A new command is built on every read; it opens the path's file through the shell and ignores
    /// its parameter.
    /// </summary>
    public IRelayCommand<object> OpenPathCommand { get {
      return Command.Sync<object>(FuncConvert.FromAction<object>(_ => this.path.OpenFile().TryShellOpen()), null); }}
      /// <summary>
      /// Also rebuilt on each read; it calls Show on this node and ignores its parameter.
      /// </summary>
      public IRelayCommand<object> ShowCommand { get {
      return Command.Sync<object>(FuncConvert.FromAction<object>(_ => this.Show()), null); }}
        }
}
