/*
 * Immutable description of a notification to show: a title, a text message or a UI element for its
 * body, and optional settings for status, closing on mouse-down, auto-close delay and window
 * focus, plus two arbitrary tag objects. Every value is fixed in the constructor and read back
 * through get-only properties. Optional settings use FSharpOption, where a null field means None.
 * Empty builds a request with every field null, and ToString renders all fields as structured
 * text.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The request is marked as an F# record with no equality or comparison, and Equals is not
/// overridden, so two requests with identical values compare by reference only.
/// </summary>
[
  Serializable
, NoEquality
, NoComparison
, CompilationMapping(SourceConstructFlags.RecordType)
]
public sealed class NotificationRequest
{
    /// <summary>
    /// The backing fields are hidden from the debugger, so the debugger shows each value once,
    /// through its public property.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string title;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string message;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal UIElement messageUi;
    /// <summary>
    /// A null status means None, so no status was chosen; the same applies to the other
    /// FSharpOption fields.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<NotificationStatus> status;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<bool> mouseDownCloses;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<TimeSpan> closeAfter;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<bool> focusWindow;
    /// <summary>
    /// The tag and dismissTag fields are opaque objects that this type only stores and returns.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal object tag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal object dismissTag;
    /// <summary>The title of the notification.</summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Title
    {
        [DebuggerNonUserCode]
        get
        {
            return this.title;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Message
    {
        [DebuggerNonUserCode]
        get
        {
            return this.message;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public UIElement MessageUi
    {
        [DebuggerNonUserCode]
        get
        {
            return this.messageUi;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpOption<NotificationStatus> Status
    {
        [DebuggerNonUserCode]
        get
        {
            return this.status;
        }
    }

    /// <summary>True to close the notification when it is moused down, otherwise false.</summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public FSharpOption<bool> MouseDownCloses
    {
        [DebuggerNonUserCode]
        get
        {
            return this.mouseDownCloses;
        }
    }

    /// <summary>The duration after which the notification automatically closes.</summary>
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public FSharpOption<TimeSpan> CloseAfter
    {
        [DebuggerNonUserCode]
        get
        {
            return this.closeAfter;
        }
    }

    /// <summary>
    /// FocusWindow is an optional flag like MouseDownCloses, so a null value here means None.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public FSharpOption<bool> FocusWindow
    {
        [DebuggerNonUserCode]
        get
        {
            return this.focusWindow;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public object Tag
    {
        [DebuggerNonUserCode]
        get
        {
            return this.tag;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 8)]
    public object DismissTag
    {
        [DebuggerNonUserCode]
        get
        {
            return this.dismissTag;
        }
    }

    /// <summary>
    /// The dynamic dependency keeps every field and property from being trimmed, because the %+A
    /// formatting in ToString reads them by reflection.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (NotificationRequest))]
    public NotificationRequest(string title, string message, UIElement messageUi, FSharpOption<NotificationStatus> status, FSharpOption<bool> mouseDownCloses, FSharpOption<TimeSpan> closeAfter, FSharpOption<bool> focusWindow, object tag, object dismissTag)
    {
        // Arguments are stored exactly as given, with no validation, so any of them may be null,
        // and a null option stays None.
        this.title = title;
        this.message = message;
        this.messageUi = messageUi;
        this.status = status;
        this.mouseDownCloses = mouseDownCloses;
        this.closeAfter = closeAfter;
        this.focusWindow = focusWindow;
        this.tag = tag;
        this.dismissTag = dismissTag;
    }

    public override string ToString()
    {
        // The %+A format is built into a function from the request to a string and applied to this
        // instance, producing a structured dump of every field.
        return ExtraTopLevelOperators.PrintFormatToString<
          Microsoft.FSharp.Core.FSharpFunc<NotificationRequest, string>
        >(
          new 
            PrintfFormat<
              Microsoft.FSharp.Core.FSharpFunc<NotificationRequest, string>
            , Microsoft.FSharp.Core.Unit
            , string
            , string
            , NotificationRequest
            >("%+A")
        )
        .Invoke(this);
    }

    /// <summary>
    /// Each read allocates a new all-null request, and since equality is by reference, two reads of
    /// Empty are not equal to each other.
    /// </summary>
    public static NotificationRequest Empty
    {
        get
        {
            return new NotificationRequest((string)null, (string)null, (UIElement)null, (FSharpOption<NotificationStatus>)null, (FSharpOption<bool>)null, (FSharpOption<TimeSpan>)null, (FSharpOption<bool>)null, (object)null, (object)null);
        }
    }
}
