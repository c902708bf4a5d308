/*
 * Holds ahead and behind counts for repository tracking as nullable ints, so either can be absent.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class RepositoryTrackingViewModel
{
  internal int? behindBy;
  internal int? aheadBy;
}
