/*
 * View models that adapt a workspace Module record, a page collection and outline tree nodes for
 * data binding. ModuleDefinitionViewModel unwraps F# options, where None is null, into nullable
 * strings and bools, and builds new arrays, sets or child view models on each read. Setters go
 * through SetAndThen, which reports whether the value changed, and then raise the names of derived
 * properties so bound views refresh. PageCollectionViewModel moves the selected flag from the
 * previous page to the new one when the selection changes. OutlineViewModel is a tree node whose
 * visibility, expand and collapse state are computed from its acceptance flags, node type flags
 * and view settings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
  using Vallavan.Prism.Mvvm.ViewModels.Pages;
  [Serializable]
  public sealed partial class ModuleDefinitionViewModel : ViewModel
  {
    internal Vallavan.Workspace.Module moduleDefinition;

    internal IWorkspaceService context;

    internal IdRange[] idRanges;

    internal ModuleDependencyViewModel[] dependencies;

    internal ModuleVisibilityViewModel[] internalsVisibleTo;

    internal ResourceExposurePolicyViewModel resourceExposurePolicy;

    internal ModuleSourceType sourceType;

    internal IModuleAgentViewModel agent;

    public string GroupName => Name;

    public ModuleSourceType SourceType
    {
      get
      {
        return sourceType;
      }

      set
      {
        // SetAndThen reports a change only when the value differs. IsFromPackage and
        // IsPackageAndSymbolSource both read sourceType, so their change notices are raised here.
        if (SetAndThen(ref sourceType, value, "SourceType"))
        {
          OnPropertiesChanged("IsFromPackage", "IsPackageAndSymbolSource");
        }
      }
    }

    public IModuleAgentViewModel Agent
    {
      get
      {
        return agent;
      }

      set
      {
        // When the agent changes, SourceType is assigned through its own setter rather than the
        // field, so the dependent source-type notifications also fire.
        if (SetAndThen(ref agent, value, "Agent"))
        {
          SourceType = agent.SourceType;
        }
      }
    }

    public bool IsFromPackage => sourceType == ModuleSourceType.Package;

    public Guid Id => moduleDefinition.Id;

    public string Name => moduleDefinition.Name;

    public string Publisher => moduleDefinition.Publisher;

    public string Version => moduleDefinition.Version.ToString();

    public string Brief => moduleDefinition.Brief;

    public string Description
    {
      get
      {
        // None is null for F# options, so an absent description yields null for the binding.
        var fSharpOption = moduleDefinition.Description;
        if (fSharpOption != null)
        {
          return fSharpOption.Value;
        }

        return null;
      }
    }

    public string PrivacyStatement => uriStr(moduleDefinition.PrivacyStatement);

    public string Eula => uriStr(moduleDefinition.Eula);

    public string Help => uriStr(moduleDefinition.Help);

    public string Url => uriStr(moduleDefinition.Url);

    public string HelpBaseUrl => uriStr(moduleDefinition.HelpBaseUrl);

    public string Logo
    {
      get
      {
        var fSharpOption = moduleDefinition.Logo;
        if (fSharpOption != null)
        {
          return fSharpOption.Value;
        }

        return null;
      }
    }

    public string ContextSensitiveHelpUrl => uriStr(moduleDefinition.ContextSensitiveHelpUrl);

    public string Platform
    {
      get
      {
        var fSharpOption = moduleDefinition.Platform;
        if (fSharpOption != null)
        {
          return fSharpOption.Value.ToString();
        }

        return null;
      }
    }

    public string Runtime
    {
      get
      {
        var fSharpOption = moduleDefinition.Runtime;
        if (fSharpOption != null)
        {
          return fSharpOption.Value.ToString();
        }

        return null;
      }
    }

    /// <summary>
    /// ShowMyCode is the resolved value from ModuleExtensions, while ShowMyCodeNullable below
    /// exposes the raw option. That option is null when the setting is unset, and the tooltip,
    /// foreground and default-text properties react to that same unset case.
    /// </summary>
    public bool ShowMyCode => ModuleExtensions.GetShowMyCode(moduleDefinition);

    public bool? ShowMyCodeNullable
    {
      get
      {
        var fSharpOption = moduleDefinition.ShowMyCode;
        if (fSharpOption != null)
        {
          return fSharpOption.Value;
        }

        return null;
      }
    }

    public bool IsShowMyCodeVisible => ModuleExtensions.IsShowMyCodeVisible(moduleDefinition);

    public string ShowMyCodeToolTip
    {
      get
      {
        // An unset ShowMyCode option gets the longer tooltip that notes the undefined state.
        if (moduleDefinition.ShowMyCode == null)
        {
          return "Allow show my code?\nCurrent setting is undefined.";
        }

        return "Allow show my code?";
      }
    }

    public SolidColorBrush ShowMyCodeForeground
    {
      get
      {
        if (moduleDefinition.ShowMyCode == null)
        {
          // The unset state is drawn with the tertiary text brush and a set value with the primary
          // brush, both looked up by key in SkinResources.
          return SkinResources.LookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
        }

        return SkinResources.LookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
      }
    }

    public string ShowMyCodeDefaultText
    {
      get
      {
        if (moduleDefinition.ShowMyCode == null)
        {
          // The default text is shown only when the setting is unset; otherwise null is returned.
          return "(default=false)";
        }

        return null;
      }
    }

    public ResourceExposurePolicyViewModel ResourceExposurePolicy => resourceExposurePolicy;

    public bool IsSymbolSource => !ModuleExtensions.IsPackageOnly(moduleDefinition);

    public bool IsPackageAndSymbolSource
    {
      get
      {
        // True only for a module that is not package-only and whose sourceType is Package. For
        // example, IsPackageOnly false with sourceType Package gives true. A package-only module
        // gives false whatever the source type is.
        if (!ModuleExtensions.IsPackageOnly(moduleDefinition))
        {
          return sourceType == ModuleSourceType.Package;
        }

        return false;
      }
    }

    public string CompatibilityId
    {
      get
      {
        var fSharpOption = moduleDefinition.CompatibilityId;
        if (fSharpOption != null)
        {
          return fSharpOption.Value;
        }

        return null;
      }
    }

    public IdRange[] IdRanges => idRanges;

    public ModuleDependencyViewModel[] Dependencies => dependencies;

    public ModuleVisibilityViewModel[] InternalsVisibleTo => internalsVisibleTo;

    public string Application
    {
      get
      {
        var fSharpOption = moduleDefinition.Application;
        if (fSharpOption != null)
        {
          return fSharpOption.Value.ToString();
        }

        return null;
      }
    }

    public bool PropagateDependencies => ModuleExtensions.GetPropagateDependencies(moduleDefinition);

    public string PropagateDependenciesDefaultText
    {
      get
      {
        if (moduleDefinition.PropagateDependencies == null)
        {
          // "Default" appears only when the PropagateDependencies option is absent.
          return "Default";
        }

        return null;
      }
    }

    public string PrettyDescriptor => ModuleExtensions.GetPrettyDescriptor(moduleDefinition);

    /// <summary>
    /// Each read builds a new F# set from the module's sequence, which also drops duplicate
    /// entries.
    /// </summary>
    public FSharpSet<Vallavan.Workspace.PreprocessorSymbol> PreprocessorSymbols => SetModule.OfSeq(moduleDefinition.PreprocessorSymbols);

    public FSharpSet<string> KeyVaultURLs => SetModule.OfSeq(moduleDefinition.KeyVaultUrls);

    public FSharpSet<string> SuppressWarnings => SetModule.OfSeq(moduleDefinition.SuppressWarnings);

    public FSharpOption<string> ApplicationInsightsKey => moduleDefinition.ApplicationInsightsKey;

    public string ApplicationInsightsConnectionString
    {
      get
      {
        var fSharpOption = moduleDefinition.ApplicationInsightsConnectionString;
        if (fSharpOption != null)
        {
          return fSharpOption.Value;
        }

        return null;
      }
    }

    public string[] Features => ListModule.ToArray(moduleDefinition.Features);

    public string[] Screenshots => ListModule.ToArray(moduleDefinition.Screenshots);

    public string[] SupportedLocales => ListModule.ToArray(moduleDefinition.SupportedLocales);

    /// <summary>
    /// Each alternate Guid is mapped to its string form, and the list is then copied to a new array
    /// on every read.
    /// </summary>
    public string[] AlternateIds => ListModule.ToArray(ListModule.Map(FuncConvert.FromFunc<Guid, string>(id => id.ToString()), moduleDefinition.AlternateIds));

    public string[] ResourceFolders => ListModule.ToArray(moduleDefinition.ResourceFolders);

    public Mvvm.ViewModels.Al.Module.ModuleCommitViewModel Source
    {
      get
      {
        FSharpOption<Mvvm.ViewModels.Al.Module.ModuleCommitViewModel> fSharpOption;
        var fSharpOption2 = moduleDefinition.Source;
        // When Source is present, a new ModuleCommitViewModel is built each read. Inner options
        // that are None become null through ?.Value. The intermediate option is then unwrapped, so
        // an absent Source returns null.
        if (fSharpOption2 != null)
        {
          var x = fSharpOption2.Value;
          fSharpOption = FSharpOption<Mvvm.ViewModels.Al.Module.ModuleCommitViewModel>.Some(new Mvvm.ViewModels.Al.Module.ModuleCommitViewModel { RepositoryUrl = x.RepositoryUrl?.Value, Commit = x.Commit?.Value });
        }
        else
        {
          fSharpOption = null;
        }

        if (fSharpOption != null)
        {
          return fSharpOption.Value;
        }

        return null;
      }
    }

    public Mvvm.ViewModels.Al.Module.ModuleBuildViewModel Build
    {
      get
      {
        FSharpOption<Mvvm.ViewModels.Al.Module.ModuleBuildViewModel> fSharpOption;
        var fSharpOption2 = moduleDefinition.Build;
        if (fSharpOption2 != null)
        {
          var x = fSharpOption2.Value;
          // Builds a new ModuleBuildViewModel the same way: each absent inner field becomes null,
          // and an absent Build yields null.
          fSharpOption = FSharpOption<Mvvm.ViewModels.Al.Module.ModuleBuildViewModel>.Some(new Mvvm.ViewModels.Al.Module.ModuleBuildViewModel { By = x.By?.Value, Url = x.Url?.Value, Timestamp = x.Timestamp?.Value, CompilerVersion = x.CompilerVersion?.Value });
        }
        else
        {
          fSharpOption = null;
        }

        if (fSharpOption != null)
        {
          return fSharpOption.Value;
        }

        return null;
      }
    }

    public string Test
    {
      get
      {
        var fSharpOption = moduleDefinition.Test;
        if (fSharpOption != null)
        {
          return fSharpOption.Value.ToString();
        }

        return null;
      }
    }

    public Vallavan.Workspace.Module GetDefinition()
    {
      return moduleDefinition;
    }

    /// <summary>
    /// Each read creates a new command around a closure that captures this module view model.
    /// </summary>
    public ICommand SelectModuleCommand => FuncCommand.New(new Closures.Modules.SelectModule(this));

    public ICommand NavigateToUriCommand => new FuncCommand(Closures.Modules.CanNavigateToUri<object>(), Closures.Modules.NavigateToUri<object>(this));
  }

  [Serializable]
  public sealed class PageCollectionViewModel : ViewModel
  {
    internal ObservableCollection<PageNavigationItemViewModel> pages;

    internal PageNavigationItemViewModel selectedPage;

    /// <summary>
    /// The property has a setter only; selection is read through the pages' own IsSelected state.
    /// </summary>
    public PageNavigationItemViewModel SelectedPage
    {
      set
      {
        // The previous page must be captured before SetAndThen overwrites the field; otherwise its
        // flag could not be cleared.
        var previous = selectedPage;
        if (SetAndThen(ref selectedPage, value, "SelectedPage"))
        {
          if (previous != null)
          {
            // Set is called on the other view model so that the page raises its own IsSelected
            // change for its bindings.
            previous.Set(ref previous.isSelected, false, "IsSelected");
          }

          if (value != null)
          {
            value.Set(ref value.isSelected, true, "IsSelected");
          }
        }
      }
    }

    public FSharpOption<PageNavigationItemViewModel> TryFindPage(PrismPageKind kind)
    {
      var pages = this.pages;
      // TryFind returns the first page whose kind matches, or a null option when none does.
      return SeqModule.TryFind(new h.ae.Container.PageKindMatches(kind), pages);
    }

    public void SelectPage(PrismPageKind kind, [OptionalArgument] FSharpOption<object> dataContext)
    {
      var pageCollectionViewModel = this;
      var fSharpOption = pageCollectionViewModel.TryFindPage(kind);
      // If no page of that kind exists, nothing changes and any given dataContext is ignored.
      if (fSharpOption != null)
      {
        var value = fSharpOption.Value;
        // The DataContext is assigned before selection, so the page already carries it when the
        // SelectedPage and IsSelected notices fire.
        if (dataContext != null)
        {
          var value2 = dataContext.Value;
          value.Set(ref value.dataContext, value2, "DataContext");
        }

        pageCollectionViewModel.SelectedPage = value;
      }
    }
  }

  [Serializable]
  public sealed class OutlineViewModel : ViewModel
  {
    internal ObjectViewSettingsViewModel viewSettings;

    internal OutlineViewModel parent;

    internal OutlineNodeTypes nodeTypes;

    internal ObjectContextViewModel context;

    internal static int instanceCount;

    internal static Predicate<object> filterPredicate;

    internal ObservableCollection<OutlineViewModel> outlines;

    internal ICollectionView outlinesView;

    internal bool isSelected;

    internal bool isExpanded;

    internal bool isAccepted;

    internal bool hasAcceptedDescendant;

    internal object declaration;

    internal OutlineNodeTypes inheritedNodeTypes;

    internal OutlineNodeTypes baseNodeTypes;

    internal static int initializationStage;

    /// <summary>
    /// Writes the field directly and raises no notifications, so IsExpanded, IsExpandable and
    /// IsCollapsable bindings are not refreshed by this call.
    /// </summary>
    public void SetExpansionStateSilent(bool value)
    {
      isExpanded = value;
    }

    public static int InstanceCount
    {
      get
      {
        // Reading the count before the static initialization stage reaches 6 fails through
        // FailStaticInit. Filter below requires stage 7.
        if (initializationStage < 6)
        {
          LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }

        return instanceCount;
      }
    }

    public static Predicate<object> Filter
    {
      get
      {
        if (initializationStage < 7)
        {
          LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }

        return filterPredicate;
      }
    }

    public ObjectContextViewModel Context => context;

    public OutlineViewModel Parent => parent;

    public object Declaration => declaration;

    public ObservableCollection<OutlineViewModel> Outlines => outlines;

    public ICollectionView OutlinesView => outlinesView;

    public bool HasOutlines => outlines.Count > 0;

    public ObjectViewSettingsViewModel ViewSettings => viewSettings;

    public bool IsExtensionalImport => context.IsExtensionalImport;

    public bool IsVisualExtensionImport => context.IsVisualExtensionImport;

    public object ExtensionTooltip
    {
      get
      {
        var declaration = this.declaration;
        // A DeclarationViewModel supplies its own tooltip; any other declaration falls back to the
        // context's extension descriptor.
        if (declaration is DeclarationViewModel declarationViewModel)
        {
          return declarationViewModel.ExtensionTooltip;
        }

        return context.ExtensionDescriptor;
      }
    }

    public bool IsVirtual => nodeTypes.HasFlag(OutlineNodeTypes.Virtual);

    internal bool ShowVirtual
    {
      get
      {
        bool flag;
        var objectViewSettingsViewModel = viewSettings;
        flag = objectViewSettingsViewModel.IncludeVirtual;
        return flag;
      }
    }

    public bool IsAcceptedOrVirtual
    {
      get
      {
        if (isAccepted)
        {
          return true;
        }

        // A virtual node counts here even when it is not accepted.
        return nodeTypes.HasFlag(OutlineNodeTypes.Virtual);
      }
    }

    public bool IsAccepted
    {
      get
      {
        return isAccepted;
      }
      set
      {
        if (SetAndThen(ref isAccepted, value, "IsAccepted"))
        {
          // IsAcceptedOrVirtual and IsVisible both read isAccepted, so they are re-announced after
          // a change.
          OnPropertiesChanged("IsAcceptedOrVirtual", "IsVisible");
        }
      }
    }

    public bool HasAcceptedDescendant
    {
      get
      {
        return hasAcceptedDescendant;
      }
      set
      {
        if (SetAndThen(ref hasAcceptedDescendant, value, "HasAcceptedDescendant"))
        {
          // IsExpandable, IsCollapsable and IsVisible all read hasAcceptedDescendant.
          OnPropertiesChanged("IsExpandable", "IsCollapsable", "IsVisible");
        }
      }
    }

    public bool IsVisible
    {
      get
      {
        // A node is a candidate only if it or some descendant was accepted. A virtual candidate is
        // then shown only when the view settings include virtual nodes. For example, a node that
        // is not accepted, has an accepted descendant and carries the Virtual flag is hidden while
        // IncludeVirtual is false.
        if (isAccepted || hasAcceptedDescendant)
        {
          var flag = nodeTypes.HasFlag(OutlineNodeTypes.Virtual);
          var showVirtual = ShowVirtual;
          if (flag)
          {
            return showVirtual;
          }

          return true;
        }

        return false;
      }
    }

    public bool IsExpanded
    {
      get
      {
        return isExpanded;
      }
      set
      {
        if (SetAndThen(ref isExpanded, value, "IsExpanded"))
        {
          OnPropertiesChanged("IsExpandable", "IsCollapsable", "IsVisible");
        }
      }
    }

    public bool IsExpandable
    {
      get
      {
        // IsExpandable and IsCollapsable are never both true. Both are false when no descendant is
        // accepted, so a node with nothing to reveal shows neither control.
        if (isExpanded)
        {
          return false;
        }

        return hasAcceptedDescendant;
      }
    }

    public bool IsCollapsable
    {
      get
      {
        if (!isExpanded)
        {
          return false;
        }

        return hasAcceptedDescendant;
      }
    }

    public bool IsSelected => isSelected;

    public OutlineNodeTypes IntrinsicNodeType
    {
      get
      {
        ref var t = ref nodeTypes;
        // Clears the ExtensionImport bits from nodeTypes, leaving the node's own kind without the
        // import marker.
        var exceptMask = OutlineNodeTypes.ExtensionImport;
        var bits = t.bits;
        return new OutlineNodeTypes(bits.Except(exceptMask.bits));
      }
    }

    public OutlineNodeTypes NodeTypes => nodeTypes;

    public OutlineNodeTypes InheritedNodeTypes => inheritedNodeTypes;

    public OutlineNodeTypes BaseNodeTypes
    {
      get
      {
        return baseNodeTypes;
      }
      set
      {
        var a = baseNodeTypes;
        // An assignment equal to the current value does nothing. Otherwise the new flags are ORed
        // into the existing ones rather than replacing them. For example, base A set to B becomes
        // A|B.
        if (!value.Equals(a, LanguagePrimitives.GenericEqualityComparer))
        {
          var outlineViewModel = this;
          a = baseNodeTypes;
          outlineViewModel.baseNodeTypes = a | value;
          // Only BaseNodeTypes is raised, directly through the propertyChanged event.
          propertyChanged.Trigger(this, new PropertyChangedEventArgs("BaseNodeTypes"));
        }
      }
    }

    public string NodeTypeName
    {
      get
      {
        OutlineNodeTypes outlineNodeTypes;
        ref var t = ref nodeTypes;
        var exceptMask = OutlineNodeTypes.Virtual;
        var bits = t.bits;
        outlineNodeTypes = new OutlineNodeTypes(bits.Except(exceptMask.bits));
        // The Virtual flag is removed first. If nothing remains, the full nodeTypes is printed as
        // a pretty string. Otherwise the remaining flags are formatted with %A after a fixed
        // "Virtual" prefix. For example, a node with only Virtual set leaves None and takes the
        // first branch.
        exceptMask = OutlineNodeTypes.None;
        if (outlineNodeTypes.Equals(exceptMask, LanguagePrimitives.GenericEqualityComparer))
        {
          return nodeTypes.ToPrettyString(null, null);
        }

        return PrintfModule.PrintFormatToStringThen<string>(
          new PrintfFormat<string, Unit, string, string, OutlineNodeTypes>(
            "Virtual%A%P()",
            new object[] { outlineNodeTypes },
            new[] { typeof(OutlineNodeTypes) }));
      }
    }

    public void ApplyExpansion(ExpansionCommand command)
    {
      var outlineViewModel = this;
      // Expansion is delegated to Container.OnExpand, which is passed this node together with the
      // command.
      Container.OnExpand(command, null, outlineViewModel, 0);
    }

    public ICommand ToggleExpansionCommand => FuncCommand.New(new Container.ToggleExpansion(this));

    static OutlineViewModel()
    {
      // Writing a static field of Container forces that type's static initialization to run before
      // OutlineViewModel's static members are used.
      Container.initializationTrigger = 0;
    }
  }
}
