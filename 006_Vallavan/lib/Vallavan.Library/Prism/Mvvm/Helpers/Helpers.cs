namespace Vallavan.Prism.Mvvm.Helpers
{
    /// <summary>The scale a control is rendered at when saved as an image: as on screen, or twice as large.</summary>
    public enum DpiScale
    {
        Single = 1,
        Double = 2,
    }
}

namespace Vallavan.Prism.Mvvm.Helpers.Bindings
{
    /// <summary>How many data binding errors the views have reported since the application started.</summary>
    public interface IBindingFailureMetrics
    {
        int ErrorCount { get; }
    }

    /// <summary>One data binding error as the binding engine reported it.</summary>
    [Serializable]
    public sealed record BindingFailure(string Message);
}
