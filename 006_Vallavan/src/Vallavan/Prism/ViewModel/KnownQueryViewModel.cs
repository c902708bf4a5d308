namespace Vallavan.Prism.ViewModel;

/// <summary>
/// One known query the user can apply to the active workspace, holding the query body
/// and the name of the file it came from.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed partial class KnownQueryViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    /// <summary>
    /// Query body applied to the workspace when the user picks this entry.
    /// </summary>
    internal string query;

    /// <summary>
    /// Name of the file the query was read from, kept for display.
    /// </summary>
    internal string fileName;
}
