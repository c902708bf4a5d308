using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using IcedTasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.NavAdapter;
using Vallavan.Workspace;
using Mirror = Vallavan.Workspace.Mirror;

namespace Vallavan.Prism.ViewModel
{
  // The mirror manager's view models' members that their files call and do not hold: a mirror's
  // editable settings and state, its commands, the list's new/import/export/synchronize actions,
  // and the service tiers read for a mirror.

  public sealed partial class MirrorViewModel
  {
    /// <summary>The stored mirror this view edits (its id; empty for a mirror not saved yet).</summary>
    internal Guid mirrorId => this.mirror.Guid;

    /// <summary>Whether this mirror has edits that are not saved yet.</summary>
    internal bool hasUnsavedChanges;

    /// <summary>The service tiers read for this mirror, to choose the one to synchronize from.</summary>
    internal TreeSearchObjects tsos;

    /// <summary>The tier whose tables a synchronization reads (chosen in the service tier dialog).</summary>
    internal SyncTables syncTables = new SyncTables();

    [Serializable]
    internal sealed class SyncTables
    {
      internal ServiceTierViewModel serviceTierViewModel;
    }

    public MirrorViewModel(IApp context, IMirrorMaster<MirrorViewModel> master, Mirror mirror)
    {
      this.context = context;
      this.master = master;
      this.mirror = mirror;
      this.tsos = TreeSearchObjects.TryCreate(context, this, mirror).Value;
      this.SetStatusUI();
      this.SetOpenStatusColor();
      this.SetOpenStatusTooltip();
    }

    /// <summary>Takes the edited mirror: it is unsaved now, and the list is told.</summary>
    internal void SetMirror(Mirror mirror)
    {
      this.mirror = mirror;
      this.hasUnsavedChanges = true;
      this.master.MirrorViewModelUpdated();
    }

    /// <summary>Clears the service tier settings (they belong to another database or NAV version now).</summary>
    internal void ResetNavServer()
    {
      this.SetMirror(this.mirror with { NavServerName = "", NavServerInstance = "", NavServerManagementPort = 0 });
      this.OnPropertiesChanged("NavServerName", "NavServerInstance", "NavServerManagementPort");
    }

    /// <summary>Reading it refreshes the status the view shows (after the mirror was saved or synchronized).</summary>
    internal Unit MirrorStatusUpdated
    {
      get
      {
        this.SetStatusUI();
        this.SetOpenStatusColor();
        this.SetOpenStatusTooltip();
        this.OnPropertiesChanged("StatusText", "OpenStatusColor", "OpenStatusTooltip", "ReInitializeCommand", "OpenCommand");
        return null;
      }
    }

    public NavAdapterDescriptor NavAdapter
    {
      get { return new NavAdapterDescriptor(this.mirror.NavAdapter ?? ""); }
      set
      {
        if (value != null && !string.Equals(value.Name, this.mirror.NavAdapter))
        {
          this.SetMirror(this.mirror with { NavAdapter = value.Name });
          this.OnPropertiesChanged("NavAdapter", "TestCommand");
        }
      }
    }

    public string Name
    {
      get { return this.mirror.Name ?? ""; }
      set
      {
        if (!string.Equals(value, this.mirror.Name))
        {
          this.SetMirror(this.mirror with { Name = value });
          this.OnPropertiesChanged("Name", "HeaderLabel");
          this.master.RefreshMirrorViewModelList();
        }
      }
    }

    public string DbUserId
    {
      get { return this.mirror.DbUserId ?? ""; }
      set
      {
        if (!string.Equals(value, this.mirror.DbUserId))
        {
          this.SetMirror(this.mirror with { DbUserId = value });
          this.OnPropertiesChanged("DbUserId", "TestCommand");
        }
      }
    }

    public string DbPassword
    {
      get { return this.mirror.DbPassword ?? ""; }
      set
      {
        if (!string.Equals(value, this.mirror.DbPassword))
        {
          this.SetMirror(this.mirror with { DbPassword = value });
          this.OnPropertiesChanged("DbPassword", "TestCommand");
        }
      }
    }

    /// <summary>The mirror's id can be copied once it has one (it is saved).</summary>
    [Serializable]
    internal sealed class CopyGuidCanExecute : FSharpFunc<object, bool>
    {
      internal readonly MirrorViewModel @this;

      internal CopyGuidCanExecute(MirrorViewModel @this) => this.@this = @this;

      public override bool Invoke(object parameter) => this.@this.mirror.Guid != Guid.Empty;
    }

