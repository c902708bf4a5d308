using System;

namespace Vallavan.Basis;

/// <summary>Functions on exceptions.</summary>
public static class ExceptionExtensions
{
    /// <summary>
    /// Whether the exception is a T, or wraps one: an aggregate's inner exceptions and every inner
    /// exception down the chain are looked at.
    /// </summary>
    public static bool @is<T>(Exception exception) where T : Exception =>
        exception switch
        {
            null => false,
            T => true,
            AggregateException aggregate => Array.Exists(aggregate.InnerExceptions.ToArray(), @is<T>),
            _ => @is<T>(exception.InnerException),
        };

    public static bool Is<T>(Exception exception) where T : Exception => @is<T>(exception);
}
