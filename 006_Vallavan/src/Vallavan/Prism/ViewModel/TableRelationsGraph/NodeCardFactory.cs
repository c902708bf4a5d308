/*
 * Turns an ObjectType into three display forms for graph node cards: a three-letter badge code, a
 * readable kind name and an accent color. It also looks up a theme brush and falls back to a solid
 * color. The three mapping methods are separate switches, so a kind added to ObjectType needs a
 * case in each one, or it shows "OBJ", "Object" and the olive default color.
 */
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph;

/// <summary>
/// Shared factory for creating node cards from object UID or ObjectType.
/// Eliminates duplication of kindLabel/kindFullLabel/kindAccent across views.
/// </summary>
public static partial class NodeCardFactory
{
    /// <summary>
    /// Returns a fixed three-letter uppercase code for the badge; for example, PageExtension gives
    /// "PGX", and any value without a case gives "OBJ".
    /// </summary>
    public static string kindLabel(ObjectType objType)
    {
        switch (objType)
        {
            case ObjectType.Table: return "TBL";
            case ObjectType.TableExtension: return "TBX";
            case ObjectType.Page: return "PAG";
            case ObjectType.PageExtension: return "PGX";
            case ObjectType.Report: return "RPT";
            case ObjectType.ReportExtension: return "RPX";
            case ObjectType.Codeunit: return "COD";
            case ObjectType.XmlPort: return "XPT";
            case ObjectType.Query: return "QRY";
            case ObjectType.ControlAddIn: return "CAI";
            case ObjectType.Enum: return "ENM";
            case ObjectType.EnumExtension: return "ENX";
            case ObjectType.PageCustomization: return "PGC";
            case ObjectType.Profile: return "PRO";
            case ObjectType.ProfileExtension: return "PRX";
            case ObjectType.DotNet: return "NET";
            case ObjectType.Interface: return "ITF";
            case ObjectType.PermissionSet: return "PRM";
            case ObjectType.PermissionSetExtension: return "PMX";
            case ObjectType.Entitlement: return "ENT";
            default: return "OBJ";
        }
    }

    /// <summary>
    /// Returns the spelled-out name that matches kindLabel case for case, so "PGX" pairs with "Page
    /// extension" and an unlisted value gives "Object".
    /// </summary>
    public static string kindFullLabel(ObjectType objType)
    {
        switch (objType)
        {
            case ObjectType.Table: return "Table";
            case ObjectType.TableExtension: return "Table extension";
            case ObjectType.Page: return "Page";
            case ObjectType.PageExtension: return "Page extension";
            case ObjectType.Report: return "Report";
            case ObjectType.ReportExtension: return "Report extension";
            case ObjectType.Codeunit: return "Codeunit";
            case ObjectType.XmlPort: return "XmlPort";
            case ObjectType.Query: return "Query";
            case ObjectType.ControlAddIn: return "Control add-in";
            case ObjectType.Enum: return "Enum";
            case ObjectType.EnumExtension: return "Enum extension";
            case ObjectType.PageCustomization: return "Page customization";
            case ObjectType.Profile: return "Profile";
            case ObjectType.ProfileExtension: return "Profile extension";
            case ObjectType.DotNet: return "DotNet";
            case ObjectType.Interface: return "Interface";
            case ObjectType.PermissionSet: return "Permission set";
            case ObjectType.PermissionSetExtension: return "Permission set extension";
            case ObjectType.Entitlement: return "Entitlement";
            default: return "Object";
        }
    }

    /// <summary>
    /// Groups related kinds under one color rather than giving each kind its own: extensions and
    /// customizations share their base kind's color, so PageCustomization returns the same green
    /// (71, 156, 107) as Page.
    /// </summary>
    public static System.Windows.Media.Color kindAccent(ObjectType objType)
    {
        switch (objType)
        {
            case ObjectType.Table:
            case ObjectType.TableExtension:
                return System.Windows.Media.Color.FromRgb(66, 139, 202);
            case ObjectType.Page:
            case ObjectType.PageExtension:
            case ObjectType.PageCustomization:
                return System.Windows.Media.Color.FromRgb(71, 156, 107);
            case ObjectType.Report:
            case ObjectType.ReportExtension:
                return System.Windows.Media.Color.FromRgb(139, 92, 196);
            case ObjectType.Codeunit:
                return System.Windows.Media.Color.FromRgb(201, 115, 28);
            case ObjectType.XmlPort:
                return System.Windows.Media.Color.FromRgb(22, 149, 154);
            case ObjectType.Query:
                return System.Windows.Media.Color.FromRgb(139, 87, 42);
            case ObjectType.Enum:
            case ObjectType.EnumExtension:
                return System.Windows.Media.Color.FromRgb(112, 112, 130);
            case ObjectType.Interface:
                return System.Windows.Media.Color.FromRgb(96, 96, 112);
            // Kinds that have a label but no color case here, such as ControlAddIn, Profile,
            // DotNet or PermissionSet, all get this shared fallback color.
            default:
                return System.Windows.Media.Color.FromRgb(128, 112, 64);
        }
    }

    /// <summary>
    /// Looks up a WPF theme brush by key, falling back to a solid color.
    /// </summary>
    internal static System.Windows.Media.Brush brushOr(string key, System.Windows.Media.Color fallback)
    {
        // The catch swallows every exception, so when no WPF application is running
        // (Application.Current is null) the method returns the fallback instead of throwing.
        try
        {
            // TryFindResource returns null for a missing key, and the as cast gives null when the
            // resource exists but is not a Brush, such as a Color resource; both cases fall
            // through to the fallback.
            System.Windows.Media.Brush brush = System.Windows.Application.Current.TryFindResource(key) as System.Windows.Media.Brush;
            if (brush is not null) return brush;
        }
        catch { }
        // Each fallback call creates a new brush, so callers never share one instance.
        return new System.Windows.Media.SolidColorBrush(fallback);
    }
}
