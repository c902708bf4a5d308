/*
 * Provides ordering, hashing and equality for EventPublisherScenario values across six cases:
 * BusinessEvent, ExternalBusinessEvent, IntegrationEvent, InternalEvent, DatabaseTriggerEvent and
 * PageTriggerEvent. Each method tests the first argument against those cases in that fixed order,
 * and treats anything that matches none of the first five as a PageTriggerEvent. The second
 * argument is then cast to the same case, so both values must share a case. Cases that carry a
 * name order by _eventName and then by their annotation, while the two trigger cases order by
 * _event and then by _element. The class holds no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Index;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;

namespace af.ae
{
	internal static class EventSubscriberSourceGenerator
	{
		/// <summary>
		/// Orders two values of the same case using the shared LanguagePrimitives.GenericComparer.
		/// The first field that differs decides the result, so later fields are read only when
		/// earlier ones tie.
		/// </summary>
		internal static int CompareTo(EventPublisherScenario @this, EventPublisherScenario obj, Unit unitVar)
		{
			// Case tests run from BusinessEvent down. Any value that fails all five tests falls
			// through to the PageTriggerEvent branch.
			if (!(@this is EventPublisherScenario.BusinessEvent businessEvent))
			{
				if (!(@this is EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent))
				{
					if (!(@this is EventPublisherScenario.IntegrationEvent integrationEvent))
					{
						if (!(@this is EventPublisherScenario.InternalEvent internalEvent))
						{
							if (!(@this is EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent))
							{
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent = (EventPublisherScenario.PageTriggerEvent)@this;
								// Precondition: obj must be the same case as @this. If it is a
								// different case, this cast throws InvalidCastException.
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent2 = (EventPublisherScenario.PageTriggerEvent)obj;
								// Comparing _event first makes it the primary key. Example: when
								// the _event values differ, that sign is returned and _element is
								// never compared.
								int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, pageTriggerEvent._event, pageTriggerEvent2._event);
								if (num < 0)
								{
									return num;
								}
								if (num > 0)
								{
									return num;
								}
								// Both _event values tie here, so the _element comparison becomes
								// the final answer, including 0 when the two values are fully
								// equal.
								return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, pageTriggerEvent._element, pageTriggerEvent2._element);
							}
							EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent2 = (EventPublisherScenario.DatabaseTriggerEvent)obj;
							int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, databaseTriggerEvent._event, databaseTriggerEvent2._event);
							if (num2 < 0)
							{
								return num2;
							}
							if (num2 > 0)
							{
								return num2;
							}
							return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, databaseTriggerEvent._element, databaseTriggerEvent2._element);
						}
						EventPublisherScenario.InternalEvent internalEvent2 = (EventPublisherScenario.InternalEvent)obj;
						// The comparer is fetched before the name test but is used only if the
						// names tie and the annotations must be compared.
						IComparer comparer4 = LanguagePrimitives.GenericComparer;
						// CompareOrdinal compares UTF-16 code units, so the comparison is
						// case-sensitive. Example: "Apple" against "apple" compares 'A' (65) with
						// 'a' (97) and returns a negative number. A null name sorts before any
						// non-null name.
						int num3 = string.CompareOrdinal(internalEvent._eventName, internalEvent2._eventName);
						if (num3 < 0)
						{
							return num3;
						}
						if (num3 > 0)
						{
							return num3;
						}
						InternalEventAnnotation item = internalEvent.item2;
						InternalEventAnnotation item2 = internalEvent2.item2;
						// With equal names, the annotation type's own CompareTo decides the order,
						// using the generic comparer passed in.
						return item.CompareTo((object)item2, comparer4);
					}
					EventPublisherScenario.IntegrationEvent integrationEvent2 = (EventPublisherScenario.IntegrationEvent)obj;
					IComparer comparer3 = LanguagePrimitives.GenericComparer;
					int num4 = string.CompareOrdinal(integrationEvent._eventName, integrationEvent2._eventName);
					if (num4 < 0)
					{
						return num4;
					}
					if (num4 > 0)
					{
						return num4;
					}
					IntegrationEventAnnotation item3 = integrationEvent.item2;
					IntegrationEventAnnotation item4 = integrationEvent2.item2;
					return item3.CompareTo((object)item4, comparer3);
				}
				EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent2 = (EventPublisherScenario.ExternalBusinessEvent)obj;
				IComparer comparer2 = LanguagePrimitives.GenericComparer;
				int num5 = string.CompareOrdinal(externalBusinessEvent._eventName, externalBusinessEvent2._eventName);
				if (num5 < 0)
				{
					return num5;
				}
				if (num5 > 0)
				{
					return num5;
				}
				ExternalBusinessEventAnnotation item5 = externalBusinessEvent.item2;
				ExternalBusinessEventAnnotation item6 = externalBusinessEvent2.item2;
				return item5.CompareTo((object)item6, comparer2);
			}
			EventPublisherScenario.BusinessEvent businessEvent2 = (EventPublisherScenario.BusinessEvent)obj;
			// Same pattern as the other named cases: the ordinal name comparison is primary and
			// the BusinessEventAnnotation comparison breaks ties.
			IComparer comparer = LanguagePrimitives.GenericComparer;
			int num6 = string.CompareOrdinal(businessEvent._eventName, businessEvent2._eventName);
			if (num6 < 0)
			{
				return num6;
			}
			if (num6 > 0)
			{
				return num6;
			}
			BusinessEventAnnotation item7 = businessEvent.item2;
			BusinessEventAnnotation item8 = businessEvent2.item2;
			return item7.CompareTo((object)item8, comparer);
		}

		/// <summary>
		/// Same decision tree as the method above, but every field comparison, annotations
		/// included, uses the caller's comp. A custom comparer therefore changes the event, element
		/// and annotation ordering, but not the ordinal name comparison.
		/// </summary>
		internal static int CompareTo(IComparer comp, EventPublisherScenario @this, EventPublisherScenario objTemp, Unit unitVar)
		{
			// The copy is only a local alias. Each case cast below reads objTemp through it, so
			// objTemp must share @this's case.
			EventPublisherScenario eventPublisherScenario = objTemp;
			if (!(@this is EventPublisherScenario.BusinessEvent businessEvent))
			{
				if (!(@this is EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent))
				{
					if (!(@this is EventPublisherScenario.IntegrationEvent integrationEvent))
					{
						if (!(@this is EventPublisherScenario.InternalEvent internalEvent))
						{
							if (!(@this is EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent))
							{
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent = (EventPublisherScenario.PageTriggerEvent)@this;
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent2 = (EventPublisherScenario.PageTriggerEvent)eventPublisherScenario;
								// Uses comp rather than GenericComparer, so a caller-supplied
								// comparer governs how _event values rank.
								int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, pageTriggerEvent._event, pageTriggerEvent2._event);
								if (num < 0)
								{
									return num;
								}
								if (num > 0)
								{
									return num;
								}
								return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, pageTriggerEvent._element, pageTriggerEvent2._element);
							}
							EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent2 = (EventPublisherScenario.DatabaseTriggerEvent)eventPublisherScenario;
							int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, databaseTriggerEvent._event, databaseTriggerEvent2._event);
							if (num2 < 0)
							{
								return num2;
							}
							if (num2 > 0)
							{
								return num2;
							}
							return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, databaseTriggerEvent._element, databaseTriggerEvent2._element);
						}
						EventPublisherScenario.InternalEvent internalEvent2 = (EventPublisherScenario.InternalEvent)eventPublisherScenario;
						// Event names stay ordinal whatever comp is, because string.CompareOrdinal
						// ignores the supplied comparer.
						int num3 = string.CompareOrdinal(internalEvent._eventName, internalEvent2._eventName);
						if (num3 < 0)
						{
							return num3;
						}
						if (num3 > 0)
						{
							return num3;
						}
						InternalEventAnnotation item = internalEvent.item2;
						InternalEventAnnotation item2 = internalEvent2.item2;
						return item.CompareTo((object)item2, comp);
					}
					EventPublisherScenario.IntegrationEvent integrationEvent2 = (EventPublisherScenario.IntegrationEvent)eventPublisherScenario;
					int num4 = string.CompareOrdinal(integrationEvent._eventName, integrationEvent2._eventName);
					if (num4 < 0)
					{
						return num4;
					}
					if (num4 > 0)
					{
						return num4;
					}
					IntegrationEventAnnotation item3 = integrationEvent.item2;
					IntegrationEventAnnotation item4 = integrationEvent2.item2;
					return item3.CompareTo((object)item4, comp);
				}
				EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent2 = (EventPublisherScenario.ExternalBusinessEvent)eventPublisherScenario;
				int num5 = string.CompareOrdinal(externalBusinessEvent._eventName, externalBusinessEvent2._eventName);
				if (num5 < 0)
				{
					return num5;
				}
				if (num5 > 0)
				{
					return num5;
				}
				ExternalBusinessEventAnnotation item5 = externalBusinessEvent.item2;
				ExternalBusinessEventAnnotation item6 = externalBusinessEvent2.item2;
				return item5.CompareTo((object)item6, comp);
			}
			EventPublisherScenario.BusinessEvent businessEvent2 = (EventPublisherScenario.BusinessEvent)eventPublisherScenario;
			int num6 = string.CompareOrdinal(businessEvent._eventName, businessEvent2._eventName);
			if (num6 < 0)
			{
				return num6;
			}
			if (num6 > 0)
			{
				return num6;
			}
			BusinessEventAnnotation item7 = businessEvent.item2;
			BusinessEventAnnotation item8 = businessEvent2.item2;
			return item7.CompareTo((object)item8, comp);
		}

		/// <summary>
		/// Builds a hash by seeding num with a per-case tag (0 to 5) and folding in each field.
		/// Each fold computes -1640531527 + fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2), in
		/// default unchecked int arithmetic, so overflow wraps instead of throwing.
		/// </summary>
		internal static int GetHashCode(IEqualityComparer comp, EventPublisherScenario @this, Unit unitVar)
		{
			int num = 0;
			if (!(@this is EventPublisherScenario.BusinessEvent businessEvent))
			{
				if (!(@this is EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent))
				{
					if (!(@this is EventPublisherScenario.IntegrationEvent integrationEvent))
					{
						if (!(@this is EventPublisherScenario.InternalEvent internalEvent))
						{
							if (!(@this is EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent))
							{
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent = (EventPublisherScenario.PageTriggerEvent)@this;
								// Seed 5 marks PageTriggerEvent. This makes equal field values in
								// different cases usually hash differently.
								num = 5;
								// Worked example for the first fold: with num = 5, (5 << 6) + (5
								// >> 2) = 320 + 1 = 321, so num becomes -1640531527 +
								// hash(_element) + 321. _element is folded before _event, the
								// reverse of the comparison order.
								num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, pageTriggerEvent._element) + ((num << 6) + (num >> 2)));
								return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, pageTriggerEvent._event) + ((num << 6) + (num >> 2)));
							}
							num = 4;
							num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, databaseTriggerEvent._element) + ((num << 6) + (num >> 2)));
							return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, databaseTriggerEvent._event) + ((num << 6) + (num >> 2)));
						}
						num = 3;
						// The annotation hash is folded first and is delegated to the annotation's
						// own GetHashCode with the same comp.
						num = -1640531527 + (internalEvent.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
						// The name is hashed with string's own GetHashCode rather than through
						// comp, and a null name contributes 0.
						string text5 = internalEvent._eventName;
						int num4;
						if (text5 == null)
						{
							num4 = 0;
						}
						else
						{
							string text6 = text5;
							num4 = ((object)text6).GetHashCode();
						}
						return -1640531527 + (num4 + ((num << 6) + (num >> 2)));
					}
					num = 2;
					num = -1640531527 + (integrationEvent.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					string text7 = integrationEvent._eventName;
					int num5;
					if (text7 == null)
					{
						num5 = 0;
					}
					else
					{
						string text8 = text7;
						num5 = ((object)text8).GetHashCode();
					}
					return -1640531527 + (num5 + ((num << 6) + (num >> 2)));
				}
				num = 1;
				num = -1640531527 + (externalBusinessEvent.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
				string text9 = externalBusinessEvent._eventName;
				int num6;
				if (text9 == null)
				{
					num6 = 0;
				}
				else
				{
					string text10 = text9;
					num6 = ((object)text10).GetHashCode();
				}
				return -1640531527 + (num6 + ((num << 6) + (num >> 2)));
			}
			// Seed 0 gives (0 << 6) + (0 >> 2) = 0, so the first fold is just -1640531527 plus the
			// annotation hash.
			num = 0;
			num = -1640531527 + (businessEvent.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
			string text11 = businessEvent._eventName;
			int num7;
			if (text11 == null)
			{
				num7 = 0;
			}
			else
			{
				string text12 = text11;
				num7 = ((object)text12).GetHashCode();
			}
			return -1640531527 + (num7 + ((num << 6) + (num >> 2)));
		}

		internal static bool Equals(EventPublisherScenario @this, EventPublisherScenario obj, IEqualityComparer comp, Unit unitVar)
		{
			EventPublisherScenario eventPublisherScenario = obj;
			if (!(@this is EventPublisherScenario.BusinessEvent businessEvent))
			{
				if (!(@this is EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent))
				{
					if (!(@this is EventPublisherScenario.IntegrationEvent integrationEvent))
					{
						if (!(@this is EventPublisherScenario.InternalEvent internalEvent))
						{
							if (!(@this is EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent))
							{
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent = (EventPublisherScenario.PageTriggerEvent)@this;
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent2 = (EventPublisherScenario.PageTriggerEvent)eventPublisherScenario;
								// The check short-circuits: _element is examined only when the
								// _event values already match, and false is returned otherwise.
								if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, pageTriggerEvent._event, pageTriggerEvent2._event))
								{
									return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, pageTriggerEvent._element, pageTriggerEvent2._element);
								}
								return false;
							}
							EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent2 = (EventPublisherScenario.DatabaseTriggerEvent)eventPublisherScenario;
							if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, databaseTriggerEvent._event, databaseTriggerEvent2._event))
							{
								return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, databaseTriggerEvent._element, databaseTriggerEvent2._element);
							}
							return false;
						}
						EventPublisherScenario.InternalEvent internalEvent2 = (EventPublisherScenario.InternalEvent)eventPublisherScenario;
						// string.Equals(a, b) is ordinal and treats two null names as equal. The
						// annotations are compared only when the names match.
						if (string.Equals(internalEvent._eventName, internalEvent2._eventName))
						{
							InternalEventAnnotation item = internalEvent.item2;
							InternalEventAnnotation item2 = internalEvent2.item2;
							// Uses the annotation's Equals(object, IEqualityComparer), so comp
							// applies to the annotation's fields as well.
							return item.Equals((object)item2, comp);
						}
						return false;
					}
					EventPublisherScenario.IntegrationEvent integrationEvent2 = (EventPublisherScenario.IntegrationEvent)eventPublisherScenario;
					if (string.Equals(integrationEvent._eventName, integrationEvent2._eventName))
					{
						IntegrationEventAnnotation item3 = integrationEvent.item2;
						IntegrationEventAnnotation item4 = integrationEvent2.item2;
						return item3.Equals((object)item4, comp);
					}
					return false;
				}
				EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent2 = (EventPublisherScenario.ExternalBusinessEvent)eventPublisherScenario;
				if (string.Equals(externalBusinessEvent._eventName, externalBusinessEvent2._eventName))
				{
					ExternalBusinessEventAnnotation item5 = externalBusinessEvent.item2;
					ExternalBusinessEventAnnotation item6 = externalBusinessEvent2.item2;
					return item5.Equals((object)item6, comp);
				}
				return false;
			}
			EventPublisherScenario.BusinessEvent businessEvent2 = (EventPublisherScenario.BusinessEvent)eventPublisherScenario;
			if (string.Equals(businessEvent._eventName, businessEvent2._eventName))
			{
				BusinessEventAnnotation item7 = businessEvent.item2;
				BusinessEventAnnotation item8 = businessEvent2.item2;
				return item7.Equals((object)item8, comp);
			}
			return false;
		}

		/// <summary>
		/// Same equality tree without a caller comparer. Trigger fields use the
		/// equivalence-relation form of generic equality, and annotations use their own typed
		/// Equals.
		/// </summary>
		internal static bool Equals(EventPublisherScenario @this, EventPublisherScenario obj, Unit unitVar)
		{
			if (!(@this is EventPublisherScenario.BusinessEvent businessEvent))
			{
				if (!(@this is EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent))
				{
					if (!(@this is EventPublisherScenario.IntegrationEvent integrationEvent))
					{
						if (!(@this is EventPublisherScenario.InternalEvent internalEvent))
						{
							if (!(@this is EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent))
							{
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent = (EventPublisherScenario.PageTriggerEvent)@this;
								EventPublisherScenario.PageTriggerEvent pageTriggerEvent2 = (EventPublisherScenario.PageTriggerEvent)obj;
								// GenericEqualityERIntrinsic is the equivalence-relation generic
								// equality in FSharp.Core, applied here to _event and then
								// _element.
								if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(pageTriggerEvent._event, pageTriggerEvent2._event))
								{
									return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(pageTriggerEvent._element, pageTriggerEvent2._element);
								}
								return false;
							}
							EventPublisherScenario.DatabaseTriggerEvent databaseTriggerEvent2 = (EventPublisherScenario.DatabaseTriggerEvent)obj;
							if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(databaseTriggerEvent._event, databaseTriggerEvent2._event))
							{
								return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(databaseTriggerEvent._element, databaseTriggerEvent2._element);
							}
							return false;
						}
						EventPublisherScenario.InternalEvent internalEvent2 = (EventPublisherScenario.InternalEvent)obj;
						if (string.Equals(internalEvent._eventName, internalEvent2._eventName))
						{
							// The typed Equals overload on InternalEventAnnotation is called
							// directly, since no comparer is threaded through this path.
							return internalEvent.item2.Equals(internalEvent2.item2);
						}
						return false;
					}
					EventPublisherScenario.IntegrationEvent integrationEvent2 = (EventPublisherScenario.IntegrationEvent)obj;
					if (string.Equals(integrationEvent._eventName, integrationEvent2._eventName))
					{
						return integrationEvent.item2.Equals(integrationEvent2.item2);
					}
					return false;
				}
				EventPublisherScenario.ExternalBusinessEvent externalBusinessEvent2 = (EventPublisherScenario.ExternalBusinessEvent)obj;
				if (string.Equals(externalBusinessEvent._eventName, externalBusinessEvent2._eventName))
				{
					return externalBusinessEvent.item2.Equals(externalBusinessEvent2.item2);
				}
				return false;
			}
			EventPublisherScenario.BusinessEvent businessEvent2 = (EventPublisherScenario.BusinessEvent)obj;
			if (string.Equals(businessEvent._eventName, businessEvent2._eventName))
			{
				return businessEvent.item2.Equals(businessEvent2.item2);
			}
			return false;
		}
	}
}
