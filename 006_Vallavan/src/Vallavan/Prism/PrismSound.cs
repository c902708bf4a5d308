/*
 * Represents a playable sound as a one-case value whose equality, hashing and ordering never look
 * at identity: any two non-null instances are equal, hash to 0 and compare as 0.
 */
namespace Vallavan.Prism;

using System;
using System.Collections;
using Microsoft.FSharp.Core;

/// <summary>
/// A sound that can be played.
/// </summary>
[Serializable]
[RequireQualifiedAccess]
public sealed class PrismSound : IEquatable<PrismSound>, IStructuralEquatable, IComparable<PrismSound>, IComparable, IStructuralComparable
{
   /// <summary>
   /// Shared instance handed out by Success1.
   /// </summary>
   static readonly PrismSound success1 = new();

   internal PrismSound()
   {
   }

   /// <summary>
   /// The 'success' sound 1.
   /// </summary>
   public static PrismSound Success1 => success1;

   public int Tag => 0;

   /// <summary>
   /// With a single case, two sounds always compare as 0, while a null argument sorts before any
   /// sound, giving 1.
   /// </summary>
   public int CompareTo(PrismSound obj) => obj is null ? 1 : 0;

   /// <summary>
   /// The cast throws InvalidCastException for a non-PrismSound argument, while null passes through
   /// and yields 1.
   /// </summary>
   public int CompareTo(object obj) => CompareTo((PrismSound)obj);

   public int CompareTo(object obj, IComparer comp) => CompareTo((PrismSound)obj);

   public int GetHashCode(IEqualityComparer comp) => 0;

   public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

   public bool Equals(PrismSound obj, IEqualityComparer comp) => obj is not null;

   public bool Equals(object obj, IEqualityComparer comp) => obj is PrismSound sound && Equals(sound, comp);

   /// <summary>
   /// Equality holds for any non-null sound, which keeps it consistent with the constant hash of 0.
   /// </summary>
   public bool Equals(PrismSound obj) => obj is not null;

   public override bool Equals(object obj) => obj is PrismSound sound && Equals(sound);
}
