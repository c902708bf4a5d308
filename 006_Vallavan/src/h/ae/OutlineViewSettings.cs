using System.Threading;
using Vallavan.Prism.ViewModel;

namespace h.ae {
    static class OutlineViewSettings {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int init;

        /// <summary>
        /// Runs once when the type is first touched. It resets the instance counter to 0, and
        /// Volatile.Write publishes initStage to other threads.
        /// </summary>
        static OutlineViewSettings() {
            ObjectViewSettingsViewModel.lastInstanceId = 0;
            Volatile.Write(ref ObjectViewSettingsViewModel.initStage, 18);
        }
    }
}
