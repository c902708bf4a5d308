/*
 * Keeps the metadata for known workspaces: a root list of workspace records and, for each one, a
 * session. A session holds navigation locations, bookmarks, the most recent navigation and an
 * optional object index view layout. Context owns a dictionary from source reference to immutable
 * Workspace records and replaces a record whenever its config, time or visibility changes, while
 * the mutable Session inside is carried over to each replacement. Nearly every Context call first
 * goes through GetOrCreateWorkspace, so touching an unknown source adds a default entry and
 * dirties the root. Root and sessions keep separate dirty flags, which SaveRoot and
 * SaveWorkspaceSession clear after handing data to the ISerializer.
 */
namespace Vallavan.Prism.WorkspaceSession;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using CredentialManager = Vallavan.Prism.BcService.BcCredentialManager.CredentialManager;
using ServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;


////////////////////////////////////////////////////////////////////////////

[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class WorkspaceMetadata
{
  /// <summary>
  /// Root file that LoadWithMigration deletes after converting a Version1 root and saving it in the
  /// new form.
  /// </summary>
  [Literal]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public const string SessionsXmlFileName = "sessions.xml";
  /// <summary>
  /// Subdirectory that SessionFileName prefixes to each session file, so a session named ABC123DEF
  /// is stored as Sessions/ABC123DEF.xml, joined with the platform's path separator.
  /// </summary>
  [Literal]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public const string SessionXmlDirName = "Sessions";
  [Literal]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public const string WorkspacesXmlFileName = "workspaces.xml";
  [Literal]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public const string RecentXmlFileName = "recent.xml";


  ///////////////////////////////////////////////////////////////////////////

  public static FileName SessionFileName(string sessionName)
    => FileName.FromFileName(Path.Join(SessionXmlDirName, $"{sessionName}.xml"));

  /// <summary>
  /// Clears a recent-navigation id whose location is no longer a key in the session's location
  /// dictionary, and returns true only when it reset the value. Example: with _recentNavigation 7
  /// and no key 7, it leaves 0 and returns true; with key 7 present, it returns false and changes
  /// nothing. An id already at 0 that is not a key also reports true. The unit argument is ignored.
  /// </summary>
  internal static bool ResetMissingRecentNavigation(Session @this, Unit unitVar0)
  {
    Dictionary<int, WorkspaceMetadataLocation.Location> locations = @this.locations.locationTree.locations;
    int recentNavigation = @this._recentNavigation;
    IDictionary<int, WorkspaceMetadataLocation.Location> dictionary = locations;
    WorkspaceMetadataLocation.Location value = null;
    // The lookup is wrapped in an option only to test presence; the found location itself is never
    // used.
    FSharpOption<WorkspaceMetadataLocation.Location> fsharpOption = dictionary.TryGetValue(recentNavigation, out value) ? FSharpOption<WorkspaceMetadataLocation.Location>.Some(value) : null;
    if (fsharpOption != null)
      return false;
    // 0 is the value KeptLocations treats as no recent navigation, so after the reset this id no
    // longer protects any location from Trim.
    @this._recentNavigation = 0;
    return true;
  }


  ///////////////////////////////////////////////////////////////////////////

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class BookmarkAction : IEquatable<BookmarkAction>, IStructuralEquatable, IComparable<BookmarkAction>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Two-case choice between adding and removing a bookmark. Each case is one shared instance
    /// built once with tag 0 (Add) or 1 (Remove), so the tag alone drives equality, hashing and
    /// ordering.
    /// </summary>
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(BookmarkAction))]
    internal BookmarkAction(int _tag)
    {
      this._tag = _tag;
    }

    /// <summary>
    /// Debugger display text, built with F# structured printf formatting; ToString uses the same
    /// formatter with a different format string.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BookmarkAction, string>>((PrintfFormat<FSharpFunc<BookmarkAction, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<BookmarkAction, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BookmarkAction, string>>((PrintfFormat<FSharpFunc<BookmarkAction, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<BookmarkAction, string>, Unit, string, string, BookmarkAction>("%+A")).Invoke(this);

    /// <summary>
    /// 0 for Add, 1 for Remove; readonly, so a case never changes after construction.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public int Tag
    {
      [DebuggerNonUserCode] get
      {
        return _tag;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static BookmarkAction Add
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      [DebuggerNonUserCode] get
      {
        return _unique_Add;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsAdd
    {
      [DebuggerNonUserCode] get
      {
        return this.Tag == 0;
      }
    }


    /// <summary>
    /// Sole Add instance, returned by every read of the Add property.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly BookmarkAction _unique_Add = new BookmarkAction(0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static BookmarkAction Remove
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      [DebuggerNonUserCode] get
      {
        return _unique_Remove;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsRemove
    {
      [DebuggerNonUserCode] get
      {
        return this.Tag == 1;
      }
    }


    /// <summary>
    /// Sole Remove instance, returned by every read of the Remove property.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly BookmarkAction _unique_Remove = new BookmarkAction(1);

    /// <summary>
    /// Orders by tag difference, so Add sorts before Remove, and a null argument sorts after
    /// nothing but before this instance. The argument is cast before the null check, so a non-null
    /// object of another type throws InvalidCastException. The comparer argument is not consulted.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      BookmarkAction bookmarkAction = (BookmarkAction) obj;
      if (this != null)
      {
        if (obj == null)
          return 1;
        int tag = this._tag;
        int num = bookmarkAction._tag;
        return tag == num ? 0 : tag - num;
      }
      return -(obj == null ? 0 : 1);
    }

    public int CompareTo(BookmarkAction obj)
    {
      if (this != null)
      {
        if (obj == null)
          return 1;
        int tag = this._tag;
        int num = obj._tag;
        return tag == num ? 0 : tag - num;
      }
      return -(obj == null ? 0 : 1);
    }

    public int CompareTo(object obj) => this.CompareTo((BookmarkAction) obj);

    public bool Equals(object obj, IEqualityComparer comp) => obj is BookmarkAction bookmarkAction && this.Equals(bookmarkAction, comp);

    /// <summary>
    /// The hash is the tag itself, 0 or 1, which matches tag-based equality.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) => this == null ? 0 : this._tag;

    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// Reference-equal instances are equal at once; otherwise both must be non-null and carry the
    /// same tag.
    /// </summary>
    public bool Equals(BookmarkAction obj, IEqualityComparer comp)
    {
      if (obj == this)
        return true;
      return this != null && obj != null && this._tag == obj._tag;
    }

    public override bool Equals(object obj) => obj is BookmarkAction obj1 && this.Equals(obj1);

    public bool Equals(BookmarkAction obj) => obj == this || this != null && obj != null && this._tag == obj._tag;
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ObjectIndexLevelState : IEquatable<ObjectIndexLevelState>, IStructuralEquatable, IComparable<ObjectIndexLevelState>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Immutable settings for one grouping level of an object index view: the level's name, whether
    /// it is on, an optional sort key and the sort direction. Equality, ordering and hashing use
    /// all four fields.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectIndexLevelState))]
    public ObjectIndexLevelState(string level, bool isEnabled, FSharpOption<string> sort, bool descending)
    {
      this.level = level;
      this.isEnabled = isEnabled;
      this.sort = sort;
      this.descending = descending;
    }

    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectIndexLevelState, string>>((PrintfFormat<FSharpFunc<ObjectIndexLevelState, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<ObjectIndexLevelState, string>, Unit, string, string, ObjectIndexLevelState>("%+A")).Invoke(this);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string level;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Level
    {
      [DebuggerNonUserCode] get
      {
        return this.level;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool isEnabled;
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public bool IsEnabled
    {
      [DebuggerNonUserCode] get
      {
        return this.isEnabled;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<string> sort;
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpOption<string> Sort
    {
      [DebuggerNonUserCode] get
      {
        return this.sort;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool descending;
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public bool Descending
    {
      [DebuggerNonUserCode] get
      {
        return this.descending;
      }
    }

    /// <summary>
    /// Compares field by field and returns at the first difference. The level goes by ordinal
    /// string order, then enabled (false before true), then the sort option through the supplied
    /// comparer, then descending. Example: levels "A" and "B" give a negative result without
    /// looking further; equal levels with isEnabled true against false give 1.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      ObjectIndexLevelState objectIndexLevelState = (ObjectIndexLevelState) obj;
      if (this == null)
        return -(obj == null ? 0 : 1);
      if (obj == null)
        return 1;
      int num = string.CompareOrdinal(this.level, objectIndexLevelState.level);
      if (num != 0)
        return num;
      num = (this.isEnabled ? 1 : 0) - (objectIndexLevelState.isEnabled ? 1 : 0);
      if (num != 0)
        return num;
      num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, this.sort, objectIndexLevelState.sort);
      if (num != 0)
        return num;
      return (this.descending ? 1 : 0) - (objectIndexLevelState.descending ? 1 : 0);
    }

    public int CompareTo(ObjectIndexLevelState obj)
    {
      if (this == null)
        return -(obj == null ? 0 : 1);
      if (obj == null)
        return 1;
      int num = string.CompareOrdinal(this.level, obj.level);
      if (num != 0)
        return num;
      num = (this.isEnabled ? 1 : 0) - (obj.isEnabled ? 1 : 0);
      if (num != 0)
        return num;
      // Same order as the comparer overload, but the sort option is compared with F#'s generic
      // comparer instead of a passed one.
      num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, this.sort, obj.sort);
      if (num != 0)
        return num;
      return (this.descending ? 1 : 0) - (obj.descending ? 1 : 0);
    }

    public int CompareTo(object obj) => this.CompareTo((ObjectIndexLevelState) obj);

    public bool Equals(object obj, IEqualityComparer comp) => obj is ObjectIndexLevelState state && this.Equals(state, comp);

    public bool Equals(ObjectIndexLevelState obj, IEqualityComparer comp)
    {
      if (this == null)
        return obj == null;
      // Level names match by ordinal, case-sensitive equality, so "Name" and "name" are different
      // levels.
      if (obj == null || !string.Equals(this.level, obj.level) || this.isEnabled != obj.isEnabled || !LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.sort, obj.sort))
        return false;
      return this.descending == obj.descending;
    }

    public bool Equals(ObjectIndexLevelState obj)
    {
      if (this == null)
        return obj == null;
      if (obj == null || !string.Equals(this.level, obj.level) || this.isEnabled != obj.isEnabled || !LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.sort, obj.sort))
        return false;
      return this.descending == obj.descending;
    }

    public override bool Equals(object obj) => obj is ObjectIndexLevelState state && this.Equals(state);

    /// <summary>
    /// Folds the fields in reverse declaration order. Each step adds the field's hash to the
    /// running value shifted left by 6 and right by 2, plus a fixed constant, and a null level
    /// contributes 0. Because the same four fields feed Equals, equal states hash alike.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this == null)
        return 0;
      int num1 = 0;
      int num2 = -1640531527 + ((this.descending ? 1 : 0) + (num1 << 6) + (num1 >> 2));
      int num3 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.sort) + (num2 << 6) + (num2 >> 2));
      int num4 = -1640531527 + ((this.isEnabled ? 1 : 0) + (num3 << 6) + (num3 >> 2));
      int num5 = -1640531527;
      string level = this.level;
      int num6;
      if (level == null)
      {
        num6 = 0;
      }
      else
      {
        num6 = ((object) level).GetHashCode();
      }
      int num7 = num5 + (num6 + (num4 << 6) + (num4 >> 2));
      return num7;
    }

    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ObjectIndexViewState : IEquatable<ObjectIndexViewState>, IStructuralEquatable, IComparable<ObjectIndexViewState>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Saved layout of the object index view: its ordered level settings and the columns explicitly
    /// hidden and shown. All three are F# lists, compared and hashed element by element in order,
    /// so the same columns listed in another order give a different, unequal state.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectIndexViewState))]
    public ObjectIndexViewState(FSharpList<ObjectIndexLevelState> levels, FSharpList<string> hiddenColumns, FSharpList<string> shownColumns)
    {
      this.levels = levels;
      this.hiddenColumns = hiddenColumns;
      this.shownColumns = shownColumns;
    }

    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectIndexViewState, string>>((PrintfFormat<FSharpFunc<ObjectIndexViewState, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<ObjectIndexViewState, string>, Unit, string, string, ObjectIndexViewState>("%+A")).Invoke(this);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<ObjectIndexLevelState> levels;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FSharpList<ObjectIndexLevelState> Levels
    {
      [DebuggerNonUserCode] get
      {
        return this.levels;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<string> hiddenColumns;
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpList<string> HiddenColumns
    {
      [DebuggerNonUserCode] get
      {
        return this.hiddenColumns;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<string> shownColumns;
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpList<string> ShownColumns
    {
      [DebuggerNonUserCode] get
      {
        return this.shownColumns;
      }
    }

    /// <summary>
    /// Compares levels, then hidden columns, then shown columns, and stops at the first nonzero
    /// result. List comparison is lexicographic, so a list that is a prefix of another sorts first.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      ObjectIndexViewState objectIndexViewState = (ObjectIndexViewState) obj;
      if (this == null)
        return -(obj == null ? 0 : 1);
      if (obj == null)
        return 1;
      int num1;
      if ((num1 = this.levels.CompareTo((object) objectIndexViewState.levels, comp)) != 0)
        return num1;
      int num2;
      if ((num2 = this.hiddenColumns.CompareTo((object) objectIndexViewState.hiddenColumns, comp)) != 0)
        return num2;
      return this.shownColumns.CompareTo((object) objectIndexViewState.shownColumns, comp);
    }

    public int CompareTo(ObjectIndexViewState obj)
    {
      if (this == null)
        return -(obj == null ? 0 : 1);
      if (obj == null)
        return 1;
      int num1;
      if ((num1 = this.levels.CompareTo((object) obj.levels, LanguagePrimitives.GenericComparer)) != 0)
        return num1;
      int num2;
      if ((num2 = this.hiddenColumns.CompareTo((object) obj.hiddenColumns, LanguagePrimitives.GenericComparer)) != 0)
        return num2;
      return this.shownColumns.CompareTo((object) obj.shownColumns, LanguagePrimitives.GenericComparer);
    }

    public int CompareTo(object obj) => this.CompareTo((ObjectIndexViewState) obj);

    public bool Equals(object obj, IEqualityComparer comp) => obj is ObjectIndexViewState state && this.Equals(state, comp);

    public bool Equals(ObjectIndexViewState obj, IEqualityComparer comp)
    {
      if (this == null)
        return obj == null;
      // Checks fields in the same order as the comparison, and any mismatch returns false without
      // looking at the rest.
      if (obj == null || !this.levels.Equals((object) obj.levels, comp))
        return false;
      if (this.hiddenColumns.Equals((object) obj.hiddenColumns, comp))
        return this.shownColumns.Equals((object) obj.shownColumns, comp);
      return false;
    }

    public bool Equals(ObjectIndexViewState obj)
    {
      if (this == null)
        return obj == null;
      if (obj == null || !LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ObjectIndexLevelState>>(this.levels, obj.levels))
        return false;
      if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.hiddenColumns, obj.hiddenColumns))
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.shownColumns, obj.shownColumns);
      return false;
    }

    public override bool Equals(object obj) => obj is ObjectIndexViewState state && this.Equals(state);

    /// <summary>
    /// Uses the same fold as the level hash, over shownColumns, hiddenColumns and levels in that
    /// order.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this == null)
        return 0;
      int num1 = 0;
      int num2 = -1640531527 + (this.shownColumns.GetHashCode(comp) + (num1 << 6) + (num1 >> 2));
      int num3 = -1640531527 + (this.hiddenColumns.GetHashCode(comp) + (num2 << 6) + (num2 >> 2));
      int num4 = -1640531527 + (this.levels.GetHashCode(comp) + (num3 << 6) + (num3 >> 2));
      return num4;
    }

    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  ///////////////////////////////////////////////////////////////////////////////

  [Serializable]
  [global::Microsoft.FSharp.Core.NoComparisonAttribute]
  [global::Microsoft.FSharp.Core.NoEqualityAttribute]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class Session
  {
    /// <summary>
    /// Mutable per-workspace state. locations maps integer location ids to locations, bookmarks
    /// holds ids from that map, and _recentNavigation is an id from it too, with 0 meaning none.
    /// _modified flags unsaved session changes and is cleared by Context.SaveWorkspaceSession.
    /// </summary>
    internal ILogger logger;
    internal WorkspaceMetadataLocation.WorkspaceLocations locations;
    internal HashSet<int> bookmarks;
    internal bool _modified;
    internal int _recentNavigation;
    /// <summary>
    /// Optional saved object index layout; Context.GetObjectIndexView returns it exactly as stored.
    /// </summary>
    internal FSharpOption<ObjectIndexViewState> _objectIndexView;

    /// <summary>
    /// Returns the live value collection of the location dictionary, so later changes show through,
    /// and enumerating it while locations are added or removed throws.
    /// </summary>
    public IEnumerable<WorkspaceMetadataLocation.Location> GetLocations() => this.locations.locationTree.locations.Values;

    ///////////////////////////////////////////////////////////////////////////////

    public bool Bookmark(NavigationPath navigationPath, BookmarkAction action)
    {
      // The location is looked up or created before the action is applied, so even removing a
      // bookmark that does not exist can add a location. Such a location is not among the ids
      // KeptLocations passes to Trim unless it is the recent navigation.
      Tuple<bool, int> orCreateLocation = this.locations.GetOrCreateLocation(navigationPath);
      bool flag;
      // Only tag 1 removes; any other tag adds.
      if (action.Tag != 1)
      {
        this.logger.Verbose<string, NavigationPath>("{descriptor:l} Add bookmark {path}", "WorkspaceMetadata", navigationPath);
        // HashSet.Add returns false for an id already bookmarked, so a repeated add reports no
        // change and leaves _modified alone.
        flag = this.bookmarks.Add(orCreateLocation.Item2);
      }
      else
      {
        this.logger.Verbose<string, NavigationPath>("{descriptor:l} Remove bookmark {path}", "WorkspaceMetadata", navigationPath);
        if (this.bookmarks.Remove(orCreateLocation.Item2))
        {
          flag = true;
        }
        else
        {
          // A removal that finds nothing logs a warning and reports no change.
          this.logger.Warning<string, NavigationPath>("{descriptor:l} Bookmark not found {path}", "WorkspaceMetadata", navigationPath);
          flag = false;
        }
      }
      if (flag)
        this._modified = true;
      return flag;
    }

    ///////////////////////////////////////////////////////////////////////////////

    public bool Trim()
    {
      // Hands the ids to keep, the recent navigation and the bookmarks, to the location tree,
      // which reports whether it removed anything. The session is marked modified only in that
      // case.
      IEnumerable<int> enumerable = this.KeptLocations();
      bool flag = this.locations.locationTree.Trim(enumerable);
      if (flag)
        this._modified = true;
      return flag;
    }

    /// <summary>
    /// Lazy iterator: the ids are read from _recentNavigation and bookmarks when the tree
    /// enumerates them, not when this method is called. A recent navigation of 0 or less is
    /// skipped, so 0 keeps no location. Bookmark ids appear once each, but a recent id that is also
    /// bookmarked appears twice.
    /// </summary>
    private IEnumerable<int> KeptLocations()
    {
      if (this._recentNavigation > 0)
        yield return this._recentNavigation;
      foreach (int locationId in this.bookmarks)
        yield return locationId;
    }
  }

  ///////////////////////////////////////////////////////////////////////////////

  [Serializable]
  [global::Microsoft.FSharp.Core.NoComparisonAttribute]
  [global::Microsoft.FSharp.Core.NoEqualityAttribute]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class Workspace
  {
    ///////////////////////////////////////////////////////////////////////////////

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Workspace))]
    public Workspace(
      WorkspaceSourceRef source,
      AlFolderConfig alFolderConfig,
      DateTime lastOpened,
      bool showInRecent,
      Session session)
    {
      // Immutable record for one workspace entry: its source, folder config, last-opened time,
      // whether it is listed as recent, and its session. Context never writes these fields; it
      // builds a new record with one field changed, stores it under the same key and passes the
      // same Session object along.
      this.source = source;
      this.alFolderConfig = alFolderConfig;
      this.lastOpened = lastOpened;
      this.showInRecent = showInRecent;
      this.session = session;
    }

    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Workspace, string>>((PrintfFormat<FSharpFunc<Workspace, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<Workspace, string>, Unit, string, string, Workspace>("%+A")).Invoke(this);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WorkspaceSourceRef source;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public WorkspaceSourceRef Source
    {
      [DebuggerNonUserCode] get
      {
        return this.source;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AlFolderConfig alFolderConfig;
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public AlFolderConfig AlFolderConfig
    {
      [DebuggerNonUserCode] get
      {
        return this.alFolderConfig;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal DateTime lastOpened;
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public DateTime LastOpened
    {
      [DebuggerNonUserCode] get
      {
        return this.lastOpened;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool showInRecent;
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public bool ShowInRecent
    {
      [DebuggerNonUserCode] get
      {
        return this.showInRecent;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Session session;
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public Session Session
    {
      [DebuggerNonUserCode] get
      {
        return this.session;
      }
    }

    /// <summary>
    /// Derives a short session file name from the source alone, so the same source maps to the same
    /// session file every time it is computed.
    /// </summary>
    public string SessionName
    {
      get
      {
        FilePath filePath;
        string s;
        // Tag 1 is the service case; every other tag falls to the path-based branch.
        if (this.source.Tag == 1)
        {
          WorkspaceSourceRef.Service service = (WorkspaceSourceRef.Service) this.source;
          ServiceInfo serviceInfo = service.serviceInfo;
          filePath = service.Item1;
          // Service workspaces key on the file path plus the absolute application URL, so the same
          // file path against two services gets two sessions. The casing is kept here, unlike the
          // folder branch.
          s = $"{filePath.Name}:{serviceInfo.ApplicationUrl.AbsoluteUri}";
        }
        else
        {
          filePath = FilePath.FromOption(this.source.WorkspacePath);
          // Folder workspaces key on the upper-cased folder path only, so paths differing just in
          // case share one session, while equally named folders in different parents do not.
          s = filePath.Name.ToUpper();
        }
        // Hashes the UTF-8 bytes of the key with SHA-256, renders the digest as upper-case hex and
        // keeps the first 9 characters, which are 36 bits. Example: a digest beginning 3F2A9C01B7
        // gives 3F2A9C01B. The session file name depends only on those 9 characters.
        return System.Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(s))).Substring(0, 9);
      }
    }
  }

  ///////////////////////////////////////////////////////////////////////////////

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
  [global::Microsoft.FSharp.Core.NoComparisonAttribute]
  [global::Microsoft.FSharp.Core.NoEqualityAttribute]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class WorkspaceRoot
  {
    /// <summary>
    /// Stored root in one of three versions, each wrapping the sequence of workspace records;
    /// LoadWithMigration picks by case whether to migrate and save again.
    /// </summary>
    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceRoot))]
    internal WorkspaceRoot()
    {
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkspaceRoot, string>>((PrintfFormat<FSharpFunc<WorkspaceRoot, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<WorkspaceRoot, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkspaceRoot, string>>((PrintfFormat<FSharpFunc<WorkspaceRoot, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<WorkspaceRoot, string>, Unit, string, string, WorkspaceRoot>("%+A")).Invoke(this);

    /// <summary>
    /// Derived by type test rather than stored: Version3 gives 2, Version2 gives 1, and anything
    /// else gives 0.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public int Tag
    {
      [DebuggerNonUserCode] get
      {
        if (this is Version3)
          return 2;
        if (this is Version2)
          return 1;
        return 0;
      }
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [DebuggerNonUserCode]
    public static WorkspaceRoot NewVersion1(IEnumerable<Workspace> item) => new WorkspaceRoot.Version1(item);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsVersion1
    {
      [DebuggerNonUserCode] get
      {
        return this is WorkspaceRoot.Version1;
      }
    }

    /// <summary>
    /// Oldest form; on load it is saved again in the current form and sessions.xml is deleted.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Version1 : WorkspaceRoot
    {
      [DebuggerNonUserCode]
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceRoot))]
      internal Version1(IEnumerable<Workspace> item)
      {
        this.item = item;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly IEnumerable<Workspace> item;
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public IEnumerable<Workspace> Item
      {
        [DebuggerNonUserCode] get
        {
          return this.item;
        }
      }
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode]
    public static WorkspaceRoot NewVersion2(IEnumerable<Workspace> item) => new WorkspaceRoot.Version2(item);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsVersion2
    {
      [DebuggerNonUserCode] get
      {
        return this is WorkspaceRoot.Version2;
      }
    }

    /// <summary>
    /// Middle form; on load its service identifiers are copied into the credential manager before
    /// the root is saved again.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Version2 : WorkspaceRoot
    {
      [DebuggerNonUserCode]
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceRoot))]
      internal Version2(IEnumerable<Workspace> item)
      {
        this.item = item;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly IEnumerable<Workspace> item;
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public IEnumerable<Workspace> Item
      {
        [DebuggerNonUserCode] get
        {
          return this.item;
        }
      }
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerNonUserCode]
    public static WorkspaceRoot NewVersion3(IEnumerable<Workspace> item) => new WorkspaceRoot.Version3(item);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsVersion3
    {
      [DebuggerNonUserCode] get
      {
        return this is WorkspaceRoot.Version3;
      }
    }

    /// <summary>
    /// Current form, loaded as is with no rewrite.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Version3 : WorkspaceRoot
    {
      [DebuggerNonUserCode]
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceRoot))]
      internal Version3(IEnumerable<Workspace> item)
      {
        this.item = item;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly IEnumerable<Workspace> item;
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public IEnumerable<Workspace> Item
      {
        [DebuggerNonUserCode] get
        {
          return this.item;
        }
      }
    }
  }

  ///////////////////////////////////////////////////////////////////////////////

  [Serializable]
  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.NoComparisonAttribute]
  [global::Microsoft.FSharp.Core.NoEqualityAttribute]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed partial class Context
  {
    /// <summary>
    /// serializer reads and writes the root and sessions, fileProvider deletes session files, and
    /// workspaces is the in-memory root keyed by source reference. _modified marks the root as
    /// changed since the last SaveRoot. Session edits made through Context set only the session's
    /// own flag, not this one.
    /// </summary>
    internal ISerializer serializer;
    internal ILogger logger;
    internal IFileProvider fileProvider;
    internal Dictionary<WorkspaceSourceRef, Workspace> workspaces;
    internal bool _modified;

    public bool RootModified => this._modified;

    /// <summary>
    /// Live view of the dictionary values; entries replaced later show through.
    /// </summary>
    public IEnumerable<Workspace> Workspaces => this.workspaces.Values;

    /// <summary>
    /// Returns (created, workspace). On a miss it builds a default record with the Prism download
    /// method, no service info, DateTime's default value as last opened and shown in recent, plus a
    /// fresh session with its own location store and an empty bookmark set. It stores that record
    /// and marks the root modified, so even a query for an unknown source adds an entry.
    /// </summary>
    internal Tuple<bool, Workspace> GetOrCreateWorkspace(WorkspaceSourceRef workspaceSourceRef)
    {
      Workspace workspace = null;
      if (this.workspaces.TryGetValue(workspaceSourceRef, out workspace))
        return new Tuple<bool, Workspace>(false, workspace);
      WorkspaceSourceRef source = workspaceSourceRef;
      AlFolderConfig alFolderConfig = new AlFolderConfig(DownloadMethod.Prism, (FSharpOption<ServiceInfo>) null);
      DateTime lastOpened = new DateTime();
      bool showInRecent = true;
      Workspace workspace1;
      ILogger logger = this.logger;
      workspace1 = new WorkspaceMetadata.Workspace(source, alFolderConfig, lastOpened, showInRecent, new WorkspaceMetadata.Session(false, new WorkspaceMetadataLocation.WorkspaceLocations(logger), logger, 0, new HashSet<int>()));
      this.workspaces[workspaceSourceRef] = workspace1;
      this._modified = true;
      return new Tuple<bool, Workspace>(true, workspace1);
    }

    /// <summary>
    /// Returns true and marks the root modified only when something changed. With removeData the
    /// entry is dropped and its session file deleted; otherwise an entry still shown in recent is
    /// replaced by a copy with showInRecent false. An unknown source, or one already hidden without
    /// removeData, returns false.
    /// </summary>
    public bool RemoveRecentWorkspace(WorkspaceSourceRef workspaceSourceRef, bool removeData)
    {
      Workspace workspace;
      int num1;
      if (this.workspaces.TryGetValue(workspaceSourceRef, out workspace))
      {
        if (removeData)
        {
          this.workspaces.Remove(workspaceSourceRef);
          // SessionName is read from the local record, so it stays available after the dictionary
          // entry is gone.
          FileProviderExtensions.Delete(this.fileProvider, WorkspaceMetadata.SessionFileName(workspace.SessionName), PathRecursionDepth.NewDownTo(0U));
          num1 = 1;
        }
        else if (workspace.showInRecent)
        {
          // The hidden copy keeps its session, so bookmarks survive and SetRecentWorkspace can
          // show the entry again.
          this.workspaces[workspaceSourceRef] = new WorkspaceMetadata.Workspace(workspace.source, workspace.alFolderConfig, workspace.lastOpened, false, workspace.session);
          num1 = 1;
        }
        else
        {
          num1 = 0;
        }
      }
      else
        num1 = 0;
      bool flag = num1 != 0;
      if (flag)
        this._modified = true;
      return flag;
    }

    ///////////////////////////////////////////////////////////////////////////////

    public bool SetRecentNavigation(
      WorkspaceSourceRef workspaceSourceRef,
      NavigationPath navigationPath)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      bool flag = orCreateWorkspace.Item1;
      // The session call comes first in the ||, so it always runs. The created flag then makes the
      // result true when a new entry was added, even if the navigation itself did not change.
      return workspace.session.SetRecentNavigation(navigationPath) || flag;
    }

    public FSharpOption<NavigationPath> GetRecentNavigation(WorkspaceSourceRef workspaceSourceRef)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      // Reading still creates a missing entry and dirties the root, but the result does not report
      // that.
      return workspace.session.GetRecentNavigation();
    }

    public bool Bookmark(
      WorkspaceSourceRef workspaceSourceRef,
      NavigationPath navigationPath,
      BookmarkAction action)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      // Same order as SetRecentNavigation: the bookmark change runs first, and a newly created
      // entry also counts as a change.
      return workspace.session.Bookmark(navigationPath, action) || orCreateWorkspace.Item1;
    }

    public FSharpList<NavigationPath> GetBookmarks(WorkspaceSourceRef workspaceSourceRef)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      return workspace.session.GetBookmarks();
    }

    ///////////////////////////////////////////////////////////////////////////////

    public bool SetObjectIndexView(WorkspaceSourceRef workspaceSourceRef, ObjectIndexViewState state)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      // Applies the layout first, then adds the created flag to the result.
      return workspace.session.SetObjectIndexView(state) || orCreateWorkspace.Item1;
    }

    public FSharpOption<ObjectIndexViewState> GetObjectIndexView(WorkspaceSourceRef workspaceSourceRef)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      // Returns the stored option as is, None when no layout has been set.
      return workspace.session._objectIndexView;
    }

    ///////////////////////////////////////////////////////////////////////////////

    public static Context LoadWithMigration(
      IFileProvider fileProvider,
      ISerializer serializer,
      CredentialManager credentialMgr,
      ILogger logger)
    {
      Context context;
      try
      {
        // Version2 copies each service workspace's identifier into the credential manager under
        // its file path name, then builds the context and saves the root. Version3 is used
        // directly. Anything else is cast to Version1, saved, and the sessions.xml file is
        // deleted.
        WorkspaceRoot workspaceRoot = serializer.LoadRoot();
        if (workspaceRoot is WorkspaceRoot.Version2 version2)
        {
          IEnumerable<Workspace> item2 = version2.item;
          foreach (Workspace ws in item2)
          {
            // Only service sources, tag 1, carry an identifier to store.
            if (ws.source.Tag == 1)
            {
              WorkspaceSourceRef.Service service = (WorkspaceSourceRef.Service) ws.source;
              ServiceInfo serviceInfo = service.serviceInfo;
              credentialMgr.StoreIdentifier(service.Item1.Name, serviceInfo.Identifier);
            }
          }
          // Identifiers are stored before the context is built and saved, so an exception while
          // storing them sends the whole load to the catch.
          Context context2 = new Context(serializer, fileProvider, item2, logger);
          context2.SaveRoot();
          context = context2;
        }
        else if (workspaceRoot is WorkspaceRoot.Version3 version3)
        {
          context = new Context(serializer, fileProvider, version3.item, logger);
        }
        else
        {
          WorkspaceRoot.Version1 version1 = (WorkspaceRoot.Version1) workspaceRoot;
          Context context1 = new Context(serializer, fileProvider, version1.item, logger);
          context1.SaveRoot();
          // The sessions file is deleted only after the new root is saved; if the save throws, the
          // file remains.
          FileProviderExtensions.DeleteFile(fileProvider, FileName.FromFileName(SessionsXmlFileName));
          context = context1;
        }
      }
      catch (Exception ex)
      {
        // Any failure ends here and yields an empty context rather than propagating. That includes
        // a null root failing when its Version1 item is read, a credential store error or a save
        // error.
        logger.Error<string>(ex, "{descriptor:l} Failed to load workspace metadata (recent).", "WorkspaceMetadata");
        context = new Context(serializer, fileProvider, FSharpList<Workspace>.Empty, logger);
      }
      return context;
    }

    /// <summary>
    /// Writes every workspace record through the serializer and then clears the root dirty flag.
    /// </summary>
    public void SaveRoot()
    {
      bool overwrite = this.serializer.SaveRoot(this.workspaces.Values);
      this._modified = false;
    }

    /// <summary>
    /// Trims the session to the locations still referenced by the recent navigation or bookmarks
    /// before writing it. Clearing the flag afterwards also undoes the flag Trim may have set.
    /// </summary>
    public void SaveWorkspaceSession(WorkspaceSourceRef workspaceSourceRef)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      bool flag = workspace.session.Trim();
      this.serializer.SaveWorkspaceSession(workspace);
      workspace.session._modified = false;
    }

    /// <summary>
    /// Replaces the entry's session with the one the serializer reads for that workspace and keeps
    /// the other fields; the root is not marked modified. A Session reference taken before this
    /// call now points to the discarded session.
    /// </summary>
    public void LoadWorkspaceSession(WorkspaceSourceRef workspaceSourceRef)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      Session session = this.serializer.LoadWorkspaceSession(workspace);
      this.workspaces[workspaceSourceRef] = new WorkspaceMetadata.Workspace(workspace.source, workspace.alFolderConfig, workspace.lastOpened, workspace.showInRecent, session);
    }

    public void ActualizeObject(
      WorkspaceSourceRef workspaceSourceRef,
      WorkspaceMetadataLocation.ActualizationSnapshot snapshot)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      // Passes the snapshot to the session's location store; neither dirty flag is set here.
      workspace.session.locations.ActualizeObject(snapshot);
    }

    public bool ActualizeWorkspaceSessionAsync(WorkspaceSourceRef workspaceSourceRef)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      return workspace.session.Actualize();
    }

    public WorkspaceInfo LoadWorkspaceInfo(WorkspaceSourceRef workspaceSourceRef)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      AlFolderConfig alFolderConfig;
      // Resolves the folder config by source tag. Tag 0 reads a stored config from the source's
      // own files through a provider requested with full access, and falls back to the default
      // when no provider or no stored config is found. Tag 1 keeps the config on the record, and
      // any other tag gets the default. The result is written back into the record without marking
      // the root modified.
      switch (workspaceSourceRef.Tag)
      {
        case 0:
          FSharpOption<IFileProvider> provider = WorkspaceSourceRefExtensions.TryGetFileProvider(workspaceSourceRef, this.logger, FSharpOption<FSharpList<AccessControl>>.Some(ListModule.Singleton(AccessControl.All)));
          FSharpOption<AlFolderConfig> storedConfig = provider != null ? AlFolderConfigSerialization.TryRead(provider.Value) : null;
          alFolderConfig = storedConfig != null ? storedConfig.Value : new AlFolderConfig(DownloadMethod.Prism, (FSharpOption<ServiceInfo>) null);
          break;
        case 1:
          alFolderConfig = workspace.alFolderConfig;
          break;
        default:
          alFolderConfig = new AlFolderConfig(DownloadMethod.Prism, (FSharpOption<ServiceInfo>) null);
          break;
      }
      AlFolderConfig alFolderConfig2 = alFolderConfig;
      this.workspaces[workspaceSourceRef] = new WorkspaceMetadata.Workspace(workspace.source, alFolderConfig2, workspace.lastOpened, workspace.showInRecent, workspace.session);
      // The returned info carries the same config that was just stored in the record.
      return new WorkspaceInfo(workspace.source, alFolderConfig2, workspace.lastOpened);
    }

    public bool SetRecentWorkspace(WorkspaceSourceRef workspaceSourceRef, DateTime lastOpened)
    {
      Context context = this;
      Tuple<bool, Workspace> orCreateWorkspace = context.GetOrCreateWorkspace(workspaceSourceRef);
      Workspace workspace = orCreateWorkspace.Item2;
      // Rebuilds the record with the given time and showInRecent true, so an entry hidden by
      // RemoveRecentWorkspace reappears with its session intact. The method always returns true.
      WorkspaceMetadata.Workspace workspace1 = new WorkspaceMetadata.Workspace(workspaceSourceRef, workspace.alFolderConfig, lastOpened, true, workspace.session);
      this.workspaces[workspaceSourceRef] = workspace1;
      this._modified = true;
      return this._modified;
    }
  }

  ////////////////////////////////////////////////////////////////////////////

  [global::Microsoft.FSharp.Core.InterfaceAttribute]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface ISerializer
  {
    /// <summary>
    /// Persistence boundary used by Context. Root records go through SaveRoot and LoadRoot, and
    /// each session through the session pair, given the Workspace record it belongs to. This
    /// property supplies equality for source references.
    /// </summary>
    IEqualityComparer<WorkspaceSourceRef> SourceRefComparer { get; }

    /// <summary>
    /// Context.SaveRoot calls this with the live values of its dictionary.
    /// </summary>
    bool SaveRoot(IEnumerable<Workspace> p0);

    WorkspaceRoot LoadRoot();

    void SaveWorkspaceSession(Workspace p0);

    /// <summary>
    /// Context stores the returned session in a new record for that workspace, replacing the old
    /// one.
    /// </summary>
    Session LoadWorkspaceSession(Workspace p0);
  }
}