    /// <summary>Copies the mirror's id to the clipboard.</summary>
    [Serializable]
    internal sealed class CopyGuidExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal CopyGuidExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        Clipboard.SetText(this.@this.mirror.Guid.ToString("D"));
        return null;
      }
    }

    /// <summary>Shows the last synchronization's error with its details.</summary>
    [Serializable]
    internal sealed class ShowErrorDetails : FSharpFunc<Unit, Unit>
    {
      internal readonly MirrorViewModel @this;
      internal readonly string details;

      internal ShowErrorDetails(MirrorViewModel @this, string details)
      {
        this.@this = @this;
        this.details = details;
      }

      public override Unit Invoke(Unit unitVar)
      {
        this.@this.context.InformationDialog("Mirror Error", this.@this.HeaderLabel + ": the last synchronization failed", this.details);
        return null;
      }
    }

    /// <summary>Copies the last synchronization's error details to the clipboard.</summary>
    [Serializable]
    internal sealed class CopyErrorDetails : FSharpFunc<Unit, Unit>
    {
      internal readonly string details;

      internal CopyErrorDetails(string details) => this.details = details;

      public override Unit Invoke(Unit unitVar)
      {
        Clipboard.SetText(this.details);
        return null;
      }
    }

    /// <summary>
    /// Opens the mirrors' troubleshooting page, whose address the VALLAVAN_MIRROR_TROUBLESHOOTING_URL
    /// environment variable gives; without it the user is told so.
    /// </summary>
    [Serializable]
    internal sealed class BrowseTroubleshooting : FSharpFunc<Unit, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal BrowseTroubleshooting(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(Unit unitVar)
      {
        string address = Environment.GetEnvironmentVariable("VALLAVAN_MIRROR_TROUBLESHOOTING_URL");
        if (Uri.TryCreate(address, UriKind.Absolute, out Uri uri))
          this.@this.context.BrowseTo(uri);
        else
          this.@this.context.Toast("Mirror", "No troubleshooting page is set (VALLAVAN_MIRROR_TROUBLESHOOTING_URL)", MessageBoxImage.Information);
        return null;
      }
    }

    /// <summary>The service tiers can be listed when the NAV version has them and the connection settings are complete.</summary>
    [Serializable]
    internal sealed class SelectServiceTierDialogCanExecute : FSharpFunc<object, bool>
    {
      internal readonly MirrorViewModel @this;

      internal SelectServiceTierDialogCanExecute(MirrorViewModel @this) => this.@this = @this;

      public override bool Invoke(object parameter) => this.@this.ServiceTierEnabled && this.@this.IsTestPossible;
    }

    /// <summary>Lists the database's service tiers to choose from (MirrorModule.testService).</summary>
    [Serializable]
    internal sealed class SelectServiceTierDialogExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal SelectServiceTierDialogExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        MirrorModule.testService(this.@this, null);
        return null;
      }
    }

    [Serializable]
    internal sealed class DeleteCanExecute : FSharpFunc<object, bool>
    {
      internal readonly MirrorViewModel @this;

      internal DeleteCanExecute(MirrorViewModel @this) => this.@this = @this;

      public override bool Invoke(object parameter) => !this.@this.deleted;
    }

    /// <summary>Marks the mirror deleted: the list hides it (MirrorModule.notDeleted), and saving removes it.</summary>
    [Serializable]
    internal sealed class DeleteExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal DeleteExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        this.@this.deleted = true;
        this.@this.hasUnsavedChanges = true;
        this.@this.master.MirrorViewModelUpdated();
        this.@this.master.RefreshMirrorViewModelList();
        return null;
      }
    }

    /// <summary>A synchronized mirror that is not being synchronized right now can be read anew.</summary>
    [Serializable]
    internal sealed class ReInitializeCanExecute : FSharpFunc<object, bool>
    {
      internal readonly MirrorViewModel @this;

      internal ReInitializeCanExecute(MirrorViewModel @this) => this.@this = @this;

      public override bool Invoke(object parameter) =>
        this.@this.mirror.Guid != Guid.Empty
        && this.@this.context.MirrorManager.IsInitialized(this.@this.mirror)
        && !this.@this.context.MirrorSynchronizerStatus.IsSynchronizingMirror(this.@this.mirror);
    }

    /// <summary>
    /// After the user agrees, drops the mirror's objects, so it is not synchronized any more and the
    /// next synchronization reads every object again.
    /// </summary>
    [Serializable]
    internal sealed class ReInitializeExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal ReInitializeExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        MirrorViewModel self = this.@this;
        if (!self.context.ConfirmDialog("Re-initialize mirror", "All objects of " + self.HeaderLabel + " are read again at the next synchronization. Continue?"))
          return null;
        string objects = Path.Combine(self.context.MirrorManager.RootPath(self.mirror), "objects");
        try
        {
          if (Directory.Exists(objects))
            Directory.Delete(objects, true);
        }
        catch (Exception e)
        {
          self.context.ExceptionToast("Could not re-initialize the mirror", e);
        }
        _ = self.MirrorStatusUpdated;
        return null;
      }
    }

    [Serializable]
    internal sealed class OpenCanExecute : FSharpFunc<object, bool>
    {
      internal readonly MirrorViewModel @this;

      internal OpenCanExecute(MirrorViewModel @this) => this.@this = @this;

      public override bool Invoke(object parameter) =>
        this.@this.mirror.Guid != Guid.Empty && this.@this.context.MirrorManager.IsInitialized(this.@this.mirror);
    }

    /// <summary>Opens the mirror's objects as a store in the app.</summary>
    [Serializable]
    internal sealed class OpenExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal OpenExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        MirrorManager manager = this.@this.context.MirrorManager;
        this.@this.context.OpenStore(ObjectStorePath.NewMirrorPath(this.@this.mirror, manager), manager.Encoding(this.@this.mirror));
        return null;
      }
    }

    /// <summary>The mirror's folder can always be shown.</summary>
    [Serializable]
    internal sealed class OpenMirrorCanExecute : FSharpFunc<object, bool>
    {
      internal static readonly OpenMirrorCanExecute Instance = new OpenMirrorCanExecute();

      public override bool Invoke(object parameter) => true;
    }

    /// <summary>Shows the mirror's folder (where its objects are written).</summary>
    [Serializable]
    internal sealed class OpenMirrorExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal OpenMirrorExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        this.@this.context.Explore(new DirectoryInfo(this.@this.context.MirrorManager.RootPath(this.@this.mirror)));
        return null;
      }
    }
  }

  /// <summary>The service tiers read for a mirror, as the mirror's view offers them.</summary>
  [Serializable]
  public sealed class TreeSearchObjects
  {
    internal ServiceTiersViewModel serviceTierViewModels;

    internal TreeSearchObjects(ServiceTiersViewModel serviceTierViewModels) => this.serviceTierViewModels = serviceTierViewModels;

    /// <summary>
    /// The mirror's service tiers, read through its adapter when its settings allow; a mirror whose
    /// adapter cannot be made or read gives none.
    /// </summary>
    internal static FSharpOption<TreeSearchObjects> TryCreate(IApp context, MirrorViewModel mirrorViewModel, Mirror mirror)
    {
      var tiers = new ServiceTiersViewModel(context, mirrorViewModel);
      if (!string.IsNullOrWhiteSpace(mirror.NavAdapter))
      {
        try
        {
          tiers.Add(new NavAdapterDelegate(mirror, NavAdapterFactory.Create(mirror)).ServiceTiers());
        }
        catch (Exception e)
        {
          context.Logger.Warning(e, "Could not read the service tiers of mirror {Mirror}", mirror.DisplayName);
        }
      }
      return FSharpOption<TreeSearchObjects>.Some(new TreeSearchObjects(tiers));
    }
  }

  public partial class ServiceTiersViewModel
  {
    /// <summary>Offers the tiers (after those already offered).</summary>
    internal void Add(IEnumerable<NavServiceTier> tiers)
    {
      foreach (NavServiceTier tier in tiers)
        this.serviceTiers.Add(new ServiceTierViewModel(tier));
    }
  }

  public partial class ServiceTierViewModel
  {
    public ServiceTierViewModel(NavServiceTier navServiceTier) => this.navServiceTier = navServiceTier;

    /// <summary>The NAV version the tier runs (null when unknown).</summary>
    public string NavVersion => this.navServiceTier.NavVersion;

    /// <summary>The version list the synchronizer selects the tier's tables by.</summary>
    public string VersionListId => this.navServiceTier.VersionListId;

    public string ServerName => this.navServiceTier.ServerName;

    public string ServerInstance => this.navServiceTier.ServerInstance;

    public int ManagementPort => this.navServiceTier.ManagementPort;

    public bool IsSelected
    {
      get { return this.isSelected; }
      set { this.Set(ref this.isSelected, value, "IsSelected"); }
    }
  }

  public partial class MirrorsViewModel
  {
    /// <summary>The mirror manager's window.</summary>
    internal static void ShowMirrorManager(IApp context) => context.MirrorManagerDialog();

    /// <summary>Adds an empty, unsaved mirror (saving gives it its id) and returns its view.</summary>
    internal MirrorViewModel NewMirror()
    {
      var mirror = new Mirror(Guid.Empty, false, "", "", "", "", "", "", false, "", "", 0, "", "", true,
        FSharpList<MirrorObjectRange>.Empty, FSharpList<string>.Empty);
      MirrorViewModel viewModel = this.Wrap(mirror);
      viewModel.hasUnsavedChanges = true;
      this.mirrors.Add(viewModel);
      ((IMirrorMaster<MirrorViewModel>)this).MirrorViewModelUpdated();
      return viewModel;
    }

    /// <summary>Writes the mirrors to a configuration file the user chooses (MirrorModule.exportMirrors).</summary>
    internal void ExportMirrors() => MirrorModule.exportMirrors(this, null);

    /// <summary>
    /// Takes the mirrors of the exchange files in storage that are not here yet (by database) as
    /// unsaved mirrors being imported; saving adds them.
    /// </summary>
    internal void ImportMirrors()
    {
      if (!((IMirrorMaster<MirrorViewModel>)this).CheckUnsavedChanges())
        return;
      foreach (string file in IsoStorageFile.mirror_exchange_files())
      {
        foreach (Mirror imported in MirrorManager.Read(File.ReadAllText(file)))
        {
          bool known = this.mirrors.Any(m => !m.deleted && m.mirror.DbServer == imported.DbServer && m.mirror.DbName == imported.DbName);
          if (known)
            continue;
          MirrorViewModel viewModel = this.Wrap(imported with { Importing = true });
          viewModel.hasUnsavedChanges = true;
          this.mirrors.Add(viewModel);
          ((IMirrorMaster<MirrorViewModel>)this).MirrorViewModelUpdated();
        }
      }
    }

    /// <summary>Starts synchronizing each mirror from the service tier chosen for it.</summary>
    internal void SynchronizeMirrors()
    {
      if (!((IMirrorMaster<MirrorViewModel>)this).CheckUnsavedChanges())
        return;
      foreach (MirrorViewModel mvm in this.mirrors.Where(m => !m.deleted))
      {
        ServiceTierViewModel tier = mvm.syncTables.serviceTierViewModel ?? mvm.tsos.serviceTierViewModels.ThisView.CurrentItem as ServiceTierViewModel;
        if (tier == null)
          continue;
        TaskExtensions.Forget<Unit>(CancellableValueTaskExtensions.StartAsValueTask<Unit>(
          this.context.MirrorSynchronizer.SynchronizeTablesFromSelectionAsync(tier.VersionListId),
          new FSharpOption<TimeSpan>(TimeSpan.FromDays(1)), new FSharpOption<CancellationToken>(CancellationToken.None)));
      }
    }
  }

  public partial class ImportMirrorsViewModel
  {
    internal ICollectionView mirrorsView;

    /// <summary>The mirrors offered for import.</summary>
    public IEnumerable<ImportMirrorViewModel> Seq => this.mirrorImportCandidates ?? Enumerable.Empty<ImportMirrorViewModel>();

    /// <summary>The view over the offered mirrors (its filter narrows them to the chosen ones).</summary>
    public ICollectionView MirrorsView =>
      this.mirrorsView ??= CollectionViewSource.GetDefaultView(this.mirrorImportCandidates ??= new ObservableCollection<ImportMirrorViewModel>());
  }

  /// <summary>
  /// The files the app keeps about mirrors in its data folder (where the mirror manager keeps its
  /// list): each mirror's folder, and the mirror exchange files (*.mirrors) put there to import.
  /// </summary>
  internal static class IsoStorageFile
  {
    internal static string folder =>
      Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vallavan", "Prism");

    /// <summary>The stored mirror's folder, when it is there.</summary>
    internal static FSharpOption<string> loadMirror(Guid mirrorId)
    {
      string path = Path.Combine(folder, "Mirrors", mirrorId.ToString("D"));
      return mirrorId != Guid.Empty && Directory.Exists(path) ? FSharpOption<string>.Some(path) : null;
    }

    /// <summary>The mirror exchange files in the data folder.</summary>
    internal static IEnumerable<string> mirror_exchange_files() =>
      Directory.Exists(folder) ? Directory.EnumerateFiles(folder, "*.mirrors") : Enumerable.Empty<string>();
  }

  public sealed partial class ObjectIndexFilter
  {
    /// <summary>The filters' tags under the names the filter descriptions use.</summary>
    public static class Tags
    {
      public const int ObjectType = 1;
      public const int Area = 2;
      public const int Property = 3;
    }
  }
}
