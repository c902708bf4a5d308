/*
 * Turns an indexed type definition into a sequence of styled inline text runs for display in the
 * WPF user interface. The public format method switches on the union tag of the node's
 * TypeDefinition and emits tokens in reading order. Plain types become one styled name, while
 * sized, option, array and collection types add punctuation, numbers and separators around it.
 * Object references, .NET types and labels are passed to delegates on the
 * TypeDefinitionFormatContext, and element types are formatted by recursing into the node's
 * Parameters. Every method is a lazy iterator, so nothing is built until the result is enumerated,
 * and each enumeration creates new Run objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Vallavan.Index.Snapshot;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[RequireQualifiedAccess]
public static partial class TypeDefinitionFormatter
{
    /// <summary>
    /// Yields exactly one inline holding a Run styled as a type name; the other builders here start
    /// from this token.
    /// </summary>
    internal static IEnumerable<TextContent> typeToken(string typeName, bool indent)
    {
        // With indent set, a single leading space is added to the name, but every call in this
        // file passes false.
        var run = new Run((indent ? " " : "") + typeName);
        SkinExtensions.ApplySkin(run, Skin.Type.TextElement.TypeName);
        yield return TextContent.NewInline(run);
    }

    /// <summary>
    /// Appends a bracketed size after the type name, so sizedType("Code", 20) yields the name, "[",
    /// the number 20 and "]" as five separate tokens.
    /// </summary>
    internal static IEnumerable<TextContent> sizedType(string typeName, int dim)
    {
        foreach (var x in typeToken(typeName, false)) yield return x;
        yield return punctuation("[");
        yield return number(dim);
        yield return punctuation("]");
    }

    /// <summary>
    /// Shows the type name followed by " (...)", keeping the possibly long literal text out of the
    /// line itself.
    /// </summary>
    internal static IEnumerable<TextContent> literalType(string typeName, string literal)
    {
        foreach (var x in typeToken(typeName, false)) yield return x;
        yield return punctuation(" (");
        // Only the three dots are visible; the full literal is reached by hovering, because it
        // sits in a TextBlock set as the dots' tooltip.
        var ellipsis = new Run("...");
        ellipsis.ToolTip = new TextBlock(new Run(literal));
        yield return TextContent.NewInline(ellipsis);
        yield return punctuation(")");
    }

    /// <summary>
    /// Builds one entry of a TextConst value: "ENU = Hello" when an identifier is present, or just
    /// "Hello" when it is not.
    /// </summary>
    internal static string formatNamedRecordItem(IdentifierEqualsString ies)
    {
        var id = ies.Identifier;
        // A missing identifier leaves only the string part, with no " = " prefix.
        if (id != null)
        {
            return Extensions.ToText(id) + " = " + ies.String;
        }
        return ies.String;
    }

    /// <summary>
    /// Walks the type definition of tydefNode and yields its display tokens. Composite types
    /// recurse through tydefNode.Parameters for their element types, and object, .NET and label
    /// types are delegated to callbacks carried by ctx.
    /// </summary>
    public static IEnumerable<TextContent> format(TypeDefinitionFormatContext ctx, TypeDefinitionIndexNode<NodePath> tydefNode)
    {
        TypeDefinition ty = tydefNode.TypeDefinition;
        // Each case casts ty to the case class matching its tag; if a tag and class ever disagree,
        // the cast throws InvalidCastException while the sequence is being enumerated.
        switch (ty.Tag)
        {
            // Types with no extra data map straight to one type-name token.
            case 0: foreach (var x in typeToken("Action", false)) yield return x; break;
            case 1: foreach (var x in typeToken("Blob", false)) yield return x; break;
            case 2: foreach (var x in typeToken("Date", false)) yield return x; break;
            case 3: foreach (var x in typeToken("Time", false)) yield return x; break;
            case 4: foreach (var x in typeToken("Integer", false)) yield return x; break;
            case 5: foreach (var x in typeToken("Boolean", false)) yield return x; break;
            case 6: foreach (var x in typeToken("DateTime", false)) yield return x; break;
            case 7: foreach (var x in typeToken("Decimal", false)) yield return x; break;
            case 8: foreach (var x in typeToken("Byte", false)) yield return x; break;
            case 9: foreach (var x in typeToken("RecordRef", false)) yield return x; break;
            case 10: foreach (var x in typeToken("GUID", false)) yield return x; break;
            case 11: foreach (var x in typeToken("Dialog", false)) yield return x; break;
            case 12: foreach (var x in typeToken("ExecutionMode", false)) yield return x; break;
            case 13: foreach (var x in typeToken("Char", false)) yield return x; break;
            case 14: foreach (var x in typeToken("DateFormula", false)) yield return x; break;
            case 15:
                // An Option type carries the list of its member names in Item1, and each name may
                // be absent.
                var o2 = (TypeDefinition.TypeOption)ty;
                foreach (var x in typeToken("Option", false))
                {
                    yield return x;
                }
                // An empty Run with the default code style is emitted between the "Option" keyword
                // and the first member.
                var emptyRun = new Run();
                SkinExtensions.ApplySkin(emptyRun, Vallavan.Services.WorkspaceQuery.CodeKind.Default);
                yield return TextContent.NewInline(emptyRun);
                var itemIndex = 0;
                // itemIndex counts members from zero; it drives both the separators and the
                // tooltip text.
                foreach (var idOpt in o2.Item1)
                {
                    // A separator goes before every member except the first, so three members
                    // yield value, separator, value, separator, value.
                    if (itemIndex > 0)
                    {
                        yield return separator(null);
                    }
                    // An absent member name (an F# None, which is null at run time) shows as empty
                    // text, yet still takes its slot and a tooltip.
                    string idString = idOpt != null ? Extensions.ToText(idOpt.Value) : "";
                    var valueRun = new Run(idString);
                    SkinExtensions.ApplySkin(valueRun, Skin.Type.TextElement.OptionLiteral);
                    // For the first of three members named Red, the tooltip reads "Option value at
                    // index 0 (1 of 3) : Red"; the invariant culture keeps the digits the same on
                    // any system locale.
                    valueRun.ToolTip = "Option value at index " + itemIndex.ToString(CultureInfo.InvariantCulture) + " (" + (itemIndex + 1).ToString(CultureInfo.InvariantCulture) + " of " + o2.Item1.Length.ToString(CultureInfo.InvariantCulture) + ") : " + idString;
                    yield return TextContent.NewInline(valueRun);
                    ++itemIndex;
                }
                break;
            case 16: foreach (var x in typeToken("TableFilter", false)) yield return x; break;
            case 17: foreach (var x in typeToken("TransactionType", false)) yield return x; break;
            case 18: foreach (var x in typeToken("ClientType", false)) yield return x; break;
            case 19: foreach (var x in typeToken("Variant", false)) yield return x; break;
            case 20: foreach (var x in typeToken("InStream", false)) yield return x; break;
            case 21: foreach (var x in typeToken("OutStream", false)) yield return x; break;
            case 22: foreach (var x in typeToken("FieldRef", false)) yield return x; break;
            case 23: foreach (var x in typeToken("KeyRef", false)) yield return x; break;
            case 24: foreach (var x in typeToken("File", false)) yield return x; break;
            case 25: foreach (var x in typeToken("RecordID", false)) yield return x; break;
            case 26: foreach (var x in typeToken("BigInteger", false)) yield return x; break;
            case 27: foreach (var x in typeToken("Duration", false)) yield return x; break;
            case 28: foreach (var x in typeToken("BigText", false)) yield return x; break;
            case 29: foreach (var x in typeToken("FilterPageBuilder", false)) yield return x; break;
            case 30: foreach (var x in typeToken("TextEncoding", false)) yield return x; break;
            case 31: foreach (var x in typeToken("TableConnectionType", false)) yield return x; break;
            case 32: foreach (var x in typeToken("ReportFormat", false)) yield return x; break;

            case 33:
                // Code always carries a length, so it always renders in sized form, for example
                // Code[20].
                var x46 = ((TypeDefinition.TypeCode)ty).Item1;
                foreach (var x in sizedType("Code", x46)) yield return x;
                break;

            case 34:
                // A Text with no length (a null option) renders as bare "Text"; otherwise it
                // renders sized, for example Text[100].
                if (((TypeDefinition.TypeText)ty).Item1 == null)
                {
                    foreach (var x in typeToken("Text", false)) yield return x;
                } else
                {
                    var s43 = ((TypeDefinition.TypeText)ty).Item1.Value;
                    foreach (var x in sizedType("Text", s43)) yield return x;
                }
                break;

            case 35:
                // SecretText follows the same rule as Text: bare name without a length, sized form
                // with one.
                if (((TypeDefinition.TypeSecretText)ty).Item1 == null)
                {
                    foreach (var x in typeToken("SecretText", false)) yield return x;
                } else
                {
                    var s45 = ((TypeDefinition.TypeSecretText)ty).Item1.Value;
                    foreach (var x in sizedType("SecretText", s45)) yield return x;
                }
                break;

            case 36:
                // Record and the other object kinds pass false, a display label, the ready-made
                // keyword tokens and the raw definition to formatObjectReferenceType, and yield
                // whatever tokens it returns.
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Record", typeToken("Record", false), ty))) yield return x;
                break;
            case 37:
                {
                    // A temporary record is shown as a separately styled "Temporary " run followed
                    // by the usual Record token, collected into a list so the callback receives
                    // both as one prefix.
                    var runElem = new Run("Temporary ");
                    SkinExtensions.ApplySkin(runElem, Skin.Type.TextElement.TypeName);
                    var content = new List<TextContent> { TextContent.NewInline(runElem) };
                    content.AddRange(typeToken("Record", false));
                    foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Temporary Record", content, ty))) yield return x;
                    break;
                }
            case 38:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Codeunit", typeToken("Codeunit", false), ty))) yield return x;
                break;
            case 39:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Interface", typeToken("Interface", false), ty))) yield return x;
                break;
            case 40:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "ControlAddIn", typeToken("ControlAddIn", false), ty))) yield return x;
                break;
            case 41:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Page", typeToken("Page", false), ty))) yield return x;
                break;
            case 42:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "TestPage", typeToken("TestPage", false), ty))) yield return x;
                break;
            case 43:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "TestRequestPage", typeToken("TestRequestPage", false), ty))) yield return x;
                break;

            case 44: foreach (var x in typeToken("TestPermissions", false)) yield return x; break;
            case 45: foreach (var x in typeToken("Notification", false)) yield return x; break;
            case 46: foreach (var x in typeToken("NotificationScope", false)) yield return x; break;
            case 47: foreach (var x in typeToken("Media", false)) yield return x; break;
            case 48: foreach (var x in typeToken("MediaSet", false)) yield return x; break;
            case 49: foreach (var x in typeToken("SessionSettings", false)) yield return x; break;
            case 50: foreach (var x in typeToken("DataClassification", false)) yield return x; break;
            case 51: foreach (var x in typeToken("Verbosity", false)) yield return x; break;

            case 52:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Report", typeToken("Report", false), ty))) yield return x;
                break;
            case 53:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "XMLport", typeToken("XMLport", false), ty))) yield return x;
                break;
            case 54:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Query", typeToken("Query", false), ty))) yield return x;
                break;
            case 55:
                // .NET types get the whole index node rather than only the definition, so the
                // callback can also read the node's other data.
                foreach (var x in ctx.formatDotNet.Invoke(tydefNode)) yield return x;
                break;

            case 56:
                // Item1 holds the array's dimension sizes, which are rendered inside one pair of
                // brackets.
                var dimensions = ((TypeDefinition.TypeArray)ty).Item1;
                yield return keyword("Array");
                yield return punctuation("[");
                var first = true;
                // The first flag keeps the separator between sizes only, so dimensions 10 and 5
                // render as Array[10, 5] rather than with a leading separator.
                foreach (var dim in dimensions)
                {
                    if (first)
                    {
                        first = false;
                    } else {
                        yield return separator(null);
                    }
                    yield return number(dim);
                }
                yield return punctuation("]");
                yield return keyword(" of ");
                // The element type comes from the first child parameter of the node and is
                // formatted by recursing into format with the same context.
                var p2 = tydefNode.Parameters[0];
                foreach (var x in format(ctx, p2)) yield return x;
                break;

            case 57:
                foreach (var x in ctx.formatObjectReferenceType.Invoke(new Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>(false, "Enum", typeToken("Enum", false), ty))) yield return x;
                break;

            case 58:
                // Item1 is an F# list of identifier and string pairs, one entry per TextConst
                // value.
                var fs = ((TypeDefinition.TypeTextConst)ty).Item1;
                var constKeyword = "TextConst";
                var result = "";
                // In an F# list the final empty node has a null TailOrNull, so this loop visits
                // each non-empty node once and stops before reading the empty one's head.
                for (var l = fs; l.TailOrNull != null; l = l.TailOrNull)
                {
                    var arg = l.HeadOrDefault;
                    // Entries are joined with ", ", so entries ENU = Hi and Bye give "ENU = Hi,
                    // Bye"; an empty list leaves result as empty text.
                    result = result.Length == 0
                        ? formatNamedRecordItem(arg)
                        : result + ", " + formatNamedRecordItem(arg);
                }
                // The joined values are shown only in the tooltip of the "TextConst (...)"
                // display.
                foreach (var x in literalType(constKeyword, result)) yield return x;
                break;

            case 59:
                // A simple type with no dedicated case is shown by its own name text from Item1.
                var s41 = ((TypeDefinition.TypeSimpleUnspecified)ty).Item1;
                foreach (var x in typeToken(s41, false)) yield return x;
                break;

            case 60:
                foreach (var x in typeToken("Dictionary", false)) yield return x;
                yield return keyword(" of ");
                yield return punctuation("[");
                // A Dictionary node is expected to hold the key type at parameter 0 and the value
                // type at parameter 1, each formatted recursively inside one bracket pair.
                var p4 = tydefNode.Parameters[0];
                foreach (var x in format(ctx, p4)) yield return x;
                yield return separator(null);
                var p5 = tydefNode.Parameters[1];
                foreach (var x in format(ctx, p5)) yield return x;
                yield return punctuation("]");
                break;

            case 61:
                foreach (var x in typeToken("List", false)) yield return x;
                yield return keyword(" of ");
                yield return punctuation("[");
                // A List node takes its single element type from parameter 0, giving for example
                // List of [Integer].
                var p6 = tydefNode.Parameters[0];
                foreach (var x in format(ctx, p6)) yield return x;
                yield return punctuation("]");
                break;

            case 62:
                var p47 = (TypeDefinition.TypeLabel)ty;
                var s48 = p47.Item1; // Source code text
                var attrs = p47.Item2;
                // The trailing space is part of the token text and separates the keyword from the
                // label text that follows.
                foreach (var x in typeToken("Label ", false)) yield return x;
                // formatLabel receives the label's source text and its optional attributes, and
                // returns a single token rather than a sequence.
                yield return ctx.formatLabel.Invoke(new Tuple<string, FSharpOption<LabelAttributes>>(s48, attrs));
                break;

            case 63:
                // The XML, JSON, HTTP and remaining platform types all use the plain one-token
                // form.
                foreach (var x in typeToken("XmlAttribute", false)) yield return x;
                break;

            case 64:
                foreach (var x in typeToken("XmlAttributeCollection", false)) yield return x;
                break;

            case 65:
                foreach (var x in typeToken("XmlCData", false)) yield return x;
                break;

            case 66:
                foreach (var x in typeToken("XmlComment", false)) yield return x;
                break;

            case 67:
                foreach (var x in typeToken("XmlDeclaration", false)) yield return x;
                break;

            case 68:
                foreach (var x in typeToken("XmlDocument", false)) yield return x;
                break;

            case 69:
                foreach (var x in typeToken("XmlDocumentType", false)) yield return x;
                break;

            case 70:
                foreach (var x in typeToken("XmlElement", false)) yield return x;
                break;

            case 71:
                foreach (var x in typeToken("XmlNamespaceManager", false)) yield return x;
                break;

            case 72:
                foreach (var x in typeToken("XmlNameTable", false)) yield return x;
                break;

            case 73:
                foreach (var x in typeToken("XmlNode", false)) yield return x;
                break;

            case 74:
                foreach (var x in typeToken("XmlNodeList", false)) yield return x;
                break;

            case 75:
                foreach (var x in typeToken("XmlProcessingInstruction", false)) yield return x;
                break;

            case 76:
                foreach (var x in typeToken("XmlReadOptions", false)) yield return x;
                break;

            case 77:
                foreach (var x in typeToken("XmlText", false)) yield return x;
                break;

            case 78:
                foreach (var x in typeToken("XmlWriteOptions", false)) yield return x;
                break;

            case 79:
                foreach (var x in typeToken("JsonArray", false)) yield return x;
                break;

            case 80:
                foreach (var x in typeToken("JsonObject", false)) yield return x;
                break;

            case 81:
                foreach (var x in typeToken("JsonToken", false)) yield return x;
                break;

            case 82:
                foreach (var x in typeToken("JsonValue", false)) yield return x;
                break;

            case 83:
                foreach (var x in typeToken("HttpHeaders", false)) yield return x;
                break;

            case 84:
                foreach (var x in typeToken("HttpRequestType", false)) yield return x;
                break;

            case 85:
                foreach (var x in typeToken("HttpRequestMessage", false)) yield return x;
                break;

            case 86:
                foreach (var x in typeToken("HttpResponseMessage", false)) yield return x;
                break;

            case 87:
                foreach (var x in typeToken("TestHttpRequestMessage", false)) yield return x;
                break;

            case 88:
                foreach (var x in typeToken("TestHttpResponseMessage", false)) yield return x;
                break;

            case 89:
                foreach (var x in typeToken("HttpClient", false)) yield return x;
                break;

            case 90:
                foreach (var x in typeToken("HttpContent", false)) yield return x;
                break;

            case 91:
                foreach (var x in typeToken("ModuleDependencyInfo", false)) yield return x;
                break;

            case 92:
                foreach (var x in typeToken("ModuleInfo", false)) yield return x;
                break;

            case 93:
                foreach (var x in typeToken("TextBuilder", false)) yield return x;
                break;

            case 94:
                foreach (var x in typeToken("Version", false)) yield return x;
                break;

            case 95:
                foreach (var x in typeToken("WebServiceActionContext", false)) yield return x;
                break;

            case 96:
                foreach (var x in typeToken("WebServiceActionResultCode", false)) yield return x;
                break;

            case 97:
                foreach (var x in typeToken("ObjectType", false)) yield return x;
                break;

            case 98:
                foreach (var x in typeToken("DefaultLayout", false)) yield return x;
                break;

            case 99:
                foreach (var x in typeToken("SecurityFilter", false)) yield return x;
                break;

            // No case handles tag 100, so that tag takes the default branch.
            case 101:
                foreach (var x in typeToken("Generic", false)) yield return x;
                break;

            case 102:
                foreach (var x in typeToken("DataScope", false)) yield return x;
                break;

            case 103:
                foreach (var x in typeToken("ErrorInfo", false)) yield return x;
                break;

            case 104:
                foreach (var x in typeToken("ErrorType", false)) yield return x;
                break;

            case 105:
                foreach (var x in typeToken("ExecutionContext", false)) yield return x;
                break;

            case 106:
                foreach (var x in typeToken("FieldClass", false)) yield return x;
                break;

            case 107:
                foreach (var x in typeToken("FieldType", false)) yield return x;
                break;

            case 108:
                foreach (var x in typeToken("PageBackgroundTaskErrorLevel", false)) yield return x;
                break;

            case 109:
                foreach (var x in typeToken("TransactionModel", false)) yield return x;
                break;

            case 110:
                foreach (var x in typeToken("TelemetryScope", false)) yield return x;
                break;

            case 111:
                foreach (var x in typeToken("DataTransfer", false)) yield return x;
                break;

            case 112:
                foreach (var x in typeToken("IsolationLevel", false)) yield return x;
                break;

            case 113:
                foreach (var x in typeToken("PromptMode", false)) yield return x;
                break;

            case 114:
                foreach (var x in typeToken("FileUpload", false)) yield return x;
                break;

            case 115:
                foreach (var x in typeToken("Cookie", false)) yield return x;
                break;

            case 116:
                foreach (var x in typeToken("PageStyle", false)) yield return x;
                break;

            case 117:
                foreach (var x in typeToken("ReportLayoutType", false)) yield return x;
                break;

            case 118:
                foreach (var x in typeToken("TestAction", false)) yield return x;
                break;

            case 119:
                foreach (var x in typeToken("TestField", false)) yield return x;
                break;

            case 120:
                foreach (var x in typeToken("TestFilter", false)) yield return x;
                break;

            case 121:
                foreach (var x in typeToken("TestPart", false)) yield return x;
                break;

            case 122:
                foreach (var x in typeToken("RequestPage", false)) yield return x;
                break;

            case 123:
                foreach (var x in typeToken("SecurityOperationResult", false)) yield return x;
                break;

            case 124:
                foreach (var x in typeToken("AuditCategory", false)) yield return x;
                break;

            case 125:
                foreach (var x in typeToken("DataSourceContext", false)) yield return x;
                break;

            case 126:
                foreach (var x in typeToken("TestHandlerContext", false)) yield return x;
                break;

            // Any tag without its own case here, including 100 and anything above 126, is shown as
            // "Any" rather than throwing.
            default:
                foreach (var x in typeToken("Any", false)) yield return x;
                break;
        }
    }
}
