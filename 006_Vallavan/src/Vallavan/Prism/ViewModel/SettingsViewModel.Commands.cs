using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;

using System.Windows.Shell;

using System.Reflection;

using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Win32;

using Vallavan.Services;
using Vallavan.Prism;
using Vallavan.Prism.Properties;

namespace Vallavan.Prism.ViewModel
{
  /// <summary>
  /// A view model for Settings.
  /// </summary>
  public partial class SettingsViewModel
  {
    /// <summary>
    /// Save settings if they were modified and refresh dependent properties
    /// </summary>
    public void SaveIfModified (object sender)
    {
#if OTHER_VERSION // the other version: the view model holds no window; the built one runs on the application's dispatcher
      window.Dispatcher.Invoke (() =>
#else
      Application.Current.Dispatcher.Invoke (() =>
#endif
      {
        if (HasUnsavedChanges)
        {
          model.Save ();

          HasUnsavedChanges = false;

          UpdateSettingDependentProperties ();
          UpdateSettingProperties ();

          context.ApplySettings ();
        }
      });
    }

    /// <summary>
    /// Save settings and refresh dependent properties
    /// </summary>
#if OTHER_VERSION // the SaveCommand it generates is another version of SaveCommand in SettingsViewModel.cs, which is built
    [RelayCommand (CanExecute = nameof (CanSave))]
#endif
    public void Save ()
    {
      Keyboard.ClearFocus ();

      model.Save ();

      HasUnsavedChanges = false;

      UpdateSettingDependentProperties ();
      UpdateSettingProperties ();

      context.ApplySettings ();
    }

    private bool CanSave () => hasUnsavedChanges;

    /// <summary>
    /// Revert settings from disk and refresh dependent properties
    /// </summary>
    [RelayCommand (CanExecute = nameof (CanReload))]
    public void Reload ()
    {
      model.Reload ();

      HasUnsavedChanges = false;

      UpdateSettingDependentProperties ();
      UpdateSettingProperties ();
    }

    private bool CanReload () => hasUnsavedChanges;
  }

  public partial class SettingsViewModel
  {
    #region Properties for Settings

#if OTHER_VERSION // the mirror's post-update hook setting stands nowhere (the mirror runs no hook), and nothing binds the command
    [RelayCommand]
    private void BrowseMirrorPostUpdateHook ()
    {
      var dialog = new OpenFileDialog
      {
        Title  = "Select post-update hook script",
        Filter = "Scripts (*.ps1;*.bat;*.cmd;*.sh)|*.ps1;*.bat;*.cmd;*.sh|All files (*.*)|*.*"
      };

      if (dialog.ShowDialog () == true)
        MirrorPostUpdateHookPath = dialog.FileName;
    }
#endif

    [RelayCommand]
    private void CopyMirrorPostUpdateHookSample ()
    {
      const string sample =
@"# mirror-hook.ps1 -- Prism for C/AL post-update hook sample
# Copy this file, set it as the hook path in Settings, and set your
# workspace folder below. Prism runs it after a mirror update writes
# object files, under pwsh (7+) if installed, otherwise powershell.exe
# (5.1), and stops it if it is still running after 30 seconds.

# --- Environment variables set by Prism ---
#   PRISM_MIRROR_DIR           mirror root directory
#   PRISM_MIRROR_OBJECTS_DIR   where the .txt object files live
#   PRISM_MIRROR_NAME          mirror display name
#   PRISM_MIRROR_GUID          mirror GUID (stable unique key)
#   PRISM_MIRROR_DB_SERVER     database server
#   PRISM_MIRROR_DB_NAME       database name
#   PRISM_UPDATE_KIND          Full | Incremental
#   PRISM_ADDED_COUNT          number of object files added (Full: every object)
#   PRISM_CHANGED_COUNT        number of object files changed
#   PRISM_DELETED_COUNT        number of object files deleted

# Uncomment and set your mirror's GUID to filter to one mirror.
# Find the Mirror Id in Prism's Mirror Manager > Identity > Mirror Id:
# if ($env:PRISM_MIRROR_GUID -ne ""00000000-0000-0000-0000-000000000000"") { exit }

# Mirror objects directory (source for robocopy):
$src = $env:PRISM_MIRROR_OBJECTS_DIR

# Your AI / code workspace. Each mirror gets a folder of its own in it:
# robocopy /MIR deletes whatever in its destination is not in the mirror,
# so never point the destination at a folder that holds anything else.
$workspace = ""C:\AI\workspace""
$folder = $env:PRISM_MIRROR_NAME
foreach ($c in [System.IO.Path]::GetInvalidFileNameChars()) { $folder = $folder.Replace([string]$c, '_') }
if (-not $folder.Trim('. ')) { $folder = $env:PRISM_MIRROR_GUID }
$dst = Join-Path $workspace $folder

# Mirror the .txt object files:
robocopy $src $dst *.txt /MIR

# robocopy exits below 8 on success; Prism logs any other exit code as a failure.
if ($LASTEXITCODE -lt 8) { exit 0 }
exit $LASTEXITCODE
";
      XamlHelpers.CopyToClipboard (sample);
    }

    [RelayCommand (CanExecute = nameof (CanUpdateCurrentSite))]
    private void UpdateCurrentSite (object arg)
    {
      var env = arg as SiteEnvironment;

      if (env is not null)
      {
        VallavanSite.SetCurrent (env, context.Logger);
#if OTHER_VERSION // the other version: IPrismService.Toast stands nowhere; the built one raises a notice
        context.Toast ("Site Environment", $"Switched to {env}", MessageBoxImage.Information);
#else
        Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationPublishExtensions.Publish (context.Notifications, "Site Environment", Microsoft.FSharp.Core.FSharpOption<string>.Some ($"Switched to {env}"), null, null, null, null, null);
#endif
      }
    }

    private bool CanUpdateCurrentSite () => context.HasDeveloperFeature;

    #endregion  // Properties for Settings

    #region Utilities

    /// <summary>
    /// Notify all setting dependent properties.
    /// </summary>
    private void UpdateSettingDependentProperties ()
    {
      var cls = this.GetType ();

      foreach (var name in cls.GetProperties ().Where (p => p.GetCustomAttributes (typeof (PrismSettingDependentPropertyAttribute), inherit: true).Any ()).Select (p => p.Name))
      {
        OnPropertyChanged (name);
      }
    }

    /// <summary>
    /// Refresh SettingProperties to reflect current settings.
    /// </summary>
    private void UpdateSettingProperties ()
    {
      var cls = this.GetType ();

      foreach (var name in cls.GetProperties ().Where (p => p.GetCustomAttributes (typeof (PrismSettingAttribute), inherit: true).Any ()).Select (p => p.Name))
      {
        OnPropertyChanged (name);
      }
    }

    #endregion  // Utilities
  }
}
