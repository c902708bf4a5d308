using System.Globalization;
using System.Resources;

namespace Vallavan.Prism.Properties;

/// <summary>The app's texts, from Resources.resx beside this file (embedded under this class's name).</summary>
public static class Resources
{
    private static ResourceManager resourceManager;

    public static ResourceManager ResourceManager =>
        resourceManager ??= new ResourceManager("Vallavan.Prism.Properties.Resources", typeof(Resources).Assembly);

    public static CultureInfo Culture { get; set; }

    private static string Text(string name) => ResourceManager.GetString(name, Culture);

    /// <summary>A command's argument is missing.</summary>
    public static string CommandArgument_Required => Text(nameof(CommandArgument_Required));

    /// <summary>Progress text while the code graph service is disposed.</summary>
    public static string OperationHost_CodeGraph_DisposingGraphService => Text(nameof(OperationHost_CodeGraph_DisposingGraphService));
}
