/*
 * Holds the small function objects that the find-usages and system-function search view models use
 * as filters, command handlers, can-execute tests and background path builders. Most nested
 * classes keep one view model in a public field, named `@_` or `@this`, and each Invoke reads or
 * changes that model's fields. Each path build follows one chain. A BuildXAsync object makes an
 * async that first switches to the thread pool. A BindX object then runs the matching BuildX
 * object there. BuildX calls NodePathBuilder with a navigation callback and hands the finished
 * object to a ReturnX object, which completes the async with it.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using static Vallavan.Prism.XamlHelpers;
using static Vallavan.Semantics.SemanticAnalysis;

namespace j.ae
{
    internal static class FindUsages
    {
        /// <summary>
        /// Accepts a usage only when it passes every filter that applies to the current search. The
        /// search-text test always applies, the field filter applies only to field searches, and
        /// the temporary-record filter applies only to record system-function searches. For
        /// example, in a field search where the text matches but acceptFieldFilter returns false,
        /// the result is false and the record filter is never consulted.
        /// </summary>
        internal static bool AcceptUsage(FindUsagesViewModel @this, UsageViewModel usage)
        {
            // The text test comes first and short-circuits. A usage that fails it returns false
            // without evaluating either of the other filters.
            if (@this.acceptSearchText(usage))
            {
                bool flag;
                // Outside a field search the field filter is skipped and counts as passed. This
                // lets a plain text search accept on the text alone.
                if (@this.isFieldSearch)
                {
                    flag = @this.acceptFieldFilter(usage);
                }
                else
                {
                    flag = true;
                }
                if (flag)
                {
                    // The temporary-record filter gives the final answer only in record
                    // system-function searches. In any other search, passing the first two checks
                    // is enough.
                    if (@this.isRecordSystemFunctionSearch)
                    {
                        return @this.acceptTemporaryRecordFilter(usage);
                    }
                    return true;
                }
            }
            // Reached when the text test fails, or when the field filter fails in a field search.
            return false;
        }

        /// <summary>
        /// Writes one line of three tab-separated cells. With a = "x", b = "y" and c = "z" it
        /// appends x, tab, y, tab, z and then Environment.NewLine. A null cell appends nothing but
        /// keeps both tabs, so later cells stay in their columns.
        /// </summary>
        internal static void AppendTabRow(StringBuilder sb, string a, string b, string c)
        {
            StringBuilder stringBuilder = sb.Append(a).Append("\t").Append(b).Append("\t").Append(c).AppendLine();
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<a, bool> AlwaysTrue<a>()
        {
            return FindUsages.AcceptAll<a>.Instance;
        }

        /// <summary>
        /// Turns a typed system-function filter into a test over any object. Only
        /// SystemFunctionViewModel items are passed to filter; any other object, including null,
        /// yields true and so is kept.
        /// </summary>
        internal static bool FilterSystemFunction(FSharpFunc<SystemFunctionViewModel, bool> filter, object x)
        {
            bool result;
            // When filter throws, the catch below sets the result to true. The item stays in the
            // view instead of the exception reaching the caller.
            try
            {
                SystemFunctionViewModel systemFunctionViewModel = x as SystemFunctionViewModel;
                if (systemFunctionViewModel != null)
                {
                    SystemFunctionViewModel x2 = systemFunctionViewModel;
                    result = filter.Invoke(x2);
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Exception unwrapped;
                if (ex is RuntimeWrappedException)
                {
                    unwrapped = (Exception)((RuntimeWrappedException)ex).WrappedException;
                }
                else
                {
                    unwrapped = ex;
                }
                Exception ex2 = unwrapped;
                result = true;
            }
            return result;
        }

        [Serializable]
        internal sealed class NavigateToTarget : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NavigateToTarget(UsagesScenarioViewModel @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                @_.context.Navigator.GoTo(Vallavan.Semantics.FindUsages.__n1034f576cfd8ffbb83316c27(@_.target, @_.targetOref).Link, null);
                // Returning null is how an F# Unit result is represented.
                return null;
            }

            public UsagesScenarioViewModel @_;
        }

        [Serializable]
        internal sealed class ReturnObjectPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnObjectPath(object value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncActivation<object>.Success(ctxt, value);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public object value;
        }

        [Serializable]
        internal sealed class ReturnExternalPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnExternalPath(object value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncActivation<object>.Success(ctxt, value);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public object value;
        }

        [Serializable]
        internal sealed class ReturnDeclarationPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnDeclarationPath(object value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncActivation<object>.Success(ctxt, value);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public object value;
        }

        [Serializable]
        internal sealed class BuildTargetPath : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildTargetPath(UsagesScenarioViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<object> Invoke(Unit _arg1)
            {
                // One navigation callback is shared by all three branches, so whichever path is
                // built navigates to the same resolved target link.
                FSharpFunc<Unit, Unit> fsharpFunc = new FindUsages.NavigateToTarget(@_);
                DeclarationReference declarationReference = @_.target;
                // When Tag is 12, the value is cast to ObjectReference in the else branch. When
                // Tag is 11, it is cast to ExternalReference. Any other tag skips both branches
                // and reaches the default build after the if.
                if (declarationReference.Tag != 12)
                {
                    if (declarationReference.Tag == 11)
                    {
                        DeclarationReference.ExternalReference externalReference = (DeclarationReference.ExternalReference)declarationReference;
                        ObjectReference path = externalReference.Item1;
                        // Item1 becomes the path root and Item2 becomes the only element of the
                        // declaration list passed to fromDeclarationPath.
                        DeclarationReference externalReference2 = externalReference.Item2;
                        object value = NodePathBuilder.fromDeclarationPath(@_.context, path, FSharpList<DeclarationReference>.Cons(externalReference2, FSharpList<DeclarationReference>.Empty), @_.context.SymbolIndex, fsharpFunc, true);
                        return AsyncPrimitives.MakeAsync<object>(new FindUsages.ReturnExternalPath(value));
                    }
                }
                else
                {
                    DeclarationReference.ObjectReference objectReference = (DeclarationReference.ObjectReference)declarationReference;
                    ObjectReference item = objectReference.Item;
                    // For an object reference, the path is built from the referenced object alone,
                    // with no declaration list.
                    object value = NodePathBuilder.fromObject(@_.context, item, @_.context.SymbolIndex, fsharpFunc, true);
                    return AsyncPrimitives.MakeAsync<object>(new FindUsages.ReturnObjectPath(value));
                }
                // In the default case, the root is targetOref and the declaration list is the
                // single element [target]. This holds for every tag other than 11 and 12.
                object value2 = NodePathBuilder.fromDeclarationPath(@_.context, @_.targetOref, FSharpList<DeclarationReference>.Cons(@_.target, FSharpList<DeclarationReference>.Empty), @_.context.SymbolIndex, fsharpFunc, true);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.ReturnDeclarationPath(value2));
            }

            public UsagesScenarioViewModel @_;
        }

        [Serializable]
        internal sealed class BindTargetPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal BindTargetPath(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<object>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncPrimitives.Bind<object, Unit>(ctxt, computation, binder);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<object>> binder;
        }

        [Serializable]
        internal sealed class BuildTargetPathAsync : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildTargetPathAsync(UsagesScenarioViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<object> Invoke(Unit unitVar)
            {
                // The thread-pool switch is the first step of the Bind. Because of that,
                // NodePathBuilder runs after the switch rather than on the thread that starts the
                // async.
                FSharpAsync<Unit> computation = FSharpAsync.SwitchToThreadPool();
                FSharpFunc<Unit, FSharpAsync<object>> binder = new FindUsages.BuildTargetPath(@_);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.BindTargetPath(computation, binder));
            }

            public UsagesScenarioViewModel @_;
        }

        [Serializable]
        internal sealed class NavigateToSource : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NavigateToSource(UsagesScenarioViewModel @_, ObjectReference source)
            {
                this.@_ = @_;
                this.source = source;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                @_.context.Navigator.GoTo(Link.NewExternalObjectLink(source), null);
                return null;
            }

            public UsagesScenarioViewModel @_;

            public ObjectReference source;
        }

        [Serializable]
        internal sealed class ReturnSourcePath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnSourcePath(object value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncActivation<object>.Success(ctxt, value);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public object value;
        }

        [Serializable]
        internal sealed class BuildSourcePath : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildSourcePath(UsagesScenarioViewModel @_, ObjectReference source, FSharpFunc<Unit, Unit> navigate)
            {
                this.@_ = @_;
                this.source = source;
                this.navigate = navigate;
            }

            public override FSharpAsync<object> Invoke(Unit _arg2)
            {
                object value = NodePathBuilder.fromObject(@_.context, source, @_.context.SymbolIndex, navigate, true);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.ReturnSourcePath(value));
            }

            public UsagesScenarioViewModel @_;

            public ObjectReference source;

            public FSharpFunc<Unit, Unit> navigate;
        }

        [Serializable]
        internal sealed class BindSourcePath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal BindSourcePath(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<object>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncPrimitives.Bind<object, Unit>(ctxt, computation, binder);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<object>> binder;
        }

        [Serializable]
        internal sealed class BuildSourcePathAsync : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildSourcePathAsync(UsagesScenarioViewModel @_, ObjectReference source, FSharpFunc<Unit, Unit> navigate)
            {
                this.@_ = @_;
                this.source = source;
                this.navigate = navigate;
            }

            public override FSharpAsync<object> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation = FSharpAsync.SwitchToThreadPool();
                FSharpFunc<Unit, FSharpAsync<object>> binder = new FindUsages.BuildSourcePath(@_, source, navigate);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.BindSourcePath(computation, binder));
            }

            public UsagesScenarioViewModel @_;

            public ObjectReference source;

            public FSharpFunc<Unit, Unit> navigate;
        }

        [Serializable]
        internal sealed class NavigateToBuiltInFunction : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NavigateToBuiltInFunction(BuiltInFunctionUsagesScenarioViewModel @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                @_.context.Navigator.GoTo(Link.NewExternalObjectLink(@_.targetOref), null);
                return null;
            }

            public BuiltInFunctionUsagesScenarioViewModel @_;
        }

        [Serializable]
        internal sealed class ReturnBuiltInFunctionPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnBuiltInFunctionPath(object value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncActivation<object>.Success(ctxt, value);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public object value;
        }

        [Serializable]
        internal sealed class BuildBuiltInFunctionPath : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildBuiltInFunctionPath(BuiltInFunctionUsagesScenarioViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<object> Invoke(Unit _arg1)
            {
                FSharpFunc<Unit, Unit> fsharpFunc = new FindUsages.NavigateToBuiltInFunction(@_);
                object value = NodePathBuilder.fromObject(@_.context, @_.targetOref, @_.context.SymbolIndex, fsharpFunc, true);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.ReturnBuiltInFunctionPath(value));
            }

            public BuiltInFunctionUsagesScenarioViewModel @_;
        }

        [Serializable]
        internal sealed class BindBuiltInFunctionPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal BindBuiltInFunctionPath(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<object>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncPrimitives.Bind<object, Unit>(ctxt, computation, binder);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<object>> binder;
        }

        [Serializable]
        internal sealed class BuildBuiltInFunctionPathAsync : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildBuiltInFunctionPathAsync(BuiltInFunctionUsagesScenarioViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<object> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation = FSharpAsync.SwitchToThreadPool();
                FSharpFunc<Unit, FSharpAsync<object>> binder = new FindUsages.BuildBuiltInFunctionPath(@_);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.BindBuiltInFunctionPath(computation, binder));
            }

            public BuiltInFunctionUsagesScenarioViewModel @_;
        }

        [Serializable]
        internal sealed class NavigateObjectGroup : FSharpFunc<object, Unit>
        {
            [DebuggerNonUserCode]
            internal NavigateObjectGroup(UsageObjectGroupData @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(object _arg1)
            {
                @_.navigate.Invoke();
                return null;
            }

            public UsageObjectGroupData @_;
        }

        [Serializable]
        internal sealed class CopyObjectGroupLabel : FSharpFunc<object, Unit>
        {
            [DebuggerNonUserCode]
            internal CopyObjectGroupLabel(UsageObjectGroupData @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(object _arg2)
            {
                CopyToClipboard(@_.label);
                return null;
            }

            public UsageObjectGroupData @_;
        }

        [Serializable]
        internal sealed class NavigateDeclarationGroup : FSharpFunc<object, Unit>
        {
            [DebuggerNonUserCode]
            internal NavigateDeclarationGroup(UsageDeclarationGroupData @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(object _arg3)
            {
                @_.navigate.Invoke();
                return null;
            }

            public UsageDeclarationGroupData @_;
        }

        [Serializable]
        internal sealed class CopyDeclarationGroupLabel : FSharpFunc<object, Unit>
        {
            [DebuggerNonUserCode]
            internal CopyDeclarationGroupLabel(UsageDeclarationGroupData @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(object _arg4)
            {
                CopyToClipboard(@_.label);
                return null;
            }

            public UsageDeclarationGroupData @_;
        }

        [Serializable]
        internal sealed class UsageNodeFilter : FSharpFunc<ObservableTreeNode, NodeMatch>
        {
            public override NodeMatch Invoke(ObservableTreeNode node)
            {
                object data = node.Data;
                UsageViewModel usageViewModel = data as UsageViewModel;
                NodeMatch result;
                if (usageViewModel != null)
                {
                    UsageViewModel usage = usageViewModel;
                    if (AcceptUsage(@this, usage))
                    {
                        result = NodeMatch.Accept;
                    }
                    else
                    {
                        result = NodeMatch.Reject;
                    }
                }
                else
                {
                    result = NodeMatch.Reject;
                }
                return result;
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class ToggleFilterPanel : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object _arg1)
            {
                // Reads the stored field and writes the negation through the property, so each
                // call flips the current value; for example, false becomes true.
                @this.IsFilterPanelVisible = !@this.isFilterPanelVisible;
                return null;
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class AlwaysCanExecute : FSharpFunc<object, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysCanExecute()
            {
            }

            public override bool Invoke(object _arg2)
            {
                return true;
            }

            internal static readonly AlwaysCanExecute Instance = new AlwaysCanExecute();
        }

        [Serializable]
        internal sealed class SetExpansion : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object parameter)
            {
                if (parameter is ExpansionCommand)
                {
                    ExpansionCommand ex = (ExpansionCommand)parameter;
                    @this.forest.SetExpansion(ex, null);
                    return null;
                }
                return null;
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class HasRootNodes : FSharpFunc<object, bool>
        {
            public override bool Invoke(object d)
            {
                return @this.forest.rootNodes.Count > 0;
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class SettingsCommand : FSharpFunc<object, Unit>
        {
            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class SettingsNotDefault : FSharpFunc<object, bool>
        {
            public override bool Invoke(object d)
            {
                return !@this.settingsAreDefault();
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class SaveAssignAndReadDefaults : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object e)
            {
                PrismSettings @default = PrismSettings.Instance;
                @default.DefaultAssignAndReadTransferFields = @this.assignAndReadTransferFields;
                @default.DefaultAssignAndReadClearRecord = @this.assignAndReadClear;
                @default.DefaultAssignAndReadKeyDefinitions = @this.assignAndReadKeyDefinitions;
                @default.DefaultAssignAndReadProperties = @this.assignAndReadProperties;
                @default.DefaultAssignAndReadMessageParameters = @this.assignAndReadMessageParameters;
                // Save comes after all five assignments, so the stored settings hold the complete
                // new set together.
                @default.Save();
                // UpdateFilter runs only after the settings have been assigned and saved.
                @this.UpdateFilter();
                return null;
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class AssignOnlySettingsNotDefault : FSharpFunc<object, bool>
        {
            public override bool Invoke(object d)
            {
                return !@this.settingsAreDefault();
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class SaveAssignOnlyDefaults : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object e)
            {
                PrismSettings @default = PrismSettings.Instance;
                @default.DefaultAssignOnlyClearRecord = @this.assignOnlyClear;
                @default.DefaultAssignOnlyTransferFields = @this.assignOnlyTransferFields;
                @default.Save();
                @this.UpdateFilter();
                return null;
            }

            public FindUsagesViewModel @this;
        }

        [Serializable]
        internal sealed class SystemFunctionNameFilter : FSharpFunc<SystemFunctionViewModel, bool>
        {
            public override bool Invoke(SystemFunctionViewModel x)
            {
                if (string.IsNullOrEmpty(@this.searchFilterExpression))
                {
                    return true;
                }
                // ToLower uses the current culture, so case folding follows the culture of the
                // running thread.
                return x.Name.ToLower().Contains(@this.searchFilterExpression.ToLower());
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SystemFunctionSearchViewModel @this;
        }

        [Serializable]
        internal sealed class IsChosen : FSharpFunc<SystemFunctionViewModel, bool>
        {
            [DebuggerNonUserCode]
            internal IsChosen()
            {
            }

            public override bool Invoke(SystemFunctionViewModel x)
            {
                return x.Chosen;
            }

            internal static readonly IsChosen Instance = new IsChosen();
        }

        [Serializable]
        internal sealed class NavigateToSystemFunction : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NavigateToSystemFunction(SystemFunctionSearchViewModel @_)
            {
                this.@_ = @_;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                @_.context.Navigator.GoTo(Link.NewExternalObjectLink(@_.target), null);
                return null;
            }

            public SystemFunctionSearchViewModel @_;
        }

        [Serializable]
        internal sealed class ReturnSystemFunctionPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnSystemFunctionPath(object value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncActivation<object>.Success(ctxt, value);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public object value;
        }

        [Serializable]
        internal sealed class BuildSystemFunctionPath : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildSystemFunctionPath(SystemFunctionSearchViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<object> Invoke(Unit _arg1)
            {
                FSharpFunc<Unit, Unit> fsharpFunc = new FindUsages.NavigateToSystemFunction(@_);
                object value = NodePathBuilder.fromObject(@_.context, @_.target, @_.context.SymbolIndex, fsharpFunc, true);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.ReturnSystemFunctionPath(value));
            }

            public SystemFunctionSearchViewModel @_;
        }

        [Serializable]
        internal sealed class BindSystemFunctionPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal BindSystemFunctionPath(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<object>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
            {
                return AsyncPrimitives.Bind<object, Unit>(ctxt, computation, binder);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<object>> binder;
        }

        [Serializable]
        internal sealed class BuildSystemFunctionPathAsync : FSharpFunc<Unit, FSharpAsync<object>>
        {
            [DebuggerNonUserCode]
            internal BuildSystemFunctionPathAsync(SystemFunctionSearchViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<object> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation = FSharpAsync.SwitchToThreadPool();
                FSharpFunc<Unit, FSharpAsync<object>> binder = new FindUsages.BuildSystemFunctionPath(@_);
                return AsyncPrimitives.MakeAsync<object>(new FindUsages.BindSystemFunctionPath(computation, binder));
            }

            public SystemFunctionSearchViewModel @_;
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class ChosenFilter
        {
            internal static bool Invoke(SystemFunctionViewModel x)
            {
                return x.Chosen;
            }
        }

        [Serializable]
        internal sealed class AcceptAll<a> : FSharpFunc<a, bool>
        {
            [DebuggerNonUserCode]
            internal AcceptAll()
            {
            }

            public override bool Invoke(a x)
            {
                return true;
            }

            internal static readonly FindUsages.AcceptAll<a> Instance = new FindUsages.AcceptAll<a>();
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class ChosenSelector
        {
            internal static bool Invoke(SystemFunctionViewModel x)
            {
                return x.Chosen;
            }
        }

        [Serializable]
        internal sealed class AcceptAnyLink : FSharpFunc<Link, bool>
        {
            [DebuggerNonUserCode]
            internal AcceptAnyLink()
            {
            }

            public override bool Invoke(Link _arg3)
            {
                return true;
            }

            internal static readonly FindUsages.AcceptAnyLink Instance = new FindUsages.AcceptAnyLink();
        }

        [Serializable]
        internal sealed class GoToSystemFunction : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object _arg4)
            {
                @this.context.Navigator.GoTo(Link.NewExternalObjectLink(@this.target), null);
                return null;
            }

            public SystemFunctionSearchViewModel @this;
        }

        [Serializable]
        internal sealed class Collapse : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object _arg5)
            {
                @this.IsExpanded = false;
                return null;
            }

            public SystemFunctionSearchViewModel @this;
        }

        [Serializable]
        internal sealed class Expand : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object _arg6)
            {
                @this.IsExpanded = true;
                return null;
            }

            public SystemFunctionSearchViewModel @this;
        }

        [Serializable]
        internal sealed class HasSelection : FSharpFunc<object, bool>
        {
            public override bool Invoke(object _arg7)
            {
                return @this.AnySelected;
            }

            public SystemFunctionSearchViewModel @this;
        }

        [Serializable]
        internal sealed class RunSearch : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object _arg8)
            {
                @this.Search();
                return null;
            }

            public SystemFunctionSearchViewModel @this;
        }

        [Serializable]
        internal sealed class CloseSearchWindow : FSharpFunc<object, Unit>
        {
            public override Unit Invoke(object _arg9)
            {
                @this.CloseWindow();
                return null;
            }

            public SystemFunctionSearchViewModel @this;
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SystemFunctionFilterDelegate
        {
            public SystemFunctionFilterDelegate(FSharpFunc<SystemFunctionViewModel, bool> filter)
            {
                this.filter = filter;
            }

            internal bool Invoke(object delegateArg0)
            {
                return FilterSystemFunction(this.filter, delegateArg0);
            }

            public FSharpFunc<SystemFunctionViewModel, bool> filter;
        }
    }
}
