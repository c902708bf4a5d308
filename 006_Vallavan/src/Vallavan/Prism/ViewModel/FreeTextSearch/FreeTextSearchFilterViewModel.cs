/*
 * Holds the state of a free-text search filter for binding: the raw search expression, case
 * sensitivity, a search scope and whether unpinned items are included. FreeTextSearchFilterChanged
 * is a two-case tag, Static or Dynamic, and is compared, hashed and ordered by its integer tag
 * alone. Setting SearchExpression raises FilterChanged with Static, and setting IncludeUnpinned
 * raises it with Dynamic, each only when the base SetAndThen call returns true. Scope and
 * case-sensitivity changes raise no FilterChanged; they only notify the properties derived from
 * them, SelectedScopeOption and SearchExpressionComparison.
 */
namespace Vallavan.Prism.ViewModel.FreeTextSearch;

using Microsoft.FSharp.Core;

using Vallavan.Prism.Mvvm.ViewModels;

using DomainSearchScope = Vallavan.Prism.ViewModel.SearchScopeEnum;

/// <summary>
/// Carries no payload, so a value is fully described by its tag: 0 for Static and 1 for Dynamic.
/// </summary>
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[System.Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[Microsoft.FSharp.Core.RequireQualifiedAccess]
[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class FreeTextSearchFilterChanged: System.IEquatable<FreeTextSearchFilterChanged>, System.IComparable, System.IComparable<FreeTextSearchFilterChanged>, System.Collections.IStructuralEquatable, System.Collections.IStructuralComparable
{
    /// <summary>
    /// Case number. Every comparison, equality test and hash below reads only this field.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// Static and Dynamic always return these two instances, each created once when the type is
    /// initialised.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FreeTextSearchFilterChanged _unique_Static = new FreeTextSearchFilterChanged(0);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FreeTextSearchFilterChanged _unique_Dynamic = new FreeTextSearchFilterChanged(1);

    /// <summary>
    /// Stores the case number as given, with no range check, so only 0 and 1 match a case property.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FreeTextSearchFilterChanged))][System.Diagnostics.DebuggerNonUserCode()]
    internal FreeTextSearchFilterChanged(int _tag)
    {
        this._tag = _tag;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)][System.Diagnostics.DebuggerNonUserCode()]
    public static FreeTextSearchFilterChanged Static { [System.Diagnostics.DebuggerNonUserCode()][Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)] get { return _unique_Static; } }

    /// <summary>
    /// IsStatic and IsDynamic both test Tag, so a value with any other tag answers false to both.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)][System.Diagnostics.DebuggerNonUserCode()]
    public bool IsStatic { [System.Diagnostics.DebuggerNonUserCode()] get { return this.Tag == 0; } }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)][System.Diagnostics.DebuggerNonUserCode()]
    public static FreeTextSearchFilterChanged Dynamic { [System.Diagnostics.DebuggerNonUserCode()][Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)] get { return _unique_Dynamic; } }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)][System.Diagnostics.DebuggerNonUserCode()]
    public bool IsDynamic { [System.Diagnostics.DebuggerNonUserCode()] get { return this.Tag == 1; } }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)][System.Diagnostics.DebuggerNonUserCode()]
    public int Tag { [System.Diagnostics.DebuggerNonUserCode()] get { return _tag; } }

    /// <summary>
    /// Used by the DebuggerDisplay attribute on the class; "%+0.8A" formats the value with the F#
    /// structured printer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()][System.Diagnostics.DebuggerNonUserCode()]
    internal string __DebugDisplay()
    {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<FreeTextSearchFilterChanged, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<FreeTextSearchFilterChanged, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    /// <summary>
    /// Formats through the F# structured "%+A" printer rather than returning a hand-written name.
    /// </summary>
    public override string ToString()
    {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<FreeTextSearchFilterChanged, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<FreeTextSearchFilterChanged, string>, Microsoft.FSharp.Core.Unit, string, string, FreeTextSearchFilterChanged>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by tag, so Static (0) sorts before Dynamic (1). Static.CompareTo(Dynamic) gives -1
    /// and the reverse gives 1. A null argument sorts first, so the result is 1.
    /// </summary>
    public int CompareTo(FreeTextSearchFilterChanged obj)
    {
        if (this == null)
        {
            return (((object)(obj)) == null) ? 0 : -1;
        }
        else
        {
            if (((object)(obj)) == null)
            {
                return 1;
            }
            else
            {
                int tag1 = this._tag;
                int tag2 = obj._tag;
                if (tag1 == tag2)
                {
                    return 0;
                }
                else
                {
                    return (tag1 < tag2) ? -1 : 1;
                }
            }
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException when obj is a non-null object of another type. A null
    /// obj passes the cast and compares as 1.
    /// </summary>
    public int CompareTo(object obj)
    {
        return this.CompareTo((FreeTextSearchFilterChanged)obj);
    }

    /// <summary>
    /// Same ordering as the typed CompareTo. The comparer argument is never consulted, because the
    /// tag alone decides the order.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
        FreeTextSearchFilterChanged s = (FreeTextSearchFilterChanged)obj;
        if (this == null)
        {
            return (((object)(((FreeTextSearchFilterChanged)obj))) == null) ? 0 : -1;
        }
        else
        {
            if (((object)(((FreeTextSearchFilterChanged)obj))) == null)
            {
                return 1;
            }
            else
            {
                int tag1 = this._tag;
                int tag2 = s._tag;
                if (tag1 == tag2)
                {
                    return 0;
                }
                else
                {
                    return (tag1 < tag2) ? -1 : 1;
                }
            }
        }
    }

    /// <summary>
    /// The hash is the tag itself, 0 for Static and 1 for Dynamic. This keeps it consistent with
    /// Equals, which compares only tags.
    /// </summary>
    public override sealed int GetHashCode()
    {
        return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
        if (this == null)
        {
            return 0;
        }
        else
        {
            return this._tag;
        }
    }

    /// <summary>
    /// Two values are equal exactly when their tags match. A null argument is never equal to a
    /// non-null value.
    /// </summary>
    public bool Equals(FreeTextSearchFilterChanged obj)
    {
        if (this == null)
        {
            return ((((object)(obj))) == null);
        }
        else
        {
            bool objIsNonNull = (((object)(obj))) != null;
            if (objIsNonNull)
            {
                return this._tag == obj._tag;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Any object that is not a FreeTextSearchFilterChanged, including null, is unequal.
    /// </summary>
    public override sealed bool Equals(object obj)
    {
        FreeTextSearchFilterChanged i = obj as FreeTextSearchFilterChanged;
        if (((object)(i)) != null)
        {
            return this.Equals(i);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Identical to the typed Equals. The comparer is ignored because a tag is a plain integer.
    /// </summary>
    public bool Equals(FreeTextSearchFilterChanged obj, System.Collections.IEqualityComparer comp)
    {
        if (this == null)
        {
            return ((((object)(obj))) == null);
        }
        else
        {
            bool objIsNonNull = (((object)(obj))) != null;
            if (objIsNonNull)
            {
                return this._tag == obj._tag;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Routes through the comparer overload; an object of another type gives false rather than
    /// throwing.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
        FreeTextSearchFilterChanged i0 = this;
        FreeTextSearchFilterChanged i0_1 = obj as FreeTextSearchFilterChanged;
        if (((object)(i0_1)) != null)
        {
            return i0.Equals(i0_1, comp);
        }
        else
        {
            return false;
        }
    }
}

[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
[System.Serializable]
[Microsoft.FSharp.Core.Sealed]
public sealed partial class FreeTextSearchFilterViewModel: ValidatingViewModel 
{
    /// <summary>
    /// The event source behind FilterChanged. The event's add and remove forward to its published
    /// event, and the setters call Trigger on it.
    /// </summary>
    internal Microsoft.FSharp.Control.FSharpEvent<FreeTextSearchFilterChanged> filterChanged;
    /// <summary>
    /// May be null until set; LinePattern maps null to an empty string.
    /// </summary>
    internal string? searchExpression;
    internal bool isCaseSensitive;
    internal DomainSearchScope searchScope;
    internal bool includeUnpinned;

    #region Events
    /// <summary>
    /// Subscribers receive a FreeTextSearchFilterChanged that tells whether the expression changed
    /// (Static) or the unpinned flag changed (Dynamic).
    /// </summary>
    public event Microsoft.FSharp.Control.FSharpHandler<FreeTextSearchFilterChanged> FilterChanged
    {
        add
        {
            ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<FreeTextSearchFilterChanged>>)this.filterChanged.Publish).AddHandler(value);
        }
        remove
        {
            ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<FreeTextSearchFilterChanged>>)this.filterChanged.Publish).RemoveHandler(value);
        }
    }

    #endregion

    /// <summary>
    /// On a change, the setter also notifies SelectedScopeOption, because that property is derived
    /// from the scope. It raises no FilterChanged.
    /// </summary>
    public DomainSearchScope SearchScope
    {
        set 
        {
            if (base.SetAndThen(ref this.searchScope, value, "SearchScope"))
            {
                base.OnPropertyChanged("SelectedScopeOption");
            }
        }
        get 
        {
            return this.searchScope;
        }
    }

    /// <summary>
    /// Returns SearchScopeOption.All on every read; nothing is stored per instance.
    /// </summary>
    public Microsoft.FSharp.Collections.FSharpList<SearchScopeOption> ScopeOptions
    {
        get 
        {
            return SearchScopeOption.All;
        }
    }

    /// <summary>
    /// Setting null is silently ignored. Otherwise only the option's scope is kept, and it goes
    /// through SearchScope so that both property notifications fire.
    /// </summary>
    public SearchScopeOption SelectedScopeOption
    {
        set 
        {
            if (object.ReferenceEquals(value, null))
            {
            }
            else
            {
                this.SearchScope = value.scope;
            }
        }
        get 
        {
            // The selection is recomputed on every read by ScopeOptionSelection.SelectedFor, from
            // this view model and the full option list.
            Microsoft.FSharp.Collections.FSharpList<SearchScopeOption> options = SearchScopeOption.All;
            return ScopeOptionSelection.SelectedFor(this, options);
        }
    }

    public string SearchExpression
    {
        set 
        {
            // FilterChanged is raised only after SetAndThen returns true, and always with the
            // Static case.
            if (base.SetAndThen<string>(ref this.searchExpression, value, "SearchExpression"))
            {
                this.filterChanged.Trigger(FreeTextSearchFilterChanged.Static);
            }
        }
        get 
        {
            return this.searchExpression;
        }
    }

    /// <summary>
    /// Derived from the raw expression: null gives "", otherwise surrounding whitespace is trimmed.
    /// For example, "  error  " gives "error" and "   " gives "". SearchExpression's setter raises
    /// no property notification for this name.
    /// </summary>
    public string LinePattern
    {
        get 
        {
            string? s = this.searchExpression;
            if (((object)(s)) == null)
            {
                return System.String.Empty;
            }
            else
            {
                return s.Trim();
            }
        }
    }

    public bool IsCaseSensitive
    {
        set 
        {
            if (base.SetAndThen<bool>(ref this.isCaseSensitive, value, "IsCaseSensitive"))
            {
                // SearchExpressionComparison is computed from this flag, so bindings to it are
                // told to refresh.
                base.OnPropertyChanged("SearchExpressionComparison");
            }
        }
        get 
        {
            return this.isCaseSensitive;
        }
    }

    /// <summary>
    /// Case-sensitive maps to InvariantCulture, otherwise to InvariantCultureIgnoreCase. With the
    /// flag off, "Error" and "error" compare equal under the returned comparison.
    /// </summary>
    public System.StringComparison SearchExpressionComparison
    {
        get 
        {
            if (this.isCaseSensitive)
            {
                return System.StringComparison.InvariantCulture;
            }
            else
            {
                return System.StringComparison.InvariantCultureIgnoreCase;
            }
        }
    }

    public bool IncludeUnpinned
    {
        set 
        {
            // FilterChanged is raised only after SetAndThen returns true, and always with the
            // Dynamic case, so subscribers can tell this change apart from an expression edit.
            if (base.SetAndThen<bool>(ref this.includeUnpinned, value, "IncludeUnpinned"))
            {
                this.filterChanged.Trigger(FreeTextSearchFilterChanged.Dynamic);
            }
        }
        get 
        {
            return this.includeUnpinned;
        }
    }
}
