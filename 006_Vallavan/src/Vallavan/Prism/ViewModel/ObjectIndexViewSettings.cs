/*
 * Models how the object index is grouped and sorted. ObjectIndexSortDescriptor pairs an optional
 * sort key with a direction and turns it, for a given index level, into an F# list of
 * System.ComponentModel.SortDescription, naming each property through a caller-supplied resolver.
 * ObjectIndexLevelDescriptor pairs a level with such a descriptor, and both records get structural
 * equality, hashing and ordering built field by field. ObjectIndexSortViewModel and
 * ObjectIndexLevelViewModel are the bindable side, and every level view model member first checks
 * that initState has reached 1. Reordering goes through Swap, which exchanges the first two
 * entries of the owning settings' Levels collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Vallavan.Prism.Mvvm.ViewModels;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Linq.RuntimeHelpers;


namespace Vallavan.Prism.ViewModel;

//  Represents a UI-specific sort with its sort direction
[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class ObjectIndexSortDescriptor : global::System.IEquatable<global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor>, global::System.IComparable, global::System.Collections.IStructuralComparable {
  /// <summary>
  /// Backing field for Sort; None means no sort key was chosen, which yields no sort descriptions
  /// on the object and module levels.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort> sortOption;
  /// <summary>
  /// Backing field for Direction; it is applied to every SortDescription this descriptor produces.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::System.ComponentModel.ListSortDirection sortDirection;
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
  public global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort> Sort {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get { return this.sortOption; }
  }
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
  public global::System.ComponentModel.ListSortDirection Direction {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get { return this.sortDirection; }
  }
  /// <summary>
  /// Stores both values as given; neither is validated, so a null option (None) and any direction
  /// are accepted.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor))]
  public ObjectIndexSortDescriptor(global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort> sort, global::System.ComponentModel.ListSortDirection direction) {
    this.sortOption = sort;
    this.sortDirection = direction;
  }
  public override string ToString() {
    // Formats with the F# "%+A" pattern, which prints the record structurally with its field names
    // and values.
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor>("%+A")).Invoke(this);
  }
  /// <summary>
  /// Orders by the sort option first and falls back to the direction only on a tie; a non-null
  /// descriptor ranks above null, and two nulls are equal.
  /// </summary>
  public int CompareTo(global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor obj) {
    if ((object) this != null) {
      if ((object) obj != null) {
        // The option is compared with F#'s generic comparer, so the comparison reaches into the
        // wrapped ObjectIndexSort values.
        int num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.sortOption, obj.sortOption);
        if (num < 0) {
          return num;
        } else if (num > 0) {
          return num;
        } {
          // With the options equal, the enum order decides: Ascending (0) sorts before Descending
          // (1), so this returns a negative number for Ascending against Descending.
          return global::Microsoft.FSharp.Core.Operators.Compare<global::System.ComponentModel.ListSortDirection>(this.sortDirection, obj.sortDirection);
        }
      } {
        return 1;
      }
    } {
      if ((object) obj != null) {
        return -1;
      } {
        return 0;
      }
    }
  }
  public int CompareTo(object obj) {
    // The cast throws InvalidCastException for an argument of another type, while a null argument
    // passes through and compares as 1.
    return this.CompareTo((global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor) obj);
  }
  /// <summary>
  /// Same ordering as the typed CompareTo, but the sort option is compared with the caller's
  /// comparer rather than the default generic one.
  /// </summary>
  public int CompareTo(object obj, global::System.Collections.IComparer comp) {
    global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor other = ((global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor) obj);
    if ((object) this != null) {
      if ((object) other != null) {
        // Only the option comparison uses comp; the direction below is still compared with the
        // plain enum order.
        int num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort>>(comp, this.sortOption, other.sortOption);
        if (num < 0) {
          return num;
        } else if (num > 0) {
          return num;
        } {
          return global::Microsoft.FSharp.Core.Operators.Compare<global::System.ComponentModel.ListSortDirection>(this.sortDirection, other.sortDirection);
        }
      } {
        return 1;
      }
    } {
      if ((object) other != null) {
        return -1;
      } {
        return 0;
      }
    }
  }
  /// <summary>
  /// Mixes the direction first and then the option's hash into an accumulator that starts at 0. The
  /// same fields feed Equals, so equal descriptors hash alike.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    if ((object) this != null) {
      int num = 0;
      // With num still 0, the shifts add nothing, so for Descending (1) this step gives
      // -1640531527 + 1 = -1640531526.
      num = -1640531527 + ((int) this.sortDirection + ((num << 6) + (num >> 2)));
      // The second step shifts the first result and adds the option's hash, so swapping the two
      // steps would produce different hash values.
      num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort>>(comp, this.sortOption) + ((num << 6) + (num >> 2)));
      return num;
    } {
      return 0;
    }
  }
  /// <summary>
  /// Uses F#'s GenericEqualityComparer, so the result matches what F# structural hashing gives for
  /// this record.
  /// </summary>
  public sealed override int GetHashCode() {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// Equal only when both options match under comp and the directions are identical; null equals
  /// only null.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor obj, global::System.Collections.IEqualityComparer comp) {
    if ((object) this != null) {
      if ((object) obj != null) {
        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort>>(comp, this.sortOption, obj.sortOption)) {
          return this.sortDirection == obj.sortDirection;
        } else {
          return false;
        }
      } else {
        return false;
      }
    } else {
      // A null receiver is equal only to a null argument.
      return (object) obj == null;
    }
  }
  /// <summary>
  /// Any argument that is not an ObjectIndexSortDescriptor, null included, yields false instead of
  /// throwing.
  /// </summary>
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    return ((object) obj is global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor && this.Equals((global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor) obj, comp));
  }
  /// <summary>
  /// Builds the sort descriptions for one level by picking index properties from the level and the
  /// sort key, and passes each through resolvePath to get the binding path string. Every entry
  /// carries this descriptor's direction.
  /// </summary>
  public global::Microsoft.FSharp.Collections.FSharpList<global::System.ComponentModel.SortDescription> ToSortDescriptions(global::Vallavan.Prism.ViewModel.ObjectIndexLevel level, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectIndexProperty, string> resolvePath) {
    // Collects entries in order and closes into an immutable F# list; the order matters because
    // earlier descriptions sort first.
    global::Microsoft.FSharp.Core.CompilerServices.ListCollector<global::System.ComponentModel.SortDescription> descriptions = new global::Microsoft.FSharp.Core.CompilerServices.ListCollector<global::System.ComponentModel.SortDescription>();
    switch (level.Tag) {
      // Type level: it always sorts by the type's sort order and ignores the chosen sort key
      // entirely, so even None yields one entry.
      case 1: {
        descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.ObjectType_SortOrder), this.sortDirection));
        break;
      }
      // Object level: Name, Id and Topology (tags 1, 2, 3) each map to one object property.
      case 2: {
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort> objectSort = this.sortOption;
        // None adds nothing. A Publisher key (tag 0) matches no case here, so the list stays empty
        // too.
        if (objectSort != null) {
          switch (objectSort.Value.Tag) {
            case 1: {
              descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_Name), this.sortDirection));
              break;
            }
            case 2: {
              descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_Id), this.sortDirection));
              break;
            }
            case 3: {
              descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_TopologicalSortOrder), this.sortDirection));
              break;
            }
          }
        }
        break;
      }
      // Every other level tag lands here, as a module-level sort.
      default: {
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort> moduleSort = this.sortOption;
        if (moduleSort != null) {
          switch (moduleSort.Value.Tag) {
            // Publisher sorts by publisher and then by module name, so modules from one publisher
            // appear in name order, both in the same direction.
            case 0: {
              descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.Module_Publisher), this.sortDirection));
              descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.Module_Name), this.sortDirection));
              break;
            }
            case 1: {
              descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.Module_Name), this.sortDirection));
              break;
            }
            // Topology maps to the module topological order. An Id key (tag 2) has no module case
            // and produces an empty list.
            case 3: {
              descriptions.Add(new global::System.ComponentModel.SortDescription(resolvePath.Invoke(global::Vallavan.Prism.ViewModel.ObjectIndexProperty.Module_TopologicalSortOrder), this.sortDirection));
              break;
            }
          }
        }
        break;
      }
    }
    // Returns an empty list whenever no case above matched.
    return descriptions.Close();
  }
  public bool Equals(global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor obj) {
    if ((object) this != null) {
      // Uses F#'s ER equality on the option, where values compare as an equivalence relation,
      // unlike the comparer-based overload above.
      return obj != null && (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectIndexSort>>(this.sortOption, obj.sortOption) && this.sortDirection == obj.sortDirection);
    } else {
      return (object) obj == null;
    }
  }
  /// <summary>
  /// Returns false for other types and for null rather than throwing.
  /// </summary>
  public sealed override bool Equals(object obj) {
    return ((object) obj is global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor && this.Equals((global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor) obj));
  }
}

//  Represents a UI-specific level inside the object index - it describes what the level is and how it is sorted
[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class ObjectIndexLevelDescriptor : global::System.IEquatable<global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor>, global::System.IComparable, global::System.Collections.IStructuralComparable {
  /// <summary>
  /// Backing field for Level; it is compared first in ordering and equality.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::Vallavan.Prism.ViewModel.ObjectIndexLevel levelValue;
  /// <summary>
  /// Backing field for Sort; it is dereferenced without a null check when comparing, hashing and
  /// testing equality.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor sortDescriptor;
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
  public global::Vallavan.Prism.ViewModel.ObjectIndexLevel Level {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get { return this.levelValue; }
  }
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
  public global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor Sort {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get { return this.sortDescriptor; }
  }
  /// <summary>
  /// Stores the level and its sort descriptor exactly as passed.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor))]
  public ObjectIndexLevelDescriptor(global::Vallavan.Prism.ViewModel.ObjectIndexLevel level, global::Vallavan.Prism.ViewModel.ObjectIndexSortDescriptor sort) {
    this.levelValue = level;
    this.sortDescriptor = sort;
  }
  public override string ToString() {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor>("%+A")).Invoke(this);
  }
  /// <summary>
  /// Orders by level first, then delegates to the sort descriptor's own ordering on a tie; a
  /// non-null value ranks above null.
  /// </summary>
  public int CompareTo(global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor obj) {
    if ((object) this != null) {
      if ((object) obj != null) {
        // The level comparison goes through F#'s generic comparer, so levels are ordered by their
        // own structural comparison.
        int num = this.levelValue.CompareTo((object) obj.levelValue, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
        if (num < 0) {
          return num;
        } else if (num > 0) {
          return num;
        } {
          // Reaches the sort descriptor only when the levels tie, so two descriptors on different
          // levels never compare their sorts.
          return this.sortDescriptor.CompareTo((object) obj.sortDescriptor, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
        }
      } {
        return 1;
      }
    } {
      if ((object) obj != null) {
        return -1;
      } {
        return 0;
      }
    }
  }
  /// <summary>
  /// Casting throws for foreign types; null casts through and compares as 1.
  /// </summary>
  public int CompareTo(object obj) {
    return this.CompareTo((global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor) obj);
  }
  /// <summary>
  /// Same ordering as the typed overload, but comp is passed down to both the level and the sort
  /// descriptor comparisons.
  /// </summary>
  public int CompareTo(object obj, global::System.Collections.IComparer comp) {
    global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor other = ((global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor) obj);
    if ((object) this != null) {
      if ((object) other != null) {
        int num = this.levelValue.CompareTo((object) other.levelValue, comp);
        if (num < 0) {
          return num;
        } else if (num > 0) {
          return num;
        } {
          return this.sortDescriptor.CompareTo((object) other.sortDescriptor, comp);
        }
      } {
        return 1;
      }
    } {
      if ((object) other != null) {
        return -1;
      } {
        return 0;
      }
    }
  }
  /// <summary>
  /// Hashes the sort descriptor first and the level second, the reverse of the comparison order,
  /// with the same shift-and-add mix as the sort descriptor.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    if ((object) this != null) {
      int num = 0;
      num = -1640531527 + (this.sortDescriptor.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      // The level's hash is added after the earlier value is shifted, so exchanging these two
      // steps would change every hash value.
      num = -1640531527 + (this.levelValue.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      return num;
    } {
      return 0;
    }
  }
  public sealed override int GetHashCode() {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// Both fields must match under comp, with the level checked first; a null receiver matches only
  /// a null argument.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor obj, global::System.Collections.IEqualityComparer comp) {
    if ((object) this != null) {
      if ((object) obj != null) {
        if (this.levelValue.Equals(obj.levelValue, comp)) {
          return this.sortDescriptor.Equals(obj.sortDescriptor, comp);
        } else {
          return false;
        }
      } else {
        return false;
      }
    } else {
      return (object) obj == null;
    }
  }
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    return ((object) obj is global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor && this.Equals((global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor) obj, comp));
  }
  /// <summary>
  /// Defaults to each field's own Equals, so levels and sorts are compared without a supplied
  /// comparer.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor obj) {
    if ((object) this != null) {
      return obj != null && (this.levelValue.Equals(obj.levelValue) && this.sortDescriptor.Equals(obj.sortDescriptor));
    } else {
      return (object) obj == null;
    }
  }
  /// <summary>
  /// Returns false rather than throwing for null or for an argument of another type.
  /// </summary>
  public sealed override bool Equals(object obj) {
    return ((object) obj is global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor && this.Equals((global::Vallavan.Prism.ViewModel.ObjectIndexLevelDescriptor) obj));
  }
}

//  Represents a UI-specific sort
[global::System.Serializable]
[global::Microsoft.FSharp.Core.SealedAttribute]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class ObjectIndexSortViewModel : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel {

  /// <summary>
  /// The key this entry stands for; its tag alone decides Name.
  /// </summary>
  internal global::Vallavan.Prism.ViewModel.ObjectIndexSort sort;
  internal global::Vallavan.Prism.ViewModel.ObjectIndexLevelViewModel level;
  /// <summary>
  /// The display text follows the key's tag: 1 gives Name, 2 gives Id, 3 gives Topology, and any
  /// other tag, including 0, gives Publisher.
  /// </summary>
  public string Name {
    get {
      switch (this.sort.Tag) {
        case 1: {
          return "Name";
        }
        case 2: {
          return "Id";
        }
        case 3: {
          return "Topology";
        }
        default: {
          return "Publisher";
        }
      }
    }
  }
}

//  Represents a level inside the object index view settings
[global::System.Serializable]
[global::Microsoft.FSharp.Core.SealedAttribute]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed partial class ObjectIndexLevelViewModel : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel {

  /// <summary>
  /// The owning settings view model, whose Levels collection Swap reorders.
  /// </summary>
  internal global::Vallavan.Prism.ViewModel.ObjectIndexViewSettingsViewModel settings;
  /// <summary>
  /// Which index level this row represents; it drives Name and IsObjectLevel.
  /// </summary>
  internal global::Vallavan.Prism.ViewModel.ObjectIndexLevel level;
  internal bool isEnabled;
  internal global::Vallavan.Prism.ViewModel.ObjectIndexSortViewModel selectedSorting;
  internal global::System.ComponentModel.ListSortDirection selectedSortDirection;
  internal global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ObjectIndexSortViewModel> sortings;
  internal global::System.Collections.ObjectModel.ObservableCollection<global::System.ComponentModel.ListSortDirection> sortDirections;
  /// <summary>
  /// Initialization marker. Every member below calls FailInit while it is below 1, which throws, so
  /// nothing is readable until construction has set it.
  /// </summary>
  internal int initState;
  /// <summary>
  /// Exposes the raw level for callers that need the value rather than its display name.
  /// </summary>
  public global::Vallavan.Prism.ViewModel.ObjectIndexLevel GetLevel() {
    if (this.initState < 1) {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    } else {
    }
    return this.level;
  }
  public string Name {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      // Tag 1 shows Type and tag 2 shows Object; everything else, including tag 0, shows Module.
      switch (this.level.Tag) {
        case 1: {
          return "Type";
        }
        case 2: {
          return "Object";
        }
        default: {
          return "Module";
        }
      }
    }
  }
  public bool IsEnabled {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return this.isEnabled;
    }
    // Telemetry fires only when SetAndThen returns true, so writing the current value again sends
    // nothing.
    set {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      if (this.SetAndThen<bool>(ref this.isEnabled, value, "IsEnabled")) {
        global::Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(global::Vallavan.Services.FeatureTelemetry.TelemetryEventKind.ObjectIndexViewSettings, null, null, null);
      } else {
      }
    }
  }
  /// <summary>
  /// The object level cannot be toggled, so its enabled flag is shown read-only.
  /// </summary>
  public bool IsEnabledEditable {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return !this.IsObjectLevel;
    }
  }
  public bool IsObjectLevel {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      // Compared with F#'s GenericEqualityComparer against the Object case, so any other level
      // makes this false.
      return this.level.Equals(global::Vallavan.Prism.ViewModel.ObjectIndexLevel.Object, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
  }
  public global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.ViewModel.ObjectIndexSortViewModel> Sortings {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return this.sortings;
    }
  }
  public global::System.Collections.ObjectModel.ObservableCollection<global::System.ComponentModel.ListSortDirection> SortDirections {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return this.sortDirections;
    }
  }
  /// <summary>
  /// Derived from the selected direction; it only reads that direction and keeps no state of its
  /// own.
  /// </summary>
  public bool IsAscending {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return this.selectedSortDirection == global::System.ComponentModel.ListSortDirection.Ascending;
    }
  }
  /// <summary>
  /// Read-only here, so the selected sorting has no setter on this view model.
  /// </summary>
  public global::Vallavan.Prism.ViewModel.ObjectIndexSortViewModel SelectedSorting {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return this.selectedSorting;
    }
  }
  public global::System.ComponentModel.ListSortDirection SelectedSortDirection {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return this.selectedSortDirection;
    }
    set {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      // Set receives the property name, so bindings on SelectedSortDirection are notified through
      // it. IsAscending and SortDirectionArrow read this value but are not named in the call.
      this.Set<global::System.ComponentModel.ListSortDirection>(ref this.selectedSortDirection, value, "SelectedSortDirection");
    }
  }
  /// <summary>
  /// Ascending shows a down arrow and Descending shows an up arrow.
  /// </summary>
  public string SortDirectionArrow {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      if (this.IsAscending) {
        return "↓";
      } else {
        return "↑";
      }
    }
  }
  /// <summary>
  /// Each read builds a new command from an execute function and a can-execute predicate taken from
  /// ObjectIndexViewSettings; only the execute side is given this view model.
  /// </summary>
  public RelayCommand<object> SelectSortingCommand {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return new RelayCommand<object>(global::h.ab.ObjectIndexViewSettings.ChooseSorting<object>(this), global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<object, bool>>.Some(global::h.ab.ObjectIndexViewSettings.CanChooseSorting<object>()));
    }
  }
  /// <summary>
  /// Exchanges whatever sits at indexes 0 and 1 of the owning Levels collection, whichever of the
  /// two this instance is. Fewer than two levels makes the indexer throw
  /// ArgumentOutOfRangeException.
  /// </summary>
  internal void Swap() {
    if (this.initState < 1) {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    } else {
    }
    // Both items are read before either slot is written, so the second assignment does not read an
    // overwritten value.
    global::Vallavan.Prism.ViewModel.ObjectIndexLevelViewModel first = ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.ObjectIndexLevelViewModel>) this.settings.Levels)[0];
    global::Vallavan.Prism.ViewModel.ObjectIndexLevelViewModel second = ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.ObjectIndexLevelViewModel>) this.settings.Levels)[1];
    ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.ObjectIndexLevelViewModel>) this.settings.Levels)[0] = second;
    ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.ViewModel.ObjectIndexLevelViewModel>) this.settings.Levels)[1] = first;
    // Raising change for the two command properties makes bindings read them again, and each read
    // builds new commands that recheck whether moving is possible.
    this.OnPropertiesChanged(new string[] { "CanMoveUpCommand", "CanMoveDownCommand" });
    // Every swap is reported to telemetry, since no check for a change comes before this call.
    global::Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(global::Vallavan.Services.FeatureTelemetry.TelemetryEventKind.ObjectIndexViewSettings, null, null, null);
  }
  /// <summary>
  /// Built again on each read from move-up functions given this view model, which is why Swap
  /// raises change for this property name.
  /// </summary>
  public RelayCommand<object> CanMoveUpCommand {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return new RelayCommand<object>(global::h.ab.ObjectIndexViewSettings.MoveUp<object>(this), global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<object, bool>>.Some(global::h.ab.ObjectIndexViewSettings.CanMoveUp<object>(this)));
    }
  }
  /// <summary>
  /// Built again on each read like the move-up command, pairing a move-down action with its own
  /// can-execute check on this view model.
  /// </summary>
  public RelayCommand<object> CanMoveDownCommand {
    get {
      if (this.initState < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      } else {
      }
      return new RelayCommand<object>(global::h.ab.ObjectIndexViewSettings.MoveDown<object>(this), global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<object, bool>>.Some(global::h.ab.ObjectIndexViewSettings.CanMoveDown<object>(this)));
    }
  }
}
