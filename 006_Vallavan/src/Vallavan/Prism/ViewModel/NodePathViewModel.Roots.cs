using System.Windows.Input;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel;

using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

/// <summary>
/// A node path as its view shows it: the chain of steps from the full root, or in compact mode from
/// the compacted root, the namespace it lies in, the compilation unit's file and the command that
/// navigates to its place. The translations that make it (NodePathTranslation, the built-in function
/// paths) set these. NodePathViewModel.cs is another version (made through a constructor, with
/// step-level expansion and navigation).
/// </summary>
public sealed class NodePathViewModel : ViewModel
{
    internal NodePathStepViewModel root;
    internal NodePathStepViewModel fullRoot;
    internal NodePathStepViewModel compactedRoot;
    internal NamespaceNameViewModel namespce;
    internal NamespaceNameViewModel rememberNamespace;
    internal bool isCompactMode;
    internal string compilationUnitFilePath;
    internal ICommand navigateCommand;

    public NodePathStepViewModel Root
    {
        get => root;
        set => Set(ref root, value);
    }

    public NodePathStepViewModel FullRoot
    {
        get => fullRoot;
        set => Set(ref fullRoot, value);
    }

    public NodePathStepViewModel CompactedRoot
    {
        get => compactedRoot;
        set => Set(ref compactedRoot, value);
    }

    public NamespaceNameViewModel Namespace
    {
        get => namespce;
        set => Set(ref namespce, value);
    }

    /// <summary>The namespace the path was made with, kept while compact mode hides it.</summary>
    public NamespaceNameViewModel RememberNamespace
    {
        get => rememberNamespace;
        set => Set(ref rememberNamespace, value);
    }

    /// <summary>
    /// Whether the path was made compacted (its full and compacted roots are the same chain); the root
    /// shown is the one the translation set.
    /// </summary>
    public bool IsCompactMode
    {
        get => isCompactMode;
        set => Set(ref isCompactMode, value);
    }

    public string CompilationUnitFilePath
    {
        get => compilationUnitFilePath;
        set => Set(ref compilationUnitFilePath, value);
    }

    public ICommand NavigateCommand
    {
        get => navigateCommand;
        set => Set(ref navigateCommand, value);
    }

    internal bool isCompactedRoot() => ReferenceEquals(root, compactedRoot);

    internal bool isFullRoot() => ReferenceEquals(root, fullRoot);
}
