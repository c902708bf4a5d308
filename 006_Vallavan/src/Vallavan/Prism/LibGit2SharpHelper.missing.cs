namespace Vallavan.Prism;

public partial class LibGit2SharpHelper {
    /// <summary>
    /// When set, Discover finds no repository, so nothing reaches LibGit2Sharp (for a process where
    /// its native library must not load). Off unless the host sets it.
    /// </summary>
    public static bool Disabled { get; set; }
}
