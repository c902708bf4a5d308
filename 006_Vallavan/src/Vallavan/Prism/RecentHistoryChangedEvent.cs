/*
 * Represents one change to a recent-history list as an F#-style union with exactly two cases,
 * Added and Removed, each carrying one HistoryItem. Callers build values only through NewAdded and
 * NewRemoved, because every constructor is internal. They then tell the cases apart with IsAdded,
 * IsRemoved, Tag or a type test, and read Item from the matching subclass. ToString and the
 * debugger display both come from F# structured printing, and the two debug-view classes make the
 * debugger show just the item for each case.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.History;

namespace Vallavan.Prism
{
    /// <summary>
    /// Equals and GetHashCode are not overridden, so two events holding the same item are equal
    /// only by reference.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [NoEquality]
    [NoComparison]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class RecentHistoryChangedEvent
    {
        /// <summary>
        /// The internal constructor means every subclass lives in this assembly. DynamicDependency
        /// keeps fields, nested types and properties from being trimmed, since "%A" printing finds
        /// them by reflection.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RecentHistoryChangedEvent))]
        [DebuggerNonUserCode]
        internal RecentHistoryChangedEvent() { }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        public static RecentHistoryChangedEvent NewAdded(HistoryItem item)
        {
            // The result is typed as the base class, so callers need IsAdded, Tag or a cast to
            // Added to reach Item.
            return new Added(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsAdded
        {
            get { return this is Added; }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        public static RecentHistoryChangedEvent NewRemoved(HistoryItem item)
        {
            return new Removed(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRemoved
        {
            get { return this is Removed; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            // Tag comes from the runtime type: Removed gives 1 and anything else gives 0, matching
            // the case indexes in the CompilationMapping attributes.
            get { return this is Removed ? 1 : 0; }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Uses the same structured printer as ToString; the ",nq" in DebuggerDisplay shows the
            // resulting string without quotes.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RecentHistoryChangedEvent, string>>(
                new PrintfFormat<FSharpFunc<RecentHistoryChangedEvent, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // "%+A" prints the case name followed by the formatted item, so the text depends on
            // how HistoryItem prints.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RecentHistoryChangedEvent, string>>(
                new PrintfFormat<FSharpFunc<RecentHistoryChangedEvent, string>, Unit, string, string, RecentHistoryChangedEvent>("%+A")).Invoke(this);
        }

        /// <summary>
        /// DebuggerTypeProxy swaps this object's debugger view for AddedDebugView, which shows Item
        /// instead of the hidden field.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(RecentHistoryChangedEvent.AddedDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Added : RecentHistoryChangedEvent
        {
            /// <summary>
            /// The field is readonly, so the stored reference is fixed once the case is built.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly HistoryItem item;

            /// <summary>
            /// Nothing checks the item for null; a null item is stored and returned as is.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RecentHistoryChangedEvent))]
            [DebuggerNonUserCode]
            internal Added(HistoryItem item)
            {
                this.item = item;
            }

            /// <summary>
            /// The mapping marks this property as field 0 of case 0.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public HistoryItem Item
            {
                get { return item; }
            }
        }

        /// <summary>
        /// Mirrors Added in every member, but maps to case index 1 and gives Tag the value 1.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(RecentHistoryChangedEvent.RemovedDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Removed : RecentHistoryChangedEvent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly HistoryItem item;

            /// <summary>
            /// Like Added, the item is stored without a null check.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RecentHistoryChangedEvent))]
            [DebuggerNonUserCode]
            internal Removed(HistoryItem item)
            {
                this.item = item;
            }

            /// <summary>
            /// The mapping marks this property as field 0 of case 1.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public HistoryItem Item
            {
                get { return item; }
            }
        }

        /// <summary>
        /// The debugger uses this proxy for Added values; its one property reads the internal field
        /// directly.
        /// </summary>
        [SpecialName]
        internal class AddedDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal RecentHistoryChangedEvent.Added _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RecentHistoryChangedEvent))]
            [DebuggerNonUserCode]
            public AddedDebugView(RecentHistoryChangedEvent.Added obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public HistoryItem Item
            {
                get { return _obj.item; }
            }
        }

        /// <summary>
        /// The debugger proxy for Removed values, built the same way as AddedDebugView.
        /// </summary>
        [SpecialName]
        internal class RemovedDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal RecentHistoryChangedEvent.Removed _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RecentHistoryChangedEvent))]
            [DebuggerNonUserCode]
            public RemovedDebugView(RecentHistoryChangedEvent.Removed obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public HistoryItem Item
            {
                get { return _obj.item; }
            }
        }
    }
}
