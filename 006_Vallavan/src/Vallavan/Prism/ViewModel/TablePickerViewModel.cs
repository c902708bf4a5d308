/*
 * Drives a table picker: each TablePickerItem pairs an object reference with its display name,
 * identifier text and selection flag, and the view model shows those items through a collection
 * view. Changing the search expression refreshes that view. The bound selection is kept as an F#
 * option, and Result, HasResult and SelectedTableItem are all derived from it. The OK command is
 * rebuilt around this view model on each read.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Syntax;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class TablePickerItem
    {
        internal ObjectReference reference;

        internal string name;

        /// <summary>
        /// Plain backing field; the IsSelected setter writes it directly and raises no
        /// property-change notification.
        /// </summary>
        internal bool isSelected;

        internal string idText;

        public ObjectReference Reference
        {
            get
            {
                return this.reference;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string IdText
        {
            get
            {
                return this.idText;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
            }
        }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class TablePickerViewModel : ViewModel
    {
        internal string windowTitle;

        internal IAppWorkspace context;

        internal string searchExpression;

        /// <summary>
        /// Null is the F# None and means nothing is picked; in this class only the
        /// SelectedTableItem setter assigns it.
        /// </summary>
        internal FSharpOption<TablePickerItem> selectedItem;

        internal string widestIdText;

        internal ObservableCollection<TablePickerItem> items;

        /// <summary>
        /// Collection view over the items; refreshView asks it to rebuild its visible items.
        /// </summary>
        internal ICollectionView itemsView;

        public string WindowTitle
        {
            get
            {
                return this.windowTitle;
            }
        }

        public bool EscapeClosesWindow
        {
            get
            {
                // Read from the shared settings instance on every access rather than cached.
                return PrismSettings.Instance.EscapeClosesWindow;
            }
        }

        public ICollectionView ObjectsView
        {
            get
            {
                return this.itemsView;
            }
        }

        public string WidestIdText
        {
            get
            {
                return this.widestIdText;
            }
        }

        public string SearchExpression
        {
            get
            {
                return this.searchExpression;
            }
            set
            {
                string text = value;
                ref string reference = ref this.searchExpression;
                // The view is refreshed only when SetAndThen returns true; SetAndThen receives the
                // field by reference together with the property name.
                if (this.SetAndThen<string>(ref reference, text, "SearchExpression"))
                {
                    this.refreshView();
                }
            }
        }

        public FSharpOption<ObjectReference> Result
        {
            get
            {
                FSharpOption<TablePickerItem> selectedItem = this.selectedItem;
                if (selectedItem == null)
                {
                    return null;
                }
                FSharpOption<TablePickerItem> tablePickerItem = selectedItem;
                TablePickerItem value = tablePickerItem.Value;
                // Unwraps the picked item and rewraps just its reference, e.g. an item holding
                // reference r yields Some r.
                return FSharpOption<ObjectReference>.Some(value.reference);
            }
        }

        public bool HasResult
        {
            get
            {
                return this.selectedItem != null;
            }
        }

        public object SelectedTableItem
        {
            get
            {
                FSharpOption<TablePickerItem> selectedItem = this.selectedItem;
                FSharpOption<object> obj;
                if (selectedItem != null)
                {
                    FSharpOption<TablePickerItem> tablePickerItem = selectedItem;
                    TablePickerItem value = tablePickerItem.Value;
                    obj = FSharpOption<object>.Some((object)value);
                }
                else
                {
                    obj = null;
                }
                // The option round trip collapses to the picked item itself or to null when
                // nothing is picked.
                FSharpOption<object> fSharpOption = obj;
                if (fSharpOption == null)
                {
                    return null;
                }
                return fSharpOption.Value;
            }
            set
            {
                TablePickerViewModel tablePickerViewModel = this;
                // Anything that is not a TablePickerItem, null included, clears the selection;
                // HasResult is announced too because it is derived from the same field.
                this.selectedItem = ((!(value is TablePickerItem tablePickerItem)) ? null : FSharpOption<TablePickerItem>.Some(tablePickerItem));
                tablePickerViewModel.OnPropertiesChanged(new string[2]
                {
                    "SelectedTableItem",
                    "HasResult"
                });
            }
        }

        public ICommand OkCommand
        {
            get
            {
                // Both delegates capture this view model, and a new command is constructed on each
                // read.
                FSharpFunc<object, bool> canExecute = new TablePicker.OkCanExecute(this);
                FSharpFunc<object, Unit> execute = new TablePicker.OkExecute(this);
                return new FuncCommand(canExecute, execute);
            }
        }

        internal void refreshView()
        {
            // Refresh makes the collection view rebuild its visible items from the source
            // collection, re-applying any filter and sort it carries.
            this.itemsView.Refresh();
        }
    }
}
