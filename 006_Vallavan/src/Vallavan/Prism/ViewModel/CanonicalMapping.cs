/*
 * Converts declaration references and graph node labels into header visual styles, and turns
 * outline filter settings into text and back. Each toHeaderVisualStyle overload maps a numeric tag
 * to a style code and returns code 3 for any tag it does not list. The declaration overload first
 * unwraps tag-51 external references to the declaration they hold. Filter text is made of
 * "key:state" entries joined by '|', where each state is a set of ';'-separated "name=value"
 * fields. parse runs every entry through EntryParser and parseState, and serialize writes with
 * serializeState, so both sides use the same field names and separators.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[AutoOpen]
public static partial class HeaderVisualStyleMapExtensions
{
	/// <summary>
	/// Picks a style from the Tag of declRef.Localize. Many tags share one code: tags 0 to 4, for
	/// example, all give 3.
	/// </summary>
	public static Vallavan.Prism.Mvvm.ViewModels.Al.Object.HeaderVisualStyle toHeaderVisualStyle(Vallavan.Semantics.DeclarationReference declRef)
	{
		// Loops so that an external reference can be replaced by its inner reference and checked
		// again, with no recursion.
		while (true)
		{
			var constructionClass = declRef.Localize;
			switch (constructionClass.Tag)
			{
				case 0:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 1:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 2:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 3:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 4:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 5:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(13);
				case 6:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(18);
				case 7:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(16);
				case 8:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(16);
				case 9:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(16);
				case 10:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(17);
				case 11:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(5);
				case 12:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(5);
				case 13:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(6);
				case 14:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(6);
				case 15:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 16:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 17:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 18:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(14);
				case 19:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(15);
				case 20:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(15);
				case 21:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(9);
				case 22:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(9);
				case 23:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(9);
				case 24:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(10);
				case 25:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(10);
				case 26:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(10);
				case 27:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(11);
				case 28:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(11);
				case 29:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(12);
				case 30:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(12);
				case 31:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(19);
				case 32:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7);
				case 33:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(4);
				case 34:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(21);
				case 35:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(22);
				case 36:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7);
				case 37:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7);
				case 38:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7);
				case 39:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7);
				case 40:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(4);
				case 41:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(4);
				case 42:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7);
				case 43:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(8);
				case 44:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(8);
				case 45:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(4);
				case 46:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(4);
				case 47:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(20);
				case 48:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 49:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(23);
				case 50:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(24);
				case 51:
					{
						// Takes Item2 of the external reference as the new declRef and restarts
						// the loop. Nested external references are unwrapped one layer per pass
						// until a tag that returns a style is reached.
						var extern_ = (Vallavan.Semantics.DeclarationReference.ExternalReference)constructionClass;
						Vallavan.Semantics.DeclarationReference b = extern_.Item2;
						declRef = b;
					}
					continue;
				case 52:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(2);
				case 53:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
				case 54:
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(25);
				default:
					// Any tag beyond those listed, including tags added later to the union, falls
					// back to style 3.
					return new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3);
			}
		}
	}

	/// <summary>
	/// Maps a node label by its integer value, using single values and inclusive ranges. For
	/// example, 95 falls in 90..97 and gives 9, 110 falls in 109..111 and gives 9, and 113 matches
	/// no arm and gives the default 3.
	/// </summary>
	public static Vallavan.Prism.Mvvm.ViewModels.Al.Object.HeaderVisualStyle toHeaderVisualStyle(Vallavan.Graph.NodeLabel nodeLabel) => (int)nodeLabel switch
	{
		78 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(13),
		79 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(18),
		85 or 88 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(16),
		86 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(17),
		87 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(5),
		>= 90 and <= 97 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(9),
		99 or 112 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(11),
		>= 100 and <= 108 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(10),
		>= 109 and <= 111 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(9),
		>= 114 and <= 116 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(10),
		>= 117 and <= 119 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(11),
		130 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(14),
		131 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(6),
		>= 190 and <= 212 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(15),
		215 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(0),
		>= 220 and <= 239 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(2),
		304 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(22),
		500 or 501 or 504 or 516 or 517 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(4),
		502 or 505 or 511 or 512 or 518 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7),
		507 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(19),
		508 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(21),
		515 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(8),
		520 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(20),
		521 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(24),
		522 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(23),
		>= 601 and <= 606 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(9),
		>= 607 and <= 612 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(10),
		>= 613 and <= 618 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(11),
		>= 625 and <= 627 => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(7),
		_ => new Mvvm.ViewModels.Al.Object.HeaderVisualStyle(3),
	};
}

[RequireQualifiedAccess]
public static partial class OutlineFilterStateModule
{
	/// <summary>
	/// The state that parseState starts from, so any field missing from the text keeps this value.
	/// </summary>
	public static Vallavan.Prism.ViewModel.OutlineFilterState defaults
	{
		get
		{
			return OutlineFilterStateValues.defaults;
		}
	}

	/// <summary>
	/// Name-to-value table passed to parseList when the "hide" field is read.
	/// </summary>
	internal static FSharpMap<string, Vallavan.Prism.ViewModel.OutlineFilterType> typesByName
	{
		get
		{
			return OutlineFilterStateValues.typesByName;
		}
	}

	internal static Tuple<string, Vallavan.Prism.ViewModel.OutlineFilterType>[] typeEntries
	{
		get
		{
			return OutlineFilterStateValues.typeEntries;
		}
	}

	internal static int typeEntryCount
	{
		get
		{
			return OutlineFilterStateValues.typeEntryCount;
		}
	}

	/// <summary>
	/// Name-to-value table passed to parseList when the "access" field is read.
	/// </summary>
	internal static FSharpMap<string, ProcedureAccess> accessByName
	{
		get
		{
			return OutlineFilterStateValues.accessByName;
		}
	}

	/// <summary>
	/// Converts each value with PlainString and joins the results with commas. An empty sequence
	/// gives an empty string, so the output reads "hide=;…".
	/// </summary>
	internal static string names<T>(IEnumerable<T> values)
	{
		return StringModule.Concat(",", SeqModule.Map<T, string>(OutlineFilterStateModule.PlainString<T>.Instance, values));
	}

	/// <summary>
	/// Writes the four fields in a fixed order, for example
	/// "hide=A,B;access=C;obsolete=Mode;ext=1". The names must match the keys that parseState
	/// checks.
	/// </summary>
	public static string serializeState(Vallavan.Prism.ViewModel.OutlineFilterState state)
	{
		Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode obsoleteState = state.ObsoleteState;
		// Writes the flag as 0 or 1 because parseState treats only the exact text "1" as true.
		int hideExternal = state.HideExternalObjects ? 1 : 0;
		string[] o = new string[]
		{
			"hide=",
			names<Vallavan.Prism.ViewModel.OutlineFilterType>(state.OutlineTypesToHide),
			";access=",
			names<Vallavan.Prism.ViewModel.ProcedureAccess>(state.AccessToHide),
			";obsolete=",
			obsoleteState.ToString(),
			";ext=",
			hideExternal.ToString(null, CultureInfo.InvariantCulture)
		};
		return string.Concat(o);
	}

	public static Vallavan.Prism.ViewModel.OutlineFilterState parseState(string text)
	{
		Vallavan.Prism.ViewModel.OutlineFilterState result = OutlineFilterStateModule.defaults;
		// Empty segments are dropped, so a doubled or trailing ';' does no harm.
		string[] array = text.Split(';', StringSplitOptions.RemoveEmptyEntries);
		for (int num = 0; num < array.Length; num++)
		{
			string parameter = array[num];
			// Splits only at the first '=', so a value may itself contain '='. A segment with no
			// '=' has length 1 and is skipped.
			string[] array2 = parameter.Split('=', 2, StringSplitOptions.None);
			if (array2 is { } && array2.Length == 2)
			{
				string value = array2[1];
				// Each recognised key rebuilds the state from the previous one and changes only
				// its own field. Unknown keys are ignored, and if a key repeats, its last value
				// wins.
				Vallavan.Prism.ViewModel.OutlineFilterState _arg = result;
				if (string.Equals(array2[0], "hide"))
				{
					result = new OutlineFilterState(parseList<Vallavan.Prism.ViewModel.OutlineFilterType>(typesByName, value), _arg.AccessToHide, _arg.ObsoleteState, _arg.HideExternalObjects);
				}
				else if (string.Equals(array2[0], "access"))
				{
					result = new OutlineFilterState(_arg.OutlineTypesToHide, parseList<Vallavan.Prism.ViewModel.ProcedureAccess>(accessByName, value), _arg.ObsoleteState, _arg.HideExternalObjects);
				}
				else if (string.Equals(array2[0], "obsolete"))
				{
					// If the text is not a valid enum name, the previous obsolete mode is kept.
					if (Enum.TryParse<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode>(value, out var obsoleteStateFilterMode))
					{
						result = new OutlineFilterState(_arg.OutlineTypesToHide, _arg.AccessToHide, obsoleteStateFilterMode, _arg.HideExternalObjects);
					}
				}
				else if (string.Equals(array2[0], "ext"))
				{
					// Any value other than exactly "1", such as "true" or "0", sets the flag to
					// false.
					result = new OutlineFilterState(_arg.OutlineTypesToHide, _arg.AccessToHide, _arg.ObsoleteState, string.Equals(value, "1"));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Reads every "key:state" entry into a map. Null text gives an empty map.
	/// </summary>
	public static FSharpMap<string, Vallavan.Prism.ViewModel.OutlineFilterState> parse(string text)
	{
		if (text is null)
		{
			return MapModule.Empty<string, Vallavan.Prism.ViewModel.OutlineFilterState>();
		}
		string[] array = text.Split('|', StringSplitOptions.RemoveEmptyEntries);
		// EntryParser returns None for malformed entries, and Choose drops them. When keys repeat,
		// Map.ofSeq keeps the last entry.
		return MapModule.OfSeq<string, Vallavan.Prism.ViewModel.OutlineFilterState>(SeqModule.Choose<string, Tuple<string, Vallavan.Prism.ViewModel.OutlineFilterState>>(OutlineFilterStateModule.EntryParser.Instance, array));
	}

	public static string serialize(FSharpMap<string, Vallavan.Prism.ViewModel.OutlineFilterState> states)
	{
		// Writes the entries in the map's sorted key order. A key that contains ':' or '|' would
		// not come back unchanged from parse, because parse splits on those characters.
		return string.Join("|", states.ToList().Select(kv => kv.Key+":"+serializeState(kv.Value)));
	}

	internal sealed partial class AccessNamePair : FSharpFunc<ProcedureAccess, Tuple<string, ProcedureAccess>>
	{
		internal AccessNamePair()
		{
		}

		/// <summary>
		/// The function holds no state, so one shared instance is reused.
		/// </summary>
		internal static readonly AccessNamePair Instance = new AccessNamePair();
	}

	internal sealed class PlainString<T> : FSharpFunc<T, string>
	{
		internal PlainString()
		{
		}

		/// <summary>
		/// Turns a value into text for the names list without depending on the current culture.
		/// </summary>
		public override string Invoke(T value)
		{
			object obj = value;
			// Formattable values such as numbers and enums are formatted with the invariant
			// culture and the default format. A null result becomes "".
			IFormattable formattable =
				obj as IFormattable;
			if (formattable is { })
			{
				return formattable.ToString((string)null, CultureInfo.InvariantCulture) ?? "";
			}
			// A null value gives an empty string instead of throwing on the ToString call below.
			if (obj is null)
			{
				return "";
			}
			return value.ToString() ?? "";
		}

		internal static readonly OutlineFilterStateModule.PlainString<T> Instance = new OutlineFilterStateModule.PlainString<T>();
	}

	internal sealed partial class NameLookup<T> : FSharpFunc<string, FSharpOption<T>>
	{
		internal NameLookup(FSharpMap<string, T> lookup)
		{
			this.lookup = lookup;
		}

		/// <summary>
		/// The name-to-value map captured when the lookup is created.
		/// </summary>
		public FSharpMap<string, T> lookup;
	}

	internal sealed class EntryParser : FSharpFunc<string, FSharpOption<Tuple<string, OutlineFilterState>>>
	{
		internal EntryParser()
		{
		}

		/// <summary>
		/// Parses one "key:state" entry for parse. For example, "main:ext=1" gives ("main", the
		/// default state with the external flag set).
		/// </summary>
		public override FSharpOption<Tuple<string, 
			OutlineFilterState>> Invoke(string entry)
		{
			// Splits at the first ':' only, so the state part may contain ':'.
			string[] array = entry.Split(':', 2, StringSplitOptions.None);
			if (array is { } && array.Length == 2)
			{
				string text = array[1];
				string text2 = array[0];
				// An entry with an empty key, such as ":ext=1", is rejected.
				if (text2.Length > 0)
				{
					return FSharpOption<Tuple<string, OutlineFilterState>>.Some(Tuple.Create(text2, OutlineFilterStateModule.parseState(text)));
				}
			}
			// A null FSharpOption stands for None, which Choose treats as "skip this entry".
			return null;
		}

		internal static readonly OutlineFilterStateModule.EntryParser Instance = new OutlineFilterStateModule.EntryParser();
	}

	internal sealed class EntrySerializer : FSharpFunc<KeyValuePair<string, OutlineFilterState>, string>
	{
		internal EntrySerializer()
		{
		}

		/// <summary>
		/// Produces the same "key:state" form that serialize writes inline and that EntryParser
		/// reads back.
		/// </summary>
		public override string Invoke(KeyValuePair<string, OutlineFilterState> kv)
		{
			return kv.Key + ":" +
				   OutlineFilterStateModule.serializeState(kv.Value);
		}

		internal static readonly OutlineFilterStateModule.EntrySerializer Instance = new OutlineFilterStateModule.EntrySerializer();
	}
}
