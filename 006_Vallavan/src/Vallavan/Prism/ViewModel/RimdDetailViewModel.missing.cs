using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;

// The constructor that the static analysis view models call and RimdDetailViewModel.cs leaves out:
// one table of a declaration's data operations, its five operations not yet seen.
public sealed partial class RimdDetailViewModel
{
    public RimdDetailViewModel(IMemorySafeWorkspaceService workspace, DeclarationStaticAnalysisViewModel decl, int tableSymbol)
    {
        this.workspace = workspace;
        this.decl = decl;
        this.tableSymbol = tableSymbol;
        this.table = workspace.GetObjectReference(tableSymbol);
        this.read = new RimdAspectViewModel { rimd = RimdPlus.Read };
        this.insert = new ParametricRimdAspectViewModel { operation = RimdPlus.Insert };
        this.modify = new ParametricRimdAspectViewModel { operation = RimdPlus.Modify };
        this.delete = new ParametricRimdAspectViewModel { operation = RimdPlus.Delete };
        this.rename = new RimdAspectViewModel { rimd = RimdPlus.Rename };
    }

    /// <summary>The table's symbol.</summary>
    public int TableSymbol => tableSymbol;

    /// <summary>The table's name.</summary>
    public string TableName => workspace.Symbols.Name(tableSymbol);
}
