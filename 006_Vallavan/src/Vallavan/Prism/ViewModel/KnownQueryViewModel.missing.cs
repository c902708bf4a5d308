namespace Vallavan.Prism.ViewModel;

// A known query's constructor (h.ae.CodeGraph.3 makes one from each stored query) and the query
// text the code graph view model puts into its editor.
public sealed partial class KnownQueryViewModel
{
    public KnownQueryViewModel(string fileName, string query)
    {
        this.fileName = fileName;
        this.query = query;
    }

    public string FileName => fileName;

    public string Sparql => query;
}
