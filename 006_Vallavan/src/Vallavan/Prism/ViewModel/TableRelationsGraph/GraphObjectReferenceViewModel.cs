/*
 * View model for one object-reference node in the table-relations graph, taking its text colours
 * from the owning ExploreTableRelationsViewModel. Both brush getters query the parent on every
 * read, so they reflect its current highlight and history state rather than a cached value.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels;
using System;
using System.Windows.Media;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class GraphObjectReferenceViewModel : ViewModel
    {
        /// <summary>
        /// Owning view model; both brush getters dereference it, so it must be set before the view
        /// binds them.
        /// </summary>
        internal ExploreTableRelationsViewModel parent;

        internal ObjectReferenceViewModel objectReference;

        /// <summary>
        /// Graph node looked up in the parent's HighlightedObjects and passed to its
        /// IsHistoricObject check.
        /// </summary>
        internal ObjectGraphNode node;

        internal bool isSelected;

        /// <summary>
        /// Highlighted nodes use the table skin's highlighted text colour; all others use the
        /// general graph default.
        /// </summary>
        public SolidColorBrush TextForeground
        {
            get
            {
                if (parent.HighlightedObjects.Contains(node))
                {
                    Skin.Graph.Table.Color resourceName = Skin.Graph.Table.Color.HighlightedNodeTextFillColor;
                    return SkinResources.lookupAs<SolidColorBrush>(resourceName.ResourceKey);
                }
                Skin.Graph.Color resourceName2 = Skin.Graph.Color.DefaultNodeTextFillColor;
                return SkinResources.lookupAs<SolidColorBrush>(resourceName2.ResourceKey);
            }
        }

        /// <summary>
        /// Highlight wins over history, so a node that is both gets the highlighted background. A
        /// node that is neither gets a transparent brush.
        /// </summary>
        public SolidColorBrush TextBackground
        {
            get
            {
                if (parent.HighlightedObjects.Contains(node))
                {
                    Skin.Graph.Table.Color resourceName = Skin.Graph.Table.Color.HighlightedNodeBackgroundColor;
                    return SkinResources.lookupAs<SolidColorBrush>(resourceName.ResourceKey);
                }
                if (parent.IsHistoricObject(node))
                {
                    Skin.Graph.Table.Color resourceName2 = Skin.Graph.Table.Color.HistoryNodeBackgroundColor;
                    return SkinResources.lookupAs<SolidColorBrush>(resourceName2.ResourceKey);
                }
                return Brushes.Transparent;
            }
        }
    }
}
