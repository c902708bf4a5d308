namespace Vallavan.Basis;

/// <summary>Text of a value the code holds as object (a command parameter, a level name).</summary>
public static class Typex_Object
{
    /// <summary>The value's text; null gives the empty string.</summary>
    public static string __n7212102d2c51be219729f2b3(object value) => value?.ToString() ?? string.Empty;
}
