/*
 * Path separators, backslash and forward slash, for recent items.
 */
namespace Vallavan.Prism.ViewModel.Startup;

internal static class RecentItem
{
    internal static readonly char[] separators = new char[2] { '\\', '/' };
}
