/*
 * Backs an object selection window: it keeps the selectable wrappers in an observable collection,
 * exposes a list view and the widest identifier text for binding, and offers an OK command. Two
 * properties derive the chosen objects on demand by filtering the wrappers and projecting each
 * match to its underlying object, one by selection and one by check state.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace Vallavan.Prism.ViewModel
{
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class ObjectSelectorViewModel : WindowViewModel
    {
        internal IAppWorkspace context;

        internal ObservableCollection<SelectableObjectViewModel> objects;

        internal ListCollectionView objectsView;

        internal string widestIdText;

        public ListCollectionView ObjectsView
        {
            get
            {
                return this.objectsView;
            }
        }

        public string WidestIdText
        {
            get
            {
                return this.widestIdText;
            }
        }

        public FuncCommand OkCommand
        {
            get
            {
                // A fresh command is built on every read, and its execute function captures this
                // view model.
                return new FuncCommand(ObjectSelector.okCanExecute<object>(), ObjectSelector.okExecute<object>(this));
            }
        }

        public IEnumerable<object> SelectedObjects
        {
            get
            {
                ObjectSelector.SelectedObjectProjection projection = ObjectSelector.SelectedObjectProjection.Instance;
                ObservableCollection<SelectableObjectViewModel> objects = this.objects;
                // Seq filter and map are lazy, so nothing is read until enumeration, and each
                // enumeration re-reads the collection and reflects the selection as it is at that
                // moment.
                return SeqModule.Map<SelectableObjectViewModel, object>(projection, SeqModule.Filter<SelectableObjectViewModel>(ObjectSelector.SelectedObjectFilter.Instance, objects));
            }
        }

        public IEnumerable<object> CheckedObjects
        {
            get
            {
                ObjectSelector.CheckedObjectProjection projection = ObjectSelector.CheckedObjectProjection.Instance;
                ObservableCollection<SelectableObjectViewModel> objects = this.objects;
                // Same lazy pipeline as SelectedObjects, using the check-state filter and
                // projection instead.
                return SeqModule.Map<SelectableObjectViewModel, object>(projection, SeqModule.Filter<SelectableObjectViewModel>(ObjectSelector.CheckedObjectFilter.Instance, objects));
            }
        }
    }
}
