/*
 * Tree node for one calculated formula, labelled in the explorer by its table name. AddFilter
 * collects filter child view models and marks the node stale. Snapshot rebuilds the children as a
 * single "Where" group, and only when the node is stale.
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
using static Vallavan.Syntax.Extensions;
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
    public sealed class CalcFormulaViewModel : PropertyViewModel
    {
        internal IAppWorkspace context;

        internal CalcFormula cf;

        internal bool cached;

        internal List<CalcFilterViewModel> filters;

        internal ViewUI tableAndFieldUI;

        /// <summary>
        /// An empty filter list leaves the node with no children. cached is set in either case, so
        /// Snapshot does not rebuild again until the next AddFilter.
        /// </summary>
        internal void Update()
        {
            ClearChildren();

            if (filters.Count > 0)
            {
                SuperViewModel svm = new SuperViewModel(context, "Where");
                foreach (CalcFilterViewModel filter in filters)
                {
                    svm.AddChild(filter);
                }

                this.AddChild(svm);
            }

            cached = true;

        }

        public void Snapshot()
        {
            if (!cached)
            {
                this.Update();
            }
        }

        public void AddFilter(CalcFilterViewModel filter)
        {
            this.filters.Add(filter);
            cached = false;
        }

        public UIElement TableAndFieldUI
        {
            get
            {
                return tableAndFieldUI.Value;
            }
        }

        /// <summary>
        /// The explorer label is the formula's table identifier as text.
        /// </summary>
        public override string ExplorerName
        {
            get
            {
                return cf.Table.Value();
            }
        }
    }
}
