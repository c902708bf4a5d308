/*
 * Supports a window-adjustment assistant. WindowSnapshot is an immutable record of a window's
 * Left, Top, Width and Height with value equality, hashing and ordering. The view model takes a
 * snapshot whenever a window is selected, so the stored bounds stay fixed while the window itself
 * moves. WeakWindowsSet remembers windows through weak references, and a static instance on the
 * view model is shared by every assistant. The view model lists the application's windows except
 * the assistant itself and exposes commands built from closures that capture the view model; each
 * command property is rebuilt on every read.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Bounds of a window at one moment. All four properties are read-only, so a snapshot never follows
/// later changes to the window.
/// </summary>
[Serializable]
public sealed class WindowSnapshot : IEquatable<WindowSnapshot>, IStructuralEquatable, IComparable<WindowSnapshot>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Keeps every field and property of this type under trimming whenever this constructor is
    /// kept.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WindowSnapshot))]
    public WindowSnapshot(double left, double top, double width, double height)
    {
        this.Left = left;
        this.Top = top;
        this.Width = width;
        this.Height = height;
    }

    public double Left { get; }

    public double Top { get; }

    public double Width { get; }

    public double Height { get; }

    /// <summary>
    /// Lists every property by name.
    /// </summary>
    public override string ToString() => "WindowSnapshot { Left = " + Left
        + "; Top = " + Top
        + "; Width = " + Width
        + "; Height = " + Height + " }";

    /// <summary>
    /// Orders by Left first, and CompareSnapshots is consulted only when both Left values compare
    /// equal. A null argument sorts before this instance, giving 1. Example: Left 10 against Left
    /// 20 yields a negative result without looking at Top.
    /// </summary>
    public int CompareTo(WindowSnapshot obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                WindowSnapshot other = obj;
                int cmp = LanguagePrimitives.GenericComparer.Compare(this.Left, other.Left);
                if (cmp < 0)
                {
                    return cmp;
                }
                else if (cmp > 0)
                {
                    return cmp;
                }
                else
                {
                    return Comparisons.WindowsAdjustment.CompareSnapshots(this, obj, null);
                }
            }
            else
            {
                return 1;
            }
        }
        else if (obj != null)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Casts instead of testing the type: a null argument gives 1, and an argument of another type
    /// throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((WindowSnapshot)obj);

    /// <summary>
    /// Same order as the typed overload, except that Left is compared through the supplied comparer
    /// and ties go to CompareSnapshotsWithComparer with that comparer. The cast at the top throws
    /// for arguments that are not snapshots.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        WindowSnapshot other = (WindowSnapshot)obj;
        if (this != null)
        {
            if ((WindowSnapshot)obj != null)
            {
                int cmp = comp.Compare(this.Left, other.Left);
                if (cmp < 0)
                {
                    return cmp;
                }
                else if (cmp > 0)
                {
                    return cmp;
                }
                else
                {
                    return Comparisons.WindowsAdjustment.CompareSnapshotsWithComparer(comp, this, other, null);
                }
            }
            else
            {
                return 1;
            }
        }
        else if ((WindowSnapshot)obj != null)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Folds the fields in the order Height, Width, Top, Left. Each step adds the field's hash,
    /// plus the previous value shifted left by 6 and right by 2, to a fixed constant, so equal
    /// snapshots hash alike and field order affects the result.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        if (this != null)
        {
            int h = 0;
            // Because h starts at 0, both shift terms are zero here, and the first step is just
            // the constant plus the hash of Height.
            h = (-1640531527) + (LanguagePrimitives.FastGenericEqualityComparerFromTable<double>().GetHashCode(this.Height) + ((h << 6) + (h >> 2)));
            h = (-1640531527) + (LanguagePrimitives.FastGenericEqualityComparerFromTable<double>().GetHashCode(this.Width) + ((h << 6) + (h >> 2)));
            h = (-1640531527) + (LanguagePrimitives.FastGenericEqualityComparerFromTable<double>().GetHashCode(this.Top) + ((h << 6) + (h >> 2)));
            h = (-1640531527) + (LanguagePrimitives.FastGenericEqualityComparerFromTable<double>().GetHashCode(this.Left) + ((h << 6) + (h >> 2)));
            return h;
        }
        else
        {
            return 0;
        }
    }

    public sealed override int GetHashCode() => ((GetHashCode(LanguagePrimitives.GenericEqualityComparer)));

    /// <summary>
    /// Compares with == in the order Left, Top, Width, Height and stops at the first difference. A
    /// NaN in any field therefore makes a snapshot unequal to itself, while 0.0 and -0.0 count as
    /// equal.
    /// </summary>
    public bool Equals(WindowSnapshot obj, IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                WindowSnapshot other = (WindowSnapshot)obj;
                if (this.Left == other.Left)
                {
                    if (this.Top == other.Top)
                    {
                        if (this.Width == other.Width)
                        {
                            return this.Height == other.Height;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (obj != null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Null or any object that is not a WindowSnapshot is unequal. Otherwise the typed overload
    /// decides.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        WindowSnapshot self = this;
        WindowSnapshot other = obj as WindowSnapshot;
        if (other != null)
        {
            return self.Equals(other, comp);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Two nulls are equal, and null against a snapshot is unequal. Between two snapshots,
    /// EqualsSnapshot decides.
    /// </summary>
    public bool Equals(WindowSnapshot obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                return Comparisons.WindowsAdjustment.EqualsSnapshot(this, obj, null);
            }
            else
            {
                return false;
            }
        }
        else if (obj != null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Goes through Equals(WindowSnapshot), so it agrees with the IEquatable overload and with
    /// GetHashCode().
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        WindowSnapshot other = obj as WindowSnapshot;
        if (other != null)
        {
            return ((Equals(other)));
        }
        else
        {
            return false;
        }
    }
}

/// <summary>
/// Set of windows that does not keep them from being collected. Each Add swaps in a new immutable
/// list with the newest entry at the head.
/// </summary>
[Serializable]
public sealed class WeakWindowsSet
{
    /// <summary>
    /// No duplicate check is made, so adding the same window twice stores two references.
    /// </summary>
    internal FSharpList<WeakReference<Window>> windows = FSharpList<WeakReference<Window>>.Empty;

    /// <summary>Remembers the window without keeping it alive.</summary>
    public void Add(Window window) => windows = FSharpList<WeakReference<Window>>.Cons(new WeakReference<Window>(window), windows);

    /// <summary>
    /// Keeps only the references for which TryGetWindow returns a window, then tests each one with
    /// IsSameWindow for the given window. Scanning stops at the first match. An empty set, or one
    /// whose targets all yield nothing, gives false.
    /// </summary>
    public bool Contains(Window window) => SeqModule.Exists<Window>((FSharpFunc<Window, bool>)new Commands.WindowsAdjustment.IsSameWindow(window), SeqModule.Choose<WeakReference<Window>, Window>((FSharpFunc<WeakReference<Window>, FSharpOption<Window>>)Commands.WindowsAdjustment.TryGetWindow.Instance, (System.Collections.Generic.IEnumerable<WeakReference<Window>>)windows));
}

/// <summary>
/// View model for the assistant: one selected window, the bounds that window had when it was
/// selected, and the application's other windows.
/// </summary>
[Serializable]
public class WindowsAdjustmentViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    /// <summary>
    /// Static, so all instances of the view model read and write the same set.
    /// </summary>
    internal static WeakWindowsSet windowsWithDisabledToolTips;

    /// <summary>Set to 2 once the set of windows with disabled tool tips exists.</summary>
    internal static int windowsWithDisabledToolTipsInit;

    /// <summary>The assistant, on the window given (or none selected yet).</summary>
    public WindowsAdjustmentViewModel(Window selectedWindow)
    {
        this.SelectedWindow = selectedWindow;
    }

    /// <summary>
    /// Scans Application.Current.Windows on every read and returns true as soon as one window
    /// satisfies IsRecordingAssistant.
    /// </summary>
    public static bool IsWindowOpen => SeqModule.Exists<Window>((FSharpFunc<Window, bool>)Commands.WindowsAdjustment.IsRecordingAssistant.Instance, System.Linq.Enumerable.Cast<Window>((global::System.Collections.IEnumerable)System.Windows.Application.Current.Windows));

    /// <summary>
    /// Activates the first window that matches IsRecordingAssistantWindow and returns true. Returns
    /// false when no window matches, and then nothing is activated.
    /// </summary>
    public static bool TryShowWindow()
    {
        var found = SeqModule.TryFind<Window>((FSharpFunc<Window, bool>)Commands.WindowsAdjustment.IsRecordingAssistantWindow.Instance, System.Linq.Enumerable.Cast<Window>((global::System.Collections.IEnumerable)System.Windows.Application.Current.Windows));
        if (found != null)
        {
            var window = found.Value;
            window.Activate();
            return true;
        }
        else
        {
            return false;
        }
    }

    private Window window;

    public string WindowTitle => "Screen Recording Assistant";

    /// <summary>
    /// Built anew on every read from the application's windows that pass IsNotRecordingAssistant.
    /// The collection does not follow windows opened or closed later; a binding sees them only when
    /// this property is read again.
    /// </summary>
    public ReadOnlyObservableCollection<Window> Windows => ObservableList.Of<Window>(SeqModule.Filter<Window>((FSharpFunc<Window, bool>)Commands.WindowsAdjustment.IsNotRecordingAssistant.Instance, System.Linq.Enumerable.Cast<Window>((global::System.Collections.IEnumerable)System.Windows.Application.Current.Windows)));

    public Window SelectedWindow
    {
        get => this.window;
        set
        {
            // The backing field is passed by reference, and the follow-up steps run only when
            // SetAndThen returns true.
            if (this.SetAndThen<Window>(ref this.window, value, nameof(this.SelectedWindow)))
            {
                // Copies the bounds at selection time, so later moves or resizes leave the
                // snapshot unchanged; clearing the selection stores None. Example: a window at
                // 100,50 sized 800x600 stores exactly those four values.
                selectedWindowSnapshot = value == null ? null : FSharpOption<WindowSnapshot>.Some(new WindowSnapshot(value.Left, value.Top, value.Width, value.Height));

                // The command properties return a new command on each read, so raising their names
                // makes bindings fetch commands again for the new selection.
                this.OnPropertiesChanged(new string[] { nameof(CurrentScreenWorkingArea), nameof(this.ResetPositionCommand), nameof(this.ResetPositionCommand), nameof(this.ResetSizeCommand), nameof(this.CenterWindowOnScreenCommand), nameof(this.ResizeWindow720pCommand), nameof(this.ResizeWindow1080pCommand), nameof(this.ScaleUpWindowCommand), nameof(this.ScaleDownWindowCommand), nameof(this.DisableToolTipsCommand) });
            }
        }
    }

    /// <summary>
    /// Null (None) whenever no window is selected. Otherwise it holds the bounds read in the
    /// SelectedWindow setter.
    /// </summary>
    internal FSharpOption<WindowSnapshot> selectedWindowSnapshot;

    /// <summary>
    /// Not a per-monitor area: X and Y stay 0, and the size is the whole virtual screen spanning
    /// all monitors.
    /// </summary>
    public Rect CurrentScreenWorkingArea
    {
        get
        {
            var rect = new Rect();
            rect.Width = SystemParameters.VirtualScreenWidth;
            rect.Height = SystemParameters.VirtualScreenHeight;
            return rect;
        }
    }

    /// <summary>
    /// Like each command property below, this creates a new command on every read from two closures
    /// that capture this view model: one runs the action and the other decides whether it can run.
    /// </summary>
    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    ResetPositionCommand => Command.Sync<object>(new Commands.WindowsAdjustment.MoveToSnapshot(this), FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanMoveToSnapshot(this)));

    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    ResetSizeCommand => Command.Sync<object>(new Commands.WindowsAdjustment.ResizeToSnapshot(this), FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanResizeToSnapshot(this)));

    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    CenterWindowOnScreenCommand => Command.Sync<object>(new Commands.WindowsAdjustment.ApplyWindowSetting(this), FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanApplyWindowSetting(this)));

    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    ResizeWindow720pCommand => Command.Sync<object>(new Commands.WindowsAdjustment.ResizeTo720p(this), FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanResizeTo720p(this)));

    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    ResizeWindow1080pCommand => Command.Sync<object>(new Commands.WindowsAdjustment.ResizeTo1080p(this), FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanResizeTo1080p(this)));

    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    ScaleUpWindowCommand => Command.Sync<object>(new Commands.WindowsAdjustment.Enlarge(this), FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanEnlarge(this)));

    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    ScaleDownWindowCommand => Command.Sync<object>(new Commands.WindowsAdjustment.Shrink(this), FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanShrink(this)));

    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    DisableToolTipsCommand => Command.Sync<object>(new Commands.WindowsAdjustment.DisableToolTips { @this = this }, FSharpOption<FSharpFunc<object, bool>>.Some((FSharpFunc<object, bool>)new Commands.WindowsAdjustment.CanDisableToolTips { @this = this }));

    /// <summary>
    /// Passes no can-execute predicate, unlike every other command here.
    /// </summary>
    public
#nullable enable
    CommunityToolkit.Mvvm.Input.IRelayCommand<object> 
#nullable restore
    RefreshWindowsCommand => Command.Sync<object>(new Commands.WindowsAdjustment.NotifyWindowsChanged { @this = this }, null);
}
