/*
 * Status of an analysis: Pending, the default value 0, then Ok, Canceled or Failed.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public enum StatisAnalysisStatus
{
  Pending,
  Ok,
  Canceled,
  Failed
}
