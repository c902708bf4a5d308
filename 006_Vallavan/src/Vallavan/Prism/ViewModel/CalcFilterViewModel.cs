/*
 * Wraps one filter condition as a tree node that never gains children, because both Update and
 * Snapshot only clear them and set cached. It exposes the kind of the filter's value as a text
 * label and hands out prebuilt field and value UI elements.
 */
#pragma warning disable CS3001
#pragma warning disable CS3002
#pragma warning disable CS3003
#pragma warning disable CS3008
#pragma warning disable CS3009
#pragma warning disable CS3024
#pragma warning disable CS3028
#pragma warning disable CS3054
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;
using System;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Windows.Controls;
using System.Windows.Ink;
using CalcFilter = Vallavan.Syntax.Condition;
using CalcFilterValue = Vallavan.Syntax.ConditionExpression;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed class CalcFilterViewModel : TreeNodeViewModel
    {
        internal CalcFilter filter;

        internal bool cached;

        internal ViewUI fieldUI;

        /// <summary>
        /// The Lazy builds the value element on the first read of ValueUI and returns that same
        /// instance on later reads.
        /// </summary>
        internal System.Lazy<UIElement> valueUI;

        internal void Update()
        {
            ClearChildren();

            cached = true;
        }

        /// <summary>
        /// On the stale path it does the same as Update, so a stale node ends with no children.
        /// </summary>
        public void Snapshot()
        {
            if (!cached)
            {
                ClearChildren();

                cached = true;
            }
        }

        public UIElement FieldUI
        {
            get
            {
                return fieldUI.Value;
            }
        }

        public string FilterType
        {
            get
            {
                // Only FILTER and FIELD are tested by case; every other case of the condition
                // value, including CONST, reports "CONST".
                if (filter.Value is CalcFilterValue.FILTER)
                {
                    return "FILTER";
                }
                else
                {
                    if (filter.Value is CalcFilterValue.FIELD)
                    {
                        return "FIELD";
                    }
                    else
                    {
                        return "CONST";
                    }
                }
            }
        }

        public UIElement ValueUI
        {
            get
            {
                return valueUI.Value;
            }
        }
    }

}
