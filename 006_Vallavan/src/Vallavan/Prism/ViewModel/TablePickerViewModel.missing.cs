using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    public partial class TablePickerItem
    {
        public TablePickerItem(ObjectReference reference, string name, string idText)
        {
            this.reference = reference;
            this.name = name;
            this.idText = idText;
        }
    }

    // What the table picker dialog (AppWorkspaceDialogs.openTablePicker) calls: the constructor and
    // Initialize; the OK command's closures are in TablePicker.
    public partial class TablePickerViewModel
    {
        public TablePickerViewModel(IAppWorkspace context, string windowTitle)
        {
            this.context = context;
            this.windowTitle = windowTitle;
            this.searchExpression = "";
            this.widestIdText = "";
            this.items = new ObservableCollection<TablePickerItem>();
            this.itemsView = CollectionViewSource.GetDefaultView(this.items);
            this.itemsView.Filter = this.matchesSearch;
        }

        /// <summary>
        /// Lists the tables, each with the name the index knows it by (else the name it is referenced
        /// by) and its id; none is selected.
        /// </summary>
        public void Initialize(IEnumerable<ObjectReference> tables)
        {
            this.items.Clear();
            this.selectedItem = null;
            foreach (ObjectReference table in tables)
            {
                FSharpOption<string> indexed = this.context.SymbolIndex.SearchObjectName(table);
                string name = indexed != null ? indexed.Value : table.Display().Name;
                FSharpValueOption<int> id = table.Id;
                this.items.Add(new TablePickerItem(table, name, id.IsValueSome ? id.Value.ToString() : ""));
            }
            // The id column is sized by its longest entry.
            this.widestIdText = this.items.Select(item => item.idText).DefaultIfEmpty("").Aggregate((a, b) => b.Length > a.Length ? b : a);
            this.OnPropertiesChanged("WidestIdText", "SelectedTableItem", "Result", "HasResult");
            this.refreshView();
        }

        // Every word of the search must occur in the table's name or id (any case).
        internal bool matchesSearch(object item)
        {
            if (item is not TablePickerItem table)
                return false;
            string[] words = (this.searchExpression ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return words.All(word =>
                table.name.Contains(word, StringComparison.OrdinalIgnoreCase) || table.idText.Contains(word, StringComparison.OrdinalIgnoreCase));
        }
    }

    static class TablePicker
    {
        /// <summary>OK is offered once a table is selected.</summary>
        [Serializable]
        internal sealed class OkCanExecute : FSharpFunc<object, bool>
        {
            public TablePickerViewModel viewModel;

            internal OkCanExecute(TablePickerViewModel viewModel) => this.viewModel = viewModel;

            public override bool Invoke(object parameter) => this.viewModel.HasResult;
        }

        /// <summary>OK ends the picker's modal window with a true result, so the caller reads Result.</summary>
        [Serializable]
        internal sealed class OkExecute : FSharpFunc<object, Unit>
        {
            public TablePickerViewModel viewModel;

            internal OkExecute(TablePickerViewModel viewModel) => this.viewModel = viewModel;

            public override Unit Invoke(object parameter)
            {
                Window window = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => ReferenceEquals(w.DataContext, this.viewModel));
                if (window != null)
                    window.DialogResult = true;
                return null;
            }
        }
    }
}
