/*
 * Builds the top level of the search result tree, with one node per module. The constructor groups
 * the module's links with ObjectTypeSelector and maps each group through ObjectTypeNodeFactory,
 * which receives this node. Name looks up the module in the workspace symbols each time it is
 * read.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Syntax;
using WorkspaceId = Vallavan.Workspace.WorkspaceId;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed class ModuleNodeDeclarationSearchViewModel : TreeNodeViewModel
    {
        internal Guid moduleId;
        internal IMemorySafeWorkspaceService context;
        internal int initializationState;

        /// <summary>The module's links, grouped under one node per object type.</summary>
        public ModuleNodeDeclarationSearchViewModel(IMemorySafeWorkspaceService context, Guid moduleId, System.Collections.Generic.IEnumerable<Link> links)
        {
            this.context = context;
            this.moduleId = moduleId;
            // AddChildren runs while initializationState is still 0, so the factory must not read
            // any guarded member of this node.
            this.AddChildren(SeqModule.Map(new h.ae.DeclarationSearch.ObjectTypeNodeFactory(this),
                SeqModule.GroupBy(h.ae.DeclarationSearch.ObjectTypeSelector.Instance, links)));
            // This is set last, so guarded members throw until the children have been built.
            this.initializationState = 1;
        }
        
        public string Name
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // TryGetModule returns an F# option whose None is null. A module id that cannot be
                // found therefore shows as "Unknown module" instead of throwing.
                var a = this.context.Symbols.TryGetModule(this.moduleId);
                return a != null ? a.Value.Name : "Unknown module";
            }
        }
    }
}
