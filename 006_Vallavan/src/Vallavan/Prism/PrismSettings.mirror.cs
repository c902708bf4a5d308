namespace Vallavan.Prism
{
  // The settings the mirrors' view models and the mirror synchronizer read.
  public sealed partial class PrismSettings
  {
    /// <summary>Whether Escape closes a window (the EscapeToCloseWindow setting), as the windows' view models ask it.</summary>
    public bool EscapeClosesWindow => this.EscapeToCloseWindow;

    /// <summary>How long a NAV adapter waits for a mirror's database to answer when it connects.</summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public int MirrorDbConnectionTimeoutSeconds
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<int>(30, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["MirrorDbConnectionTimeoutSeconds"] = (object)value;
        OnPropertyChanged("MirrorDbConnectionTimeoutSeconds");
      }
    }

    /// <summary>How often the mirror synchronizer brings the mirrors up to date.</summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public int MirrorSyncIntervalMinutes
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<int>(15, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["MirrorSyncIntervalMinutes"] = (object)value;
        OnPropertyChanged("MirrorSyncIntervalMinutes");
      }
    }

    /// <summary>How the mirror synchronizer tells that an object's version list changed (a VersionEquality name).</summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string VersionEquality
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("Exact", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["VersionEquality"] = (object)value;
        OnPropertyChanged("VersionEquality");
      }
    }
  }
}
