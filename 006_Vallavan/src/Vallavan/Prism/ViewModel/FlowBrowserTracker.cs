namespace Vallavan.Prism.ViewModel
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    /// <summary>
    /// Tokens that tree views hold for their data, kept per forest; a view that goes away gives
    /// its forest's tokens back (the flow results view does so when it is disposed).
    /// </summary>
    public sealed class UniqueTreeDataStore
    {
        public static UniqueTreeDataStore Instance { get; } = new UniqueTreeDataStore();

        private readonly ConcurrentDictionary<ObservableForest, HashSet<object>> tokens = new ConcurrentDictionary<ObservableForest, HashSet<object>>();

        public void RemoveTokensOf(ObservableForest forest) => this.tokens.TryRemove(forest, out _);
    }

    /// <summary>
    /// The flow result views that are open, by the scenario they show; a view leaves the list
    /// when it is disposed.
    /// </summary>
    public static class FlowBrowserTracker
    {
        private static readonly ConcurrentDictionary<FlowScenario, int> open = new ConcurrentDictionary<FlowScenario, int>();

        public static void Remove(FlowScenario scenario)
        {
            if (scenario != null)
            {
                open.TryRemove(scenario, out _);
            }
        }
    }
}
