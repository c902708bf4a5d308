namespace Prism.UI;

/// <summary>
/// Provides access to files under the document's base directory.
/// </summary>
public interface IFileProvider
{
    /// <summary>
    /// Reads a text resource. Return <c>null</c> when it doesn't exist.
    /// </summary>
    string? ReadText(string path);
}
