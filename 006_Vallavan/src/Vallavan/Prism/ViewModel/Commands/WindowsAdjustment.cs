/*
 * Holds the command bodies and predicates of a window-adjustment view model, each an F# function
 * object over that view model. Every command body except NotifyWindowsChanged has a matching Can*
 * predicate that is false while SelectedWindow is null. The bodies move or resize the selected
 * window from a stored snapshot, set fixed or scaled sizes, center it, or hide its tooltips. The
 * static constructor creates a weak set, shared by all view models, of windows whose tooltips are
 * hidden, and then marks it ready. Readers check that mark before touching the set. The small
 * window predicates dereference weak references, test identity and match a fixed title.
 */
using System;
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Async;

namespace Vallavan.Prism.ViewModel.Commands
{
  static class WindowsAdjustment
  {
    /// <summary>
    /// The set must be assigned before windowsWithDisabledToolTipsInit is written as 2. The volatile write makes any reader
    /// that sees 2 also see the set.
    /// </summary>
    static WindowsAdjustment()
    {
      // The set is static on WindowsAdjustmentViewModel, so every view model instance shares one
      // set: a window whose tooltips were hidden through one view model counts as hidden for all
      // of them.
      WindowsAdjustmentViewModel.windowsWithDisabledToolTips = new WeakWindowsSet();
      {
        System.Threading.Volatile.Write(ref WindowsAdjustmentViewModel.windowsWithDisabledToolTipsInit,2);
      }
    }
  
internal static int initialized;
// Implementation file-private code:
    [Serializable]
    internal sealed class TryGetWindow : FSharpFunc<WeakReference<Window>,FSharpOption<Window>>
    {
      internal TryGetWindow(){}
      /// <summary>
      /// Turns a weak reference into an option through MemoryManagement.Deref. A single shared
      /// Instance is enough because the function keeps no state of its own.
      /// </summary>
      public override FSharpOption<Window> Invoke(WeakReference<Window> weakWindow)
      {
        return MemoryManagement.Deref<Window>(weakWindow);
      }
      
      internal static readonly TryGetWindow Instance = new TryGetWindow();
    }
    
    [Serializable]
    internal sealed class IsSameWindow : FSharpFunc<Window,bool>
    {
      public Window window;
      /// <summary>
      /// Captures the window to look for, so a new instance is built per lookup, unlike the
      /// stateless predicates that share one Instance.
      /// </summary>
      internal IsSameWindow(Window window)
      {
        this.window = window;
      }
      public override bool Invoke(Window w)
      {
        // Compares w with the captured window through F# generic equality rather than a direct ==
        // reference test.
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Window>(w, window);
      }
    }
  
    [Serializable]
    internal sealed class IsRecordingAssistant : FSharpFunc<Window,bool>
    {
      internal IsRecordingAssistant(){}
      /// <summary>
      /// string.Equals on two strings is ordinal and case sensitive, so a title that differs only
      /// in case or by a trailing space does not match, and a null Title gives false.
      /// </summary>
      public override bool Invoke(Window w)
      {
        return string.Equals(w.Title,"Screen Recording Assistant");
      }
      
      internal static readonly IsRecordingAssistant Instance = new IsRecordingAssistant();
    }
    
    [Serializable]
    internal sealed class IsRecordingAssistantWindow : FSharpFunc<Window,bool>
    {
      internal IsRecordingAssistantWindow(){}
      /// <summary>
      /// Runs the same title test as IsRecordingAssistant, so the two predicates give the same
      /// answer for every window.
      /// </summary>
      public override bool Invoke(Window w)
      {
        return string.Equals(w.Title,"Screen Recording Assistant");
      }
      
      internal static readonly IsRecordingAssistantWindow Instance = new IsRecordingAssistantWindow();
    }
    
    [Serializable]
    internal sealed class IsNotRecordingAssistant : FSharpFunc<Window,bool>
    {
      internal IsNotRecordingAssistant(){}
      /// <summary>
      /// Negates the title test, so a window whose Title is null counts as not being the assistant
      /// and yields true.
      /// </summary>
      public override bool Invoke(Window w)
      {
        return !string.Equals(w.Title,"Screen Recording Assistant");
      }
      
      internal static readonly IsNotRecordingAssistant Instance = new IsNotRecordingAssistant();
    }
    
