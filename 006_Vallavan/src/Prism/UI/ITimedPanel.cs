namespace Prism.UI;

//* A panel whose appearance advances with the frame clock (any transition or keyframe animation still
// running - a hover fade, a spinner), its next state change reported in Panel.Clock seconds. The
// runner's idle wait treats that as a cap - re-presenting a panel whose image is unchanged, so
// animations are the only things that cost frames in an idle UI.
public interface ITimedPanel
{
   //* Panel.Clock seconds of the panel's next state change not after `now`, measured from `now` (a step
   // boundary it computed for an earlier frame counts as overdue: due now), or double.PositiveInfinity
   // when nothing on it is animating
   public double NextChangeAt(double now);
}
