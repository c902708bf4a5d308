/*
 * Turns workspace and index data into Prism view models, and supplies small F# function objects
 * (mappers, predicates and command actions) that view-model code passes around as closures. The
 * main path is CreateBuiltInFunctionNodePath. It resolves the optional scope to an object symbol
 * through TryResolveScopeSymbol and builds a type step with the function step under it. It then
 * hands both to CreateNodePath, which wires a navigate command from LinkNavigateAction and
 * LinkPredicate. The mapper classes keep one shared static instance each, while the actions
 * capture the workspace and link they were built with.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using Scope = Vallavan.Semantics.ScopeModule.Scope;

namespace Vallavan.Prism.ViewModel;

[AutoOpen]
public static partial class ModuleViewModelTypeExtensions
{
    /// <summary>
    /// Hands out the single cached predicate instance for T rather than allocating one per call.
    /// </summary>
    internal static FSharpFunc<T, bool> GetNotNullPredicate<T>() where T : class
    {
        return NotNullPredicate<T>.Instance;
    }

    /// <summary>
    /// Each call makes a new action holding the given workspace.
    /// </summary>
    internal static FSharpFunc<T, Unit> CreateWorkspaceSelectAction<T>(IWorkspaceService workspace)
    {
        return new WorkspaceSelectAction<T>(workspace);
    }

    internal sealed class TypeFunctionSpecializer : FSharpTypeFunc
    {
        internal static readonly TypeFunctionSpecializer Instance = new TypeFunctionSpecializer();

        internal TypeFunctionSpecializer()
        {
        }

        /// <summary>
        /// Builds a new OptionToStringFunc for the requested T on each call, keeping this
        /// specializer as its owner.
        /// </summary>
        public override object Specialize<T>()
        {
            return new OptionToStringFunc<T>(this);
        }
    }

    internal sealed class OptionToStringFunc<T> : FSharpFunc<FSharpOption<T>, string>
    {
        public TypeFunctionSpecializer Owner;

        internal OptionToStringFunc(TypeFunctionSpecializer owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Delegates the conversion of the option to OptionToString for the same T.
        /// </summary>
        public override string Invoke(FSharpOption<T> x)
        {
            return OptionToString<T>(x);
        }
    }

    internal sealed class IdRangeToViewModelMapper : FSharpFunc<IdRange, IdRangeViewModel>
    {
        internal static readonly IdRangeToViewModelMapper Instance = new IdRangeToViewModelMapper();

        internal IdRangeToViewModelMapper()
        {
        }

        /// <summary>
        /// Copies only the From and To bounds into a new view model.
        /// </summary>
        public override IdRangeViewModel Invoke(IdRange x)
        {
            return new IdRangeViewModel
            {
                From = x.From,
                To = x.To
            };
        }
    }

    internal sealed class ModuleDependencyToViewModelMapper : FSharpFunc<ModuleDependency, ModuleDependencyViewModel>
    {
        internal static readonly ModuleDependencyToViewModelMapper Instance = new ModuleDependencyToViewModelMapper();

        internal ModuleDependencyToViewModelMapper()
        {
        }

        /// <summary>
        /// Field-for-field copy of the dependency into a new view model, including both Version and
        /// MinVersion.
        /// </summary>
        public override ModuleDependencyViewModel Invoke(ModuleDependency x)
        {
            return new ModuleDependencyViewModel
            {
                Id = x.Id,
                Name = x.Name,
                Publisher = x.Publisher,
                Version = x.Version,
                MinVersion = x.MinVersion,
                CompatibilityId = x.CompatibilityId
            };
        }
    }

    internal sealed class ModuleVisibilityToViewModelMapper : FSharpFunc<ModuleVisibility, ModuleVisibilityViewModel>
    {
        internal static readonly ModuleVisibilityToViewModelMapper Instance = new ModuleVisibilityToViewModelMapper();

        internal ModuleVisibilityToViewModelMapper()
        {
        }

        /// <summary>
        /// Copies only Id, Name and Publisher.
        /// </summary>
        public override ModuleVisibilityViewModel Invoke(ModuleVisibility x)
        {
            return new ModuleVisibilityViewModel
            {
                Id = x.Id,
                Name = x.Name,
                Publisher = x.Publisher
            };
        }
    }

    internal sealed class PreprocessorSymbolToText : FSharpFunc<PreprocessorSymbol, string>
    {
        internal static readonly PreprocessorSymbolToText Instance = new PreprocessorSymbolToText();

        internal PreprocessorSymbolToText()
        {
        }

        /// <summary>
        /// Returns the symbol's text as held in its single Item field.
        /// </summary>
        public override string Invoke(PreprocessorSymbol _arg2)
        {
            return _arg2.Item;
        }
    }

    internal sealed class ModuleSelectAction : FSharpFunc<object, Unit>
    {
        public IWorkspaceService workspace;
        public Vallavan.Workspace.Module moduleDefinition;

        internal ModuleSelectAction(IWorkspaceService workspace, Vallavan.Workspace.Module moduleDefinition)
        {
            this.workspace = workspace;
            this.moduleDefinition = moduleDefinition;
        }

        /// <summary>
        /// The command argument is ignored; selection uses only the captured module's Id. F# unit
        /// is represented as null, hence the return value.
        /// </summary>
        public override Unit Invoke(object _arg1)
        {
            workspace.SelectModule(moduleDefinition.Id);
            return null;
        }
    }

    internal sealed partial class NotNullPredicate<T> : FSharpFunc<T, bool> where T : class
    {
        internal static readonly NotNullPredicate<T> Instance = new NotNullPredicate<T>();

        internal NotNullPredicate()
        {
        }
    }

    internal sealed partial class WorkspaceSelectAction<T> : FSharpFunc<T, Unit>
    {
        public IWorkspaceService workspace;

        internal WorkspaceSelectAction(IWorkspaceService workspace)
        {
            this.workspace = workspace;
        }
    }
}

[AutoOpen]
public static partial class NodePathViewModelTypeExtensions
{
    /// <summary>
    /// The returned predicate captures the link option.
    /// </summary>
    internal static FSharpFunc<T, bool> CreateLinkPredicate<T>(FSharpOption<Link> link)
    {
        return new LinkPredicate<T>(link);
    }

    internal static FSharpFunc<T, Unit> CreateLinkNavigateAction<T>(IMemorySafeWorkspaceService workspace, FSharpOption<Link> link)
    {
        return new LinkNavigateAction<T>(workspace, link);
    }

    /// <summary>
    /// Builds a node-path view model whose display starts at the full root. IsCompactMode is true
    /// only when the same step instance is passed as both roots, as CreateBuiltInFunctionNodePath
    /// does. RememberNamespace starts equal to Namespace.
    /// </summary>
    public static NodePathViewModel CreateNodePath(
        IMemorySafeWorkspaceService workspace,
        NodePathStepViewModel fullRoot,
        NodePathStepViewModel compactedRoot,
        NamespaceNameViewModel namespce,
        [OptionalArgument] FSharpOption<Link> link,
        [OptionalArgument] FSharpOption<CompilationUnitInfo> compilationUnit)
    {
        NodePathViewModel res = new NodePathViewModel
        {
            Root = fullRoot,
            FullRoot = fullRoot,
            CompactedRoot = compactedRoot,
            Namespace = namespce,
            RememberNamespace = namespce,
            IsCompactMode = ReferenceEquals(fullRoot, compactedRoot)
        };
        // The unit's whole path is kept for display; with no compilation unit the
        // value is null.
        res.CompilationUnitFilePath = compilationUnit != null ? compilationUnit.Value.Filestamp.Path.Name : null;
        // The command runs LinkNavigateAction for the captured link, and its can-execute check
        // comes from LinkPredicate over the same link.
        res.NavigateCommand = new RelayCommand<object>(
            CreateLinkNavigateAction<object>(workspace, link),
            FSharpOption<FSharpFunc<object, bool>>.Some(CreateLinkPredicate<object>(link)));
        return res;
    }

    /// <summary>
    /// Requires voption to hold a value, since Value is read without checking. The scope cases are
    /// tried in a fixed order and the first match decides the result. A variable scope yields a
    /// symbol only when its first item has a context-free reference. Object and record scopes never
    /// yield a symbol. A variable-local scope needs its second item to be present, and a field
    /// scope is looked up directly. Any other scope kind throws.
    /// </summary>
    internal static FSharpValueOption<int> TryResolveScopeSymbol(IMemorySafeWorkspaceService workspace, FSharpValueOption<Scope> voption, Unit unitVar)
    {
        Scope scope = voption.Value;

        var variableScope = ScopeModule.TryVariableScope(scope);
        if (variableScope.IsSome)
        {
            // The reference comes from the first item, and the lookup below uses the second item
            // as its context.
            FSharpValueOption<ObjectReference> objectRef = Vallavan.Syntax.Extensions.TryGetContextFreeReference(variableScope.Value.Item1);
            if (!objectRef.IsSome)
            {
                return FSharpValueOption<int>.ValueNone;
            }
            return workspace.Symbols.TryObjectSymbol(variableScope.Value.Item2, objectRef.Value);
        }

        if (ScopeModule.TryObjectScope(scope).IsSome || ScopeModule.TryRecordScope(scope).IsSome)
        {
            return FSharpValueOption<int>.ValueNone;
        }

        var variableLocalScope = ScopeModule.TryVariableLocalScope(scope);
        if (variableLocalScope.IsSome)
        {
            // A null F# option here means no object reference is recorded for the local.
            if (variableLocalScope.Value.Item2 == null)
            {
                return FSharpValueOption<int>.ValueNone;
            }
            return workspace.Symbols.TryContextFreeObjectSymbol(variableLocalScope.Value.Item2.Value);
        }

        FSharpValueOption<QualifiedObjectReference> fieldScope = ScopeModule.TryFieldScope(scope);
        if (fieldScope.IsSome)
        {
            return workspace.Symbols.TryContextFreeObjectSymbol(fieldScope.Value);
        }

        throw new Exception("Incomplete match");
    }

    /// <summary>
    /// Builds the path for a built-in function as a data-type step with the function step as its
    /// only added child. The type step carries the declaring object's reference when the scope
    /// resolves to a symbol.
    /// </summary>
    public static NodePathViewModel CreateBuiltInFunctionNodePath(IMemorySafeWorkspaceService workspace, BuiltInFunctionDefinition bifd, [OptionalArgument] FSharpOption<Scope> scopeOpt)
    {
        // TryResolveScopeSymbol works on value options, so the reference-type option is converted
        // first.
        FSharpValueOption<Scope> scope = scopeOpt != null
            ? FSharpValueOption<Scope>.NewValueSome(scopeOpt.Value)
            : FSharpValueOption<Scope>.ValueNone;

        FSharpValueOption<int> objectOpt = scope.IsSome
            ? TryResolveScopeSymbol(workspace, scope, null)
            : FSharpValueOption<int>.ValueNone;

        // Maps the resolved symbol index to the qualified name reference of its object.
        FSharpFunc<int, QualifiedObjectReference> toReference = new SymbolToObjectReferenceFunc(workspace.Symbols);
        FSharpValueOption<QualifiedObjectReference> declarationRef = objectOpt.IsSome
            ? FSharpValueOption<QualifiedObjectReference>.NewValueSome(toReference.Invoke(objectOpt.Value))
            : FSharpValueOption<QualifiedObjectReference>.ValueNone;

        TypeId typeId = bifd.TypeId;
        // An Object-typed function is shown under Codeunit when the scope's type definition
        // reports IsObject. For example, a function with TypeId.Object called through such a scope
        // gets a Codeunit type step. Without a scope, the type stays Object.
        if (bifd.TypeId == TypeId.Object && scopeOpt != null)
        {
            FSharpOption<TypeDefinition> typeDefinition = scopeOpt.Value.TryGetTypeDefinition;
            if (typeDefinition != null && typeDefinition.Value.IsObject)
            {
                typeId = TypeId.Codeunit;
            }
        }

        DataTypeStepViewModel node = NodePathStepViewModelMapExtensions.builtInFunctionTypeStep(typeId, declarationRef);

        NodePathStepViewModel functionStep;
        // With no scope the function is treated as static. Variable, local and field scopes give
        // an instance step that keeps the scope. Record scopes are also static. Object scopes are
        // rejected here.
        if (scopeOpt == null)
        {
            functionStep = NodePathStepViewModelMapExtensions.staticBuiltInFunctionStep(bifd);
        }
        else
        {
            Scope s = scopeOpt.Value;
            if (ScopeModule.TryVariableScope(s).IsSome
                || ScopeModule.TryVariableLocalScope(s).IsSome
                || ScopeModule.TryFieldScope(s).IsSome)
            {
                functionStep = NodePathStepViewModelMapExtensions.instanceBuiltInFunctionStep(bifd, scopeOpt);
            }
            else if (ScopeModule.TryRecordScope(s).IsSome)
            {
                functionStep = NodePathStepViewModelMapExtensions.staticBuiltInFunctionStep(bifd);
            }
            else if (ScopeModule.TryObjectScope(s).IsSome)
            {
                throw new Exception("Unexpected scope");
            }
            else
            {
                throw new Exception("Incomplete match");
            }
        }

        NamespaceNameViewModel ns = null;
        FSharpOption<CompilationUnitInfo> cu = null;
        // The namespace and compilation unit are set together, and only when a symbol was resolved
        // and its compilation unit has a namespace. Otherwise both stay null.
        if (objectOpt.IsSome)
        {
            CompilationUnitInfo compilationUnit = workspace.Symbols.CompilationUnit(objectOpt.Value);
            if (compilationUnit.Namespace != null)
            {
                ns = NamespaceNameViewModel.Of(workspace, compilationUnit.Namespace.Value);
                cu = FSharpOption<CompilationUnitInfo>.Some(compilationUnit);
            }
        }

        // The function step must be attached before the node becomes both roots of the path.
        node.AddChild<NodePathStepViewModel>(functionStep);

        // The compilation unit is passed on only when the setting is on, which decides whether the
        // path view model gets a file path. No link is given in either case.
        if (PrismSettings.Instance.ShowCompilationUnitInToolTips)
        {
            return CreateNodePath(workspace, node, node, ns, null, cu);
        }
        return CreateNodePath(workspace, node, node, ns, null, null);
    }

    internal sealed partial class LinkPredicate<T> : FSharpFunc<T, bool>
    {
        public FSharpOption<Link> link;

        internal LinkPredicate(FSharpOption<Link> link)
        {
            this.link = link;
        }
    }

    internal sealed class LinkNavigateAction<T> : FSharpFunc<T, Unit>
    {
        public IMemorySafeWorkspaceService workspace;
        public FSharpOption<Link> link;

        internal LinkNavigateAction(IMemorySafeWorkspaceService workspace, FSharpOption<Link> link)
        {
            this.workspace = workspace;
            this.link = link;
        }

        /// <summary>
        /// The argument is ignored; navigation goes to the captured link's value with the other two
        /// options left null.
        /// </summary>
        public override Unit Invoke(T _arg18)
        {
            LinkNavigationOptions options = new LinkNavigationOptions(link.Value, null, null);
            workspace.Navigator.GoTo(options);
            return null;
        }
    }

    internal sealed class SymbolToObjectReferenceFunc : FSharpFunc<int, QualifiedObjectReference>
    {
        public WorkspaceSymbolIndex symbols;

        internal SymbolToObjectReferenceFunc(WorkspaceSymbolIndex symbols)
        {
            this.symbols = symbols;
        }

        /// <summary>
        /// Looks up the object for the symbol index and returns its qualified name reference.
        /// </summary>
        public override QualifiedObjectReference Invoke(int symbol)
        {
            return symbols.Object(symbol).QualifiedNameReference;
        }
    }
}
