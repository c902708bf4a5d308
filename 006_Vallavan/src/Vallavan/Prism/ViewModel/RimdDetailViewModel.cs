/*
 * Gathers, for one table symbol, the operations that reach it: read and rename as plain flags, and
 * insert, modify and delete with the certainties seen. AddDispatch maps a graph node label onto
 * the matching aspect flag, IsSet answers for one operation kind, and Format joins the aspect
 * texts that are not empty.
 */
using System.Linq;

using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel {
    [global::System.Serializable]
    public sealed partial class RimdDetailViewModel
        : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel {
        internal IMemorySafeWorkspaceService workspace;
        internal int tableSymbol;
        internal DeclarationStaticAnalysisViewModel decl;

        internal IObjectReferenceViewModel table;

        internal ParametricRimdAspectViewModel
            delete,
            insert;
        internal RimdAspectViewModel
            rename;
        internal ParametricRimdAspectViewModel
            modify;
        internal RimdAspectViewModel
            read;

        /// <summary>
        /// Aspects appear in the order read, insert, modify, rename, delete, and empty ones are
        /// skipped. With nothing set, string.Join yields an empty string, so the result is "{  }"
        /// with two spaces.
        /// </summary>
        public string Format => "{ " + string.Join(", ", from aspect in
            new[] { read.Format, insert.Format, modify.Format, rename.Format, delete.Format }
            where !string.IsNullOrEmpty(aspect) select aspect) + " }";

        /// <summary>
        /// Tag 0 maps to insert, 1 to read, 2 to rename, 3 to modify and 4 to delete, and any other
        /// tag falls back to read. Parametric aspects count as set once any certainty was seen.
        /// Fields are read directly because the aspect properties have only setters.
        /// </summary>
        public bool IsSet(RimdPlus rimd) {
            return rimd.Tag switch {
                0 => insert.HasAny,
                1 => read.isSet,
                2 => rename.isSet,
                3 => modify.HasAny,
                4 => delete.HasAny,
                _ => read.isSet,
            };
        }

        /// <summary>
        /// Labels that match no case leave the state unchanged. This method only sets flags to
        /// true, so repeated dispatches build up state and never clear it.
        /// </summary>
        public void AddDispatch(NodeLabel dispatchType) {
            switch (dispatchType) {
                case NodeLabel.Read: {
                        read.IsSet = true;
                        break;
                    }
                case NodeLabel.InsertTrue: {
                        insert.HasTrue = true;
                        break;
                    }
                case NodeLabel.InsertFalse: {
                        insert.HasFalse = true;
                        break;
                    }
                case NodeLabel.InsertMaybe: {
                        insert.HasMaybe = true;
                        break;
                    }
                case NodeLabel.ModifyTrue: {
                        modify.HasTrue = true;
                        break;
                    }
                case NodeLabel.ModifyFalse: {
                        modify.HasFalse = true;
                        break;
                    }
                case NodeLabel.ModifyMaybe: {
                        modify.HasMaybe = true;
                        break;
                    }
                case NodeLabel.DeleteTrue: {
                        delete.HasTrue = true;
                        break;
                    }
                case NodeLabel.DeleteFalse: {
                        delete.HasFalse = true;
                        break;
                    }
                case NodeLabel.DeleteMaybe: {
                        delete.HasMaybe = true;
                        break;
                    }
                case NodeLabel.Rename: {
                        rename.IsSet = true;
                        break;
                    }
            }
        }
    }
}
