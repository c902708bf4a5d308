/*
 * Adds lookups and formatting on top of the TypeDefinition union. A case-insensitive table maps
 * single AL type names to shared instances for OfSimpleName. TryObjectReference pulls out the
 * object that a Record, Page, Codeunit and similar type points at, and TryObjectRef pairs it with
 * its ObjectType. ToString writes any case back in AL type syntax, relying on TryObjectRef for the
 * object-typed cases. IsObject builds on TryObjectReference and IsEntityType_TypeDefinition.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    public abstract partial class TypeDefinition
    {
        /// <summary>
        /// Filled once when the class is first initialised. It holds the fieldless singletons plus
        /// no-length Text, SecretText and Code, so OfSimpleName hands out shared instances instead
        /// of building new ones.
        /// </summary>
        static readonly Dictionary<string, TypeDefinition> simpleNames = BuildSimpleNames();

        static Dictionary<string, TypeDefinition> BuildSimpleNames()
        {
            // OrdinalIgnoreCase lets "integer" and "INTEGER" find the same entry. The loop strips
            // the four-letter "Type" prefix, so TypeJsonObject becomes the key "JsonObject". Only
            // static properties qualify, so the NewTypeX factory methods are never picked up.
            var names = new Dictionary<string, TypeDefinition>(StringComparer.OrdinalIgnoreCase);
            // Every fieldless case is the type of the same name (TypeInteger is Integer...).
            foreach (var p in typeof(TypeDefinition).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                if (p.PropertyType == typeof(TypeDefinition) && p.Name.StartsWith("Type"))
                    names[p.Name.Substring(4)] = (TypeDefinition)p.GetValue(null);
            // Cases with fields have no property for the loop to find, so their bare forms are
            // added here: Text and SecretText with a None length, and Code with length 0, which
            // ToString prints as plain "Code".
            names["Text"] = NewTypeText(null);
            names["SecretText"] = NewTypeSecretText(null);
            names["Code"] = NewTypeCode(0);
            // Under the case-insensitive comparer, "GUID" and "RecordID" are the same keys as the
            // reflected "Guid" and "RecordId", so these lines store the same singletons again.
            names["GUID"] = TypeGuid;
            names["RecordID"] = TypeRecordId;
            return names;
        }

        /// <summary>The type written as a single name (Integer, Boolean, JsonObject...), or null.</summary>
        public static TypeDefinition OfSimpleName(string name) =>
            name != null && simpleNames.TryGetValue(name.Trim(), out var t) ? t : null;

        /// <summary>The object a Record, Codeunit, Page... type refers to.</summary>
        public FSharpOption<Reference> TryObjectReference => this switch
        {
            TypeRecord x => FSharpOption<Reference>.Some(x.reference),
            TypeTemporaryRecord x => FSharpOption<Reference>.Some(x.reference),
            TypeCodeunit x => FSharpOption<Reference>.Some(x.reference),
            TypeInterface x => FSharpOption<Reference>.Some(x.reference),
            TypeControlAddIn x => FSharpOption<Reference>.Some(x.reference),
            TypePage x => FSharpOption<Reference>.Some(x.reference),
            TypeTestPage x => FSharpOption<Reference>.Some(x.reference),
            TypeTestRequestPage x => FSharpOption<Reference>.Some(x.reference),
            TypeReport x => FSharpOption<Reference>.Some(x.reference),
            TypeXmlPort x => FSharpOption<Reference>.Some(x.reference),
            TypeQuery x => FSharpOption<Reference>.Some(x.reference),
            TypeEnum x => FSharpOption<Reference>.Some(x.reference),
            _ => null,
        };

        /// <summary>The referenced object with its type, for the types that refer to an object.</summary>
        public FSharpOption<ObjectReference> TryObjectRef
        {
            get
            {
                // A null result is F#'s None and means this case does not refer to an object.
                var r = TryObjectReference;
                if (r == null) return null;
                // Only the twelve object-referring cases get past the null check, so the discard
                // arm is reached by TypeEnum alone. Record and TemporaryRecord both become Table,
                // and the three page cases all become Page.
                var type = this switch
                {
                    TypeRecord or TypeTemporaryRecord => ObjectType.Table,
                    TypeCodeunit => ObjectType.Codeunit,
                    TypeInterface => ObjectType.Interface,
                    TypeControlAddIn => ObjectType.ControlAddIn,
                    TypePage or TypeTestPage or TypeTestRequestPage => ObjectType.Page,
                    TypeReport => ObjectType.Report,
                    TypeXmlPort => ObjectType.XmlPort,
                    TypeQuery => ObjectType.Query,
                    _ => ObjectType.Enum,
                };
                // Example: a TypeTestPage gives Some(ObjectReference(Page, its reference)). The
                // TestPage wording is lost here, which is why ToString checks the class name again
                // to restore it.
                return FSharpOption<ObjectReference>.Some(new ObjectReference(type, r.Value));
            }
        }

        /// <summary>True for Record and Temporary Record.</summary>
        public bool IsEntityType_TypeDefinition => IsTypeRecord || IsTypeTemporaryRecord;
        /// <summary>True for the types whose variables are objects (codeunits, pages, reports...).</summary>
        public bool IsObject => TryObjectReference != null && !IsEntityType_TypeDefinition;

        /// <summary>The type as AL writes it ("Code[20]", "Record Customer", "List of [Text]").</summary>
        public override string ToString() => this switch
        {
            TypeCode c => c.Item1 > 0 ? $"Code[{c.Item1}]" : "Code",
            TypeText t => t.Item1 != null ? $"Text[{t.Item1.Value}]" : "Text",
            TypeSecretText t => t.Item1 != null ? $"SecretText[{t.Item1.Value}]" : "SecretText",
            TypeTemporaryRecord r => "Record " + r.reference.Format + " temporary",
            TypeOption o => "Option " + string.Join(",", o.Item1.Select(v => v?.Value.Name ?? "")),
            TypeArray a => $"array[{string.Join(", ", a.Item1)}] of {a.Item2}",
            TypeList l => $"List of [{l.Item1}]",
            TypeDictionary d => $"Dictionary of [{d.Item1}, {d.Item2}]",
            TypeDotNet n => "DotNet " + n.Item1,
            TypeLabel l => "Label '" + l.Item1 + "'",
            TypeTextConst => "TextConst",
            TypeSimpleUnspecified s => s.Item1,
            _ when TryObjectRef is { } o => ObjectTypeNameExtensions.ObjectTypeToAlStringHack(o.Value.Type) switch
            {
                "Table" => "Record",
                var n => GetType().Name.Substring(4) == "TestPage" ? "TestPage" : GetType().Name.Substring(4) == "TestRequestPage" ? "TestRequestPage" : n,
            } + " " + o.Value.Reference.Format,
            _ => GetType().Name.StartsWith("_Type") ? GetType().Name.Substring(5) : GetType().Name,
        };
    }
}
