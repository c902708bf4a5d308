namespace Vallavan.Prism.ViewModel;

/// <summary>The candidate mirror's name and database, as its header shows them (empty when unset).</summary>
public sealed partial class ImportMirrorViewModel
{
    public string Name => mirror.Name ?? "";

    public string DbServer => mirror.DbServer ?? "";

    public string DbName => mirror.DbName ?? "";
}
