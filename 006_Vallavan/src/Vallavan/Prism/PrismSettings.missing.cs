using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Reflection;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.Messaging;

namespace Vallavan.Prism
{
  // The user settings' store: the one instance, the reported settings, and how a setting's value
  // falls back to its default.
  public sealed partial class PrismSettings
  {
    static PrismSettings()
    {
      var map = MapModule.Empty<string, ReportedSettingAttribute>();
      foreach (PropertyInfo property in typeof(PrismSettings).GetProperties(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public))
      {
        var attribute = property.GetCustomAttribute<ReportedSettingAttribute>();
        if (attribute != null)
          map = map.Add(property.Name, attribute);
      }
      reported = map;
      Volatile.Write(ref initializationCounter, 3);
      settings = (PrismSettings)SettingsBase.Synchronized(new PrismSettings());
      Volatile.Write(ref initializationCounter, 7);
    }

    PrismSettings()
    {
      this.messenger = PrismMessenger.Application;
      this.defaults = new ConcurrentDictionary<string, object>();
    }

    /// <summary>
    /// The stored value of a setting; one never stored, or stored as another type, reads as the
    /// default (which is recorded, and on a reported setting's attribute).
    /// </summary>
    internal T GetOrDefault<T>(T defaultValue, string name)
    {
      this.defaults[name] = defaultValue;
      if (reported != null && reported.TryFind(name) is { } attribute)
        attribute.Value.Default = FSharpOption<object>.Some(defaultValue);
      object value;
      try
      {
        value = this[name];
      }
      catch (SettingsPropertyNotFoundException)
      {
        return defaultValue;
      }
      return value is T typed ? typed : defaultValue;
    }

    /// <summary>
    /// The settings read so far whose value does not read as their default and that the filter
    /// accepts, as (name, value) text in name order; a reported setting marked ValueHidden shows
    /// no value.
    /// </summary>
    internal FSharpList<Tuple<string, string>> ChangedSettingsWhere(FSharpFunc<Tuple<string, object>, bool> filter)
    {
      var names = new System.Collections.Generic.List<string>(this.defaults.Keys);
      names.Sort(StringComparer.Ordinal);
      var changed = new System.Collections.Generic.List<Tuple<string, string>>();
      foreach (string name in names)
      {
        object value;
        try
        {
          value = this[name];
        }
        catch (SettingsPropertyNotFoundException)
        {
          continue;
        }
        if (ReadsAsDefault(value, this.defaults[name]) || !filter.Invoke(Tuple.Create(name, value)))
          continue;
        bool hidden = reported != null && reported.TryFind(name) is { } attribute && attribute.Value.ValueHidden;
        changed.Add(Tuple.Create(name, hidden ? "(hidden)" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
      }
      return ListModule.OfSeq(changed);
    }
  }
}
