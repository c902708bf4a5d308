/*
 * Defines two immutable record types with value semantics: ObjectSweepSummary carries the counts
 * and timing figures of a sweep, and ObjectSweepBuild carries a revision string, a branch name and
 * a pending-changes flag. Both types take every value once through the constructor and expose it
 * through read-only properties. Equality, ordering and hashing are structural, so two instances
 * built from the same values are interchangeable as dictionary keys, set members or sort inputs.
 * Ordering is lexicographic in field declaration order, so the first field that differs decides
 * the result. ToString prints every field with its name.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism {
  /// <summary>
  /// Immutable snapshot of a sweep's results, with twenty-five fields. Every field takes part in
  /// Equals, GetHashCode and CompareTo, so adding, removing or reordering a field means updating
  /// the constructor and all of those methods together. If they disagree, equal records can hash
  /// differently.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ObjectSweepSummary
      : IEquatable<ObjectSweepSummary>, System.Collections.IStructuralEquatable, IComparable<ObjectSweepSummary>, IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Objects is the first sort key: CompareTo looks at the other fields only when two summaries
    /// have the same object count.
    /// </summary>
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int objects;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int objectsWithErrors;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int objectsWithLoggedErrors;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int bindingFailures;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int idleWaitsTimedOut;
    /// <summary>
    /// Elapsed time is held twice, as seconds and as whole milliseconds. The constructor does not
    /// check that the two agree, and both are compared separately in equality and ordering.
    /// </summary>
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double elapsedSeconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly long elapsedMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double meanMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double medianMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double p95Milliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double maxMilliseconds;
    /// <summary>
    /// Per-stage medians keyed by ObjectOpenStage. The map is compared and hashed structurally, and
    /// a null map hashes as 0.
    /// </summary>
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpMap<ObjectOpenStage, double> medianStages;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double medianFirstFrameMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double p95FirstFrameMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int pagesScrolled;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double medianPageMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double p95PageMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double maxPageMilliseconds;
    /// <summary>
    /// SlowPages and SlowPageMilliseconds are stored side by side, but the record does not derive
    /// one from the other. Whoever builds the summary supplies both values.
    /// </summary>
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int slowPages;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double slowPageMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int jumps;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double medianJumpMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double p95JumpMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double maxJumpMilliseconds;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int slowJumps;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int Objects {
      [DebuggerNonUserCode]
      get => objects;
    }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public int ObjectsWithErrors {
      [DebuggerNonUserCode]
      get => objectsWithErrors;
    }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public int ObjectsWithLoggedErrors {
      [DebuggerNonUserCode]
      get => objectsWithLoggedErrors;
    }
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public int BindingFailures {
      [DebuggerNonUserCode]
      get => bindingFailures;
    }
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public int IdleWaitsTimedOut {
      [DebuggerNonUserCode]
      get => idleWaitsTimedOut;
    }
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public double ElapsedSeconds {
      [DebuggerNonUserCode]
      get => elapsedSeconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public long ElapsedMilliseconds {
      [DebuggerNonUserCode]
      get => elapsedMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public double MeanMilliseconds {
      [DebuggerNonUserCode]
      get => meanMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 8)]
    public double MedianMilliseconds {
      [DebuggerNonUserCode]
      get => medianMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 9)]
    public double P95Milliseconds {
      [DebuggerNonUserCode]
      get => p95Milliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 10)]
    public double MaxMilliseconds {
      [DebuggerNonUserCode]
      get => maxMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 11)]
    public FSharpMap<ObjectOpenStage, double> MedianStages {
      [DebuggerNonUserCode]
      get => medianStages;
    }
    [CompilationMapping(SourceConstructFlags.Field, 12)]
    public double MedianFirstFrameMilliseconds {
      [DebuggerNonUserCode]
      get => medianFirstFrameMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 13)]
    public double P95FirstFrameMilliseconds {
      [DebuggerNonUserCode]
      get => p95FirstFrameMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 14)]
    public int PagesScrolled {
      [DebuggerNonUserCode]
      get => pagesScrolled;
    }
    [CompilationMapping(SourceConstructFlags.Field, 15)]
    public double MedianPageMilliseconds {
      [DebuggerNonUserCode]
      get => medianPageMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 16)]
    public double P95PageMilliseconds {
      [DebuggerNonUserCode]
      get => p95PageMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 17)]
    public double MaxPageMilliseconds {
      [DebuggerNonUserCode]
      get => maxPageMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 18)]
    public int SlowPages {
      [DebuggerNonUserCode]
      get => slowPages;
    }
    [CompilationMapping(SourceConstructFlags.Field, 19)]
    public double SlowPageMilliseconds {
      [DebuggerNonUserCode]
      get => slowPageMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 20)]
    public int Jumps {
      [DebuggerNonUserCode]
      get => jumps;
    }
    [CompilationMapping(SourceConstructFlags.Field, 21)]
    public double MedianJumpMilliseconds {
      [DebuggerNonUserCode]
      get => medianJumpMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 22)]
    public double P95JumpMilliseconds {
      [DebuggerNonUserCode]
      get => p95JumpMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 23)]
    public double MaxJumpMilliseconds {
      [DebuggerNonUserCode]
      get => maxJumpMilliseconds;
    }
    [CompilationMapping(SourceConstructFlags.Field, 24)]
    public int SlowJumps {
      [DebuggerNonUserCode]
      get => slowJumps;
    }
    /// <summary>
    /// Copies each argument into its field unchanged, with no validation, so negative counts, NaN
    /// timings or a null stage map are accepted as given.
    /// </summary>
    [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ObjectSweepSummary))]
    public ObjectSweepSummary(int objects, int objectsWithErrors, int objectsWithLoggedErrors, int bindingFailures, int idleWaitsTimedOut, double elapsedSeconds, long elapsedMilliseconds, double meanMilliseconds, double medianMilliseconds, double p95Milliseconds, double maxMilliseconds, FSharpMap<ObjectOpenStage, double> medianStages, double medianFirstFrameMilliseconds, double p95FirstFrameMilliseconds, int pagesScrolled, double medianPageMilliseconds, double p95PageMilliseconds, double maxPageMilliseconds, int slowPages, double slowPageMilliseconds, int jumps, double medianJumpMilliseconds, double p95JumpMilliseconds, double maxJumpMilliseconds, int slowJumps) {
      this.objects = objects;
      this.objectsWithErrors = objectsWithErrors;
      this.objectsWithLoggedErrors = objectsWithLoggedErrors;
      this.bindingFailures = bindingFailures;
      this.idleWaitsTimedOut = idleWaitsTimedOut;
      this.elapsedSeconds = elapsedSeconds;
      this.elapsedMilliseconds = elapsedMilliseconds;
      this.meanMilliseconds = meanMilliseconds;
      this.medianMilliseconds = medianMilliseconds;
      this.p95Milliseconds = p95Milliseconds;
      this.maxMilliseconds = maxMilliseconds;
      this.medianStages = medianStages;
      this.medianFirstFrameMilliseconds = medianFirstFrameMilliseconds;
      this.p95FirstFrameMilliseconds = p95FirstFrameMilliseconds;
      this.pagesScrolled = pagesScrolled;
      this.medianPageMilliseconds = medianPageMilliseconds;
      this.p95PageMilliseconds = p95PageMilliseconds;
      this.maxPageMilliseconds = maxPageMilliseconds;
      this.slowPages = slowPages;
      this.slowPageMilliseconds = slowPageMilliseconds;
      this.jumps = jumps;
      this.medianJumpMilliseconds = medianJumpMilliseconds;
      this.p95JumpMilliseconds = p95JumpMilliseconds;
      this.maxJumpMilliseconds = maxJumpMilliseconds;
      this.slowJumps = slowJumps;
    }
    /// <summary>
    /// Formats the record with the F# %+A structured printer, which writes each field by name. The
    /// output is for logs and debugging and is not parsed anywhere in this code.
    /// </summary>
    public override string ToString() {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepSummary, string>>(new PrintfFormat<FSharpFunc<ObjectSweepSummary, string>,Unit,string,string,ObjectSweepSummary>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Returns 1, 0 or -1 without subtraction, so large int or long differences cannot overflow.
    /// The int fields widen to long when passed in. Example: CompareValues(3, 7) gives 0 - 1 = -1.
    /// </summary>
    private static int CompareValues(long x, long y) => (x > y ? 1 : 0) - (x < y ? 1 : 0);

    /// <summary>
    /// Folds one field's hash into the running hash by adding a shifted mix of the old value and
    /// the constant -1640531527. Example: from hash 0 with fieldHash 2, both shifts are 0, so the
    /// result is -1640531527 + 2 = -1640531525. The result depends on the order in which fields are
    /// folded.
    /// </summary>
    private static int CombineHash(int hash, int fieldHash) => -1640531527 + (fieldHash + ((hash << 6) + (hash >> 2)));

    /// <summary>
    /// Continues the ordering after Objects has tied, walking the fields in declaration order and
    /// stopping at the first nonzero result. Integer fields use CompareValues. Doubles and the
    /// stage map go through the supplied comparer, so the comparer decides how NaN and the map are
    /// ordered.
    /// </summary>
    private int CompareRemainingFields(ObjectSweepSummary obj, IComparer comp) {
      int result = CompareValues(this.objectsWithErrors, obj.objectsWithErrors);
      if (result == 0) result = CompareValues(this.objectsWithLoggedErrors, obj.objectsWithLoggedErrors);
      if (result == 0) result = CompareValues(this.bindingFailures, obj.bindingFailures);
      if (result == 0) result = CompareValues(this.idleWaitsTimedOut, obj.idleWaitsTimedOut);
      if (result == 0) result = comp.Compare(this.elapsedSeconds, obj.elapsedSeconds);
      if (result == 0) result = CompareValues(this.elapsedMilliseconds, obj.elapsedMilliseconds);
      if (result == 0) result = comp.Compare(this.meanMilliseconds, obj.meanMilliseconds);
      if (result == 0) result = comp.Compare(this.medianMilliseconds, obj.medianMilliseconds);
      if (result == 0) result = comp.Compare(this.p95Milliseconds, obj.p95Milliseconds);
      if (result == 0) result = comp.Compare(this.maxMilliseconds, obj.maxMilliseconds);
      if (result == 0) result = comp.Compare(this.medianStages, obj.medianStages);
      if (result == 0) result = comp.Compare(this.medianFirstFrameMilliseconds, obj.medianFirstFrameMilliseconds);
      if (result == 0) result = comp.Compare(this.p95FirstFrameMilliseconds, obj.p95FirstFrameMilliseconds);
      if (result == 0) result = CompareValues(this.pagesScrolled, obj.pagesScrolled);
      if (result == 0) result = comp.Compare(this.medianPageMilliseconds, obj.medianPageMilliseconds);
      if (result == 0) result = comp.Compare(this.p95PageMilliseconds, obj.p95PageMilliseconds);
      if (result == 0) result = comp.Compare(this.maxPageMilliseconds, obj.maxPageMilliseconds);
      if (result == 0) result = CompareValues(this.slowPages, obj.slowPages);
      if (result == 0) result = comp.Compare(this.slowPageMilliseconds, obj.slowPageMilliseconds);
      if (result == 0) result = CompareValues(this.jumps, obj.jumps);
      if (result == 0) result = comp.Compare(this.medianJumpMilliseconds, obj.medianJumpMilliseconds);
      if (result == 0) result = comp.Compare(this.p95JumpMilliseconds, obj.p95JumpMilliseconds);
      if (result == 0) result = comp.Compare(this.maxJumpMilliseconds, obj.maxJumpMilliseconds);
      if (result == 0) result = CompareValues(this.slowJumps, obj.slowJumps);
      return result;
    }

    /// <summary>
    /// Finishes the comparer-based equality once Equals(obj, comp) has already matched Objects
    /// through ElapsedMilliseconds. For that reason this method starts at MeanMilliseconds. Doubles
    /// use ==, so a NaN field makes two otherwise identical records unequal here. Only the stage
    /// map goes through the supplied comparer.
    /// </summary>
    private bool EqualsRemainingFields(ObjectSweepSummary obj, IEqualityComparer comp) {
      return this.meanMilliseconds == obj.meanMilliseconds
        && this.medianMilliseconds == obj.medianMilliseconds
        && this.p95Milliseconds == obj.p95Milliseconds
        && this.maxMilliseconds == obj.maxMilliseconds
        && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.medianStages, obj.medianStages)
        && this.medianFirstFrameMilliseconds == obj.medianFirstFrameMilliseconds
        && this.p95FirstFrameMilliseconds == obj.p95FirstFrameMilliseconds
        && this.pagesScrolled == obj.pagesScrolled
        && this.medianPageMilliseconds == obj.medianPageMilliseconds
        && this.p95PageMilliseconds == obj.p95PageMilliseconds
        && this.maxPageMilliseconds == obj.maxPageMilliseconds
        && this.slowPages == obj.slowPages
        && this.slowPageMilliseconds == obj.slowPageMilliseconds
        && this.jumps == obj.jumps
        && this.medianJumpMilliseconds == obj.medianJumpMilliseconds
        && this.p95JumpMilliseconds == obj.p95JumpMilliseconds
        && this.maxJumpMilliseconds == obj.maxJumpMilliseconds
        && this.slowJumps == obj.slowJumps;
    }

    /// <summary>
    /// Finishes the typed Equals after Objects through IdleWaitsTimedOut have matched, so it must
    /// also cover both elapsed fields. Doubles use double.Equals, which treats NaN as equal to NaN.
    /// Because of this, a record containing NaN equals itself here but not under Equals(obj, comp).
    /// </summary>
    private bool EqualsRemainingFields(ObjectSweepSummary obj) {
      return this.elapsedSeconds.Equals(obj.elapsedSeconds)
        && this.elapsedMilliseconds == obj.elapsedMilliseconds
        && this.meanMilliseconds.Equals(obj.meanMilliseconds)
        && this.medianMilliseconds.Equals(obj.medianMilliseconds)
        && this.p95Milliseconds.Equals(obj.p95Milliseconds)
        && this.maxMilliseconds.Equals(obj.maxMilliseconds)
        && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.medianStages, obj.medianStages)
        && this.medianFirstFrameMilliseconds.Equals(obj.medianFirstFrameMilliseconds)
        && this.p95FirstFrameMilliseconds.Equals(obj.p95FirstFrameMilliseconds)
        && this.pagesScrolled == obj.pagesScrolled
        && this.medianPageMilliseconds.Equals(obj.medianPageMilliseconds)
        && this.p95PageMilliseconds.Equals(obj.p95PageMilliseconds)
        && this.maxPageMilliseconds.Equals(obj.maxPageMilliseconds)
        && this.slowPages == obj.slowPages
        && this.slowPageMilliseconds.Equals(obj.slowPageMilliseconds)
        && this.jumps == obj.jumps
        && this.medianJumpMilliseconds.Equals(obj.medianJumpMilliseconds)
        && this.p95JumpMilliseconds.Equals(obj.p95JumpMilliseconds)
        && this.maxJumpMilliseconds.Equals(obj.maxJumpMilliseconds)
        && this.slowJumps == obj.slowJumps;
    }

    /// <summary>
    /// Orders summaries by Objects first and then by every later field in declaration order, using
    /// the F# generic comparer for doubles and the stage map. A null argument sorts before any
    /// instance, so a non-null summary compared with null returns 1.
    /// </summary>
    public int CompareTo(ObjectSweepSummary obj) {
      if (this is not null) {
        if (obj is not null) {
          IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          // Both the negative and the positive case return at once. Only a tie on Objects falls
          // through to the remaining fields.
          int result = CompareValues(this.objects, obj.objects);
          if (result < 0) {
            return result;
          }
          if (result > 0) {
            return result;
          }
          return this.CompareRemainingFields(obj, comparer);
        }
        return 1;
      }
      if (obj is not null) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// The cast throws InvalidCastException when obj is not an ObjectSweepSummary. A null obj casts
    /// to null and then compares as 1.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((ObjectSweepSummary)obj);
    /// <summary>
    /// Same ordering as CompareTo(ObjectSweepSummary), but the caller's comparer is used for the
    /// non-integer fields. This lets structural comparison of enclosing F# values pass its own
    /// comparer down into this record.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      ObjectSweepSummary other = (ObjectSweepSummary)obj;
      if (this is not null) {
        if ((ObjectSweepSummary)obj is not null) {
          int result = CompareValues(this.objects, other.objects);
          if (result < 0) {
            return result;
          }
          if (result > 0) {
            return result;
          }
          return this.CompareRemainingFields(other, comp);
        }
        return 1;
      }
      if ((ObjectSweepSummary)obj is not null) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// Hashes every field that equality checks, folding them in reverse declaration order:
    /// SlowJumps first and Objects last. The integer fields are used directly as their own hash.
    /// Doubles, the elapsed long and the stage map are hashed through the supplied comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this is not null) {
        int hash = 0;
        hash = CombineHash(hash, this.slowJumps);
        hash = CombineHash(hash, comp.GetHashCode(this.maxJumpMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.p95JumpMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.medianJumpMilliseconds));
        hash = CombineHash(hash, this.jumps);
        hash = CombineHash(hash, comp.GetHashCode(this.slowPageMilliseconds));
        hash = CombineHash(hash, this.slowPages);
        hash = CombineHash(hash, comp.GetHashCode(this.maxPageMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.p95PageMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.medianPageMilliseconds));
        hash = CombineHash(hash, this.pagesScrolled);
        hash = CombineHash(hash, comp.GetHashCode(this.p95FirstFrameMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.medianFirstFrameMilliseconds));
        // A null stage map contributes 0 instead of calling the comparer, so a summary built with
        // a null map can still be hashed.
        hash = CombineHash(hash, this.medianStages is null ? 0 : comp.GetHashCode(this.medianStages));
        hash = CombineHash(hash, comp.GetHashCode(this.maxMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.p95Milliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.medianMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.meanMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.elapsedMilliseconds));
        hash = CombineHash(hash, comp.GetHashCode(this.elapsedSeconds));
        hash = CombineHash(hash, this.idleWaitsTimedOut);
        hash = CombineHash(hash, this.bindingFailures);
        hash = CombineHash(hash, this.objectsWithLoggedErrors);
        hash = CombineHash(hash, this.objectsWithErrors);
        hash = CombineHash(hash, this.objects);
        return hash;
      }
      return 0;
    }

    /// <summary>
    /// The parameterless hash delegates to the F# generic equality comparer, so it matches what F#
    /// structural equality would compute for the same record.
    /// </summary>
    public override int GetHashCode() => this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Compares fields in declaration order and returns false at the first mismatch. The seven
    /// leading fields are checked inline, through ElapsedMilliseconds, and the rest are left to
    /// EqualsRemainingFields(obj, comp). Doubles are compared with ==, so NaN never matches.
    /// </summary>
    public bool Equals(ObjectSweepSummary obj, IEqualityComparer comp) {
      if (this is not null) {
        if (obj is not null) {
          if (this.objects == obj.objects) {
            if (this.objectsWithErrors == obj.objectsWithErrors) {
              if (this.objectsWithLoggedErrors == obj.objectsWithLoggedErrors) {
                if (this.bindingFailures == obj.bindingFailures) {
                  if (this.idleWaitsTimedOut == obj.idleWaitsTimedOut) {
                    if (this.elapsedSeconds == obj.elapsedSeconds) {
                      if (this.elapsedMilliseconds == obj.elapsedMilliseconds) {
                        return this.EqualsRemainingFields(obj, comp);
                      } else {
                        return false;
                      }
                    } else {
                      return false;
                    }
                  } else {
                    return false;
                  }
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        // Two nulls are equal, and a null compared with an instance is not.
        return obj is null;
      }
    }
    /// <summary>
    /// Uses "as", so null or an object of another type returns false instead of throwing. This
    /// differs from CompareTo(object, comp), which casts.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      ObjectSweepSummary other = obj as ObjectSweepSummary;
      if (other is not null) {
        return this.Equals(other, comp);
      }
      return false;
    }
    /// <summary>
    /// Typed equality for IEquatable. The five leading integer fields are checked inline, and the
    /// rest are left to EqualsRemainingFields(obj). Doubles in that helper use double.Equals, so a
    /// NaN timing still equals itself, which keeps this method consistent with use as a dictionary
    /// key.
    /// </summary>
    public bool Equals(ObjectSweepSummary obj) {
      if (this is not null) {
        if (obj is not null) {
          if (this.objects == obj.objects) {
            if (this.objectsWithErrors == obj.objectsWithErrors) {
              if (this.objectsWithLoggedErrors == obj.objectsWithLoggedErrors) {
                if (this.bindingFailures == obj.bindingFailures) {
                  if (this.idleWaitsTimedOut == obj.idleWaitsTimedOut) {
                    return this.EqualsRemainingFields(obj);
                  } else {
                    return false;
                  }
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj is null;
      }
    }

    /// <summary>
    /// Accepts only ObjectSweepSummary instances, so null and other types give false, and otherwise
    /// defers to the typed Equals.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj is ObjectSweepSummary) {
        return this.Equals((ObjectSweepSummary)obj);
      }
      return false;
    }
  }
}

namespace Vallavan.Prism {
  /// <summary>
  /// Immutable identification of the revision a sweep ran on. It is ordered and compared by Sha,
  /// then Branch, then HasPendingChanges.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ObjectSweepBuild
      : IEquatable<ObjectSweepBuild>, System.Collections.IStructuralEquatable, IComparable<ObjectSweepBuild>, IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Sha and Branch are taken as given and may be null. Comparison and hashing both handle null
    /// strings.
    /// </summary>
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly string sha;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly string branch;
    [DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool hasPendingChanges;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Sha {
      [DebuggerNonUserCode]
      get => sha;
    }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Branch {
      [DebuggerNonUserCode]
      get => branch;
    }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public bool HasPendingChanges {
      [DebuggerNonUserCode]
      get => hasPendingChanges;
    }
    /// <summary>
    /// Stores the three values unchanged, without trimming or validation.
    /// </summary>
    [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ObjectSweepBuild))]
    public ObjectSweepBuild(string sha, string branch, bool hasPendingChanges) {
      this.sha = sha;
      this.branch = branch;
      this.hasPendingChanges = hasPendingChanges;
    }
    /// <summary>
    /// Prints the three fields by name with the F# %+A structured printer.
    /// </summary>
    public override string ToString() {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepBuild, string>>(new PrintfFormat<FSharpFunc<ObjectSweepBuild, string>,Unit,string,string,ObjectSweepBuild>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Lexicographic ordering: ordinal comparison of Sha, then of Branch, then the pending flag.
    /// CompareOrdinal sorts null before any string, and its nonzero result is returned as is, so
    /// callers should test only its sign and not expect exactly 1 or -1.
    /// </summary>
    public int CompareTo(ObjectSweepBuild obj) {
      if (this is not null) {
        if (obj is not null) {
          int result = 0;
          result = string.CompareOrdinal(this.sha, obj.sha);
          if (result < 0) {
            return result;
          }
          if (result > 0) {
            return result;
          }
          result = string.CompareOrdinal(this.branch, obj.branch);
          if (result < 0) {
            return result;
          }
          if (result > 0) {
            return result;
          }
          // Orders false before true. Example: with equal Sha and Branch, a build with pending
          // changes compared with one without gives 1 - 0 = 1.
          bool thisPending = this.hasPendingChanges;
          bool otherPending = obj.hasPendingChanges;
          return (thisPending ? 1 : 0) - (otherPending ? 1 : 0);
        }
        // Any instance sorts after null.
        return 1;
      }
      if (obj is not null) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// Throws InvalidCastException when obj is another type, and treats a null obj as smaller than
    /// this instance.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((ObjectSweepBuild)obj);
    /// <summary>
    /// Same ordering as CompareTo(ObjectSweepBuild). The comparer parameter is accepted but not
    /// used, because the strings are always compared ordinally.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      ObjectSweepBuild other = (ObjectSweepBuild)obj;
      if (this is not null) {
        if ((ObjectSweepBuild)obj is not null) {
          int result = 0;
          result = string.CompareOrdinal(this.sha, other.sha);
          if (result < 0) {
            return result;
          }
          if (result > 0) {
            return result;
          }
          result = string.CompareOrdinal(this.branch, other.branch);
          if (result < 0) {
            return result;
          }
          if (result > 0) {
            return result;
          }
          return (this.hasPendingChanges ? 1 : 0) - (other.hasPendingChanges ? 1 : 0);
        }
        return 1;
      }
      if ((ObjectSweepBuild)obj is not null) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// Folds the fields in reverse order, flag first and Sha last, using the same mixing constant
    /// and shifts as the summary type. Null strings contribute 0. The strings use their own
    /// GetHashCode, not the comparer. String hashes on this runtime can differ from one process to
    /// the next, so these values should not be persisted.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this is not null) {
        int hashAcc = 0;
        // The flag contributes 1 or 0. Starting from 0, a pending build gives -1640531527 + 1 =
        // -1640531526 after this step.
        hashAcc = -1640531527 + ((this.hasPendingChanges ? 1 : 0) + ((hashAcc << 6) + (hashAcc >> 2)));
        hashAcc = -1640531527 + ((this.branch == null ? 0 : this.branch.GetHashCode()) + ((hashAcc << 6) + (hashAcc >> 2)));
        hashAcc = -1640531527 + ((this.sha == null ? 0 : this.sha.GetHashCode()) + ((hashAcc << 6) + (hashAcc >> 2)));
        return hashAcc;
      }
      return 0;
    }

    public override int GetHashCode() => this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Equal only when Sha and Branch match ordinally and the flags agree. The comparer is not
    /// consulted, which keeps this method consistent with the comparer-free hash.
    /// </summary>
    public bool Equals(ObjectSweepBuild obj, IEqualityComparer comp) {
      if (this is not null) {
        if (obj is not null) {
          if (string.Equals(this.sha, obj.sha)) {
            if (string.Equals(this.branch, obj.branch)) {
              return this.hasPendingChanges == obj.hasPendingChanges;
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj is null;
      }
    }
    /// <summary>
    /// Null or a non-ObjectSweepBuild argument yields false rather than an exception.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      ObjectSweepBuild other = obj as ObjectSweepBuild;
      if (other is not null) {
        return this.Equals(other, comp);
      }
      return false;
    }
    /// <summary>
    /// Typed equality with the same ordinal, case-sensitive string checks as the comparer version,
    /// so both paths agree on every input.
    /// </summary>
    public bool Equals(ObjectSweepBuild obj) {
      if (this is not null) {
        if (obj is not null) {
          if (string.Equals(this.sha, obj.sha)) {
            if (string.Equals(this.branch, obj.branch)) {
              return this.hasPendingChanges == obj.hasPendingChanges;
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj is null;
      }
    }

    /// <summary>
    /// Type test first, so null and other types return false before the typed comparison runs.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj is ObjectSweepBuild) {
        return this.Equals((ObjectSweepBuild)obj);
      }
      return false;
    }
  }
}
