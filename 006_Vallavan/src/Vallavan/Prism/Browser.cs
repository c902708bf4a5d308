namespace Vallavan.Prism;

/// <summary>
/// Opens a path or address with the program the shell associates with it (a folder in the file
/// explorer, a file in its editor, a link in the browser).
/// </summary>
public static class Browser
{
    public static void Open(string path)
    {
        Vallavan.Basis.Shell.openResourceProcess(path)?.Dispose();
    }
}
