/*
 * Represents one of two bundled code fonts as an integer tag, 0 or 1, with one shared static
 * instance for each tag. Every property branches on the tag: tag 1 selects the second label,
 * serialized name and resource keys, and any other tag falls back to the tag 0 values. TryParse
 * maps serialized names back to the shared instances. Equality, hashing and ordering all look only
 * at the tag.
 */
using System;
using System.Collections;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// A monospace font bundled with the application.
    [Serializable]
    public sealed class EmbeddedCodeFont : IEquatable<EmbeddedCodeFont>, IStructuralEquatable, IComparable<EmbeddedCodeFont>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// These are the objects that the static properties and TryParse return, so a parsed value
        /// is the same object as the one the property returns.
        /// </summary>
        private static readonly EmbeddedCodeFont cascadiaCode  = new EmbeddedCodeFont(0);
        private static readonly EmbeddedCodeFont jetBrainsMono = new EmbeddedCodeFont(1);

        /// <summary>
        /// Ordering, equality and hashing depend on this value alone.
        /// </summary>
        private readonly int tag;

        internal EmbeddedCodeFont(int tag)
        {
            this.tag = tag;
        }

        public static EmbeddedCodeFont CascadiaCode => cascadiaCode;

        public static EmbeddedCodeFont JetBrainsMono => jetBrainsMono;

        public int Tag => tag;

        public bool IsCascadiaCode => Tag == 0;

        public bool IsJetBrainsMono => Tag == 1;

        /// Friendly display name.
        public string Label =>
            Tag == 1 ? "JetBrains Mono" : "Cascadia Code";

        /// Stable string used for serialisation (never localised).
        public string SerializedName =>
            Tag == 1 ? "JetBrainsMono" : "CascadiaCode";

        /// Regular-weight FontFamily resource resolved from the Skin dictionary.
        public FontFamily RegularXamlResource =>
            Tag == 1
                ? SkinResources.lookupAs<FontFamily>("JetBrainsMonoRegular")
                : SkinResources.lookupAs<FontFamily>("CascadiaCodeRegular");

        /// Italic-weight FontFamily resource resolved from the Skin dictionary.
        public FontFamily ItalicXamlResource =>
            Tag == 1
                ? SkinResources.lookupAs<FontFamily>("JetBrainsMonoItalic")
                : SkinResources.lookupAs<FontFamily>("CascadiaCodeNFItalic");

        /// <summary>
        /// Lists tag 1 before tag 0, which is the reverse of CompareTo's ascending tag order. A new
        /// list is built on each read.
        /// </summary>
        public static FSharpList<EmbeddedCodeFont> All =>
            ListModule.OfArray(new[] { JetBrainsMono, CascadiaCode });

        /// Tries to parse a serialized name back into an EmbeddedCodeFont.
        public static FSharpValueOption<EmbeddedCodeFont> TryParse(string value)
        {
            // The static string.Equals is ordinal and case-sensitive, so "cascadiacode" or a null
            // value falls through to ValueNone.
            if (string.Equals(value, "CascadiaCode"))  return FSharpValueOption<EmbeddedCodeFont>.NewValueSome(CascadiaCode);
            if (string.Equals(value, "JetBrainsMono")) return FSharpValueOption<EmbeddedCodeFont>.NewValueSome(JetBrainsMono);
            return FSharpValueOption<EmbeddedCodeFont>.ValueNone;
        }

        /// <summary>
        /// Returns the serialized name, so ToString output parses back through TryParse to the same
        /// instance.
        /// </summary>
        public override string ToString() => SerializedName;

        public int CompareTo(EmbeddedCodeFont other)
        {
            if (other is null) return 1;
            // Returns the tag difference: tag 1 against tag 0 gives 1. A null other sorts this
            // instance after it.
            return tag == other.tag ? 0 : tag - other.tag;
        }

        public int CompareTo(object obj) => CompareTo((EmbeddedCodeFont)obj);

        /// <summary>
        /// The comparer argument is not consulted, so the result is the plain tag comparison.
        /// </summary>
        public int CompareTo(object obj, IComparer comparer) => CompareTo((EmbeddedCodeFont)obj);

        /// <summary>
        /// The hash is the tag itself, so the two instances hash to 0 and 1 whatever comparer is
        /// passed.
        /// </summary>
        public int GetHashCode(IEqualityComparer comparer) => tag;

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(EmbeddedCodeFont other, IEqualityComparer comparer) =>
            other is not null && tag == other.tag;

        public bool Equals(object obj, IEqualityComparer comparer) =>
            obj is EmbeddedCodeFont other && Equals(other, comparer);

        public bool Equals(EmbeddedCodeFont other) =>
            other is not null && tag == other.tag;

        public override bool Equals(object obj) =>
            obj is EmbeddedCodeFont other && Equals(other);
    }
}
