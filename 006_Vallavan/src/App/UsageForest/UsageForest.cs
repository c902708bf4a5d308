namespace Vallavan.Prism;

/// <summary>The trees of usages (find usages, free-text search results): the keys their nodes are merged and sorted by.</summary>
public static partial class UsageForest
{
    /// <summary>
    /// A usage node's identity: an object (0, by its symbol) or a place inside one (1, the object's
    /// symbol and the place's key, such as a line). Nodes with equal keys are the same node;
    /// siblings sort by LocalSortKey.
    /// </summary>
    [Serializable]
    public abstract class Key : IEquatable<Key>, IComparable<Key>, IComparable
    {
        private protected Key(int tag, int objectSymbol)
        {
            this.Tag = tag;
            this.ObjectSymbol = objectSymbol;
        }

        public int Tag { get; }

        public int ObjectSymbol { get; }

        public static Key NewObject(int objectSymbol) => new Object(objectSymbol);

        public static Key NewLocal(int objectSymbol, int localKey) => new Local(objectSymbol, localKey);

        public bool IsObject => this.Tag == 0;

        public bool IsLocal => this.Tag == 1;

        /// <summary>The order among siblings: a place's key; 0 for an object.</summary>
        public abstract int LocalSortKey { get; }

        public bool Equals(Key other) => other is not null && other.Tag == this.Tag && other.ObjectSymbol == this.ObjectSymbol && other.LocalSortKey == this.LocalSortKey;

        public override bool Equals(object obj) => this.Equals(obj as Key);

        public override int GetHashCode() => HashCode.Combine(this.Tag, this.ObjectSymbol, this.LocalSortKey);

        public int CompareTo(Key other) =>
            other is null ? 1
            : this.Tag != other.Tag ? this.Tag.CompareTo(other.Tag)
            : this.ObjectSymbol != other.ObjectSymbol ? this.ObjectSymbol.CompareTo(other.ObjectSymbol)
            : this.LocalSortKey.CompareTo(other.LocalSortKey);

        public int CompareTo(object obj) => this.CompareTo(obj as Key);

        [Serializable]
        public sealed class Object : Key
        {
            internal Object(int item) : base(0, item)
            {
            }

            public int Item => this.ObjectSymbol;

            public override int LocalSortKey => 0;

            public override string ToString() => $"Object {this.Item}";
        }

        [Serializable]
        public sealed class Local : Key
        {
            internal Local(int item1, int item2) : base(1, item1) => this.Item2 = item2;

            public int Item1 => this.ObjectSymbol;

            public int Item2 { get; }

            public override int LocalSortKey => this.Item2;

            public override string ToString() => $"Local {this.Item1} {this.Item2}";
        }
    }
}
