namespace Vallavan.Prism;

using System;

using Vallavan.Semantics;

/// <summary>
/// Represents an entry in the history, holding its link, a counter,
/// an identifier and a timestamp.
/// </summary>
[Serializable]
public sealed class HistoryItem
{
  /// <summary>
  /// Serializable applies to all fields, so the link type must also be serializable or serializing
  /// an entry fails at runtime.
  /// </summary>
  internal Vallavan.Semantics.Link link;
  internal int counter;
  internal Guid id;
  internal DateTime time;
}

/// <summary>
/// Provides a node of an object graph.
/// </summary>
public interface IObjectGraphNodeProvider
{
  /// <summary>
  /// The underlying <see cref="Index.ObjectGraphNode"/> that this provider represents.
  /// </summary>
  Index.ObjectGraphNode Node { get; }
}
