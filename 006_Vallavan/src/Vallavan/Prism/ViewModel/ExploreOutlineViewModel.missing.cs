namespace Vallavan.Prism.ViewModel;

public sealed partial class ExploreOutlineViewModel
{
    /// <summary>How far the type's static fields are set up (the file-level start counts them).</summary>
    internal static int initStage;
}
