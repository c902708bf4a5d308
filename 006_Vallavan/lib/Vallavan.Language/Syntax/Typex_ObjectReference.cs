namespace Vallavan.Syntax
{
    /// <summary>Object references made by the reports.</summary>
    public static class Typex_ObjectReference
    {
        /// <summary>A reference to an object of the type by the reference (its name or id).</summary>
        public static ObjectReference Create(ObjectType objectType, Reference reference) => new ObjectReference(objectType, reference);
    }
}
