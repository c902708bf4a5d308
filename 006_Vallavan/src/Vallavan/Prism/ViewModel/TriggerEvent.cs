/*
 * Represents a trigger event as one of two cases, built through NewTable and NewPage: Table,
 * carrying a DatabaseTriggerEvent, and Page, carrying a PageTriggerEvent. Ordering compares the
 * case first (Table before Page) and then the payloads as unsigned integers. Both typed Equals
 * overloads reuse that ordering, so two events are equal exactly when case and payload match.
 * Hashing mixes the case number into the payload value, the nested debug views expose the payload
 * to the debugger, and text output uses the FSharp.Core printf %A formatter.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Vallavan.Index;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[RequireQualifiedAccess()]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class TriggerEvent : IEquatable<TriggerEvent>, IStructuralEquatable, IComparable<TriggerEvent>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Internal, so outside the assembly instances come only from NewTable and NewPage.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TriggerEvent))]
    [DebuggerNonUserCode()]
    internal TriggerEvent()
    {
    }

    /// <summary>
    /// Wraps the payload in the Table case, tag 0.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [DebuggerNonUserCode()]
    public static TriggerEvent NewTable(DatabaseTriggerEvent item)
    {
        return new TriggerEvent.Table(item);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode()]
    public bool IsTable
    {
        [DebuggerNonUserCode()]
        get => this is TriggerEvent.Table;
    }

    /// <summary>
    /// Wraps the payload in the Page case, tag 1.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode()]
    public static TriggerEvent NewPage(PageTriggerEvent item)
    {
        return new TriggerEvent.Page(item);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode()]
    public bool IsPage
    {
        [DebuggerNonUserCode()]
        get => this is TriggerEvent.Page;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode()]
    public int Tag
    {
        // Any value that is not a Page reports 0, which is how Table gets tag 0.
        [DebuggerNonUserCode()]
        get => this switch
        {
            TriggerEvent.Page _ => 1,
            _ => 0
        };
    }

    [SpecialName]
    [DebuggerNonUserCode()]
    internal object __DebugDisplay()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TriggerEvent, string>>(new PrintfFormat<FSharpFunc<TriggerEvent, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TriggerEvent, string>>(new PrintfFormat<FSharpFunc<TriggerEvent, string>, Unit, string, string, TriggerEvent>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Sorts by case, then by payload. Table(x) comes before any Page(y). Within one case, the
    /// payloads are cast to uint and (a&gt;b)-(a&lt;b) gives -1, 0 or 1; for example, Table with
    /// payload 2 against 5 gives 0-1 = -1. A null argument sorts before a non-null receiver.
    /// </summary>
    public int CompareTo(TriggerEvent obj)
    {

        if (this == null)
        {
            return !(obj == null) ? -1 : 0;
        }
        if (obj != null)
        {
            int num1 = this is TriggerEvent.Page ? 1 : 0;
            int num2 = obj is TriggerEvent.Page ? 1 : 0;
            // When the case numbers differ, 0-1 = -1 puts Table first and 1-0 = 1 puts Page last.
            if (num1 != num2)
                return num1 - num2;
            TriggerEvent triggerEvent1 = this;
            if (triggerEvent1 is TriggerEvent.Table table)
            {
                IComparer genericComparer = LanguagePrimitives.GenericComparer;
                DatabaseTriggerEvent databaseTriggerEvent1 = table.item;
                // This cast succeeds because the case numbers matched above, so obj is a Table
                // too.
                TriggerEvent.Table table2 = (TriggerEvent.Table)obj;
                DatabaseTriggerEvent databaseTriggerEvent2 = table2.item;
                // Comparing as uint means that, if the underlying value can be negative, -1 is
                // read as 4294967295 and ranks above every non-negative value.
                return ((uint)databaseTriggerEvent1 > (uint)databaseTriggerEvent2 ? 1 : 0) - ((uint)databaseTriggerEvent1 < (uint)databaseTriggerEvent2 ? 1 : 0);
            }
            // Reaching here means both values are Page, since the cases matched and this one is
            // not a Table.
            TriggerEvent.Page page1 = (TriggerEvent.Page)triggerEvent1;
            TriggerEvent.Page page2 = (TriggerEvent.Page)obj;
            IComparer comparer = LanguagePrimitives.GenericComparer;
            PageTriggerEvent pageTriggerEvent1 = page1.item;
            PageTriggerEvent pageTriggerEvent2 = page2.item;
            return ((uint)pageTriggerEvent1 > (uint)pageTriggerEvent2 ? 1 : 0) - ((uint)pageTriggerEvent1 < (uint)pageTriggerEvent2 ? 1 : 0);
        }
        return 1;
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException for an argument that is not a TriggerEvent.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((TriggerEvent)obj);

    /// <summary>
    /// Same ordering as CompareTo(TriggerEvent); comp is not consulted.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        TriggerEvent triggerEvent = (TriggerEvent)obj;

        if (this == null)
        {
            return !(triggerEvent == null) ? -1 : 0;
        }
        if (triggerEvent != null)
        {
            int num1 = this is TriggerEvent.Page ? 1 : 0;
            int num2 = triggerEvent is TriggerEvent.Page ? 1 : 0;
            if (num1 != num2)
                return num1 - num2;
            TriggerEvent triggerEvent1 = this;
            if (triggerEvent1 is TriggerEvent.Table table)
            {
                DatabaseTriggerEvent databaseTriggerEvent1 = table.item;
                TriggerEvent.Table table2 = (TriggerEvent.Table)triggerEvent;
                DatabaseTriggerEvent databaseTriggerEvent2 = table2.item;
                return ((uint)databaseTriggerEvent1 > (uint)databaseTriggerEvent2 ? 1 : 0) - ((uint)databaseTriggerEvent1 < (uint)databaseTriggerEvent2 ? 1 : 0);
            }
            TriggerEvent.Page page1 = (TriggerEvent.Page)triggerEvent1;
            TriggerEvent.Page page2 = (TriggerEvent.Page)triggerEvent;
            PageTriggerEvent pageTriggerEvent1 = page1.item;
            PageTriggerEvent pageTriggerEvent2 = page2.item;
            return ((uint)pageTriggerEvent1 > (uint)pageTriggerEvent2 ? 1 : 0) - ((uint)pageTriggerEvent1 < (uint)pageTriggerEvent2 ? 1 : 0);
        }
        return 1;
    }

    /// <summary>
    /// The hash is -1640531527 + payload + (case&lt;&lt;6) + (case&gt;&gt;2). For Table the case
    /// term is 0, giving -1640531527 + payload. For Page it is 64 + 0, so Page with payload 3 gives
    /// -1640531527 + 67 = -1640531460. Equal values share case and payload, so they hash alike.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {

        if (this == null)
        {
            return 0;
        }
        int num;
        int item;
        switch (this)
        {
            case TriggerEvent.Table table:
                item = (int)table.item;
                num = 0;
                break;
            // Every value that is not a Table is cast as Page here.
            default:
                item = (int)((TriggerEvent.Page)this).item;
                num = 1;
                break;
        }
        return -1640531527 + (item + ((num << 6) + (num >> 2)));
    }

    /// <summary>
    /// Delegates to the comparer overload, which does not use the comparer it is given.
    /// </summary>
    public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// Equality means the ordering returns 0, which keeps it consistent with CompareTo and
    /// GetHashCode. comp is not passed on; GenericComparer is used instead. null equals only null.
    /// </summary>
    public bool Equals(TriggerEvent obj, IEqualityComparer comp)
    {
        return this != null ? obj != null && this.CompareTo(obj, LanguagePrimitives.GenericComparer) == 0 : obj == null;
    }

    /// <summary>
    /// The as-casts turn an object of another type into null, which is unequal to a non-null
    /// receiver.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        return (this as TriggerEvent).Equals(obj as TriggerEvent, comp);
    }

    public bool Equals(TriggerEvent obj)
    {
        return this != null ? obj != null && this.CompareTo(obj) == 0 : obj == null;
    }

    public sealed override bool Equals(object obj) => this.Equals(obj as TriggerEvent);

    /// <summary>
    /// Case 0: holds the payload set by the internal constructor in a readonly field and exposes it
    /// through Item.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(TriggerEvent.TableDebugView))]
    public class Table : TriggerEvent
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly DatabaseTriggerEvent item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TriggerEvent))]
        [DebuggerNonUserCode()]
        internal Table(DatabaseTriggerEvent item) : base()
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode()]
        public DatabaseTriggerEvent Item
        {
            [DebuggerNonUserCode()]
            get => this.item;
        }
    }

    /// <summary>
    /// Case 1: same shape as Table, but with a PageTriggerEvent payload.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(TriggerEvent.PageDebugView))]
    public class Page : TriggerEvent
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly PageTriggerEvent item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TriggerEvent))]
        [DebuggerNonUserCode()]
        internal Page(PageTriggerEvent item) : base()
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode()]
        public PageTriggerEvent Item
        {
            [DebuggerNonUserCode()]
            get => this.item;
        }
    }

    /// <summary>
    /// The debugger shows this in place of a Table, through the DebuggerTypeProxy above, listing
    /// only its payload as Item.
    /// </summary>
    [SpecialName]
    internal class TableDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TriggerEvent.Table _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TriggerEvent))]
        [DebuggerNonUserCode()]
        public TableDebugView(TriggerEvent.Table obj)
        {
            this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode()]
        public DatabaseTriggerEvent Item
        {
            [DebuggerNonUserCode()]
            get => this._obj.item;
        }
    }

    /// <summary>
    /// Debugger proxy for Page, in the same role as TableDebugView.
    /// </summary>
    [SpecialName]
    internal class PageDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TriggerEvent.Page _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TriggerEvent))]
        [DebuggerNonUserCode()]
        public PageDebugView(TriggerEvent.Page obj)
        {
            this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode()]
        public PageTriggerEvent Item
        {
            [DebuggerNonUserCode()]
            get => this._obj.item;
        }
    }
}
