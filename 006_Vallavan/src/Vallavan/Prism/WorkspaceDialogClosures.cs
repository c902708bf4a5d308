/*
 * Wraps calls to the WorkspaceDialogs functions in F# function objects that take unit, so that a
 * dialog or window can be opened later by invoking the object. Each class stores the
 * WorkspaceDialogService as `_`, plus that dialog's arguments, in public fields that its
 * constructor sets. Invoke first calls the service's getContext with unit to get a context, then
 * passes that context and the stored arguments to the matching WorkspaceDialogs function. The
 * context is fetched inside Invoke rather than in the constructor, so a closure built early still
 * uses whatever getContext yields when it runs. Every Invoke except the object picker's returns
 * null, which is how F# represents the unit value.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    /// <summary>
    /// A static holder for the nested closure types. Every nested class is internal and sealed, and
    /// the outer class has no fields of its own, so all state lives in the individual closure
    /// instances.
    /// </summary>
    internal static class WorkspaceDialogClosures
    {
        // ---- Dialogs ----

        [global::System.Serializable]
        internal sealed class OpenObjectPickerClosure :
            FSharpFunc<Unit, FSharpValueOption<int>>
        {
            /// <summary>
            /// Invoke dereferences this field to reach getContext, so it must be non-null by the
            /// time Invoke runs or the call throws a NullReferenceException.
            /// </summary>
            public WorkspaceDialogService _;
            public string title;
            /// <summary>
            /// An optional predicate over int. F# represents None as null, and the option is handed
            /// to openObjectPicker unchanged, so any handling of the None case happens in that
            /// function.
            /// </summary>
            public FSharpOption<FSharpFunc<int, bool>> filter;
            /// <summary>
            /// An optional search text, forwarded as is. Because the field is public and mutable, a
            /// value assigned after construction is the one used at invocation.
            /// </summary>
            public FSharpOption<string> searchExpression;

            /// <summary>
            /// DebuggerNonUserCode makes a debugger running with Just My Code treat this
            /// constructor as non-user code, so stepping passes over these plain field assignments.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal OpenObjectPickerClosure(
                WorkspaceDialogService _,
                string title,
                FSharpOption<FSharpFunc<int, bool>> filter,
                FSharpOption<string> searchExpression)
            {
                this._ = _;
                this.title = title;
                this.filter = filter;
                this.searchExpression = searchExpression;
            }

            /// <summary>
            /// This is the only closure in the class whose result is not unit. The value option
            /// from openObjectPicker is returned to the caller untouched, so a ValueNone result
            /// arrives exactly as the picker produced it.
            /// </summary>
            public override FSharpValueOption<int> Invoke(Unit _arg1)
            {
                // Passing null to getContext.Invoke supplies F# unit. The four arguments are read
                // from the fields at this moment rather than at construction, so the context
                // reflects the state when the picker opens.
                return WorkspaceDialogs.openObjectPicker(
                    _.getContext.Invoke(null),
                    title,
                    filter,
                    searchExpression);
            }
        }

        [global::System.Serializable]
        internal sealed class BuiltInFunctionSearchWindowClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// The reference is captured when the closure is built and passed on without any change
            /// or check.
            /// </summary>
            public QualifiedObjectReference target;

            [DebuggerNonUserCode]
            internal BuiltInFunctionSearchWindowClosure(
                WorkspaceDialogService _,
                QualifiedObjectReference target)
            {
                this._ = _;
                this.target = target;
            }

            public override Unit Invoke(Unit _arg2)
            {
                WorkspaceDialogs.builtInFunctionSearchWindow(
                    _.getContext.Invoke(null),
                    target);

                // Returning null yields the unit value required by FSharpFunc<Unit, Unit>. The
                // same return ends every closure below.
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class OpenTransferFieldsDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// The two table numbers are plain ints. They are forwarded in source-then-target
            /// order, so swapping them at construction swaps them in the dialog call.
            /// </summary>
            public int sourceTable;
            public int targetTable;
            /// <summary>
            /// An optional module id. Guid is a value type, so the wrapped Guid is a copy that
            /// later changes by the caller cannot alter.
            /// </summary>
            public FSharpOption<Guid> searchFromModuleId;

            [DebuggerNonUserCode]
            internal OpenTransferFieldsDialogClosure(
                WorkspaceDialogService _,
                int sourceTable,
                int targetTable,
                FSharpOption<Guid> searchFromModuleId)
            {
                this._ = _;
                this.sourceTable = sourceTable;
                this.targetTable = targetTable;
                this.searchFromModuleId = searchFromModuleId;
            }

            /// <summary>
            /// The context is fetched before the three captured arguments are forwarded, matching
            /// the call shape that every other closure in this class uses.
            /// </summary>
            public override Unit Invoke(Unit _arg3)
            {
                WorkspaceDialogs.openTransferFieldsDialog(
                    _.getContext.Invoke(null),
                    sourceTable,
                    targetTable,
                    searchFromModuleId);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class GoToPositionDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal GoToPositionDialogClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg4)
            {
                // goToPosition is read from the service at invocation rather than captured in a
                // field. If the service replaces that member between construction and invocation,
                // the dialog receives the newer one.
                WorkspaceDialogs.goToPositionDialog(
                    _.getContext.Invoke(null),
                    _.goToPosition);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class GoToPrismPathDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal GoToPrismPathDialogClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg5)
            {
                // This follows the same pattern as the position dialog but hands over the
                // service's goToPrismPath instead, again read at the moment of invocation.
                WorkspaceDialogs.goToPrismPathDialog(
                    _.getContext.Invoke(null),
                    _.goToPrismPath);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SearchPaletteDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// F# lists are immutable, so the token sequence itself cannot change after capture.
            /// Only this field can be reassigned to a different list, and an empty token list is
            /// the F# empty list.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpList<string> initialTokens;

            [DebuggerNonUserCode]
            internal SearchPaletteDialogClosure(
                WorkspaceDialogService _,
                global::Microsoft.FSharp.Collections.FSharpList<string> initialTokens)
            {
                this._ = _;
                this.initialTokens = initialTokens;
            }

            public override Unit Invoke(Unit _arg6)
            {
                // The search palette receives both navigation members from the service, path first
                // and then position, followed by the captured tokens.
                WorkspaceDialogs.searchPaletteDialog(
                    _.getContext.Invoke(null),
                    _.goToPrismPath,
                    _.goToPosition,
                    initialTokens);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class PinnedSearchDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            public global::Microsoft.FSharp.Collections.FSharpList<string> initialTokens;

            [DebuggerNonUserCode]
            internal PinnedSearchDialogClosure(
                WorkspaceDialogService _,
                global::Microsoft.FSharp.Collections.FSharpList<string> initialTokens)
            {
                this._ = _;
                this.initialTokens = initialTokens;
            }

            public override Unit Invoke(Unit _arg7)
            {
                // This uses the same argument layout as the search palette closure; only the
                // WorkspaceDialogs function being called differs.
                WorkspaceDialogs.pinnedSearchDialog(
                    _.getContext.Invoke(null),
                    _.goToPrismPath,
                    _.goToPosition,
                    initialTokens);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class FreeTextSearchDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// An enum value, and therefore a value type, so the scope is copied into the closure
            /// when it is constructed.
            /// </summary>
            public SearchScopeEnum searchScope;

            [DebuggerNonUserCode]
            internal FreeTextSearchDialogClosure(
                WorkspaceDialogService _,
                SearchScopeEnum searchScope)
            {
                this._ = _;
                this.searchScope = searchScope;
            }

            public override Unit Invoke(Unit _arg8)
            {
                // The free-text search receives only the context and the scope; it is given
                // neither navigation member.
                WorkspaceDialogs.freeTextSearchDialog(
                    _.getContext.Invoke(null),
                    searchScope);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class WorkspaceExplorerDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal WorkspaceExplorerDialogClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg9)
            {
                // No per-call data is captured, so the only input that can vary between
                // invocations is whatever getContext returns.
                WorkspaceDialogs.workspaceExplorerDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class ExploreWorkspacePathClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal ExploreWorkspacePathClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg10)
            {
                // Like the explorer dialog, this forwards only the context obtained at invocation
                // time.
                WorkspaceDialogs.exploreWorkspacePath(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class ModuleDependencyGraphClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// An optional module id forwarded unchanged, so None reaches moduleDependencyGraph as
            /// null.
            /// </summary>
            public FSharpOption<Guid> moduleId;

            [DebuggerNonUserCode]
            internal ModuleDependencyGraphClosure(
                WorkspaceDialogService _,
                FSharpOption<Guid> moduleId)
            {
                this._ = _;
                this.moduleId = moduleId;
            }

            public override Unit Invoke(Unit _arg11)
            {
                WorkspaceDialogs.moduleDependencyGraph(
                    _.getContext.Invoke(null),
                    moduleId);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class NamespaceUsageDetailsDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// The two namespace names are forwarded in source-then-target order, the same order
            /// the constructor takes them.
            /// </summary>
            public NamespaceName source;
            public NamespaceName target;

            [DebuggerNonUserCode]
            internal NamespaceUsageDetailsDialogClosure(
                WorkspaceDialogService _,
                NamespaceName source,
                NamespaceName target)
            {
                this._ = _;
                this.source = source;
                this.target = target;
            }

            public override Unit Invoke(Unit _arg12)
            {
                WorkspaceDialogs.namespaceUsageDetailsDialog(
                    _.getContext.Invoke(null),
                    source,
                    target);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class ExploreTableRelationsClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// A single table number, stored by value and passed through without any range check.
            /// </summary>
            public int table;

            [DebuggerNonUserCode]
            internal ExploreTableRelationsClosure(
                WorkspaceDialogService _,
                int table)
            {
                this._ = _;
                this.table = table;
            }

            public override Unit Invoke(Unit _arg13)
            {
                WorkspaceDialogs.exploreTableRelations(
                    _.getContext.Invoke(null),
                    table);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class ExploreOutlineClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal ExploreOutlineClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg14)
            {
                // The outline explorer depends only on the current context, so repeated
                // invocations can differ only through getContext.
                WorkspaceDialogs.exploreOutline(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveObjectDependenciesDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal SaveObjectDependenciesDialogClosure(
                WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg15)
            {
                // The save dialogs below that carry no extra fields all follow this shape: get a
                // fresh context, pass it alone, and return unit.
                WorkspaceDialogs.saveObjectDependenciesDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveUnreferencedObjectsDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal SaveUnreferencedObjectsDialogClosure(
                WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg16)
            {
                WorkspaceDialogs.saveUnreferencedObjectsDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveOnPremProcedureUsagesDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal SaveOnPremProcedureUsagesDialogClosure(
                WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg17)
            {
                WorkspaceDialogs.saveOnPremProcedureUsagesDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class CodeFragmentWindowClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// The nodes list, the declaration node and the source text are captured together and
            /// forwarded in that order; none of them is checked for null here.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpList<ITreeNode> nodes;
            public ITreeNode declNode;
            public string source;

            [DebuggerNonUserCode]
            internal CodeFragmentWindowClosure(
                WorkspaceDialogService _,
                global::Microsoft.FSharp.Collections.FSharpList<ITreeNode> nodes,
                ITreeNode declNode,
                string source)
            {
                this._ = _;
                this.nodes = nodes;
                this.declNode = declNode;
                this.source = source;
            }

            public override Unit Invoke(Unit _arg18)
            {
                // The captured values are passed exactly as they were stored, with the context
                // placed first to match the other calls.
                WorkspaceDialogs.codeFragmentWindow(
                    _.getContext.Invoke(null),
                    nodes,
                    declNode,
                    source);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class OpenDependencyWindowClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal OpenDependencyWindowClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg19)
            {
                // Opens the dependency window using only the context taken at invocation.
                WorkspaceDialogs.openDependencyWindow(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveDependenciesDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal SaveDependenciesDialogClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg20)
            {
                WorkspaceDialogs.saveDependenciesDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveNameResolutionDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal SaveNameResolutionDialogClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg21)
            {
                WorkspaceDialogs.saveNameResolutionDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveUnresolvedNamesDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal SaveUnresolvedNamesDialogClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg22)
            {
                WorkspaceDialogs.saveUnresolvedNamesDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveObjectAstDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;
            /// <summary>
            /// An optional object number. Both Some n and None are passed to saveObjectAstDialog as
            /// is.
            /// </summary>
            public FSharpOption<int> target;

            [DebuggerNonUserCode]
            internal SaveObjectAstDialogClosure(
                WorkspaceDialogService _,
                FSharpOption<int> target)
            {
                this._ = _;
                this.target = target;
            }

            public override Unit Invoke(Unit _arg23)
            {
                // The context is still taken fresh at invocation time, so only the target comes
                // from construction.
                WorkspaceDialogs.saveObjectAstDialog(
                    _.getContext.Invoke(null),
                    target);

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SaveUsagesDialogClosure :
            FSharpFunc<Unit, Unit>
        {
            public WorkspaceDialogService _;

            [DebuggerNonUserCode]
            internal SaveUsagesDialogClosure(WorkspaceDialogService _)
            {
                this._ = _;
            }

            public override Unit Invoke(Unit _arg24)
            {
                // This is the same context-only forwarding as the other parameterless save
                // dialogs.
                WorkspaceDialogs.saveUsagesDialog(
                    _.getContext.Invoke(null));

                return null;
            }
        }
    }
}
