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
    /// Top-level result node for one module, identified by Guid.
    /// </summary>
    [Serializable]
    public sealed class ModuleNodeDeclarationSearchViewModel : TreeNodeViewModel
    {
        internal Guid moduleId;
        internal IMemorySafeWorkspaceService context;
        internal int initializationState;
        
        public string Name
        {
            get
            {
                if (this.initializationState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                // When the module id cannot be resolved to a formattable symbol, a fixed
                // placeholder name is shown instead of failing.
                var a = this.context.Symbols.Formattable(this.moduleId);
                return a != null ? a.Value.Name : "Unknown module";
            }
        }
    }
}
