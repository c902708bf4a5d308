/*
 * Holds a weak handle to a WPF window in one of two cases: Generic, with only the window, or
 * CodeFragment, with the window plus an ObjectReference and a list of integers. The constructors
 * are internal, so callers build instances through the static factories. Callers read the window
 * back through Reference or Resource, and Resource yields it only while it has not been garbage
 * collected. Tag, IsGeneric and IsCodeFragment tell the cases apart.
 */
namespace Vallavan.Prism;

using global::Vallavan.Basis;
using global::Vallavan.Syntax;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;

[Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public abstract class WeakWindowRef
{
    #region kick off
    [DynamicDependency(
        DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
        DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes |
        DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
        typeof(WeakWindowRef))]
    internal WeakWindowRef() { }

    public static WeakWindowRef NewGeneric(WeakReference<Window> item) => new Generic(item);

    public bool IsGeneric => this is Generic;

    public static WeakWindowRef NewCodeFragment(
        WeakReference<Window> item1,
        ObjectReference item2,
        FSharpList<int> item3)
        => new CodeFragment(item1, item2, item3);

    public bool IsCodeFragment => this is CodeFragment;

    /// <summary>
    /// Generic gives 0 and CodeFragment gives 1, matching the case numbers in their
    /// CompilationMapping attributes.
    /// </summary>
    public int Tag => this is CodeFragment ? 1 : 0;

    /// <summary>
    /// Debugger text is built with F#'s structured %A formatting, applied to this instance.
    /// </summary>
    [SpecialName]
    internal object __DebugDisplay() =>
        ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WeakWindowRef, string>>(
            new PrintfFormat<FSharpFunc<WeakWindowRef, string>, Unit, string, string, string>("%+0.8A"))
            .Invoke(this);

    /// <summary>
    /// Prints the WeakReference object itself rather than the window, so the text never depends on
    /// whether the window is still alive.
    /// </summary>
    public override string ToString() =>
        "WeakWindowRef { Tag = " + Tag
            + "; Reference = " + Reference + " }";
    #endregion

    #region quieried state
    /// <summary>
    /// Wraps the window in a fresh WeakReference, so the result does not keep the window alive.
    /// </summary>
    public static WeakWindowRef OfGeneric(Window window) => NewGeneric(new(window));

    public static WeakWindowRef OfCodeFrament(Window window, ObjectReference oref, FSharpList<int> indices)
        => NewCodeFragment(new(window), oref, indices);

    /// <summary>
    /// Any instance that is not a CodeFragment is cast to Generic; for a CodeFragment, the first
    /// item is the window.
    /// </summary>
    public WeakReference<Window> Reference =>
        this is CodeFragment fragment ? fragment.item1
        : ((Generic)this).item;

    /// <summary>
    /// Gives Some window while the weak target is still reachable, otherwise null, which F# reads
    /// as None. The check runs anew on each access, so two reads can differ once the window is
    /// collected.
    /// </summary>
    public FSharpOption<Window> Resource
    {
        get
        {
            var weakRef = Reference;
            // Covers an instance built with a null WeakReference, which the factories do not
            // reject.
            if (weakRef is null)
            {
                return null;
            }
            return weakRef.TryGetTarget(out var w) ? FSharpOption<Window>.Some(w) : null;
        }
    }
    #endregion

    #region kinds
    /// <summary>
    /// The case carrying only the weak window reference, exposed read-only through Item.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Generic :
        WeakWindowRef

    {
        #region kick off
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(WeakWindowRef))]
        internal Generic(WeakReference<Window> item) : base() { this.item = item; }
        #endregion

        #region data
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly WeakReference<Window> item;

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public WeakReference<Window> Item => item;
        #endregion
    }

    /// <summary>
    /// The case carrying the window together with an ObjectReference and an integer list, exposed
    /// as Item1, Item2 and Item3 in that order.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class CodeFragment :
        WeakWindowRef

    {
        #region kick off
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(WeakWindowRef))]
            internal CodeFragment(WeakReference<Window> item1, ObjectReference item2, FSharpList<int> item3) : base() { this.item1 = item1; this.item2 = item2; this.item3 = item3; }
        #endregion

        #region data
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly WeakReference<Window> item1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ObjectReference item2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<int> item3;

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public WeakReference<Window> Item1 => item1;

        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        public ObjectReference Item2 => item2;

        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        public FSharpList<int> Item3 => item3;
        #endregion
    }
    #endregion
}
