using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>Patterns over strings.</summary>
public static class IntrinsicStringActivePatterns
{
  /// <summary>Some () when the string is null or empty.</summary>
  public static FSharpValueOption<Unit> NullOrEmpty( string? value )
    => string.IsNullOrEmpty( value ) ? FSharpValueOption<Unit>.NewValueSome( null! ) : FSharpValueOption<Unit>.ValueNone;
}
