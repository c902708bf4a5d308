#pragma warning disable WPF0001
namespace Vallavan.Prism
{
  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class PrismSettings : global::System.Configuration.ApplicationSettingsBase, global::Vallavan.Prism.Mvvm.ViewModels.Windows.ITelemetryConsent, global::Vallavan.Prism.Mvvm.ViewModels.Windows.IEscapeClosesWindow
  {
    /// <summary>
    /// Messenger shared by several setters. After raising PropertyChanged, the setters of
    /// CodeFontString, CodeLineSpacingString, CodeFontSize, DefaultTranslationLanguage,
    /// ShowUsedGlobalVariables and ShowInheritedInterfaceProcedures call Send on it directly. It
    /// must therefore be assigned before any of those setters runs.
    /// </summary>
    internal global::Vallavan.Prism.Mvvm.Messaging.PrismMessenger messenger;
    /// <summary>
    /// Optional mirror that Save tells about each write. A null reference is the FSharpOption None
    /// case, and SetApplicationDataMirror replaces it with Some.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.LocalApplicationDataMirror> applicationDataMirror;
    
    /// <summary>
    /// Fixed value rather than a stored setting. It carries no scope attribute, so
    /// ApplicationSettingsBase neither loads nor saves it, and it cannot be changed at run time.
    /// </summary>
    public static string DefaultLineNumberColor
    {
      get
      {
        return "#C0C0C0";
      }
    }

    /// <summary>
    /// Static map from a setting's property name to its ReportedSettingAttribute. ChangedSettings
    /// hands it to ChangedReportedSetting, which reports only names found in this map that carry a
    /// Default.
    /// </summary>
    internal static global::Microsoft.FSharp.Collections.FSharpMap<string,Vallavan.Prism.ReportedSettingAttribute> reported;
    
    internal global::System.Collections.Concurrent.ConcurrentDictionary<string,object> defaults;

    /// <summary>
    /// The shared instance that Instance returns once the initialization counter allows it.
    /// </summary>
    internal static global::Vallavan.Prism.PrismSettings settings;

    /// <summary>
    /// Progress counter checked with Volatile.Read, so a reader on another thread sees the latest
    /// written value. Instance requires at least 7 and ChangedSettings at least 3; below those
    /// thresholds FailStaticInit throws instead of handing out state that may not be set yet.
    /// </summary>
    internal static int initializationCounter;

    public static Vallavan.Prism.PrismSettings Instance
    {
      get
      {
        // Reading Instance while the counter is still below 7 throws through FailStaticInit, so
        // the field is returned only after initialization has progressed far enough.
        if (global::System.Threading.Volatile.Read(ref initializationCounter) < 7)
        {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }
        return settings;
      }
    }

    /// <summary>
    /// Wraps the name in PropertyChangedEventArgs and passes it, with this as the sender, to the
    /// base OnPropertyChanged, which raises PropertyChanged. Thanks to CallerMemberName, a call
    /// with no argument uses the calling member's name.
    /// </summary>
    internal void OnPropertyChanged([global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      OnPropertyChanged(@this, new global::System.ComponentModel.PropertyChangedEventArgs(memberName));
    }

    /// <summary>
    /// Returns the caller's member name. When a getter calls Name(), the result is that property's
    /// name, for example "CodeFontSize", and this is the key GetOrDefault reads. Renaming a
    /// property therefore also renames its stored key, and the literal used by its setter must be
    /// changed to match.
    /// </summary>
    internal string Name([global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
    {
      return memberName;
    }

    /// <summary>
    /// Reads the raw stored object for the calling member's name through the SettingsBase indexer.
    /// It applies no conversion and no fallback.
    /// </summary>
    internal object Get([global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
    {
      return (object)((global::System.Configuration.SettingsBase)this)[memberName];
    }

    /// <summary>
    /// Persisting in three ordered steps: stamp the time, save through the base class, then tell
    /// the mirror. DismissHint and SaveConsentChoice call Save through a SettingsBase reference,
    /// which still dispatches to this override, so they stamp and notify too.
    /// </summary>
    public override void Save()
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      // The stamp is set before base.Save so that it is written out in the same save as the other
      // values. Setting it afterwards would leave it unsaved until the next Save.
      @this.LastUpdated = global::System.DateTime.Now;
      base.Save();
      // The mirror runs only after base.Save has returned, and only when one has been set. A null
      // option is None, and the notification is skipped.
      global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.LocalApplicationDataMirror> tmp = applicationDataMirror;
      if (tmp != (object)null)
        {
          global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.LocalApplicationDataMirror> mirror = tmp;
          mirror.Value.HandleConfigUpdated();
        }
    }

    /// <summary>
    /// Decides whether a value still counts as its default. It returns true for a null value, for a
    /// value that Equals the default, or when the default is non-null and the runtime types differ.
    /// Example: value 3 (int) with default 5 (int) are not equal and share a type, so the result is
    /// false. Value 5u with default 5 (int) are not equal across boxed types, but the types differ,
    /// so the result is true.
    /// </summary>
    public static bool ReadsAsDefault(object value, object defaultValue)
    {
      if (value == null || object.Equals(value, defaultValue))
        {
          return true;
        }
      else
        {
          // A null default paired with a non-null value ends in false, so such a value counts as
          // changed.
          if (defaultValue != null)
            {
              global::System.Type vt = value.GetType();
              global::System.Type dt = defaultValue.GetType();
              // Compares the two Type objects. A value of a different runtime type from its
              // default is treated as default, so only a differing value of the same type is seen
              // as changed.
              return !global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::System.Type>(vt, dt);
            }
          else
            {
              return false;
            }
        }
    }

    /// <summary>
    /// Builds the list of changed reported settings as (name, text) pairs. It hands
    /// ChangedReportedSetting, wrapping the static reported map, to ChangedSettingsWhere, so only
    /// names in that map with a Default and a non-default value are kept.
    /// </summary>
    public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,string>> ChangedSettings()
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      // The static map is read only after the counter reaches 3, so the predicate never receives a
      // map before initialization has set it.
      if (global::System.Threading.Volatile.Read(ref initializationCounter) < 3)
        {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }
      global::Microsoft.FSharp.Collections.FSharpMap<string,Vallavan.Prism.ReportedSettingAttribute> reported = PrismSettings.reported;
      return @this.ChangedSettingsWhere(new Filters.Predicates.ChangedReportedSetting(reported));
    }

    /// <summary>
    /// Lists settings without the reported-only restriction: first each public declared instance
    /// getter is run once, then AnySetting is handed to ChangedSettingsWhere.
    /// </summary>
    public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,string>> NonDefaultSettings()
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      // DeclaredOnly limits the scan to properties declared on PrismSettings, leaving out those
      // inherited from ApplicationSettingsBase. Public together with Instance leaves out statics
      // and internal members.
      global::System.Reflection.PropertyInfo[] properties = typeof(global::Vallavan.Prism.PrismSettings)
      .GetProperties((global::System.Reflection.BindingFlags.Instance | (global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public)));
      for (int i = 0; i < properties.Length; ++i)
      {
        global::System.Reflection.PropertyInfo property = properties[i];
        // Write-only properties fail CanRead, and indexed properties are skipped because GetValue
        // with no index arguments would throw for them.
        if (property.CanRead && property.GetIndexParameters().Length == 0)
          {
            // The read value is discarded. An exception from any single getter is swallowed, so
            // the loop still reaches the remaining properties and the method still returns a list.
            try
            {
            object value = property.GetValue((object)this);
            }
            catch (global::System.Exception)
            {
            }
          }
      }
      // AnySetting returns true for every pair, so every pair that ChangedSettingsWhere offers is
      // kept.
      return @this.ChangedSettingsWhere(Filters.Predicates.AnySetting.Instance);
    }

    /// <summary>
    /// Replaces any mirror set earlier, so Save notifies only the one given last.
    /// </summary>
    public void SetApplicationDataMirror(global::Vallavan.Prism.LocalApplicationDataMirror mirror)
    {
      applicationDataMirror = global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.LocalApplicationDataMirror>.Some(mirror);
    }

    /// <summary>
    /// Typical stored setting. The getter asks GetOrDefault for the value under this property's
    /// name with "" as the fallback. The setter writes under the literal name and raises
    /// PropertyChanged. The literal has to stay equal to the property name, or reads and writes
    /// would use different keys.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string CodeCmdPath
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["CodeCmdPath"] = (object)value;
        OnPropertyChanged("CodeCmdPath");
      }
    }

    /// <summary>
    /// Integer setting with 0 as the fallback. The setter stores any int as given, with no range
    /// check.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public int McpServerPort
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<int>(0, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["McpServerPort"] = (object)value;
        OnPropertyChanged("McpServerPort");
      }
    }

