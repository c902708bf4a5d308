using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// How a code line sits relative to the marked range of the lines at its level: outside it
/// (Unselected), the only marked line (Single), the range's first or last marked line, or a line
/// between them. Each case holds the line (CodeLineViewModel.LevelAnnotations yields them).
/// </summary>
[Serializable]
public abstract class CodeLineAnnotation : IStructuralEquatable
{
    /// <summary>
    /// Each case's Tag returns one of these. IsSelected counts every value except Unselected as
    /// selected, so a new case would be selected by default.
    /// </summary>
    public static class Tags
    {
        public const int Unselected = 0;
        public const int Single = 1;
        public const int First = 2;
        public const int Between = 3;
        public const int Last = 4;
    }

    /// <summary>
    /// readonly: an annotation's line is fixed at construction.
    /// </summary>
    internal readonly CodeLineViewModel item;

    /// <summary>
    /// private protected keeps derivation inside this assembly, so outside code cannot add cases.
    /// </summary>
    private protected CodeLineAnnotation(CodeLineViewModel item) => this.item = item;

    public abstract int Tag { get; }

    /// <summary>The annotated line.</summary>
    public CodeLineViewModel CodeLine => item;

    /// <summary>Every case but Unselected lies within the marked range.</summary>
    public bool IsSelected => Tag != Tags.Unselected;

    public static CodeLineAnnotation NewUnselected(CodeLineViewModel item) => new Unselected(item);
    public static CodeLineAnnotation NewSingle(CodeLineViewModel item) => new Single(item);
    public static CodeLineAnnotation NewFirst(CodeLineViewModel item) => new First(item);
    public static CodeLineAnnotation NewBetween(CodeLineViewModel item) => new Between(item);
    public static CodeLineAnnotation NewLast(CodeLineViewModel item) => new Last(item);

    public bool IsUnselected => Tag == Tags.Unselected;
    public bool IsSingle => Tag == Tags.Single;
    public bool IsFirst => Tag == Tags.First;
    public bool IsBetween => Tag == Tags.Between;
    public bool IsLast => Tag == Tags.Last;

    /// <summary>
    /// Equal only when both the case and the line match under comp. The same line annotated as
    /// First and as Last is unequal.
    /// </summary>
    public bool Equals(object other, IEqualityComparer comp) =>
        other is CodeLineAnnotation that && that.Tag == Tag
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, item, that.item);

    /// <summary>
    /// Must stay consistent with Equals: annotations equal under comp must hash alike.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) => global::af.ae.Container.AnnotationHashCode(comp, this, null);

    public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);

    public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// A First annotation prints as "First " followed by the line's text. A null line leaves just
    /// "First ".
    /// </summary>
    public override string ToString() => GetType().Name + " " + item;

    [Serializable]
    public sealed class Unselected : CodeLineAnnotation
    {
        internal Unselected(CodeLineViewModel item) : base(item) { }
        public override int Tag => Tags.Unselected;
        public CodeLineViewModel Item => item;
    }

    [Serializable]
    public sealed class Single : CodeLineAnnotation
    {
        internal Single(CodeLineViewModel item) : base(item) { }
        public override int Tag => Tags.Single;
        public CodeLineViewModel Item => item;
    }

    [Serializable]
    public sealed class First : CodeLineAnnotation
    {
        internal First(CodeLineViewModel item) : base(item) { }
        public override int Tag => Tags.First;
        public CodeLineViewModel Item => item;
    }

    [Serializable]
    public sealed class Between : CodeLineAnnotation
    {
        internal Between(CodeLineViewModel item) : base(item) { }
        public override int Tag => Tags.Between;
        public CodeLineViewModel Item => item;
    }

    [Serializable]
    public sealed class Last : CodeLineAnnotation
    {
        internal Last(CodeLineViewModel item) : base(item) { }
        public override int Tag => Tags.Last;
        public CodeLineViewModel Item => item;
    }
}
