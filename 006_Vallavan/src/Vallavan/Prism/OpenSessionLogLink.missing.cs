using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    public partial class OpenSessionLogLink
    {
        /// <summary>
        /// The content (a message) followed by a link that opens the session's log; the caption
        /// defaults to "Open session log".
        /// </summary>
        public OpenSessionLogLink(IPrismService prismService, FSharpOption<TextBlock> content, FSharpOption<string> linkCaption)
        {
            TextWrapping = TextWrapping.Wrap;
            if (content != null)
            {
                Inlines.Add(new InlineUIContainer(content.Value));
                Inlines.Add(new LineBreak());
            }

            var link = new Hyperlink(new Run(linkCaption != null ? linkCaption.Value : "Open session log"));
            link.Click += (_, _) => prismService.LogService.OpenLog();
            Inlines.Add(link);
        }
    }
}
