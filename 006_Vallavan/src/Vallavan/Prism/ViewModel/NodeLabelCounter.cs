/*
 * Tallies graph nodes by label, with one slot for each NodeLabel value. It also keeps running
 * totals for record access labels, user action labels and event publishers, which
 * FlowFilterModeViewModel reads to decide whether a mode has data. Reset zeroes all of these so
 * that the same counter can be reused.
 */
using System;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed class NodeLabelCounter
{
    internal readonly int[]
        counters = new int[Enum.GetValues(typeof(NodeLabel)).Length];

    internal int
        eventPublisherCount,
        rimdCount,
        userActionCount;

    public bool Contains(NodeLabel label) => this[label] > 0;

    public int this[NodeLabel label]
    {
        get => counters[(int)label];
    }

    public void Increment(NodeLabel label)
    {
        // A label adds to at most one of rimdCount and userActionCount, and the RIMD check comes
        // first.
        ref int counter = ref counters[(int)label];
        counter++;

        if (label.IsRIMD())
        {
            rimdCount++;
            return;
        }

        if (label.IsUserAction())
        {
            userActionCount++;
            return;
        }
    }

    /// <summary>
    /// Event publishers have no per-label slot, so only this total records them.
    /// </summary>
    public void IncrementEventPublisher()
    {
        eventPublisherCount++;
    }

    public int EventPublisherCount => eventPublisherCount;

    public int RimdCount => rimdCount;

    public int UserActionCount => userActionCount;

    public void Reset()
    {
        for (int i = 0; i < counters.Length; i++)
            counters[i] = 0;
        eventPublisherCount = 0;
        rimdCount = 0;
        userActionCount = 0;
    }
}
