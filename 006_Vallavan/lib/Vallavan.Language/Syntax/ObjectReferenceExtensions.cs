namespace Vallavan.Syntax
{
    /// <summary>Object references made by the reports.</summary>
    public static class ObjectReferenceExtensions
    {
        /// <summary>A reference to an object of the type by the reference (its name or id).</summary>
        public static ObjectReference Create(ObjectType objectType, Reference reference) => new ObjectReference(objectType, reference);

        /// <summary>
        /// Whether a declaration search looks into the object: the object kinds that declare
        /// procedures, triggers or fields (not permission sets, profiles, enums, add-ins and the like).
        /// </summary>
        public static bool IsSearchable(ObjectReference oref) => oref.Type switch
        {
            ObjectType.Table or ObjectType.TableExtension or ObjectType.Page or ObjectType.PageExtension
                or ObjectType.Report or ObjectType.ReportExtension or ObjectType.Codeunit or ObjectType.XmlPort
                or ObjectType.Query or ObjectType.Interface or ObjectType.SystemTable or ObjectType.FORM
                or ObjectType.DATAPORT => true,
            _ => false,
        };
    }
}
