/*
 * Defines four types: a mutex holder released on dispose, a tracker that records closed stores and
 * later reports which of their parts are still in memory, and two value types with structural
 * equality for those reports and for a three-case render-mode result. ClosedStores.Closed records
 * each closing store with its parts as weak references and marks earlier records overdue.
 * Survivors then turns overdue records whose parts are still alive into ClosedStoreSurvivor
 * values, all aged against a single clock reading. Both ClosedStores methods read and write the
 * same closed list and open-order data, so calls should not overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>
    /// Holds a named-mutex handle; hasHandle tells Dispose whether this instance owns the mutex and
    /// so may release it.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class SingleApplicationInstance : IDisposable
    {
        /// <summary>
        /// True only while this instance owns the mutex; Mutex.ReleaseMutex throws if the calling
        /// thread does not own it.
        /// </summary>
        internal bool hasHandle;
        internal Mutex mutex;

        /// <summary>
        /// Implemented explicitly, so it runs only through an IDisposable reference, such as a
        /// using block. Nothing happens when no mutex is set.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            if (mutex == null)
            {
                return;
            }
            else
            {
                // Ownership is released before the handle is closed, and only when it is held,
                // because releasing an unowned mutex throws.
                if (hasHandle)
                {
                    mutex.ReleaseMutex();
                }
                // The handle is closed whether or not it was owned.
                mutex.Dispose();
                return;
            }
        }
    }

    /// <summary>
    /// One row of a Survivors report. Equality, hashing and ordering are structural and use the
    /// fields in declared order: store name, then age, then the list of live part names.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ClosedStoreSurvivor : IEquatable<ClosedStoreSurvivor>, IStructuralEquatable, IComparable<ClosedStoreSurvivor>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string store;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TimeSpan closedFor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<string> alive;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Store
        {
            [DebuggerNonUserCode]
            get
            {
                return store;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public TimeSpan ClosedFor
        {
            [DebuggerNonUserCode]
            get
            {
                return closedFor;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<string> Alive
        {
            [DebuggerNonUserCode]
            get
            {
                return alive;
            }
        }

        /// <summary>
        /// Stores the values as given, without checks; a null store or list is kept as is.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ClosedStoreSurvivor))]
        public ClosedStoreSurvivor(string store, TimeSpan closedFor, FSharpList<string> alive)
        {
            this.store = store;
            this.closedFor = closedFor;
            this.alive = alive;
        }

        /// <summary>The store, how long it has been closed and its parts still alive, under the names the app's check reads.</summary>
        public string Path => store;

        /// <summary>
        /// Alias of ClosedFor.
        /// </summary>
        public TimeSpan Time => closedFor;

        /// <summary>
        /// Alias of Alive.
        /// </summary>
        public FSharpList<string> Objects => alive;

        /// <summary>
        /// Formats with the F# %+A printer, which writes out the record's field names and values.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ClosedStoreSurvivor, string>>(new PrintfFormat<FSharpFunc<ClosedStoreSurvivor, string>, Unit, string, string, ClosedStoreSurvivor>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by store name using ordinal character codes, then by closedFor, then element by
        /// element over alive. The result is the first nonzero difference, so its size can exceed
        /// 1: "a" against "c" gives -2.
        /// </summary>
        public int CompareTo(ClosedStoreSurvivor obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    // CompareOrdinal compares UTF-16 code units without culture rules, so "B"
                    // sorts before "a".
                    int num = string.CompareOrdinal(this.store, obj.store);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    // Compared only when the store names match; a shorter TimeSpan sorts first.
                    int matchValue = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TimeSpan>(LanguagePrimitives.GenericComparer, this.closedFor, obj.closedFor);
                    if (matchValue < 0)
                    {
                        return matchValue;
                    }
                    if (matchValue > 0)
                    {
                        return matchValue;
                    }
                    genericComparer = LanguagePrimitives.GenericComparer;
                    FSharpList<string> obj2 = this.alive;
                    ClosedStoreSurvivor obj3 = obj;
                    // List comparison goes element by element, and a list that is a prefix of
                    // another sorts first, so ["a"] comes before ["a"; "b"].
                    return obj2.CompareTo((object)obj3.alive, genericComparer);
                }
                // A non-null instance sorts after null.
                return 1;
            }
            // This branch runs only when this is null; it gives null before non-null, and 0 when
            // both are null.
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for an argument that is not a ClosedStoreSurvivor;
        /// null casts to null and sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ClosedStoreSurvivor)obj);
        }

        /// <summary>
        /// Same order as CompareTo(ClosedStoreSurvivor), except that the supplied comparer is used
        /// for the TimeSpan and the list elements. The store names are still compared ordinally.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ClosedStoreSurvivor obj2 = (ClosedStoreSurvivor)obj;
            if (this != null)
            {
                if ((ClosedStoreSurvivor)obj != null)
                {
                    int fSharpTemp2 = string.CompareOrdinal(store, obj2.store);
                    if (fSharpTemp2 < 0)
                    {
                        return fSharpTemp2;
                    }
                    if (fSharpTemp2 > 0)
                    {
                        return fSharpTemp2;
                    }
                    int fSharpTemp3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TimeSpan>(comp, closedFor, obj2.closedFor);
                    if (fSharpTemp3 < 0)
                    {
                        return fSharpTemp3;
                    }
                    if (fSharpTemp3 > 0)
                    {
                        return fSharpTemp3;
                    }
                    FSharpList<string> fSharpTemp = alive;
                    ClosedStoreSurvivor obj3 = obj2;
                    return fSharpTemp.CompareTo((object)obj3.alive, comp);
                }
                return 1;
            }
            if ((ClosedStoreSurvivor)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Combines the field hashes in reverse declared order: alive, then closedFor, then store.
        /// Each step computes x = -1640531527 + (fieldHash + (x &lt;&lt; 6) + (x &gt;&gt; 2)),
        /// starting from x = 0, so equal records give equal hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int x = 0;
                // The list hash is taken with the supplied comparer, so it matches Equals(obj,
                // comp) when the same comparer is used for both.
                x = -1640531527 + (alive.GetHashCode(comp) + (((x << 6) + (x >> 2))));
                x = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TimeSpan>(comp, closedFor) + (((x << 6) + (x >> 2))));
                int num = -1640531527;
                string obj = store;
                int num2;
                // A null store contributes 0 instead of throwing.
                if (obj == null)
                {
                    num2 = 0;
                }
                else
                {
                    num2 = obj.GetHashCode();
                }
                x = num + (num2 + (((x << 6) + (x >> 2))));
                return x;
            }
            return 0;
        }

        /// <summary>
        /// Uses the F# generic equality comparer, so the result is consistent with
        /// Equals(ClosedStoreSurvivor).
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Compares the store names with ordinal string.Equals, then closedFor and alive with the
        /// supplied comparer, and stops at the first difference.
        /// </summary>
        public bool Equals(ClosedStoreSurvivor obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // String.Equals is ordinal and case-sensitive and accepts null on either side;
                    // two null names count as equal.
                    if (string.Equals(store, obj.store))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TimeSpan>(comp, closedFor, obj.closedFor))
                        {
                            FSharpList<string> ownAlive = alive;
                            ClosedStoreSurvivor obj3 = obj;
                            return ownAlive.Equals((object)obj3.alive, comp);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            // Reached only when this is null: equal exactly when obj is null too.
            return !(obj != null);
        }

        /// <summary>
        /// Any argument that is not a ClosedStoreSurvivor, null included, gives false without
        /// throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            ClosedStoreSurvivor _unique = this;
            ClosedStoreSurvivor _unique2 = obj as ClosedStoreSurvivor;
            if (_unique2 != null)
            {
                return _unique.Equals(_unique2, comp);
            }
            return false;
        }

        /// <summary>
        /// Same field order as the comparer overload, but uses F# equality-relation semantics for
        /// closedFor and for the lists.
        /// </summary>
        public bool Equals(ClosedStoreSurvivor obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(this.store, obj.store))
                    {
                        // The lists are equal when they have the same length and their strings are
                        // equal in the same order.
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TimeSpan>(this.closedFor, obj.closedFor))
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.alive, obj.alive);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Delegates to the typed Equals; for other types, and for null, it returns false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            ClosedStoreSurvivor obj2 = obj as ClosedStoreSurvivor;
            if (obj2 != null)
            {
                return this.Equals(obj2);
            }
            return false;
        }
    }

    /// <summary>
    /// One record per Closed call, kept in ClosedStores.closed. It has no equality or comparison of
    /// its own, so instances are compared only by reference. Every field is fixed except overdue.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
    internal sealed class ClosedStore
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string store;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTimeOffset closedAt;
        /// <summary>
        /// Pairs each part's AsString text with a short weak reference to that part; the closed
        /// store itself is the first pair.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<Tuple<string, WeakReference>> objects;
        /// <summary>
        /// Copy of ClosedStores.opened taken when this store closed. A later Closed call marks this
        /// record overdue if it carries a higher open order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int openedBeforeClose;
        /// <summary>
        /// Starts false and only ever changes from false to true; Survivors reports only records
        /// where it is true.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool overdue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        internal string Store
        {
            [DebuggerNonUserCode]
            get
            {
                return store;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        internal DateTimeOffset ClosedAt
        {
            [DebuggerNonUserCode]
            get
            {
                return closedAt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        internal FSharpList<Tuple<string, WeakReference>> Objects
        {
            [DebuggerNonUserCode]
            get
            {
                return objects;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        internal int OpenedBeforeClose
        {
            [DebuggerNonUserCode]
            get
            {
                return openedBeforeClose;
            }
        }

        /// <summary>
        /// The only settable field: Closed flips it after the record is created.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        internal bool Overdue
        {
            [DebuggerNonUserCode]
            get
            {
                return overdue;
            }
            [DebuggerNonUserCode]
            set
            {
                overdue = value;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ClosedStore))]
        internal ClosedStore(string store, DateTimeOffset closedAt, FSharpList<Tuple<string, WeakReference>> objects, int openedBeforeClose, bool overdue)
        {
            this.store = store;
            this.closedAt = closedAt;
            this.objects = objects;
            this.openedBeforeClose = openedBeforeClose;
            this.overdue = overdue;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ClosedStore, string>>(new PrintfFormat<FSharpFunc<ClosedStore, string>, Unit, string, string, ClosedStore>("%+A")).Invoke(this);
        }
    }

    /// <summary>
    /// Tracks closed stores so that parts still in memory after a store should have been released
    /// can be reported. Closed appends records in call order and marks older ones overdue;
    /// Survivors reads them without removing any.
    /// </summary>
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class ClosedStores
    {
        /// <summary>
        /// Supplies the close time and the current time for Survivors, so one TimeProvider
        /// substitute controls every age reported.
        /// </summary>
        internal TimeProvider timeProvider;
        /// <summary>
        /// Kept in the order of the Closed calls; Survivors reports in this same order.
        /// </summary>
        internal List<ClosedStore> closed;
        /// <summary>
        /// Copied into each new record's openedBeforeClose. Closed reads it but does not change it.
        /// </summary>
        internal int opened;
        /// <summary>
        /// Keys are held weakly and matched by reference identity, so a collected store drops its
        /// entry; a store with no entry counts as open order 0.
        /// </summary>
        internal ConditionalWeakTable<object, FSharpRef<int>> openOrder;

        /// <summary>
        /// Marks older records overdue, then appends a new record for this store. The store and its
        /// parts are stored as weak references only, so this call keeps none of them in memory.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public void Closed(string name, object store, FSharpList<object> parts)
        {
            int order;
            FSharpRef<int> fSharpRef;
            // The store object's own open order, looked up by reference.
            if (this.openOrder.TryGetValue(store, out fSharpRef))
            {
                order = fSharpRef.contents;
            }
            else
            {
                // With order 0 no record can be marked, since this.opened is never below 0 in the
                // shown code.
                order = 0;
            }
            // The scan runs before Add, so the new record is never compared with its own open
            // order. Example: a record saved with openedBeforeClose 3, and this store holding
            // order 5, gives 3 < 5, so it becomes overdue; order 3 would leave it unchanged.
            var enumerator = this.closed.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ClosedStore closedStore = enumerator.Current;
                    // The comparison is strict, and a record already marked stays overdue.
                    if (closedStore.openedBeforeClose < order)
                    {
                        closedStore.Overdue = true;
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            // Puts the store in front of its parts, so the store's name comes first in Objects.
            // WeakReference(part, false) is a short weak reference, which does not track an object
            // kept alive for finalization. The new record starts not overdue and saves the current
            // opened count.
            this.closed.Add(new ClosedStore(name, this.timeProvider.GetUtcNow(), ListModule.Map(FSharpFunc<object, Tuple<string, WeakReference>>.FromConverter(part => new Tuple<string, WeakReference>(part.AsString(), new WeakReference(part, false))), FSharpList<object>.Cons(store, parts)), this.opened, false));
        }

        /// <summary>
        /// The overdue closed stores (a store opened after they closed has closed since) that still
        /// have parts in memory: each with how long it has been closed and the names of those parts.
        /// Run after a full collection, so a part still alive is held by a live reference.
        /// </summary>
        public FSharpList<ClosedStoreSurvivor> Survivors()
        {
            // Read once, so every survivor's ClosedFor is measured against the same instant.
            // Example: closed at 10:00:00 and now 10:00:30 gives 30 seconds.
            var now = this.timeProvider.GetUtcNow();
            var survivors = new List<ClosedStoreSurvivor>();
            foreach (ClosedStore closedStore in this.closed)
            {
                // Records that are not overdue are skipped, even when their parts are still alive.
                if (!closedStore.Overdue)
                {
                    continue;
                }
                var alive = new List<string>();
                // IsAlive is checked part by part, so one record can report some of its parts and
                // not others; names keep their order in Objects.
                foreach (var part in closedStore.Objects)
                {
                    if (part.Item2.IsAlive)
                    {
                        alive.Add(part.Item1);
                    }
                }
                // An overdue record with every part already collected is left out of the report.
                if (alive.Count > 0)
                {
                    survivors.Add(new ClosedStoreSurvivor(closedStore.Store, now - closedStore.ClosedAt, ListModule.OfSeq(alive)));
                }
            }
            // Returns an empty list when nothing qualifies; calling again reports the same records
            // once more, with larger ages.
            return ListModule.OfSeq(survivors);
        }
    }

    /// <summary>
    /// A three-case value with no data: Unchanged, SwitchToSoftware and RestartRequired, tagged 0,
    /// 1 and 2. Each case is a single shared instance, and equality, hashing and ordering all use
    /// the tag.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed class RenderModeChange : IEquatable<RenderModeChange>, IStructuralEquatable, IComparable<RenderModeChange>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// The three shared case instances; the static case properties return these, so a case test
        /// can use IsX or Tag as well as Equals.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RenderModeChange _unique_Unchanged = new RenderModeChange(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RenderModeChange _unique_SwitchToSoftware = new RenderModeChange(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RenderModeChange _unique_RestartRequired = new RenderModeChange(2);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RenderModeChange Unchanged
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Unchanged;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUnchanged
        {
            get
            {
                return Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RenderModeChange SwitchToSoftware
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_SwitchToSoftware;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSwitchToSoftware
        {
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RenderModeChange RestartRequired
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_RestartRequired;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRestartRequired
        {
            get
            {
                return Tag == 2;
            }
        }

        /// <summary>
        /// 0 for Unchanged, 1 for SwitchToSoftware, 2 for RestartRequired; the Is properties and
        /// all comparisons read this value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Read by the DebuggerDisplay attribute on the type to build the text shown in the
        /// debugger.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RenderModeChange, string>>(new PrintfFormat<FSharpFunc<RenderModeChange, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Internal, so only the three static instances are created in the code shown.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RenderModeChange))]
        [DebuggerNonUserCode]
        internal RenderModeChange(int _tag)
        {
            this._tag = _tag;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RenderModeChange, string>>(new PrintfFormat<FSharpFunc<RenderModeChange, string>, Unit, string, string, RenderModeChange>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag difference: RestartRequired against Unchanged gives 2 - 0 = 2, and the
        /// reverse gives -2. A non-null value sorts after null.
        /// </summary>
        public int CompareTo(RenderModeChange obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    RenderModeChange renderModeChange = this;
                    RenderModeChange obj2 = obj;
                    int tag = renderModeChange._tag;
                    int tag2 = obj2._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }
                    else
                    {
                        // Tags are 0 to 2, so the subtraction cannot overflow.
                        return tag - tag2;
                    }
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((RenderModeChange)obj);
        }

        /// <summary>
        /// The comparer is not used, because the cases carry no data. The cast throws for an
        /// argument that is not a RenderModeChange.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            RenderModeChange renderModeChange = this;
            RenderModeChange renderModeChange2 = (RenderModeChange)obj;
            if (this != null)
            {
                if ((RenderModeChange)obj != null)
                {
                    int tag = renderModeChange._tag;
                    int tag2 = renderModeChange2._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }
                    else
                    {
                        return tag - tag2;
                    }
                }
                return 1;
            }
            if ((RenderModeChange)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash is the tag itself, 0 to 2, so the comparer plays no part.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return this._tag;
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Two cases are equal exactly when their tags match, whatever the comparer; a null
        /// instance equals only null.
        /// </summary>
        public bool Equals(RenderModeChange obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    RenderModeChange renderModeChange = this;
                    RenderModeChange obj2 = obj;
                    int tag = renderModeChange._tag;
                    int tag2 = obj2._tag;
                    return tag == tag2;
                }
                return false;
            }
            return !(obj != null);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            RenderModeChange _unique = this;
            RenderModeChange _unique2 = obj as RenderModeChange;
            if (_unique2 != null)
            {
                return _unique.Equals(_unique2, comp);
            }
            return false;
        }

        public bool Equals(RenderModeChange obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    RenderModeChange renderModeChange = this;
                    RenderModeChange obj2 = obj;
                    int tag = renderModeChange._tag;
                    int tag2 = obj2._tag;
                    return tag == tag2;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Null and other types give false; otherwise the tags are compared, as in the typed
        /// Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            RenderModeChange renderModeChange = obj as RenderModeChange;
            if (renderModeChange != null)
            {
                return this.Equals(renderModeChange);
            }
            return false;
        }
    }
}
