/*
 * Represents what a chunk points at as four cases: an empty Nothing, a Line or a Margin that each
 * carry one line index, and a Run that carries a line index, a run index and a
 * CodeColoringView.RunInteraction value. Each case is a nested subclass that passes a fixed tag
 * from 0 to 3 to the base constructor. The Is* properties and Key dispatch on that tag, not on the
 * runtime type. Callers get values from Nothing and the New* factories, then read a case's data by
 * casting to its nested class or through Key. The three proxy classes only mirror those fields for
 * the debugger.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

// ─── Domain types ───────────────────────────────────────────────────

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[NoEquality]
[NoComparison]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
internal class ChunkTarget
{
    /// <summary>
    /// Case discriminator fixed at construction: 0 is Nothing, 1 is Line, 2 is Margin, 3 is Run.
    /// Every Is* check and the Key switch read it, so a subclass must pass the matching number to
    /// the base constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// Nothing carries no data, so one shared instance serves every use, and a reference check
    /// against it holds for any value obtained through the Nothing property.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ChunkTarget _unique_Nothing = new ChunkTarget(0);

    /// <summary>
    /// The tag is stored unchecked. Only 0 through 3 match a case, and each nested class passes its
    /// own fixed value.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ChunkTarget))]
    [DebuggerNonUserCode]
    internal ChunkTarget(int _tag)
    {
        this._tag = _tag;
    }

    /// <summary>
    /// Returns the shared instance instead of allocating, so every caller sees the same object.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static ChunkTarget Nothing
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        get
        { return _unique_Nothing; }
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsNothing
    {
        [DebuggerNonUserCode]
        get
        { return Tag == 0; }
    }

    /// <summary>
    /// Factory for the Line case. The index is stored as given with no range check.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode]
    internal static ChunkTarget NewLine(int _line) => new Line(_line);

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsLine
    {
        [DebuggerNonUserCode]
        get
        { return Tag == 1; }
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerNonUserCode]
    internal static ChunkTarget NewMargin(int _line) => new Margin(_line);

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsMargin
    {
        [DebuggerNonUserCode]
        get
        { return Tag == 2; }
    }

    /// <summary>
    /// Factory for the Run case. All three arguments are stored unchanged.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    [DebuggerNonUserCode]
    internal static ChunkTarget NewRun(int _line, int _run, CodeColoringView.RunInteraction _offered) => new Run(_line, _run, _offered);

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsRun
    {
        [DebuggerNonUserCode]
        get
        { return Tag == 3; }
    }

    /// <summary>
    /// Read path for the discriminator. The Is* properties test this number rather than doing a
    /// type check.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int Tag
    {
        [DebuggerNonUserCode]
        get
        { return _tag; }
    }

    /// <summary>
    /// Supplies the text for the DebuggerDisplay attribute by formatting the value with the F#
    /// structured %A printer, so a case and its fields show as one string.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() =>
        PrintFormatToString<FSharpFunc<ChunkTarget, string>>(new PrintfFormat<FSharpFunc<ChunkTarget, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

    /// <summary>
    /// Uses the same %A structured printer as the debug display, without its extra flags and
    /// precision.
    /// </summary>
    public override string ToString() =>
        PrintFormatToString<FSharpFunc<ChunkTarget, string>>(new PrintfFormat<FSharpFunc<ChunkTarget, string>, Unit, string, string, ChunkTarget>("%+A")).Invoke(this);

    /// <summary>
    /// Flattens any case into a (tag, line, run) triple, using -1 for slots a case lacks, so
    /// targets can be compared or hashed by value even though the class declares no equality of its
    /// own. The offered field of Run is not part of the key: Run(4, 2, a) and Run(4, 2, b) both
    /// give (3, 4, 2).
    /// </summary>
    internal (int, int, int) Key
    {
        get
        {
            // Switches on the stored tag and then casts down. The cast succeeds only because each
            // subclass fixes its own tag; a subclass passing another case's tag would throw an
            // invalid cast here.
            switch (Tag)
            {
                // Nothing has no line or run, so both slots are -1.
                case 0:
                    return (0, -1, -1);
                // A Line at index 7 yields (1, 7, -1).
                case 1:
                    {
                        var _ = (Line)this;
                        return (1, _._line, -1);
                    }

                case 2:
                    {
                        var _ = (Margin)this;
                        return (2, _._line, -1);
                    }

                case 3:
                    {
                        var _ = (Run)this;
                        return (3, _._line, _._run);
                    }

            }

            // Reached only for a tag outside 0 to 3, which can come only from calling the base
            // constructor directly. Such a value gets the same key as Nothing.
            return (0, -1, -1);
        }
    }

    // ─── Nested classes ─────────────────────────────────────────────

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(LineDebugTypeProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class Line : ChunkTarget
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _line;

        /// <summary>
        /// Passes tag 1 to the base, which IsLine and the Key switch rely on.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ChunkTarget))]
        [DebuggerNonUserCode]
        internal Line(int _line) : base(1)
        {
            this._line = _line;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        internal int line
        {
            [DebuggerNonUserCode]
            get
            { return _line; }
        }

    }

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(MarginDebugTypeProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class Margin : ChunkTarget
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _line;

        /// <summary>
        /// Passes tag 2. Margin has the same shape as Line and differs from it only by this tag.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ChunkTarget))]
        [DebuggerNonUserCode]
        internal Margin(int _line) : base(2)
        {
            this._line = _line;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        internal int line
        {
            [DebuggerNonUserCode]
            get
            { return _line; }
        }

    }

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(RunDebugTypeProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class Run : ChunkTarget
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _line;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _run;
        /// <summary>
        /// Stored without interpretation here. Key and the Is* properties ignore it, so it is
        /// reachable only by casting to Run and reading offered.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly CodeColoringView.RunInteraction _offered;

        /// <summary>
        /// Passes tag 3, the one case that Key treats as having both a line and a run index.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ChunkTarget))]
        [DebuggerNonUserCode]
        internal Run(int _line, int _run, CodeColoringView.RunInteraction _offered) : base(3)
        {
            this._line = _line;
            this._run = _run;
            this._offered = _offered;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        internal int line
        {
            [DebuggerNonUserCode]
            get
            { return _line; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        [DebuggerNonUserCode]
        internal int run
        {
            [DebuggerNonUserCode]
            get
            { return _run; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
        [DebuggerNonUserCode]
        internal CodeColoringView.RunInteraction offered
        {
            [DebuggerNonUserCode]
            get
            { return _offered; }
        }

    }

    /// <summary>
    /// Debugger view for Line. The proxy attribute on Line points here, so the debugger shows this
    /// public line property in place of the hidden field.
    /// </summary>
    [SpecialName]
    internal class LineDebugTypeProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Line _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ChunkTarget))]
        [DebuggerNonUserCode]
        public LineDebugTypeProxy(Line obj)
        {
            this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public int line
        {
            [DebuggerNonUserCode]
            get
            { return _obj._line; }
        }

    }

    /// <summary>
    /// Same role for Margin, exposing its single line index.
    /// </summary>
    [SpecialName]
    internal class MarginDebugTypeProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Margin _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ChunkTarget))]
        [DebuggerNonUserCode]
        public MarginDebugTypeProxy(Margin obj)
        {
            this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public int line
        {
            [DebuggerNonUserCode]
            get
            { return _obj._line; }
        }

    }

    /// <summary>
    /// Debugger view for Run, showing all three fields as public properties. It reads Run's backing
    /// fields directly rather than going through Run's accessors.
    /// </summary>
    [SpecialName]
    internal class RunDebugTypeProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Run _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ChunkTarget))]
        [DebuggerNonUserCode]
        public RunDebugTypeProxy(Run obj)
        {
            this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public int line
        {
            [DebuggerNonUserCode]
            get
            { return _obj._line; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        [DebuggerNonUserCode]
        public int run
        {
            [DebuggerNonUserCode]
            get
            { return _obj._run; }
        }

        /// <summary>
        /// Shows offered in the debugger even though Key leaves it out, so Runs that share a key
        /// can still be told apart when inspected.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
        [DebuggerNonUserCode]
        public CodeColoringView.RunInteraction offered
        {
            [DebuggerNonUserCode]
            get
            { return _obj._offered; }
        }

    }

}
