namespace Vallavan.Prism.ViewModel;

/// <summary>
/// One row of the package-node detail view – a label + string value pair.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class PackageHolderDetailViewModel
{
    /// <summary>
    /// Label text shown beside the value in the detail row.
    /// </summary>
    internal string label;

    internal string value;

    public PackageHolderDetailViewModel(string label, string value)
    {
        this.label = label;
        this.value = value;
    }

    /// <summary>The row's label, e.g. "PID".</summary>
    public string Key => label;

    /// <summary>The row's value, e.g. "4242".</summary>
    public string Value => value;
}
