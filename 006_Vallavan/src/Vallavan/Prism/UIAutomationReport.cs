namespace Vallavan.Prism
{
    /// <summary>
    /// What a UI automation run over a workspace window gives: the report's text (the pages and
    /// views it went through, and the system's details when asked for), as it is exported to a file.
    /// </summary>
    public sealed class UIAutomationReport
    {
        public UIAutomationReport(string text)
        {
            this.Text = text;
        }

        public string Text { get; }

        public override string ToString() => this.Text;
    }
}
