namespace Vallavan.Prism.ViewModel
{
	using System.Linq;

	// The reports view model's members that its label, its closures (h/ae/Reports.cs: enable and
	// disable all, the graph change) and its group checkboxes read.
	public partial class ReportsViewModel
	{
		/// <summary>
		/// The number of report outputs the next run produces (the enabled targets).
		/// </summary>
		public int SelectedCount => EnabledTargets.Length;

		/// <summary>
		/// Switches every available output on or off, as a group's checkbox does; outputs that
		/// are not available keep their flag.
		/// </summary>
		internal void SetAllReportsEnabled(bool enabled)
		{
			foreach (var output in reports.SelectMany(report => report.outputs).Where(output => output.isAvailable))
				output.IsEnabled = enabled;
			OnPropertyChanged(nameof(SelectedCount));
			OnPropertyChanged(nameof(RunLabel));
		}

		/// <summary>
		/// Checks each output against the licence and the workspace's code graph again
		/// (checkSpec): an output is available when its check passes, and a report gives the
		/// reason of its first failing output, or none.
		/// </summary>
		internal void refreshAvailability()
		{
			foreach (var report in reports)
			{
				string reason = null;
				foreach (var output in report.outputs)
				{
					var check = checkSpec(report.kind, output.spec);
					output.IsAvailable = check.IsOk;
					if (check.IsError && reason is null)
						reason = check.ErrorValue;
				}
				report.UnavailableReason = reason;
			}
			OnPropertyChanged(nameof(SelectedCount));
			OnPropertyChanged(nameof(RunLabel));
		}
	}
}
