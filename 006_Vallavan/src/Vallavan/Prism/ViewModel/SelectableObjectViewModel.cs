/*
 * Extends ObjectReferenceViewModel with separate selected and checked flags.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;

    [Serializable]
    public class SelectableObjectViewModel : ObjectReferenceViewModel
    {
        internal bool isSelected;
        internal bool isChecked;
    }
}