    /// <summary>
    /// Text setting with "" as the fallback. Its setter notifies only its own name.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string McpConfigClient
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["McpConfigClient"] = (object)value;
        OnPropertyChanged("McpConfigClient");
      }
    }

    /// <summary>
    /// Text setting with "" as the fallback. Any string is stored as given.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string McpConfigTransport
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["McpConfigTransport"] = (object)value;
        OnPropertyChanged("McpConfigTransport");
      }
    }

    /// <summary>
    /// Maps the four exact case names to depth cases using ordinal, case-sensitive comparison. Any
    /// other input, such as "transitive" in lower case or a null, yields ValueNone, and callers
    /// then fall back to their default. This is the inverse of serializePackageResolutionDepth for
    /// those four names.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.PackageResolutionDepth> tryParsePackageResolutionDepth(string str)
    {
      if (string.Equals(str, "Workspace"))
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.PackageResolutionDepth>.NewValueSome(global::Vallavan.Workspace.PackageResolutionDepth.Workspace);
        }
      else if (string.Equals(str, "WorkspaceToPackage"))
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.PackageResolutionDepth>.NewValueSome(global::Vallavan.Workspace.PackageResolutionDepth.WorkspaceToPackage);
        }
      else if (string.Equals(str, "WorkspaceToPackageAndPropagated"))
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.PackageResolutionDepth>.NewValueSome(global::Vallavan.Workspace.PackageResolutionDepth.WorkspaceToPackageAndPropagated);
        }
      else if (string.Equals(str, "Transitive"))
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.PackageResolutionDepth>.NewValueSome(global::Vallavan.Workspace.PackageResolutionDepth.Transitive);
        }
      else
        {
          return global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.PackageResolutionDepth>.ValueNone;
        }
    }

    /// <summary>
    /// Converts a depth to its stored name by switching on its Tag. Tags 1, 2 and 3 give the three
    /// names below, and every other tag, including 0, gives "Workspace". Round trip:
    /// WorkspaceToPackage becomes "WorkspaceToPackage", which tryParsePackageResolutionDepth maps
    /// back to the same case.
    /// </summary>
    internal string serializePackageResolutionDepth(global::Vallavan.Workspace.PackageResolutionDepth x)
    {
      switch (x.Tag)
      {
        case 1:
            return "WorkspaceToPackage";
        case 2:
            return "WorkspaceToPackageAndPropagated";
        case 3:
            return "Transitive";
        default:
            return "Workspace";
      }
    }

    /// <summary>
    /// Stored text form of the depth, marked as reported. The fallback is the serialized name of
    /// WorkspaceToPackageAndPropagated, the same case the typed property falls back to, so both
    /// views agree when nothing is stored.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public string PackageResolutionDepthString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        string depth = @this.serializePackageResolutionDepth(global::Vallavan.Workspace.PackageResolutionDepth.WorkspaceToPackageAndPropagated);
        return @this.GetOrDefault<string>(depth, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["PackageResolutionDepthString"] = (object)value;
        @this.OnPropertyChanged("PackageResolutionDepthString");
        // PackageResolutionDepth has no storage of its own and is computed from this string, so
        // its change is announced here as well.
        OnPropertyChanged("PackageResolutionDepth");
      }
    }

    /// <summary>
    /// Typed view over PackageResolutionDepthString. The getter parses the string each time it is
    /// read. The setter serializes the value and assigns it through the string setter, so both
    /// change notifications fire.
    /// </summary>
    public global::Vallavan.Workspace.PackageResolutionDepth PackageResolutionDepth
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Workspace.PackageResolutionDepth def = global::Vallavan.Workspace.PackageResolutionDepth.WorkspaceToPackageAndPropagated;
        global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.PackageResolutionDepth> depth = @this.tryParsePackageResolutionDepth(@this.PackageResolutionDepthString);
        // Tag 1 is the ValueSome case and returns the parsed depth. ValueNone, for example a
        // stored "transitive" in lower case, yields WorkspaceToPackageAndPropagated.
        switch (depth.Tag)
        {
          
          case 1:
              {
                global::Vallavan.Workspace.PackageResolutionDepth depth2 = depth.Item;
                return depth2;
              }
            
          default:
              {
                return def;
              }
        }
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        @this.PackageResolutionDepthString = @this.serializePackageResolutionDepth(value);
      }
    }

    /// <summary>
    /// Reported flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool SearchPackageCache
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["SearchPackageCache"] = (object)value;
        OnPropertyChanged("SearchPackageCache");
      }
    }

    /// <summary>
    /// Text setting whose fallback is the workspace package's default cache directory, the same
    /// value that DefaultPackageCachePath exposes.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string PackageCachePath
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>(global::Vallavan.Workspace.PackageConstants.DefaultPackageCacheDirectory, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["PackageCachePath"] = (object)value;
        OnPropertyChanged("PackageCachePath");
      }
    }

    /// <summary>
    /// Fixed value, not stored: the default cache directory, exposed so that callers can compare it
    /// with or restore PackageCachePath.
    /// </summary>
    public string DefaultPackageCachePath
    {
      get
      {
        return global::Vallavan.Workspace.PackageConstants.DefaultPackageCacheDirectory;
      }
    }

    /// <summary>
    /// Fixed span of 8 seconds. It is not a stored setting.
    /// </summary>
    public global::System.TimeSpan PackageCacheInitializationSlowTimeSpan
    {
      get
      {
        return global::System.TimeSpan.FromSeconds(8d);
      }
    }

    /// <summary>
    /// Fixed span of 4 seconds. It is not a stored setting.
    /// </summary>
    public global::System.TimeSpan PackageCacheSlowInitializationMinPerceptionTime
    {
      get
      {
        return global::System.TimeSpan.FromSeconds(4d);
      }
    }

    /// <summary>
    /// Compares with InvariantCultureIgnoreCase, so a stored path that differs from the default
    /// only in letter case counts as the default.
    /// </summary>
    public bool HasDefaultPackageCachePath
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return global::Vallavan.Workspace.PackageConstants.DefaultPackageCacheDirectory.Equals(@this.PackageCachePath, global::System.StringComparison.InvariantCultureIgnoreCase);
      }
    }

    /// <summary>
    /// Stored text form of the open-workspace action, with "" as the fallback. The setter also
    /// announces OpenWorkspaceAction, which is derived from this string.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string OpenWorkspaceActionString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["OpenWorkspaceActionString"] = (object)value;
        @this.OnPropertyChanged("OpenWorkspaceActionString");
        OnPropertyChanged("OpenWorkspaceAction");
      }
    }

    /// <summary>
    /// Typed view over OpenWorkspaceActionString. The getter returns the parsed case when
    /// WorkspaceOpenAction.TryParse gives ValueSome (Tag 1), and NavigateToLastLocation otherwise.
    /// </summary>
    public global::Vallavan.Prism.WorkspaceOpenAction OpenWorkspaceAction
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.WorkspaceOpenAction def = global::Vallavan.Prism.WorkspaceOpenAction.NavigateToLastLocation;
        global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.WorkspaceOpenAction> action = global::Vallavan.Prism.WorkspaceOpenAction.TryParse(@this.OpenWorkspaceActionString);
        switch (action.Tag)
        {
          
          case 1:
              {
                global::Vallavan.Prism.WorkspaceOpenAction action2 = action.Item;
                return action2;
              }
            
          default:
              {
                return def;
              }
        }
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // A value with Tag 1 is stored as "NavigateToLastLocation", and a value with any other tag
        // as "ShowSolutionView". The assignment goes through the string setter, so both
        // notifications are raised.
        @this.OpenWorkspaceActionString = value.Tag == 1 ? "NavigateToLastLocation" : "ShowSolutionView";
      }
    }

    /// <summary>
    /// Flag with true as the fallback. Its setter notifies only its own name.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool OpenWorkspaceWindowMaximized
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["OpenWorkspaceWindowMaximized"] = (object)value;
        OnPropertyChanged("OpenWorkspaceWindowMaximized");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool UseCompactMainMenu
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["UseCompactMainMenu"] = (object)value;
        OnPropertyChanged("UseCompactMainMenu");
      }
    }

    /// <summary>
    /// Stored text form of the code font, with "" as the fallback. The setter raises
    /// PropertyChanged for this name and for CodeFont before sending CodeFontSettingChangedMessage,
    /// so bindings see the new value before message recipients react.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string CodeFontString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["CodeFontString"] = (object)value;
        @this.OnPropertyChanged("CodeFontString");
        @this.OnPropertyChanged("CodeFont");
        @this.messenger.Send<global::Vallavan.Prism.Mvvm.Messaging.Messages.CodeFontSettingChangedMessage>(new global::Vallavan.Prism.Mvvm.Messaging.Messages.CodeFontSettingChangedMessage());
      }
    }

    /// <summary>
    /// Typed view over CodeFontString. When EmbeddedCodeFont.TryParse gives ValueNone, the result
    /// is JetBrainsMono.
    /// </summary>
    public global::Vallavan.Prism.EmbeddedCodeFont CodeFont
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.EmbeddedCodeFont def = global::Vallavan.Prism.EmbeddedCodeFont.JetBrainsMono;
        global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.EmbeddedCodeFont> font = global::Vallavan.Prism.EmbeddedCodeFont.TryParse(@this.CodeFontString);
        switch (font.Tag)
        {
          
          case 1:
              {
                global::Vallavan.Prism.EmbeddedCodeFont font2 = font.Item;
                return font2;
              }
            
          default:
              {
                return def;
              }
        }
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // Tag 1 is stored as "JetBrainsMono" and any other tag as "CascadiaCode". Assigning
        // through CodeFontString also sends the font-change message.
        @this.CodeFontString = value.Tag == 1 ? "JetBrainsMono" : "CascadiaCode";
      }
    }

    /// <summary>
    /// Stored text form of the line spacing, with "" as the fallback. It sends the same
    /// CodeFontSettingChangedMessage as the font and size setters, so one recipient covers all
    /// three changes.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string CodeLineSpacingString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["CodeLineSpacingString"] = (object)value;
        @this.OnPropertyChanged("CodeLineSpacingString");
        @this.OnPropertyChanged("CodeLineSpacing");
        @this.messenger.Send<global::Vallavan.Prism.Mvvm.Messaging.Messages.CodeFontSettingChangedMessage>(new global::Vallavan.Prism.Mvvm.Messaging.Messages.CodeFontSettingChangedMessage());
      }
    }

    /// <summary>
    /// Typed view over CodeLineSpacingString. When parsing gives ValueNone, the result is Compact.
    /// </summary>
    public global::Vallavan.Prism.CodeLineSpacing CodeLineSpacing
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.CodeLineSpacing def = global::Vallavan.Prism.CodeLineSpacing.Compact;
        global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.CodeLineSpacing> spacing = global::Vallavan.Prism.CodeLineSpacing.TryParse(@this.CodeLineSpacingString);
        switch (spacing.Tag)
        {
          
          case 1:
              {
                global::Vallavan.Prism.CodeLineSpacing spacing2 = spacing.Item;
                return spacing2;
              }
            
          default:
              {
                return def;
              }
        }
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // Tag 1 is stored as "Standard" and any other tag as "Compact".
        @this.CodeLineSpacingString = value.Tag == 1 ? "Standard" : "Compact";
      }
    }

    /// <summary>
    /// Size as a double with 13 as the fallback. The setter stores any value with no range check,
    /// raises its own notification, then sends the font-change message.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double CodeFontSize
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(13d, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["CodeFontSize"] = (object)value;
        @this.OnPropertyChanged("CodeFontSize");
        @this.messenger.Send<global::Vallavan.Prism.Mvvm.Messaging.Messages.CodeFontSettingChangedMessage>(new global::Vallavan.Prism.Mvvm.Messaging.Messages.CodeFontSettingChangedMessage());
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool RememberCodeLineSelections
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["RememberCodeLineSelections"] = (object)value;
        OnPropertyChanged("RememberCodeLineSelections");
      }
    }

    /// <summary>
    /// Flag with true as the fallback. Its setter notifies only its own name.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowCodeLineNumbers
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowCodeLineNumbers"] = (object)value;
        OnPropertyChanged("ShowCodeLineNumbers");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowScrollBarMarks
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowScrollBarMarks"] = (object)value;
        OnPropertyChanged("ShowScrollBarMarks");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool DrawObjectAsSurface
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DrawObjectAsSurface"] = (object)value;
        OnPropertyChanged("DrawObjectAsSurface");
      }
    }

    /// <summary>
    /// Size with 0 as the fallback. Like the next two palette sizes, its setter stores the value
    /// without raising PropertyChanged, so bound views are not told about the change.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double SearchPaletteWidth
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(0d, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["SearchPaletteWidth"] = (object)value;
      }
    }

    /// <summary>
    /// Height with 0 as the fallback. Its setter raises no notification.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double SearchPaletteListHeight
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(0d, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["SearchPaletteListHeight"] = (object)value;
      }
    }

    /// <summary>
    /// Width with 0 as the fallback. Its setter raises no notification.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double SearchPalettePreviewWidth
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(0d, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["SearchPalettePreviewWidth"] = (object)value;
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowObjectNumbers
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowObjectNumbers"] = (object)value;
        OnPropertyChanged("ShowObjectNumbers");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool GraphAnimations
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["GraphAnimations"] = (object)value;
        OnPropertyChanged("GraphAnimations");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowCompilationUnitInToolTips
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowCompilationUnitInToolTips"] = (object)value;
        OnPropertyChanged("ShowCompilationUnitInToolTips");
      }
    }

    /// <summary>
    /// Text setting with "" as the fallback. The setter records telemetry, stores the value, raises
    /// PropertyChanged, then sends DefaultTranslationLanguageChangedMessage.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string DefaultTranslationLanguage
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // The telemetry event fires before the value is stored and on every assignment, even one
        // that repeats the current value. It carries the value wrapped in LanguageSelection, and
        // passes no workspace id and no count.
        global::Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(global::Vallavan.Services.FeatureTelemetry.TelemetryEventKind.TranslationDefaultLanguageSelected, (global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.WorkspaceId>)null, (global::Microsoft.FSharp.Core.FSharpOption<int>)null, global::Microsoft.FSharp.Core.FSharpOption<object>.Some((object)new global::LanguageSelection<string>(value)));
        ((global::System.Configuration.SettingsBase)this)["DefaultTranslationLanguage"] = (object)value;
        @this.OnPropertyChanged("DefaultTranslationLanguage");
        @this.messenger.Send<global::Vallavan.Prism.Mvvm.Messaging.Messages.DefaultTranslationLanguageChangedMessage>(new global::Vallavan.Prism.Mvvm.Messaging.Messages.DefaultTranslationLanguageChangedMessage());
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool UseCodeMemCache
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["UseCodeMemCache"] = (object)value;
        OnPropertyChanged("UseCodeMemCache");
      }
    }

    /// <summary>
    /// Reported flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool UseSoftwareRendering
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["UseSoftwareRendering"] = (object)value;
        OnPropertyChanged("UseSoftwareRendering");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowOperationsProgressBar
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowOperationsProgressBar"] = (object)value;
        OnPropertyChanged("ShowOperationsProgressBar");
      }
    }

    /// <summary>
    /// Fixed flag combination of ModuleMetadata and SyntaxTree. It is not a stored setting, so
    /// users cannot change it.
    /// </summary>
    public global::Vallavan.Workspace.ModuleFormats AcceptedDirectoryWorkspaceModuleFormats
    {
      get
      {
        return (global::Vallavan.Workspace.ModuleFormats.ModuleMetadata | global::Vallavan.Workspace.ModuleFormats.SyntaxTree);
      }
    }

    /// <summary>
    /// Flag with true as the fallback. The other outline flags below fall back to false.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowOutlineNodeKinds
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowOutlineNodeKinds"] = (object)value;
        OnPropertyChanged("ShowOutlineNodeKinds");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowOutlineNodeTypes
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowOutlineNodeTypes"] = (object)value;
        OnPropertyChanged("ShowOutlineNodeTypes");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowOutlineNodePropertyValues
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowOutlineNodePropertyValues"] = (object)value;
        OnPropertyChanged("ShowOutlineNodePropertyValues");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowOutlineNodeIndices
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowOutlineNodeIndices"] = (object)value;
        OnPropertyChanged("ShowOutlineNodeIndices");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowOutlineGroups
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowOutlineGroups"] = (object)value;
        OnPropertyChanged("ShowOutlineGroups");
      }
    }

    /// <summary>
    /// Text setting with "" as the fallback. Whatever text the caller supplies is stored as given.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string OutlineFilters
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["OutlineFilters"] = (object)value;
        OnPropertyChanged("OutlineFilters");
      }
    }

    /// <summary>
    /// Reported flag with false as the fallback. The setter raises PropertyChanged and then sends
    /// ShowUsedGlobalVariablesChangedMessage through the messenger.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool ShowUsedGlobalVariables
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["ShowUsedGlobalVariables"] = (object)value;
        @this.OnPropertyChanged("ShowUsedGlobalVariables");
        @this.messenger.Send<global::Vallavan.Prism.Mvvm.Messaging.Messages.ShowUsedGlobalVariablesChangedMessage>(new global::Vallavan.Prism.Mvvm.Messaging.Messages.ShowUsedGlobalVariablesChangedMessage());
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback. It raises its notification, then sends
    /// ShowInheritedInterfaceProceduresChangedMessage.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool ShowInheritedInterfaceProcedures
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["ShowInheritedInterfaceProcedures"] = (object)value;
        @this.OnPropertyChanged("ShowInheritedInterfaceProcedures");
        @this.messenger.Send<global::Vallavan.Prism.Mvvm.Messaging.Messages.ShowInheritedInterfaceProceduresChangedMessage>(new global::Vallavan.Prism.Mvvm.Messaging.Messages.ShowInheritedInterfaceProceduresChangedMessage());
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool UseRecentTilesView
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["UseRecentTilesView"] = (object)value;
        OnPropertyChanged("UseRecentTilesView");
      }
    }

    /// <summary>
    /// Stored text form of the insight button style. The fallback is
    /// ImmediateInsightButtonStyleSetting.toString applied to the Name style. The setter also
    /// announces ShowImmediateInsightIcon and ShowImmediateInsightName, which are derived from this
    /// string.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string ImmediateInsightButtonStyleString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle def = global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Name;
        string value = Vallavan.Prism.ViewModel.ImmediateInsightButtonStyleSetting.toString(def);
        return @this.GetOrDefault<string>(value, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["ImmediateInsightButtonStyleString"] = (object)value;
        @this.OnPropertyChanged("ImmediateInsightButtonStyleString");
        @this.OnPropertyChanged("ShowImmediateInsightIcon");
        OnPropertyChanged("ShowImmediateInsightName");
      }
    }

    /// <summary>
    /// Typed view, read through parseOrDefault and written through toString into the string setter,
    /// so the string setter's notifications fire.
    /// </summary>
    public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle ImmediateInsightButtonStyle
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return Vallavan.Prism.ViewModel.ImmediateInsightButtonStyleSetting.parseOrDefault(@this.ImmediateInsightButtonStyleString);
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        @this.ImmediateInsightButtonStyleString = Vallavan.Prism.ViewModel.ImmediateInsightButtonStyleSetting.toString(value);
      }
    }

    /// <summary>
    /// Parses the stored string on every read and asks contains whether the Icon style is part of
    /// it.
    /// </summary>
    public bool ShowImmediateInsightIcon
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle current = Vallavan.Prism.ViewModel.ImmediateInsightButtonStyleSetting.parseOrDefault(@this.ImmediateInsightButtonStyleString);
        global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle style = global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Icon;
        return Vallavan.Prism.ViewModel.ImmediateInsightButtonStyleSetting.contains(current, style);
      }
    }

    /// <summary>
    /// Same as ShowImmediateInsightIcon, but tests for the Name style.
    /// </summary>
    public bool ShowImmediateInsightName
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle current = Vallavan.Prism.ViewModel.ImmediateInsightButtonStyleSetting.parseOrDefault(@this.ImmediateInsightButtonStyleString);
        global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle style = global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Name;
        return Vallavan.Prism.ViewModel.ImmediateInsightButtonStyleSetting.contains(current, style);
      }
    }

    /// <summary>
    /// Reported text form of the object index search kind. The fallback is the text for
    /// SubstringWithWildcards, and the setter also announces the typed view.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public string ObjectIndexTextSearchKindString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Basis.TextSearchKind def = global::Vallavan.Basis.TextSearchKind.SubstringWithWildcards;
        string value = Vallavan.Prism.ViewModel.TextSearchKindSetting.toString(def);
        return @this.GetOrDefault<string>(value, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["ObjectIndexTextSearchKindString"] = (object)value;
        @this.OnPropertyChanged("ObjectIndexTextSearchKindString");
        OnPropertyChanged("ObjectIndexTextSearchKind");
      }
    }

    /// <summary>
    /// Typed view converted through TextSearchKindSetting in both directions. Writes go through the
    /// string setter.
    /// </summary>
    public global::Vallavan.Basis.TextSearchKind ObjectIndexTextSearchKind
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return Vallavan.Prism.ViewModel.TextSearchKindSetting.parseOrDefault(@this.ObjectIndexTextSearchKindString);
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        @this.ObjectIndexTextSearchKindString = Vallavan.Prism.ViewModel.TextSearchKindSetting.toString(value);
      }
    }

    /// <summary>
    /// Reported text form of the outline search kind, with the same fallback and notification
    /// pattern as the object index one.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public string OutlineTextSearchKindString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Basis.TextSearchKind def = global::Vallavan.Basis.TextSearchKind.SubstringWithWildcards;
        string value = Vallavan.Prism.ViewModel.TextSearchKindSetting.toString(def);
        return @this.GetOrDefault<string>(value, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["OutlineTextSearchKindString"] = (object)value;
        @this.OnPropertyChanged("OutlineTextSearchKindString");
        OnPropertyChanged("OutlineTextSearchKind");
      }
    }

    /// <summary>
    /// Typed view over OutlineTextSearchKindString, converted through TextSearchKindSetting.
    /// </summary>
    public global::Vallavan.Basis.TextSearchKind OutlineTextSearchKind
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return Vallavan.Prism.ViewModel.TextSearchKindSetting.parseOrDefault(@this.OutlineTextSearchKindString);
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        @this.OutlineTextSearchKindString = Vallavan.Prism.ViewModel.TextSearchKindSetting.toString(value);
      }
    }

    /// <summary>
    /// Flag with true as the fallback. It does not take part in WorkspaceWindowShowsAllPanels.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowWorkspaceWindowToolBar
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowWorkspaceWindowToolBar"] = (object)value;
        OnPropertyChanged("ShowWorkspaceWindowToolBar");
      }
    }

    /// <summary>
    /// Flag with true as the fallback. Its setter also announces WorkspaceWindowShowsAllPanels,
    /// which depends on it.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowWorkspaceWindowObjects
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["ShowWorkspaceWindowObjects"] = (object)value;
        @this.OnPropertyChanged("ShowWorkspaceWindowObjects");
        OnPropertyChanged("WorkspaceWindowShowsAllPanels");
      }
    }

    /// <summary>
    /// Flag with true as the fallback. Its setter also announces WorkspaceWindowShowsAllPanels.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowWorkspaceWindowOutline
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["ShowWorkspaceWindowOutline"] = (object)value;
        @this.OnPropertyChanged("ShowWorkspaceWindowOutline");
        OnPropertyChanged("WorkspaceWindowShowsAllPanels");
      }
    }

    /// <summary>
    /// Flag with true as the fallback. Its setter also announces WorkspaceWindowShowsAllPanels.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowWorkspaceWindowStatusBar
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["ShowWorkspaceWindowStatusBar"] = (object)value;
        @this.OnPropertyChanged("ShowWorkspaceWindowStatusBar");
        OnPropertyChanged("WorkspaceWindowShowsAllPanels");
      }
    }

    /// <summary>
    /// True only when the objects, outline and status bar flags are all true. For example, true,
    /// true, false gives false. Each of those three setters raises this name, so bindings update
    /// without this property being stored.
    /// </summary>
    public bool WorkspaceWindowShowsAllPanels
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return (@this.ShowWorkspaceWindowObjects && @this.ShowWorkspaceWindowOutline) ? @this.ShowWorkspaceWindowStatusBar : false;
      }
    }

    /// <summary>
    /// Text setting with "" as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string DefaultDownloadPath
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultDownloadPath"] = (object)value;
        OnPropertyChanged("DefaultDownloadPath");
      }
    }

    /// <summary>
    /// Text setting with "" as the fallback. Its setter notifies only its own name.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string LastDownloadPath
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["LastDownloadPath"] = (object)value;
        OnPropertyChanged("LastDownloadPath");
      }
    }

    /// <summary>
    /// Stored text form of the reopen action, with "" as the fallback. Its setter announces only
    /// its own name.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string ReOpenServiceWorkspaceActionString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ReOpenServiceWorkspaceActionString"] = (object)value;
        OnPropertyChanged("ReOpenServiceWorkspaceActionString");
      }
    }

    /// <summary>
    /// Typed view over ReOpenServiceWorkspaceActionString. When
    /// ReOpenServiceWorkspaceAction.TryParse gives ValueNone, the result is Ask.
    /// </summary>
    public global::Vallavan.Prism.ReOpenServiceWorkspaceAction ReOpenServiceWorkspaceAction
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.ReOpenServiceWorkspaceAction def = global::Vallavan.Prism.ReOpenServiceWorkspaceAction.Ask;
        global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.ReOpenServiceWorkspaceAction> action = global::Vallavan.Prism.ReOpenServiceWorkspaceAction.TryParse(@this.ReOpenServiceWorkspaceActionString);
        switch (action.Tag)
        {
          
          case 1:
              {
                var action2 = action.Item;
                return action2;
              }
            
          default:
              {
                return def;
              }
        }
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // Stores the value's SerializedName, the text form that TryParse reads back.
        @this.ReOpenServiceWorkspaceActionString = value.SerializedName;
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool FindUsagesResultGroupsExpanded
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FindUsagesResultGroupsExpanded"] = (object)value;
        OnPropertyChanged("FindUsagesResultGroupsExpanded");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool FindUsagesFilterPanelExpanded
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FindUsagesFilterPanelExpanded"] = (object)value;
        OnPropertyChanged("FindUsagesFilterPanelExpanded");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool FindUsagesShowFilterButtonEffect
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FindUsagesShowFilterButtonEffect"] = (object)value;
        OnPropertyChanged("FindUsagesShowFilterButtonEffect");
      }
    }

    /// <summary>
    /// Width with 700 as the fallback. The setter stores any double without a range check.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double FindUsagesWindowWidth
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(700d, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FindUsagesWindowWidth"] = (object)value;
        OnPropertyChanged("FindUsagesWindowWidth");
      }
    }

    /// <summary>
    /// Height with 700 as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double FindUsagesWindowHeight
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(700d, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FindUsagesWindowHeight"] = (object)value;
        OnPropertyChanged("FindUsagesWindowHeight");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool FindUsagesShowFilterRatioBar
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FindUsagesShowFilterRatioBar"] = (object)value;
        OnPropertyChanged("FindUsagesShowFilterRatioBar");
      }
    }

    /// <summary>
    /// The group of reported flags below shares true as the fallback. Each setter stores the flag
    /// and raises only its own name.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool DefaultAssignAndReadTransferFields
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultAssignAndReadTransferFields"] = (object)value;
        OnPropertyChanged("DefaultAssignAndReadTransferFields");
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool DefaultAssignAndReadClearRecord
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultAssignAndReadClearRecord"] = (object)value;
        OnPropertyChanged("DefaultAssignAndReadClearRecord");
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool DefaultAssignAndReadKeyDefinitions
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultAssignAndReadKeyDefinitions"] = (object)value;
        OnPropertyChanged("DefaultAssignAndReadKeyDefinitions");
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool DefaultAssignAndReadProperties
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultAssignAndReadProperties"] = (object)value;
        OnPropertyChanged("DefaultAssignAndReadProperties");
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool DefaultAssignAndReadMessageParameters
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultAssignAndReadMessageParameters"] = (object)value;
        OnPropertyChanged("DefaultAssignAndReadMessageParameters");
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool DefaultAssignOnlyClearRecord
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultAssignOnlyClearRecord"] = (object)value;
        OnPropertyChanged("DefaultAssignOnlyClearRecord");
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool DefaultAssignOnlyTransferFields
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DefaultAssignOnlyTransferFields"] = (object)value;
        OnPropertyChanged("DefaultAssignOnlyTransferFields");
      }
    }

    /// <summary>
    /// Flag with true as the fallback. It is not reported.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool FindUsagesUseCandidateObjectSelection
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FindUsagesUseCandidateObjectSelection"] = (object)value;
        OnPropertyChanged("FindUsagesUseCandidateObjectSelection");
      }
    }

    /// <summary>
    /// Reported count with 2000000 as the fallback. The setter stores any int without a range
    /// check.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public int MaximumFlowResultSetCount
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<int>(2000000, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["MaximumFlowResultSetCount"] = (object)value;
        OnPropertyChanged("MaximumFlowResultSetCount");
      }
    }

    /// <summary>
    /// Lower bound of a pair with GraphServerMaxHeapSize, with 100 as the fallback. Each setter of
    /// the pair checks against the other's current value and throws before storing, so a rejected
    /// assignment leaves the stored value and notifications untouched.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public uint GraphServerMinHeapSize
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<uint>(100u, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // An equal value is allowed. With min 100 and max 2000, setting min to 3000 throws because
        // 3000 > 2000. To raise both bounds, set the max first; to lower both, set the min first.
        if (value > @this.GraphServerMaxHeapSize)
          {
            throw new global::System.Exception("Value out of range");
          }
        ((global::System.Configuration.SettingsBase)this)["GraphServerMinHeapSize"] = (object)value;
        OnPropertyChanged("GraphServerMinHeapSize");
      }
    }

    /// <summary>
    /// Upper bound of the server pair, with 2000 as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public uint GraphServerMaxHeapSize
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<uint>(2000u, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // Mirrors the min check: with min 100, setting max to 50 throws, while setting it to 100
        // is allowed.
        if (value < @this.GraphServerMinHeapSize)
          {
            throw new global::System.Exception("Value out of range");
          }
        ((global::System.Configuration.SettingsBase)this)["GraphServerMaxHeapSize"] = (object)value;
        OnPropertyChanged("GraphServerMaxHeapSize");
      }
    }

    /// <summary>
    /// Lower bound of a pair with GraphLoaderMaxHeapSize, with 100 as the fallback. It follows the
    /// same ordering rule as the server pair.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public uint GraphLoaderMinHeapSize
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<uint>(100u, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // Rejects a min above the current loader max, for example 5000 against the fallback max of
        // 4000.
        if (value > @this.GraphLoaderMaxHeapSize)
          {
            throw new global::System.Exception("Value out of range");
          }
        ((global::System.Configuration.SettingsBase)this)["GraphLoaderMinHeapSize"] = (object)value;
        OnPropertyChanged("GraphLoaderMinHeapSize");
      }
    }

    /// <summary>
    /// Upper bound of the loader pair, with 4000 as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public uint GraphLoaderMaxHeapSize
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<uint>(4000u, @this.Name());
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // Rejects a max below the current loader min.
        if (value < @this.GraphLoaderMinHeapSize)
          {
            throw new global::System.Exception("Value out of range");
          }
        ((global::System.Configuration.SettingsBase)this)["GraphLoaderMaxHeapSize"] = (object)value;
        OnPropertyChanged("GraphLoaderMaxHeapSize");
      }
    }

    /// <summary>
    /// Reported flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool GraphFullDetail
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["GraphFullDetail"] = (object)value;
        OnPropertyChanged("GraphFullDetail");
      }
    }

    /// <summary>
    /// Flag with false as the fallback. It is not reported.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool GraphFullDetailFeedbackSent
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["GraphFullDetailFeedbackSent"] = (object)value;
        OnPropertyChanged("GraphFullDetailFeedbackSent");
      }
    }

    /// <summary>
    /// Reported flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public bool GraphAutoLaunch
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["GraphAutoLaunch"] = (object)value;
        OnPropertyChanged("GraphAutoLaunch");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowModuleGraphDetails
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowModuleGraphDetails"] = (object)value;
        OnPropertyChanged("ShowModuleGraphDetails");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool UseModuleNodeCards
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["UseModuleNodeCards"] = (object)value;
        OnPropertyChanged("UseModuleNodeCards");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool UseProceduralNodeCards
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["UseProceduralNodeCards"] = (object)value;
        OnPropertyChanged("UseProceduralNodeCards");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowProceduralNodePublisher
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowProceduralNodePublisher"] = (object)value;
        OnPropertyChanged("ShowProceduralNodePublisher");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowProceduralNodeVersion
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowProceduralNodeVersion"] = (object)value;
        OnPropertyChanged("ShowProceduralNodeVersion");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ShowProceduralNodeName
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ShowProceduralNodeName"] = (object)value;
        OnPropertyChanged("ShowProceduralNodeName");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool IsToolbarButtonLabelVisible
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["IsToolbarButtonLabelVisible"] = (object)value;
        OnPropertyChanged("IsToolbarButtonLabelVisible");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool ConfirmClosingObjectStore
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ConfirmClosingObjectStore"] = (object)value;
        OnPropertyChanged("ConfirmClosingObjectStore");
      }
    }

    /// <summary>
    /// Flag with true as the fallback. The IEscapeClosesWindow implementation returns it for every
    /// window.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool EscapeToCloseWindow
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["EscapeToCloseWindow"] = (object)value;
        OnPropertyChanged("EscapeToCloseWindow");
      }
    }

    /// <summary>
    /// Text setting with "" as the fallback. The setter stores any string as given.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string FeedbackReplyEmail
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["FeedbackReplyEmail"] = (object)value;
        OnPropertyChanged("FeedbackReplyEmail");
      }
    }

    /// <summary>
    /// Flag with true as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool RememberFeedbackReplyEmail
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(true, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["RememberFeedbackReplyEmail"] = (object)value;
        OnPropertyChanged("RememberFeedbackReplyEmail");
      }
    }

    /// <summary>
    /// Double with 2.5 as the fallback, so fractional counts are stored as given.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double DeclarationCursorFlashCount
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(2.5, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DeclarationCursorFlashCount"] = (object)value;
        OnPropertyChanged("DeclarationCursorFlashCount");
      }
    }

    /// <summary>
    /// Double with 1 as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public double DeclarationCursorScaleFactor
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<double>(1d, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DeclarationCursorScaleFactor"] = (object)value;
        OnPropertyChanged("DeclarationCursorScaleFactor");
      }
    }

    /// <summary>
    /// The setting is kept as the enum's name string under the literal key "CertaintyStringKind".
    /// The fallback is the PercentStyle name. Stored text that Enum.TryParse rejects also yields
    /// PercentStyle. Enum.TryParse accepts numeric text as well as names.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public global::Vallavan.Graph.CertaintyStringKind CertaintyStringKind
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Graph.CertaintyStringKind parsed;
        if (global::System.Enum.TryParse<global::Vallavan.Graph.CertaintyStringKind>(@this.GetOrDefault<string>(global::System.Enum.GetName<global::Vallavan.Graph.CertaintyStringKind>(global::Vallavan.Graph.CertaintyStringKind.PercentStyle), "CertaintyStringKind"), out parsed))
          {
            return parsed;
          }
        else
          {
            return global::Vallavan.Graph.CertaintyStringKind.PercentStyle;
          }
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        ((global::System.Configuration.SettingsBase)this)["CertaintyStringKind"] = (object)global::System.Enum.GetName<global::Vallavan.Graph.CertaintyStringKind>(value);
        @this.OnPropertyChanged("CertaintyStringKind");
        // The three certainty strings are computed from this kind, so their changes are announced
        // together here.
        @this.OnPropertyChanged("CertaintyFalseString");
        @this.OnPropertyChanged("CertaintyMaybeString");
        OnPropertyChanged("CertaintyTrueString");
      }
    }

    /// <summary>
    /// Renders Certainty.False with the current kind on every read. Nothing is cached, so a new
    /// kind shows up immediately.
    /// </summary>
    public string CertaintyFalseString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Graph.Certainty index = global::Vallavan.Graph.Certainty.False;
        return index.ToString(@this.CertaintyStringKind);
      }
    }

    /// <summary>
    /// Renders Certainty.Maybe with the current kind.
    /// </summary>
    public string CertaintyMaybeString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Graph.Certainty index = global::Vallavan.Graph.Certainty.Maybe;
        return index.ToString(@this.CertaintyStringKind);
      }
    }

    /// <summary>
    /// Renders Certainty.True with the current kind.
    /// </summary>
    public string CertaintyTrueString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Graph.Certainty index = global::Vallavan.Graph.Certainty.True;
        return index.ToString(@this.CertaintyStringKind);
      }
    }

    /// <summary>
    /// Flag with false as the fallback. SaveConsentChoice writes it together with
    /// HasUserDecidedAllowTelemetry.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool AllowTelemetry
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["AllowTelemetry"] = (object)value;
        OnPropertyChanged("AllowTelemetry");
      }
    }

    /// <summary>
    /// Flag with false as the fallback. SaveConsentChoice sets it to true whatever choice was made.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool HasUserDecidedAllowTelemetry
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["HasUserDecidedAllowTelemetry"] = (object)value;
        OnPropertyChanged("HasUserDecidedAllowTelemetry");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool IsInitialTelemetryPingSent
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["IsInitialTelemetryPingSent"] = (object)value;
        OnPropertyChanged("IsInitialTelemetryPingSent");
      }
    }

    /// <summary>
    /// Fixed false. It is not a stored setting.
    /// </summary>
    public bool ForceGarbageCollectionAfterWorkspaceOpen
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Fixed false. It is not a stored setting.
    /// </summary>
    public bool ForceGarbageCollectionAfterWorkspaceClose
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Reported text form of the theme, with "" as the fallback. Its setter only stores and
    /// notifies; the ThemeModeKind setter is the one that applies the theme.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [Vallavan.Prism.ReportedSettingAttribute()]
    public string ThemeModeKindString
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["ThemeModeKindString"] = (object)value;
        OnPropertyChanged("ThemeModeKindString");
      }
    }

    /// <summary>
    /// Typed view over ThemeModeKindString. Text that Enum.TryParse rejects yields System.
    /// </summary>
    public global::Vallavan.Prism.ThemeModeKind ThemeModeKind
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        global::Vallavan.Prism.ThemeModeKind def = global::Vallavan.Prism.ThemeModeKind.System;
        global::Vallavan.Prism.ThemeModeKind modeKind;
        if (global::System.Enum.TryParse<global::Vallavan.Prism.ThemeModeKind>(@this.ThemeModeKindString, out modeKind))
          {
            return modeKind;
          }
        
        else
        {
          return def;
        }
      }
      set
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        // Writes the enum's name, which Enum.TryParse in the getter reads back as the same value.
        @this.ThemeModeKindString = value.ToString();
        // Applies the theme by reading ThemeModeKind back from the stored string. This needs a
        // running WPF Application, because it writes to Application.Current.
        global::System.Windows.Application.Current.ThemeMode = ThemeModeKindExtensions.ToThemeMode(@this.ThemeModeKind);
        @this.OnPropertyChanged("ThemeModeKind");
        // ThemeMode is computed from the kind and has no storage, so its change is raised here.
        OnPropertyChanged("ThemeMode");
      }
    }

    /// <summary>
    /// Fixed choice list built by consing onto Empty, in the order Light, Dark, System.
    /// </summary>
    public global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ThemeModeKind> ThemeModeKinds
    {
      get
      {
        return global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ThemeModeKind>.Cons(global::Vallavan.Prism.ThemeModeKind.Light, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ThemeModeKind>.Cons(global::Vallavan.Prism.ThemeModeKind.Dark, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ThemeModeKind>.Cons(global::Vallavan.Prism.ThemeModeKind.System, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ThemeModeKind>.Empty)));
      }
    }

    /// <summary>
    /// Converts the current kind with ThemeModeKindExtensions.ToThemeMode on every read.
    /// </summary>
    public global::System.Windows.ThemeMode ThemeMode
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return Vallavan.Prism.ThemeModeKindExtensions.ToThemeMode(@this.ThemeModeKind);
      }
    }

    /// <summary>
    /// Counter with 0 as the fallback. The setter stores any int.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public int UsageCount
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<int>(0, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["UsageCount"] = (object)value;
        OnPropertyChanged("UsageCount");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool HasCheckedForMsi
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["HasCheckedForMsi"] = (object)value;
        OnPropertyChanged("HasCheckedForMsi");
      }
    }

    /// <summary>
    /// Flag with false as the fallback.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public bool HasShownDocumentationTip
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<bool>(false, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["HasShownDocumentationTip"] = (object)value;
        OnPropertyChanged("HasShownDocumentationTip");
      }
    }

    /// <summary>
    /// Semicolon-separated list of dismissed hint keys, with "" as the fallback. IsHintDismissed
    /// and DismissHint maintain it.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string DismissedHints
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<string>("", @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["DismissedHints"] = (object)value;
        OnPropertyChanged("DismissedHints");
      }
    }

    /// <summary>
    /// Reports whether the key matches one entry of DismissedHints exactly. Example: with "a;b",
    /// key "b" gives true and key "B" gives false.
    /// </summary>
    public bool IsHintDismissed(string key)
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      // StringSplitOptions.None keeps empty entries, so the array has one entry more than the
      // number of separators.
      var hints = @this.DismissedHints.Split(';', global::System.StringSplitOptions.None);
      int i = 0;
      bool value=false;
      // A linear scan with ordinal comparison that stops at the first match. A key that itself
      // contains ';' spans several entries and so is never matched.
      while (!value && i < hints.Length)
      {
        value = string.Equals(key, hints[i]);
        i += 1;
      }
      return value;
    }

    /// <summary>
    /// Adds the key to DismissedHints and saves, unless it is already listed. A repeat call changes
    /// nothing and does not save.
    /// </summary>
    public void DismissHint(string key)
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      if (!@this.IsHintDismissed(key))
        {
          // An empty list becomes just the key; otherwise ";" and the key are appended. Example:
          // "a" becomes "a;b". The Save below dispatches to the override, so LastUpdated is
          // stamped and the mirror is notified.
          @this.DismissedHints = (string.IsNullOrEmpty(@this.DismissedHints) ? key : string.Concat(@this.DismissedHints, ";", key));
          ((global::System.Configuration.SettingsBase)this).Save();
        }
    }

    /// <summary>
    /// Timestamp with DateTime.MinValue as the fallback. Save overwrites it with the local time
    /// before each save.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    public global::System.DateTime LastUpdated
    {
      get
      {
        global::Vallavan.Prism.PrismSettings @this = this;
        return @this.GetOrDefault<global::System.DateTime>(global::System.DateTime.MinValue, @this.Name());
      }
      set
      {
        ((global::System.Configuration.SettingsBase)this)["LastUpdated"] = (object)value;
        OnPropertyChanged("LastUpdated");
      }
    }

    /// <summary>
    /// Returns EscapeToCloseWindow for every window. The windowViewModel argument is not consulted.
    /// </summary>
    bool Vallavan.Prism.Mvvm.ViewModels.Windows.IEscapeClosesWindow.EscapeClosesWindow(global::Vallavan.Prism.Mvvm.ViewModels.Windows.WindowViewModel windowViewModel)
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      return @this.EscapeToCloseWindow;
    }

    /// <summary>
    /// Records the consent choice, marks that the user has decided, and saves at once. Save
    /// dispatches to the override, which stamps LastUpdated and notifies the mirror.
    /// </summary>
    void Vallavan.Prism.Mvvm.ViewModels.Windows.ITelemetryConsent.SaveConsentChoice(bool hasUserConsent)
    {
      global::Vallavan.Prism.PrismSettings @this = this;
      @this.AllowTelemetry = hasUserConsent;
      @this.HasUserDecidedAllowTelemetry = true;
      ((global::System.Configuration.SettingsBase)this).Save();
    }

    /// <summary>
    /// Holds predicates over (name, value) pairs in the form ChangedSettingsWhere takes them.
    /// </summary>
    internal class Filters
    {
      public static class Predicates
      {
        /// <summary>
        /// Keeps a pair only when its name is in the reported map, the attribute carries a Default,
        /// and the value does not read as that default.
        /// </summary>
        public class ChangedReportedSetting : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string,object>,bool>
        {
          /// <summary>
          /// The map captured at construction. Later changes to the static field do not affect an
          /// instance already built.
          /// </summary>
          public Microsoft.FSharp.Collections.FSharpMap<string,Vallavan.Prism.ReportedSettingAttribute> reported;

          public ChangedReportedSetting(global::Microsoft.FSharp.Collections.FSharpMap<string,Vallavan.Prism.ReportedSettingAttribute> reported)
          {
            this.reported = reported;
          }

          /// <summary>
          /// Example: if the attribute default for MaximumFlowResultSetCount were 2000000 and the
          /// value were 5000000 (both int), ReadsAsDefault gives false and the pair is kept.
          /// </summary>
          public override bool Invoke(global::System.Tuple<string,object> kv)
          {
            global::Microsoft.FSharp.Collections.FSharpMap<string,Vallavan.Prism.ReportedSettingAttribute> reported = this.reported;
            string name = kv.Item1;
            object value = kv.Item2;
            // A null map, and a name not found in it, both fall through to false.
            if (reported != null)
            {
              global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ReportedSettingAttribute> attribute = reported.TryFind(name);
              if (attribute != null)
              {
                global::Microsoft.FSharp.Core.FSharpOption<object> defaultValueAsOption = attribute.Value.Default;
                // An attribute without a Default never counts as changed, whatever the value.
                if (defaultValueAsOption != null)
                {
                  object defaultValue = defaultValueAsOption.Value;
                  return !global::Vallavan.Prism.PrismSettings.ReadsAsDefault(value, defaultValue);
                }
                else
                {
                  return false;
                }
              }
            }

            return false;
          }
        }

        /// <summary>
        /// Predicate that accepts every pair. It is used by NonDefaultSettings.
        /// </summary>
        public class AnySetting : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string,object>,bool>
        {
          /// <summary>
          /// Shared instance created once by the static constructor, so callers do not need to
          /// allocate their own.
          /// </summary>
          public static readonly Filters.Predicates.AnySetting Instance;

          static AnySetting()
          {
            Filters.Predicates.AnySetting.Instance = new Filters.Predicates.AnySetting();
          }

          public AnySetting()
          {
          }

          public override bool Invoke(global::System.Tuple<string,object> kv)
          {
            return true;
          }
        }
      }
    }
  }
}
