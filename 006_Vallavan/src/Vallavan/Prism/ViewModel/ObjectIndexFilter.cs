/*
 * Holds the fixed groupings of object types used by the object index filter. These are the base
 * and extension sets, the types each filter scope covers, the display rows pairing a base type
 * with its optional extension type, and a lowercase plural label per type. PathGroup.Trie is a
 * tree node that stores one path segment, its children keyed by segment string, and a list of
 * members.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
public static partial class PathGroup
{
    /// <summary>
    /// Its fields are internal and are assigned directly; the properties only read them and have no
    /// setters.
    /// </summary>
    internal sealed class Trie<T>
    {
        internal string segment;

        internal global::System.Collections.Generic.Dictionary<global::System.String, global::Vallavan.Prism.ViewModel.PathGroup.Trie<T>> children;

        /// <summary>
        /// The Members getter returns this same list instance, not a copy, so changes made through
        /// it alter the node.
        /// </summary>
        internal global::System.Collections.Generic.List<T> members;

        internal string Segment
        {
            get
            {
                return this.segment;
            }
        }

        /// <summary>
        /// Hands out the live dictionary, so adding or removing children through it changes the
        /// tree in place.
        /// </summary>
        internal global::System.Collections.Generic.Dictionary<global::System.String, global::Vallavan.Prism.ViewModel.PathGroup.Trie<T>> Children
        {
            get
            {
                return this.children;
            }
        }

        internal global::System.Collections.Generic.List<T> Members
        {
            get
            {
                return this.members;
            }
        }
    }
}

[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
internal static class ObjectTypeGroups
{
    /// <summary>
    /// Thirteen non-extension types, returned for the Base scope. PageCustomization is in neither
    /// this array nor extensionObjectTypes, so only the Customizations and All scopes include it.
    /// </summary>
    internal static global::Vallavan.Syntax.ObjectType[] baseObjectTypes { get; } = new[] { global::Vallavan.Syntax.ObjectType.Table, global::Vallavan.Syntax.ObjectType.Page, global::Vallavan.Syntax.ObjectType.Report, global::Vallavan.Syntax.ObjectType.Codeunit, global::Vallavan.Syntax.ObjectType.XmlPort, global::Vallavan.Syntax.ObjectType.Query, global::Vallavan.Syntax.ObjectType.ControlAddIn, global::Vallavan.Syntax.ObjectType.Enum, global::Vallavan.Syntax.ObjectType.Profile, global::Vallavan.Syntax.ObjectType.DotNet, global::Vallavan.Syntax.ObjectType.Interface, global::Vallavan.Syntax.ObjectType.PermissionSet, global::Vallavan.Syntax.ObjectType.Entitlement };

    /// <summary>
    /// Six extension types, each paired with its base type in rows, returned as-is for the
    /// Extensions scope.
    /// </summary>
    internal static global::Vallavan.Syntax.ObjectType[] extensionObjectTypes { get; } = new[] { global::Vallavan.Syntax.ObjectType.TableExtension, global::Vallavan.Syntax.ObjectType.PageExtension, global::Vallavan.Syntax.ObjectType.ReportExtension, global::Vallavan.Syntax.ObjectType.EnumExtension, global::Vallavan.Syntax.ObjectType.ProfileExtension, global::Vallavan.Syntax.ObjectType.PermissionSetExtension };

    /// <summary>
    /// Maps a filter scope to the object types it covers. Base and Extensions return the shared
    /// static arrays, so a caller that writes into the result changes it for every later call. All
    /// and Customizations build a new array on each call.
    /// </summary>
    internal static global::Vallavan.Syntax.ObjectType[] scopeTypes(global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope scope)
    {
        switch (scope)
        {
        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.All:
        {
            // Every ObjectType value, PageCustomization included, sorted by underlying value.
            return global::System.Enum.GetValues<global::Vallavan.Syntax.ObjectType>();
        }

        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.Base:
        {
            return global::Vallavan.Prism.ViewModel.ObjectTypeGroups.baseObjectTypes;
        }

        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.Extensions:
        {
            return global::Vallavan.Prism.ViewModel.ObjectTypeGroups.extensionObjectTypes;
        }

        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.Customizations:
        {
            // PageCustomization alone, since it belongs to neither the base nor the extension
            // group.
            return new[] { global::Vallavan.Syntax.ObjectType.PageCustomization };
        }

        // Reached only for a scope value outside the four named ones, such as an integer cast to
        // the enum. It throws MatchFailureException instead of returning an empty set.
        default:
        {
            throw new global::Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectIndexFilter.fs", 29, 14);
        }
        }
    }

    /// <summary>
    /// Each row holds a display label, a base type and an optional extension type, with null
    /// standing for the empty FSharpOption. The six Some entries pair exactly the six
    /// extensionObjectTypes with their base types. Page customizations sits after Pages with no
    /// extension, giving 14 rows that cover all 20 types grouped above.
    /// </summary>
    internal static global::System.Tuple<global::System.String, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>[] rows { get; } = new[]
    {
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Tables", global::Vallavan.Syntax.ObjectType.Table, FSharpOption<global::Vallavan.Syntax.ObjectType>.Some(global::Vallavan.Syntax.ObjectType.TableExtension)),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Pages", global::Vallavan.Syntax.ObjectType.Page, FSharpOption<global::Vallavan.Syntax.ObjectType>.Some(global::Vallavan.Syntax.ObjectType.PageExtension)),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Page customizations", global::Vallavan.Syntax.ObjectType.PageCustomization, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Reports", global::Vallavan.Syntax.ObjectType.Report, FSharpOption<global::Vallavan.Syntax.ObjectType>.Some(global::Vallavan.Syntax.ObjectType.ReportExtension)),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Codeunits", global::Vallavan.Syntax.ObjectType.Codeunit, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("XmlPorts", global::Vallavan.Syntax.ObjectType.XmlPort, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Queries", global::Vallavan.Syntax.ObjectType.Query, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("ControlAddIns", global::Vallavan.Syntax.ObjectType.ControlAddIn, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Enums", global::Vallavan.Syntax.ObjectType.Enum, FSharpOption<global::Vallavan.Syntax.ObjectType>.Some(global::Vallavan.Syntax.ObjectType.EnumExtension)),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Profiles", global::Vallavan.Syntax.ObjectType.Profile, FSharpOption<global::Vallavan.Syntax.ObjectType>.Some(global::Vallavan.Syntax.ObjectType.ProfileExtension)),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("DotNet", global::Vallavan.Syntax.ObjectType.DotNet, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Interfaces", global::Vallavan.Syntax.ObjectType.Interface, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("PermissionSets", global::Vallavan.Syntax.ObjectType.PermissionSet, FSharpOption<global::Vallavan.Syntax.ObjectType>.Some(global::Vallavan.Syntax.ObjectType.PermissionSetExtension)),
        new System.Tuple<string, global::Vallavan.Syntax.ObjectType, Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectType>>("Entitlements", global::Vallavan.Syntax.ObjectType.Entitlement, (FSharpOption<global::Vallavan.Syntax.ObjectType>)null)
    };

    /// <summary>
    /// Gives a lowercase plural label for each of the 20 types grouped above; JoinPluralNames uses
    /// these labels.
    /// </summary>
    internal static string pluralName(global::Vallavan.Syntax.ObjectType objectType)
    {
        switch (objectType)
        {
        case global::Vallavan.Syntax.ObjectType.Table:
        {
            return "tables";
        }

        case global::Vallavan.Syntax.ObjectType.TableExtension:
        {
            return "table extensions";
        }

        case global::Vallavan.Syntax.ObjectType.Page:
        {
            return "pages";
        }

        case global::Vallavan.Syntax.ObjectType.PageExtension:
        {
            return "page extensions";
        }

        case global::Vallavan.Syntax.ObjectType.Report:
        {
            return "reports";
        }

        case global::Vallavan.Syntax.ObjectType.ReportExtension:
        {
            return "report extensions";
        }

        case global::Vallavan.Syntax.ObjectType.Codeunit:
        {
            return "codeunits";
        }

        case global::Vallavan.Syntax.ObjectType.XmlPort:
        {
            // Keeps its mixed case, unlike the other labels.
            return "XMLports";
        }

        case global::Vallavan.Syntax.ObjectType.Query:
        {
            return "queries";
        }

        case global::Vallavan.Syntax.ObjectType.ControlAddIn:
        {
            return "control add-ins";
        }

        case global::Vallavan.Syntax.ObjectType.Enum:
        {
            return "enums";
        }

        case global::Vallavan.Syntax.ObjectType.EnumExtension:
        {
            return "enum extensions";
        }

        case global::Vallavan.Syntax.ObjectType.PageCustomization:
        {
            return "page customizations";
        }

        case global::Vallavan.Syntax.ObjectType.Profile:
        {
            return "profiles";
        }

        case global::Vallavan.Syntax.ObjectType.ProfileExtension:
        {
            return "profile extensions";
        }

        case global::Vallavan.Syntax.ObjectType.DotNet:
        {
            // Also keeps its own capitalization and has a leading dot, so it does not follow the
            // lowercase pattern.
            return ".NET packages";
        }

        case global::Vallavan.Syntax.ObjectType.Interface:
        {
            return "interfaces";
        }

        case global::Vallavan.Syntax.ObjectType.PermissionSet:
        {
            return "permission sets";
        }

        case global::Vallavan.Syntax.ObjectType.PermissionSetExtension:
        {
            return "permission set extensions";
        }

        case global::Vallavan.Syntax.ObjectType.Entitlement:
        {
            return "entitlements";
        }

        // Any other value, such as an integer cast to ObjectType, throws MatchFailureException.
        // That also makes JoinPluralNames throw when such a value is in its input.
        default:
        {
            throw new global::Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectIndexFilter.fs", 55, 14);
        }
        }
    }
}
