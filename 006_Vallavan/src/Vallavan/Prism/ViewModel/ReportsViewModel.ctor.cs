/*
 * Builds the reports page from the static catalogue: each tuple becomes a report with one output
 * per spec, the reports are grouped, and every output is watched so the count and the run label
 * follow it. Registration with the workspace messenger and the first availability check come last,
 * once all reports and outputs exist.
 */
namespace Vallavan.Prism.ViewModel
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Core;
	using Vallavan.Graph;
	using Vallavan.Prism.Reporting;

	// The reports the workspace offers, with the outputs each can write (those the batch executor runs),
	// grouped for the view; every output starts off, and its availability follows the licence and the
	// code graph.
	public partial class ReportsViewModel
	{
		public ReportsViewModel(IMemorySafeWorkspaceService workspace)
		{
			this.workspace = workspace;
			// Each catalogue tuple (kind, group, specs) becomes one report, so Dependencies gets
			// three outputs: Csv, Xml and the developer-only Sql.
			this.reports = new ObservableCollection<ReportViewModel>(catalogue.Select(entry => newReport(entry.Item1, entry.Item2, entry.Item3)));
			// The reports are grouped with the F# group-by on the group-name function, and each
			// group is turned into a group view model.
			this.groups = global::Vallavan.Prism.Mvvm.ViewModels.ObservableList.Of(
				SeqModule.Map(global::h.ae.Reports.CreateReportGroup.Instance, SeqModule.GroupBy(global::h.ae.Reports.GroupNameOfReport.Instance, this.reports)));
			// Only the outputs present now are subscribed.
			foreach (var output in this.reports.SelectMany(report => report.outputs))
			{
				// An output switched on or off changes the count and the run button's label.
				var changed = global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
					new global::h.ae.Reports.AddOutputPropertyChanged(output), new global::h.ae.Reports.RemoveOutputPropertyChanged(output), global::h.ae.Reports.CreatePropertyChangedHandler.Instance);
				changed.Subscribe(new OutputChanged(this));
			}
			workspace.Messenger.Register(this);
			// This runs after the outputs are built, so every output gets its availability flag
			// and every report gets its reason before the view binds to them.
			refreshAvailability();
		}

		/// <summary>Which outputs each report writes; developer outputs (the SQL database) need developer rights.</summary>
		internal static readonly Tuple<ReportKind, ReportGroup, ReportOutputSpec[]>[] catalogue =
		{
			entry(ReportKind.Metrics, ReportGroup.EndUser, spec(ReportOutputKind.Xlsx)),
			entry(ReportKind.Dependencies, ReportGroup.EndUser, spec(ReportOutputKind.Csv), spec(ReportOutputKind.Xml), developerSpec(ReportOutputKind.Sql)),
			entry(ReportKind.CategorizedObjectUsages, ReportGroup.EndUser, spec(ReportOutputKind.Csv)),
			entry(ReportKind.UnreferencedObjects, ReportGroup.EndUser, spec(ReportOutputKind.Csv)),
			// The OnPrem usages come from the code graph's service.
			entry(ReportKind.OnPremUsages, ReportGroup.EndUser, new ReportOutputSpec(ReportOutputKind.Csv, false, FSharpOption<GraphKind>.Some(GraphKind.NewGraphService(CodeGraphDetail.Procedural)))),
			entry(ReportKind.NameResolution, ReportGroup.Developer, spec(ReportOutputKind.Csv), spec(ReportOutputKind.Xml), developerSpec(ReportOutputKind.Sql)),
			entry(ReportKind.NameResolutionMissingSymbols, ReportGroup.Developer, spec(ReportOutputKind.Csv), spec(ReportOutputKind.Xml)),
			entry(ReportKind.DeclarationUsages, ReportGroup.Developer, spec(ReportOutputKind.Csv), spec(ReportOutputKind.Xml)),
			entry(ReportKind.ParseErrors, ReportGroup.Developer, spec(ReportOutputKind.Txt)),
		};

		/// <summary>
		/// The params array lets each catalogue line list its outputs inline.
		/// </summary>
		static Tuple<ReportKind, ReportGroup, ReportOutputSpec[]> entry(ReportKind kind, ReportGroup group, params ReportOutputSpec[] outputs) =>
			Tuple.Create(kind, group, outputs);

		/// <summary>
		/// The second argument false marks the output as open to everyone, and null means it needs
		/// no particular graph kind.
		/// </summary>
		static ReportOutputSpec spec(ReportOutputKind kind) => new ReportOutputSpec(kind, false, null);

		/// <summary>
		/// The second argument true marks the output as needing developer rights.
		/// </summary>
		static ReportOutputSpec developerSpec(ReportOutputKind kind) => new ReportOutputSpec(kind, true, null);

		static ReportViewModel newReport(ReportKind kind, ReportGroup group, ReportOutputSpec[] outputs) =>
			new ReportViewModel
			{
				kind = kind,
				group = group,
				outputs = new ObservableCollection<ReportOutputViewModel>(outputs.Select(output => new ReportOutputViewModel { report = kind, spec = output })),
			};

		sealed class OutputChanged : IObserver<PropertyChangedEventArgs>
		{
			readonly ReportsViewModel owner;

			internal OutputChanged(ReportsViewModel owner) => this.owner = owner;

			/// <summary>
			/// Any property change on an output raises both notifications, not only a change to its
			/// enabled flag.
			/// </summary>
			public void OnNext(PropertyChangedEventArgs value)
			{
				owner.OnPropertyChanged(nameof(SelectedCount));
				owner.OnPropertyChanged(nameof(RunLabel));
			}

			/// <summary>
			/// Errors and completion are ignored, so the subscription just keeps forwarding
			/// changes.
			/// </summary>
			public void OnError(Exception error)
			{
			}

			public void OnCompleted()
			{
			}
		}
	}
}
