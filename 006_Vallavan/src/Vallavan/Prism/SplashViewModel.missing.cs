using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

/// <summary>
/// The splash window's home-page link: opens the site in use (its base address) in the user's
/// browser. The view model is kept for the command's lifetime only.
/// </summary>
[Serializable]
internal sealed class HomePageLinkHandler : FSharpFunc<object, Unit>
{
    internal SplashViewModel @this;

    internal HomePageLinkHandler(SplashViewModel @this) => this.@this = @this;

    public override Unit Invoke(object parameter)
    {
        Vallavan.Basis.Shell.openResourceProcess(Vallavan.Services.VallavanSite.Current.Environment.BaseUri.AbsoluteUri)?.Dispose();
        return null;
    }
}
