/*
 * Keeps a list of recently used workspace sources, each a RecentItem that pairs a
 * WorkspaceSourceRef with a time. RecentItemsReader holds these items in a HashSet whose comparer
 * keys each entry on the item's Path compared case-insensitively, so the set holds at most one
 * item per path. Reading Items or Oldest sorts the set by Time each time, and Trim uses Oldest to
 * drop the earliest entries until the count fits cacheSize. The CacheSize setter checks the new
 * size's range, and the File setter clears the time stamp. Small XML helpers build names and
 * elements from single values or F# lists, and CommandModality is a one-case value whose instances
 * all compare and hash alike.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using System.IO;
using System.Xml.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;
using Vallavan.FileSystem;

namespace Vallavan.Prism {
/// <summary>
/// A union with the single case Modal, so its equality, ordering and hashing treat every non-null
/// instance as the same value.
/// </summary>
[global::System.Serializable, global::Microsoft.FSharp.Core.RequireQualifiedAccess, global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}"), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public sealed class CommandModality : System.IEquatable<CommandModality>, System.Collections.IStructuralEquatable, System.IComparable<CommandModality>, System.IComparable, System.Collections.IStructuralComparable
{
  [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal static readonly CommandModality _unique_Modal = new CommandModality();

  [System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.CommandModality))]
  [System.Diagnostics.DebuggerNonUserCode]
  internal CommandModality() { }
  [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
  public static CommandModality Modal => _unique_Modal;

  [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public int Tag => 0;
  [System.Runtime.CompilerServices.SpecialName, System.Diagnostics.DebuggerNonUserCode]
  internal string __DebugDisplay() {
    // Backs the DebuggerDisplay attribute on the class, formatting the value with F# structured
    // printing.
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CommandModality, System.String>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CommandModality, System.String>, global::Microsoft.FSharp.Core.Unit, System.String, System.String, System.String>("%+0.8A")).Invoke(this);
  }

  /// Return a string representing the given object.
  public override string ToString() {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CommandModality, System.String>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.CommandModality, System.String>, global::Microsoft.FSharp.Core.Unit, System.String, System.String, global::Vallavan.Prism.CommandModality>("%+A")).Invoke(this);
  }
  /// <summary>
  /// With one case there is nothing to order: two non-null instances give 0, and a non-null
  /// instance against null gives 1.
  /// </summary>
  public int CompareTo(global::Vallavan.Prism.CommandModality obj) {
    if (this == null) {
      return object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null) ? 0 : - 1;
    } else if (object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null)) {
      return 1;
    } else {
      return 0;
    }
  }
  public int CompareTo(object obj) {
    return CompareTo((global::Vallavan.Prism.CommandModality)obj);
  }
  /// <summary>
  /// The comparer is ignored. The explicit cast throws InvalidCastException when obj is some other
  /// type, and it gives the same results as CompareTo for a CommandModality or null.
  /// </summary>
  public int CompareTo(object obj, global::System.Collections.IComparer comp) {
    var obj0 = (global::Vallavan.Prism.CommandModality)obj;
    if (this == null) {
      return object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null) ? 0 : - 1;
    } else if (object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null)) {
      return 1;
    } else {
      return 0;
    }
  }
  /// <summary>
  /// Every instance hashes to 0, which agrees with Equals treating all instances as equal.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    if (this != null) {
      return 0;
    } else {
      return 0;
    }
  }
  public sealed override int GetHashCode() {
    return GetHashCode((global::System.Collections.IEqualityComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// Returns true for any non-null argument, whatever the comparer, since there is no case data to
  /// compare.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.CommandModality obj, global::System.Collections.IEqualityComparer comp) {
    if (this == null) {
      return object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null);
    } else {
      return !object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null);
    }
  }
  /// <summary>
  /// A null or non-CommandModality argument gives false before the typed overload is reached.
  /// </summary>
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    var obj0 = this;
    var obj1 = obj as global::Vallavan.Prism.CommandModality;
    if (object.ReferenceEquals(obj1, null)) {return false;} else {return obj0.Equals(obj1, comp);}
  }
  public bool Equals(global::Vallavan.Prism.CommandModality obj) {
    if (this == null) {
      return object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null);
    } else {
      return !object.ReferenceEquals((global::Vallavan.Prism.CommandModality)obj, null);
    }
  }
  public sealed override bool Equals(object obj) {
    var obj0 = obj as global::Vallavan.Prism.CommandModality;
    if (object.ReferenceEquals(obj0, null)) {return false;} else {return Equals(obj0);}
  }
}
/// <summary>
/// Record of a workspace source and the time it was recorded. Its own Equals and GetHashCode use
/// both fields, while RecentItemsReader keys its set on the path alone through
/// RecentItemEqualityComparer.
/// </summary>
[global::System.Serializable, global::Microsoft.FSharp.Core.NoComparison, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class RecentItem : System.IEquatable<Vallavan.Prism.RecentItem>, System.Collections.IStructuralEquatable {
  [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::Vallavan.Workspace.WorkspaceSourceRef source;
  [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::System.DateTime time;
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
  public global::Vallavan.Workspace.WorkspaceSourceRef Source {
    [System.Diagnostics.DebuggerNonUserCode]
    get {
      return source;
    }
  }
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
  public global::System.DateTime Time {
    [System.Diagnostics.DebuggerNonUserCode]
    get {
      return time;
    }
  }
  [System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.RecentItem))]
  public RecentItem(global::Vallavan.Workspace.WorkspaceSourceRef source, global::System.DateTime time) {
    this.source = source;
    this.time = time;
  }
  public override string ToString() {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.RecentItem, System.String>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.RecentItem, System.String>, global::Microsoft.FSharp.Core.Unit, System.String, System.String, global::Vallavan.Prism.RecentItem>("%+A")).Invoke(this);
  }
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    if (this != null) {
      var num = 0;
      // Time is mixed in first and source second, each step adding shifted copies of the running
      // value, so swapping the two lines changes every hash.
      num = - 1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.DateTime>(comp, time) + ((num << 6) + (num >> 2));
      num = - 1640531527 + source.GetHashCode(comp) + ((num << 6) + (num >> 2));
      return num;
    } else {
      return 0;
    }
  }
  public sealed override int GetHashCode() => GetHashCode((global::System.Collections.IEqualityComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

  /// <summary>
  /// Two items are equal only when their sources are equal under comp and their times match
  /// exactly, tick for tick, as DateTime.Equals compares.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.RecentItem obj, global::System.Collections.IEqualityComparer comp) {
    if (this == null) {
      return object.ReferenceEquals(obj, null);
    } else if (object.ReferenceEquals(obj, null)) {
      return false;
    } else if (this.source.Equals((object)obj.source, comp)) {
      return time.Equals(obj.time);
    } else {
      return false;
    }
  }
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    var obj0 = this;
    var obj1 = obj as global::Vallavan.Prism.RecentItem;
    if (object.ReferenceEquals(obj1, null)) {return false;} else {return obj0.Equals(obj1, comp);}
  }
  /// <summary>
  /// Gets the path that each kind of source refers to. Any source not matched by the earlier
  /// branches is cast as a Directory.
  /// </summary>
  public global::Vallavan.FileSystem.FilePath Path {
    get {
      var source = this.source;
      if (source is global::Vallavan.Workspace.WorkspaceSourceRef.Service) {
        var service = (global::Vallavan.Workspace.WorkspaceSourceRef.Service)source;
        return service.Item1;
      } else if (source is global::Vallavan.Workspace.WorkspaceSourceRef.SinglePackage) {
        var singlePackage = (global::Vallavan.Workspace.WorkspaceSourceRef.SinglePackage)source;
        return singlePackage.Item;
      } else if (source is global::Vallavan.Workspace.WorkspaceSourceRef.WorkspaceFile) {
        var workspaceFile = (global::Vallavan.Workspace.WorkspaceSourceRef.WorkspaceFile)source;
        return workspaceFile.Item1;
      } else if (source is global::Vallavan.Workspace.WorkspaceSourceRef.SingleCompilationUnit) {
        var singleCompilationUnit = (global::Vallavan.Workspace.WorkspaceSourceRef.SingleCompilationUnit)source;
        return singleCompilationUnit.modulePath;
      } else if (source is global::Vallavan.Workspace.WorkspaceSourceRef.FileProvider) {
        var fileProvider = (global::Vallavan.Workspace.WorkspaceSourceRef.FileProvider)source;
        // The path here is an F# option, and null represents None, so a FileProvider item with no
        // path yields FilePath.Empty.
        var matchValue = fileProvider.Item2;
        if (matchValue != null) {
          return matchValue.Value;
        } else {
          return FilePath.Empty;
        }
      } else {
        var directory = (global::Vallavan.Workspace.WorkspaceSourceRef.Directory)source;
        return directory.Item;
      }
    }
  }
  /// <summary>
  /// Same rule as the comparer overload, using the source's default equality.
  /// </summary>
  public bool Equals(Vallavan.Prism.RecentItem obj) {
    if (this == null) {
      return object.ReferenceEquals(obj, null);
    } else if (object.ReferenceEquals(obj, null)) {
      return false;
    } else if (source.Equals(obj.source)) {
      return time.Equals(obj.time);
    } else {
      return false;
    }
  }
  public sealed override bool Equals(object obj) {
    var obj0 = obj as global::Vallavan.Prism.RecentItem;
    if (object.ReferenceEquals(obj0, null)) {return false;} else {return Equals(obj0);}
  }
}
/// <summary>
/// Treats two items as equal when their paths match case-insensitively, ignoring Time. Adding an
/// item whose path is already in a HashSet built with this comparer keeps the existing entry,
/// because HashSet.Add does not replace it.
/// </summary>
[global::System.Serializable, global::Microsoft.FSharp.Core.SealedAttribute, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class RecentItemEqualityComparer : System.Collections.Generic.EqualityComparer<Vallavan.Prism.RecentItem> {
  internal static readonly global::Vallavan.Prism.RecentItemEqualityComparer instance = new global::Vallavan.Prism.RecentItemEqualityComparer();
  public static global::System.Collections.Generic.IEqualityComparer<global::Vallavan.Prism.RecentItem> Instance {
    get {
      return instance;
    }
  }
  public override bool Equals(global::Vallavan.Prism.RecentItem recentItem1, global::Vallavan.Prism.RecentItem recentItem2) {
    var path1 = recentItem1.Path;
    // HasName with CaseInsensitive decides equality. GetHashCode below must stay consistent with
    // it, or equal paths could land in different buckets.
    return path1.HasName(recentItem2.Path, global::Vallavan.FileSystem.PathComparison.CaseInsensitive);
  }
  /// <summary>
  /// The hash is taken from the path text ignoring case and a trailing separator, matching Equals,
  /// so paths that differ only in these hash alike and share one entry in a HashSet.
  /// </summary>
  public override int GetHashCode(global::Vallavan.Prism.RecentItem recentItem) {
    var path = recentItem.Path;
    // TrimEndingDirectorySeparator removes at most one trailing separator and leaves a root such
    // as "C:\" intact.
    return global::System.StringComparer.OrdinalIgnoreCase.GetHashCode(global::System.IO.Path.TrimEndingDirectorySeparator(path.Value));
  }
}
/// <summary>
/// Orders items by Time alone, earliest first, and ignores paths, matching the order that Items
/// produces.
/// </summary>
[global::System.Serializable, global::Microsoft.FSharp.Core.SealedAttribute, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class RecentItemComparer : System.Collections.Generic.Comparer<Vallavan.Prism.RecentItem> {
  internal static readonly global::Vallavan.Prism.RecentItemComparer instance = new global::Vallavan.Prism.RecentItemComparer();
  public static global::System.Collections.Generic.IComparer<global::Vallavan.Prism.RecentItem> Instance {
    get {
      return instance;
    }
  }
  public override int Compare(global::Vallavan.Prism.RecentItem a, global::Vallavan.Prism.RecentItem b) {
    return a.Time.CompareTo(b.Time);
  }
}
[global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class RecentItemsReader {
  internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> update = global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>.FromConverter(unit => unit);
  internal global::System.IO.FileInfo fileInfo = null;
  /// <summary>
  /// Stays None until a value is stored. Assigning File resets it to None.
  /// </summary>
  internal global::Microsoft.FSharp.Core.FSharpOption<global::System.DateTime> timeStamp = null;
  /// <summary>
  /// Default limit of 1000 items. The CacheSize setter only accepts values from 2 to 10000.
  /// </summary>
  internal int cacheSize = 1000;
  internal int _displaySize = 50;
  /// <summary>
  /// Built with RecentItemEqualityComparer, so membership and Remove work by path, not by the
  /// record's own field-wise equality.
  /// </summary>
  internal global::System.Collections.Generic.HashSet<global::Vallavan.Prism.RecentItem> items = new global::System.Collections.Generic.HashSet<global::Vallavan.Prism.RecentItem>(new global::Vallavan.Prism.RecentItemEqualityComparer());

  /// <summary>
  /// Sorts the whole set by Time on every read and takes the first item, giving None when the set
  /// is empty. SortBy is stable, so among equal times the order follows the set's enumeration
  /// order.
  /// </summary>
  public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.RecentItem> Oldest {
    get {
      var items = this.items;
      return global::Microsoft.FSharp.Collections.SeqModule.TryHead(
        global::Microsoft.FSharp.Collections.SeqModule.SortBy(
          global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.RecentItem, global::System.DateTime>.FromConverter(f => f.Time),
          items));
    }
  }
  /// <summary>
  /// Removes one oldest item per pass until the count is at most cacheSize. With 1003 items and
  /// cacheSize 1000, three passes remove the three earliest items, each pass re-sorting the whole
  /// set. The cacheSize &gt; 0 test keeps the loop from running when the limit is zero or negative.
  /// </summary>
  internal void Trim() {
    while (items.Count > cacheSize && cacheSize > 0) {
      var oldest = this.Oldest;
      if (oldest != null) {
        // Oldest returns an item taken from the set itself, so Remove finds it by path and the
        // count drops by one on each pass.
        items.Remove(oldest.Value);
      }
    }
  }

  public int CacheSize {
    get {
      return cacheSize;
    }
    // Setting the current value returns at once, without any range check. Values below 2 or above
    // 10000 throw System.Exception and leave cacheSize unchanged.
    set {
      if (value != cacheSize) {
        if (value < 2) {
          throw new global::System.Exception("Cache size too low");
        }
        if (value > 10000) {
          throw new global::System.Exception("Cache size too high");
        }
        this.Trim();
        cacheSize = value;
      }
    }
  }
  public global::System.IO.FileInfo File {
    get {
      return fileInfo;
    }
    // Clears the stored time stamp, so TimeStamp reads None for the new file until something sets
    // timeStamp again.
    set {
      fileInfo = value;
      timeStamp = null;
    }
  }
  public global::Microsoft.FSharp.Core.FSharpOption<global::System.DateTime> TimeStamp {
    get {
      return timeStamp;
    }
  }
  /// <summary>
  /// Builds a new immutable F# list sorted oldest first, so later changes to the set do not show up
  /// in a list already returned.
  /// </summary>
  public global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.RecentItem> Items {
    get {
      var items = this.items;
      return global::Microsoft.FSharp.Collections.SeqModule.ToList(
        global::Microsoft.FSharp.Collections.SeqModule.SortWith(
          global::Microsoft.FSharp.Core.FuncConvert.FromFunc<global::Vallavan.Prism.RecentItem, global::Vallavan.Prism.RecentItem, int>((a, b) => a.Time.CompareTo(b.Time)),
          items));
    }
  }
  /// <summary>
  /// Creates a name with no XML namespace.
  /// </summary>
  internal global::System.Xml.Linq.XName xn(string name) {
    return global::System.Xml.Linq.XName.Get(name);
  }
  /// <summary>
  /// Wraps value in a one-element F# list. Because XElement adds each item of an enumerable as
  /// content, value becomes the element's only child: text for strings or dates, a nested node for
  /// an XElement.
  /// </summary>
  internal global::System.Xml.Linq.XElement xe<T>(string name, T value) {
    return new global::System.Xml.Linq.XElement(this.xn(name), (object)global::Microsoft.FSharp.Collections.FSharpList<T>.Cons(value, global::Microsoft.FSharp.Collections.FSharpList<T>.Empty));
  }
  /// <summary>
  /// Adds each list item as content in list order, and an empty list gives an empty element.
  /// </summary>
  internal global::System.Xml.Linq.XElement xes<T>(string name, global::Microsoft.FSharp.Collections.FSharpList<T> xs) {
    return new global::System.Xml.Linq.XElement(this.xn(name), (object)xs);
  }
  /// <summary>
  /// Always inserts one "/", even when a side already has one: "a/" and "b" give "a//b".
  /// </summary>
  internal string op_PlusDivide(string left, string right) {
    return left + "/" + right;
  }
}
}
