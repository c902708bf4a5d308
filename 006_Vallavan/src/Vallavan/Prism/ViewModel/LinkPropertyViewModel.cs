/*
 * Property node that groups its filter view models under one "Filters" category. Update clears the
 * children and, when filters is non-empty, adds that category holding every filter in list order.
 * cached is then set whether or not a category was added.
 */
#pragma warning disable CS3001
#pragma warning disable CS3002
#pragma warning disable CS3003
#pragma warning disable CS3008
#pragma warning disable CS3009
#pragma warning disable CS3024
#pragma warning disable CS3028
#pragma warning disable CS3054
using Vallavan.Prism;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;
using System;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Documents;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
    [Serializable]
    public sealed class LinkPropertyViewModel : PropertyViewModel
    {
        internal IAppWorkspace context;

        internal bool cached;

        /// <summary>
        /// Filters become children only when Update runs; adding to this list alone does not change
        /// the tree.
        /// </summary>
        internal List<CalcFilterViewModel> filters;

        internal void Update()
        {
            ClearChildren();

            if (filters.Count > 0)
            {
                SuperViewModel svm = new SuperViewModel(context, "Filters");
                foreach (CalcFilterViewModel filter in filters)
                {
                    svm.AddChild(filter);
                }

                this.AddChild(svm);
            }

            cached = true;

        }
    }
}