    [Serializable]
    internal sealed class CanMoveToSnapshot : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @_;
      internal CanMoveToSnapshot(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// Enabled only while SelectedWindow is set; the command parameter is ignored. The other Can* commands
      /// below follow the same rule.
      /// </summary>
      public override bool Invoke(object parameter)
      {
        Window window = @_.SelectedWindow;
        int missing;
        if ((object)window==null)
        {
          missing = 1;
        }
        else
        {
          missing = 0;
        }
        return missing==0;
      }
    }
    
    [Serializable]
    internal sealed class MoveToSnapshot : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @_;
      internal MoveToSnapshot(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// Moves only: Left comes from Left and Top from Top, and the size is left alone. This relies
      /// on CanExecute for SelectedWindow being set.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        // The two writes are separate, so between them the window has the new Left and the old
        // Top.
        @_.SelectedWindow.Left=@_.selectedWindowSnapshot.Value.Left;
        @_.SelectedWindow.Top=@_.selectedWindowSnapshot.Value.Top;
        // Returning null stands for F# unit, the result type of every command body in this class.
        return null;
      }
    }
    
    [Serializable]
    internal sealed class CanResizeToSnapshot : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @_;
      internal CanResizeToSnapshot(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// Runs the same null test as CanMoveToSnapshot and reads nothing of selectedWindowSnapshot.
      /// </summary>
      public override bool Invoke(object parameter)
      {
        Window window = @_.SelectedWindow;
        int missing;
        if ((object)window==null)
        {
          missing = 1;
        }
        else
        {
          missing = 0;
        }
        return missing==0;
      }
    }
    
