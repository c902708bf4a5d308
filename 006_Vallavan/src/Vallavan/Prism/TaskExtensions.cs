using System.Threading.Tasks;

namespace Vallavan.Prism
{
  /// <summary>Starting work whose result nobody waits for.</summary>
  public static class TaskExtensions
  {
    /// <summary>Lets the task run on; a failure is written to the log instead of going unobserved.</summary>
    public static void Forget<T>(ValueTask<T> task)
    {
      if (task.IsCompletedSuccessfully)
        return;
      _ = task.AsTask().ContinueWith(t => Serilog.Log.Warning(t.Exception, "A background task failed"),
        TaskContinuationOptions.OnlyOnFaulted);
    }
  }
}
