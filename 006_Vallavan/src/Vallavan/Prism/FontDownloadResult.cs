/*
 * A closed three-case result value: two cases each carry one string, and the third carries no data
 * and is handed out as one shared instance. Every case constructor is internal, so callers build
 * values only through NewAlreadyExistsAt, NewDownloadedTo and the NotAllowed property, then branch
 * on the Is* properties or on Tag. Equality, ordering and hashing all first reduce each operand to
 * the same case number: 0 for AlreadyExistsAt, 1 for DownloadedTo and 2 for NotAllowed. They look
 * at the carried string only when both sides share that number. FSharp.Core attributes and printf
 * formatting let F# code treat the type as a union and print it in F# style.
 */
namespace Vallavan.Prism;

#nullable enable

/// <summary>
/// Discriminated union: AlreadyExistsAt | DownloadedTo | NotAllowed
/// </summary>
[global::System.Serializable]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
[global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public abstract class FontDownloadResult : global::System.IEquatable<FontDownloadResult>, global::System.Collections.IStructuralEquatable, global::System.IComparable<FontDownloadResult>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
    /// <summary>
    /// NotAllowed returns this instance, which is created once when the type is initialized.
    /// Equality does not depend on it being the only one, because Equals and IsNotAllowed test the
    /// runtime type, so any other _NotAllowed object still compares equal.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FontDownloadResult _unique_NotAllowed = new _NotAllowed();

    /// <summary>
    /// The DynamicDependency attribute tells the IL trimmer that keeping this constructor also
    /// keeps the fields, properties and nested types of FontDownloadResult. Members reached only by
    /// reflection, such as through the %A formatting below, therefore survive trimming. Being
    /// internal, the constructor stops code outside this assembly from adding cases.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FontDownloadResult))]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal FontDownloadResult()
    {
    }

    /// <summary>
    /// Wraps the string in a new AlreadyExistsAt without checking it. A null string is stored as
    /// is; it later hashes to 0 and sorts before any non-null item of the same case. The UnionCase
    /// number 0 here must match the 0 that Tag returns for this case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    public static FontDownloadResult NewAlreadyExistsAt(string item)
    {
        return new AlreadyExistsAt(item);
    }

    /// <summary>
    /// Tests the runtime type rather than reading Tag, so it gives the same answer as Tag == 0 for
    /// the case classes defined here.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IsAlreadyExistsAt
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return this is AlreadyExistsAt;
        }
    }

    /// <summary>
    /// Each call allocates a new DownloadedTo, mapped to case 1. Two results with the same string
    /// are distinct references, so compare them with Equals, not with reference equality.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static FontDownloadResult NewDownloadedTo(string item)
    {
        return new DownloadedTo(item);
    }

    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IsDownloadedTo
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return this is DownloadedTo;
        }
    }

    /// <summary>
    /// Returns the shared instance instead of allocating, so repeated reads give the same
    /// reference.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static FontDownloadResult NotAllowed
    {
        // Case number 2 here must stay in step with the 2 that Tag and the comparison methods
        // assign to _NotAllowed.
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return _unique_NotAllowed;
        }
    }

    /// <summary>
    /// _NotAllowed is internal, so outside this assembly this property and Tag are the only ways to
    /// recognise the case.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IsNotAllowed
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            return this is _NotAllowed;
        }
    }

    /// <summary>
    /// Tests NotAllowed first, then DownloadedTo, and lets everything else fall to 0, so any
    /// instance that is neither of those two counts as AlreadyExistsAt. The values follow the order
    /// of the factory members: AlreadyExistsAt 0, DownloadedTo 1, NotAllowed 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int Tag
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
            if (this is _NotAllowed)
            {
                return 2;
            }
            else
            {
                if (this is DownloadedTo)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }

    /// <summary>
    /// Called by the DebuggerDisplay attributes on the base and case classes. It formats through
    /// FSharp.Core's %A structured printing, with the flags in "%+0.8A" rather than ToString's
    /// plain "%+A".
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal object __DebugDisplay()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.FontDownloadResult, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    /// <summary>
    /// The text comes from FSharp.Core's %+A structured formatting, not from a hand-written format,
    /// so it follows F# printing rules for the case name and its string.
    /// </summary>
    public override string ToString()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.FontDownloadResult, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.FontDownloadResult>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders values first by case number. Within AlreadyExistsAt or DownloadedTo it then compares
    /// the strings ordinally, and any two NotAllowed values compare equal. A non-null value sorts
    /// after null.
    /// </summary>
    public int CompareTo(FontDownloadResult? obj)
    {
        if (this is not null)
        {
            if (obj is not null)
            {
                int thisTag;

                // Same test order as Tag, repeated inline for each operand.
                if (this is _NotAllowed)
                {
                    thisTag = 2;
                }
                else
                {
                    if (this is DownloadedTo)
                    {
                        thisTag = 1;
                    }
                    else
                    {
                        thisTag = 0;
                    }
                }

                int objTag;
                if (obj is _NotAllowed)
                {
                    objTag = 2;
                }
                else
                {
                    if (obj is DownloadedTo)
                    {
                        objTag = 1;
                    }
                    else
                    {
                        objTag = 0;
                    }
                }

                // Equal case numbers mean both operands are the same case class, so for the cases
                // defined here the casts of obj below succeed.
                if (thisTag == objTag)
                {
                    if (this is AlreadyExistsAt)
                    {
                        var left = (AlreadyExistsAt)this;
                        var right = (AlreadyExistsAt)obj;
                        // CompareOrdinal compares UTF-16 code units with no culture or case rules,
                        // so "B" sorts before "a" because 66 < 97. A null item sorts before any
                        // non-null one.
                        return global::System.String.CompareOrdinal(left.item, right.item);
                    }

                    if (this is DownloadedTo)
                    {
                        var left = (DownloadedTo)this;
                        var right = (DownloadedTo)obj;
                        return global::System.String.CompareOrdinal(left.item, right.item);
                    }

                    // Only two NotAllowed values get here; they carry no data.
                    return 0;
                }

                // The difference of the case numbers gives the order by its sign and is at most 2
                // in size. For example, AlreadyExistsAt against NotAllowed gives 0 - 2 = -2, and
                // NotAllowed against DownloadedTo gives 2 - 1 = 1.
                return thisTag - objTag;
            }

            // A null argument sorts before any value.
            return 1;
        }
        else
        {
            if (obj is null)
            {
                return 0;
            }

            return -1;
        }
    }

    /// <summary>
    /// A null obj becomes a null FontDownloadResult and sorts before this. A non-null object of any
    /// other type makes the cast throw InvalidCastException.
    /// </summary>
    public int CompareTo(object? obj)
    {
        return CompareTo((FontDownloadResult?)obj);
    }

    /// <summary>
    /// Gives the same ordering as CompareTo(FontDownloadResult), repeated inline. The cast on the
    /// first line throws InvalidCastException before any comparison when obj is a non-null object
    /// of another type.
    /// </summary>
    public int CompareTo(object? obj, global::System.Collections.IComparer comp)
    {
        FontDownloadResult? other = (FontDownloadResult?)obj;
        if (this is not null)
        {
            if (obj is not null)
            {
                int thisTag;

                if (this is _NotAllowed)
                {
                    thisTag = 2;
                }
                else
                {
                    if (this is DownloadedTo)
                    {
                        thisTag = 1;
                    }
                    else
                    {
                        thisTag = 0;
                    }
                }

                int otherTag;
                if (other is _NotAllowed)
                {
                    otherTag = 2;
                }
                else
                {
                    if (other is DownloadedTo)
                    {
                        otherTag = 1;
                    }
                    else
                    {
                        otherTag = 0;
                    }
                }

                if (thisTag == otherTag)
                {
                    if (this is AlreadyExistsAt)
                    {
                        var left = (AlreadyExistsAt)this;
                        var right = (AlreadyExistsAt)other!;
                        return global::System.String.CompareOrdinal(left.item, right.item);
                    }

                    if (this is DownloadedTo)
                    {
                        var left = (DownloadedTo)this;
                        var right = (DownloadedTo)other!;
                        return global::System.String.CompareOrdinal(left.item, right.item);
                    }

                    return 0;
                }

                return thisTag - otherTag;
            }

            return 1;
        }
        else
        {
            if (other is null)
            {
                return 0;
            }

            return -1;
        }
    }

    /// <summary>
    /// Mixes each string-carrying case's number into the hash of its string, counting a null item
    /// as 0. NotAllowed always hashes to the constant 2. The string hashes are ordinal, matching
    /// the ordinal String.Equals used by Equals, so equal values get equal hashes.
    /// string.GetHashCode can differ between process runs on modern .NET, so these values only hold
    /// within one process.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
        if (this is not null)
        {
            int tag;

            if (this is AlreadyExistsAt)
            {
                var existing = (AlreadyExistsAt)this;
                tag = 0;
                int itemHash = existing.item == null ? 0 : existing.item.GetHashCode();
                // With tag 0 both shift terms are 0, so the result is -1640531527 plus the
                // string's hash. A null item gives -1640531527. Under C#'s default unchecked
                // arithmetic, large sums wrap rather than throw.
                return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
            }
            else
            {
                if (this is DownloadedTo)
                {
                    var downloaded = (DownloadedTo)this;
                    tag = 1;
                    int itemHash = downloaded.item == null ? 0 : downloaded.item.GetHashCode();
                    // With tag 1, (1 << 6) + (1 >> 2) is 64 + 0. A DownloadedTo with a null item
                    // therefore hashes to -1640531527 + 64 = -1640531463, which keeps it apart
                    // from an AlreadyExistsAt holding the same string.
                    return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
                }
                else
                {
                    if (this is _NotAllowed)
                    {
                        return 2;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Sealed, so no case class can override it, which keeps hashing in step with the sealed
    /// Equals(object).
    /// </summary>
    public sealed override int GetHashCode()
    {
        return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Two values are equal only when they are the same case. For the two string cases,
    /// String.Equals must also find the strings ordinally equal, and it treats two null items as
    /// equal.
    /// </summary>
    public bool Equals(FontDownloadResult? obj, global::System.Collections.IEqualityComparer comp)
    {
        if (this is not null)
        {
            if (obj is not null)
            {
                int thisTag;

                if (this is _NotAllowed)
                {
                    thisTag = 2;
                }
                else
                {
                    if (this is DownloadedTo)
                    {
                        thisTag = 1;
                    }
                    else
                    {
                        thisTag = 0;
                    }
                }

                int objTag;
                if (obj is _NotAllowed)
                {
                    objTag = 2;
                }
                else
                {
                    if (obj is DownloadedTo)
                    {
                        objTag = 1;
                    }
                    else
                    {
                        objTag = 0;
                    }
                }

                if (thisTag == objTag)
                {
                    if (this is AlreadyExistsAt)
                    {
                        var left = (AlreadyExistsAt)this;
                        var right = (AlreadyExistsAt)obj;
                        return global::System.String.Equals(left.item, right.item);
                    }

                    if (this is DownloadedTo)
                    {
                        var left = (DownloadedTo)this;
                        var right = (DownloadedTo)obj;
                        return global::System.String.Equals(left.item, right.item);
                    }

                    // Both operands are NotAllowed, which carries no data, so they are equal.
                    return true;
                }

                // Different cases are never equal, whatever their strings.
                return false;
            }

            return false;
        }
        else
        {
            return obj is null;
        }
    }

    /// <summary>
    /// Uses as, so an obj of another type or a null obj yields false instead of throwing, unlike
    /// CompareTo(object).
    /// </summary>
    public bool Equals(object? obj, global::System.Collections.IEqualityComparer comp)
    {
        FontDownloadResult self = this;
        FontDownloadResult? other = obj as FontDownloadResult;
        if (other is not null)
        {
            return self.Equals(other, comp);
        }

        return false;
    }

    /// <summary>
    /// IEquatable form, used by generic collections. Its body matches Equals(FontDownloadResult,
    /// IEqualityComparer) for every input, so both must change together if the rule changes.
    /// </summary>
    public bool Equals(FontDownloadResult? obj)
    {
        if (this is not null)
        {
            if (obj is not null)
            {
                int thisTag;

                if (this is _NotAllowed)
                {
                    thisTag = 2;
                }
                else
                {
                    if (this is DownloadedTo)
                    {
                        thisTag = 1;
                    }
                    else
                    {
                        thisTag = 0;
                    }
                }

                int objTag;
                if (obj is _NotAllowed)
                {
                    objTag = 2;
                }
                else
                {
                    if (obj is DownloadedTo)
                    {
                        objTag = 1;
                    }
                    else
                    {
                        objTag = 0;
                    }
                }

                if (thisTag == objTag)
                {
                    if (this is AlreadyExistsAt)
                    {
                        var left = (AlreadyExistsAt)this;
                        var right = (AlreadyExistsAt)obj;
                        return global::System.String.Equals(left.item, right.item);
                    }

                    if (this is DownloadedTo)
                    {
                        var left = (DownloadedTo)this;
                        var right = (DownloadedTo)obj;
                        return global::System.String.Equals(left.item, right.item);
                    }

                    return true;
                }

                return false;
            }

            return false;
        }
        else
        {
            return obj is null;
        }
    }

    /// <summary>
    /// Sealed, so every case shares this definition.
    /// NewDownloadedTo("x").Equals(NewDownloadedTo("x")) is true although the two are distinct
    /// objects. NewAlreadyExistsAt("x") against NewDownloadedTo("x") is false because case numbers
    /// 0 and 1 differ.
    /// </summary>
    public sealed override bool Equals(object? obj)
    {
        FontDownloadResult self = this;
        FontDownloadResult? other = obj as FontDownloadResult;
        if (other is not null)
        {
            return self.Equals(other);
        }

        return false;
    }

    /// <summary>
    /// Case 0. Its string is fixed at construction and read through Item. DebuggerTypeProxy makes
    /// the debugger show AlreadyExistsAtDebugView instead of the raw field.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Vallavan.Prism.FontDownloadResult.AlreadyExistsAtDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class AlreadyExistsAt : global::Vallavan.Prism.FontDownloadResult
    {
        /// <summary>
        /// Internal, so the base-class comparison, equality and hash methods read it directly
        /// rather than through Item.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string item;

        /// <summary>
        /// Internal, so outside this assembly instances come only from NewAlreadyExistsAt.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FontDownloadResult))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AlreadyExistsAt(string item)
            : base()
        {
            this.item = item;
        }

        /// <summary>
        /// CompilationMapping with Field, 0, 0 marks this as field 0 of case 0 for FSharp.Core
        /// reflection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public string Item
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return item;
            }
        }
    }

    /// <summary>
    /// Case 1. It has the same shape as AlreadyExistsAt but is a separate type, so equality and
    /// ordering keep the two apart even for identical strings.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Vallavan.Prism.FontDownloadResult.DownloadedToDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class DownloadedTo : global::Vallavan.Prism.FontDownloadResult
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string item;

        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FontDownloadResult))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal DownloadedTo(string item)
            : base()
        {
            this.item = item;
        }

        /// <summary>
        /// Marks this as field 0 of case 1 for FSharp.Core reflection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public string Item
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return item;
            }
        }
    }

    /// <summary>
    /// Case 2, with no data. Being internal, it is reached outside this assembly only through
    /// NotAllowed and recognised with IsNotAllowed or Tag.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Vallavan.Prism.FontDownloadResult.NotAllowedDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class _NotAllowed : global::Vallavan.Prism.FontDownloadResult
    {
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FontDownloadResult))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal _NotAllowed()
            : base()
        {
        }
    }

    /// <summary>
    /// Debugger proxy. When an AlreadyExistsAt is expanded, the debugger shows this object's Item,
    /// while _obj itself stays hidden by DebuggerBrowsable Never.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class AlreadyExistsAtDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Vallavan.Prism.FontDownloadResult.AlreadyExistsAt _obj;

        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FontDownloadResult))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public AlreadyExistsAtDebugView(global::Vallavan.Prism.FontDownloadResult.AlreadyExistsAt obj)
        {
            _obj = obj;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]

        public string Item
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return _obj.item;
            }
        }
    }

    /// <summary>
    /// Debugger proxy for DownloadedTo. It shows Item in place of the hidden item field.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class DownloadedToDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Vallavan.Prism.FontDownloadResult.DownloadedTo _obj;

        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FontDownloadResult))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DownloadedToDebugView(global::Vallavan.Prism.FontDownloadResult.DownloadedTo obj)
        {
            _obj = obj;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]

        public string Item
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return _obj.item;
            }
        }
    }

    /// <summary>
    /// Proxy for NotAllowed. Its only field is hidden from the debugger, so the expanded view shows
    /// no members.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class NotAllowedDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Vallavan.Prism.FontDownloadResult._NotAllowed _obj;

        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.FontDownloadResult))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public NotAllowedDebugView(global::Vallavan.Prism.FontDownloadResult._NotAllowed obj)
        {
            _obj = obj;
        }
    }
}
