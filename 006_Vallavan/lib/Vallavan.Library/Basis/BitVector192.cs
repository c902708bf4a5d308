using System.Collections;

namespace Vallavan.Basis;

/// <summary>
/// 192 bits in three 64-bit words (bit 0 is the lowest bit of <see cref="Lower"/>, bit 64 of
/// <see cref="Middle"/>, bit 128 of <see cref="Upper"/>), combined as a set: the outline's node
/// kinds are such sets.
/// </summary>
[Serializable]
public readonly struct BitVector192 : IEquatable<BitVector192>, IComparable<BitVector192>, IComparable, IStructuralEquatable, IStructuralComparable
{
    public BitVector192(ulong lower, ulong middle, ulong upper)
    {
        this.Lower = lower;
        this.Middle = middle;
        this.Upper = upper;
    }

    public ulong Lower { get; }

    public ulong Middle { get; }

    public ulong Upper { get; }

    public static BitVector192 None => default;

    /// <summary>This vector with bit <paramref name="index"/> (0 to 191) set as well.</summary>
    public BitVector192 On(int index)
    {
        if (index < 0 || index >= 192)
            throw new ArgumentOutOfRangeException(nameof(index), index, "A bit index runs from 0 to 191.");
        var bit = 1UL << (index % 64);
        return index < 64 ? new BitVector192(this.Lower | bit, this.Middle, this.Upper)
            : index < 128 ? new BitVector192(this.Lower, this.Middle | bit, this.Upper)
            : new BitVector192(this.Lower, this.Middle, this.Upper | bit);
    }

    public bool IsOn(int index) =>
        index >= 0 && index < 192 && (((index < 64 ? this.Lower : index < 128 ? this.Middle : this.Upper) >> (index % 64)) & 1UL) != 0;

    public BitVector192 Or(BitVector192 other) => new(this.Lower | other.Lower, this.Middle | other.Middle, this.Upper | other.Upper);

    public BitVector192 And(BitVector192 other) => new(this.Lower & other.Lower, this.Middle & other.Middle, this.Upper & other.Upper);

    /// <summary>The bits of this vector that <paramref name="other"/> does not have.</summary>
    public BitVector192 Except(BitVector192 other) => new(this.Lower & ~other.Lower, this.Middle & ~other.Middle, this.Upper & ~other.Upper);

    public BitVector192 Not => new(~this.Lower, ~this.Middle, ~this.Upper);

    public bool IsEmpty => (this.Lower | this.Middle | this.Upper) == 0;

    public bool Equals(BitVector192 other) => this.Lower == other.Lower && this.Middle == other.Middle && this.Upper == other.Upper;

    public override bool Equals(object obj) => obj is BitVector192 other && this.Equals(other);

    public bool Equals(object other, IEqualityComparer comparer) => this.Equals(other);

    public override int GetHashCode() => HashCode.Combine(this.Lower, this.Middle, this.Upper);

    public int GetHashCode(IEqualityComparer comparer) => this.GetHashCode();

    /// <summary>Vectors order as 192-bit numbers: by their upper word, then the middle, then the lower.</summary>
    public int CompareTo(BitVector192 other)
    {
        var c = this.Upper.CompareTo(other.Upper);
        if (c == 0)
            c = this.Middle.CompareTo(other.Middle);
        return c != 0 ? c : this.Lower.CompareTo(other.Lower);
    }

    public int CompareTo(object obj) => this.CompareTo((BitVector192)obj);

    public int CompareTo(object other, IComparer comparer) => this.CompareTo((BitVector192)other);

    public static bool operator ==(BitVector192 a, BitVector192 b) => a.Equals(b);

    public static bool operator !=(BitVector192 a, BitVector192 b) => !a.Equals(b);

    public override string ToString() => $"{this.Upper:x16}{this.Middle:x16}{this.Lower:x16}";
}
