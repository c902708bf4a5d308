/*
 * Names and orders the kinds of navigation nodes, and turns each kind into its name and back. Each
 * kind is one shared instance, made once in the static arrays: the non-object kinds sit in simple
 * at their tag, and each object kind sits in objects at its ObjectType's integer value. Callers
 * get kinds through the static properties, OfObjectType or Parse, and never construct one.
 * ToString writes a kind's name and Parse reads it back. Equality, hashing and ordering go by the
 * tag and the object type, so two instances with the same fields count as equal whether or not
 * they are the same reference.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

#nullable enable
namespace Vallavan.Prism.WorkspaceSession
{
    /// <summary>
    /// The kind of a navigation node: an object of some object type, one of the kinds of
    /// declarations inside an object (each with its link kind, see NavigationNode.LocalLink), a
    /// code line, or a file (whose node name holds a line number).
    /// The name written by ToString is read back by Parse: an object kind is written as its
    /// object type's name, every other kind as its own name.
    /// </summary>
    [Serializable]
    public sealed class NavigationNodeType : IEquatable<NavigationNodeType>, IStructuralEquatable, IComparable<NavigationNodeType>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each tag is the kind's index in names and in simple, and every object kind shares tag 0.
        /// </summary>
        public static class Tags
        {
            public const int Object = 0;
            public const int Variable = 1;
            public const int Parameter = 2;
            public const int Procedure = 3;
            public const int Event = 4;
            public const int Trigger = 5;
            public const int Field = 6;
            public const int FieldModification = 7;
            public const int Key = 8;
            public const int FieldGroup = 9;
            public const int FieldGroupModification = 10;
            public const int Property = 11;
            public const int RequestPage = 12;
            public const int ReportDataItem = 13;
            public const int ReportColumn = 14;
            public const int ReportLayout = 15;
            public const int ReportLabel = 16;
            public const int ReportAddColumns = 17;
            public const int ReportAddDataItems = 18;
            public const int ReportModifyElement = 19;
            public const int QueryDataItem = 20;
            public const int QueryColumn = 21;
            public const int QueryFilter = 22;
            public const int XmlPortTableElement = 23;
            public const int XmlPortTextElement = 24;
            public const int XmlPortTextAttribute = 25;
            public const int XmlPortFieldElement = 26;
            public const int XmlPortFieldAttribute = 27;
            public const int PageControl = 28;
            public const int PageControlArea = 29;
            public const int PageControlChange = 30;
            public const int PageAction = 31;
            public const int PageActionRef = 32;
            public const int PageActionArea = 33;
            public const int PageActionChange = 34;
            public const int PageView = 35;
            public const int PageViewChange = 36;
            public const int AnalysisView = 37;
            public const int AnalysisViewChange = 38;
            public const int EnumValue = 39;
            public const int DotNetAssembly = 40;
            public const int DotNetType = 41;
            public const int CodeLine = 42;
            /// <summary>
            /// CodeLine and File come last; names must keep one entry per tag in this same order,
            /// or ToString and Parse will pair a kind with the wrong name.
            /// </summary>
            public const int File = 43;
        }

        // The names of the kinds other than Object, indexed by tag.
        private static readonly string[] names =
        {
            "Object", "Variable", "Parameter", "Procedure", "Event", "Trigger", "Field", "FieldModification", "Key",
            "FieldGroup", "FieldGroupModification", "Property", "RequestPage", "ReportDataItem", "ReportColumn",
            "ReportLayout", "ReportLabel", "ReportAddColumns", "ReportAddDataItems", "ReportModifyElement",
            "QueryDataItem", "QueryColumn", "QueryFilter", "XmlPortTableElement", "XmlPortTextElement",
            "XmlPortTextAttribute", "XmlPortFieldElement", "XmlPortFieldAttribute", "PageControl", "PageControlArea",
            "PageControlChange", "PageAction", "PageActionRef", "PageActionArea", "PageActionChange", "PageView",
            "PageViewChange", "AnalysisView", "AnalysisViewChange", "EnumValue", "DotNetAssembly", "DotNetType",
            "CodeLine", "File",
        };

        /// <summary>
        /// Static initializers run in textual order, so names must stay declared above this field;
        /// otherwise CreateSimple would read a null array. Slot 0 stays null, because the object
        /// kinds live in objects instead.
        /// </summary>
        private static readonly NavigationNodeType[] simple = CreateSimple();
        /// <summary>
        /// Holds one object kind per ObjectType value, at the slot of that value's integer.
        /// </summary>
        private static readonly NavigationNodeType[] objects = CreateObjects();

        /// <summary>
        /// One of Tags, and Tags.Object for every object kind.
        /// </summary>
        private readonly int tag;
        /// <summary>
        /// This field means something only when tag is Tags.Object. The other kinds hold the enum's
        /// default, so for them it adds nothing to comparison, equality or the hash.
        /// </summary>
        private readonly ObjectType objectType;

        /// <summary>
        /// The constructor is private, so code outside this class takes kinds from the shared
        /// arrays instead of making them.
        /// </summary>
        private NavigationNodeType(int tag, ObjectType objectType)
        {
            this.tag = tag;
            this.objectType = objectType;
        }

        private static NavigationNodeType[] CreateSimple()
        {
            var result = new NavigationNodeType[names.Length];
            // The loop starts at 1 and leaves the Object slot null. Parse's index > 0 test keeps
            // that slot from being handed out.
            for (int i = 1; i < names.Length; i++)
                result[i] = new NavigationNodeType(i, default);
            return result;
        }

        private static NavigationNodeType[] CreateObjects()
        {
            // The result is as long as the enum has values, and each value goes to the slot of its
            // integer; for example, a value of 3 lands in result[3].
            var values = (ObjectType[])Enum.GetValues(typeof(ObjectType));
            var result = new NavigationNodeType[values.Length];
            foreach (var value in values)
                result[(int)value] = new NavigationNodeType(Tags.Object, value);
            return result;
        }

        /// <summary>
        /// Every object kind has tag 0, so the tag alone doesn't tell object kinds apart;
        /// TryObjectType does.
        /// </summary>
        public int Tag => tag;

        /// <summary>
        /// Returns the shared instance for that type. A value with no slot in objects makes the
        /// index throw IndexOutOfRangeException.
        /// </summary>
        public static NavigationNodeType OfObjectType(ObjectType objectType) => objects[(int)objectType];

        /// <summary>The object type of an object kind; ValueNone for every other kind.</summary>
        public FSharpValueOption<ObjectType> TryObjectType =>
            tag == Tags.Object ? FSharpValueOption<ObjectType>.NewValueSome(objectType) : FSharpValueOption<ObjectType>.ValueNone;

        public bool IsObject => tag == Tags.Object;
        public bool IsCodeLine => tag == Tags.CodeLine;
        public bool IsFile => tag == Tags.File;

        /// <summary>
        /// Each of these returns the same shared instance on every call.
        /// </summary>
        public static NavigationNodeType Variable => simple[Tags.Variable];
        public static NavigationNodeType Parameter => simple[Tags.Parameter];
        public static NavigationNodeType Procedure => simple[Tags.Procedure];
        public static NavigationNodeType Event => simple[Tags.Event];
        public static NavigationNodeType Trigger => simple[Tags.Trigger];
        public static NavigationNodeType Field => simple[Tags.Field];
        public static NavigationNodeType FieldModification => simple[Tags.FieldModification];
        public static NavigationNodeType Key => simple[Tags.Key];
        public static NavigationNodeType FieldGroup => simple[Tags.FieldGroup];
        public static NavigationNodeType FieldGroupModification => simple[Tags.FieldGroupModification];
        public static NavigationNodeType Property => simple[Tags.Property];
        public static NavigationNodeType RequestPage => simple[Tags.RequestPage];
        public static NavigationNodeType ReportDataItem => simple[Tags.ReportDataItem];
        public static NavigationNodeType ReportColumn => simple[Tags.ReportColumn];
        public static NavigationNodeType ReportLayout => simple[Tags.ReportLayout];
        public static NavigationNodeType ReportLabel => simple[Tags.ReportLabel];
        public static NavigationNodeType ReportAddColumns => simple[Tags.ReportAddColumns];
        public static NavigationNodeType ReportAddDataItems => simple[Tags.ReportAddDataItems];
        public static NavigationNodeType ReportModifyElement => simple[Tags.ReportModifyElement];
        public static NavigationNodeType QueryDataItem => simple[Tags.QueryDataItem];
        public static NavigationNodeType QueryColumn => simple[Tags.QueryColumn];
        public static NavigationNodeType QueryFilter => simple[Tags.QueryFilter];
        public static NavigationNodeType XmlPortTableElement => simple[Tags.XmlPortTableElement];
        public static NavigationNodeType XmlPortTextElement => simple[Tags.XmlPortTextElement];
        public static NavigationNodeType XmlPortTextAttribute => simple[Tags.XmlPortTextAttribute];
        public static NavigationNodeType XmlPortFieldElement => simple[Tags.XmlPortFieldElement];
        public static NavigationNodeType XmlPortFieldAttribute => simple[Tags.XmlPortFieldAttribute];
        public static NavigationNodeType PageControl => simple[Tags.PageControl];
        public static NavigationNodeType PageControlArea => simple[Tags.PageControlArea];
        public static NavigationNodeType PageControlChange => simple[Tags.PageControlChange];
        public static NavigationNodeType PageAction => simple[Tags.PageAction];
        public static NavigationNodeType PageActionRef => simple[Tags.PageActionRef];
        public static NavigationNodeType PageActionArea => simple[Tags.PageActionArea];
        public static NavigationNodeType PageActionChange => simple[Tags.PageActionChange];
        public static NavigationNodeType PageView => simple[Tags.PageView];
        public static NavigationNodeType PageViewChange => simple[Tags.PageViewChange];
        public static NavigationNodeType AnalysisView => simple[Tags.AnalysisView];
        public static NavigationNodeType AnalysisViewChange => simple[Tags.AnalysisViewChange];
        public static NavigationNodeType EnumValue => simple[Tags.EnumValue];
        public static NavigationNodeType DotNetAssembly => simple[Tags.DotNetAssembly];
        public static NavigationNodeType DotNetType => simple[Tags.DotNetType];
        public static NavigationNodeType CodeLine => simple[Tags.CodeLine];
        public static NavigationNodeType File => simple[Tags.File];

        /// <summary>
        /// For example, Procedure writes "Procedure", taken from names[3], and an object kind
        /// writes its ObjectType member name, which Parse reads back.
        /// </summary>
        public override string ToString() => tag == Tags.Object ? objectType.ToString() : names[tag];

        /// <summary>
        /// Reads a name that ToString wrote: an object type's name gives that object kind, a
        /// kind's name gives that kind. Any other name is refused with an ArgumentException.
        /// </summary>
        public static NavigationNodeType Parse(string name)
        {
            // A null name gives -1 here and falls through to the throw.
            int index = Array.IndexOf(names, name);
            // The test index > 0 leaves out both -1 (not found) and 0, the "Object" entry, whose
            // slot in simple is null. A kind's name is checked first, so it wins over an object
            // type with the same name.
            if (index > 0)
                return simple[index];
            // Enum.TryParse on its own would also accept numeric text such as "3" and comma-joined
            // names; the letters-only check refuses both. Matching is case-sensitive, since
            // ignoreCase is false.
            if (!string.IsNullOrEmpty(name) && name.All(char.IsLetter) && Enum.TryParse<ObjectType>(name, false, out var objectType))
                return OfObjectType(objectType);
            throw new ArgumentException($"Unknown navigation node type: '{name}'", nameof(name));
        }

        public int CompareTo(NavigationNodeType? other)
        {
            // Null sorts before every kind.
            if (other is null)
                return 1;
            // Object kinds (tag 0) sort before all others and are ordered among themselves by
            // ObjectType. The other kinds follow in tag order, since their objectType values are
            // equal defaults.
            int result = tag.CompareTo(other.tag);
            return result != 0 ? result : objectType.CompareTo(other.objectType);
        }

        /// <summary>
        /// An argument that isn't a NavigationNodeType makes the cast throw InvalidCastException,
        /// while null goes to the null case above.
        /// </summary>
        public int CompareTo(object? obj) => CompareTo((NavigationNodeType?)obj);

        /// <summary>
        /// The comparer is ignored, so this gives the same result as the typed comparison.
        /// </summary>
        public int CompareTo(object? other, IComparer comparer) => CompareTo((NavigationNodeType?)other);

        /// <summary>
        /// Compares by fields, not by reference.
        /// </summary>
        public bool Equals(NavigationNodeType? other) =>
            other is not null && tag == other.tag && objectType == other.objectType;

        public override bool Equals(object? obj) => obj is NavigationNodeType other && Equals(other);

        public bool Equals(object? other, IEqualityComparer comparer) => Equals(other);

        /// <summary>
        /// Object kinds hash to 1000 plus their type's integer, so a type value of 2 gives 1002;
        /// the other kinds hash to their tag. Equal kinds share both fields, so they always share a
        /// hash.
        /// </summary>
        public override int GetHashCode() => tag == Tags.Object ? 1000 + (int)objectType : tag;

        public int GetHashCode(IEqualityComparer comparer) => GetHashCode();
    }
}
