/*
 * Holds the settings a flow dialog receives: a FlowScenario and an optional notification
 * collection. Both values are fixed when the instance is built. FeatureKind exposes the same
 * scenario under a second name, and WithScenario makes a changed copy instead of editing this
 * instance.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{

  /// <summary>
  /// No Equals override is declared here, so two instances with the same scenario and notifications
  /// are still unequal to Equals.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.NoEqualityAttribute]
  [global::Microsoft.FSharp.Core.NoComparisonAttribute]
  public sealed class FlowOptions
  {
    /// <summary>
    /// Scenario and FeatureKind both read this field, so the two properties report the same value.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FlowScenario scenario;
    /// <summary>
    /// A null value is F#'s None, meaning no notification collection was supplied; WithScenario
    /// carries this same reference into its copy.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel> notifications;

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public FlowScenario Scenario
    {
      [global::System.Diagnostics.DebuggerNonUserCode] get { return this.scenario; }
    }
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel> Notifications
    {
      [global::System.Diagnostics.DebuggerNonUserCode] get { return this.notifications; 
      }
    }

    /// <summary>The searched scenario under the name the flow dialogs read (telemetry kind, titles).</summary>
    public FlowScenario FeatureKind => this.scenario;

    /// <summary>
    /// Marks the type's fields and properties as used by reflection, so trimming keeps them; the
    /// %+A printer in ToString reads them that way.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowOptions))]
    public FlowOptions(FlowScenario scenario, FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel> notifications)
    {
      this.scenario = scenario;
      this.notifications = notifications;
    }
    /// <summary>
    /// Formats the record with F#'s %+A structured printer, which lists each field name with its
    /// value.
    /// </summary>
    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowOptions, string>>(new PrintfFormat<FSharpFunc<FlowOptions, string>, Unit, string, string, FlowOptions>("%+A")).Invoke(this);
    /// <summary>
    /// For example, options with scenario A and notifications N give a new instance with scenario B
    /// and the same N, while the original still reports A.
    /// </summary>
    public FlowOptions WithScenario(FlowScenario scenario) => new FlowOptions(scenario, (this.notifications));
  }
}
