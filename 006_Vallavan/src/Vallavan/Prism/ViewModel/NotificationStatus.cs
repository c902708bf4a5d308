/*
 * Byte-backed notification severities, numbered 0 for Success up to 4 for Error in declared order.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Notification;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public enum NotificationStatus : byte
{
  Success,
  Tip,
  Information,
  Warning,
  Error
}
