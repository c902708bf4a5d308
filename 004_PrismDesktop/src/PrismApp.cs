using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics.CodeAnalysis;

namespace Prism.Desktop;

/// <summary>
/// Starts an application on the native backend, blocks while it runs, and returns its exit code.
/// </summary>
public static class PrismApp
{
    /// <summary>Claims this application's single instance for the user; false means another process
    /// holds it and has been handed these arguments. Call it first, before anything else starts.</summary>
    public static bool ClaimSingleInstance(string id, string[] args) => SingleInstance.Claim(id, args);

    /// <summary>
    /// Creates the window for the component and blocks until the application's run ends.
    /// </summary>
    public static int Run<
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)]
        TComponent>(WindowOptions? options = null, Action<IServiceCollection>? services = null)
        where TComponent : Microsoft.AspNetCore.Components.IComponent
        => Run(typeof(TComponent), options, services);

    /// <summary>The same, over a component type read at run time — for a caller that cannot name the
    /// component as a type argument.</summary>
    public static int Run(
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)]
        Type component,
        WindowOptions? options = null,
        Action<IServiceCollection>? services = null)
    {
        // The app is disposed when Run returns or throws.
        using var app = new DesktopApp(services);
        app.Open(component, options ?? new WindowOptions());
        return app.Run();
    }
}
