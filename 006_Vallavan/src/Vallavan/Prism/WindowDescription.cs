/*
 * Holds an immutable snapshot of a window's title, type, size, activation and state, with
 * equality, hashing and ordering over all six fields. Comparison walks the fields in declaration
 * order, compares strings ordinally and stops at the first difference. The ApplicationTheme struct
 * is a two-valued tag compared by its integer. Because it is a value type, its default value has
 * tag 0 and reports IsLight.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    [Serializable]
    public sealed class WindowDescription : IEquatable<WindowDescription>, IStructuralEquatable, IComparable<WindowDescription>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Stores the arguments as given. Null strings are accepted: they sort before any non-null
        /// string and hash to 0.
        /// </summary>
        public WindowDescription(string title, string type, double width, double height, bool isActive, string state)
        {
            Title    = title;
            Type     = type;
            Width    = width;
            Height   = height;
            IsActive = isActive;
            State    = state;
        }

        public string Title { get; }
        public string Type { get; }
        public double Width { get; }
        public double Height { get; }
        public bool IsActive { get; }
        public string State { get; }

        /// <summary>
        /// Width and Height are concatenated through double.ToString, so they use the current
        /// culture's number format.
        /// </summary>
        public override string ToString()
        {
            // Lists every field and its value.
            return "WindowDescription { Title = " + Title
                + "; Type = " + Type
                + "; Width = " + Width
                + "; Height = " + Height
                + "; IsActive = " + IsActive
                + "; State = " + State + " }";
        }

        public int CompareTo(WindowDescription other)
        {
            if (other is null) return 1;

            // Ordinal comparison orders by UTF-16 code units, so "Zeta" sorts before "alpha".
            int result = string.CompareOrdinal(Title, other.Title);
            if (result != 0) return result;

            result = string.CompareOrdinal(Type, other.Type);
            if (result != 0) return result;

            // double.CompareTo places NaN below every other value and treats two NaNs as equal, so
            // sizes containing NaN still order consistently.
            result = Width.CompareTo(other.Width);
            if (result != 0) return result;

            result = Height.CompareTo(other.Height);
            if (result != 0) return result;

            // false sorts before true.
            result = IsActive.CompareTo(other.IsActive);
            if (result != 0) return result;

            return string.CompareOrdinal(State, other.State);
        }

        public int CompareTo(object obj) => CompareTo((WindowDescription)obj);

        /// <summary>
        /// Uses the same field order as CompareTo above, but the size and activation fields go
        /// through the supplied comparer, so its rules decide those ties.
        /// </summary>
        public int CompareTo(object obj, IComparer comparer)
        {
            var other = (WindowDescription)obj;
            if (other is null) return 1;

            int result = string.CompareOrdinal(Title, other.Title);
            if (result != 0) return result;

            result = string.CompareOrdinal(Type, other.Type);
            if (result != 0) return result;

            result = comparer.Compare(Width, other.Width);
            if (result != 0) return result;

            result = comparer.Compare(Height, other.Height);
            if (result != 0) return result;

            result = comparer.Compare(IsActive, other.IsActive);
            if (result != 0) return result;

            return string.CompareOrdinal(State, other.State);
        }

        /// <summary>
        /// Folds the six field hashes with multiplier 31, starting from 0. For example, if Title
        /// hashes to 1 and Type to 2, the running value is 1 and then 1·31+2 = 33.
        /// </summary>
        public int GetHashCode(IEqualityComparer comparer)
        {
            int hash = 0;
            hash = hash * 31 + HashOf(comparer, Title);
            hash = hash * 31 + HashOf(comparer, Type);
            hash = hash * 31 + comparer.GetHashCode(Width);
            hash = hash * 31 + comparer.GetHashCode(Height);
            hash = hash * 31 + comparer.GetHashCode(IsActive);
            hash = hash * 31 + HashOf(comparer, State);
            return hash;
        }

        /// <summary>
        /// Uses the generic equality comparer so that the result matches the comparer-taking
        /// overload.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// The comparer is not used. Strings use ordinal equality and doubles use ==, under which a
        /// NaN width is unequal to itself.
        /// </summary>
        public bool Equals(WindowDescription other, IEqualityComparer comparer)
        {
            if (other is null) return false;

            return string.Equals(Title, other.Title)
                && string.Equals(Type, other.Type)
                && Width == other.Width
                && Height == other.Height
                && IsActive == other.IsActive
                && string.Equals(State, other.State);
        }

        public bool Equals(object obj, IEqualityComparer comparer) =>
            obj is WindowDescription other && Equals(other, comparer);

        /// <summary>
        /// Here the sizes use double.Equals, which treats NaN as equal to NaN, unlike the == in the
        /// comparer overload.
        /// </summary>
        public bool Equals(WindowDescription other)
        {
            if (other is null) return false;

            return string.Equals(Title, other.Title)
                && string.Equals(Type, other.Type)
                && Width.Equals(other.Width)
                && Height.Equals(other.Height)
                && IsActive == other.IsActive
                && string.Equals(State, other.State);
        }

        public override bool Equals(object obj) =>
            obj is WindowDescription other && Equals(other);

        /// <summary>
        /// Gives null strings a hash of 0 so they never reach the comparer.
        /// </summary>
        private static int HashOf(IEqualityComparer comparer, string value) =>
            value is null ? 0 : comparer.GetHashCode(value);
    }

    [Serializable]
    public struct ApplicationTheme : IEquatable<ApplicationTheme>, IStructuralEquatable, IComparable<ApplicationTheme>, IComparable, IStructuralComparable
    {
        private readonly int tag;

        internal ApplicationTheme(int tag)
        {
            this.tag = tag;
        }

        /// <summary>
        /// Each read builds a new value. Since equality is by tag, separately obtained Light values
        /// are equal.
        /// </summary>
        public static ApplicationTheme Light => new ApplicationTheme(0);

        public static ApplicationTheme Dark => new ApplicationTheme(1);

        public int Tag => tag;

        public bool IsLight => Tag == 0;

        public bool IsDark => Tag == 1;

        /// <summary>
        /// Any tag other than 1, including the default 0, prints "Light".
        /// </summary>
        public override string ToString() => IsDark ? "Dark" : "Light";

        /// <summary>
        /// Returns the tag difference: Dark against Light gives 1.
        /// </summary>
        public int CompareTo(ApplicationTheme other) =>
            tag == other.tag ? 0 : tag - other.tag;

        /// <summary>
        /// This is an unboxing cast, so a null or non-ApplicationTheme argument throws instead of
        /// returning a result.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((ApplicationTheme)obj);

        public int CompareTo(object obj, IComparer comparer) => CompareTo((ApplicationTheme)obj);

        /// <summary>
        /// The hash is the tag: 0 for Light and 1 for Dark.
        /// </summary>
        public int GetHashCode(IEqualityComparer comparer) => tag;

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(ApplicationTheme other, IEqualityComparer comparer) => tag == other.tag;

        public bool Equals(object obj, IEqualityComparer comparer) =>
            obj is ApplicationTheme other && Equals(other, comparer);

        public bool Equals(ApplicationTheme other) => tag == other.tag;

        public override bool Equals(object obj) =>
            obj is ApplicationTheme other && Equals(other);
    }
}
