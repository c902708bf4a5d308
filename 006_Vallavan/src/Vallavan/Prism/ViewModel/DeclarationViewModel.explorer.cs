namespace Vallavan.Prism.ViewModel;

public abstract partial class DeclarationViewModel
{
    /// <summary>
    /// The declaration's name as the explorer lists it: its outline name, unless a kind names
    /// itself otherwise (by its table, with its nesting level, ...).
    /// </summary>
    public virtual string ExplorerName => SyntaxName;
}
