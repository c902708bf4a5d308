/*
 * Supplies display styling for one object reference shown in a table-relations graph. Each
 * property looks this reference up in the parent view model's highlightedObjects, or for the
 * background also in its history, at the moment it is read. Nothing is cached, so the styling
 * follows changes to those parent collections.
 */
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.Syntax;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed class GraphObjectReferenceViewModel : Vallavan.Prism.ViewModel.ObjectReferenceViewModel
    {

        /// <summary>
        /// Shared owner whose highlightedObjects and history collections decide every style below;
        /// it must be set before any styling property is read.
        /// </summary>
        internal ExploreTableRelationsViewModel parent;

        internal ObjectReference oref;

        internal bool isSelected;

        public bool IsHighlightedObject
        {
            get
            {
                return this.parent.highlightedObjects.Contains(this.oref);
            }
        }

        public SolidColorBrush TextForeground
        {
            get
            {
                bool flag = this.parent.highlightedObjects.Contains(this.oref);

                if (flag)
                {
                    return GraphPalette.Brushes.ContextNode;
                }
                else
                {
                    return GraphPalette.Brushes.DefaultNode;
                }
            }
        }

        /// <summary>
        /// A highlighted reference is tested first; it and a reference only in history both get
        /// HistoricNodeFill, and anything else is transparent.
        /// </summary>
        public SolidColorBrush TextBackground
        {
            get
            {
                bool flag = this.parent.highlightedObjects.Contains(this.oref);

                if (flag)
                {
                    return GraphPalette.Brushes.HistoricNodeFill;
                }
                else if(this.parent.history.Contains(this.oref))
                {
                    return GraphPalette.Brushes.HistoricNodeFill;
                }
                else
                {
                    return GraphPalette.Brushes.TransparentNode;
                }
            }
        }

        /// <summary>
        /// Bold only for highlighted references; history does not affect weight.
        /// </summary>
        public FontWeight TextWeight
        {
            get
            {
                bool flag = this.parent.highlightedObjects.Contains(this.oref);

                if (flag)
                {
                    return FontWeights.Bold;
                }
                else
                {
                    return FontWeights.Normal;
                }

            }
        }

    }
}
