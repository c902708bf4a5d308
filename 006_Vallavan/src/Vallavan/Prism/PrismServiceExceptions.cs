using System;

namespace Vallavan.Prism
{
    /// <summary>
    /// An exception that a view model's work caught and does not pass on: it goes to the
    /// application's log.
    /// </summary>
    public static class PrismServiceExceptions
    {
        public static void HandleException(this IPrismService application, Exception exception)
        {
            application.Logger.Error(exception, "Unhandled exception: {Message}", exception.Message);
        }
    }
}
