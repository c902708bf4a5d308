/*
 * Bundles the workspace, the selected object id, a node path and a comment-display default for
 * projecting code, and derives from them where the shown code is defined. When the node path's
 * object symbol differs from the selected object, the code counts as imported from that other
 * object, and DefinedInObject follows it. ShowInBaseObject uses the same test, plus the link's
 * view and the workspace's view choice, to decide whether to rebuild an external reference link
 * with its fifth LinkInfo argument set to true.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed class CodeProjectionContext
    {
        internal IWorkspaceService workspace;
        internal int selectedObject;
        internal NodePath nodePath;
        internal bool defaultShowComments;

        public CodeProjectionContext(IWorkspaceService workspace, int selectedObject, NodePath nodePath, bool defaultShowComments)
        {
            this.workspace = workspace;
            this.selectedObject = selectedObject;
            this.nodePath = nodePath;
            this.defaultShowComments = defaultShowComments;
        }

        public IWorkspaceService Workspace => workspace;

        public int SelectedObject => selectedObject;

        public NodePath NodePath => nodePath;

        public bool DefaultShowComments => defaultShowComments;

        public IPrismService Application => workspace.Application;

        public WorkspaceSymbolIndex Symbols => workspace.Symbols;

        /// <summary>
        /// Compares the node path's object symbol with the selected object, e.g. selected 5 and
        /// path symbol 7 gives ValueSome 7, while 5 and 5 gives ValueNone.
        /// </summary>
        public FSharpValueOption<int> ImportedFromExtensionalObject
        {
            get
            {
                int nodePathObject = nodePath.ObjectSymbol;
                if (nodePathObject != selectedObject)
                {
                    return FSharpValueOption<int>.NewValueSome(nodePathObject);
                }

                return FSharpValueOption<int>.ValueNone;
            }
        }

        public bool IsExtensionalImport => ImportedFromExtensionalObject.IsSome;

        /// <summary>
        /// Falls back to the selected object when there is no import, so the result is always one
        /// of the two ids held here.
        /// </summary>
        public int DefinedInObject
        {
            get
            {
                FSharpValueOption<int> imported = ImportedFromExtensionalObject;
                if (imported.IsSome)
                {
                    return imported.Item;
                }

                return selectedObject;
            }
        }

        /// <summary>
        /// Only external reference links can change; every other link case is returned as passed.
        /// </summary>
        public Link ShowInBaseObject(Link link)
        {
            if (link is Link.ExternalReferenceLink externalLink)
            {
                LinkInfo info = externalLink.Item;
                bool showExtendedObjectView;
                // An explicit ExtendedObject view always qualifies, Current defers to the
                // workspace's view choice at call time, and any other view never qualifies.
                if (info.View.Equals(LinkView.ExtendedObject, LanguagePrimitives.GenericEqualityComparer))
                {
                    showExtendedObjectView = true;
                }
                else if (info.View.Equals(LinkView.Current, LanguagePrimitives.GenericEqualityComparer))
                {
                    showExtendedObjectView = workspace.ViewChoice == PrismViewChoice.ExtendedObject;
                }
                else
                {
                    showExtendedObjectView = false;
                }

                if (ImportedFromExtensionalObject.IsSome && showExtendedObjectView)
                {
                    // Copies every field of the original LinkInfo except the fifth, which is
                    // forced to true, and keeps the original View value.
                    return Link.NewExternalReferenceLink(new LinkInfo(info.Object, info.Local, info.Resolution, info.View, true, info.LineNo, info.IsSkipped, info.Source));
                }

                return link;
            }

            return link;
        }
    }
}
