namespace Vallavan.Basis;

/// <summary>Text of a value the code holds as object (a command parameter, a level name).</summary>
public static class ObjectExtensions
{
    /// <summary>The value's text; null gives the empty string.</summary>
    public static string ToStringOrEmpty(object value) => value?.ToString() ?? string.Empty;
}
