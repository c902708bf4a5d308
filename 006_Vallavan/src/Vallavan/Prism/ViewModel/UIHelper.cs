using System.Windows.Documents;
using Vallavan.Prism.Mvvm.Resources;

namespace Vallavan.Prism.ViewModel
{
    public static class UIHelper
    {
        /// <summary>
        /// Appends a colon and space, so "Name" becomes "Name: ", skinned as a header title.
        /// </summary>
        public static Run Hint(string name)
        {
            var run = new Run(name + ": ");
            SkinExtensions.ApplySkin(run, Skin.Header.TextElement.Title);
            return run;
        }

        /// <summary>
        /// The separator between a declaration's header and what follows it, ": ", in the skin's
        /// separator style.
        /// </summary>
        public static Run DeclarationHeaderSeparator()
        {
            var run = new Run(": ");
            SkinExtensions.ApplySkin(run, Skin.Misc.TextElement.DeclarationHeaderSeparator);
            return run;
        }

        /// <summary>The separator between the items of a declaration's list, ", ".</summary>
        public static Run DeclarationListSeparator()
        {
            var run = new Run(", ");
            SkinExtensions.ApplySkin(run, Skin.Misc.TextElement.DeclarationListSeparator);
            return run;
        }
    }
}
