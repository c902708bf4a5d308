/*
 * OutlineFilterTypeInfo is an immutable record of six values: a filter type, a display name, a
 * group, a set of node kinds, an icon key and an automation id. All six are set once in the
 * constructor and exposed through read-only properties. Ordering, equality and hashing all walk
 * the same fields, so instances can serve as sorted keys or dictionary keys. Comparison and
 * equality stop at the first field that differs. The hash folds every field into a single integer.
 */
namespace Vallavan.Prism.ViewModel;

[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed partial class OutlineFilterTypeInfo : global::System.IEquatable<global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
  /// <summary>
  /// First sort key and first field tested for equality. It is the last value folded into the hash,
  /// so it has the strongest effect on the final mix.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::Vallavan.Prism.ViewModel.OutlineFilterType _type;

  /// <summary>
  /// Second sort key. It may be null: comparison puts null before any string, equality treats two
  /// nulls as equal, and the hash uses 0 for null.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::System.String _name;

  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::Vallavan.Prism.ViewModel.OutlineTypeGroup _group;

  /// <summary>
  /// Compared as an enum through the comparer passed in, just like the type and group fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::Vallavan.Prism.ViewModel.OutlineNodeKind _kinds;

  /// <summary>
  /// Fifth sort key. As with the name, null is allowed and handled by ordinal comparison and by a
  /// zero hash.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::System.String _iconKey;

  /// <summary>
  /// Final tie-breaker in ordering and the first value folded into the hash.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal global::System.String _automationId;

  /// <summary>
  /// Stores the six arguments exactly as given, with no validation. Null strings are accepted, and
  /// the comparison, equality and hash code all cope with them.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo))]
  public OutlineFilterTypeInfo(global::Vallavan.Prism.ViewModel.OutlineFilterType type, global::System.String name, global::Vallavan.Prism.ViewModel.OutlineTypeGroup group, global::Vallavan.Prism.ViewModel.OutlineNodeKind kinds, global::System.String iconKey, global::System.String automationId)
  {
    this._type = type;
    this._name = name;
    this._group = group;
    this._kinds = kinds;
    this._iconKey = iconKey;
    this._automationId = automationId;
  }
  /// <summary>
  /// The index in the mapping attribute (0 here, 1 to 5 below) gives the field's position among the
  /// record's fields, and it matches the order of the constructor parameters.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
  public global::Vallavan.Prism.ViewModel.OutlineFilterType Type
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this._type;
    }
  }
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
  public global::System.String Name
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this._name;
    }
  }
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
  public global::Vallavan.Prism.ViewModel.OutlineTypeGroup Group
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this._group;
    }
  }
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
  public global::Vallavan.Prism.ViewModel.OutlineNodeKind Kinds
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this._kinds;
    }
  }
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
  public global::System.String IconKey
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this._iconKey;
    }
  }
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
  public global::System.String AutomationId
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    get
    {
      return this._automationId;
    }
  }
  /// <summary>
  /// Formats the whole record with the F# "%+A" structured printer, so the text shows every field
  /// name and value rather than the type name alone.
  /// </summary>
  public override global::System.String ToString()
  {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo, global::System.String>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo, global::System.String>, global::Microsoft.FSharp.Core.Unit, global::System.String, global::System.String, global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo>("%+A")).Invoke(this);
  }
  /// <summary>
  /// Orders instances field by field: type, then name, group, kinds, icon key and automation id.
  /// The first nonzero result is returned as is. For example, with equal types and names "Alpha"
  /// and "Beta", the result is negative whatever the later fields hold.
  /// </summary>
  public int CompareTo(global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo obj)
  {
    // Null handling: a null instance sorts before a non-null one, and two nulls compare as 0.
    if ((object)this != null)
    {
      if ((object)obj != null)
      {
        // The F# generic comparer is handed to the enum comparisons for the type, group and kinds
        // fields.
        global::System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
        global::Vallavan.Prism.ViewModel.OutlineFilterType thisType = this._type;
        global::Vallavan.Prism.ViewModel.OutlineFilterType otherType = obj._type;
        int typeResult = thisType.CompareTo((object)otherType, comparer);
        if (typeResult < 0)
        {
          return typeResult;
        }
        else
          if (typeResult > 0)
        {
          return typeResult;
        }
        else
        {
          comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          // Ordinal comparison uses raw character codes, not culture rules. So "Z" sorts before
          // "a", and a null name sorts before any non-null name.
          int nameResult = global::System.String.CompareOrdinal(this._name, obj._name);
          if (nameResult < 0)
          {
            return nameResult;
          }
          else
            if (nameResult > 0)
          {
            return nameResult;
          }
          else
          {
            comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            global::Vallavan.Prism.ViewModel.OutlineTypeGroup thisGroup = this._group;
            global::Vallavan.Prism.ViewModel.OutlineTypeGroup otherGroup = obj._group;
            int groupResult = thisGroup.CompareTo((object)otherGroup, comparer);
            if (groupResult < 0)
            {
              return groupResult;
            }
            else
              if (groupResult > 0)
            {
              return groupResult;
            }
            else
            {
              comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              global::Vallavan.Prism.ViewModel.OutlineNodeKind thisKinds = this._kinds;
              global::Vallavan.Prism.ViewModel.OutlineNodeKind otherKinds = obj._kinds;
              int kindsResult = thisKinds.CompareTo((object)otherKinds, comparer);
              if (kindsResult < 0)
              {
                return kindsResult;
              }
              else
                if (kindsResult > 0)
              {
                return kindsResult;
              }
              else
              {
                comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                // Icon keys are compared ordinally, like the name. Only when they match too does
                // the automation id decide the result.
                int iconKeyResult = global::System.String.CompareOrdinal(this._iconKey, obj._iconKey);
                if (iconKeyResult < 0)
                {
                  return iconKeyResult;
                }
                else
                  if (iconKeyResult > 0)
                {
                  return iconKeyResult;
                }
                else
                {
                  comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                  return global::System.String.CompareOrdinal(this._automationId, obj._automationId);
                }
              }
            }
          }
        }
      }
      else
      {
        // A non-null instance compared with null returns 1, which places null first.
        return 1;
      }
    }
    else
      if ((object)obj != null)
    {
      return -1;
    }
    else
    {
      return 0;
    }
  }
  /// <summary>
  /// Casts and delegates to the typed overload. An argument of any other type raises
  /// InvalidCastException, and a null argument casts to null and gives 1.
  /// </summary>
  public int CompareTo(global::System.Object obj)
  {
    return this.CompareTo((global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo)obj);
  }
  /// <summary>
  /// Follows the same field order as the typed CompareTo, but uses the caller's comparer for the
  /// three enum fields. Strings are still compared ordinally whatever comparer is passed.
  /// </summary>
  public int CompareTo(global::System.Object obj, global::System.Collections.IComparer comp)
  {
    // The cast runs before any null check, so an argument of the wrong type throws here rather
    // than comparing.
    global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo _obj = ((global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo)(obj));
    if ((object)this != null)
    {
      if ((global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo)obj != null)
      {
        global::Vallavan.Prism.ViewModel.OutlineFilterType thisType = this._type;
        global::Vallavan.Prism.ViewModel.OutlineFilterType otherType = _obj._type;
        int typeResult = thisType.CompareTo((object)otherType, comp);
        if (typeResult < 0)
        {
          return typeResult;
        }
        else
          if (typeResult > 0)
        {
          return typeResult;
        }
        else
        {
          int nameResult = global::System.String.CompareOrdinal(this._name, _obj._name);
          if (nameResult < 0)
          {
            return nameResult;
          }
          else
            if (nameResult > 0)
          {
            return nameResult;
          }
          else
          {
            global::Vallavan.Prism.ViewModel.OutlineTypeGroup thisGroup = this._group;
            global::Vallavan.Prism.ViewModel.OutlineTypeGroup otherGroup = _obj._group;
            int groupResult = thisGroup.CompareTo((object)otherGroup, comp);
            if (groupResult < 0)
            {
              return groupResult;
            }
            else
              if (groupResult > 0)
            {
              return groupResult;
            }
            else
            {
              global::Vallavan.Prism.ViewModel.OutlineNodeKind thisKinds = this._kinds;
              global::Vallavan.Prism.ViewModel.OutlineNodeKind otherKinds = _obj._kinds;
              int kindsResult = thisKinds.CompareTo((object)otherKinds, comp);
              if (kindsResult < 0)
              {
                return kindsResult;
              }
              else
                if (kindsResult > 0)
              {
                return kindsResult;
              }
              else
              {
                int iconKeyResult = global::System.String.CompareOrdinal(this._iconKey, _obj._iconKey);
                if (iconKeyResult < 0)
                {
                  return iconKeyResult;
                }
                else
                  if (iconKeyResult > 0)
                {
                  return iconKeyResult;
                }
                else
                {
                  return global::System.String.CompareOrdinal(this._automationId, _obj._automationId);
                }
              }
            }
          }
        }
      }
      else
      {
        return 1;
      }
    }
    else
      if ((global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo)obj != null)
    {
      return -1;
    }
    else
    {
      return 0;
    }
  }
  /// <summary>
  /// Folds the fields in reverse declaration order, from automation id down to type. Each step sets
  /// hash = constant + (fieldHash + (hash &lt;&lt; 6) + (hash &gt;&gt; 2)). Equal records therefore
  /// always hash equally, as long as the enum hashes agree under the same comparer.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp)
  {
    if ((object)this != null)
    {
      int hash = 0;
      // The same constant is added at every fold step. It is kept unchanged so that hashes stay
      // consistent with any other code that builds the same mix.
      int automationIdSeed = -1640531527;
      global::System.String automationId = this._automationId;
      int automationIdHash;
      // A null string contributes 0, so null and any string whose own hash is 0 add the same
      // amount at this step.
      if (automationId == null)
      {
        automationIdHash = 0;
      }
      else
      {
        automationIdHash = automationId.GetHashCode();
      }
      // Starting from hash = 0, the first step reduces to constant + automationIdHash. Later steps
      // shift the running value left by 6 and right by 2 before adding the next field, so the
      // order of the fields changes the result.
      hash = automationIdSeed + (automationIdHash + (((hash << 6) + (hash >> 2))));
      int iconKeySeed = -1640531527;
      global::System.String iconKey = this._iconKey;
      int iconKeyHash;
      if (iconKey == null)
      {
        iconKeyHash = 0;
      }
      else
      {
        iconKeyHash = iconKey.GetHashCode();
      }
      hash = iconKeySeed + (iconKeyHash + (((hash << 6) + (hash >> 2))));
      int kindsSeed = -1640531527;
      global::Vallavan.Prism.ViewModel.OutlineNodeKind kinds = this._kinds;
      // Enum fields take their hash from the comparer passed in. String fields use their own
      // GetHashCode.
      hash = kindsSeed + (kinds.GetHashCode(comp) + (((hash << 6) + (hash >> 2))));
      hash = -1640531527 + (this._group.GetHashCode(comp) + (((hash << 6) + (hash >> 2))));
      int nameSeed = -1640531527;
      global::System.String name = this._name;
      int nameHash;
      if (name == null)
      {
        nameHash = 0;
      }
      else
      {
        nameHash = name.GetHashCode();
      }
      hash = nameSeed + (nameHash + (((hash << 6) + (hash >> 2))));
      hash = -1640531527 + (this._type.GetHashCode(comp) + (((hash << 6) + (hash >> 2))));
      return hash;
    }
    else
    {
      return 0;
    }
  }
  /// <summary>
  /// Uses the F# generic equality comparer. This matches the typed Equals, which compares the same
  /// six fields, so equal instances get equal hashes.
  /// </summary>
  public sealed override int GetHashCode()
  {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// Checks fields in the same order as CompareTo and returns false at the first mismatch. The
  /// enums are compared through comp, and the strings with String.Equals.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo obj, global::System.Collections.IEqualityComparer comp)
  {
    if ((object)this != null)
    {
      if ((object)obj != null)
      {
        global::Vallavan.Prism.ViewModel.OutlineFilterType thisType = this._type;
        global::Vallavan.Prism.ViewModel.OutlineFilterType otherType = obj._type;
        if (thisType.Equals(otherType, comp))
        {
          // String.Equals is ordinal and case-sensitive, and it treats two nulls as equal.
          if (global::System.String.Equals(this._name, obj._name))
          {
            global::Vallavan.Prism.ViewModel.OutlineTypeGroup thisGroup = this._group;
            global::Vallavan.Prism.ViewModel.OutlineTypeGroup otherGroup = obj._group;
            if (thisGroup.Equals(otherGroup, comp))
            {
              global::Vallavan.Prism.ViewModel.OutlineNodeKind thisKinds = this._kinds;
              global::Vallavan.Prism.ViewModel.OutlineNodeKind otherKinds = obj._kinds;
              if (thisKinds.Equals(otherKinds, comp))
              {
                if (global::System.String.Equals(this._iconKey, obj._iconKey))
                {
                  return global::System.String.Equals(this._automationId, obj._automationId);
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return false;
      }
    }
    else
    {
      // Reached only when this is null: the result is true just when obj is also null.
      return (object)obj == null;
    }
  }
  /// <summary>
  /// Any argument that is not an OutlineFilterTypeInfo, null included, gives false before any field
  /// is read.
  /// </summary>
  public bool Equals(global::System.Object obj, global::System.Collections.IEqualityComparer comp)
  {
    global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo _this = this;
    global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo _objTyped = (obj as global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo);
    if ((object)_objTyped != null)
    {
      return _this.Equals(_objTyped, comp);
    }
    else
    {
      return false;
    }
  }
  /// <summary>
  /// Same field order as the comparer overload, but the enums use their own Equals, with no
  /// comparer involved.
  /// </summary>
  public bool Equals(global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo obj)
  {
    if ((object)this != null)
    {
      if ((object)obj != null)
      {
        if (this._type.Equals(obj._type))
        {
          if (global::System.String.Equals(this._name, obj._name))
          {
            if (this._group.Equals(obj._group))
            {
              global::Vallavan.Prism.ViewModel.OutlineNodeKind kinds = this._kinds;
              if (kinds.Equals(obj._kinds))
              {
                if (global::System.String.Equals(this._iconKey, obj._iconKey))
                {
                  return global::System.String.Equals(this._automationId, obj._automationId);
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return false;
      }
    }
    else
    {
      return (object)obj == null;
    }
  }
  /// <summary>
  /// Takes the same path as the structural overload: a null or mismatched argument gives false,
  /// anything else goes to the typed Equals.
  /// </summary>
  public sealed override bool Equals(global::System.Object obj)
  {
    global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo _objTyped = (obj as global::Vallavan.Prism.ViewModel.OutlineFilterTypeInfo);
    if ((object)_objTyped != null)
    {
      return this.Equals(_objTyped);
    }
    else
    {
      return false;
    }
  }
}
