/*
 * Backs the mirror list and mirror editor screens with two view models. The item model shows one
 * mirror's connection as a tooltip and wraps it in a command. The editor model owns a Mirror
 * record and never edits it in place: each setter builds a copy that differs in one field, passes
 * it to SetMirror, then raises change notifications for the properties that depend on it. Save
 * hands the current record to the context's MirrorManager, which deletes, adds or updates it. A
 * NavVersion read from the FinSqlPath file is cached in navVersion and drives the default adapter
 * and whether the service tier can be used. The status helpers ask MirrorManager for the mirror's
 * status and store the resulting text, brush and tooltip in fields.
 */
using System;
using System.IO;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Prism;

namespace Vallavan.Prism.ViewModel {
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType), Sealed]
  public sealed partial class MirrorItemViewModel : ViewModel {
    /// <summary>
    /// Record whose server, database and user id make up ToolTip.
    /// </summary>
    internal Vallavan.Workspace.Mirror mirror;
    internal IApp context;
    internal bool allowExec;
    /// <summary>
    /// Every label is padded to 18 characters, so the three values start in the same column in a
    /// fixed-width font. The lines are joined with "\n".
    /// </summary>
    public string ToolTip { get {
        return "Server:           " + this.mirror.DbServer + "\n"
             + "Database Name:    " + this.mirror.DbName + "\n"
             + "Database User ID: " + this.mirror.DbUserId;
      } }
    public ICommand Command { get {
        // A new command is built on each read, with both delegates bound to this view model.
        return new FuncCommand(CanExecute<object>(this), Execute<object>(this));
      } }
  }
  
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType), Sealed]
  public sealed partial class MirrorViewModel : ViewModel {
    internal IMirrorMaster<MirrorViewModel> master;
    internal IApp context;
    internal Vallavan.Workspace.Mirror mirror;
    internal bool deleted;
    internal bool isSelected;
    internal bool isNameFocused;
    internal System.Windows.Controls.TextBlock statusText;
    internal System.Windows.Media.Brush openStatusColor;
    internal string openStatusTooltip;
    /// <summary>
    /// The version read from the file at FinSqlPath, or null when no existing file has been read.
    /// Only setNavVersion assigns it.
    /// </summary>
    internal FSharpOption<NavVersion> navVersion;
    /// <summary>
    /// The checks run in order. A blank adapter name fails, and the adapter named "TestAdapter"
    /// passes without the remaining checks. Otherwise the server, database and FinSqlPath must all
    /// be non-blank. A password without a user id fails, so DbPassword "x" with DbUserId "" is
    /// false, while both blank passes.
    /// </summary>
    internal bool IsTestPossible { get {
        if (string.IsNullOrWhiteSpace(this.NavAdapter.Name)) return false;
        if (string.Equals(this.NavAdapter.Name, "TestAdapter")) return true;
        if (string.IsNullOrWhiteSpace(this.mirror.DbServer)) return false;
        if (string.IsNullOrWhiteSpace(this.mirror.DbName)) return false;
        if (!string.IsNullOrWhiteSpace(this.DbPassword) && string.IsNullOrWhiteSpace(this.DbUserId)) return false;
        if (string.IsNullOrWhiteSpace(this.mirror.FinSqlPath)) return false;
        return true;
      } }
    public bool IsNameFocused {
      set {
        this.Set<bool>(ref this.isNameFocused, value, "IsNameFocused");
      }
    }
    /// <summary>
    /// The order matters: a deleted mirror leaves and returns, a new or importing mirror is added,
    /// and any other mirror is updated in place.
    /// </summary>
    public void Save() {
      if (this.deleted) {
        // A deleted mirror with an empty Guid was never added, so nothing is removed from the
        // manager; it still leaves the master list.
        if (this.mirror.Guid != Guid.Empty) {
          this.context.MirrorManager.Delete(this.mirror);
        }
        this.master.RemoveMirrorViewModel(this);
        return;
      }
      // An empty Guid or the Importing flag sends the mirror to Add as a copy with Importing set
      // to false. The record Add returns replaces the field, so later edits and saves work on that
      // record.
      if (this.mirror.Guid == Guid.Empty || this.mirror.Importing) {
        Vallavan.Workspace.Mirror arg = this.mirror;
        this.mirror = this.context.MirrorManager.Add(new Vallavan.Workspace.Mirror(arg.Guid, false, arg.Name, arg.FinSqlPath, arg.DbServer, arg.DbName, arg.DbUserId, arg.DbPassword, arg.DbTrustServerCertificate, arg.NavServerName, arg.NavServerInstance, arg.NavServerManagementPort, arg.NavAdapter, arg.EncodingName, arg.SynchronizationEnabled, arg.ObjectRanges, arg.VersionExclusions));
        _ = this.MirrorStatusUpdated;
        return;
      }
      // Any other mirror already exists in the manager, so its current record is updated.
      this.context.MirrorManager.Update(this.mirror);
    }
    /// <summary>
    /// The fallbacks run from most to least specific. For example, Name "" with DbServer "srv" and
    /// DbName "" gives "srv.?". Only the exact empty string counts as missing here, so a
    /// whitespace-only name is shown as it is.
    /// </summary>
    public string HeaderLabel { get {
        if (!string.Equals(this.Name, "")) return this.Name;
        if (!string.Equals(this.mirror.DbServer, "") && !string.Equals(this.mirror.DbName, "")) return this.mirror.DbServer + "." + this.mirror.DbName;
        if (!string.Equals(this.mirror.DbServer, "")) return this.mirror.DbServer + ".?";
        if (!string.Equals(this.mirror.DbName, "")) return "?." + this.mirror.DbName;
        return "<New Mirror>";
      } }
    /// <summary>
    /// A fresh command pair is created on every read.
    /// </summary>
    public ICommand CopyGuidCommand { get {
        FSharpFunc<object, bool> canExecute = new CopyGuidCanExecute(this);
        FSharpFunc<object, Unit> execute = new CopyGuidExecute(this);
        return new FuncCommand(canExecute, execute);
      } }
    /// <summary>
    /// Unlike DbServer and DbName, this setter runs even when the value is unchanged. It stores the
    /// path first, then rereads the version from that path. If the read succeeds, the adapter
    /// switches to the version's default, and the service-tier settings are reset when the version
    /// cannot use one. For example, a file of major 8 selects Nav2015Adapter. A path to a missing
    /// file leaves navVersion null and leaves the adapter and server settings as they were.
    /// </summary>
    public string FinSqlPath {
      set {
        MirrorViewModel clo = this;
        MirrorViewModel clo_1 = this;
        Vallavan.Workspace.Mirror arg = this.mirror;
        clo_1.SetMirror(new Vallavan.Workspace.Mirror(arg.Guid, arg.Importing, arg.Name, value, arg.DbServer, arg.DbName, arg.DbUserId, arg.DbPassword, arg.DbTrustServerCertificate, arg.NavServerName, arg.NavServerInstance, arg.NavServerManagementPort, arg.NavAdapter, arg.EncodingName, arg.SynchronizationEnabled, arg.ObjectRanges, arg.VersionExclusions));
        // The force flag is needed because without it a version cached from the previous path
        // would be kept.
        clo.setNavVersion(value, true);
        if (this.navVersion != null) {
          FSharpOption<NavVersion> _arg1 = (FSharpOption<NavVersion>)this.navVersion;
          NavVersion navVersion = _arg1.Value;
          if (navVersion.DefaultNavAdapter != null) {
            FSharpOption<NavAdapterDescriptor> adapter = (FSharpOption<NavAdapterDescriptor>)navVersion.DefaultNavAdapter;
            clo.NavAdapter = adapter.Value;
          }
          if (!navVersion.SupportsServiceTier) clo.ResetNavServer();
        }
        this.OnPropertyChanged("FinSqlPath");
        this.OnPropertyChanged("ServiceTierEnabled");
        this.OnPropertyChanged("SelectServiceTierDialogCommand");
      }
    }
    /// <summary>
    /// Nothing happens when the value is unchanged, so retyping the same server keeps the chosen
    /// service-tier settings and raises no notifications. A real change calls ResetNavServer.
    /// </summary>
    public string DbServer {
      set {
        MirrorViewModel clo = this;
        if (!(this.mirror.DbServer == value)) {
          MirrorViewModel clo_1 = this;
          Vallavan.Workspace.Mirror arg = this.mirror;
          clo_1.SetMirror(new Vallavan.Workspace.Mirror(arg.Guid, arg.Importing, arg.Name, arg.FinSqlPath, value, arg.DbName, arg.DbUserId, arg.DbPassword, arg.DbTrustServerCertificate, arg.NavServerName, arg.NavServerInstance, arg.NavServerManagementPort, arg.NavAdapter, arg.EncodingName, arg.SynchronizationEnabled, arg.ObjectRanges, arg.VersionExclusions));
          clo.ResetNavServer();
          this.OnPropertyChanged("DbServer");
          this.OnPropertyChanged("HeaderLabel");
          this.OnPropertyChanged("SelectServiceTierDialogCommand");
        }
      }
    }
    /// <summary>
    /// Follows the same rule as DbServer: only a changed name replaces the record, resets the
    /// service-tier settings and notifies.
    /// </summary>
    public string DbName {
      set {
        MirrorViewModel clo = this;
        if (!(this.mirror.DbName == value)) {
          MirrorViewModel clo_1 = this;
          Vallavan.Workspace.Mirror arg = this.mirror;
          clo_1.SetMirror(new Vallavan.Workspace.Mirror(arg.Guid, arg.Importing, arg.Name, arg.FinSqlPath, arg.DbServer, value, arg.DbUserId, arg.DbPassword, arg.DbTrustServerCertificate, arg.NavServerName, arg.NavServerInstance, arg.NavServerManagementPort, arg.NavAdapter, arg.EncodingName, arg.SynchronizationEnabled, arg.ObjectRanges, arg.VersionExclusions));
          clo.ResetNavServer();
          this.OnPropertyChanged("DbName");
          this.OnPropertyChanged("HeaderLabel");
          this.OnPropertyChanged("SelectServiceTierDialogCommand");
        }
      }
    }
    /// <summary>
    /// The getter reads the file lazily and without force, so the disk is touched only while no
    /// version is cached. With a non-blank path to a missing file, every read checks File.Exists
    /// again.
    /// </summary>
    public bool ServiceTierEnabled { get {
        if (!string.IsNullOrWhiteSpace(this.mirror.FinSqlPath)) this.setNavVersion(this.mirror.FinSqlPath, false);
        if (this.navVersion == null) return false;
        return this.navVersion.Value.SupportsServiceTier;
      } }
    /// <summary>
    /// The text is parsed into a list of MirrorObjectRange values, and only that list is stored in
    /// the record. No equality check is made, so each assignment replaces the record and notifies.
    /// </summary>
    public string ObjectRanges {
      set {
        ObjectFilter filter = ObjectFilter.Parse(value);
        FSharpList<MirrorObjectRange> ranges = filter.ToMirrorObjectRanges();
        MirrorViewModel clo = this;
        Vallavan.Workspace.Mirror arg = this.mirror;
        clo.SetMirror(new Vallavan.Workspace.Mirror(arg.Guid, arg.Importing, arg.Name, arg.FinSqlPath, arg.DbServer, arg.DbName, arg.DbUserId, arg.DbPassword, arg.DbTrustServerCertificate, arg.NavServerName, arg.NavServerInstance, arg.NavServerManagementPort, arg.NavAdapter, arg.EncodingName, arg.SynchronizationEnabled, ranges, arg.VersionExclusions));
        this.OnPropertyChanged("ObjectRanges");
      }
    }
    /// <summary>
    /// Works the same way as ObjectRanges: the text filter becomes a list of version strings that
    /// replaces the record's exclusions.
    /// </summary>
    public string VersionExclusions {
      set {
        Vallavan.Basis.TextFilterModule.TextFilter filter = Vallavan.Basis.TextFilterModule.TextFilter.Parse(value);
        FSharpList<string> versions = filter.ToVersions();
        MirrorViewModel clo = this;
        Vallavan.Workspace.Mirror arg = this.mirror;
        clo.SetMirror(new Vallavan.Workspace.Mirror(arg.Guid, arg.Importing, arg.Name, arg.FinSqlPath, arg.DbServer, arg.DbName, arg.DbUserId, arg.DbPassword, arg.DbTrustServerCertificate, arg.NavServerName, arg.NavServerInstance, arg.NavServerManagementPort, arg.NavAdapter, arg.EncodingName, arg.SynchronizationEnabled, arg.ObjectRanges, versions));
        this.OnPropertyChanged("VersionExclusions");
      }
    }
    /// <summary>
    /// Builds a new TextBlock and stores it in statusText without raising a notification. A
    /// synchronization in progress is checked first and hides the last stored status. An
    /// uninitialized status gives two lines, Ok gives its timestamp, and Error gives a timestamp
    /// plus three links. When there is no status, the block stays empty.
    /// </summary>
    internal void SetStatusUI() {
      FSharpOption<MirrorStatus> status = this.context.MirrorManager.Status(this.mirror);
      System.Windows.Controls.TextBlock block = new System.Windows.Controls.TextBlock();
      // Local helper for a bold run coloured with the skin brush named by brushKey.
      Run Emphasized(string text, string brushKey) {
        Run run = new Run(text);
        run.Foreground = SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>(brushKey);
        run.FontWeight = System.Windows.FontWeights.Bold;
        return run;
      }
      if (this.context.MirrorSynchronizerStatus.IsSynchronizingMirror(this.mirror)) {
        block.Inlines.Add(Emphasized("Synchronization in progress", "VmLinkForeground"));
      } else if (status != null) {
        MirrorStatus value = status.Value;
        if (value.IsUninitialized) {
          block.Inlines.Add(Emphasized("Not synchronized, yet. Press 'sync now' button,", "VmLinkForeground"));
          block.Inlines.Add(new LineBreak());
          block.Inlines.Add(Emphasized("or wait until next scheduled synchronization", "VmLinkForeground"));
        } else if (value.IsOk) {
          MirrorStatus.Ok ok = (MirrorStatus.Ok)value;
          block.Inlines.Add(Emphasized("Ok", "VmSuccessForeground"));
          block.Inlines.Add(new Run(" — last synchronized " + FormatTimestamp(ok.Item)));
        } else if (value.IsError) {
          MirrorStatus.Error error = (MirrorStatus.Error)value;
          ErrorDescriptor descriptor = error.Item2;
          block.Inlines.Add(Emphasized("Error", "VmErrorForeground"));
          block.Inlines.Add(new Run(" when last synchronized (" + FormatTimestamp(error.Item1) + ")"));
          block.Inlines.Add(new LineBreak());
          string nl = Environment.NewLine;
          // The details text is built once and shared by the view and copy links, so both show the
          // same message, details and stack trace.
          string details = "Message:" + nl + descriptor.Message + nl + nl
                         + "Details:" + nl + descriptor.Details + nl + nl
                         + "Strack trace:" + nl + descriptor.StackTrace;
          AddLink(block, "View details", "Click to see error details", new ShowErrorDetails(this, details));
          block.Inlines.Add(new Run(" | "));
          AddLink(block, "Copy to clipboard", "Copy error details to clipboard", new CopyErrorDetails(details));
          block.Inlines.Add(new Run(" | "));
          AddLink(block, "Troubleshoot", "Browse stati-cal's trouble shooting page", new BrowseTroubleshooting(this));
        }
      }
      this.statusText = block;
    }
    /// <summary>
    /// Ok takes the success brush. Error takes the error brush and also sets the tooltip. No
    /// status, or an uninitialized one, falls to the disabled brush and leaves the tooltip
    /// unchanged.
    /// </summary>
    internal void SetOpenStatusColor() {
      FSharpOption<MirrorStatus> status = this.context.MirrorManager.Status(this.mirror);
      if (status != null && status.Value.IsOk) {
        this.openStatusColor = SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("VmSuccessForeground");
      } else if (status != null && status.Value.IsError) {
        this.openStatusColor = SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("VmErrorForeground");
        this.openStatusTooltip = "Last synchronization failed - see Mirror Manager for details";
      } else {
        this.openStatusColor = SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>("VmDisabledForeground");
      }
    }
    /// <summary>
    /// Covers the four status cases itself, and an empty string means there is no status. Calling
    /// it after SetOpenStatusColor overwrites the error tooltip with the same text.
    /// </summary>
    internal void SetOpenStatusTooltip() {
      FSharpOption<MirrorStatus> status = this.context.MirrorManager.Status(this.mirror);
      if (status != null && status.Value.IsUninitialized) {
        this.openStatusTooltip = "Not synchronized, yet";
      } else if (status != null && status.Value.IsOk) {
        this.openStatusTooltip = "Last synchronization was successful";
      } else if (status != null && status.Value.IsError) {
        this.openStatusTooltip = "Last synchronization failed - see Mirror Manager for details";
      } else {
        this.openStatusTooltip = "";
      }
    }
    /// <summary>
    /// A new command object is built on each read. The DbServer, DbName and FinSqlPath setters
    /// raise a notification for this property name, so bindings fetch a fresh command and its
    /// can-execute check runs again.
    /// </summary>
    public ICommand SelectServiceTierDialogCommand { get {
        return new FuncCommand(new SelectServiceTierDialogCanExecute(this), new SelectServiceTierDialogExecute(this));
      } }
    public ICommand DeleteCommand { get {
        return new FuncCommand(new DeleteCanExecute(this), new DeleteExecute(this));
      } }
    public ICommand ReInitializeCommand { get {
        return new FuncCommand(new ReInitializeCanExecute(this), new ReInitializeExecute(this));
      } }
    public ICommand TestCommand { get {
        return new FuncCommand(new TestCanExecute(this), new TestExecute(this));
      } }
    public ICommand OpenCommand { get {
        return new FuncCommand(new OpenCanExecute(this), new OpenExecute(this));
      } }
    /// <summary>
    /// The can-execute side here, and in LookupFinSqlCommand, is a shared static Instance rather
    /// than one bound to this view model.
    /// </summary>
    public ICommand OpenMirrorCommand { get {
        return new FuncCommand(OpenMirrorCanExecute.Instance, new OpenMirrorExecute(this));
      } }
    public ICommand LookupFinSqlCommand { get {
        return new FuncCommand(LookupFinSqlCanExecute.Instance, new LookupFinSqlExecute(this));
      } }
    /// <summary>
    /// Without force, an already cached version is kept even if the path has since changed. When
    /// the read does run and no file exists at path, the cache is cleared to null.
    /// </summary>
    internal void setNavVersion(string path, bool force) {
      if (force || this.navVersion == null) {
        if (File.Exists(path)) this.navVersion = new FSharpOption<NavVersion>(new NavVersion(path));
        else this.navVersion = null;
      }
    }
  }
}
