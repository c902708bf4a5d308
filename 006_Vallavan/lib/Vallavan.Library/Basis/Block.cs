/*
 * Wraps ImmutableArray for callers that pass F# options and functions. A default (uninitialised)
 * array counts as empty throughout: head and last throw on it, the try forms return None, and map
 * and filter return Empty instead of a default array.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Functions on blocks (immutable arrays), as the app's callers name them.</summary>
public static class Block
{
    /// <summary>The first element; throws on an empty block.</summary>
    public static T head<T>(ImmutableArray<T> block) =>
        block.IsDefaultOrEmpty ? throw new ArgumentException("The block is empty.", nameof(block)) : block[0];

    /// <summary>The last element; throws on an empty block.</summary>
    public static T last<T>(ImmutableArray<T> block) =>
        block.IsDefaultOrEmpty ? throw new ArgumentException("The block is empty.", nameof(block)) : block[block.Length - 1];

    /// <summary>
    /// None is passed as null, which is how F# represents an empty option.
    /// </summary>
    public static FSharpOption<T> tryHead<T>(ImmutableArray<T> block) =>
        block.IsDefaultOrEmpty ? null : FSharpOption<T>.Some(block[0]);

    public static FSharpOption<T> tryLast<T>(ImmutableArray<T> block) =>
        block.IsDefaultOrEmpty ? null : FSharpOption<T>.Some(block[block.Length - 1]);

    public static ImmutableArray<U> map<T, U>(FSharpFunc<T, U> mapping, ImmutableArray<T> block)
    {
        // Checked first because Length and enumeration both throw on a default array.
        if (block.IsDefaultOrEmpty)
            return ImmutableArray<U>.Empty;
        // The capacity is exactly the length because MoveToImmutable throws unless Count equals
        // Capacity; one Add per item keeps them equal.
        var builder = ImmutableArray.CreateBuilder<U>(block.Length);
        foreach (var item in block)
            builder.Add(mapping.Invoke(item));
        return builder.MoveToImmutable();
    }

    public static ImmutableArray<T> filter<T>(FSharpFunc<T, bool> predicate, ImmutableArray<T> block)
    {
        if (block.IsDefaultOrEmpty)
            return ImmutableArray<T>.Empty;
        // No capacity is given because the number of kept items is unknown, so ToImmutable copies
        // the builder; keeping nothing still yields Empty.
        var builder = ImmutableArray.CreateBuilder<T>();
        foreach (var item in block)
            if (predicate.Invoke(item))
                builder.Add(item);
        return builder.ToImmutable();
    }
}
