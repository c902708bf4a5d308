using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>
    /// The kinds of AL objects. The first twenty are the object types of the AL language, in the
    /// order the app lists and counts them; system tables and the legacy C/AL kinds (forms,
    /// dataports, menu suites) follow.
    /// </summary>
    public enum ObjectType
    {
        Table,
        TableExtension,
        Page,
        PageExtension,
        Report,
        ReportExtension,
        Codeunit,
        XmlPort,
        Query,
        ControlAddIn,
        Enum,
        EnumExtension,
        PageCustomization,
        Profile,
        ProfileExtension,
        DotNet,
        Interface,
        PermissionSet,
        PermissionSetExtension,
        Entitlement,
        SystemTable,
        FORM,
        DATAPORT,
        MENUSUITE,
    }

    /// <summary>The kinds of symbols in a compiled module's symbol file, by the names it uses.</summary>
    public enum ObjectKind
    {
        Unknown,
        Table,
        Page,
        Report,
        Codeunit,
        PermissionSet,
        PermissionSetExtension,
        PermissionSetExtensionObjectAccess,
        PermissionSetRequestPage,
        PermissionSetRequestPage2,
        EntitlementSet,
        EntitlementAssignment,
        EntitlementSetDeletePermission,
        EntitlementSetExecutePermission,
        EntitlementSetInsertPermission,
        EntitlementSetModifyPermission,
        EntitlementSetReadPermission,
        EntitlementSetRequestPage,
        ModuleExtensionObject,
        TranslationDefinition,
    }

    /// <summary>What the app says and shows about each object type.</summary>
    public static class ObjectTypeExtensions
    {
        /// <summary>The keyword that declares an object of the type in AL source.</summary>
        public static string Keyword(ObjectType t) => t switch
        {
            ObjectType.Table => "table",
            ObjectType.TableExtension => "tableextension",
            ObjectType.Page => "page",
            ObjectType.PageExtension => "pageextension",
            ObjectType.Report => "report",
            ObjectType.ReportExtension => "reportextension",
            ObjectType.Codeunit => "codeunit",
            ObjectType.XmlPort => "xmlport",
            ObjectType.Query => "query",
            ObjectType.ControlAddIn => "controladdin",
            ObjectType.Enum => "enum",
            ObjectType.EnumExtension => "enumextension",
            ObjectType.PageCustomization => "pagecustomization",
            ObjectType.Profile => "profile",
            ObjectType.ProfileExtension => "profileextension",
            ObjectType.DotNet => "dotnet",
            ObjectType.Interface => "interface",
            ObjectType.PermissionSet => "permissionset",
            ObjectType.PermissionSetExtension => "permissionsetextension",
            ObjectType.Entitlement => "entitlement",
            _ => t.ToString().ToLowerInvariant(),
        };

        /// <summary>Rank for sorting by type: the declaration order of the enum.</summary>
        public static int SortOrder(this ObjectType t) => (int)t;

        /// <summary>True for the types whose objects have an id.</summary>
        public static bool HasId(ObjectType t) => t switch
        {
            ObjectType.ControlAddIn or ObjectType.Profile or ObjectType.ProfileExtension or ObjectType.DotNet
                or ObjectType.Interface or ObjectType.PageCustomization or ObjectType.Entitlement => false,
            _ => true,
        };

        /// <summary>True for the extension types (a page customization is none).</summary>
        public static bool IsExtension(ObjectType t) => t is ObjectType.TableExtension or ObjectType.PageExtension or ObjectType.ReportExtension
            or ObjectType.EnumExtension or ObjectType.ProfileExtension or ObjectType.PermissionSetExtension;

        /// <summary>True for the types an extension type extends.</summary>
        public static bool IsExtensible(ObjectType t) => t is ObjectType.Table or ObjectType.Page or ObjectType.Report
            or ObjectType.Enum or ObjectType.Profile or ObjectType.PermissionSet;

        /// <summary>The group a type is shown in: an extension or customization with the type it extends.</summary>
        public static string GroupName(ObjectType t)
        {
            var extended = ExtendedType(t);
            return ObjectTypeNameExtensions.label(extended.IsValueSome ? extended.Value : t);
        }

        /// <summary>The type that an extension of the given type extends.</summary>
        public static FSharpValueOption<ObjectType> ExtendedType(ObjectType t) => t switch
        {
            ObjectType.TableExtension => FSharpValueOption<ObjectType>.NewValueSome(ObjectType.Table),
            ObjectType.PageExtension => FSharpValueOption<ObjectType>.NewValueSome(ObjectType.Page),
            ObjectType.PageCustomization => FSharpValueOption<ObjectType>.NewValueSome(ObjectType.Page),
            ObjectType.ReportExtension => FSharpValueOption<ObjectType>.NewValueSome(ObjectType.Report),
            ObjectType.EnumExtension => FSharpValueOption<ObjectType>.NewValueSome(ObjectType.Enum),
            ObjectType.ProfileExtension => FSharpValueOption<ObjectType>.NewValueSome(ObjectType.Profile),
            ObjectType.PermissionSetExtension => FSharpValueOption<ObjectType>.NewValueSome(ObjectType.PermissionSet),
            _ => FSharpValueOption<ObjectType>.ValueNone,
        };

        extension(ObjectType t)
        {
            /// <summary>The type's name for people ("Table Extension").</summary>
            public string Descriptor => ObjectTypeNameExtensions.label(t);
            public string ToTitleString() => ObjectTypeNameExtensions.label(t);
            /// <summary>The type's segment in a module member address (lower case, no spaces).</summary>
            public string ToModuleMemberSpecifier() => Keyword(t);
        }
    }

    /// <summary>Functions on object types (the F# module beside the type).</summary>
    public static class ObjectTypeNameExtensions
    {
        public static string label(ObjectType t) => t switch
        {
            ObjectType.TableExtension => "Table Extension",
            ObjectType.PageExtension => "Page Extension",
            ObjectType.ReportExtension => "Report Extension",
            ObjectType.XmlPort => "XmlPort",
            ObjectType.ControlAddIn => "Control Add-in",
            ObjectType.EnumExtension => "Enum Extension",
            ObjectType.PageCustomization => "Page Customization",
            ObjectType.ProfileExtension => "Profile Extension",
            ObjectType.DotNet => ".NET",
            ObjectType.PermissionSet => "Permission Set",
            ObjectType.PermissionSetExtension => "Permission Set Extension",
            ObjectType.SystemTable => "System Table",
            _ => t.ToString(),
        };

        /// <summary>The type as AL writes it in object references (Codeunit, PermissionSet...).</summary>
        public static string ObjectTypeToAlStringHack(ObjectType t) => t == ObjectType.DotNet ? "DotNet" : t.ToString();

        public static bool IsAnyTable(ObjectType t) => t == ObjectType.Table || t == ObjectType.TableExtension;

        /// <summary>Reads a type from its name, its keyword or its label, ignoring case.</summary>
        public static FSharpValueOption<ObjectType> tryFromName(ReadOnlySpan<char> name)
        {
            var text = name.ToString().Replace(" ", "").Replace("-", "");
            foreach (ObjectType t in Enum.GetValues<ObjectType>())
            {
                if (string.Equals(text, t.ToString(), StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(text, ObjectTypeExtensions.Keyword(t), StringComparison.OrdinalIgnoreCase))
                    return FSharpValueOption<ObjectType>.NewValueSome(t);
            }
            return FSharpValueOption<ObjectType>.ValueNone;
        }

        public static FSharpValueOption<ObjectType> tryFromName(string name) => tryFromName(name.AsSpan());
    }
}
