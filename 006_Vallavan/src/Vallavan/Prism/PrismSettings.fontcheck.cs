namespace Vallavan.Prism
{
  // Whether the icon font check has told the user once that the font is missing.
  public sealed partial class PrismSettings
  {
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool IsSegoeFluentFontCheckPerformed
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["IsSegoeFluentFontCheckPerformed"] = (object)value;
        OnPropertyChanged("IsSegoeFluentFontCheckPerformed");
      }
    }
  }
}
