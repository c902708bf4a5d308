// The WPF app's own library: the object type filter of the object index, a cell per
// object type (here beside the app because the types are the language model's).
using System;
using System.Collections.Generic;
using Vallavan.Syntax;
using ViewModel = Vallavan.Prism.Mvvm.ViewModels.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object
{
    /// <summary>
    /// One object type of the object index's type filter: how many objects are of it, and whether
    /// the index shows them (read and set through the filter that owns the cell).
    /// </summary>
    [Serializable]
    public sealed class ObjectTypeFilterCellViewModel : ViewModel
    {
        internal readonly Func<ObjectType, bool> isShown;
        internal readonly Action<ObjectType, bool> setShown;

        public ObjectTypeFilterCellViewModel(ObjectType objectType, int count, Func<ObjectType, bool> isShown, Action<ObjectType, bool> setShown)
        {
            this.ObjectType = objectType;
            this.Count = count;
            this.isShown = isShown;
            this.setShown = setShown;
        }

        public ObjectType ObjectType { get; }

        public int Count { get; }

        public bool IsChecked
        {
            get => this.isShown(this.ObjectType);
            set
            {
                if (value != this.IsChecked)
                {
                    this.setShown(this.ObjectType, value);
                    this.OnPropertyChanged();
                }
            }
        }
    }

    /// <summary>A row of the object type filter: the cells of the object types that go together.</summary>
    [Serializable]
    public sealed class ObjectTypeFilterRowViewModel : ViewModel
    {
        public ObjectTypeFilterRowViewModel(string title, IReadOnlyList<ObjectTypeFilterCellViewModel> cells)
        {
            this.Title = title;
            this.Cells = cells;
        }

        public string Title { get; }

        public IReadOnlyList<ObjectTypeFilterCellViewModel> Cells { get; }
    }
}

