using Serilog;
using Vallavan.Basis;

namespace Vallavan.Prism
{
  // The dialog service's constructor: the window service owns its dialogs, each instance is counted.
  public sealed partial class DialogService
  {
    public DialogService(IWindowService windowService, ILogger logger)
    {
      this.windowService = windowService;
      this.logger = logger;
      int instance = System.Threading.Interlocked.Increment(ref DialogService.instanceCount);
      this.descriptor = nameof(DialogService) + "[" + instance + "]";
    }
  }
}
