namespace Vallavan.Index
{
    /// <summary>Functions on a table's trigger events.</summary>
    public static class DatabaseTriggerEventExtensions
    {
        /// <summary>The events a table raises for one of its fields (its validation), not for the record.</summary>
        public static bool IsFieldEvent(DatabaseTriggerEvent e) =>
            e is DatabaseTriggerEvent.OnBeforeValidateEvent or DatabaseTriggerEvent.OnAfterValidateEvent;
    }

    /// <summary>Functions on a page's trigger events.</summary>
    public static class PageTriggerEventExtensions
    {
        /// <summary>The events a page raises for itself (opening, closing, reading records), not for a control or an action.</summary>
        public static bool IsPageLevelEvent(PageTriggerEvent e) =>
            e is PageTriggerEvent.OnOpenPage or PageTriggerEvent.OnClosePage
                or PageTriggerEvent.OnAfterGetRecord or PageTriggerEvent.OnAfterGetCurrRecord;
    }
}
