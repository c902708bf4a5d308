namespace Vallavan.Prism;

using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;

/// <summary>
/// Defines the reload policy for synchronized navigation target documents.
/// </summary>
[Serializable]
public sealed class ReloadPolicy : IEquatable<ReloadPolicy>, IStructuralEquatable, IComparable<ReloadPolicy>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Shared singletons back the public cases; tag 0 must stay Load because IsLoad and ToString
    /// test the tag.
    /// </summary>
    private static readonly ReloadPolicy LoadCase = new ReloadPolicy(0);
    private static readonly ReloadPolicy ReloadCase = new ReloadPolicy(1);

    internal ReloadPolicy(int tag)
    {
        Tag = tag;
    }

    /// <summary>
    /// Loads the target document if it is not already open.
    /// If the target document is already open, focuses the open document and aligns
    /// the selection to the requested link target without reloading its source.
    /// </summary>
    public static ReloadPolicy Load => LoadCase;

    public bool IsLoad => Tag == 0;

    /// <summary>
    /// Reloads the target document before navigation,
    /// even if it is already open and may contain unsaved changes.
    /// </summary>
    public static ReloadPolicy Reload => ReloadCase;

    public bool IsReload => Tag == 1;

    public int Tag { get; }

    /// <summary>
    /// Any tag other than 0 prints as "Reload", although IsReload is true only for tag 1.
    /// </summary>
    public override string ToString() => IsLoad ? "Load" : "Reload";

    public int CompareTo(ReloadPolicy obj)
    {
        if (obj == null)
        {
            return 1;
        }
        // Subtracting tags cannot overflow because tags are only 0 or 1, so the sign orders Load
        // before Reload.
        return Tag - obj.Tag;
    }

    /// <summary>
    /// A non-ReloadPolicy argument throws InvalidCastException from the cast, while null reaches
    /// the typed overload and compares as greater.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((ReloadPolicy)obj);

    /// <summary>
    /// The comparer is ignored because the only compared state is the integer tag.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) => CompareTo((ReloadPolicy)obj);

    /// <summary>
    /// The tag is the whole identity, so it serves as the hash and agrees with Equals.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) => Tag;

    public override int GetHashCode() => Tag;

    public bool Equals(ReloadPolicy obj, IEqualityComparer comp) => Equals(obj);

    public bool Equals(object obj, IEqualityComparer comp) => obj is ReloadPolicy other && Equals(other, comp);

    /// <summary>
    /// Equality goes by tag rather than reference, so an instance built with the internal
    /// constructor equals the shared case with the same tag.
    /// </summary>
    public bool Equals(ReloadPolicy obj) => obj != null && Tag == obj.Tag;

    public override bool Equals(object obj) => obj is ReloadPolicy other && Equals(other);
}

/// <summary>
/// Defines how failures caused by invalid or incomplete navigation targets
/// should be reported or suppressed.
/// </summary>
/// <remarks>
/// <para>
/// This policy applies only to expected navigation-target failures,
/// such as a missing file, a missing webpage, a missing workspace root,
/// or an unresolved source location within an otherwise accessible document.
/// </para>
/// <para>
/// It does not apply to unexpected synchronized navigation errors,
/// such as failures occurring during document opening, command execution,
/// or alignment after a valid target has been resolved.
/// These unexpected failures should be surfaced according to the host's
/// normal error-reporting behavior.
/// </para>
/// <para>
/// In webpage-based navigation modes, an HTTP 404 response must be treated
/// as an expected navigation-target failure.
/// </para>
/// <para>
/// In automatic linked navigation (<c>As Is</c> or <c>As Control File</c>),
/// <see cref="Suppress"/> means that failures caused by invalid or incomplete
/// link targets are silently ignored without any notification.
/// </para>
/// </remarks>
[Serializable]
public sealed class NavigationErrorPolicy : IEquatable<NavigationErrorPolicy>, IStructuralEquatable, IComparable<NavigationErrorPolicy>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Tags 0, 1 and 2 fix the Suppress, Fail and Dialog cases; IsSuppress, IsFail, IsDialog and
    /// ToString all read these values.
    /// </summary>
    private static readonly NavigationErrorPolicy SuppressCase = new NavigationErrorPolicy(0);
    private static readonly NavigationErrorPolicy FailCase = new NavigationErrorPolicy(1);
    private static readonly NavigationErrorPolicy DialogCase = new NavigationErrorPolicy(2);

    internal NavigationErrorPolicy(int tag)
    {
        Tag = tag;
    }

    /// <summary>
    /// Silently ignores failures caused by invalid or incomplete navigation targets.
    /// </summary>
    public static NavigationErrorPolicy Suppress => SuppressCase;

    public bool IsSuppress => Tag == 0;

    /// <summary>
    /// Reports failures caused by invalid or incomplete navigation targets
    /// by using the host's normal navigation-failure notification behavior,
    /// without showing a modal dialog.
    /// </summary>
    public static NavigationErrorPolicy Fail => FailCase;

    public bool IsFail => Tag == 1;

    /// <summary>
    /// Reports failures caused by invalid or incomplete navigation targets
    /// by showing a modal dialog.
    /// </summary>
    public static NavigationErrorPolicy Dialog => DialogCase;

    public bool IsDialog => Tag == 2;

    public int Tag { get; }

    public override string ToString()
    {
        if (IsSuppress)
        {
            return "Suppress";
        }
        // Any tag other than 0 or 1 prints as "Dialog".
        return IsFail ? "Fail" : "Dialog";
    }

    public int CompareTo(NavigationErrorPolicy obj)
    {
        if (obj == null)
        {
            return 1;
        }
        // Tags are only 0, 1 or 2, so the difference cannot overflow; the order is Suppress, Fail,
        // Dialog.
        return Tag - obj.Tag;
    }

    /// <summary>
    /// A non-NavigationErrorPolicy argument throws InvalidCastException from the cast, while null
    /// compares as greater.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((NavigationErrorPolicy)obj);

    /// <summary>
    /// The comparer is ignored because the only compared state is the integer tag.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) => CompareTo((NavigationErrorPolicy)obj);

    /// <summary>
    /// The tag is the whole identity, so it serves as the hash and agrees with Equals.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) => Tag;

    public override int GetHashCode() => Tag;

    public bool Equals(NavigationErrorPolicy obj, IEqualityComparer comp) => Equals(obj);

    public bool Equals(object obj, IEqualityComparer comp) => obj is NavigationErrorPolicy other && Equals(other, comp);

    /// <summary>
    /// Equality goes by tag rather than reference, so an instance built with the internal
    /// constructor equals the shared case with the same tag.
    /// </summary>
    public bool Equals(NavigationErrorPolicy obj) => obj != null && Tag == obj.Tag;

    public override bool Equals(object obj) => obj is NavigationErrorPolicy other && Equals(other);
}

