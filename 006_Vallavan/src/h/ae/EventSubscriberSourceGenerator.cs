/*
 * Holds function objects used by the event-subscriber source generator. Two are predicates that
 * choose which database or page trigger events apply, depending on whether an element is present.
 * The third copies generated source through the view model it holds.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Index;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;

namespace h.ae
{
	internal static class EventSubscriberSourceGenerator
	{
		[Serializable]
		internal sealed class IsDatabaseTriggerEventByElement : FSharpFunc<DatabaseTriggerEvent, bool>
		{
			/// <summary>
			/// An F# option. None is represented as null, so only presence is tested below, never
			/// the element's value.
			/// </summary>
			public FSharpOption<TableEventElement> element;

			[DebuggerNonUserCode]
			internal IsDatabaseTriggerEventByElement(FSharpOption<TableEventElement> element)
			{
				this.element = element;
			}

			public override bool Invoke(DatabaseTriggerEvent x)
			{
				// With an element present, only field-level trigger events pass. Without one, only
				// the non-field events pass.
				if (element != null)
				{
					return DatabaseTriggerEventExtensions.IsFieldEvent(x);
				}
				return !DatabaseTriggerEventExtensions.IsFieldEvent(x);
			}
		}

		[Serializable]
		internal sealed class IsPageTriggerEventByElement : FSharpFunc<PageTriggerEvent, bool>
		{
			public FSharpOption<PageEventElement> element;

			[DebuggerNonUserCode]
			internal IsPageTriggerEventByElement(FSharpOption<PageEventElement> element)
			{
				this.element = element;
			}

			public override bool Invoke(PageTriggerEvent x)
			{
				if (element != null)
				{
					FSharpOption<PageEventElement> fSharpOption = element;
					// A non-action element admits just the two validate events. An action element
					// admits just the two action events.
					if (!fSharpOption.Value.IsAction)
					{
						switch (x)
						{
						default:
							return false;
						case PageTriggerEvent.OnBeforeValidateEvent:
						case PageTriggerEvent.OnAfterValidateEvent:
							return true;
						}
					}
					switch (x)
					{
					default:
						return false;
					case PageTriggerEvent.OnBeforeActionEvent:
					case PageTriggerEvent.OnAfterActionEvent:
						break;
					}
					return true;
				}
				// With no element, only page-level events pass.
				return PageTriggerEventExtensions.IsPageLevelEvent(x);
			}
		}

		[Serializable]
		internal sealed class Show : FSharpFunc<object, Unit>
		{
			/// <summary>
			/// Must be assigned before Invoke runs, because Invoke calls through it.
			/// </summary>
			public EventSubscriberSourceGeneratorViewModel @this;

			/// <summary>
			/// The argument is ignored. Returning null yields F#'s unit value.
			/// </summary>
			public override Unit Invoke(object _arg1)
			{
				@this.CopyEventSubscriberSourceToClipboard();
				return null;
			}
		}
	}
}
