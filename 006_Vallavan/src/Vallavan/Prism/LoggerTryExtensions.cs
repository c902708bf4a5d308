using System;
using Serilog;

namespace Vallavan.Prism;

/// <summary>Logging for failure paths, where a failing logger must not add a second fault.</summary>
internal static class LoggerTryExtensions
{
    /// <summary>Logs the error; an exception from the logger itself is swallowed.</summary>
    internal static void Try_Error(this ILogger logger, Exception exception, string message)
    {
        try
        {
            logger.Error(exception, message);
        }
        catch (Exception)
        {
        }
    }
}
