namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;

/// <summary>The colour family a pill is drawn in.</summary>
public enum PillAccent
{
    Neutral,
    Plain,
    Normal,
    Info,
    Informational,
    Caution,
    Warning,
    Hot,
    Trigger,
}

/// <summary>A small labelled pill beside an object or member: its text, its tooltip and its accent.</summary>
[Serializable]
public sealed class ObjectPillViewModel : ViewModel
{
    public ObjectPillViewModel(string text, string toolTip, PillAccent accent)
    {
        this.Text = text;
        this.ToolTip = toolTip;
        this.Accent = accent;
    }

    public string Text { get; }

    public string ToolTip { get; }

    public PillAccent Accent { get; }
}
