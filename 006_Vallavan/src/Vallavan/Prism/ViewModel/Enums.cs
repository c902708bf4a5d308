/*
 * Maps two settings types to and from their display labels. For each type, const label strings
 * feed a cached immutable array and an F# list of labels; tryParse turns stored or typed text back
 * into a value by case-insensitive whole-string comparison, returning None when nothing matches,
 * and toString goes the other way. ImmediateInsightButtonStyleSetting adds contains, which treats
 * IconAndName as covering both Icon and Name. The classes hold only read-only static state, set up
 * once when each type is first used.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel
{
    [Microsoft.FSharp.Core.RequireQualifiedAccess()]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class TextSearchKindSetting
    {
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal const string StringWithWildcardsString = "String with Wildcards";

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal const string SubstringWithWildcardsString = "Substring with Wildcards";

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal const string CharacterSequenceString = "Character Sequence";

        /// <summary>
        /// Static fields initialize in textual order, so this array must be declared before
        /// allStringList, which enumerates it; if the two were swapped, ListModule.OfSeq would see
        /// an uninitialized ImmutableArray and the type initializer would fail.
        /// </summary>
        private static readonly ImmutableArray<string> allStrings = ImmutableArray.Create(SubstringWithWildcardsString, CharacterSequenceString);

        /// <summary>
        /// Built once from allStrings in the same order, so the F# list and the array agree without
        /// being rebuilt on each call.
        /// </summary>
        private static readonly FSharpList<string> allStringList = ListModule.OfSeq(allStrings);

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static System.Collections.Immutable.ImmutableArray<string> AllStrings
        {
            get
            {
                return allStrings;
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Microsoft.FSharp.Collections.FSharpList<string> AllStringList
        {
            get
            {
                return allStringList;
            }
        }

        /// <summary>
        /// Comparison ignores case, so "character sequence" and "Character Sequence" both parse.
        /// Returns null (F# None) for any other text, null included.
        /// </summary>
        public static Microsoft.FSharp.Core.FSharpOption<Vallavan.Basis.TextSearchKind> tryParse(string literal)
        {
            // Whole-string equality, not a prefix or substring test: "Substring with Wildcards"
            // matches only this branch and never the "String with Wildcards" one, so the order of
            // the three checks does not change any result.
            if (string.Equals(Prism.ViewModel.TextSearchKindSetting.SubstringWithWildcardsString, literal, StringComparison.OrdinalIgnoreCase)) {
                return FSharpOption<Vallavan.Basis.TextSearchKind>.Some(Vallavan.Basis.TextSearchKind.SubstringWithWildcards);
            } else {
                if (string.Equals(Prism.ViewModel.TextSearchKindSetting.CharacterSequenceString, literal, StringComparison.OrdinalIgnoreCase)) {
                    return FSharpOption<Vallavan.Basis.TextSearchKind>.Some(Vallavan.Basis.TextSearchKind.CharacterSequence);
                } else if (string.Equals(Prism.ViewModel.TextSearchKindSetting.StringWithWildcardsString, literal, StringComparison.OrdinalIgnoreCase)) {
                    return FSharpOption<Vallavan.Basis.TextSearchKind>.Some(Vallavan.Basis.TextSearchKind.StringWithWildcards);
                } else {
                    return null;
                }
            }
        }

        public static string toString(Vallavan.Basis.TextSearchKind source)
        {
            // Dispatches on the union's Tag: 0 gives "String with Wildcards", 1 gives "Substring
            // with Wildcards", and any other tag falls into default, so a further case would be
            // rendered as "Character Sequence" instead of failing.
            switch (source.Tag) {
                case 0:
                    return Prism.ViewModel.TextSearchKindSetting.StringWithWildcardsString;
                case 1:
                    return Prism.ViewModel.TextSearchKindSetting.SubstringWithWildcardsString;
                default:
                    return Prism.ViewModel.TextSearchKindSetting.CharacterSequenceString;
            }
        }
    }

    [Microsoft.FSharp.Core.RequireQualifiedAccess()]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class ImmediateInsightButtonStyleSetting
    {
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal const string IconString = "Icon";

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal const string NameString = "Name";

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal const string IconAndNameString = "Icon and Name";

        /// <summary>
        /// Lists Icon, Name and Icon and Name in that order; the same initializer-order rule
        /// applies to allStringList just below.
        /// </summary>
        private static readonly ImmutableArray<string> allStrings = ImmutableArray.Create(IconString, NameString, IconAndNameString);

        private static readonly FSharpList<string> allStringList = ListModule.OfSeq(allStrings);

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static System.Collections.Immutable.ImmutableArray<string> AllStrings
        {
            get
            {
                return allStrings;
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Microsoft.FSharp.Collections.FSharpList<string> AllStringList
        {
            get
            {
                return allStringList;
            }
        }

        /// <summary>
        /// Answers whether style source includes the part named by value: IconAndName includes
        /// Icon, Name and itself, while Icon and Name each include only themselves. For example,
        /// contains(IconAndName, Icon) is true but contains(Icon, IconAndName) is false, so
        /// argument order matters.
        /// </summary>
        public static bool contains(Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle source, Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle value)
        {
            // The outer switch is on value, so an undefined value throws MatchFailureException,
            // while an undefined source only reaches an inner default and yields false.
            switch (value) {
                case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Icon:
                    switch (source) {
                        case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Icon:
                        case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.IconAndName:
                            return true;
                        default:
                            return false;
                    }
                case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Name:
                    switch (source) {
                        case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Name:
                        case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.IconAndName:
                            return true;
                        default:
                            return false;
                    }
                case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.IconAndName:
                    switch (source) {
                        case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.IconAndName:
                            return true;
                        default:
                            return false;
                    }
                default:
                    // F#'s MatchFailureException carries the source file, line and column of the
                    // unmatched case; it is reached by a value outside the three defined styles,
                    // such as an integer cast to the enum.
                    throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Enums.fs", 32, 14);
            }
        }

        public static Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle> tryParse(string literal)
        {
            // Each label is tested with ordinal case-insensitive equality against the full
            // literal, so "icon and name" parses to IconAndName while "Icon" alone never matches
            // that label; null matches nothing and returns None.
            if (string.Equals(Prism.ViewModel.ImmediateInsightButtonStyleSetting.IconString, literal, StringComparison.OrdinalIgnoreCase)) {
                return FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle>.Some(Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Icon);
            } else {
                if (string.Equals(Prism.ViewModel.ImmediateInsightButtonStyleSetting.NameString, literal, StringComparison.OrdinalIgnoreCase)) {
                    return FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle>.Some(Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Name);
                } else {
                    if (string.Equals(Prism.ViewModel.ImmediateInsightButtonStyleSetting.IconAndNameString, literal, StringComparison.OrdinalIgnoreCase)) {
                        return FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle>.Some(Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.IconAndName);
                    } else {
                        // null is how F# represents None for an option, so callers must check for
                        // it before reading Value.
                        return null;
                    }
                }
            }
        }

        public static string toString(Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle source)
        {
            // Returns exactly the labels tryParse accepts, so tryParse(toString(x)) gives back
            // Some x for each of the three defined styles.
            switch (source) {
                case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Icon:
                    return Prism.ViewModel.ImmediateInsightButtonStyleSetting.IconString;
                case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Name:
                    return Prism.ViewModel.ImmediateInsightButtonStyleSetting.NameString;
                case Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.IconAndName:
                    return Prism.ViewModel.ImmediateInsightButtonStyleSetting.IconAndNameString;
                default:
                    // An out-of-range enum value throws here instead of producing a label, the
                    // same way contains does.
                    throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Enums.fs", 50, 14);
            }
        }
    }
}
