using System;
using Serilog;

namespace Vallavan.Prism
{
    /// <summary>
    /// What becomes of an exception no code caught (the dispatcher's, a UI task's): it is logged and
    /// shown to the user, and the application goes on. A cancellation is no failure; while the
    /// application is closing nothing is shown and the exception is left unhandled.
    /// </summary>
    public static class ExceptionHandling
    {
        /// <summary>True when the exception was handled and the application may go on.</summary>
        public static bool TryHandle(IPrismService prism, ILogger logger, Exception exception)
        {
            if (exception is OperationCanceledException)
            {
                logger.Debug(exception, "An operation was cancelled");
                return true;
            }
            logger.Error(exception, "Unhandled exception");
            if (prism.IsClosing)
            {
                return false;
            }
            prism.DialogService.ExceptionToast(exception.GetBaseException().Message, exception);
            return true;
        }
    }
}
