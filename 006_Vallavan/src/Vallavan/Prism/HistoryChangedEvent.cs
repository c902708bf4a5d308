namespace Vallavan.Prism;

using Index;
using Vallavan.Index.Symbol;
using Microsoft.FSharp.Core;
using Syntax;
using System.Runtime.CompilerServices;

/// <summary>
/// An event that happened to the history.
/// </summary>
[NoEquality]
[NoComparison]
[RequireQualifiedAccess]
public abstract class HistoryChangedEvent
{
   /// <summary>
   /// The internal constructor keeps all cases inside this assembly, so Added and Removed are the
   /// only subclasses here.
   /// </summary>
   internal HistoryChangedEvent()
   {
   }

   /// <summary>
   /// A new element has been added to the history.
   /// </summary>
   [SpecialName]
   public class Added : HistoryChangedEvent
   {
      internal readonly HistoryLink item;

      internal Added(HistoryLink item) => this.item = item;

      /// <summary>
      /// The added link was <see cref="Item"/>.
      /// </summary>
      public HistoryLink Item => item;
   }

   /// <summary>
   /// A new element has been added to the history.
   /// </summary>
   public static HistoryChangedEvent NewAdded(HistoryLink item) => new Added(item);

   /// <summary>
   /// Whether the element was added.
   /// </summary>
   public bool IsAdded => this is Added;

   /// <summary>
   /// An element has been removed from the history.
   /// </summary>
   [SpecialName]
   public class Removed : HistoryChangedEvent
   {
      internal readonly HistoryLink item;

      internal Removed(HistoryLink item) => this.item = item;

      /// <summary>
      /// The removed link was <see cref="Item"/>.
      /// </summary>
      public HistoryLink Item => item;
   }

   /// <summary>
   /// An element has been removed from the history.
   /// </summary>
   public static HistoryChangedEvent NewRemoved(HistoryLink item) => new Removed(item);

   /// <summary>
   /// Whether the element was remved.
   /// </summary>
   public bool IsRemoved => this is Removed;

   /// <summary>
   /// Added is 0 and Removed is 1; any other instance would also map to 0.
   /// </summary>
   public int Tag => this is Removed ? 1 : 0;

   /// <summary>
   /// Returns the index of the object symbol that the affected link targets, if any.
   /// </summary>
   public FSharpValueOption<int> TryObjectSymbol(WorkspaceSymbolIndex symbols)
   {
      // Every event is assumed to be Added or Removed; another subtype would fail with an
      // InvalidCastException.
      var item = this is Removed removed ? removed.item : ((Added)this).item;
      // ValueNone is returned when the link targets no object symbol in the given index.
      return item.link.TryObjectSymbol(symbols);
   }
}