/// <summary>
/// Defines how a synchronized navigation request should be performed
/// in the target document.
/// </summary>
[Serializable]
[NoEquality, NoComparison]
public sealed class LinkNavigationBehaviorOptions
{
    public LinkNavigationBehaviorOptions(FSharpValueOption<bool> showInBaseObject, ReloadPolicy reloadPolicy, bool ensureObjectPageShown, bool focusInObjectIndex, NavigationErrorPolicy errorPolicy)
    {
        ShowInBaseObject = showInBaseObject;
        ReloadPolicy = reloadPolicy;
        EnsureObjectPageShown = ensureObjectPageShown;
        FocusInObjectIndex = focusInObjectIndex;
        ErrorPolicy = errorPolicy;
    }

    /// <summary>
    /// Optionally overrides whether navigation Base Objects appear in the Control File.
    /// </summary>
    public FSharpValueOption<bool> ShowInBaseObject { get; }

    /// <summary>
    /// Specifies whether the target document should be reloaded
    /// even if it is already open.
    /// </summary>
    public ReloadPolicy ReloadPolicy { get; }

    /// <summary>
    /// Indicates whether the target document should surface its object page
    /// (the Control File) after navigation. For Control Files, use instead <see cref="FocusInObjectIndex"/>.
    /// </summary>
    public bool EnsureObjectPageShown { get; }

    /// <summary>
    /// Indicates whether the target document's Object Index should receive focus
    /// after navigation. Intended for Control File navigation.
    /// </summary>
    public bool FocusInObjectIndex { get; }

    /// <summary>
    /// Specifies how status messages are shown in the target after navigation.
    /// </summary>
    public NavigationErrorPolicy ErrorPolicy { get; }

    /// <summary>
    /// Gets a value indicating whether navigation Base Objects appear in the Control File.
    /// </summary>
    public bool IsShowInBaseObject
    {
        get
        {
            var value = ShowInBaseObject;
            // ValueNone and ValueSome false both yield false, so the override only takes effect
            // when explicitly set to true.
            return value.IsSome && value.Value;
        }
    }

    /// <summary>
    /// Gets the default behavior used by ordinary UI navigation features,
    /// such as link navigation in the Control File.
    /// </summary>
    public static LinkNavigationBehaviorOptions Default =>
        new LinkNavigationBehaviorOptions(
            FSharpValueOption<bool>.ValueNone,
            ReloadPolicy.Load,
            true,
            false,
            NavigationErrorPolicy.Dialog);

    public override string ToString() =>
        $"{{ ShowInBaseObject = {ShowInBaseObject}; ReloadPolicy = {ReloadPolicy}; EnsureObjectPageShown = {EnsureObjectPageShown}; FocusInObjectIndex = {FocusInObjectIndex}; ErrorPolicy = {ErrorPolicy} }}";
}

/// <summary>
/// Describes both the target location and the behavior of a synchronized navigation request.
/// </summary>
[Serializable]
[NoEquality, NoComparison]
public sealed class LinkNavigationOptions
{
    public LinkNavigationOptions(Link target, FSharpOption<Link> source, FSharpOption<LinkNavigationBehaviorOptions> behavior)
    {
        Target = target;
        Source = source;
        Behavior = behavior;
    }

    /// <summary>
    /// Specifies the external file and source location to open and align to.
    /// </summary>
    public Link Target { get; }

    /// <summary>
    /// Optionally specifies the source location of the current document
    /// that initiated the navigation request.
    /// </summary>
    public FSharpOption<Link> Source { get; }

    /// <summary>
    /// Optionally specifies how synchronized navigation should be performed
    /// in the target document.
    /// </summary>
    public FSharpOption<LinkNavigationBehaviorOptions> Behavior { get; }

    public bool IsShowInBaseObject
    {
        get
        {
            var behavior = Behavior;
            // FSharpOption represents None as null, so a null check here stands for "no behavior
            // given"; absent behavior yields false rather than falling back to Default.
            return behavior != null && behavior.Value.IsShowInBaseObject;
        }
    }

    public override string ToString() =>
        $"{{ Target = {Target}; Source = {(Source == null ? "None" : Source.ToString())}; Behavior = {(Behavior == null ? "None" : Behavior.ToString())} }}";
}
