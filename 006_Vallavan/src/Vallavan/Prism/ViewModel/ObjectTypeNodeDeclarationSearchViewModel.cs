using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Remoting;
using Remoting.Interface;
using Vallavan.Common;
using Vallavan.Graph;
using Vallavan.Prism.HistogramFilter;
using Vallavan.Prism.HistogramFilter.ViewModels;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Label;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Syntax;
using WorkspaceId = Vallavan.Workspace.WorkspaceId;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Tree node that groups results by object type. Its display name is the type's descriptor.
    /// </summary>
    [Serializable]
    public sealed class ObjectTypeNodeDeclarationSearchViewModel : TreeNodeViewModel
    {
        internal ObjectType objectType;
        internal int initializationState;
        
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
                return this.objectType.Descriptor;
            }
        }
    }
}
