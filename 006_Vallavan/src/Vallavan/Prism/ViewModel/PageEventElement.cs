/*
 * Represents an element that a page event refers to as one of two cases, a named field or a named
 * action, laid out as an F# discriminated union. The type is an abstract base with an internal
 * constructor and two nested subclasses, each holding one readonly name string. Code outside the
 * assembly can only build values through NewField and NewAction, then branch on IsField, IsAction
 * or Tag, or read the payload through Name. Equality, hashing and ordering are structural: two
 * values match only when both their case and their name match ordinally. Ordering places every
 * Field before every Action before it compares names.
 */
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// SumType and RequireQualifiedAccess mark this type for F# as a union whose cases must be written
/// qualified. DebuggerDisplay routes the debugger's summary line through __DebugDisplay.
/// </summary>
[global::System.Serializable]
[global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
public abstract class PageEventElement : global::System.IEquatable<Vallavan.Prism.ViewModel.PageEventElement>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Vallavan.Prism.ViewModel.PageEventElement>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
    /// <summary>
    /// The internal constructor stops code outside the assembly from deriving new cases, so Field
    /// and Action are the only shapes such code can produce.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(global::Vallavan.Prism.ViewModel.PageEventElement))]
    internal PageEventElement()
    {
    }

    /// <summary>
    /// Builds case 0 of the union. The name is stored as given, with no check for null or empty
    /// text.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    public static Vallavan.Prism.ViewModel.PageEventElement NewField(string _fieldName)
    {
        return new Vallavan.Prism.ViewModel.PageEventElement.Field(_fieldName);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
    public bool IsField
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return this is global::Vallavan.Prism.ViewModel.PageEventElement.Field;
        }
    }

    /// <summary>
    /// Builds case 1 of the union. As with NewField, the name is stored unchecked, so a null name
    /// flows on into Name, Equals and CompareTo.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static Vallavan.Prism.ViewModel.PageEventElement NewAction(string _actionName)
    {
        return new Vallavan.Prism.ViewModel.PageEventElement.Action(_actionName);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
    public bool IsAction
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return this is global::Vallavan.Prism.ViewModel.PageEventElement.Action;
        }
    }

    /// <summary>
    /// Tag is derived from the runtime type rather than stored: Action gives 1 and anything else
    /// gives 0, matching the case numbers on NewField and NewAction.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
    public int Tag
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return this is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        }
    }

    /// <summary>
    /// Feeds the DebuggerDisplay attribute, rendering this value with F#'s structured %A printing
    /// for the debugger's summary line.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.SpecialName]
    internal object __DebugDisplay()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.PageEventElement, string>>(
            new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.PageEventElement, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    /// <summary>
    /// Formats the value with F# %A structured printing, so the text shows the case together with
    /// its name payload.
    /// </summary>
    public override string ToString()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.PageEventElement, string>>(
            new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.PageEventElement, string>, global::Microsoft.FSharp.Core.Unit, string, string, Vallavan.Prism.ViewModel.PageEventElement>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders first by case and then by name. Field is tagged 0 and Action 1, so Field "b" against
    /// Action "a" gives 0 - 1 = -1, and every Field sorts first whatever its name. Within one case,
    /// CompareOrdinal compares UTF-16 code units, so "B" (66) sorts before "a" (97), and a null
    /// name sorts before any non-null name.
    /// </summary>
    public int CompareTo(Vallavan.Prism.ViewModel.PageEventElement obj)
    {
        // A null argument sorts before this value, so the method returns 1; the branch for a null
        // this mirrors that.
        if (this is null)
        {
            return obj is null ? 0 : -1;
        }
        else if (obj is null)
        {
            return 1;
        }

        var tag1 = this is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        var tag2 = obj is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        if (tag1 == tag2)
        {
            // The tags are equal here, so testing only this for Field is enough to choose which
            // subclass both sides are cast to.
            return this is global::Vallavan.Prism.ViewModel.PageEventElement.Field ? string.CompareOrdinal(((global::Vallavan.Prism.ViewModel.PageEventElement.Field)this)._fieldName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Field)obj)._fieldName) : string.CompareOrdinal(((global::Vallavan.Prism.ViewModel.PageEventElement.Action)this)._actionName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Action)obj)._actionName);
        }
        else
        {
            // Tags are only 0 or 1, so this difference is -1 or 1.
            return tag1 - tag2;
        }
    }

    /// <summary>
    /// This is the non-generic entry point. An argument that is not a PageEventElement makes the
    /// cast throw InvalidCastException, while null reaches the typed overload and yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
        return this.CompareTo((Vallavan.Prism.ViewModel.PageEventElement)obj);
    }

    /// <summary>
    /// Gives the same ordering as the typed CompareTo. The comparer argument is never consulted,
    /// because names are compared ordinally.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
        var tmp = (Vallavan.Prism.ViewModel.PageEventElement)obj;
        if (this is null)
        {
            return tmp is null ? 0 : -1;
        }
        else if (tmp is null)
        {
            return 1;
        }

        var tag1 = this is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        var tag2 = tmp is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        if (tag1 == tag2)
        {
            return this is global::Vallavan.Prism.ViewModel.PageEventElement.Field ? string.CompareOrdinal(((global::Vallavan.Prism.ViewModel.PageEventElement.Field)this)._fieldName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Field)tmp)._fieldName) : string.CompareOrdinal(((global::Vallavan.Prism.ViewModel.PageEventElement.Action)this)._actionName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Action)tmp)._actionName);
        }
        else
        {
            return tag1 - tag2;
        }
    }

    /// <summary>
    /// Mixes a per-case seed (0 for Field, 1 for Action) with the name's hash, and never uses the
    /// comparer. For Field, (0 &lt;&lt; 6) + (0 &gt;&gt; 2) is 0, so the result is -1640531527 plus
    /// the name hash. For Action, (1 &lt;&lt; 6) + (1 &gt;&gt; 2) is 64 + 0, so a Field and an
    /// Action with the same name hash 64 apart.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
        if (this is not null)
        {
            int hashCode = 0;
            if (this is global::Vallavan.Prism.ViewModel.PageEventElement.Field field)
            {
                hashCode = 0;
                // A null name contributes 0 instead of throwing.
                hashCode = -1640531527 + ((field._fieldName is null ? 0 : field._fieldName.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }

            var action = (global::Vallavan.Prism.ViewModel.PageEventElement.Action)this;
            hashCode = 1;
            hashCode = -1640531527 + ((action._actionName is null ? 0 : action._actionName.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
            return hashCode;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Sealing stops subclasses from overriding this, so equal values keep equal hashes. It passes
    /// F#'s generic equality comparer, which the overload does not use.
    /// </summary>
    public override sealed int GetHashCode()
    {
        return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Structural equality holds when both values have the same case and ordinally equal names.
    /// string.Equals treats two null names as equal, which agrees with CompareTo returning 0 for
    /// them.
    /// </summary>
    public bool Equals(Vallavan.Prism.ViewModel.PageEventElement obj, global::System.Collections.IEqualityComparer comp)
    {
        if (this is null)
        {
            return obj is null;
        }
        else if (obj is null)
        {
            return false;
        }

        var tag1 = this is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        var tag2 = obj is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        // The && short-circuits on a case mismatch, so the casts to one subclass run only when
        // both sides share that case.
        return tag1 == tag2 && (this is global::Vallavan.Prism.ViewModel.PageEventElement.Field ? string.Equals(((global::Vallavan.Prism.ViewModel.PageEventElement.Field)this)._fieldName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Field)obj)._fieldName) : string.Equals(((global::Vallavan.Prism.ViewModel.PageEventElement.Action)this)._actionName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Action)obj)._actionName));
    }

    /// <summary>
    /// Any object that is not a PageEventElement, null included, is simply unequal rather than an
    /// error.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
        return (obj is Vallavan.Prism.ViewModel.PageEventElement _obj) && this.Equals(_obj, comp);
    }

    /// <summary>
    /// Returns the payload of whichever case this is, so callers can read the name without
    /// branching on IsField or IsAction.
    /// </summary>
    public string Name
    {
        get
        {
            return this is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? ((global::Vallavan.Prism.ViewModel.PageEventElement.Action)this)._actionName : ((global::Vallavan.Prism.ViewModel.PageEventElement.Field)this)._fieldName;
        }
    }

    /// <summary>
    /// Gives the same result as the comparer overload, which also ignores its comparer, so
    /// IEquatable and IStructuralEquatable callers see one notion of equality.
    /// </summary>
    public bool Equals(Vallavan.Prism.ViewModel.PageEventElement obj)
    {
        if (this is null)
        {
            return obj is null;
        }
        else if (obj is null)
        {
            return false;
        }

        var tag1 = this is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        var tag2 = obj is global::Vallavan.Prism.ViewModel.PageEventElement.Action ? 1 : 0;
        return tag1 == tag2 && (this is global::Vallavan.Prism.ViewModel.PageEventElement.Field ? string.Equals(((global::Vallavan.Prism.ViewModel.PageEventElement.Field)this)._fieldName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Field)obj)._fieldName) : string.Equals(((global::Vallavan.Prism.ViewModel.PageEventElement.Action)this)._actionName, ((global::Vallavan.Prism.ViewModel.PageEventElement.Action)obj)._actionName));
    }

    /// <summary>
    /// Sealed like GetHashCode, so the Equals and GetHashCode pair stays consistent across both
    /// cases.
    /// </summary>
    public override sealed bool Equals(object obj)
    {
        return (obj is Vallavan.Prism.ViewModel.PageEventElement _obj) && this.Equals(_obj);
    }

    /// <summary>
    /// Case 0 carries the field name. DebuggerTypeProxy swaps in FieldDebugView, so the debugger
    /// shows fieldName instead of the hidden backing field.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Vallavan.Prism.ViewModel.PageEventElement.FieldDebugView))]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class Field : global::Vallavan.Prism.ViewModel.PageEventElement
    {
        /// <summary>
        /// The base class's Equals, CompareTo, GetHashCode and Name read this field directly, so it
        /// must be at least internal.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
        internal readonly string _fieldName;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(global::Vallavan.Prism.ViewModel.PageEventElement))]
        internal Field(string _fieldName)
        {
            this._fieldName = _fieldName;
        }

        /// <summary>
        /// Gives public read-only access to the payload; the mapping attribute records it as field
        /// 0 of case 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public string fieldName
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this._fieldName;
            }
        }
    }

    /// <summary>
    /// Case 1 carries the action name. It is shaped like Field, with ActionDebugView as its
    /// debugger proxy.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Vallavan.Prism.ViewModel.PageEventElement.ActionDebugView))]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class Action : global::Vallavan.Prism.ViewModel.PageEventElement
    {
        /// <summary>
        /// Like _fieldName, this is read directly by the base class's comparison, hashing and Name
        /// members.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
        internal readonly string _actionName;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(global::Vallavan.Prism.ViewModel.PageEventElement))]
        internal Action(string _actionName)
        {
            this._actionName = _actionName;
        }

        /// <summary>
        /// The mapping attribute records this as field 0 of case 1.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public string actionName
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this._actionName;
            }
        }
    }

    /// <summary>
    /// Debugger proxy for Field. The debugger builds it from the Field being inspected and shows
    /// its public fieldName property, because the backing field is hidden from browsing.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class FieldDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
        internal readonly Vallavan.Prism.ViewModel.PageEventElement.Field _obj;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(global::Vallavan.Prism.ViewModel.PageEventElement))]
        public FieldDebugView(Vallavan.Prism.ViewModel.PageEventElement.Field obj)
        {
            this._obj = obj;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public string fieldName
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this._obj._fieldName;
            }
        }
    }

    /// <summary>
    /// Debugger proxy for Action, mirroring FieldDebugView.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class ActionDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
        internal readonly Vallavan.Prism.ViewModel.PageEventElement.Action _obj;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute((global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(global::Vallavan.Prism.ViewModel.PageEventElement))]
        public ActionDebugView(Vallavan.Prism.ViewModel.PageEventElement.Action obj)
        {
            this._obj = obj;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public string actionName
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this._obj._actionName;
            }
        }
    }
}
