/*
 * Bundles the objects a workspace dialog works with: the workspace, its window, the window
 * service, the object store and the workspace view model. The constructor stores each reference as
 * given, with no checks, and the public properties hand back those same references. Application,
 * ObjectIndexStore and ObjectIndex are not stored; they are read from the workspace on each
 * access. ToString renders the whole object with F# structured formatting.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Syntax.Relational;
using Vallavan.Workspace;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Enumeration;
using System.Linq.Expressions;
using System.Text.Json;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism
{ 
    [Serializable]
    public sealed class AppWorkspaceDialogContext
    {

        /// <summary>
        /// The backing fields are hidden from the debugger's variable view, so a debugger shows
        /// each object once, through its public property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IAppWorkspace workspace;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Window window;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IWindowService windowService;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ObjectStore objectStore;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AppWorkspaceViewModel viewModel;

        public IAppWorkspace Workspace => this.workspace;

        public Window Window => this.window;

        public IWindowService WindowService => this.windowService;

        public ObjectStore ObjectStore => this.objectStore;

        public AppWorkspaceViewModel ViewModel => this.viewModel;

        /// <summary>
        /// Keeps all fields and properties of this type from being trimmed away, so
        /// reflection-based formatting such as ToString's can still reach them.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AppWorkspaceDialogContext))]
        public AppWorkspaceDialogContext(IAppWorkspace workspace, Window window, IWindowService windowService, ObjectStore objectStore, AppWorkspaceViewModel viewModel)
        {
            this.workspace = workspace;
            this.window = window;
            this.windowService = windowService;
            this.objectStore = objectStore;
            this.viewModel = viewModel;
        }

        public override string ToString()
        {
            // "%+A" is F#'s structured format that also prints non-public members, so the output
            // includes the internal fields as well as the properties.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AppWorkspaceDialogContext, string>>(new PrintfFormat<FSharpFunc<AppWorkspaceDialogContext, string>, Unit, string, string>("%+A")).Invoke(this);
        }

        /// <summary>
        /// The three properties below always go through the current workspace reference, so they
        /// return whatever the workspace exposes at the time of the call.
        /// </summary>
        public IApp Application => this.workspace.Application;

        public ObjectIndexStore ObjectIndexStore => this.workspace.Workspace;

        public WorkspaceSymbolIndex ObjectIndex => this.workspace.SymbolIndex;
    }
}
