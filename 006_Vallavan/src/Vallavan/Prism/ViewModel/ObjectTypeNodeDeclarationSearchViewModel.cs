/*
 * Groups one object type's links into a node per object. Each link is keyed with a
 * ContextFreeSymbolSelector over context, and each group is mapped through ObjectNodeFactory. The
 * context is used only during construction and is not kept, and Name shows the object type's
 * Descriptor.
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
    public sealed class ObjectTypeNodeDeclarationSearchViewModel : TreeNodeViewModel
    {
        internal ObjectType objectType;
        internal int initializationState;

        /// <summary>The links of one object type, grouped under one node per object.</summary>
        public ObjectTypeNodeDeclarationSearchViewModel(IMemorySafeWorkspaceService context, ObjectType objectType, System.Collections.Generic.IEnumerable<Link> links)
        {
            this.objectType = objectType;
            // The context goes to both the selector and the factory because this class does not
            // store it. Both run before initializationState becomes 1.
            this.AddChildren(SeqModule.Map(new h.ae.DeclarationSearch.ObjectNodeFactory(this, context),
                SeqModule.GroupBy(new h.ae.DeclarationSearch.ContextFreeSymbolSelector(context), links)));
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
                // The name comes straight from the object type, so every node of the same type
                // shows the same text.
                return this.objectType.Descriptor;
            }
        }
    }
}
