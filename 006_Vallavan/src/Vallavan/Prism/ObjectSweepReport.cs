/*
 * Carries the result data of a sweep as a single record value: where it ran, on which build and
 * machine, start and stop times, the options and settings used, how many objects were selected in
 * total and per type, and the results as a summary, slowest entries, row costs, distinct binding
 * failures and the full object list. All values arrive once through the constructor and are read
 * back through getter-only properties. The properties' sequence numbers give F# reflection and %A
 * printing their field order. Equality and hashing cover all twenty-seven fields in two variants,
 * one with an IEqualityComparer and one without, which differ on a NaN wait time.
 */
using Microsoft;
using System;
using System.Runtime;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Helpers.Bindings;
using System.Collections;
using Microsoft.FSharp.Reflection;
namespace Vallavan.Prism
{
    /// <summary>
    /// The RecordType mapping lets FSharp.Reflection treat this class as a record, so
    /// FSharpType.IsRecord, FSharpValue.GetRecordFields and %A printing work on it. IEquatable and
    /// IStructuralEquatable let generic collections and F# structural equality call the typed and
    /// comparer-taking methods below, not reference equality. Every field takes part in both
    /// equality and hashing, so two reports built from equal values match.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class ObjectSweepReport : IEquatable<ObjectSweepReport>, IStructuralEquatable
    {
        /// <summary>
        /// The fields are internal and not readonly, but outside the assembly they can be reached
        /// only through the getters below. Hiding them from the debugger keeps each value from
        /// being listed twice, once as field and once as property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string workspace;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string prismVersion;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ObjectSweepBuild prismBuild;
        /// <summary>
        /// An F# option: None is represented as null at run time. That is why hashing and equality
        /// pass this field, and the other option fields, to F# generic helpers that accept null,
        /// and never call a method on them directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<ObjectSweepGitState> commit;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool is64Bit;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ObjectSweepMachine machine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ObjectSweepMemory memory;
        /// <summary>
        /// DateTimeOffset equality and hashing work on the UTC instant. 10:00 at +02:00 and 08:00
        /// at +00:00 therefore count as the same start time here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTimeOffset started;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTimeOffset stopped;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool outline;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool scroll;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int sample;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string objectFilter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IDictionary<string, string> settings;
        /// <summary>
        /// Nothing in this type ties this total to the counts in selectedPerType; each is stored
        /// exactly as passed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int selected;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IDictionary<string, int> selectedPerType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> stoppedEarly;
        /// <summary>
        /// A double that may hold NaN. The comparer overload of Equals treats two NaN values as
        /// different, while the plain Equals treats them as equal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double codeGraphWaitMilliseconds;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool codeGraphActive;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ObjectSweepSummary summary;
        /// <summary>
        /// F# lists compare element by element in order, so the same entries in a different order
        /// make two reports unequal. An empty F# list is an object, not null, and hashing calls
        /// methods on these list fields directly, so they must never be null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<ObjectSweepEntry> slowest;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<ObjectSweepRowCost> rowCosts;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<BindingFailure> distinctBindingFailures;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<ObjectSweepGitState> git;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<FSharpList<string>> systemInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> logFile;
        /// <summary>
        /// Hashed first and compared last. In equality this list is examined only after every other
        /// field has already matched.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<ObjectSweepEntry> objects;
        /// <summary>
        /// Each Field number gives the property's position in the record. FSharp.Reflection lists
        /// fields in this order and builds records by passing values to the constructor in the same
        /// order. A new field therefore needs a matching index, constructor parameter and
        /// assignment.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Workspace
        {
            [DebuggerNonUserCode]
            get
            {
                return workspace;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string PrismVersion
        {
            [DebuggerNonUserCode]
            get
            {
                return prismVersion;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public ObjectSweepBuild PrismBuild
        {
            [DebuggerNonUserCode]
            get
            {
                return prismBuild;
            }
        }
        /// <summary>
        /// None reaches C# callers as null. Test for null, or use the static option helpers, before
        /// reading Value; calling an instance member on None throws.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpOption<ObjectSweepGitState> Commit
        {
            [DebuggerNonUserCode]
            get
            {
                return commit;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public bool Is64Bit
        {
            [DebuggerNonUserCode]
            get
            {
                return is64Bit;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public ObjectSweepMachine Machine
        {
            [DebuggerNonUserCode]
            get
            {
                return machine;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public ObjectSweepMemory Memory
        {
            [DebuggerNonUserCode]
            get
            {
                return memory;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public DateTimeOffset Started
        {
            [DebuggerNonUserCode]
            get
            {
                return started;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public DateTimeOffset Stopped
        {
            [DebuggerNonUserCode]
            get
            {
                return stopped;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public bool Outline
        {
            [DebuggerNonUserCode]
            get
            {
                return outline;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public bool Scroll
        {
            [DebuggerNonUserCode]
            get
            {
                return scroll;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public int Sample
        {
            [DebuggerNonUserCode]
            get
            {
                return sample;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 12)]
        public string ObjectFilter
        {
            [DebuggerNonUserCode]
            get
            {
                return objectFilter;
            }
        }
        /// <summary>
        /// Returns the stored dictionary itself. Changes made through it alter this report,
        /// including its equality and hash.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 13)]
        public IDictionary<string, string> Settings
        {
            [DebuggerNonUserCode]
            get
            {
                return settings;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 14)]
        public int Selected
        {
            [DebuggerNonUserCode]
            get
            {
                return selected;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 15)]
        public IDictionary<string, int> SelectedPerType
        {
            [DebuggerNonUserCode]
            get
            {
                return selectedPerType;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 16)]
        public FSharpOption<string> StoppedEarly
        {
            [DebuggerNonUserCode]
            get
            {
                return stoppedEarly;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 17)]
        public double CodeGraphWaitMilliseconds
        {
            [DebuggerNonUserCode]
            get
            {
                return codeGraphWaitMilliseconds;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 18)]
        public bool CodeGraphActive
        {
            [DebuggerNonUserCode]
            get
            {
                return codeGraphActive;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 19)]
        public ObjectSweepSummary Summary
        {
            [DebuggerNonUserCode]
            get
            {
                return summary;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 20)]
        public FSharpList<ObjectSweepEntry> Slowest
        {
            [DebuggerNonUserCode]
            get
            {
                return slowest;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 21)]
        public FSharpList<ObjectSweepRowCost> RowCosts
        {
            [DebuggerNonUserCode]
            get
            {
                return rowCosts;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 22)]
        public FSharpList<BindingFailure> DistinctBindingFailures
        {
            [DebuggerNonUserCode]
            get
            {
                return distinctBindingFailures;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 23)]
        public FSharpOption<ObjectSweepGitState> Git
        {
            [DebuggerNonUserCode]
            get
            {
                return git;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 24)]
        public FSharpOption<FSharpList<string>> SystemInfo
        {
            [DebuggerNonUserCode]
            get
            {
                return systemInfo;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 25)]
        public FSharpOption<string> LogFile
        {
            [DebuggerNonUserCode]
            get
            {
                return logFile;
            }
        }
        /// <summary>
        /// The highest index, matching the last constructor parameter.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 26)]
        public FSharpList<ObjectSweepEntry> Objects
        {
            [DebuggerNonUserCode]
            get
            {
                return objects;
            }
        }
        /// <summary>
        /// DynamicDependency keeps every field and property of this type when the app is trimmed,
        /// because F# reflection and %A printing reach them by reflection only. The constructor
        /// stores each argument as given, with no null or range checks. The dictionaries stay
        /// shared with the caller, while the F# lists and options cannot be changed after creation.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectSweepReport))]
        public ObjectSweepReport(string workspace, string prismVersion, ObjectSweepBuild prismBuild, FSharpOption<ObjectSweepGitState> commit, bool is64Bit, ObjectSweepMachine machine, ObjectSweepMemory memory, DateTimeOffset started, DateTimeOffset stopped, bool outline, bool scroll, int sample, string objectFilter, IDictionary<string, string> settings, int selected, IDictionary<string, int> selectedPerType, FSharpOption<string> stoppedEarly, double codeGraphWaitMilliseconds, bool codeGraphActive, ObjectSweepSummary summary, FSharpList<ObjectSweepEntry> slowest, FSharpList<ObjectSweepRowCost> rowCosts, FSharpList<BindingFailure> distinctBindingFailures, FSharpOption<ObjectSweepGitState> git, FSharpOption<FSharpList<string>> systemInfo, FSharpOption<string> logFile, FSharpList<ObjectSweepEntry> objects)
        {
            this.workspace = workspace;
            this.prismVersion = prismVersion;
            this.prismBuild = prismBuild;
            this.commit = commit;
            this.is64Bit = is64Bit;
            this.machine = machine;
            this.memory = memory;
            this.started = started;
            this.stopped = stopped;
            this.outline = outline;
            this.scroll = scroll;
            this.sample = sample;
            this.objectFilter = objectFilter;
            // Stored by reference. Later edits the caller makes to this dictionary show up in
            // Settings and can change how this report compares and hashes.
            this.settings = settings;
            this.selected = selected;
            this.selectedPerType = selectedPerType;
            this.stoppedEarly = stoppedEarly;
            this.codeGraphWaitMilliseconds = codeGraphWaitMilliseconds;
            this.codeGraphActive = codeGraphActive;
            this.summary = summary;
            this.slowest = slowest;
            this.rowCosts = rowCosts;
            this.distinctBindingFailures = distinctBindingFailures;
            this.git = git;
            this.systemInfo = systemInfo;
            this.logFile = logFile;
            this.objects = objects;
        }
        /// <summary>
        /// %+A prints the record in F# structured layout with field names, nested records, options
        /// and lists. Output size grows with objects and the other lists, and long collections can
        /// be cut short with an ellipsis.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepReport, string>>(new PrintfFormat<FSharpFunc<ObjectSweepReport, string>, Unit, string, string, ObjectSweepReport>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Folds the hash of every field into the running value a, starting with objects and ending
        /// with workspace, the reverse of declaration order. Each step adds a fixed constant, the
        /// field's hash, a shifted left by 6 and a shifted right by 2. Additions wrap on overflow
        /// in C#'s default unchecked context. The field order shapes the result, so equal values in
        /// swapped fields give a different hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int a = 0;
                // a starts at 0, so both shift terms are 0 here, and a becomes the constant plus
                // the hash of objects. Later steps mix the running value: if a were 4, (a << 6) +
                // (a >> 2) would be 256 + 1 = 257. For negative a, >> keeps the sign bit.
                a = -1640531527 + (objects.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                // Options and dictionaries go through F# generic hashing with comp. This gives 0
                // for a null or None value instead of throwing.
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, logFile) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<FSharpList<string>>>(comp, systemInfo) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<ObjectSweepGitState>>(comp, git) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (distinctBindingFailures.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (rowCosts.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (slowest.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                // summary, memory, machine and prismBuild are called directly with comp, so each
                // must be non-null when a report is hashed or compared.
                a = -1640531527 + (summary.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                // A boolean adds 1 or 0, and an int such as selected or sample adds its own value.
                a = -1640531527 + ((codeGraphActive ? 1 : 0) + ((a << 6) + (a >> 2)));
                // The double is hashed through the same generic helper, so a NaN wait time still
                // gives a stable hash.
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, codeGraphWaitMilliseconds) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, stoppedEarly) + ((a << 6) + (a >> 2)));
                // For a plain dictionary, F# generic hashing falls back to the object's own
                // GetHashCode unless the type implements structural hashing. Keep this in step
                // with how the equality methods compare settings and selectedPerType, or equal
                // reports could land in different hash buckets.
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IDictionary<string, int>>(comp, selectedPerType) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (selected + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IDictionary<string, string>>(comp, settings) + ((a << 6) + (a >> 2)));
                // Strings use their own GetHashCode, not comp, and null counts as 0. On .NET Core
                // and later, string hashes change from one process to the next, so these hash
                // values must not be persisted or compared across runs.
                a = -1640531527 + ((objectFilter == null ? 0 : objectFilter.GetHashCode()) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (sample + ((a << 6) + (a >> 2)));
                a = -1640531527 + ((scroll ? 1 : 0) + ((a << 6) + (a >> 2)));
                a = -1640531527 + ((outline ? 1 : 0) + ((a << 6) + (a >> 2)));
                // DateTimeOffset hashes its UTC instant, matching its equality, so two equal times
                // with different offsets give the same value.
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTimeOffset>(comp, stopped) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTimeOffset>(comp, started) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (memory.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (machine.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                a = -1640531527 + ((is64Bit ? 1 : 0) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<ObjectSweepGitState>>(comp, commit) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (prismBuild.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                a = -1640531527 + ((prismVersion == null ? 0 : prismVersion.GetHashCode()) + ((a << 6) + (a >> 2)));
                // The last step folds in workspace and returns the result directly. b2 is the same
                // constant added at every earlier step.
                int b2 = -1640531527;
                return b2 + ((workspace == null ? 0 : workspace.GetHashCode()) + ((a << 6) + (a >> 2)));
            }
            return 0;
        }
        /// <summary>
        /// The default hash uses F# GenericEqualityComparer, which hashes nested records, options
        /// and lists structurally. Reports equal under the comparer-free Equals therefore hash
        /// alike.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Compares fields in declaration order and returns false at the first mismatch, so the
        /// long lists at the end are compared only when everything before them matched. Nested
        /// records use their own comparer-taking Equals. Options, timestamps, dictionaries and
        /// lists go through F# generic equality with comp. Strings use ordinal string.Equals
        /// whatever comp is, so a case-insensitive comparer does not make two workspace names
        /// match.
        /// </summary>
        public bool Equals(ObjectSweepReport obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(workspace, obj.workspace))
                    {
                        if (string.Equals(prismVersion, obj.prismVersion))
                        {
                            if (prismBuild.Equals(obj.prismBuild, comp))
                            {
                                // A None commit on both sides counts as equal. None on one side
                                // and Some on the other does not.
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<ObjectSweepGitState>>(comp, commit, obj.commit))
                                {
                                    if (is64Bit == obj.is64Bit)
                                    {
                                        if (machine.Equals(obj.machine, comp))
                                        {
                                            if (memory.Equals(obj.memory, comp))
                                            {
                                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTimeOffset>(comp, started, obj.started))
                                                {
                                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTimeOffset>(comp, stopped, obj.stopped))
                                                    {
                                                        if (outline == obj.outline)
                                                        {
                                                            if (scroll == obj.scroll)
                                                            {
                                                                if (sample == obj.sample)
                                                                {
                                                                    if (string.Equals(objectFilter, obj.objectFilter))
                                                                    {
                                                                        // For a plain dictionary, F# generic equality ends
                                                                        // in the object's own Equals. Two separately built
                                                                        // dictionaries with the same entries match only if
                                                                        // their type defines that kind of equality.
                                                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IDictionary<string, string>>(comp, settings, obj.settings))
                                                                        {
                                                                            if (selected == obj.selected)
                                                                            {
                                                                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IDictionary<string, int>>(comp, selectedPerType, obj.selectedPerType))
                                                                                {
                                                                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, stoppedEarly, obj.stoppedEarly))
                                                                                    {
                                                                                        // Here the wait time uses plain ==. For 12.5 against
                                                                                        // 12.5 the test passes, but NaN against NaN fails,
                                                                                        // so a report holding NaN is not equal to itself
                                                                                        // under this overload.
                                                                                        if (codeGraphWaitMilliseconds == obj.codeGraphWaitMilliseconds)
                                                                                        {
                                                                                            if (codeGraphActive == obj.codeGraphActive)
                                                                                            {
                                                                                                if (summary.Equals(obj.summary, comp))
                                                                                                {
                                                                                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<ObjectSweepEntry>>(comp, slowest, obj.slowest))
                                                                                                    {
                                                                                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<ObjectSweepRowCost>>(comp, rowCosts, obj.rowCosts))
                                                                                                        {
                                                                                                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<BindingFailure>>(comp, distinctBindingFailures, obj.distinctBindingFailures))
                                                                                                            {
                                                                                                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<ObjectSweepGitState>>(comp, git, obj.git))
                                                                                                                {
                                                                                                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<FSharpList<string>>>(comp, systemInfo, obj.systemInfo))
                                                                                                                    {
                                                                                                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, logFile, obj.logFile))
                                                                                                                        {
                                                                                                                            // Reached only when all twenty-six earlier fields
                                                                                                                            // matched. The answer now depends on the two object
                                                                                                                            // lists being equal element by element, in the same
                                                                                                                            // order.
                                                                                                                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<ObjectSweepEntry>>(comp, objects, obj.objects);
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
            return !(obj != null);
        }
        /// <summary>
        /// F# structural equality calls this entry when a report is nested inside another record,
        /// list or option. Null and values of any other type give false before the typed comparison
        /// runs.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            ObjectSweepReport ObjectSweepReport = this;
            if (obj is ObjectSweepReport ObjectSweepReport2)
            {
                return ObjectSweepReport.Equals(ObjectSweepReport2, comp);
            }
            return false;
        }
        /// <summary>
        /// Used by IEquatable callers, such as the default comparer of generic collections, and by
        /// Equals(object). The field order is the same as in the comparer overload. Nested values
        /// use their comparer-free Equals, and F# equality is applied with equivalence semantics,
        /// under which NaN equals NaN.
        /// </summary>
        public bool Equals(ObjectSweepReport obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(workspace, obj.workspace))
                    {
                        if (string.Equals(prismVersion, obj.prismVersion))
                        {
                            if (prismBuild.Equals(obj.prismBuild))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<ObjectSweepGitState>>(commit, obj.commit))
                                {
                                    if (is64Bit == obj.is64Bit)
                                    {
                                        if (machine.Equals(obj.machine))
                                        {
                                            if (memory.Equals(obj.memory))
                                            {
                                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTimeOffset>(started, obj.started))
                                                {
                                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTimeOffset>(stopped, obj.stopped))
                                                    {
                                                        if (outline == obj.outline)
                                                        {
                                                            if (scroll == obj.scroll)
                                                            {
                                                                if (sample == obj.sample)
                                                                {
                                                                    if (string.Equals(objectFilter, obj.objectFilter))
                                                                    {
                                                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IDictionary<string, string>>(settings, obj.settings))
                                                                        {
                                                                            if (selected == obj.selected)
                                                                            {
                                                                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IDictionary<string, int>>(selectedPerType, obj.selectedPerType))
                                                                                {
                                                                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(stoppedEarly, obj.stoppedEarly))
                                                                                    {
                                                                                        // The wait times match when == holds or both are
                                                                                        // NaN. For 3.0 against 3.0 the first test passes.
                                                                                        // For NaN against NaN, == fails but both IsNaN
                                                                                        // checks pass, so a report still equals itself and
                                                                                        // can be found again in a hash set. For NaN against
                                                                                        // 3.0 the method returns false at once.
                                                                                        double num = codeGraphWaitMilliseconds;
                                                                                        double num2 = obj.codeGraphWaitMilliseconds;
                                                                                        if (!((num == num2) ? true : (double.IsNaN(num) ? double.IsNaN(num2) : false)))
                                                                                        {
                                                                                            return false;
                                                                                        }
                                                                                        if (codeGraphActive == obj.codeGraphActive)
                                                                                        {
                                                                                            if (summary.Equals(obj.summary))
                                                                                            {
                                                                                                // Lists compare their elements with the same
                                                                                                // comparer-free equality, so nested entries must
                                                                                                // match in value and order.
                                                                                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ObjectSweepEntry>>(slowest, obj.slowest))
                                                                                                {
                                                                                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ObjectSweepRowCost>>(rowCosts, obj.rowCosts))
                                                                                                    {
                                                                                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<BindingFailure>>(distinctBindingFailures, obj.distinctBindingFailures))
                                                                                                        {
                                                                                                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<ObjectSweepGitState>>(git, obj.git))
                                                                                                            {
                                                                                                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<FSharpList<string>>>(systemInfo, obj.systemInfo))
                                                                                                                {
                                                                                                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(logFile, obj.logFile))
                                                                                                                    {
                                                                                                                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ObjectSweepEntry>>(objects, obj.objects);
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
            return !(obj != null);
        }
        /// <summary>
        /// Used by object-typed callers and non-generic collections. Null or another type gives
        /// false, and anything else goes to the typed Equals, which pairs with the parameterless
        /// GetHashCode.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (obj is ObjectSweepReport ObjectSweepReport)
            {
                return Equals(ObjectSweepReport);
            }
            return false;
        }
    }
}
