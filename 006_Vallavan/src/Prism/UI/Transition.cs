using System.Collections.Generic;

namespace Prism.UI {
	/// <summary>One transition descriptor resolved from a <c>transition-*</c> declaration.</summary>
	/// <param name="Property">Lowercased CSS property name, or "all".</param>
	/// <param name="Duration">Duration in milliseconds (0 = no animation; snap).</param>
	/// <param name="Delay">Delay in milliseconds.</param>
	/// <param name="TimingFunction">Easing name.</param>
	public readonly record struct TransitionDesc(string Property, float Duration, float Delay, string TimingFunction) {
		/// <summary>True when this descriptor covers rendered property <paramref name="p"/>. Shorthand names also cover
		/// their sub-properties (padding covers PaddingTop etc, border-color covers BorderLeftColor, border-width covers
		/// BorderLeftWidth, border-radius covers BorderTopLeftRadius, inset covers Left/Top/Right/Bottom).</summary>
		public bool Covers(StyleProperty p) {
			if (Property == "all")
				return true;
			return Aliases(Property, p);
		}

		static bool Aliases(string name, StyleProperty p) {
			var info = StylePropertyInfo.Get(p);
			if (info.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase))
				return true;
			switch (name) {
				case "margin":
				case "padding":
					return info.Name.StartsWith(name + "-", System.StringComparison.OrdinalIgnoreCase);
				case "inset":
					return p is StyleProperty.Left or StyleProperty.Top or StyleProperty.Right or StyleProperty.Bottom;
				case "border-radius":
					return info.Name.EndsWith("-radius", System.StringComparison.OrdinalIgnoreCase);
				case "border-color":
					return info.Name.EndsWith("-color", System.StringComparison.OrdinalIgnoreCase) && info.Name.StartsWith("border-", System.StringComparison.OrdinalIgnoreCase);
				case "border-width":
					return info.Name.EndsWith("-width", System.StringComparison.OrdinalIgnoreCase) && info.Name.StartsWith("border-", System.StringComparison.OrdinalIgnoreCase);
				case "border":
					return info.Name.StartsWith("border-", System.StringComparison.OrdinalIgnoreCase) && !info.Name.EndsWith("-radius", System.StringComparison.OrdinalIgnoreCase);
				case "background":
					return info.Name.StartsWith("background-", System.StringComparison.OrdinalIgnoreCase);
				case "color":
					return p == StyleProperty.FontColor;
				case "transform-origin":
					return p == StyleProperty.TransformOriginX || p == StyleProperty.TransformOriginY;
				case "background-size":
					return p == StyleProperty.BackgroundSizeX || p == StyleProperty.BackgroundSizeY;
				case "background-position":
					return p == StyleProperty.BackgroundPositionX || p == StyleProperty.BackgroundPositionY;
				case "gap":
					return p == StyleProperty.RowGap || p == StyleProperty.ColumnGap;
				default:
					return false;
			}
		}
	}

	/// <summary>Ordered list of transition descriptors; later entries override earlier ones.</summary>
	public sealed class TransitionList {
		public TransitionList(List<TransitionDesc> items, List<TransitionFields>? fields = null) {
			Items  = items;
			Fields = fields;
		}
		public List<TransitionDesc> Items { get; }

		/// <summary>Items.Count-parallel flags record which fields of the
		/// corresponding descriptor were explicitly set by the author. null = every
		/// field is explicit.</summary>
		public List<TransitionFields>? Fields { get; }

		/// <summary>Field-presence overlay: positions covered by `above` fold
		/// in field-by-field; positions beyond `above.Items.Count` are inherited
		/// unchanged from `below`. When `above.Fields` is null, `above` replaces
		/// `below` entirely.</summary>
		public static TransitionList Overlay(TransitionList? below, TransitionList above) {
			// A list without field flags, or with nothing beneath it, is returned as is, so the
			// result may be the same instance as `above`.
			if (above.Fields == null || below == null) {
				return above;
			}
			var items  = new List<TransitionDesc>(below.Items);
			// A null Fields list on below means every field is explicit, and it stays null so that
			// meaning carries into the result.
			var fields = below.Fields != null ? new List<TransitionFields>(below.Fields) : null;
			for (int i = 0; i < above.Items.Count; i++) {
				if (items.Count <= i) {
					// Below shorter than above at this slot: pad with a no-op
					// descriptor (zero duration) so the fold target exists.
					items.Add(new TransitionDesc("all", 0, 0, "ease"));
					fields?.Add(default);
				}
				// above.Fields is indexed by position, so it must hold at least above.Items.Count
				// entries or this throws.
				var f = above.Fields[i];
				var a = above.Items[i];
				var t = items[i];
				if ((f & TransitionFields.Property) != 0) {
					t = t with { Property = a.Property };
				}
				if ((f & TransitionFields.Duration) != 0) {
					t = t with { Duration = a.Duration };
				}
				if ((f & TransitionFields.Delay) != 0) {
					t = t with { Delay = a.Delay };
				}
				if ((f & TransitionFields.TimingFunction) != 0) {
					t = t with { TimingFunction = a.TimingFunction };
				}
				items[i] = t;
				if (fields != null) {
					// Presence flags accumulate, so a field set at any layer stays marked as
					// explicit for the layers above it.
					fields[i] |= f;
				}
			}
			return new TransitionList(items, fields);
		}

		/// <summary>Returns the last parsed descriptor that covers property <paramref name="p"/>.</summary>
		public bool TryGet(StyleProperty p, out TransitionDesc desc) {
			// The search runs from the end so a later descriptor wins; for "opacity, all 1s" any
			// property resolves to the trailing "all" entry.
			for (int i = Items.Count - 1; i >= 0; i--) {
				if (Items[i].Covers(p)) {
					desc = Items[i];
					return true;
				}
			}
			desc = default;
			return false;
		}

		/// <summary>Parses a CSS declaration of the form <c>transition</c>, <c>transition-property</c>,
		/// <c>transition-duration</c>, <c>transition-delay</c>, or <c>transition-timing-function</c>
		/// against an existing parsed list (for stacked rules). Returns a new list, or null on error.</summary>
		public static TransitionList? Parse(string property, string value, TransitionList? existing) {
			var items  = existing != null ? new List<TransitionDesc>(existing.Items) : new List<TransitionDesc>();
			var fields = existing == null ? new List<TransitionFields>() : (existing.Fields != null ? new List<TransitionFields>(existing.Fields) : null);
			if (property == "transition") {
				// The shorthand discards every earlier descriptor and records no field flags, so a
				// later overlay replaces the whole list.
				items.Clear(); // shorthand overrides listed transitions
				if (value.Trim().Equals("none", System.StringComparison.OrdinalIgnoreCase))
					return new TransitionList(items); // empty list = no transitions
				foreach (var part in StyleParsing.SplitTopLevel(value, ',')) {
					var d = ParseOne(part);
					if (d == null) return null;
					items.Add(d.Value);
				}
				return new TransitionList(items);
			}

			// Longhand: each comma-separated value applies to the transition at the
			// same index; missing slots are padded with defaults.
			var vals = StyleParsing.SplitTopLevel(value, ',').ToArray();
			for (int i = 0; i < vals.Length; i++) {
				// With "transition-duration: 1s, 2s" over a one-entry list, slot 1 is padded with
				// ("all", 0, 0, "ease") before its duration is set.
				if (items.Count <= i) {
					items.Add(new TransitionDesc("all", 0, 0, "ease"));
					fields?.Add(default); // padding slot is not author-set
				}
				var item = items[i];
				TransitionFields field;
				switch (property) {
					case "transition-property":
						item = item with { Property = StyleSheetParser.GetPropertyFromAlias(vals[i].ToLowerInvariant()) };
						field = TransitionFields.Property;
						break;
					case "transition-duration": {
						var p = new Parse(vals[i], "nofile");
						// An unreadable time leaves the old duration but still marks it as
						// author-set.
						if (p.TryReadTime(out var d))
							item = item with { Duration = d };
						field = TransitionFields.Duration;
						break;
					}
					case "transition-delay": {
						var p = new Parse(vals[i], "nofile");
						if (p.TryReadTime(out var d))
							item = item with { Delay = d };
						field = TransitionFields.Delay;
						break;
					}
					case "transition-timing-function":
						item = item with { TimingFunction = vals[i] };
						field = TransitionFields.TimingFunction;
						break;
					// Any other property name makes the whole declaration invalid.
					default: return null;
				}
				items[i] = item;
				if (fields != null) {
					fields[i] |= field;
				}
			}
			return new TransitionList(items, fields);
		}

		static TransitionDesc? ParseOne(string value) {
			var p = new Parse(value, "nofile").SkipWhitespaceAndNewlines();
			string prop = "all";
			// The first token is probed on a copy so that reading a time does not consume it when
			// it turns out to be a property name.
			var probe   = p;
			if (!probe.TryReadTime(out _)) {
				// first token could be a property name
				prop = StyleSheetParser.GetPropertyFromAlias(p.ReadWord().ToLowerInvariant());
				p = p.SkipWhitespaceAndNewlines();
				// A bare property name such as "opacity" gives a zero duration, which snaps with
				// no animation.
				if (p.IsEnd)
					return new TransitionDesc(prop, 0, 0, "ease");
			}
			if (!p.TryReadTime(out float dur))
				return null;
			float del = 0;
			string ease = "ease";
			p = p.SkipWhitespaceAndNewlines();
			if (p.IsEnd)
				return new TransitionDesc(prop, dur, del, ease);
			// The second time before the easing is the delay, as in "opacity 1s 0.5s linear".
			if (p.TryReadTime(out var d2)) {
				del = d2;
				p   = p.SkipWhitespaceAndNewlines();
			}
			if (!p.IsEnd) {
				ease = p.ReadWord();
				p    = p.SkipWhitespaceAndNewlines();
				// A time after the easing is also taken as the delay, as in "opacity 1s linear
				// 0.5s"; it replaces any delay read earlier.
				if (!p.IsEnd && p.TryReadTime(out var d3))
					del = d3;
			}
			return new TransitionDesc(prop, dur, del, ease);
		}
	}
}
