using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;

namespace Vallavan.Prism.ViewModel
{
    // The UI Automation peers of a code chunk view and of its drawn lines: the members QueryInterop.cs
    // leaves out. A line reads as a text element named by its code, inside the view, without focus
    // or patterns of its own.
    internal partial class CodeLineAutomationPeer
    {
        protected override string GetAcceleratorKeyCore() => string.Empty;

        protected override string GetAccessKeyCore() => string.Empty;

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Text;

        protected override string GetAutomationIdCore() => string.Empty;

        protected override List<AutomationPeer> GetChildrenCore() => null;

        protected override string GetClassNameCore() => "CodeLine";

        protected override string GetHelpTextCore() => string.Empty;

        protected override string GetItemStatusCore() => string.Empty;

        protected override string GetItemTypeCore() => string.Empty;

        protected override AutomationPeer GetLabeledByCore() => null;

        protected override string GetNameCore() => text;

        protected override AutomationOrientation GetOrientationCore() => AutomationOrientation.None;

        public override object GetPattern(PatternInterface patternInterface) => null;

        protected override bool HasKeyboardFocusCore() => false;

        protected override bool IsContentElementCore() => true;

        protected override bool IsControlElementCore() => true;

        protected override bool IsEnabledCore() => owner.IsEnabled;

        protected override bool IsKeyboardFocusableCore() => false;

        protected override bool IsOffscreenCore() => !owner.IsVisible;

        protected override bool IsPasswordCore() => false;

        protected override bool IsRequiredForFormCore() => false;

        protected override void SetFocusCore()
        {
        }
    }

    public partial class CodeChunkViewAutomationPeer
    {
        public CodeChunkViewAutomationPeer(CodeChunkView owner) : base(owner) => this.owner = owner;
    }

    public partial class CodeChunkView
    {
        /// <summary>The lines the view has drawn: each one's code and where it stands in the view.</summary>
        internal IEnumerable<(string, Rect)> DrawnLines
        {
            get
            {
                for (int index = 0; index < this.formatted.Length; index++)
                {
                    var drawn = this.formatted[index].line;
                    double width = drawn == null ? 0d : drawn.Width;
                    yield return (this.lineAt(index).Line.Text, new Rect(this.TextLeft, this.SlotTop(index), width, this.Pitch));
                }
            }
        }
    }
}
