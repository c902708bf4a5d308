/*
 * Builds a WPF TextBlock that shows one label's text, its translation and small icons for its
 * attributes, all driven by an Options value. format reads the optional LabelAttributes (locked,
 * max length, comment) and resolves at most one translation from the candidates. It then picks
 * either that translation or the source text to show. format_label_comment adds the icons first,
 * format_label_text then adds the text runs and wires the click actions, and
 * format_label_text_attributes runs last. ShowText, TextUse and TextVariableSuffix are union-style
 * types whose equality, hashing and ordering go by an integer Tag, and the icon font is cached in
 * one static property shared by all calls.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.Index.Xliff;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.ViewModel;
using Vallavan.Services;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;
using ApplicationWindowExtensions = Vallavan.Prism.ApplicationWindowExtensions;
using StringExtensions = Vallavan.Basis.StringExtensions;
using SkinExtensions = Vallavan.Prism.SkinExtensions;
using WpfHelperExtensions = Vallavan.Prism.WpfHelperExtensions;

namespace Vallavan.Prism;

#nullable enable
/// <summary>
/// Handles the visual formatting of a label text type (<see cref="Vallavan.Syntax.LabelAttributes"/>).
/// </summary>
[RequireQualifiedAccess]
public static partial class LabelFormatter
{
#region Options

    /// <summary>
    /// See <see cref="LabelFormatter.format(Options)"/>.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    public sealed class Options
    {
        /// <summary>
        /// Creates an instance of this type.
        /// </summary>
        /// <param name="workspace">The workspace that manages the click subscriptions of the label.</param>
        /// <param name="translationId">The translation id of the label.</param>
        /// <param name="sourceText">The source text of the label.</param>
        /// <param name="attributes">Optional <see cref="LabelAttributes"/>.</param>
        /// <param name="isTranslating">If <see langword="true"/>, the translation of the label is shown when one is found.</param>
        /// <param name="translations">Candidate translations of the label.</param>
        /// <param name="sourceLanguage">The <see cref="LanguageTag"/> of the <paramref name="sourceText"/>.</param>
        /// <param name="targetLanguage">The optional <see cref="LanguageTag"/> of the translation.</param>
        /// <param name="showText">How much of the label text to show.</param>
        /// <param name="showAttributes">If <see langword="true"/>, show visual indicators of the <paramref name="attributes"/>.</param>
        /// <param name="textUse">Where the text is used.</param>
        public Options(
            IMemorySafeWorkspaceService workspace,
            TranslationId translationId,
            string sourceText,
            FSharpOption<LabelAttributes> attributes, bool isTranslating,
            System.ReadOnlyMemory<global::System.Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>> translations,
            LanguageTag sourceLanguage, FSharpValueOption<LanguageTag> targetLanguage,
            LabelFormatter.ShowText showText, bool showAttributes, LabelFormatter.TextUse textUse)
        {
            // The constructor only assigns its arguments and checks none of them, so any rule on
            // the inputs is left to format and the code it calls.
            Workspace = workspace;
            TranslationId = translationId;
            SourceText = sourceText;
            Attributes = attributes;
            IsTranslating = isTranslating;
            Translations = translations;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            ShowText = showText;
            ShowAttributes = showAttributes;
            TextUse = textUse;
        }

        /// <summary>
        /// Every property is get-only, so an Options is fixed once built and one instance can be
        /// passed to format repeatedly. Attributes is an F# option in which null means none, and
        /// format tests it with != null before reading Value.
        /// </summary>
        public IMemorySafeWorkspaceService Workspace { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public TranslationId TranslationId { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public string SourceText { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public FSharpOption<LabelAttributes> Attributes { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public bool IsTranslating { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public System.ReadOnlyMemory<global::System.Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>> Translations { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public LanguageTag SourceLanguage { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public FSharpValueOption<LanguageTag> TargetLanguage { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public ShowText ShowText { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public bool ShowAttributes { [global::System.Diagnostics.DebuggerNonUserCode] get; }
        public TextUse TextUse { [global::System.Diagnostics.DebuggerNonUserCode] get; }

        /// <summary>
        /// Builds a diagnostic string by plain concatenation, so each part appears through its own
        /// ToString. Translations therefore prints as the ReadOnlyMemory description with its
        /// length, not as its elements.
        /// </summary>
        public override string ToString() => "Options { Workspace = " + Workspace
            + "; TranslationId = " + TranslationId
            + "; SourceText = " + SourceText
            + "; Attributes = " + Attributes
            + "; IsTranslating = " + IsTranslating
            + "; Translations = " + Translations
            + "; SourceLanguage = " + SourceLanguage
            + "; TargetLanguage = " + TargetLanguage
            + "; ShowText = " + ShowText
            + "; ShowAttributes = " + ShowAttributes
            + "; TextUse = " + TextUse + " }";
    }

#endregion

#region ShowText Options

    /// <summary>
    /// Indicates how to show the label.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    public abstract class ShowText : System.IEquatable<ShowText>, global::System.Collections.IStructuralEquatable, global::System.IComparable<ShowText>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Do not show the label text.
        /// </summary>
        public static ShowText Empty => ShowText._unique_Empty;

        /// <summary>
        /// Show the label text cropped to <see cref="Cropped.maxLength"/> characters.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Cropped : ShowText
        {
            /// <summary>
            /// The width limit for the shown text. format_label_text crops only when the text is
            /// longer than this, and it clamps a negative value to zero before slicing.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _maxLength;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Cropped(int _maxLength) { this._maxLength = _maxLength; }
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public int maxLength { [global::System.Diagnostics.DebuggerNonUserCode] get { return this._maxLength; } }
        }
        /// <summary>
        /// NewCropped is the only public way to make a Cropped value, because the Cropped
        /// constructor is internal. Empty and All are shared singletons instead.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static ShowText NewCropped(int _maxLength) => new ShowText.Cropped(_maxLength);

        /// <summary>
        /// Show all of the label text.
        /// </summary>
        public static ShowText All => ShowText._unique_All;
        /// <summary>
        /// _All carries no data. All always returns the single _unique_All instance, so a type test
        /// against _All identifies the case.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _All : ShowText
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal _All() { }
        }

        /// <summary>
        /// These tests go by runtime type. Tag maps the same three types to 0, 1 and 2 for
        /// ordering.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsEmpty => (object)this is ShowText._Empty;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsCropped => (object)this is ShowText.Cropped;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsAll => (object)this is ShowText._All;
        /// <summary>
        /// Empty and All are created once here, and every read of Empty or All returns the same
        /// object, so reference equality also holds for these two cases.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ShowText _unique_Empty = new ShowText._Empty();
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ShowText _unique_All = new ShowText._All();
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _Empty : ShowText
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal _Empty() { }
        }

        /// <summary>
        /// The internal constructor keeps outside code from adding further cases, so the three
        /// nested subclasses form the whole set.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ShowText() { }
        /// <summary>
        /// Tag checks _All first, then Cropped, and returns 0 for anything else. This gives Empty
        /// 0, Cropped 1 and All 2, and CompareTo and Equals compare by these numbers.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Tag
        {
            get
            {
                int result;
                if ((object)this is ShowText._All)
                {
                    result = 2;
                }
                else
                {
                    if ((object)this is ShowText.Cropped)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Feeds the DebuggerDisplay attribute through the F# structured "%+0.8A" format, while
        /// ToString below uses "%+A".
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.LabelFormatter.ShowText, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.LabelFormatter.ShowText, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.LabelFormatter.ShowText>("%+0.8A")).Invoke(this);

        public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.LabelFormatter.ShowText, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.LabelFormatter.ShowText, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.LabelFormatter.ShowText>("%+A")).Invoke(this);

        /// <summary>
        /// Orders values by Tag first, so Empty sorts before Cropped and Cropped before All, and
        /// two Cropped values sort by maxLength. A null argument sorts after this instance. For
        /// example, Empty against All gives 0 - 2 = -2, and Cropped 5 against Cropped 8 gives 0 - 1
        /// = -1.
        /// </summary>
        public int CompareTo(ShowText obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this.Tag;
                    int tag2 = obj.Tag;
                    int result;
                    if (tag == tag2)
                    {
                        LabelFormatter.ShowText.Cropped showText = this as LabelFormatter.ShowText.Cropped;
                        if (showText != null)
                        {
                            LabelFormatter.ShowText.Cropped cropped = showText;
                            LabelFormatter.ShowText.Cropped other = (LabelFormatter.ShowText.Cropped)obj;
                            int num = (int)cropped._maxLength;
                            int num2 = (int)other._maxLength;
                            // The two comparisons yield exactly -1, 0 or 1, so extreme lengths
                            // cannot overflow the way a plain num - num2 could.
                            result = ((num > num2) ? 1 : 0) - ((num < num2) ? 1 : 0);
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else
                    {
                        // Different cases compare by the difference of their tags, so the result
                        // can be -2 or 2 rather than just -1 or 1. Callers should test only the
                        // sign.
                        result = tag - tag2;
                    }

                    return result;
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// The argument is cast, so passing an object that is not a ShowText throws
        /// InvalidCastException instead of returning an order.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((ShowText)obj);

        /// <summary>
        /// Gives the same ordering as the typed overload, and the result does not depend on comp.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            ShowText showText = (ShowText)obj;
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this.Tag;
                    int tag2 = showText.Tag;
                    int result;
                    if (tag == tag2)
                    {
                        LabelFormatter.ShowText.Cropped showText2 = this as LabelFormatter.ShowText.Cropped;
                        if (showText2 != null)
                        {
                            LabelFormatter.ShowText.Cropped cropped = showText2;
                            LabelFormatter.ShowText.Cropped cropped2 = (LabelFormatter.ShowText.Cropped)showText;
                            int num = (int)cropped._maxLength;
                            int num2 = (int)cropped2._maxLength;
                            result = ((num > num2) ? 1 : 0) - ((num < num2) ? 1 : 0);
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else
                    {
                        result = tag - tag2;
                    }

                    return result;
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Cropped hashes its length mixed with a fixed seed. num is 1, so (num &lt;&lt; 6) + (num
        /// &gt;&gt; 2) is 64 + 0, and maxLength 40 hashes to -1640531527 + 104 = -1640531423. Empty
        /// and All hash to their tags, 0 and 2, which fits Equals because equal values share a
        /// case.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                if (this is LabelFormatter.ShowText.Cropped cropped)
                {
                    int num = 1;
                    return -1640531527 + (cropped._maxLength + ((num << 6) + (num >> 2)));
                }

                return this.Tag;
            }

            return 0;
        }

        /// <summary>
        /// Sealed so that no subclass can break the pairing with the sealed Equals at the end of
        /// the type.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Two values are equal when they are the same case and, for Cropped, have the same
        /// maxLength. Empty and All need no check beyond the matching tag.
        /// </summary>
        public bool Equals(ShowText obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this.Tag;
                    int tag2 = obj.Tag;
                    bool result;
                    if (tag == tag2)
                    {
                        LabelFormatter.ShowText.Cropped showText = this as LabelFormatter.ShowText.Cropped;
                        if (showText != null)
                        {
                            LabelFormatter.ShowText.Cropped left = showText;
                            LabelFormatter.ShowText.Cropped right = (LabelFormatter.ShowText.Cropped)obj;
                            result = (left._maxLength == right._maxLength);
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        result = false;
                    }

                    return result;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// obj as ShowText turns any other type into null, which then compares unequal to this
        /// instance instead of throwing.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) => this.Equals(obj as ShowText, comp);

        /// <summary>
        /// Follows the same rules as the comparer overload above, so both routes agree on which
        /// values are equal.
        /// </summary>
        public bool Equals(ShowText obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this.Tag;
                    int tag2 = obj.Tag;
                    bool result;
                    if (tag == tag2)
                    {
                        LabelFormatter.ShowText.Cropped showText = this as LabelFormatter.ShowText.Cropped;
                        if (showText != null)
                        {
                            LabelFormatter.ShowText.Cropped left = showText;
                            LabelFormatter.ShowText.Cropped right = (LabelFormatter.ShowText.Cropped)obj;
                            result = (left._maxLength == right._maxLength);
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        result = false;
                    }

                    return result;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// Sealed together with GetHashCode, so equal values always hash alike.
        /// </summary>
        public sealed override bool Equals(object obj) => this.Equals(obj as ShowText);
    }
#endregion

    /// <summary>
    /// An argument into <see cref="LabelFormatter.format(Options)"/>.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    public sealed class TextUse : System.IEquatable<TextUse>, global::System.Collections.IStructuralEquatable, global::System.IComparable<TextUse>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Message and Caption are singletons with tags 0 and 1, so Options.TextUse can only hold
        /// one of these two values.
        /// </summary>
        public static TextUse Message => TextUse._unique_Message;

        public static TextUse Caption => TextUse._unique_Caption;

        /// <summary>
        /// A single tag field tells the two cases apart inside one sealed class. Equality, hashing
        /// and ordering all read it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextUse _unique_Message = new TextUse(0);
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextUse _unique_Caption = new TextUse(1);

        /// <summary>
        /// The internal constructor means only the two static instances below exist outside this
        /// assembly.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal TextUse(int _tag) { this._tag = _tag; }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsMessage => this.Tag == 0;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsCaption => this.Tag == 1;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Tag => this._tag;

        [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay() =>
            global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextUse, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextUse, string>, global::Microsoft.FSharp.Core.Unit, string, string, LabelFormatter.TextUse>("%+0.8A")).Invoke(this);

        public override string ToString() =>
            global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextUse, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextUse, string>, global::Microsoft.FSharp.Core.Unit, string, string, LabelFormatter.TextUse>("%+A")).Invoke(this);

        /// <summary>
        /// Message sorts before Caption, so Message against Caption gives 0 - 1 = -1. A null
        /// argument sorts after this instance.
        /// </summary>
        public int CompareTo(TextUse obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            return obj == null ? 0 : -1;
        }

        /// <summary>
        /// The argument is cast, so a value of another type throws InvalidCastException instead of
        /// returning an order.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((TextUse)obj);

        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            TextUse options = (TextUse)obj;
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = options._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            return obj == null ? 0 : -1;
        }

        /// <summary>
        /// The hash is the tag itself, 0 for Message and 1 for Caption, which matches the tag-only
        /// Equals.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp) => this == null ? 0 : this._tag;

        public override int GetHashCode() => this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Only the tags are compared, so the two singletons are the only distinct values.
        /// </summary>
        public bool Equals(TextUse obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2;
                }

                return false;
            }

            return obj == null;
        }

        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) => this.Equals(obj as TextUse, comp);

        public bool Equals(TextUse obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2;
                }

                return false;
            }

            return obj == null;
        }

        public override bool Equals(object obj) => this.Equals(obj as TextUse);
    }

#region TextVariableSuffix Options

    /// <summary>
    /// Indicates the kind of text variable that consumes a label.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    public sealed class TextVariableSuffix : System.IEquatable<TextVariableSuffix>, global::System.Collections.IStructuralEquatable, global::System.IComparable<TextVariableSuffix>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Six singleton cases with tags Msg 0, Tok 1, Err 2, Qst 3, Lbl 4 and Txt 5, following the
        /// order of the static fields below.
        /// </summary>
        public static TextVariableSuffix Msg => TextVariableSuffix._unique_Msg;

        public static TextVariableSuffix Tok => TextVariableSuffix._unique_Tok;

        public static TextVariableSuffix Err => TextVariableSuffix._unique_Err;

        public static TextVariableSuffix Qst => TextVariableSuffix._unique_Qst;

        public static TextVariableSuffix Lbl => TextVariableSuffix._unique_Lbl;

        public static TextVariableSuffix Txt => TextVariableSuffix._unique_Txt;

        /// <summary>
        /// The tag drives Descriptor as well as equality, hashing and ordering.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextVariableSuffix _unique_Msg = new TextVariableSuffix(0);
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextVariableSuffix _unique_Tok = new TextVariableSuffix(1);
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextVariableSuffix _unique_Err = new TextVariableSuffix(2);
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextVariableSuffix _unique_Qst = new TextVariableSuffix(3);
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextVariableSuffix _unique_Lbl = new TextVariableSuffix(4);
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly TextVariableSuffix _unique_Txt = new TextVariableSuffix(5);

        /// <summary>
        /// Only the six static instances are created, because the constructor is internal.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal TextVariableSuffix(int _tag) { this._tag = _tag; }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsMsg => this.Tag == 0;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsTok => this.Tag == 1;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsErr => this.Tag == 2;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsQst => this.Tag == 3;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsLbl => this.Tag == 4;
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsTxt => this.Tag == 5;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Tag => this._tag;

        [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextVariableSuffix, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextVariableSuffix, string>, global::Microsoft.FSharp.Core.Unit, string, string, LabelFormatter.TextVariableSuffix>("%+0.8A")).Invoke(this);

        public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextVariableSuffix, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LabelFormatter.TextVariableSuffix, string>, global::Microsoft.FSharp.Core.Unit, string, string, LabelFormatter.TextVariableSuffix>("%+A")).Invoke(this);

        /// <summary>
        /// Orders by tag, so Err against Lbl gives 2 - 4 = -2. A null argument sorts after this
        /// instance.
        /// </summary>
        public int CompareTo(TextVariableSuffix obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            return obj == null ? 0 : -1;
        }

        public int CompareTo(object obj) => this.CompareTo((TextVariableSuffix)obj);

        /// <summary>
        /// Gives the same ordering as the typed overload, and the result does not depend on comp.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            TextVariableSuffix options = (TextVariableSuffix)obj;
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = options._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            return obj == null ? 0 : -1;
        }

        /// <summary>
        /// The hash is the tag, so each case hashes to a different small number from 0 to 5.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp) => this == null ? 0 : this._tag;

        public override int GetHashCode() => this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(TextVariableSuffix obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2;
                }

                return false;
            }

            return obj == null;
        }

        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) => this.Equals(obj as TextVariableSuffix, comp);

        /// <summary>
        /// A human-readable explanation of what kind of text is presented.
        /// </summary>
        public string Descriptor =>
            this.Tag switch
            {
                0 => "Message",
                1 => "Token",
                2 => "Error",
                3 => "StrMenu/Confirm",
                4 => "Label/Caption",
                5 => "Text",
                _ => "Message",
            };

        /// <summary>
        /// Equal exactly when the tags match. Descriptor's default arm is reached only for a tag
        /// outside 0 to 5, which these six instances never hold.
        /// </summary>
        public bool Equals(TextVariableSuffix obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// obj as TextVariableSuffix turns any other type into null, which compares unequal to this
        /// instance.
        /// </summary>
        public override bool Equals(object obj) => this.Equals(obj as TextVariableSuffix);
    }
#endregion

    /// <summary>
    /// Whether to show the translation of a label even when the label is locked.
    /// </summary>
    public const bool ShowTranslationsForLockedLabels = true;

    /// <summary>
    /// Builds and returns the element for one label. The order matters: the icons from
    /// format_label_comment enter Inlines first, then the text runs, then the attribute indicators,
    /// so the icons lead the line. Click subscriptions made along the way are handed to
    /// options.Workspace.
    /// </summary>
    public static UIElement format(Options options)
    {
        // The hand cursor signals the single-click and double-click actions wired in
        // format_label_text.
        TextBlock labelTextBlock = new TextBlock { Cursor = Cursors.Hand };
        // Locked is itself an option inside the optional attributes. A missing attribute set and a
        // missing Locked both count as not locked.
        FSharpOption<bool> lockedOpt = options.Attributes != null ? options.Attributes.Value.Locked : null;
        bool isLocked = lockedOpt != null && lockedOpt.Value;
        FSharpOption<int> maxLength = options.Attributes != null ? options.Attributes.Value.MaxLength : null;
        // With no MaxLength the large constant is used. The overflow checks in
        // format_label_comment and format_label_text then trip only for text longer than that
        // constant.
        int maxLengthOrUnlimited = maxLength != null ? maxLength.Value : 1073741823;
        FSharpOption<string> comment = options.Attributes != null ? options.Attributes.Value.Comment : null;
        // A comment made only of whitespace does not count, so no comment icon appears for it.
        bool hasComment = comment != null && !string.IsNullOrWhiteSpace(comment.Value);
        // Parsing the comment into per-argument descriptions is deferred. It runs the first time
        // placeholderDescription reads Value, which happens when tokenRuns meets a placeholder
        // token, and later placeholders reuse the same map.
        System.Lazy<FSharpMap<int, string>> placeholderDescriptions = LazyExtensions.Create(
            FSharpFunc<Unit, FSharpMap<int, string>>.FromConverter((_) =>
                comment != null ? LabelText.placeholderDescriptions(comment.Value) : MapModule.Empty<int, string>()));

        // styleText is curried. Given a styler for literal runs, it returns a function that turns
        // text into runs through format_text, using this label's placeholder descriptions.
        FSharpFunc<FSharpFunc<Run, Unit>, FSharpFunc<string, Run[]>> styleText =
            FSharpFunc<FSharpFunc<Run, Unit>, FSharpFunc<string, Run[]>>.FromConverter(
                (styleLiteral) =>
                FSharpFunc<string, Run[]>.FromConverter((text) =>
                format_text(options, placeholderDescriptions, styleLiteral, text)));

        // Supplying a styler that does nothing leaves literal runs unstyled. This variant is
        // passed to format_label_comment as unstyledTextRuns.
        FSharpFunc<string, Run[]> styleTextSansUnderlines = styleText.Invoke(
            FSharpFunc<Run, Unit>.FromConverter((_arg1) => null));

        // Line endings become a visible glyph so that multi-line source text stays on one line,
        // and the later comparisons with textToShow use this replaced form. The translated target
        // text is not replaced.
        string sourceText = options.SourceText.ReplaceLineEndings("⮒");
        // Resolves at most one translation from the candidates. Only a valid Match yields a unit,
        // and any other outcome leaves the source text shown.
        var match = LanguageTranslation.resolveTranslation(options.Translations);
        FSharpValueOption<ContextualizedXliffTranslationUnit> translation =
            !match.IsInvalid && match is TranslationUnitResult.Match matched
                ? FSharpValueOption<ContextualizedXliffTranslationUnit>.NewValueSome(matched.Item)
                : FSharpValueOption<ContextualizedXliffTranslationUnit>.ValueNone;

        (string textToShow, bool isTranslated) =
            options.IsTranslating && (!isLocked || ShowTranslationsForLockedLabels) && translation.IsValueSome
                ? (translation.Item.TranslationUnit.Target.Value.Text, true) : (sourceText, false);

        // The selection above shows the translation only when IsTranslating is set and a unit was
        // resolved. Because ShowTranslationsForLockedLabels is true, a lock does not block it.
        // This flag is true only when the chosen text differs from the source, so a translation
        // identical to the source leaves a locked label's padlock uncoloured.
        bool textToShowIsDifferentFromSourceText = !string.Equals(sourceText, textToShow);
        // Any attribute, a shown translation or even one unresolved candidate makes
        // format_label_comment run. For example, a label with no attributes but two candidate
        // translations still gets the translations icon.
        bool hasIndicators =
            isLocked ||
            hasComment ||
            maxLength != null ||
            isTranslated ||
            options.Translations.Length > 0;

        // null is passed for the trailing F# unit parameter here and in the two calls below.
        if (hasIndicators)
        {
            format_label_comment(options, labelTextBlock, isLocked, maxLength, maxLengthOrUnlimited,
                comment, hasComment, styleTextSansUnderlines, textToShow, isTranslated,
                textToShowIsDifferentFromSourceText, null);
        }

        // The extra note appears only for a label that is being translated, has no translation
        // found, and is not locked, because a locked label is expected to show its source text.
        if (options.IsTranslating && !isTranslated && !isLocked)
        {
            labelTextBlock.ToolTip = "LeftClick to copy label text to clipboard.\nDouble LeftClick to open in text editor.\n\n" +
                "Note: a translation could not be found for the label.";
        }
        else
        {
            labelTextBlock.ToolTip = "LeftClick to copy label text to clipboard.\nDouble LeftClick to open in text editor.";
        }

        // ShowText.Empty skips the text entirely, leaving only the icons and attribute indicators.
        if (options.ShowText is ShowText.Cropped or ShowText._All)
        {
            format_label_text(options, labelTextBlock, isLocked, maxLengthOrUnlimited, placeholderDescriptions, sourceText, textToShow, isTranslated, null);
        }

        // Attribute indicators are added after the text, so they close the line.
        if (options.ShowAttributes)
        {
            format_label_text_attributes(labelTextBlock, lockedOpt, maxLength, comment, null);
        }

        // The return type is UIElement, but the value is the TextBlock built above.
        return labelTextBlock;
    }

#nullable restore

    /// <summary>
    /// One font is shared by all labels. format_label_comment fills it on first use, so it stays
    /// null until some label needs an icon.
    /// </summary>
    internal static FontFamily fluentSystemIconsRegular { get; set; } = null!;

    /// <summary>
    /// Splits the text with LabelText.tokenize and turns each token into exactly one Run. Literal
    /// runs go to styleLiteral, so the caller decides their look. Placeholder, dialog-field and
    /// progress-indicator runs get the placeholder skin and a tooltip naming their index. Any other
    /// token becomes a backslash run with the line-break skin.
    /// </summary>
    internal static Run[] tokenRuns(System.Lazy<FSharpMap<int, string>> descriptions, FSharpFunc<Run, Unit> styleLiteral, string text)
    {
        return Array.ConvertAll(LabelText.tokenize(text), token =>
        {
            switch (token)
            {
                case LabelToken.Literal literal:
                {
                    Run run = new Run(literal.Item);
                    styleLiteral.Invoke(run);
                    return run;
                }
                case LabelToken.Placeholder placeholder:
                {
                    // The placeholder tooltip is computed right away, and computing it forces the
                    // lazy parse of the comment on the first placeholder.
                    Run run = new Run(placeholder.text) { ToolTip = placeholderDescription(descriptions, placeholder.index) };
                    SkinExtensions.ApplySkin(run, CodeKind.Placeholder);
                    return run;
                }
                case LabelToken.DialogField dialogField:
                {
                    // The width in the tooltip is the token text's length. A field token 12
                    // characters long at index 3 reads "Dialog field 3, 12 characters wide".
                    // Invariant culture keeps the digits independent of the UI culture.
                    Run run = new Run(dialogField.text)
                    {
                        ToolTip = "Dialog field " + dialogField.index.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + ", " +
                            dialogField.text.Length.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + " characters wide"
                    };
                    SkinExtensions.ApplySkin(run, CodeKind.Placeholder);
                    return run;
                }
                case LabelToken.ProgressIndicator progressIndicator:
                {
                    Run run = new Run(progressIndicator.text)
                    {
                        ToolTip = "Dialog progress indicator " + progressIndicator.index.ToString(global::System.Globalization.CultureInfo.InvariantCulture)
                    };
                    SkinExtensions.ApplySkin(run, CodeKind.Placeholder);
                    return run;
                }
                // Every token kind not matched above falls here and is drawn as a backslash with
                // the line-break skin.
                default:
                {
                    Run run = new Run("\\") { ToolTip = "Line break" };
                    SkinExtensions.ApplySkin(run, Skin.Type.TextElement.LineBreak);
                    return run;
                }
            }
        });
    }

    /// <summary>
    /// Looks up the argument index in the lazily parsed map. If index 2 has the description "file
    /// name", the result is "Replaced by argument 2: file name"; without an entry it is just
    /// "Replaced by argument 2". Reading Value triggers the comment parse on the first call.
    /// </summary>
    internal static string placeholderDescription(System.Lazy<FSharpMap<int, string>> descriptions, int i)
    {
        if (descriptions.Value.TryFind(i) is { } descriptionOpt)
        {
            var description = descriptionOpt.Value;
            return "Replaced by argument " + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + ": " + description;
        }

        return "Replaced by argument " + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Places a cell at the given row and column of the tooltip grid. Only a zero margin, which is
    /// the FrameworkElement default, is replaced with the 0,2,15,2 spacing, so a cell whose margin
    /// was already set keeps it.
    /// </summary>
    internal static void tooltip_addCell(Grid tooltip, FrameworkElement cell, int row, int column)
    {
        Grid.SetRow(cell, row);
        Grid.SetColumn(cell, column);
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Thickness>(cell.Margin, new System.Windows.Thickness(0, 0, 0, 0)))
        {
            cell.Margin = new System.Windows.Thickness(0, 2, 15, 2);
        }

        tooltip.Children.Add(cell);
    }

    /// <summary>
    /// Adds one grid row for a candidate translation unit: module name in column 1, file name in
    /// column 2, source text in column 3 and, when present, target text in column 4. row is an F#
    /// ref cell that is read but not advanced here, so moving to the next row between units is up
    /// to the caller.
    /// </summary>
    internal static void tooltip_addTranslationUnit(FSharpFunc<string, Run[]> unstyledTextRuns, Grid tooltip, FSharpRef<int> row,
        ContextualizedXliffTranslationUnit tu, bool isSourceTextMismatch)
    {
        TextBlock moduleNameCell = new TextBlock();
        moduleNameCell.Inlines.Add(new Run(tu.ContainerModuleName));
        tooltip_addCell(tooltip, moduleNameCell, row.contents, 1);

        TextBlock fileNameCell = new TextBlock();
        fileNameCell.Inlines.Add(new Run(tu.FilePath.LastName.ToString()));
        tooltip_addCell(tooltip, fileNameCell, row.contents, 2);

        TextBlock sourceCell = new TextBlock();
        // A source mismatch strikes the source cell through instead of leaving the row out.
        if (isSourceTextMismatch)
        {
            sourceCell.TextDecorations = System.Windows.TextDecorations.Strikethrough;
        }

        sourceCell.Inlines.AddRange(unstyledTextRuns.Invoke(tu.TranslationUnit.Source));
        sourceCell.TextWrapping = TextWrapping.Wrap;
        tooltip_addCell(tooltip, sourceCell, row.contents, 3);

        FSharpOption<XliffTarget> targetOpt = tu.TranslationUnit.Target;
        // Without a target the row ends after three cells, and column 4 stays empty.
        if (targetOpt == null)
        {
            return;
        }

        TextBlock targetCell = new TextBlock();
        targetCell.TextWrapping = TextWrapping.Wrap;
        targetCell.Inlines.AddRange(unstyledTextRuns.Invoke(targetOpt.Value.Text));
        tooltip_addCell(tooltip, targetCell, row.contents, 4);
    }

    /// <summary>
    /// Appends up to four icon runs in a fixed order: padlock when locked, comment, max length, and
    /// translations. The last three get LazyViewModel tooltips, so their content is built only when
    /// the tooltip is needed.
    /// </summary>
    internal static void format_label_comment(Options options, TextBlock labelTextBlock, bool isLocked,
        FSharpOption<int> maxLength, int maxLengthOrUnlimited, FSharpOption<string> comment, bool hasComment,
        FSharpFunc<string, Run[]> unstyledTextRuns, string textToShow, bool isTranslated, bool textToShowIsDifferentFromSourceText, Unit unitVar)
    {
        // The icon font is looked up once in the application resources and cached in the static
        // property. When there is no current Application or no such resource, a FontFamily naming
        // a list of fallback icon fonts is used.
        if (fluentSystemIconsRegular == null)
        {
            FontFamily iconsFont = Application.Current?.TryFindResource("FluentSystemIcons-Regular") as FontFamily;
            fluentSystemIconsRegular = iconsFont ??
                new FontFamily("FluentSystemIcons-Regular,Segoe Fluent Icons,Segoe MDL2 Assets");
        }

        if (isLocked)
        {
            // Each icon is a font glyph followed by a space, so the next icon or the text does not
            // touch it.
            var padlockRun = createIcon("\uE790 ");
            // The padlock turns to the critical colour only when the shown text differs from the
            // source, meaning a translation is overriding the lock.
            if (textToShowIsDifferentFromSourceText)
            {
                padlockRun.Foreground = Vallavan.Prism.SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
                padlockRun.ToolTip = "Warning! The text is locked but since there is a translation, the translation will still be shown.";
            }
            else
            {
                padlockRun.ToolTip = "The text is locked and there is no translations, so the source text will be shown, as expected.";
            }

            labelTextBlock.Inlines.Add(padlockRun);
        }

        if (hasComment)
        {
            var commentIcon = createIcon("\uE3D4 ");
            // The comment tooltip is built on demand and shows the comment text with the
            // string-literal skin.
            commentIcon.ToolTip = new LazyViewModel(delegate () {
                TextBlock textBlock = new TextBlock();
                textBlock.Inlines.Add(new Run("Text has a comment: "));
                Run commentRun = new Run(comment.Value);
                SkinExtensions.ApplySkin(commentRun, CodeKind.LiteralStr);
                textBlock.Inlines.Add(commentRun);
                return textBlock;
            });
            labelTextBlock.Inlines.Add(commentIcon);
        }

        if (maxLength is not null)
        {
            var maxLengthIcon = createIcon("\uE139 ");
            // The icon is coloured critical when the shown text, translated or not, is longer than
            // the limit. For example, a limit of 10 with a 14-character translation colours it.
            if (textToShow.Length > maxLengthOrUnlimited)
            {
                maxLengthIcon.Foreground = Vallavan.Prism.SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
            }

            maxLengthIcon.ToolTip = new LazyViewModel(() => maxLengthTooltip(maxLength, maxLengthOrUnlimited, textToShow, isTranslated));

            labelTextBlock.Inlines.Add(maxLengthIcon);
        }

        // The icon is green when a translation is shown and critical when candidates exist but
        // none was resolved. When neither holds, no translations icon is added.
        if (isTranslated || options.Translations.Length > 0)
        {
            Run translationsIcon = createIcon("\uF4F2 ");
            if (isTranslated)
            {
                translationsIcon.Foreground = Vallavan.Prism.SkinResources.lookupAs<SolidColorBrush>("SystemFillColorSuccessBrush");
            }
            else if (options.Translations.Length > 0)
            {
                translationsIcon.Foreground = Vallavan.Prism.SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
            }

            // The tooltip receives the unstyled run builder so that its text cells show
            // placeholders without the click-time literal skins.
            translationsIcon.ToolTip = new LazyViewModel(() => translationsTooltip(options, unstyledTextRuns));

            labelTextBlock.Inlines.Add(translationsIcon);
        }

        return;
    }

    /// <summary>
    /// Adds the label text runs and wires the click actions. It first decides the visible string.
    /// With Cropped, text longer than maxLength is cut and closed by a separate " …'" run.
    /// Otherwise, text over the attribute limit is cut to the limit and the excess is appended
    /// struck through. The visible string is then tokenized through format_text with a styler
    /// chosen by translation state.
    /// </summary>
    internal static void format_label_text(Options options, TextBlock labelTextBlock, bool isLocked,
        int maxLengthOrUnlimited, System.Lazy<FSharpMap<int, string>> placeholderDescriptions, string sourceText, string textToShow, bool isTranslated, Unit unitVar)
    {
        string textToTooltip;
        Run run2;
        if (options.ShowText is ShowText.Cropped cropped)
        {
            // Cropped 10 with "Hello wonderful world" (21 characters) gives "'Hello wond" here and
            // " …'" as run2, so the closing quote comes after the ellipsis.
            if (textToShow.Length > cropped.maxLength)
            {
                textToTooltip = "'" + textToShow[..Math.Max(0, cropped.maxLength)];
                run2 = new Run(" …'") { FontWeight = System.Windows.FontWeights.DemiBold, ToolTip = "Some of the label text was omitted for brevity in this context." };
            }
            else
            {
                // Text that fits the crop width is passed to StringExtensions.quote with a
                // single-quote character, and no ellipsis run is added.
                textToTooltip = StringExtensions.quote(textToShow, Quoting.Always, FSharpOption<char>.Some('\''));
                run2 = null;
            }
        }
        else if (textToShow.Length > maxLengthOrUnlimited)
        {
            // Used only when the text is not cropped. A limit of 5 with "Overflowing" quotes the
            // first five characters, "Overf", here, and the remainder is added further down.
            textToTooltip = StringExtensions.quote(textToShow[..Math.Max(0, maxLengthOrUnlimited)], Quoting.Always, FSharpOption<char>.Some('\''));
            run2 = null;
        }
        else
        {
            textToTooltip = StringExtensions.quote(textToShow, Quoting.Always, FSharpOption<char>.Some('\''));
            run2 = null;
        }

        // This styler is applied to each literal run. A label that is being translated and is not
        // locked gets the translated or untranslated skin, depending on isTranslated. Every other
        // label gets the plain value skin.
        FSharpFunc<Run, Unit> onLabelTextBlockClicked = FSharpFunc<Run, Unit>.FromConverter(delegate (Run run) {
            if (options.IsTranslating && !isLocked)
            {
                if (isTranslated)
                {
                    SkinExtensions.ApplySkin(run, Skin.Type.TextElement.TranslatedTextLiteral);
                    return null;
                }

                SkinExtensions.ApplySkin(run, Skin.Type.TextElement.UntranslatedTextLiteral);
            }
            else
            {
                SkinExtensions.ApplySkin(run, CodeKind.Value);
            }

            return null;
        });

        // A single click copies textToShow, which is the translation when one is shown, not the
        // source text. The subscription is given to options.Workspace to manage instead of being
        // kept here.
        options.Workspace.ManageCurrentObjectResource(
            WpfHelperExtensions.SingleClicks(labelTextBlock)
                .Subscribe((Action<MouseButtonEventArgs>)delegate (MouseButtonEventArgs _arg1) { System.Windows.Clipboard.SetText(textToShow); }));

        // A double click prints the source, the shown text and all candidates through
        // LanguageTranslation.printTranslations and opens the result as a temporary text file.
        // StartImmediate begins the async work on the clicking thread without waiting for it.
        options.Workspace.ManageCurrentObjectResource(
            WpfHelperExtensions.DoubleClicks(labelTextBlock)
                .Subscribe((Action<MouseButtonEventArgs>)delegate (MouseButtonEventArgs _arg2) { FSharpAsync.StartImmediate(
                Shell.openTemporaryTextFileAsync(LanguageTranslation.printTranslations(options.Workspace.Symbols,
                options.TranslationId, sourceText, FSharpOption<string>.Some(textToShow), options.Translations, true)), null); }));

        // The runs are appended after any icons already in Inlines, so the text follows the icons.
        foreach (var run in format_text(options, placeholderDescriptions, onLabelTextBlockClicked, textToTooltip))
        {
            labelTextBlock.Inlines.Add(run);
        }

        // Overflow marking is skipped for Cropped, which has its own ellipsis. A limit of 5 with
        // "Overflowing" appends "⦚" and then "lowing" struck through in the critical colour.
        if (!(options.ShowText is ShowText.Cropped) && textToShow.Length > maxLengthOrUnlimited)
        {
            Run run6 = new Run("⦚");

            labelTextBlock.Inlines.Add(run6);
            // Math.Max keeps the slice start at zero or more when the limit is negative.
            Run run7 = new Run(textToShow[Math.Max(maxLengthOrUnlimited, 0)..]);
            run7.Foreground = Vallavan.Prism.SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
            run7.TextDecorations = System.Windows.TextDecorations.Strikethrough;
            labelTextBlock.Inlines.Add(run7);
        }

        // The ellipsis run goes last, so it directly follows the cropped text.
        if (run2 is not null)
        {
            labelTextBlock.Inlines.Add(run2);
        }

        return;
    }
}