    [Serializable]
    internal sealed class ResizeToSnapshot : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @_;
      internal ResizeToSnapshot(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// Resizes only: Width comes from Width and Height from Height, and the position is left alone.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        ((FrameworkElement)@_.SelectedWindow).Width=@_.selectedWindowSnapshot.Value.Width;
        ((FrameworkElement)@_.SelectedWindow).Height=@_.selectedWindowSnapshot.Value.Height;
        return null;
      }
    }
    
    [Serializable]
    internal sealed class CanApplyWindowSetting : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @_;
      internal CanApplyWindowSetting(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      public override bool Invoke(object parameter)
      {
        Window window = @_.SelectedWindow;
        int missing;
        if ((object)window==null)
        {
          missing = 1;
        }
        else
        {
          missing = 0;
        }
        return missing==0;
      }
    }
    
    [Serializable]
    internal sealed class ApplyWindowSetting : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @_;
      internal ApplyWindowSetting(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        // Centers the selected window, passing Some(true) for the optional argument instead of
        // leaving it None. Width and Height are not touched here.
        WindowHelperExtensions.CenterOnScreen(@_.SelectedWindow,Microsoft.FSharp.Core.FSharpOption<bool>.Some(true));
        return null;
      }
    }
    
    [Serializable]
    internal sealed class CanResizeTo720p : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @_;
      internal CanResizeTo720p(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      public override bool Invoke(object parameter)
      {
        Window window = @_.SelectedWindow;
        int missing;
        if ((object)window==null)
        {
          missing = 1;
        }
        else
        {
          missing = 0;
        }
        return missing==0;
      }
    }
    
    [Serializable]
    internal sealed class ResizeTo720p : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @_;
      internal ResizeTo720p(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// Sets an absolute size in WPF device-independent units of 1/96 inch, so at 150% display
      /// scaling 1280 by 720 covers 1920 by 1080 physical pixels. The FrameworkElement cast is an
      /// upcast and keeps a null window null, so the first assignment would throw.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        ((FrameworkElement)@_.SelectedWindow).Width=1280.0;
        ((FrameworkElement)@_.SelectedWindow).Height=720.0;
        return null;
      }
    }
    
    [Serializable]
    internal sealed class CanResizeTo1080p : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @_;
      internal CanResizeTo1080p(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      public override bool Invoke(object parameter)
      {
        Window window = @_.SelectedWindow;
        int missing;
        if ((object)window==null)
        {
          missing = 1;
        }
        else
        {
          missing = 0;
        }
        return missing==0;
      }
    }
    
    [Serializable]
    internal sealed class ResizeTo1080p : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @_;
      internal ResizeTo1080p(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// Works like ResizeTo720p with 1920 by 1080. Left and Top are kept, and nothing here keeps
      /// the larger window inside the screen.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        ((FrameworkElement)@_.SelectedWindow).Width=1920.0;
        ((FrameworkElement)@_.SelectedWindow).Height=1080.0;
        return null;
      }
    }
    
    [Serializable]
    internal sealed class CanEnlarge : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @_;
      internal CanEnlarge(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      public override bool Invoke(object parameter)
      {
        Window window = @_.SelectedWindow;
        int missing;
        if ((object)window==null)
        {
          missing = 1;
        }
        else
        {
          missing = 0;
        }
        return missing==0;
      }
    }
    
    [Serializable]
    internal sealed class Enlarge : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @_;
      internal Enlarge(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// Scales both sides by 1.2 from their current values, so repeated calls compound: 1000 by
      /// 500 becomes 1200 by 600, then 1440 by 720. A NaN Width stays NaN after the multiply.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        ((FrameworkElement)@_.SelectedWindow).Width=((FrameworkElement)@_.SelectedWindow).Width*1.2;
        ((FrameworkElement)@_.SelectedWindow).Height=((FrameworkElement)@_.SelectedWindow).Height*1.2;
        return null;
      }
    }
    
    [Serializable]
    internal sealed class CanShrink : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @_;
      internal CanShrink(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      public override bool Invoke(object parameter)
      {
        Window window = @_.SelectedWindow;
        int missing;
        if ((object)window==null)
        {
          missing = 1;
        }
        else
        {
          missing = 0;
        }
        return missing==0;
      }
    }
    
    [Serializable]
    internal sealed class Shrink : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @_;
      internal Shrink(WindowsAdjustmentViewModel @_)
      {
        this.@_ = @_;
      }
      /// <summary>
      /// 0.8 is not the inverse of 1.2: Enlarge then Shrink takes a width of 1000 to 1200 and then
      /// to 960, so the two commands do not undo each other.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        ((FrameworkElement)@_.SelectedWindow).Width=((FrameworkElement)@_.SelectedWindow).Width*0.8;
        ((FrameworkElement)@_.SelectedWindow).Height=((FrameworkElement)@_.SelectedWindow).Height*0.8;
        return null;
      }
    }
    
    [Serializable]
    internal sealed class CanDisableToolTips : FSharpFunc<object,bool>
    {
      public WindowsAdjustmentViewModel @this;
      public override bool Invoke(object parameter)
      {
        // Is false with no selection. Otherwise it is true only while the window is absent from
        // the shared set, and no code in this class removes a window, so once DisableToolTips has
        // run for a window the command stays off for it.
        Window window = @this.SelectedWindow;
        if ((object)window==null)
        {
          return false;
        }
        else
        {
          // A value below 2 means the static constructor has not finished, and FailStaticInit
          // raises an error instead of letting Contains run on an unassigned set.
          if(System.Threading.Volatile.Read(ref WindowsAdjustmentViewModel.windowsWithDisabledToolTipsInit)<2)
          {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
          }
          return !WindowsAdjustmentViewModel.windowsWithDisabledToolTips.Contains(@this.SelectedWindow);
        }
      }
    }
    
    [Serializable]
    internal sealed class DisableToolTips : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @this;
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        // The tooltips are hidden before the window is recorded, so if SetToolTipsVisible throws,
        // the window is not added and the command stays enabled for it.
        WindowHelperExtensions.SetToolTipsVisible(@this.SelectedWindow,false);
        if(System.Threading.Volatile.Read(ref WindowsAdjustmentViewModel.windowsWithDisabledToolTipsInit)<2)
        {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }
        WindowsAdjustmentViewModel.windowsWithDisabledToolTips.Add(@this.SelectedWindow);
        // Raised after Add so that listeners reading the command state see the window already in
        // the set.
        @this.OnPropertyChanged("DisableToolTipsCommand");
        return null;
      }
    }
    
    [Serializable]
    internal sealed class NotifyWindowsChanged : FSharpFunc<object,Microsoft.FSharp.Core.Unit>
    {
      public WindowsAdjustmentViewModel @this;
      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        // Ignores its parameter and only raises a change for Windows, so bindings to that property
        // re-read it.
        @this.OnPropertyChanged("Windows");
        return null;
      }
    }
  }
  
}
