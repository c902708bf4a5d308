/*
 * Defines three two-valued choice types, each a sealed class that wraps an integer tag of 0 or 1.
 * Each type keeps two shared static instances and Is-properties that test the tag, so callers can
 * compare against either one. Equality, hashing and ordering all read the tag alone, so two
 * distinct objects with the same tag are equal, and the 0 case sorts before the 1 case. The
 * overloads that take an IComparer or IEqualityComparer ignore it and give the same answers as the
 * plain ones.
 */
using System;
using System.Collections;

namespace Vallavan.Prism.ViewModel.GraphControl
{
    /// What highlighting status does the item have?
    [Serializable]
    public sealed class HighlightingChoice : IEquatable<HighlightingChoice>, IStructuralEquatable, IComparable<HighlightingChoice>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The tag is the only state; every comparison, hash and Is-property reads it.
        /// </summary>
        internal readonly int tag;

        /// <summary>
        /// The Lowlighted and Highlighted properties return these shared instances, so callers
        /// normally reuse them rather than build new ones.
        /// </summary>
        private static readonly HighlightingChoice lowlighted = new HighlightingChoice(0);
        private static readonly HighlightingChoice highlighted = new HighlightingChoice(1);

        /// <summary>
        /// Internal, so code in this assembly can create an instance with any tag; such an instance
        /// equals the shared one with the same tag.
        /// </summary>
        internal HighlightingChoice(int tag)
        {
            this.tag = tag;
        }

        public static HighlightingChoice Lowlighted => lowlighted;

        public bool IsLowlighted => Tag == 0;

        public static HighlightingChoice Highlighted => highlighted;

        public bool IsHighlighted => Tag == 1;

        public int Tag => tag;

        /// <summary>
        /// Any tag other than 0 prints as "Highlighted".
        /// </summary>
        public override string ToString() => IsLowlighted ? "Lowlighted" : "Highlighted";

        /// <summary>
        /// Orders by tag difference: Lowlighted.CompareTo(Highlighted) gives 0 - 1 = -1. A null
        /// argument returns 1, so null sorts before every instance.
        /// </summary>
        public int CompareTo(HighlightingChoice obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return tag - obj.tag;
        }

        /// <summary>
        /// A null argument casts to null and returns 1; an object of another type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((HighlightingChoice)obj);

        public int CompareTo(object obj, IComparer comp) => CompareTo((HighlightingChoice)obj);

        /// <summary>
        /// The hash is the tag itself, so Lowlighted hashes to 0 and Highlighted to 1, matching the
        /// tag-based Equals.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => tag;

        public override int GetHashCode() => tag;

        public bool Equals(HighlightingChoice obj, IEqualityComparer comp) => obj != null && tag == obj.tag;

        public bool Equals(object obj, IEqualityComparer comp) => obj is HighlightingChoice other && Equals(other, comp);

        /// <summary>
        /// Compares by tag, not by reference; null is never equal.
        /// </summary>
        public bool Equals(HighlightingChoice obj) => obj != null && tag == obj.tag;

        public override bool Equals(object obj) => obj is HighlightingChoice other && Equals(other);
    }

    /// What filtering status does the item have?
    [Serializable]
    public sealed class FilterChoice : IEquatable<FilterChoice>, IStructuralEquatable, IComparable<FilterChoice>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Same layout as HighlightingChoice: tag 0 is Unfiltered and tag 1 is Filtered.
        /// </summary>
        internal readonly int tag;

        private static readonly FilterChoice unfiltered = new FilterChoice(0);
        private static readonly FilterChoice filtered = new FilterChoice(1);

        internal FilterChoice(int tag)
        {
            this.tag = tag;
        }

        public static FilterChoice Unfiltered => unfiltered;

        public bool IsUnfiltered => Tag == 0;

        public static FilterChoice Filtered => filtered;

        public bool IsFiltered => Tag == 1;

        public int Tag => tag;

        /// <summary>
        /// Any tag other than 0 prints as "Filtered".
        /// </summary>
        public override string ToString() => IsUnfiltered ? "Unfiltered" : "Filtered";

        public int CompareTo(FilterChoice obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return tag - obj.tag;
        }

        public int CompareTo(object obj) => CompareTo((FilterChoice)obj);

        public int CompareTo(object obj, IComparer comp) => CompareTo((FilterChoice)obj);

        public int GetHashCode(IEqualityComparer comp) => tag;

        public override int GetHashCode() => tag;

        public bool Equals(FilterChoice obj, IEqualityComparer comp) => obj != null && tag == obj.tag;

        public bool Equals(object obj, IEqualityComparer comp) => obj is FilterChoice other && Equals(other, comp);

        public bool Equals(FilterChoice obj) => obj != null && tag == obj.tag;

        public override bool Equals(object obj) => obj is FilterChoice other && Equals(other);
    }

    /// <summary>
    /// Same layout again: tag 0 is Graph and tag 1 is List, and any tag other than 0 prints as
    /// "List".
    /// </summary>
    [Serializable]
    public sealed class ObjectContext : IEquatable<ObjectContext>, IStructuralEquatable, IComparable<ObjectContext>, IComparable, IStructuralComparable
    {
        internal readonly int tag;

        private static readonly ObjectContext graph = new ObjectContext(0);
        private static readonly ObjectContext list = new ObjectContext(1);

        internal ObjectContext(int tag)
        {
            this.tag = tag;
        }

        public static ObjectContext Graph => graph;

        public bool IsGraph => Tag == 0;

        public static ObjectContext List => list;

        public bool IsList => Tag == 1;

        public int Tag => tag;

        public override string ToString() => IsGraph ? "Graph" : "List";

        public int CompareTo(ObjectContext obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // Graph sorts before List, since 0 - 1 = -1.
            return tag - obj.tag;
        }

        public int CompareTo(object obj) => CompareTo((ObjectContext)obj);

        public int CompareTo(object obj, IComparer comp) => CompareTo((ObjectContext)obj);

        public int GetHashCode(IEqualityComparer comp) => tag;

        public override int GetHashCode() => tag;

        public bool Equals(ObjectContext obj, IEqualityComparer comp) => obj != null && tag == obj.tag;

        public bool Equals(object obj, IEqualityComparer comp) => obj is ObjectContext other && Equals(other, comp);

        public bool Equals(ObjectContext obj) => obj != null && tag == obj.tag;

        /// <summary>
        /// Returns false for null or for an object of another type, rather than throwing as
        /// CompareTo(object) does.
        /// </summary>
        public override bool Equals(object obj) => obj is ObjectContext other && Equals(other);
    }
}
