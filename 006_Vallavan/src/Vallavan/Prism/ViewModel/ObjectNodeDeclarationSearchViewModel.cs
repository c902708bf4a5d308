/*
 * Builds one node of the result tree for a single object. It keeps the object's type and its int
 * symbol id, and maps each link to a child through LinkNodeFactory, which receives this node. Name
 * is produced on each read by formatting the symbol id through the workspace symbols.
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
    public sealed class ObjectNodeDeclarationSearchViewModel : TreeNodeViewModel
    {
        internal ObjectType objectType;
        /// <summary>
        /// This symbol id is what Name passes to Symbols.Format.
        /// </summary>
        internal int objectSymbol;
        internal IMemorySafeWorkspaceService context;
        internal int initializationState;

        /// <summary>The links found in one object, one node each.</summary>
        public ObjectNodeDeclarationSearchViewModel(IMemorySafeWorkspaceService context, ObjectType objectType, int objectSymbol, System.Collections.Generic.IEnumerable<Link> links)
        {
            this.context = context;
            this.objectType = objectType;
            this.objectSymbol = objectSymbol;
            // The children are mapped while initializationState is still 0, so LinkNodeFactory
            // must not read ObjectType or Name from this node.
            this.AddChildren(SeqModule.Map(new h.ae.DeclarationSearch.LinkNodeFactory(this), links));
            this.initializationState = 1;
        }
        
        public ObjectType ObjectType
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.objectType;
            }
        }

        public string Name
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Formatting happens on every read with SimpleNameOrId, so the shown name follows
                // the current symbol table.
                return this.context.Symbols.Format(this.objectSymbol,
                    ObjectReferenceFormat.SimpleNameOrId);
            }
        }
    }
}
