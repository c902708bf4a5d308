using System.Collections.Generic;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// A usage found in a workspace window (the code line search): it knows the window and the group
// (object and declaration) it is shown under.
public partial class UsageViewModel
{
    internal IAppWorkspace appContext;

    internal UsageGroupViewModel usageGroup;

    /// <summary>A usage at an absolute link (its object and declaration path) with its line of code.</summary>
    public UsageViewModel(IAppWorkspace context, Link link, string line, Dictionary<string, NodePathStepViewModel> cache)
        : this(link, line, (IMemorySafeWorkspaceService)null)
    {
        this.appContext = context;
        this.usageGroup = UsageGroupViewModel.OfLink(context, link, cache);
    }

    /// <summary>The object and declaration the usage is grouped under.</summary>
    public UsageGroupViewModel UsageGroup => this.usageGroup;
}
