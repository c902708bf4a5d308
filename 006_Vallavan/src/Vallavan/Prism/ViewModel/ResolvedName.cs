/*
 * A value pairing a ResolvedNameKind with a string, with structural equality, hashing and ordering
 * over both parts. Instances are built through one factory per kind or the Unnamed property.
 * Ordering puts the kind first and breaks ties by an ordinal comparison of the text. Equality
 * needs both the kind and the exact text to match. HasValue and NameKind read the stored parts
 * without changing them.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Microsoft.FSharp.Core;

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.StructAttribute]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public struct ResolvedName : IEquatable<ResolvedName>, IStructuralEquatable, IComparable<ResolvedName>, IComparable, IStructuralComparable
    {
        internal ResolvedNameKind kind;
        /// <summary>
        /// A default instance holds a null value, which HasValue reports as empty and hashing maps
        /// to 0.
        /// </summary>
        internal string value;

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public readonly ResolvedNameKind Kind
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.kind;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public readonly string Value
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Kinds are compared first through GenericComparer, and the text only decides ties. For
        /// the same kind, "B" sorts before "a" because ordinal comparison uses character codes (66
        /// &lt; 97). A null value sorts before any non-null one.
        /// </summary>
        public int CompareTo(ResolvedName obj)
        {
            global::System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
            int num = this.kind.CompareTo((object)obj.kind, comparer);
            if (num != 0)
            {
                return num;
            }
            return string.CompareOrdinal(this.value, obj.value);
        }

        public int CompareTo(object obj)
        {
            // Unboxing means a null or differently typed argument throws instead of giving a sign.
            return this.CompareTo((ResolvedName)obj);
        }

        /// <summary>
        /// The supplied comparer is used only for the kind; the text is always compared ordinally.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            ResolvedName anon = (ResolvedName)obj;
            int num = this.kind.CompareTo((object)anon.kind, comp);
            if (num != 0)
            {
                return num;
            }
            return string.CompareOrdinal(this.value, anon.value);
        }

        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            int num = 0;
            // Starting from 0, each step adds the constant, the field's hash, and the running
            // value shifted left 6 and right 2. The value's hash is taken first and ignores comp.
            num = -1640531527 + (((this.value == null) ? 0 : this.value.GetHashCode()) + ((num << 6) + (num >> 2)));
            ResolvedNameKind resolvedNameKind = this.kind;
            // The kind is mixed in second, so the order of these two steps affects the result.
            num = -1640531527 + (resolvedNameKind.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            return num;
        }

        [global::System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            // Routing through the comparer overload keeps the default hash consistent with Equals.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(ResolvedName obj, global::System.Collections.IEqualityComparer comp)
        {
            ResolvedNameKind resolvedNameKind = this.kind;
            // The kind is checked through comp, while the text uses ordinal, case-sensitive
            // string.Equals, under which two null values are equal.
            return resolvedNameKind.Equals(obj.kind, comp) && string.Equals(this.value, obj.value);
        }

        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            // A null or any non-ResolvedName argument yields false rather than throwing.
            if (obj is ResolvedName)
            {
                ResolvedName anon = (ResolvedName)obj;
                return this.Equals(anon, comp);
            }
            return false;
        }

        public ResolvedName(global::Vallavan.Prism.ViewModel.ResolvedNameKind kind, string value)
        {
            this.kind = kind;
            this.value = value;
        }

        /// <summary>
        /// The string is stored as given, so null or blank text is accepted.
        /// </summary>
        public static global::Vallavan.Prism.ViewModel.ResolvedName NamedOf(string s)
        {
            return new global::Vallavan.Prism.ViewModel.ResolvedName(global::Vallavan.Prism.ViewModel.ResolvedNameKind.Named, s);
        }

        public static global::Vallavan.Prism.ViewModel.ResolvedName SourceExpressionOf(string s)
        {
            return new global::Vallavan.Prism.ViewModel.ResolvedName(global::Vallavan.Prism.ViewModel.ResolvedNameKind.SourceExpression, s);
        }

        public static global::Vallavan.Prism.ViewModel.ResolvedName CaptionOf(string s)
        {
            return new global::Vallavan.Prism.ViewModel.ResolvedName(global::Vallavan.Prism.ViewModel.ResolvedNameKind.Caption, s);
        }

        public static global::Vallavan.Prism.ViewModel.ResolvedName TypeValueOf(string s)
        {
            return new global::Vallavan.Prism.ViewModel.ResolvedName(global::Vallavan.Prism.ViewModel.ResolvedNameKind.TypeValue, s);
        }

        public static global::Vallavan.Prism.ViewModel.ResolvedName PartReferenceOf(string s)
        {
            return new global::Vallavan.Prism.ViewModel.ResolvedName(global::Vallavan.Prism.ViewModel.ResolvedNameKind.PartReference, s);
        }

        public static global::Vallavan.Prism.ViewModel.ResolvedName Unnamed
        {
            get
            {
                // Uses an empty string rather than null, so HasValue is false. Each read builds a
                // new instance, but all of them are equal.
                return new global::Vallavan.Prism.ViewModel.ResolvedName(global::Vallavan.Prism.ViewModel.ResolvedNameKind.Unnamed, "");
            }
        }

        public bool HasValue
        {
            get
            {
                // Whitespace-only text also counts as no value. A Named("  ") is not empty by
                // equality, yet it reports no value.
                return !string.IsNullOrWhiteSpace(this.value);
            }
        }

        public string NameKind
        {
            get
            {
                ResolvedNameKind resolvedNameKind = this.kind;
                // Any tag other than 1 through 5 falls to the default and yields "Named".
                switch (resolvedNameKind.Tag)
                {
                    case 1:
                        return "SourceExpression";
                    case 2:
                        return "Caption";
                    case 3:
                        return "TypeValue";
                    case 4:
                        return "PartReference";
                    case 5:
                        return "Unnamed";
                    default:
                        return "Named";
                }
            }
        }

        public bool Equals(ResolvedName obj)
        {
            ResolvedNameKind resolvedNameKind = this.kind;
            // Unlike the comparer overload, the kind uses its own default Equals here.
            return resolvedNameKind.Equals(obj.kind) && string.Equals(this.value, obj.value);
        }

        [global::System.Diagnostics.DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            if (obj is ResolvedName)
            {
                return this.Equals((ResolvedName)obj);
            }
            return false;
        }
    }
}
