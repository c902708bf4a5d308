using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Vallavan.Xform;

/// <summary>
/// An object's syntax tree as XML ("Save Object AST"): each value an element named by its type (a
/// union case by its case), each public property a child element named by the property; text,
/// numbers and other plain values as the element's text, sequences as their items. F# option None
/// (null) is left out, as are a union's Tag and IsCase flags; a value met again on the way down
/// (a cycle) is written by name only.
/// </summary>
public static class XmlXform
{
    private const int MaxDepth = 64;

    public static XDocument ToXml(object value) => new XDocument(Element(XmlConvert.EncodeLocalName(TypeName(value)), value, new HashSet<object>(ReferenceEqualityComparer.Instance), 0));

    /// <summary>An object of an object store as XML, as ToXml.</summary>
    public static XDocument xformObject(object obj) => ToXml(obj);

    public static void Save(this XDocument document, FileInfo file) => document.Save(file.FullName);

    private static string TypeName(object value)
    {
        if (value == null)
            return "null";
        var name = value.GetType().Name;
        var tick = name.IndexOf('`');
        return tick < 0 ? name : name[..tick];
    }

    private static bool IsPlain(Type type) =>
        type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
        || type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(Uri) || type == typeof(DateTimeOffset);

    private static XElement Element(string name, object value, HashSet<object> seen, int depth)
    {
        var element = new XElement(name);
        if (value == null)
            return element;
        var type = value.GetType();
        if (IsPlain(type))
        {
            element.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "";
            return element;
        }
        if (depth >= MaxDepth || (!type.IsValueType && !seen.Add(value)))
        {
            element.SetAttributeValue("ref", TypeName(value));
            return element;
        }
        try
        {
            if (value is IEnumerable sequence)
            {
                foreach (var item in sequence)
                {
                    if (item != null)
                        element.Add(Element(XmlConvert.EncodeLocalName(TypeName(item)), item, seen, depth + 1));
                }
                return element;
            }
            var isUnion = type.GetProperty("Tag", BindingFlags.Public | BindingFlags.Instance) != null;
            if (isUnion && name != TypeName(value))
                element.SetAttributeValue("case", TypeName(value));
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || !property.CanRead)
                    continue;
                if (isUnion && (property.Name == "Tag" || (property.Name.StartsWith("Is", StringComparison.Ordinal) && property.PropertyType == typeof(bool))))
                    continue;
                object child;
                try
                {
                    child = property.GetValue(value);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }
                if (child != null)
                    element.Add(Element(XmlConvert.EncodeLocalName(property.Name), child, seen, depth + 1));
            }
            return element;
        }
        finally
        {
            if (!type.IsValueType)
                seen.Remove(value);
        }
    }
}
