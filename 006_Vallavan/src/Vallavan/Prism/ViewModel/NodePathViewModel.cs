/*
 * Builds a clickable path of steps for a built-in function: a data type step at the root with an
 * instance or static method step beneath it, plus an optional namespace and compilation unit. Two
 * roots are kept, full and compacted, and the IsCompactMode setter swaps root between them and
 * raises change notifications so bindings for Root, Items, Namespace and CompactedItems reread.
 * The two commands act only on NodePathStepViewModel parameters and hand expansion or navigation
 * to the step itself. Create passes the same operand step for both roots, so in that path compact
 * and full mode show the same tree.
 */
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    using Scope = Vallavan.Semantics.ScopeModule.Scope;

    [Serializable]
    public sealed partial class NodePathViewModel : ViewModel
    {
        internal IWorkspaceService workspace;
        internal NamespaceNameViewModel namespce;
        internal FSharpOption<Vallavan.Semantics.Link> link;
        internal NodePathStepViewModel fullRoot;
        internal FSharpOption<CompilationUnitInfo> compilationUnit;
        internal NodePathStepViewModel compactedRoot;
        /// <summary>
        /// Always refers to either fullRoot or compactedRoot; isFullRoot relies on reference
        /// identity with fullRoot.
        /// </summary>
        internal NodePathStepViewModel root;

        public bool IsCompactMode
        {
            set
            {
                // Skips the swap and all notifications when the requested mode is already active,
                // so setting the same value twice raises nothing.
                if (value != isCompactedRoot())
                {
                    NodePathStepViewModel newRoot;
                    if (value)
                    {
                        newRoot = compactedRoot;
                    }
                    else
                    {
                        newRoot = fullRoot;
                    }

                    root = newRoot;
                    // Raised after root is reassigned so listeners reading Root, Items or
                    // Namespace see the new tree.
                    propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsCompactMode"));
                    propertyChanged.Trigger(this, new PropertyChangedEventArgs("Root"));
                    propertyChanged.Trigger(this, new PropertyChangedEventArgs("Items"));
                    propertyChanged.Trigger(this, new PropertyChangedEventArgs("Namespace"));
                }
            }
        }

        /// <summary>
        /// Reads children of the current root, so the result depends on the active mode and is
        /// rebuilt on every access.
        /// </summary>
        public FSharpList<NodePathStepViewModel> CompactedItems => SeqModule.ToList(SeqModule.Filter(FSharpFunc<NodePathStepViewModel, bool>.FromConverter(step => step.IsCompacted), root.children));

        /// <summary>
        /// A null option is None here, giving a null path when no compilation unit was stored.
        /// </summary>
        public string CompilationUnitFilePath => compilationUnit == null ? null : compilationUnit.Value.Filestamp.Path.Name;

        /// <summary>
        /// A new command object is built on each read; can-execute is false for anything that is
        /// not an expandable step.
        /// </summary>
        public ICommand ToggleExpansionCommand => new FuncCommand(
            FSharpFunc<object, bool>.FromConverter(parameter => parameter is NodePathStepViewModel step && step.CanBeExpanded),
            FSharpFunc<object, Unit>.FromConverter(parameter =>
            {
                if (parameter is NodePathStepViewModel step)
                {
                    step.UpdateExpansion();
                }

                // Null stands for the F# unit result expected by FuncCommand.
                return null;
            }));

        public ICommand NavigateCommand => new FuncCommand(
            FSharpFunc<object, bool>.FromConverter(parameter => parameter is NodePathStepViewModel step && step.CanNavigate),
            FSharpFunc<object, Unit>.FromConverter(parameter =>
            {
                if (parameter is NodePathStepViewModel step)
                {
                    step.Navigate();
                }

                return null;
            }));

        /// <summary>
        /// The scope is optional; without it no compilation unit is looked up, the type id is not
        /// adjusted and a static method step is used.
        /// </summary>
        public static NodePathViewModel Create(IWorkspaceService workspace, BuiltInFunctionDefinition bifd, [OptionalArgument] FSharpOption<Scope> scopeOpt)
        {
            FSharpValueOption<Scope> scope = (scopeOpt != null) ? FSharpValueOption<Scope>.NewValueSome(scopeOpt.Value) : FSharpValueOption<Scope>.ValueNone;
            // The reference passed to the data type step exists only when a compilation unit id
            // was found for the scope.
            FSharpValueOption<int> compilationUnitId = scope.IsSome ? TryFindCompilationUnit(workspace, scope) : FSharpValueOption<int>.ValueNone;
            FSharpValueOption<QualifiedObjectReference> reference = compilationUnitId.IsSome
                ? FSharpValueOption<QualifiedObjectReference>.NewValueSome(workspace.Symbols.ElementReference(compilationUnitId.Item))
                : FSharpValueOption<QualifiedObjectReference>.ValueNone;

            TypeId typeId = bifd.TypeId;
            // A built-in of type Object whose scope has a type definition with IsAt_object set is
            // shown with TypeId.CastFunction instead.
            if (bifd.TypeId == TypeId.Object && scopeOpt != null)
            {
                FSharpOption<TypeDefinition> typeDefinition = scopeOpt.Value.TryGetTypeDefinition;
                if (typeDefinition != null && typeDefinition.Value.IsAt_object)
                {
                    typeId = TypeId.CastFunction;
                }
            }

            DataTypeStepViewModel operand = new DataTypeStepViewModel(workspace, typeId, reference);
            NodePathStepViewModel child;
            if (scopeOpt != null)
            {
                Scope value = scopeOpt.Value;
                // Method, procedure and object scopes give an instance step that keeps the scope,
                // type scopes give a static step, and non-code or unmatched scopes throw.
                if (ScopeModule.MethodScope(value).IsSome || ScopeModule.ProcedureScope(value).IsSome || ScopeModule.ObjectScope(value).IsSome)
                {
                    child = new InstanceMethodStepViewModel(workspace, bifd, scopeOpt);
                }
                else if (ScopeModule.TypeScope(value).IsSome)
                {
                    child = new StaticMethodStepViewModel(workspace, bifd);
                }
                else if (ScopeModule.NotACodeScope(value).IsSome)
                {
                    throw new Exception("Unexpected scope");
                }
                else
                {
                    throw new Exception("Incomplete match");
                }
            }
            else
            {
                child = new StaticMethodStepViewModel(workspace, bifd);
            }

            NamespaceNameViewModel namespaceName = null;
            FSharpOption<CompilationUnitInfo> compilationUnitInfo = null;
            // The namespace and the compilation unit info are stored only when the unit has a
            // namespace, so a unit without one leaves both null.
            if (compilationUnitId.IsSome)
            {
                CompilationUnitInfo unit = workspace.Symbols.CompilationUnit(compilationUnitId.Item);
                if (unit.Namespace != null)
                {
                    QualifiedName value2 = unit.Namespace.Value;
                    NamespaceNameViewModel namespaceNameViewModel = NamespaceNameViewModel.Of(workspace, value2);
                    namespaceName = namespaceNameViewModel;
                    compilationUnitInfo = FSharpOption<CompilationUnitInfo>.Some(unit);
                }
            }

            operand.AddChild(child);
            // The compilation unit info is passed on only when the tooltip setting is on and the
            // unit is not a runtime one; otherwise null is passed in its place.
            if (PrismSettings.Instance.ShowCompilationUnitInToolTips && !IsRuntimeCompilationUnit(workspace, compilationUnitId))
            {
                return new NodePathViewModel(workspace, operand, operand, namespaceName, null, compilationUnitInfo);
            }

            return new NodePathViewModel(workspace, operand, operand, namespaceName, null, null);
        }

        internal bool isFullRoot()
        {
            // Reference comparison, so a separate step tree with equal content would not count as
            // the full root.
            return object.ReferenceEquals(root, fullRoot);
        }
    }
}
