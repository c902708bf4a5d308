namespace Vallavan.Basis;

/// <summary>Functions on exceptions.</summary>
public static class Ex
{
    /// <summary>
    /// Whether an exception only says that work was cancelled: a cancellation, or an aggregate
    /// of nothing but cancellations (as a task's wait wraps them).
    /// </summary>
    public static bool isCancel(Exception ex) => ex switch
    {
        OperationCanceledException => true,
        AggregateException aggregate => aggregate.InnerExceptions.Count > 0 && aggregate.InnerExceptions.All(isCancel),
        _ => false,
    };
}
