/*
 * Holds two snapshot records: one for the host runtime and machine, one for garbage-collector
 * memory state. Each has equality, ordering and hashing over every field it declares.
 * ObjectSweepMemory.Measure forces a full collection, reads the runtime's GC memory info and
 * copies each value into a new record. Both types compare fields lexicographically in declaration
 * order, mix their hashes in reverse order with a shift-and-add step, and print through the F# %A
 * formatter. No method here writes a field after the constructor, so a record's equality, hash and
 * sort position stay fixed once it is built.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

#nullable enable

namespace Vallavan.Prism
{
    /// <summary>
    /// F# record of six host facts, in this order: runtime version text, OS version text, machine
    /// name, processor count, page size and working set. Strings are compared ordinally and
    /// case-sensitively in Equals, CompareTo and hashing, so values that differ only in letter case
    /// make distinct records.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ObjectSweepMachine : IEquatable<ObjectSweepMachine>, IStructuralEquatable, IComparable<ObjectSweepMachine>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing field for ClrVersion, hidden from debugger views so only the property shows. It
        /// may be null: CompareOrdinal, string.Equals and the hash code all accept null strings.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _clrVersion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _osVersion;

        /// <summary>
        /// Backing field for MachineName; null is accepted, as with the other string fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _machineName;

        /// <summary>
        /// Compared with the sign idiom in CompareTo and added raw into the hash.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _processorCount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _systemPageSize;

        /// <summary>
        /// The only 64-bit field in this record, so the hash mixes in long.GetHashCode rather than
        /// the raw value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _workingSet;

        /// <summary>
        /// Field index 0 in the record layout. It matches the first constructor parameter and the
        /// first key that CompareTo checks.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string ClrVersion
        {
            // DebuggerNonUserCode makes the debugger step over this getter when Just My Code is
            // on; the same holds for every getter below.
            [DebuggerNonUserCode]
            get
            {
                return _clrVersion;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string OsVersion
        {
            [DebuggerNonUserCode]
            get
            {
                return _osVersion;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string MachineName
        {
            [DebuggerNonUserCode]
            get
            {
                return _machineName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int ProcessorCount
        {
            [DebuggerNonUserCode]
            get
            {
                return _processorCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public int SystemPageSize
        {
            [DebuggerNonUserCode]
            get
            {
                return _systemPageSize;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public long WorkingSet
        {
            [DebuggerNonUserCode]
            get
            {
                return _workingSet;
            }
        }

        /// <summary>
        /// DynamicDependency keeps all public and non-public fields and properties when the
        /// constructor survives trimming. Reflection over them, such as the %A printer used by
        /// ToString, then still finds them.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectSweepMachine))]
        public ObjectSweepMachine(string clrVersion, string osVersion, string machineName, int processorCount, int systemPageSize, long workingSet)
        {
            // Arguments are stored as given, with no checks: null strings and zero or negative
            // counts are all accepted.
            _clrVersion = clrVersion;
            _osVersion = osVersion;
            _machineName = machineName;
            _processorCount = processorCount;
            _systemPageSize = systemPageSize;
            _workingSet = workingSet;
        }

        /// <summary>
        /// Builds a new F# format object on every call and prints the record in %A structured
        /// layout with the + flag. The exact text comes from FSharp.Core's printer, so don't parse
        /// it.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepMachine, string>>(new PrintfFormat<FSharpFunc<ObjectSweepMachine, string>, Unit, string, string, ObjectSweepMachine>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders records lexicographically: ClrVersion, OsVersion, MachineName, ProcessorCount,
        /// SystemPageSize, WorkingSet. The first nonzero key decides. Example: equal strings,
        /// ProcessorCount 8 versus 4 gives 1, and later keys are never read.
        /// </summary>
        public int CompareTo(ObjectSweepMachine? obj)
        {
            if (this != null)
            {
                if ((object?)obj != null)
                {
                    int num;
                    // CompareOrdinal sorts null before any non-null string. Its result need not be
                    // -1 or 1, so test only the sign.
                    num = string.CompareOrdinal(_clrVersion, obj._clrVersion);
                    // Both sign branches return the ordinal result unchanged, so only zero falls
                    // through to the next key.
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    num = string.CompareOrdinal(_osVersion, obj._osVersion);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    num = string.CompareOrdinal(_machineName, obj._machineName);
                    if (num != 0)
                    {
                        return num;
                    }
                    // Sign idiom (a > b) - (a < b), which avoids the overflow a plain subtraction
                    // could hit. With 8 and 4 it is 1 - 0 = 1, with 4 and 8 it is 0 - 1 = -1, and
                    // equal values give 0.
                    num = ((_processorCount > obj._processorCount) ? 1 : 0) - ((_processorCount < obj._processorCount) ? 1 : 0);
                    if (num != 0)
                    {
                        return num;
                    }
                    num = ((_systemPageSize > obj._systemPageSize) ? 1 : 0) - ((_systemPageSize < obj._systemPageSize) ? 1 : 0);
                    if (num != 0)
                    {
                        return num;
                    }
                    // WorkingSet is the last key, so its sign is the result when every earlier
                    // field ties.
                    return ((_workingSet > obj._workingSet) ? 1 : 0) - ((_workingSet < obj._workingSet) ? 1 : 0);
                }
                // A non-null record sorts after a null argument.
                return 1;
            }
            if ((object?)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for an object of any other type; a null argument
        /// passes through and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ObjectSweepMachine)obj);
        }

        /// <summary>
        /// Structural overload for IStructuralComparable. It uses the same key order and string
        /// rules as the typed CompareTo, and the cast at its top throws for a
        /// non-ObjectSweepMachine argument.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            ObjectSweepMachine objectSweepMachine = (ObjectSweepMachine)obj;
            if (this != null)
            {
                if ((ObjectSweepMachine)obj != null)
                {
                    int num = string.CompareOrdinal(_clrVersion, objectSweepMachine._clrVersion);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    num = string.CompareOrdinal(_osVersion, objectSweepMachine._osVersion);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    num = string.CompareOrdinal(_machineName, objectSweepMachine._machineName);
                    if (num != 0)
                    {
                        return num;
                    }
                    num = ((_processorCount > objectSweepMachine._processorCount) ? 1 : 0) - ((_processorCount < objectSweepMachine._processorCount) ? 1 : 0);
                    if (num != 0)
                    {
                        return num;
                    }
                    num = ((_systemPageSize > objectSweepMachine._systemPageSize) ? 1 : 0) - ((_systemPageSize < objectSweepMachine._systemPageSize) ? 1 : 0);
                    if (num != 0)
                    {
                        return num;
                    }
                    return ((_workingSet > objectSweepMachine._workingSet) ? 1 : 0) - ((_workingSet < objectSweepMachine._workingSet) ? 1 : 0);
                }
                return 1;
            }
            if ((ObjectSweepMachine)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Folds fields from WorkingSet back to ClrVersion. Each step computes constant +
        /// (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)), so ClrVersion is mixed last. On the
        /// first step num is 0, both shifts give 0, and num becomes the constant plus WorkingSet's
        /// hash.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // In the default unchecked context these additions wrap instead of throwing. The
                // right shift keeps the sign of a negative num.
                num = -1640531527 + (_workingSet.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_systemPageSize + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_processorCount + ((num << 6) + (num >> 2)));
                // A null string adds 0, so two records whose string fields are both null hash
                // alike. This matches string.Equals treating two nulls as equal.
                num = -1640531527 + ((_machineName?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((_osVersion?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
                // string.GetHashCode is randomized per process on .NET Core, so this hash differs
                // between runs and must not be stored or compared across processes.
                return -1640531527 + ((_clrVersion?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            }
            return 0;
        }

        /// <summary>
        /// Uses the same six fields and the same ordinal string rules as Equals, so records that
        /// are equal always hash equal.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Checks fields in declaration order and stops at the first mismatch. A null argument
        /// gives false.
        /// </summary>
        public bool Equals(ObjectSweepMachine? obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                if ((object?)obj != null)
                {
                    if (string.Equals(_clrVersion, obj._clrVersion))
                    {
                        if (string.Equals(_osVersion, obj._osVersion))
                        {
                            if (string.Equals(_machineName, obj._machineName))
                            {
                                if (_processorCount == obj._processorCount)
                                {
                                    if (_systemPageSize == obj._systemPageSize)
                                    {
                                        return _workingSet == obj._workingSet;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            // Reached only for a null receiver, where the result is true only when the argument is
            // also null.
            return !((object?)obj != null);
        }

        /// <summary>
        /// Pattern matching rejects null and every other type with false before the typed
        /// comparison runs.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (!(obj is ObjectSweepMachine objectSweepMachine))
            {
                return false;
            }
            return Equals(objectSweepMachine, comp);
        }

        /// <summary>
        /// IEquatable form with the same field checks and null rules as the comparer overload
        /// above.
        /// </summary>
        public bool Equals(ObjectSweepMachine? obj)
        {
            if (this != null)
            {
                if ((object?)obj != null)
                {
                    if (string.Equals(_clrVersion, obj._clrVersion))
                    {
                        if (string.Equals(_osVersion, obj._osVersion))
                        {
                            if (string.Equals(_machineName, obj._machineName))
                            {
                                if (_processorCount == obj._processorCount)
                                {
                                    if (_systemPageSize == obj._systemPageSize)
                                    {
                                        return _workingSet == obj._workingSet;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !((object?)obj != null);
        }

        /// <summary>
        /// Routes through the typed Equals, so Dictionary and HashSet keys use full structural
        /// equality.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (!(obj is ObjectSweepMachine objectSweepMachine))
            {
                return false;
            }
            return Equals(objectSweepMachine);
        }
    }

    /// <summary>
    /// F# record of fourteen garbage-collector figures, filled by Measure. Ordering, equality and
    /// hashing use every field, in the same declaration order as the constructor parameters.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ObjectSweepMemory : IEquatable<ObjectSweepMemory>, IStructuralEquatable, IComparable<ObjectSweepMemory>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Byte count from GC.GetTotalMemory, taken after the forced collection in Measure.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _totalMemory;

        /// <summary>
        /// Generation of the collection that the GCMemoryInfo snapshot describes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _generation;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _compacted;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _concurrent;

        /// <summary>
        /// Heap size in bytes as reported by GCMemoryInfo; it and the following long fields are
        /// copied unchanged from that struct.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _heapSizeBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _fragmentedBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _promotedBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _memoryLoadBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _highMemoryLoadThresholdBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _totalCommittedBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _totalAvailableMemoryBytes;

        /// <summary>
        /// Count of pinned objects seen by the described collection. It is a long, as the info
        /// struct reports it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _pinnedObjectsCount;

        /// <summary>
        /// Number of objects ready for finalization as reported for that collection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal long _finalizationPendingCount;

        /// <summary>
        /// The only floating-point field. Ordering and equality treat NaN in ways described at the
        /// comparison methods below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double _pauseTimePercentage;

        /// <summary>
        /// Field index 0 of 14. The indices run in declaration order and match the constructor
        /// parameters and the comparison key order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public long TotalMemory
        {
            [DebuggerNonUserCode]
            get
            {
                return _totalMemory;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int Generation
        {
            [DebuggerNonUserCode]
            get
            {
                return _generation;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool Compacted
        {
            [DebuggerNonUserCode]
            get
            {
                return _compacted;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool Concurrent
        {
            [DebuggerNonUserCode]
            get
            {
                return _concurrent;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public long HeapSizeBytes
        {
            [DebuggerNonUserCode]
            get
            {
                return _heapSizeBytes;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public long FragmentedBytes
        {
            [DebuggerNonUserCode]
            get
            {
                return _fragmentedBytes;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public long PromotedBytes
        {
            [DebuggerNonUserCode]
            get
            {
                return _promotedBytes;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public long MemoryLoadBytes
        {
            [DebuggerNonUserCode]
            get
            {
                return _memoryLoadBytes;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public long HighMemoryLoadThresholdBytes
        {
            [DebuggerNonUserCode]
            get
            {
                return _highMemoryLoadThresholdBytes;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public long TotalCommittedBytes
        {
            [DebuggerNonUserCode]
            get
            {
                return _totalCommittedBytes;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public long TotalAvailableMemoryBytes
        {
            [DebuggerNonUserCode]
            get
            {
                return _totalAvailableMemoryBytes;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public long PinnedObjectsCount
        {
            [DebuggerNonUserCode]
            get
            {
                return _pinnedObjectsCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 12)]
        public long FinalizationPendingCount
        {
            [DebuggerNonUserCode]
            get
            {
                return _finalizationPendingCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 13)]
        public double PauseTimePercentage
        {
            [DebuggerNonUserCode]
            get
            {
                return _pauseTimePercentage;
            }
        }

        /// <summary>
        /// Keeps all fields and properties through trimming, as on ObjectSweepMachine, so the %A
        /// printer in ToString can still reflect over them.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectSweepMemory))]
        public ObjectSweepMemory(long totalMemory, int generation, bool compacted, bool concurrent, long heapSizeBytes, long fragmentedBytes, long promotedBytes, long memoryLoadBytes, long highMemoryLoadThresholdBytes, long totalCommittedBytes, long totalAvailableMemoryBytes, long pinnedObjectsCount, long finalizationPendingCount, double pauseTimePercentage)
        {
            // All fourteen values are stored as given, with no range checks.
            _totalMemory = totalMemory;
            _generation = generation;
            _compacted = compacted;
            _concurrent = concurrent;
            _heapSizeBytes = heapSizeBytes;
            _fragmentedBytes = fragmentedBytes;
            _promotedBytes = promotedBytes;
            _memoryLoadBytes = memoryLoadBytes;
            _highMemoryLoadThresholdBytes = highMemoryLoadThresholdBytes;
            _totalCommittedBytes = totalCommittedBytes;
            _totalAvailableMemoryBytes = totalAvailableMemoryBytes;
            _pinnedObjectsCount = pinnedObjectsCount;
            _finalizationPendingCount = finalizationPendingCount;
            _pauseTimePercentage = pauseTimePercentage;
        }

        /// <summary>
        /// Same %A structured printing as ObjectSweepMachine.ToString, with a new format object
        /// built per call.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepMemory, string>>(new PrintfFormat<FSharpFunc<ObjectSweepMemory, string>, Unit, string, string, ObjectSweepMemory>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Compares TotalMemory, Generation and Compacted here, then hands ties to CompareRemaining
        /// for the other eleven fields in declaration order. A null argument sorts before this
        /// record.
        /// </summary>
        public int CompareTo(ObjectSweepMemory? obj)
        {
            if (this != null)
            {
                if ((object?)obj != null)
                {
                    int num;
                    // Sign idiom on long values, giving -1, 0 or 1 without subtraction overflow.
                    // For example, 2048 versus 1024 gives 1.
                    int num2 = ((_totalMemory > obj._totalMemory) ? 1 : 0) - ((_totalMemory < obj._totalMemory) ? 1 : 0);
                    num = num2;
                    if (num2 < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    int num3 = ((_generation > obj._generation) ? 1 : 0) - ((_generation < obj._generation) ? 1 : 0);
                    num = num3;
                    if (num3 < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    // Booleans as 0 or 1, so false sorts before true: false versus true gives 0 -
                    // 1 = -1.
                    num2 = ((_compacted ? 1 : 0) - (obj._compacted ? 1 : 0));
                    num = num2;
                    if (num2 < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    // Only reached when the first three keys tie.
                    return CompareRemaining(obj);
                }
                return 1;
            }
            if ((object?)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Compares Concurrent through PauseTimePercentage in declaration order with each type's
        /// CompareTo, which returns -1, 0 or 1 for bool and long. double.CompareTo places NaN
        /// before every number and treats two NaNs as equal. The argument must be non-null, which
        /// both callers ensure first.
        /// </summary>
        private int CompareRemaining(ObjectSweepMemory obj)
        {
            int num = _concurrent.CompareTo(obj._concurrent);
            if (num != 0)
            {
                return num;
            }
            num = _heapSizeBytes.CompareTo(obj._heapSizeBytes);
            if (num != 0)
            {
                return num;
            }
            num = _fragmentedBytes.CompareTo(obj._fragmentedBytes);
            if (num != 0)
            {
                return num;
            }
            num = _promotedBytes.CompareTo(obj._promotedBytes);
            if (num != 0)
            {
                return num;
            }
            num = _memoryLoadBytes.CompareTo(obj._memoryLoadBytes);
            if (num != 0)
            {
                return num;
            }
            num = _highMemoryLoadThresholdBytes.CompareTo(obj._highMemoryLoadThresholdBytes);
            if (num != 0)
            {
                return num;
            }
            num = _totalCommittedBytes.CompareTo(obj._totalCommittedBytes);
            if (num != 0)
            {
                return num;
            }
            num = _totalAvailableMemoryBytes.CompareTo(obj._totalAvailableMemoryBytes);
            if (num != 0)
            {
                return num;
            }
            num = _pinnedObjectsCount.CompareTo(obj._pinnedObjectsCount);
            if (num != 0)
            {
                return num;
            }
            num = _finalizationPendingCount.CompareTo(obj._finalizationPendingCount);
            if (num != 0)
            {
                return num;
            }
            return _pauseTimePercentage.CompareTo(obj._pauseTimePercentage);
        }

        /// <summary>
        /// The cast throws InvalidCastException for other types; null yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ObjectSweepMemory)obj);
        }

        /// <summary>
        /// Structural overload with the same key order as the typed CompareTo.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            ObjectSweepMemory objectSweepMemory = (ObjectSweepMemory)obj;
            if (this != null)
            {
                if ((ObjectSweepMemory)obj != null)
                {
                    int num;
                    int num2 = ((_totalMemory > objectSweepMemory._totalMemory) ? 1 : 0) - ((_totalMemory < objectSweepMemory._totalMemory) ? 1 : 0);
                    num = num2;
                    if (num2 < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    int num3 = ((_generation > objectSweepMemory._generation) ? 1 : 0) - ((_generation < objectSweepMemory._generation) ? 1 : 0);
                    num = num3;
                    if (num3 < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    // bool.CompareTo gives the same false-before-true order as the integer form in
                    // the typed overload.
                    num = _compacted.CompareTo(objectSweepMemory._compacted);
                    if (num != 0)
                    {
                        return num;
                    }
                    return CompareRemaining(objectSweepMemory);
                }
                return 1;
            }
            if ((ObjectSweepMemory)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Mixes fields from PauseTimePercentage back to TotalMemory with the same shift-and-add
        /// step as ObjectSweepMachine. Booleans add 0 or 1 and Generation is added raw. No strings
        /// are involved, so for a given runtime the result does not vary between processes.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (_pauseTimePercentage.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_finalizationPendingCount.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_pinnedObjectsCount.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_totalAvailableMemoryBytes.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_totalCommittedBytes.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_highMemoryLoadThresholdBytes.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_memoryLoadBytes.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_promotedBytes.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_fragmentedBytes.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_heapSizeBytes.GetHashCode() + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((_concurrent ? 1 : 0) + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((_compacted ? 1 : 0) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (_generation + ((num << 6) + (num >> 2)));
                return -1640531527 + (_totalMemory.GetHashCode() + ((num << 6) + (num >> 2)));
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Checks the first five fields in nested form and the rest in one &amp;&amp; chain; the
        /// first mismatch ends the check.
        /// </summary>
        public bool Equals(ObjectSweepMemory? obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                if ((object?)obj != null)
                {
                    if (_totalMemory == obj._totalMemory)
                    {
                        if (_generation == obj._generation)
                        {
                            if (_compacted == obj._compacted)
                            {
                                if (_concurrent == obj._concurrent)
                                {
                                    if (_heapSizeBytes == obj._heapSizeBytes)
                                    {
                                        // The percentage is compared with ==, so a NaN value here
                                        // makes the records unequal, even against itself.
                                        return _fragmentedBytes == obj._fragmentedBytes
                                            && _promotedBytes == obj._promotedBytes
                                            && _memoryLoadBytes == obj._memoryLoadBytes
                                            && _highMemoryLoadThresholdBytes == obj._highMemoryLoadThresholdBytes
                                            && _totalCommittedBytes == obj._totalCommittedBytes
                                            && _totalAvailableMemoryBytes == obj._totalAvailableMemoryBytes
                                            && _pinnedObjectsCount == obj._pinnedObjectsCount
                                            && _finalizationPendingCount == obj._finalizationPendingCount
                                            && _pauseTimePercentage == obj._pauseTimePercentage;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            // True only when the argument is null as well.
            return !((object?)obj != null);
        }

        /// <summary>
        /// Null or another type returns false before any field is read.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (!(obj is ObjectSweepMemory objectSweepMemory))
            {
                return false;
            }
            return Equals(objectSweepMemory, comp);
        }

        /// <summary>
        /// Same field order as the comparer overload, short-circuiting on the first mismatch.
        /// </summary>
        public bool Equals(ObjectSweepMemory? obj)
        {
            if (this != null)
            {
                if ((object?)obj != null)
                {
                    if (_totalMemory == obj._totalMemory)
                    {
                        if (_generation == obj._generation)
                        {
                            if (_compacted == obj._compacted)
                            {
                                if (_concurrent == obj._concurrent)
                                {
                                    if (_heapSizeBytes == obj._heapSizeBytes)
                                    {
                                        if (_fragmentedBytes == obj._fragmentedBytes)
                                        {
                                            // The percentage uses double.Equals, under which two
                                            // NaN values count as equal.
                                            return _promotedBytes == obj._promotedBytes
                                                && _memoryLoadBytes == obj._memoryLoadBytes
                                                && _highMemoryLoadThresholdBytes == obj._highMemoryLoadThresholdBytes
                                                && _totalCommittedBytes == obj._totalCommittedBytes
                                                && _totalAvailableMemoryBytes == obj._totalAvailableMemoryBytes
                                                && _pinnedObjectsCount == obj._pinnedObjectsCount
                                                && _finalizationPendingCount == obj._finalizationPendingCount
                                                && _pauseTimePercentage.Equals(obj._pauseTimePercentage);
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !((object?)obj != null);
        }

        /// <summary>
        /// Dispatches to the typed Equals, which GetHashCode pairs with.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (!(obj is ObjectSweepMemory objectSweepMemory))
            {
                return false;
            }
            return Equals(objectSweepMemory);
        }

        /// <summary>
        /// Captures one snapshot. It first forces a full collection through GetTotalMemory(true),
        /// which can be slow and changes heap state. It then reads the runtime's GC memory info,
        /// which describes the most recent collection: the forced one, unless another collection
        /// ran in between.
        /// </summary>
        public static ObjectSweepMemory Measure()
        {
            // forceFullCollection true collects before counting, so the total leaves out garbage
            // freed by this call.
            long totalMemory = System.GC.GetTotalMemory(forceFullCollection: true);
            // Must follow the forced collection so the info reflects it instead of an older
            // collection.
            GCMemoryInfo gCMemoryInfo = System.GC.GetGCMemoryInfo();
            // Arguments map one-to-one onto the record fields in declaration order.
            return new ObjectSweepMemory(totalMemory, gCMemoryInfo.Generation, gCMemoryInfo.Compacted, gCMemoryInfo.Concurrent, gCMemoryInfo.HeapSizeBytes, gCMemoryInfo.FragmentedBytes, gCMemoryInfo.PromotedBytes, gCMemoryInfo.MemoryLoadBytes, gCMemoryInfo.HighMemoryLoadThresholdBytes, gCMemoryInfo.TotalCommittedBytes, gCMemoryInfo.TotalAvailableMemoryBytes, gCMemoryInfo.PinnedObjectsCount, gCMemoryInfo.FinalizationPendingCount, gCMemoryInfo.PauseTimePercentage);
        }
    }
}
