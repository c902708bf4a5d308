/*
 * Finds page types by their PrismPageAttribute and creates page instances for a given kind.
 * findPrismPageTypes scans the entry assembly, and its result is cached in the
 * Startup.PageNavigationItem static field, which types exposes. createPage looks a kind up in that
 * map and constructs the page through UIThread.Safe, logging each step. tryKind reads the kind
 * back from an existing page instance.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
public static class PrismPages
{
    /// <summary>
    /// Returns an F# None (null) when the page's type has no PrismPageAttribute.
    /// </summary>
    public static FSharpOption<PrismPageKind> tryKind(Page page)
    {
        PrismPageAttribute result = Attribute.GetCustomAttribute(
            page.GetType(),
            typeof(PrismPageAttribute)
        ) as PrismPageAttribute;
        if (result != null)
        {
            return FSharpOption<PrismPageKind>.Some(result.Kind);
        }

        return null;
    }

    internal static ImmutableDictionary<PrismPageKind, Type> findPrismPageTypes()
    {
        var pageType = typeof(Page);
        var pageAttributeType = typeof(PrismPageAttribute);

        // Because inherit is false, a Page subclass is picked up only if the attribute sits on
        // that type itself.
        var pageTypes = (
            System.Reflection.Assembly.GetEntryAssembly().GetTypes()
                .Where(t => pageType.IsAssignableFrom(t) && t.GetCustomAttributes(pageAttributeType, false).Length > 0)
                .ToList()
        );

        var pageKindTypes = (
            pageTypes
                .Select(t => new Tuple<PrismPageKind, Type>(t.GetCustomAttribute<PrismPageAttribute>().Kind, t))
                .ToList()
        );

        var map = ImmutableDictionary<PrismPageKind, Type>.Empty;
        foreach (var value in pageKindTypes)
        {
            // ImmutableDictionary.Add throws when two page types declare the same kind, so each
            // kind must be unique.
            map = map.Add(value.Item1, value.Item2);
        }

        return map;
    }

    public static ImmutableDictionary<PrismPageKind, Type> types
    {
        get
        {
            // The first read runs the Startup.PageNavigationItem static constructor, so the
            // assembly scan happens only once.
            return Startup.PageNavigationItem.pageTypes;
        }
    }

    public static Page createPage(PrismPageKind kind)
    {
        Log.Debug("Finding page type with kind {PageKind}", kind);
        // An unknown kind gives null here, and createPage then returns null instead of throwing.
        var pageType = types.GetValueOrDefault(kind);
        if (pageType == null)
        {
            Log.Debug("Page type with kind {PageKind} not found", kind);
            return null;
        }

        Log.Debug("Creating page with type {Page}", pageType.Name);

        return (
            UIThread.Safe<Page>(
                FuncConvert.FromFunc<Page>(() =>
                {
                    // Activator needs a public parameterless constructor on the page type.
                    var page = (Page)Activator.CreateInstance(pageType);
                    Log.Debug("Created page with type {Page}", pageType.Name);
                    return page;
                }),
                null
            )
        );
    }
}
