/*
 * Gives the Prism view-model layer page navigation items: a Provider accessor guarded by static
 * initialization state, and Create, which forwards to the Mvvm PageNavigationItems factory.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
namespace Vallavan.Prism.ViewModel{[Serializable]
[global::Microsoft.FSharp.Core.Sealed]
[global::Microsoft.FSharp.Core.AbstractClass]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public static class PageNavigationItems{internal static IPageNavigationItemProvider provider;

/// <summary>
/// A negative initState marks failed static setup; Volatile.Read sees the latest value, and
/// FailStaticInit runs before provider is returned.
/// </summary>
internal static int initState;public static IPageNavigationItemProvider Provider
{get
{if(Volatile.Read(ref initState)<0)
{LanguagePrimitives.IntrinsicFunctions.FailStaticInit();}
return provider;}}
/// <summary>
/// Reading pageTypes runs Startup.PageNavigationItem's static initialization before anything here
/// is used.
/// </summary>
static PageNavigationItems()
{_=Startup.PageNavigationItem.pageTypes;}

/// <summary>The item of a page kind, selected or not, showing the data context given.</summary>
public static PageNavigationItemViewModel Create(PrismPageKind kind, FSharpOption<bool> isSelected, FSharpOption<object> dataContext) =>
    Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItems.Create(kind, isSelected, dataContext);}
}
