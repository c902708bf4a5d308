/*
 * Describes one on-screen element with eleven values. These are its type, name and automation id,
 * optional text and optional bounds as a WPF Rect, an enabled flag, three optional flags for
 * checked, expanded and selected, and whether it has a tooltip or a context menu. The constructor
 * stores every value as given in a field, and the read-only properties expose those fields.
 * Equality and hashing go field by field. Strings are compared ordinally with string.Equals, and
 * options and the Rect are compared either through object.Equals or through a comparer the caller
 * supplies.
 */
namespace Vallavan.Prism
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Microsoft.FSharp.Core;

    
    /// <summary>
    /// The CompilationMapping attributes mark this as an F# record, so F# code sees the properties
    /// as record fields in the order given by each property's index.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ElementDescription: IEquatable<ElementDescription>,
                                                        System.Collections.IStructuralEquatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _automationId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> _text;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<Rect> _bounds;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _isEnabled;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<bool> _isChecked;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<bool> _isExpanded;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<bool> _isSelected;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _hasToolTip;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _hasContextMenu;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ElementDescription))]
        public ElementDescription(
            string type,
            string name,
            string automationId,
            FSharpOption<string> text,
            FSharpOption<Rect> bounds,
            bool isEnabled,
            FSharpOption<bool> isChecked,
            FSharpOption<bool> isExpanded,
            FSharpOption<bool> isSelected,
            bool hasToolTip,
            bool hasContextMenu
        )
        {
            // No argument is checked, so null strings are accepted. Hashing maps a null string to
            // 0, and string.Equals treats two nulls as equal.
            this._type = type;
            this._name = name;
            this._automationId = automationId;
            this._text = text;
            this._bounds = bounds;
            this._isEnabled = isEnabled;
            this._isChecked = isChecked;
            this._isExpanded = isExpanded;
            this._isSelected = isSelected;
            this._hasToolTip = hasToolTip;
            this._hasContextMenu = hasContextMenu;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        [DebuggerNonUserCode]
        public string Type => this._type;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        [DebuggerNonUserCode]
        public string Name => this._name;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        [DebuggerNonUserCode]
        public string AutomationId => this._automationId;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        [DebuggerNonUserCode]
        public FSharpOption<string> Text => this._text;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        [DebuggerNonUserCode]
        public FSharpOption<Rect> Bounds => this._bounds;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        [DebuggerNonUserCode]
        public bool IsEnabled => this._isEnabled;

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        [DebuggerNonUserCode]
        public FSharpOption<bool> IsChecked => this._isChecked;

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        [DebuggerNonUserCode]
        public FSharpOption<bool> IsExpanded => this._isExpanded;

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        [DebuggerNonUserCode]
        public FSharpOption<bool> IsSelected => this._isSelected;

        [CompilationMapping(SourceConstructFlags.Field, 9)]
        [DebuggerNonUserCode]
        public bool HasToolTip => this._hasToolTip;

        [CompilationMapping(SourceConstructFlags.Field, 10)]
        [DebuggerNonUserCode]
        public bool HasContextMenu => this._hasContextMenu;

        /// <summary>
        /// The F# "%+A" format prints the record with each field labelled by its name.
        /// </summary>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<ElementDescription, string>,
                                 Unit,
                                 string,
                                 string>("%+A")
            ).Invoke(this);

        /// <summary>
        /// A None option is null and hashes to 0 without calling comp.
        /// </summary>
        private static int HashOf(object value, System.Collections.IEqualityComparer comp) =>
            value == null ? 0 : comp.GetHashCode(value);

        /// <summary>
        /// Two nulls count as equal and one null against a value does not. Otherwise comp decides.
        /// </summary>
        private static bool AreEqual(object left, object right, System.Collections.IEqualityComparer comp) =>
            left == null ? right == null : right != null && comp.Equals(left, right);

        public int GetHashCode(
            System.Collections.IEqualityComparer comp
        )
        {
            if (this is null)
            {
                return 0;
            }
            else
            {
                var num = 0;
                // Fields are mixed in reverse of declaration order: _hasContextMenu first, _type
                // last. Each step adds the field's hash to the previous value shifted left by 6
                // plus the previous value shifted right by 2, so the order affects the result.
                // Example: with _hasContextMenu true and num starting at 0, num = -1640531527 + (1
                // + 0 + 0) = -1640531526.
                num = -1640531527 + ((this._hasContextMenu ? 1 : 0) + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((this._hasToolTip ? 1 : 0) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (HashOf(this._isSelected, comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (HashOf(this._isExpanded, comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (HashOf(this._isChecked, comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((this._isEnabled ? 1 : 0) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (HashOf(this._bounds, comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (HashOf(this._text, comp) + ((num << 6) + (num >> 2)));
                // The three string fields use string.GetHashCode directly, not comp.
                num = -1640531527 + ((this._automationId == null
                                        ? 0
                                        : this._automationId.GetHashCode()) + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((this._name == null
                                        ? 0
                                        : this._name.GetHashCode()) + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((this._type == null
                                        ? 0
                                        : this._type.GetHashCode()) + ((num << 6) + (num >> 2)));
                return num;
            }
        }

        /// <summary>
        /// Passes the F# generic equality comparer, which only reaches the option and Rect fields
        /// through HashOf.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// _type is compared first and then _name, and a mismatch in either returns false at once.
        /// The remaining fields are checked left to right and stop at the first difference. Options
        /// and bounds go through AreEqual with comp, and the bools are compared directly.
        /// </summary>
        public bool Equals(
            ElementDescription obj, System.Collections.IEqualityComparer comp
        ) =>
            this is null
                ? obj is null
                : obj is null
                    ? false
                    : string.Equals(this._type, obj._type)
                        ? string.Equals(this._name, obj._name)
                            ? string.Equals(this._automationId, obj._automationId)
                              && AreEqual(this._text, obj._text, comp)
                              && AreEqual(this._bounds, obj._bounds, comp)
                              && this._isEnabled == obj._isEnabled
                              && AreEqual(this._isChecked, obj._isChecked, comp)
                              && AreEqual(this._isExpanded, obj._isExpanded, comp)
                              && AreEqual(this._isSelected, obj._isSelected, comp)
                              && this._hasToolTip == obj._hasToolTip
                              && this._hasContextMenu == obj._hasContextMenu
                            : false
                        : false;

        /// <summary>
        /// Returns false for null or for any object that is not an ElementDescription.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) =>
            obj is ElementDescription descriptionOther
            && this.Equals(descriptionOther, comp);

        /// <summary>
        /// Compares in the same order as the comparer overload. The option and bounds fields use
        /// object.Equals, which returns true for two nulls and otherwise uses the first value's own
        /// Equals.
        /// </summary>
        public bool Equals(ElementDescription obj) =>
            this is null
                ? obj is null
                : obj is null
                    ? false
                    : string.Equals(this._type, obj._type)
                        ? string.Equals(this._name, obj._name)
                          && string.Equals(this._automationId, obj._automationId)
                          && object.Equals(this._text, obj._text)
                          && object.Equals(this._bounds, obj._bounds)
                          && this._isEnabled == obj._isEnabled
                          && object.Equals(this._isChecked, obj._isChecked)
                          && object.Equals(this._isExpanded, obj._isExpanded)
                          && object.Equals(this._isSelected, obj._isSelected)
                          && this._hasToolTip == obj._hasToolTip
                          && this._hasContextMenu == obj._hasContextMenu
                        : false;
        
        public sealed override bool Equals(object obj) => obj is ElementDescription descriptionOther && this.Equals(descriptionOther);
    }
}
