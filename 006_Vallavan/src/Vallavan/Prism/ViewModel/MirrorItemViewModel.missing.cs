using System;
using System.Windows.Controls;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  // The mirror view models' commands and status helpers under the names the view models call them
  // by; the work is the mirror module's (mirror.cs, MirrorModule).
  public sealed partial class MirrorItemViewModel
  {
    /// <summary>Whether the mirror can be opened (it has been synchronized); see MirrorModule.allowOpenMirror.</summary>
    internal static FSharpFunc<T, bool> CanExecute<T>(MirrorItemViewModel @this) => MirrorModule.allowOpenMirror<T>(@this);

    /// <summary>Opens the mirror's object store, or says it has not been synchronized yet.</summary>
    internal static FSharpFunc<T, Unit> Execute<T>(MirrorItemViewModel @this) => MirrorModule.execMirror<T>(@this);
  }

  public sealed partial class MirrorViewModel
  {
    internal static void AddLink(TextBlock text, string label, string toolTip, FSharpFunc<Unit, Unit> action) =>
      MirrorModule.showLink(text, label, toolTip, action);

    internal static string FormatTimestamp(DateTime timestamp) => MirrorModule.ReversedDateTimePrint(timestamp);

    /// <summary>The finsql.exe lookup can always be started.</summary>
    [Serializable]
    internal sealed class LookupFinSqlCanExecute : FSharpFunc<object, bool>
    {
      internal static readonly LookupFinSqlCanExecute Instance = new LookupFinSqlCanExecute();

      public override bool Invoke(object parameter) => true;
    }

    /// <summary>Asks for finsql.exe and takes its path and NAV version (MirrorModule.selectFinsql).</summary>
    [Serializable]
    internal sealed class LookupFinSqlExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal LookupFinSqlExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        MirrorModule.selectFinsql(this.@this, null);
        return null;
      }
    }

    /// <summary>The service tier test needs the connection settings (IsTestPossible).</summary>
    [Serializable]
    internal sealed class TestCanExecute : FSharpFunc<object, bool>
    {
      internal readonly MirrorViewModel @this;

      internal TestCanExecute(MirrorViewModel @this) => this.@this = @this;

      public override bool Invoke(object parameter) => this.@this.IsTestPossible;
    }

    /// <summary>Lists the database's service tiers to choose from (MirrorModule.testService).</summary>
    [Serializable]
    internal sealed class TestExecute : FSharpFunc<object, Unit>
    {
      internal readonly MirrorViewModel @this;

      internal TestExecute(MirrorViewModel @this) => this.@this = @this;

      public override Unit Invoke(object parameter)
      {
        MirrorModule.testService(this.@this, null);
        return null;
      }
    }
  }
}
