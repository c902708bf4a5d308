namespace Vallavan.Prism
{
    /// <summary>Text of any value as F#'s string function gives it: empty for null.</summary>
    internal static class ObjectText
    {
        internal static string AsString(this object value) => value?.ToString() ?? "";
    }
}
