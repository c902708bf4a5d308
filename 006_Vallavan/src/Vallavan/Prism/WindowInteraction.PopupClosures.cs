using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism
{
    [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)7)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    public static partial class WindowInteraction
    {
        [Serializable]
        internal sealed partial class AutomationExceptionMessages : FSharpFunc<Exception, IEnumerable<string>>
        {
            public override IEnumerable<string> Invoke(System.Exception matchValue)
            {
                System.Exception obj0 = matchValue;
                // A vanished automation element yields no message at all, so callers collecting
                // messages simply skip it; every other exception yields exactly one.
                System.Windows.Automation.ElementNotAvailableException ena = obj0 as System.Windows.Automation.ElementNotAvailableException;
                if (ena != null)
                {
                    return SeqModule.Empty<string>();
                }
                else
                {
                    System.Exception e = matchValue;
                    return SeqModule.Singleton<string>(e.Message);
                }
            }

            /// <summary>
            /// The class holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly AutomationExceptionMessages Instance = new AutomationExceptionMessages();
        }

#if OTHER_VERSION // another version of AddSizeChangedHandler; the built copy is in WindowInteraction.ChooserClosures.cs
        [Serializable]
        internal sealed class AddSizeChangedHandler : FSharpFunc<System.Windows.SizeChangedEventHandler, Unit>
        {
            public System.Windows.Controls.ToolTip toolTip;

            [DebuggerNonUserCode]
            internal AddSizeChangedHandler(System.Windows.Controls.ToolTip toolTip)
            {
                this.toolTip = toolTip;
            }

            public override Unit Invoke(System.Windows.SizeChangedEventHandler eventDelegate)
            {
                // The handler stays on this tooltip until RemoveSizeChangedHandler is given the
                // same delegate instance.
                this.toolTip.SizeChanged += eventDelegate;
                // Null is how F# represents unit, the "no result" value of an event subscription.
                return null;
            }
        }
#endif

#if OTHER_VERSION // another version of RemoveSizeChangedHandler; the built copy is in WindowInteraction.ChooserClosures.cs
        [Serializable]
        internal sealed class RemoveSizeChangedHandler : FSharpFunc<System.Windows.SizeChangedEventHandler, Unit>
        {
            public System.Windows.Controls.ToolTip toolTip;

            [DebuggerNonUserCode]
            internal RemoveSizeChangedHandler(System.Windows.Controls.ToolTip toolTip)
            {
                this.toolTip = toolTip;
            }

            public override Unit Invoke(System.Windows.SizeChangedEventHandler eventDelegate)
            {
                // Detaching only works with the exact handler instance that was attached. Keep the
                // handler returned by SizeChangedHandlerOfCallback, because converting the
                // callback again gives a new one that this removal will not match.
                this.toolTip.SizeChanged -= eventDelegate;
                return null;
            }
        }
#endif

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        [SpecialName]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class SizeChangedCallback
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<System.Windows.SizeChangedEventArgs, Unit>> callback;

            public SizeChangedCallback(FSharpFunc<object, FSharpFunc<System.Windows.SizeChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, System.Windows.SizeChangedEventArgs e)
            {
                // InvokeFast passes sender and args in one call when the callback is a
                // two-argument closure, and otherwise applies them one at a time.
                FSharpFunc<object, System.Windows.SizeChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        [Serializable]
        internal sealed class SizeChangedHandlerOfCallback : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Windows.SizeChangedEventArgs, Unit>>, System.Windows.SizeChangedEventHandler>
        {
            [DebuggerNonUserCode]
            internal SizeChangedHandlerOfCallback()
            {
            }

            public override System.Windows.SizeChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Windows.SizeChangedEventArgs, Unit>> callback)
            {
                // Each call wraps the callback in a new object, so converting the same callback
                // twice gives two handlers that are not equal as delegates.
                WindowInteraction.SizeChangedCallback d_ = new SizeChangedCallback(callback);
                return new System.Windows.SizeChangedEventHandler(d_.Invoke);
            }

            /// <summary>
            /// The class holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly SizeChangedHandlerOfCallback Instance = new SizeChangedHandlerOfCallback();
        }

        [Serializable]
        internal sealed class PopupOfClosure : OptimizedClosures.FSharpFunc<System.Windows.DependencyObject, int, FSharpOption<System.Windows.Controls.Primitives.Popup>>
        {
            [DebuggerNonUserCode]
            internal PopupOfClosure()
            {
            }

            public override FSharpOption<System.Windows.Controls.Primitives.Popup> Invoke(System.Windows.DependencyObject visual, int depth)
            {
                return WindowInteraction.popupOf(visual, depth);
            }

            internal static readonly PopupOfClosure Instance = new PopupOfClosure();
        }

        [Serializable]
        internal sealed class ChildAtIndex : FSharpFunc<int, System.Windows.DependencyObject>
        {
            public System.Windows.DependencyObject visual;

            [DebuggerNonUserCode]
            internal ChildAtIndex(System.Windows.DependencyObject visual)
            {
                this.visual = visual;
            }

            public override System.Windows.DependencyObject Invoke(int i)
            {
                // VisualTreeHelper.GetChild throws if i is outside 0 to GetChildrenCount minus 1,
                // so the index must come from that count.
                return System.Windows.Media.VisualTreeHelper.GetChild(visual, i);
            }
        }

        [Serializable]
        internal sealed class ChildPopup : FSharpFunc<System.Windows.DependencyObject, FSharpOption<System.Windows.Controls.Primitives.Popup>>
        {
            public int depth;

            [DebuggerNonUserCode]
            internal ChildPopup(int depth)
            {
                this.depth = depth;
            }

            public override FSharpOption<System.Windows.Controls.Primitives.Popup> Invoke(System.Windows.DependencyObject child)
            {
                // Each child is searched one level deeper than its parent, so a search that starts
                // at depth 0 reaches depth 1 on its direct children.
                return WindowInteraction.popupOf(child, this.depth + 1);
            }
        }

        [Serializable]
        internal sealed class PopupAtDepth : FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>> clo1;

            [DebuggerNonUserCode]
            internal PopupAtDepth(FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>> clo1)
            {
                this.clo1 = clo1;
            }

            public override FSharpOption<System.Windows.Controls.Primitives.Popup> Invoke(int arg10)
            {
                return this.clo1.Invoke(arg10);
            }
        }

        [Serializable]
        internal sealed class PopupOfVisual : FSharpFunc<System.Windows.Media.Visual, FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>>>
        {
            public FSharpFunc<System.Windows.DependencyObject, FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>>> popupOf;

            [DebuggerNonUserCode]
            internal PopupOfVisual(FSharpFunc<System.Windows.DependencyObject, FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>>> popupOf)
            {
                this.popupOf = popupOf;
            }

            public override FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>> Invoke(System.Windows.Media.Visual arg00)
            {
                // A Visual is always a DependencyObject, so this cast cannot fail. The depth is
                // supplied later, through the returned function.
                FSharpFunc<int, FSharpOption<System.Windows.Controls.Primitives.Popup>> clo1 = this.popupOf.Invoke((System.Windows.DependencyObject)arg00);
                return new PopupAtDepth(clo1);
            }
        }
    }
}
