namespace Vallavan.Syntax
{
    public static class ObjectReferenceFormatExtensions
    {
        /// <summary>The verbose format with the object's id when ids are shown (the Full format),
        /// without it otherwise; other formats are kept as they are.</summary>
        public static ObjectReferenceFormat WithObjectId(this ObjectReferenceFormat format, bool showObjectId) =>
            format == ObjectReferenceFormat.Verbose && showObjectId ? ObjectReferenceFormat.Full : format;
    }
}
