using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

// The constructor that the declaration's static analysis calls and ProceduralRimdWindowViewModel.cs
// leaves out: the window over a declaration's tables, every operation kind shown and no search text,
// its title naming the declaration.
public sealed partial class ProceduralRimdWindowViewModel
{
    public ProceduralRimdWindowViewModel(IMemorySafeWorkspaceService workspace, DeclarationStaticAnalysisViewModel decl,
        ObservableCollection<RimdDetailViewModel> results, FSharpFunc<ObjectIndexProperty, string> resolvePath)
    {
        this.workspace = workspace;
        this.decl = decl;
        this.results = results;
        this.resolvePath = resolvePath;
        this.searchExpression = "";
        this.searchExpressionFilter = IdNameFilter.NotFiltered;
        this.rimds = ListModule.OfSeq(new[] { RimdPlus.Read, RimdPlus.Insert, RimdPlus.Modify, RimdPlus.Delete, RimdPlus.Rename });
        this.acceptedRimd = new HashSet<RimdPlus>(this.rimds);
        this.view = CollectionViewSource.GetDefaultView(results);
        this.view.Filter = item => item is RimdDetailViewModel vm && this.filterObject(vm);
        this.UpdateRimdAllowances();
        // The title names the declaration once its reference is known.
        FSharpAsync.StartImmediate(new StaticAnalysis.RimdWindowTitleRun { @this = this, this0 = new FSharpRef<ProceduralRimdWindowViewModel>(this) }.Invoke(null), null);
    }
}
