using System;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Marks a settings view model property that shows one setting; all of them are notified when
    /// the settings are reloaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class PrismSettingAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a settings view model property that is worked out from the settings (such as whether
    /// there are unsaved changes); these are notified whenever a setting changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class PrismSettingDependentPropertyAttribute : Attribute
    {
    }
}
