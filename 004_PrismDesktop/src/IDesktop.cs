using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;

namespace Prism.Desktop;

/// <summary>The desktop host - windows, theme, lifecycle.</summary>
public interface IDesktop
{
    IReadOnlyList<IAppWindow> Windows { get; }
    /// <summary>
    /// The component's members are kept for trimming, since it is created by type at run time.
    /// </summary>
    IAppWindow OpenWindow<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TComponent>(WindowOptions options, IReadOnlyDictionary<string, object?>? parameters = null) where TComponent : IComponent;
    WindowTheme Theme { get; set; }
    void Quit();
    /// <summary>Raised with the arguments that came with an activation.</summary>
    event Action<string[]>? Activated;
}
