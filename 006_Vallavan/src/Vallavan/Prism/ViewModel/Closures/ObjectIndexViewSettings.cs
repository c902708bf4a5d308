/*
 * Builds closures used by index level view models in the object index view settings, including an
 * always-true predicate, a sorting selector that also fires telemetry, and move up/down commands
 * with matching can-execute predicates. Those predicates read the level's position in
 * settings.Levels. Both move commands call Swap. SortDirections is a hand-written F# sequence
 * state machine that yields Ascending and then Descending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel.Closures;

static partial class ObjectIndexViewSettings
{
    /// <summary>
    /// Shared stateless instance per T, usable as a can-execute that is always enabled.
    /// </summary>
    internal static FSharpFunc<T, bool> always<T>() =>
        Always<T>.Instance;

    internal static FSharpFunc<T, Unit> selectSorting<T>(IndexLevelViewModel @this) =>
        new SelectSorting<T>(@this);

    internal static FSharpFunc<T, bool> canMoveUp<T>(IndexLevelViewModel @this) =>
        new CanMoveUp<T>(@this);

    internal static FSharpFunc<T, Unit> moveUp<T>(IndexLevelViewModel @this) =>
        new MoveUp<T>(@this);

    internal static FSharpFunc<T, bool> canMoveDown<T>(IndexLevelViewModel @this) =>
        new CanMoveDown<T>(@this);

    internal static FSharpFunc<T, Unit> moveDown<T>(IndexLevelViewModel @this) =>
        new MoveDown<T>(@this);

    /// <summary>
    /// Enumerating yields exactly two items, Ascending then Descending; pc holds the position and
    /// current holds the last yielded value.
    /// </summary>
    [System.Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto),
    System.Runtime.CompilerServices.SpecialName,
    CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SortDirections(int pc, ListSortDirection current)
        : GeneratedSequenceBase<ListSortDirection>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int pc = pc;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ListSortDirection current = current;

        public override int GenerateNext(ref IEnumerable<ListSortDirection> next)
        {
            // In the F# sequence protocol, returning 1 reports a yielded value in current and
            // returning 0 ends the sequence. Trace from pc 0: Ascending with pc 1, then Descending
            // with pc 2, then end with pc 3.
            switch (this.pc)
            {
                case 1:
                    this.pc = 2;
                    this.current = ListSortDirection.Descending;
                    return 1;
                case 2:
                case 3:
                    this.pc = 3;
                    // After the end, current resets to the default value so no stale direction is
                    // reported.
                    this.current = default;
                    return 0;
                // Reached only at the start (pc 0), because every other branch sets pc to 1, 2 or
                // 3.
                default:
                    this.pc = 1;
                    this.current = ListSortDirection.Ascending;
                    return 1;
            }
        }

        /// <summary>
        /// Setting pc to 3 makes any further GenerateNext return 0.
        /// </summary>
        public override void Close() =>
            this.pc = 3;

        /// <summary>
        /// No resources are held, so closing needs no cleanup.
        /// </summary>
        public override bool CheckClose =>
            false;

        [System.Diagnostics.DebuggerNonUserCode()]
        public override ListSortDirection LastGenerated =>
            this.current;

        /// <summary>
        /// Each enumeration gets a new instance starting at pc 0, so it starts over at Ascending no
        /// matter what state this instance is in.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override IEnumerator<ListSortDirection> GetFreshEnumerator() =>
            new SortDirections(0, default(ListSortDirection));
    }

    [Serializable]
    internal sealed class Always<T>
        : FSharpFunc<T, bool>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal Always()
        {
        }

        public override bool Invoke(T _) => true;

        internal static readonly Always<T> Instance = new();
    }

    [Serializable]
    internal sealed partial class SelectSorting<T>
        : FSharpFunc<T, Unit>
    {
        public IndexLevelViewModel @this;

        public override Unit Invoke(T sorting)
        {
            // The selection is set first and telemetry fires after it, with only the event kind
            // given.
            @this.SelectedSorting = TypeOperations.castAsOrNull<IndexSortViewModel>(sorting);
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.ObjectIndexViewSettings, null, null, null);
            return null;
        }
    }

    [Serializable]
    internal sealed partial class CanMoveUp<T>
        : FSharpFunc<T, bool>
    {
        public IndexLevelViewModel @this;

        /// <summary>
        /// The object level can never move. Any other level can move up only at index 1, so with
        /// three levels, index 1 is enabled and indexes 0 and 2 are not.
        /// </summary>
        public override bool Invoke(T _) =>
            @this.IsObjectLevel
                ? false
                : @this.settings.Levels.IndexOf(@this) is 1;
    }

    [Serializable]
    internal sealed partial class MoveUp<T>
        : FSharpFunc<T, Unit>
    {
        public IndexLevelViewModel @this;

        public override Unit Invoke(T _)
        {
            // The same Swap serves both directions because only positions 0 and 1 are ever
            // enabled.
            @this.Swap();
            return null;
        }
    }

    [Serializable]
    internal sealed partial class CanMoveDown<T>
        : FSharpFunc<T, bool>
    {
        public IndexLevelViewModel @this;

        /// <summary>
        /// Mirrors CanMoveUp: only a non-object level at index 0 can move down.
        /// </summary>
        public override bool Invoke(T _) =>
            @this.IsObjectLevel
                ? false
                : @this.settings.Levels.IndexOf(@this) is 0;
    }

    [Serializable]
    internal sealed partial class MoveDown<T>
        : FSharpFunc<T, Unit>
    {
        public IndexLevelViewModel @this;

        public override Unit Invoke(T _)
        {
            @this.Swap();
            return null;
        }
    }
}
