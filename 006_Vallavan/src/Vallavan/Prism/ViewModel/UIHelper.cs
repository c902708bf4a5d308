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
            Typex_UI_Skin.ApplySkin(run, Skin.Header.TextElement.Title);
            return run;
        }
    }
}
