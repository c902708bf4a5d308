namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    using System;
    using CommunityToolkit.Mvvm.Input;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Vallavan;
    using Vallavan.Basis;
    using Vallavan.Semantics;
    using Vallavan.Syntax;
    using Vallavan.Workspace;
    using Vallavan.Prism.Automation;
    using Vallavan.Prism.Mvvm.ViewModels;
    using Vallavan.Prism.Mvvm.ViewModels.Async;

    /// <summary>
    /// Represents a view model for a specific field, providing access to field metadata and related object information
    /// within a workspace.
    /// </summary>
    /// <remarks>Use this type to retrieve detailed information about a field, including its type, name, and the
    /// module and object it belongs to. The view model exposes navigation commands and relevant metadata suitable for
    /// display or further processing in UI scenarios.</remarks>
    [Serializable]
    public sealed class MappableFieldViewModel : ViewModel
    {
        internal TypeDefinition typeDef;
        internal Identifier name;
        internal bool isObsoleteRemoved;
        internal bool isFlowFieldClass;
        internal int fieldNo;
        internal int definedInObject;
        internal DeclarationReference declRef;
        internal IMemorySafeWorkspaceService context;
        internal int baseTable;
        internal string typeName;

        /// <summary>
        /// Every value is stored as given. The derived properties resolve names and modules through
        /// the workspace symbols on each read.
        /// </summary>
        public MappableFieldViewModel(TypeDefinition typeDef, Identifier name, bool isObsoleteRemoved, bool isFlowFieldClass, int fieldNo, int definedInObject, DeclarationReference declRef, IMemorySafeWorkspaceService context, int baseTable, string typeName)
            : base()
        {
            this.typeDef = typeDef;
            this.name = name;
            this.isObsoleteRemoved = isObsoleteRemoved;
            this.isFlowFieldClass = isFlowFieldClass;
            this.fieldNo = fieldNo;
            this.definedInObject = definedInObject;
            this.declRef = declRef;
            this.context = context;
            this.baseTable = baseTable;
            this.typeName = typeName;
        }

        /// Gets the numeric identifier associated with this instance.
        public int No => this.fieldNo;
        public bool IsFlowFieldClass => this.isFlowFieldClass;
        public bool IsObsoleteRemoved => this.isObsoleteRemoved;

        /// Gets the name associated with this instance.
        public string Name => this.name.Name;

        /// Gets the type name as an identifier.
        public string Type => this.typeName;

        /// Gets the underlying metadata that describes the type of this instance.
        public TypeDefinition TypeDefinition => this.typeDef;

        /// Gets the name of the object associated with this instance.
        public string ObjectName => this.context.Symbols.Name(this.definedInObject);

        /// Gets the unique identifier of the module associated with this instance.
        public Guid ModuleId => this.context.Symbols.ModuleId(this.definedInObject);

        /// Gets the publisher of the module associated with this instance.
        public string ModulePublisher =>
            this.context.Symbols.Module(this.definedInObject).Publisher;

        public string ModuleName =>
            this.context.Symbols.Module(this.definedInObject).Name;

        /// Gets the version of the module associated with this instance.
        public string ModuleVersion =>
            this.context.Symbols.Module(this.definedInObject).Version?.ToString();

        /// Gets a value indicating whether this instance originates from an extension import.
        public bool IsExtensionImport => this.baseTable != this.definedInObject;

        /// Gets a reference to the object in which this field is defined.
        public ObjectReferenceViewModel DefinedInObject => (ObjectReferenceViewModel)(object)this.context.GetObjectReference(this.definedInObject);

        /// Returns the shortest path of object names between the symbols leading to the target declaration,
        /// with each path element formatted as it would appear in a user interface.
        public AsyncValueViewModel ToolTipUI
        {
            get
            {
                // Each read casts the workspace to the unsafe interface and starts a new path
                // lookup, so binding code should not read this property repeatedly.
                var uri =
                    ((IMemoryUnsafeWorkspaceService)this.context).GetDeclarationPathUiAsync(
                        this.declRef,
                        null,
                        null);
                return uri.ToAsyncValueViewModel<object>(null);
            }
        }

        /// Returns information about the specified public field in the object.
        public TransferFieldsTypeAnalysis.MatchableField GetTransferInfo() =>
            new TransferFieldsTypeAnalysis.MatchableField(
                this.context.Symbols.ModuleId(this.definedInObject),
                this.typeDef,
                this.isObsoleteRemoved,
                this.isFlowFieldClass);

        /// Gets a command that navigates to this field's declaration (in the object containing it).
        public IAsyncRelayCommand<object> NavigateCommand =>
            Command.Async<object>(new global::Prism.Core.Vm.Closures.TransferFields.navigateToField(this), null);
    }
}
