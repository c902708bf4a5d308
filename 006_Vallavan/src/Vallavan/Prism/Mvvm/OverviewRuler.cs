using System;
using System.Collections.Generic;
using System.Windows;

namespace Vallavan.Prism.Mvvm
{
    /// <summary>
    /// The strip beside a code view that marks where its bookmarks are. Every ruler alive is kept
    /// (weakly), so a change of bookmarks can redraw them all at once.
    /// </summary>
    public class OverviewRuler : FrameworkElement
    {
        static readonly List<WeakReference<OverviewRuler>> rulers = new List<WeakReference<OverviewRuler>>();

        public OverviewRuler()
        {
            lock (rulers)
            {
                rulers.Add(new WeakReference<OverviewRuler>(this));
            }
        }

        /// <summary>
        /// Redraws every ruler (on its own thread) and forgets the ones that were collected.
        /// </summary>
        public static void Invalidate()
        {
            List<OverviewRuler> alive = new List<OverviewRuler>();
            lock (rulers)
            {
                rulers.RemoveAll(reference => !reference.TryGetTarget(out _));
                foreach (WeakReference<OverviewRuler> reference in rulers)
                {
                    if (reference.TryGetTarget(out OverviewRuler ruler))
                        alive.Add(ruler);
                }
            }
            foreach (OverviewRuler ruler in alive)
                ruler.Dispatcher.BeginInvoke(new Action(ruler.InvalidateVisual));
        }
    }
}
