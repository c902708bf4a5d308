/*
 * Chooses whether a close request closes at once, is ignored, or asks the user, based on the exit
 * state. A finished exit always closes, and an exit already in progress stays open.
 */
namespace Vallavan.Prism;

public enum CloseDecision
{
    Stay,
    Ask,
    Close
}

public static class CloseDecisionModule
{
    /// <summary>
    /// With zero open stores the window closes without asking, even when confirmation is on.
    /// </summary>
    public static CloseDecision forControlPanel(AppExitState state, int openStores, bool confirmClosing) =>
        state switch
        {
            { IsClosedState: true } => CloseDecision.Close,
            { IsClosingState: true } => CloseDecision.Stay,
            _ => openStores > 0 && confirmClosing ? CloseDecision.Ask : CloseDecision.Close
        };

    public static CloseDecision forStoreWindow(AppExitState state, bool confirmClosing) =>
        state switch
        {
            { IsClosedState: true } => CloseDecision.Close,
            { IsClosingState: true } => CloseDecision.Stay,
            _ => confirmClosing ? CloseDecision.Ask : CloseDecision.Close
        };
}
