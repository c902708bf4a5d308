namespace Vallavan.Prism.Mvvm.ViewModels.Tree;

/// <summary>How deep a tree's nodes are expanded: down to the modules, or down to the objects.</summary>
public enum ExpansionLevel
{
    Module,
    Object,
}
