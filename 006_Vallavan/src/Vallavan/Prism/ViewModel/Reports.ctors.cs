/*
 * Stores the name and the read-only collection of reports it is given for the group.
 */
using System.Collections.ObjectModel;

namespace Vallavan.Prism.ViewModel
{
    public partial class ReportGroupViewModel
    {
        public ReportGroupViewModel(string name, ReadOnlyObservableCollection<ReportViewModel> reports)
        {
            this.name = name;
            this.reports = reports;
        }
    }
}
