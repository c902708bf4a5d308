/*
 * Presents a list of traceable version constraints along with whether they could be resolved
 * together. The stored resolution result drives the header. An Ok result gives the resolvable
 * title, primary text colour and a success-coloured resolution, while an Error result switches the
 * title and both brushes to the critical brush looked up from SkinResources.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class ResolvableConstraintListViewModel
    {
        internal bool includeHeader;

        /// <summary>
        /// Ok holds the resolved VersionConstraint and Error holds the conflict; only the IsOk and
        /// IsError flags are read in this class.
        /// </summary>
        internal FSharpResult<VersionConstraint, VersionConstraintsConflict> resolution;

        internal ObservableCollection<TraceableVersionConstraintViewModel> constraintViewModels;

        public bool IncludeHeader => includeHeader;

        public ObservableCollection<TraceableVersionConstraintViewModel> Constraints => constraintViewModels;

        public bool IsOk => resolution.IsOk;

        public string HeaderText
        {
            get
            {
                if (!resolution.IsError)
                {
                    return "Resolvable version constraints";
                }
                return "Error: Unresolvable version constraints";
            }
        }

        /// <summary>
        /// Only the error case changes the header away from the normal text brush, so a resolvable
        /// list keeps its usual heading colour.
        /// </summary>
        public SolidColorBrush HeaderColor
        {
            get
            {
                if (!resolution.IsError)
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                }
                return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
            }
        }

        public SolidColorBrush ResolutionColor
        {
            get
            {
                if (!resolution.IsError)
                {
                    return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorSuccessBrush");
                }
                return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
            }
        }
    }
}
