/*
 * Builds F# function objects for a usages filter view model's commands: toggling the filter panel,
 * reporting whether filters differ from their defaults, and saving the current assign-and-read or
 * assign-only choices as new defaults. The save actions copy view-model fields into the shared
 * settings instance, persist them with Save, and only then trigger filterChanged. Each closure
 * keeps the view model, reads its fields when invoked and ignores its T argument.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace h.ae
{
    internal static partial class UsagesFilter
    {
        internal static FSharpFunc<T, Unit> CreateToggleFilterPanel<T>(UsagesFilterViewModel @this) =>
            new ToggleFilterPanelAction<T>(@this);

        internal static FSharpFunc<T, bool> CreateHasCustomFieldFilters<T>(UsagesFilterViewModel @this) =>
            new HasCustomFieldFilters<T>(@this);

        internal static FSharpFunc<T, Unit> CreateSaveAssignAndRead<T>(UsagesFilterViewModel @this) =>
            new SaveAssignAndReadSettingsAction<T>(@this);

        internal static FSharpFunc<T, bool> CreateHasCustomFilter<T>(UsagesFilterViewModel @this) =>
            new HasCustomFilter<T>(@this);

        internal static FSharpFunc<T, Unit> CreateSaveAssignOnly<T>(UsagesFilterViewModel @this) =>
            new SaveAssignOnlySettingsAction<T>(@this);

        internal sealed partial class ToggleFilterPanelAction<T> : FSharpFunc<T, Unit>
        {
            public UsagesFilterViewModel @this;

            internal ToggleFilterPanelAction(UsagesFilterViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(T arg)
            {
                // Each call inverts the current visibility, so two calls restore the original
                // state.
                @this.Set(ref @this.isFilterPanelVisible, !@this.isFilterPanelVisible, "IsFilterPanelVisible");
                return default;
            }
        }

        internal sealed partial class HasCustomFieldFilters<T> : FSharpFunc<T, bool>
        {
            public UsagesFilterViewModel @this;

            internal HasCustomFieldFilters(UsagesFilterViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Negates IsDefaultFieldFilters, so it is true only when the field filters have been
            /// changed from their defaults.
            /// </summary>
            public override bool Invoke(T arg) =>
                !@this.IsDefaultFieldFilters;
        }

        internal sealed partial class SaveAssignAndReadSettingsAction<T> : FSharpFunc<T, Unit>
        {
            public UsagesFilterViewModel @this;

            internal SaveAssignAndReadSettingsAction(UsagesFilterViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(T arg)
            {
                // All five assign-and-read values are copied before Save so they are persisted
                // together.
                PrismSettings settings = PrismSettings.Instance;
                settings.DefaultAssignAndReadTransferFields = @this.assignAndReadTransferFields;
                settings.DefaultAssignAndReadClearRecord = @this.assignAndReadClearRecord;
                settings.DefaultAssignAndReadKeyDefinitions = @this.assignAndReadKeyDefinitions;
                settings.DefaultAssignAndReadProperties = @this.assignAndReadProperties;
                settings.DefaultAssignAndReadMessageParameters = @this.assignAndReadMessageParameters;
                settings.Save();
                // Fired after Save with a null argument, so any listener that reads the settings
                // sees the stored values.
                @this.filterChanged.Trigger(null);
                return default;
            }
        }

        internal sealed partial class HasCustomFilter<T> : FSharpFunc<T, bool>
        {
            public UsagesFilterViewModel @this;

            internal HasCustomFilter(UsagesFilterViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Unlike HasCustomFieldFilters, this tests the whole filter's default state, not only
            /// the field filters.
            /// </summary>
            public override bool Invoke(T arg) =>
                !@this.IsDefault;
        }

        internal sealed partial class SaveAssignOnlySettingsAction<T> : FSharpFunc<T, Unit>
        {
            public UsagesFilterViewModel @this;

            internal SaveAssignOnlySettingsAction(UsagesFilterViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(T arg)
            {
                PrismSettings settings = PrismSettings.Instance;
                // Only the two assign-only values are written; the assign-and-read defaults are
                // left as they are.
                settings.DefaultAssignOnlyClearRecord = @this.assignOnlyClearRecord;
                settings.DefaultAssignOnlyTransferFields = @this.assignOnlyTransferFields;
                settings.Save();
                // As with the assign-and-read save, listeners are notified only after the settings
                // have been persisted.
                @this.filterChanged.Trigger(null);
                return default;
            }
        }
    }
}
