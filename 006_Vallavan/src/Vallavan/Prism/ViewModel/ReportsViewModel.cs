/*
 * Backs the reports screen. It exposes the report and group collections, the path of the last
 * written report, a run label built from the selection count, and commands built over this
 * instance. EnabledTargets materializes the enabled (kind, spec) pairs into an immutable array on
 * each read. CheckedTargets maps those pairs through a checker holding this instance, pairing each
 * kind with an Ok spec or an Error message. checkSpec tests a spec against the workspace's active
 * profile and graph service, and a GraphServiceChangedMessage triggers an availability refresh run
 * through UIThread.Safe.
 */
namespace Vallavan.Prism.ViewModel
{
	using Microsoft.FSharp.Control;
	using Microsoft.FSharp.Core;
	using global::System.Collections.Immutable;
	using global::System.Collections.ObjectModel;
	using System.Linq;
	using CommunityToolkit.Mvvm.Messaging;
	using global::CommunityToolkit.Mvvm.Input;
	using System;
	using global::System.IO;
	using global::Vallavan.Prism.Mvvm.Messaging.Messages;
	
	[global::System.Serializable]
	[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
	public partial class ReportsViewModel : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel, global::CommunityToolkit.Mvvm.Messaging.IRecipient<GraphServiceChangedMessage>
	{
		/// <summary>
		/// Supplies the active profile and active graph service that checkSpec reads, so it must be
		/// set before checkSpec runs.
		/// </summary>
		internal IMemorySafeWorkspaceService workspace;
		
		internal global::System.Collections.ObjectModel.ObservableCollection<ReportViewModel> reports;
		
		internal global::System.String lastReportPath;
		
		internal global::System.Collections.ObjectModel.ReadOnlyObservableCollection<ReportGroupViewModel> groups;
		
		public global::System.Collections.ObjectModel.ObservableCollection<ReportViewModel> Reports
		{
			get
			{
				return reports;
			}
		}
		
		public global::System.Collections.ObjectModel.ReadOnlyObservableCollection<ReportGroupViewModel> Groups
		{
			get
			{
				return groups;
			}
		}
		
		public global::System.String RunLabel
		{
			get
			{
				// Reads SelectedCount once so that every branch uses the same value: 0 gives "Run
				// reports", 1 gives "Run 1 report" and 3 gives "Run 3 reports".
				var count = this.SelectedCount;
				switch (count)
				{
					case 0:
					{
						return "Run reports";
					}
					case 1:
					{
						return "Run 1 report";
					}
					default:
					{
						// Invariant culture keeps the digits free of locale-specific formatting.
						return "Run " + System.Convert.ToString(count, System.Globalization.CultureInfo.InvariantCulture) + " reports";
					}
				}
			}
		}
		
		public global::System.String LastReportPath
		{
			get
			{
				return lastReportPath;
			}
			set
			{
				this.Set<System.String>(ref this.lastReportPath, value, "LastReportPath");
			}
		}
		
		public global::System.Collections.Immutable.ImmutableArray<global::System.Tuple<global::Vallavan.Prism.Reporting.ReportKind, global::Vallavan.Prism.Reporting.ReportOutputSpec>> EnabledTargets
		{
			get
			{
				// A new array is built on every read, so each access reflects the current state
				// and nothing is cached.
				return (global::System.Collections.Immutable.ImmutableArray.CreateRange<global::System.Tuple<global::Vallavan.Prism.Reporting.ReportKind, global::Vallavan.Prism.Reporting.ReportOutputSpec>>(new global::h.ae.Reports.EnabledOutputSpecs(this, null, null, null, 0, null)));
			}
		}
		
		public global::System.Collections.Immutable.ImmutableArray<global::System.Tuple<global::Vallavan.Prism.Reporting.ReportKind, global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>>> CheckedTargets
		{
			get
			{
				var self = this;
				// Re-reads EnabledTargets each time and keeps each report kind beside the Ok spec
				// or Error message for its spec.
				return (global::Vallavan.Basis.Block.map<global::System.Tuple<global::Vallavan.Prism.Reporting.ReportKind, global::Vallavan.Prism.Reporting.ReportOutputSpec>, global::System.Tuple<global::Vallavan.Prism.Reporting.ReportKind, global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>>>(new global::h.ae.Reports.CheckTarget { @this = this }, self.EnabledTargets));
			}
		}
		
		public global::CommunityToolkit.Mvvm.Input.IRelayCommand<global::System.Object> EnableAllCommand
		{
			get
			{
				// Each read of the property creates a new command object; nothing is stored, so
				// two reads return different instances.
				return (Command.Sync<global::System.Object>(new global::h.ae.Reports.EnableAllReports { @this = this }, null));
			}
		}
		
		public global::CommunityToolkit.Mvvm.Input.IRelayCommand<global::System.Object> DisableAllCommand
		{
			get
			{
				return (Command.Sync<global::System.Object>(new global::h.ae.Reports.DisableAllReports { @this = this }, null));
			}
		}
		
		public global::CommunityToolkit.Mvvm.Input.IRelayCommand<global::System.Object> OpenLastReportPathCommand
		{
			get
			{
				return (Command.Sync<global::System.Object>(new global::h.ae.Reports.RevealLastReport(this), null));
			}
		}
		
		public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ExecuteAsync()
		{
			// Delay defers the work: nothing runs until the returned async is started, and each
			// start runs the batch again.
			return (global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::h.ae.Reports.ExecuteBatch { @this = this }));
		}
		
		public global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::System.Object> RunCommand
		{
			get
			{
				// A new async relay command is built on every read, like the synchronous commands
				// above.
				return (Command.Async<global::System.Object>(new global::h.ae.Reports.ExecuteCommand { @this = this }, null));
			}
		}
		
		void global::CommunityToolkit.Mvvm.Messaging.IRecipient<GraphServiceChangedMessage>.Receive(global::Vallavan.Prism.Mvvm.Messaging.Messages.GraphServiceChangedMessage message)
		{
			// The message's contents are not read; any graph service change simply hands the same
			// refresh to UIThread.Safe.
			UIThread.Safe<global::Microsoft.FSharp.Core.Unit>(new global::h.ae.Reports.RefreshAvailability(this), null);
		}
		
		/// <summary>
		/// Checks run in a fixed order: licence, developer rights, graph presence, graph kind,
		/// then graph detail. Only the first failing check's message is returned. A report lacking both the
		/// licence and a graph reports only the licence. On success the spec is returned unchanged.
		/// </summary>
		internal global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String> checkSpec(global::Vallavan.Prism.Reporting.ReportKind report, global::Vallavan.Prism.Reporting.ReportOutputSpec spec)
		{
			// All five flags are computed up front from one read of the profile, so the graph
			// service is consulted even when the licence check will fail.
			var profile = workspace.Application.ActiveProfile;
			var meetsFeature = profile.IsEnabled(report.Feature);
			// Passes when the spec does not need the developer feature, or when the profile has
			// the Developer feature enabled.
			var meetsDevelopment = (spec.RequiresDeveloperFeature == false || profile.IsEnabled(global::Vallavan.License.PrismFeature.Developer));
			// A spec with no RequiresGraph passes every graph check; otherwise an active graph
			// service must be present.
			var meetsGraph = spec.RequiresGraph == null || (workspace.ActiveGraphService != null);
			// A specialized graph kind needs the fully featured (specialized) graph service.
			var meetsFeaturedGraph = spec.RequiresGraph == null || !spec.RequiresGraph.Value.IsSpecializedGraphService || (workspace.ActiveGraphService != null && workspace.ActiveGraphService.Value is global::Vallavan.Graph.ISpecializedCodeGraphService);
			// Starts true so that a spec without a graph requirement skips the detail check.
			var meetsFullGraph = true;
			if (spec.RequiresGraph != null)
			{
				var kind = spec.RequiresGraph.Value;
				// The required detail comes from whichever graph kind the spec names; any kind
				// that is not SpecializedGraphService is read as GraphService.
				var requiredDetail = kind is global::Vallavan.Prism.Reporting.GraphKind.SpecializedGraphService specialized ? specialized.requiresDetail : ((global::Vallavan.Prism.Reporting.GraphKind.GraphService)kind).requiresDetail;
				var graphService = workspace.ActiveGraphService;
				// Needs an active service whose Detail is present and contains the required
				// detail. A service with no Detail fails here even though meetsGraph passed, which
				// gives "Needs a full code graph."
				meetsFullGraph = graphService != null && graphService.Value.Detail != null && graphService.Value.Detail.Value.Contains(requiredDetail);
			}
			if (!(meetsFeature))
			{
				return (global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>.NewError("Your license doesn\'t include this report."));
			}
			if (!(meetsDevelopment))
			{
				return (global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>.NewError("Your license doesn\'t include developer reports."));
			}
			if (!(meetsGraph))
			{
				return (global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>.NewError("Needs a code graph. Load the workspace into one first."));
			}
			if (!(meetsFeaturedGraph))
			{
				return (global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>.NewError("Needs a fully featured code graph. Load the workspace into one first."));
			}
			if (!(meetsFullGraph))
			{
				return (global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>.NewError("Needs a full code graph. Load the workspace into one first."));
			}
			return (global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.Reporting.ReportOutputSpec, global::System.String>.NewOk(spec));
		}
	}
}
