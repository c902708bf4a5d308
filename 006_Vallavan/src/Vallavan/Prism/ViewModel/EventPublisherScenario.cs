/*
 * Represents one of six event publisher scenarios as an immutable tagged union: four cases carry
 * an event name with an annotation specific to that case, and two trigger cases carry an optional
 * trigger event with an optional table or page element. The abstract base stores an integer tag,
 * and each nested case class fixes it through the base constructor. The Is* properties and
 * IsApplicableTo read only that tag. Values are built through the static New* factories. Equality
 * and ordering compare tags first and pass equal-tag pairs to EventSubscriberSourceGenerator,
 * while hashing is handed to it outright. Text output comes from F# structured printf formatting,
 * and nested DebugProxy classes shape what a debugger shows for each case.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Quotations;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract partial class EventPublisherScenario : System.IEquatable<EventPublisherScenario>, System.Collections.IStructuralEquatable, System.IComparable<EventPublisherScenario>, System.IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Case discriminator set once by each case's constructor: 0 BusinessEvent, 1
    /// ExternalBusinessEvent, 2 IntegrationEvent, 3 InternalEvent, 4 DatabaseTriggerEvent, 5
    /// PageTriggerEvent. It is hidden from debugger views, so the proxies show only the case
    /// fields.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// DynamicDependency asks the trimmer to keep this type's fields, properties and nested types
    /// whenever this constructor is kept, so reflection-based printing still finds the case
    /// members. The constructor is internal, so outside callers normally reach cases through the
    /// New* factories rather than by subclassing.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
    [DebuggerNonUserCode]
    internal EventPublisherScenario(int _tag)
    {
      // The field is readonly, so a value never changes case after construction.
      this._tag = _tag;
    }
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      // Text for DebuggerDisplay, produced by F# structured %A formatting. Its format string
      // differs from the one ToString uses, so a debugger view and ToString may render the same
      // value differently.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EventPublisherScenario, string>>(new PrintfFormat<FSharpFunc<EventPublisherScenario, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    public override string ToString()
    {
      // Formats the whole value, including the case name and its fields, through F# structured %A
      // printing.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EventPublisherScenario, string>>(new PrintfFormat<FSharpFunc<EventPublisherScenario, string>, Unit, string, string, EventPublisherScenario>("%+A")).Invoke(this);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
      [DebuggerNonUserCode]
      get
      {
        return _tag;
      }
    }
    public int CompareTo(EventPublisherScenario obj)
    {
      // Tags decide first. For two different cases the result is their tag difference, so cases
      // order by tag: BusinessEvent (0) against PageTriggerEvent (5) gives 0 - 5 = -5. A null obj
      // makes this value the greater, returning 1. EventSubscriberSourceGenerator.CompareTo is
      // called only when the tags match.
      return (this is not object) ? ((obj is not object) ? 0 : -1) : ((obj is not object) ? 1 : ((this._tag != obj._tag) ? this._tag - obj._tag : global::af.ae.EventSubscriberSourceGenerator.CompareTo(this,obj,null)));
    }
    public int CompareTo(object obj)
    {
      // An explicit cast throws InvalidCastException when obj is not an EventPublisherScenario. A
      // null obj passes the cast, and the typed overload returns 1 for it.
      return this.CompareTo((EventPublisherScenario)obj);
    }
    public int CompareTo(object obj, IComparer comp)
    {
      // The cast runs before the null checks. Null casts to null and is handled on the next line,
      // while a value of any other type throws InvalidCastException here.
      EventPublisherScenario eventPublisherScenario = (EventPublisherScenario)obj;
      // Same tag-first ordering as the typed overload, but the tie-break passes the caller's
      // IComparer, so structural comparisons can supply their own rules for the case fields.
      return (this is not object) ? ((obj is not object) ? 0 : -1) : ((obj is not object) ? 1 : ((this._tag != eventPublisherScenario._tag) ? this._tag - eventPublisherScenario._tag : global::af.ae.EventSubscriberSourceGenerator.CompareTo(comp,this,eventPublisherScenario,null)));
    }
    public int GetHashCode(IEqualityComparer comp)
    {
      // The tag is not read here. The whole hash comes from
      // EventSubscriberSourceGenerator.GetHashCode using the supplied comparer.
      return (this is not object) ? 0 : global::af.ae.EventSubscriberSourceGenerator.GetHashCode(comp,this,null);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBusinessEvent
    {
      [DebuggerNonUserCode]
      get
      {
        // BusinessEvent passes 0 to the base constructor, so this is true for values made by
        // NewBusinessEvent.
        return Tag == 0;
      }
    }
    [CompilationMapping(SourceConstructFlags.UnionCase,0)]
    [DebuggerNonUserCode]
    public static EventPublisherScenario NewBusinessEvent(string _eventName, BusinessEventAnnotation item2)
    {
      // Neither argument is checked, so a null event name or annotation is stored exactly as
      // given.
      return new EventPublisherScenario.BusinessEvent(_eventName,item2);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsExternalBusinessEvent
    {
      [DebuggerNonUserCode]
      get
      {
        // True for values made by NewExternalBusinessEvent, whose case class passes tag 1.
        return Tag == 1;
      }
    }
    [CompilationMapping(SourceConstructFlags.UnionCase,1)]
    [DebuggerNonUserCode]
    public static EventPublisherScenario NewExternalBusinessEvent(string _eventName, ExternalBusinessEventAnnotation item2)
    {
      return new EventPublisherScenario.ExternalBusinessEvent(_eventName,item2);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsIntegrationEvent
    {
      [DebuggerNonUserCode]
      get
      {
        // True for values made by NewIntegrationEvent, whose case class passes tag 2.
        return Tag == 2;
      }
    }
    [CompilationMapping(SourceConstructFlags.UnionCase,2)]
    [DebuggerNonUserCode]
    public static EventPublisherScenario NewIntegrationEvent(string _eventName, IntegrationEventAnnotation item2)
    {
      return new EventPublisherScenario.IntegrationEvent(_eventName,item2);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsInternalEvent
    {
      [DebuggerNonUserCode]
      get
      {
        // True for values made by NewInternalEvent, whose case class passes tag 3.
        return Tag == 3;
      }
    }
    [CompilationMapping(SourceConstructFlags.UnionCase,3)]
    [DebuggerNonUserCode]
    public static EventPublisherScenario NewInternalEvent(string _eventName, InternalEventAnnotation item2)
    {
      return new EventPublisherScenario.InternalEvent(_eventName,item2);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsDatabaseTriggerEvent
    {
      [DebuggerNonUserCode]
      get
      {
        // True for values made by NewDatabaseTriggerEvent. IsApplicableTo pairs this tag with
        // ObjectType.Table.
        return Tag == 4;
      }
    }
    [CompilationMapping(SourceConstructFlags.UnionCase,4)]
    [DebuggerNonUserCode]
    public static EventPublisherScenario NewDatabaseTriggerEvent(FSharpOption<Vallavan.Index.DatabaseTriggerEvent> _event, FSharpOption<TableEventElement> _element)
    {
      // Either option may be None, so a database trigger scenario can exist without a trigger
      // event or without a table element. Nothing here requires either one to hold a value.
      return new EventPublisherScenario.DatabaseTriggerEvent(_event,_element);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsPageTriggerEvent
    {
      [DebuggerNonUserCode]
      get
      {
        // True for values made by NewPageTriggerEvent. IsApplicableTo pairs this tag with
        // ObjectType.Page.
        return Tag == 5;
      }
    }
    [CompilationMapping(SourceConstructFlags.UnionCase,5)]
    [DebuggerNonUserCode]
    public static EventPublisherScenario NewPageTriggerEvent(FSharpOption<Vallavan.Index.PageTriggerEvent> _event, FSharpOption<PageEventElement> _element)
    {
      // As with the database case, both options may be None and are stored unchecked.
      return new EventPublisherScenario.PageTriggerEvent(_event,_element);
    }
    /// <summary>
    /// Only the two trigger cases can match an object type. The four named-event cases return false
    /// for every object type. The decision reads the tag alone, not whether the case's options hold
    /// values.
    /// </summary>
    public bool IsApplicableTo(ObjectType objectType)
    {
      switch (Tag)
      {
        // Example: a DatabaseTriggerEvent asked about ObjectType.Table returns true, and the same
        // value asked about ObjectType.Page returns false.
        case 4:
          return objectType == ObjectType.Table;
        case 5:
          return objectType == ObjectType.Page;
        default:
          return false;
      }
    }
    public bool Equals(EventPublisherScenario obj, IEqualityComparer comp)
    {
      // Values are equal only when their tags match and EventSubscriberSourceGenerator.Equals
      // accepts them with the caller's comparer. A null obj is never equal to this value. The tag
      // check runs first, so values of different cases never reach the helper.
      return this is not object ? !(obj is object) : (obj is object ? this._tag == obj._tag && global::af.ae.EventSubscriberSourceGenerator.Equals(this,obj,comp,null) : false);
    }
    public bool Equals(object obj, IEqualityComparer comp)
    {
      // The as operator yields null for a null obj or a value of another type, so both return
      // false instead of throwing, unlike the CompareTo(object) overloads.
      EventPublisherScenario objA = obj as EventPublisherScenario;
      return objA is object && this.Equals(objA,comp);
    }
    public bool Equals(EventPublisherScenario obj)
    {
      // Matches the comparer overload but passes no comparer, leaving comparison of the case
      // fields to the helper's default path.
      return this is not object ? !(obj is object) : (obj is object ? this._tag == obj._tag && global::af.ae.EventSubscriberSourceGenerator.Equals(this,obj,null) : false);
    }
    /// <summary>
    /// Sealed, so no nested case can override it. Object equality therefore always routes to the
    /// typed Equals, which keeps it consistent with GetHashCode.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      EventPublisherScenario objA = obj as EventPublisherScenario;
      return objA is object && this.Equals(objA);
    }
    public sealed override int GetHashCode()
    {
      // GenericEqualityComparer makes the parameterless hash follow F# generic equality, the same
      // rules the structural overload applies when given that comparer.
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Case 0 holds an event name and a BusinessEventAnnotation. Its constructor fixes the tag at
    /// 0, and both fields are readonly.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof (BusinessEvent.DebugProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class BusinessEvent : EventPublisherScenario
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _eventName;
      /// <summary>
      /// Exposed publicly as Item2, while the name field is exposed as eventName.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly BusinessEventAnnotation item2;
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
      [DebuggerNonUserCode]
      internal BusinessEvent(string _eventName, BusinessEventAnnotation item2) : base(0)
      {
        this._eventName = _eventName;
        this.item2 = item2;
      }
      /// <summary>
      /// CompilationMapping(Field, 0, 0) marks this as field 0 of case 0. F# reflection and
      /// printing use these indices to order case fields.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public string eventName
      {
        [DebuggerNonUserCode] get
        {
          return _eventName;
        }
      }
      /// <summary>
      /// DebuggerTypeProxy on the case class makes the debugger show this proxy in place of the raw
      /// object. The proxy re-exposes the two fields under their public names while the raw fields
      /// stay hidden.
      /// </summary>
      [SpecialName]
      internal class DebugProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal EventPublisherScenario.BusinessEvent _obj;
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public string eventName
        {
          [DebuggerNonUserCode] get
          {
            return _obj._eventName;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        [DebuggerNonUserCode]
        public BusinessEventAnnotation Item2
        {
          [DebuggerNonUserCode] get
          {
            return _obj.item2;
          }
        }
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
        public DebugProxy(EventPublisherScenario.BusinessEvent obj)
        {
          // The proxy keeps a reference to the inspected value and reads its fields on each access
          // rather than storing its own copies.
          _obj = obj;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
      [DebuggerNonUserCode]
      public BusinessEventAnnotation Item2
      {
        [DebuggerNonUserCode] get
        {
          return item2;
        }
      }
    }
    /// <summary>
    /// Case 1 has the same shape as BusinessEvent but carries an ExternalBusinessEventAnnotation.
    /// Its constructor fixes the tag at 1.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof (ExternalBusinessEvent.DebugProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class ExternalBusinessEvent : EventPublisherScenario
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _eventName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ExternalBusinessEventAnnotation item2;
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
      [DebuggerNonUserCode]
      internal ExternalBusinessEvent(string _eventName, ExternalBusinessEventAnnotation item2) : base(1)
      {
        this._eventName = _eventName;
        this.item2 = item2;
      }
      /// <summary>
      /// Field index 0 of case 1, per the CompilationMapping indices.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public string eventName
      {
        [DebuggerNonUserCode] get
        {
          return _eventName;
        }
      }
      /// <summary>
      /// Debugger view for case 1, showing eventName and Item2 through the same pattern as the
      /// BusinessEvent proxy.
      /// </summary>
      [SpecialName]
      internal class DebugProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal EventPublisherScenario.ExternalBusinessEvent _obj;
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public string eventName
        {
          [DebuggerNonUserCode] get
          {
            return _obj._eventName;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public ExternalBusinessEventAnnotation Item2
        {
          [DebuggerNonUserCode] get
          {
            return _obj.item2;
          }
        }
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
        public DebugProxy(EventPublisherScenario.ExternalBusinessEvent obj)
        {
          _obj = obj;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
      [DebuggerNonUserCode]
      public ExternalBusinessEventAnnotation Item2
      {
        [DebuggerNonUserCode] get
        {
          return item2;
        }
      }
    }
    /// <summary>
    /// Case 2 carries an event name with an IntegrationEventAnnotation. Its constructor fixes the
    /// tag at 2.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof (IntegrationEvent.DebugProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class IntegrationEvent : EventPublisherScenario
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _eventName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly IntegrationEventAnnotation item2;
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
      [DebuggerNonUserCode]
      internal IntegrationEvent(string _eventName, IntegrationEventAnnotation item2) : base(2)
      {
        this._eventName = _eventName;
        this.item2 = item2;
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      [DebuggerNonUserCode]
      public string eventName
      {
        [DebuggerNonUserCode] get
        {
          return _eventName;
        }
      }
      /// <summary>
      /// Debugger view for case 2, reading both fields from the wrapped value on each access.
      /// </summary>
      [SpecialName]
      internal class DebugProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal EventPublisherScenario.IntegrationEvent _obj;
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public string eventName
        {
          [DebuggerNonUserCode] get
          {
            return _obj._eventName;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
        [DebuggerNonUserCode]
        public IntegrationEventAnnotation Item2
        {
          [DebuggerNonUserCode] get
          {
            return _obj.item2;
          }
        }
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
        public DebugProxy(EventPublisherScenario.IntegrationEvent obj)
        {
          _obj = obj;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
      [DebuggerNonUserCode]
      public IntegrationEventAnnotation Item2
      {
        [DebuggerNonUserCode] get
        {
          return item2;
        }
      }
    }
    /// <summary>
    /// Case 3 carries an event name with an InternalEventAnnotation. Its constructor fixes the tag
    /// at 3.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof (InternalEvent.DebugProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class InternalEvent : EventPublisherScenario
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _eventName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly InternalEventAnnotation item2;
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
      [DebuggerNonUserCode]
      internal InternalEvent(string _eventName, InternalEventAnnotation item2) : base(3)
      {
        this._eventName = _eventName;
        this.item2 = item2;
      }
      [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
      [DebuggerNonUserCode]
      public string eventName
      {
        [DebuggerNonUserCode] get
        {
          return _eventName;
        }
      }
      /// <summary>
      /// Debugger view for case 3, reading both fields from the wrapped value on each access.
      /// </summary>
      [SpecialName]
      internal class DebugProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal EventPublisherScenario.InternalEvent _obj;
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public string eventName
        {
          [DebuggerNonUserCode] get
          {
            return _obj._eventName;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        [DebuggerNonUserCode]
        public InternalEventAnnotation Item2
        {
          [DebuggerNonUserCode] get
          {
            return _obj.item2;
          }
        }
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
        public DebugProxy(EventPublisherScenario.InternalEvent obj)
        {
          _obj = obj;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
      [DebuggerNonUserCode]
      public InternalEventAnnotation Item2
      {
        [DebuggerNonUserCode] get
        {
          return item2;
        }
      }
    }
    /// <summary>
    /// Case 4 carries an optional trigger event from Vallavan.Index and an optional
    /// TableEventElement. Its constructor fixes the tag at 4, the tag IsApplicableTo accepts for
    /// ObjectType.Table.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof (DatabaseTriggerEvent.DebugProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class DatabaseTriggerEvent : EventPublisherScenario
    {
      /// <summary>
      /// The fully qualified Vallavan.Index name is required because this nested class has the same
      /// simple name, DatabaseTriggerEvent, and would otherwise shadow the index type here.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<Vallavan.Index.DatabaseTriggerEvent> _event;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<TableEventElement> _element;
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
      [DebuggerNonUserCode]
      internal DatabaseTriggerEvent(FSharpOption<Vallavan.Index.DatabaseTriggerEvent> _event, FSharpOption<TableEventElement> _element) : base(4)
      {
        this._event = _event;
        this._element = _element;
      }
      /// <summary>
      /// The @ prefix is needed because event is a C# keyword. Reflection and other languages still
      /// see the property as event.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
      [DebuggerNonUserCode]
      public FSharpOption<Vallavan.Index.DatabaseTriggerEvent> @event
      {
        [DebuggerNonUserCode] get
        {
          return _event;
        }
      }
      /// <summary>
      /// Debugger view for case 4, showing both options, including None values, under their public
      /// names.
      /// </summary>
      [SpecialName]
      internal class DebugProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal EventPublisherScenario.DatabaseTriggerEvent _obj;
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public FSharpOption<Vallavan.Index.DatabaseTriggerEvent> @event
        {
          [DebuggerNonUserCode] get
          {
            return _obj._event;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
        [DebuggerNonUserCode]
        public FSharpOption<TableEventElement> element
        {
          [DebuggerNonUserCode] get
          {
            return _obj._element;
          }
        }
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
        public DebugProxy(EventPublisherScenario.DatabaseTriggerEvent obj)
        {
          _obj = obj;
        }
      }
      /// <summary>
      /// The element option, field index 1 of case 4, read straight from the readonly field.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
      [DebuggerNonUserCode]
      public FSharpOption<TableEventElement> element
      {
        [DebuggerNonUserCode] get
        {
          return _element;
        }
      }
    }
    /// <summary>
    /// Case 5 carries an optional page trigger event from Vallavan.Index and an optional
    /// PageEventElement. Its constructor fixes the tag at 5, the tag IsApplicableTo accepts for
    /// ObjectType.Page.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof (PageTriggerEvent.DebugProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class PageTriggerEvent : EventPublisherScenario
    {
      /// <summary>
      /// Fully qualified because this nested PageTriggerEvent class would otherwise shadow the
      /// Vallavan.Index type of the same name.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<Vallavan.Index.PageTriggerEvent> _event;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<PageEventElement> _element;
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
      [DebuggerNonUserCode]
      internal PageTriggerEvent(FSharpOption<Vallavan.Index.PageTriggerEvent> _event, FSharpOption<PageEventElement> _element) : base(5)
      {
        this._event = _event;
        this._element = _element;
      }
      /// <summary>
      /// Escaped with @ because event is a C# keyword.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
      [DebuggerNonUserCode]
      public FSharpOption<Vallavan.Index.PageTriggerEvent> @event
      {
        [DebuggerNonUserCode] get
        {
          return _event;
        }
      }
      /// <summary>
      /// Debugger view for case 5, showing the event and element options of the wrapped value.
      /// </summary>
      [SpecialName]
      internal class DebugProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal EventPublisherScenario.PageTriggerEvent _obj;
        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public FSharpOption<Vallavan.Index.PageTriggerEvent> @event
        {
          [DebuggerNonUserCode] get
          {
            return _obj._event;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
        [DebuggerNonUserCode]
        public FSharpOption<PageEventElement> element
        {
          [DebuggerNonUserCode] get
          {
            return _obj._element;
          }
        }
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (EventPublisherScenario))]
        public DebugProxy(EventPublisherScenario.PageTriggerEvent obj)
        {
          _obj = obj;
        }
      }
      /// <summary>
      /// The element option, field index 1 of case 5. It may be None when the scenario was created
      /// without a page element.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
      [DebuggerNonUserCode]
      public FSharpOption<PageEventElement> element
      {
        [DebuggerNonUserCode] get
        {
          return _element;
        }
      }
    }
  }
}
