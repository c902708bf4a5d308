/*
 * Supplies the function objects and sequence state machines that back view-model code for code
 * display, the trial-license dialog and text search. An expression enumerator checks the workspace
 * for the expression's containers and, if it finds any, splices in the code lines a pipeline
 * renders from them. The license request's validator reads the captured view model's fields, and
 * its submit path is a chain of async steps: Delay runs BusyCursorStep, which starts a busy cursor
 * and holds it through SendRequestStep's awaited request. Each closure keeps its view model in a
 * public field, so it reads that model's state at call time rather than copying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;


using Vallavan.Services;

using CommunityToolkit.Mvvm.Input;

using RelayCommand = CommunityToolkit.Mvvm.Input.RelayCommand<object>;
using static Vallavan.Prism.ViewModel.CodeFormatter;
using Vallavan.Workspace;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Semantics;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        internal sealed partial class SourceLineSequence : GeneratedSequenceBase<SourceLine>
        {
            /// <summary>
            /// Returns false only in states 0 and 3, so in every other state the sequence machinery
            /// treats this enumerator as needing Close when enumeration stops early.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (State)
                    {
                        case 0:
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }

            /// <summary>
            /// Exposes the element GenerateNext produced last.
            /// </summary>
            public override SourceLine LastGenerated => current;

            /// <summary>
            /// Starts over at state 0 with no current line, sharing the captured owner and lines.
            /// </summary>
            public override IEnumerator<SourceLine> GetFreshEnumerator()
            {
                return new SourceLineSequence(this.@this, lines, null, 0, null);
            }
        }

        /// <summary>
        /// Wraps Container.Check as an F# function so it can be passed where an F# function over
        /// containers is expected.
        /// </summary>
        internal sealed class ContainerChecker : FSharpFunc<Container, Unit>
        {
            internal ContainerChecker()
            {
            }

            public override Unit Invoke(Container container)
            {
                container.Check();
                // Compiled F# code represents the unit value as null.
                return null;
            }

            /// <summary>
            /// The class captures nothing, so one shared instance serves every caller.
            /// </summary>
            internal static readonly ContainerChecker Instance = new ContainerChecker();
        }

        /// <summary>
        /// Yields either nothing or the whole line sequence of one pipeline, with State 0 meaning
        /// not started, 1 meaning the pipeline lines were handed over, and 2 meaning finished.
        /// </summary>
        internal sealed class ExpressionLineEnumerator : GeneratedSequenceBase<CodeLine>
        {
            public Options context;
            public Vallavan.Syntax.Expression exp;
            public Vallavan.Syntax.Position expPos;
            public int State;
            public CodeLine current;

            public ExpressionLineEnumerator(Options context, Vallavan.Syntax.Expression exp, Vallavan.Syntax.Position expPos, int state, CodeLine current)
            {
                this.context = context;
                this.exp = exp;
                this.expPos = expPos;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Follows the GeneratedSequenceBase protocol: returning 2 tells the caller to
            /// enumerate the sequence placed in next, and returning 0 ends the sequence.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<CodeLine> next)
            {
                // An expression whose tag is 0 produces no lines; only the first call, in state 0,
                // does any work.
                if (State == 0 && exp.Tag != 0)
                {
                    bool showComments;
                    // Comments are hidden whenever the current module is a symbol source, whatever
                    // the default says.
                    if (context.workspaceService.IsCurrentModuleSymbolSource)
                    {
                        showComments = false;
                    }
                    else
                    {
                        showComments = context.showCommentsByDefault;
                    }
                    // Copies the context and changes only the comment flag.
                    Options options = new Options(context.workspaceService, context.selectedObjectSymbol, context.nodeContext, showComments);
                    Vallavan.Workspace.QualifiedObjectReference objectRef = options.nodeContext.QualifiedObjectRef;
                    int objectSymbol = options.workspaceService.Symbols.ContextFreeObjectSymbol(objectRef);
                    // Takes the option's value directly, so this relies on the object having a
                    // source file.
                    Vallavan.Workspace.SourceFileInfo sourceFile = options.workspaceService.TryObjectSource(objectSymbol).Value;
                    string text = sourceFile.Source.AssertCachedText;
                    IEnumerable<Container> containers = ExpressionContainers(exp, text, options.nodeContext, options.workspaceService.Symbols);
                    // With no containers nothing is rendered, and control falls through to the
                    // finished state.
                    if (!SeqModule.IsEmpty(containers))
                    {
                        CodeFragment fragment = CodeFragment.OfExpression(text, expPos, exp);
                        // Setting State to 1 before handing over matters: when the spliced lines
                        // run out and GenerateNext is called again, the state is no longer 0, so
                        // the method goes straight to state 2 and returns 0 instead of rendering
                        // the expression a second time.
                        State = 1;
                        next = new PipeLine(options, fragment, containers).ConvertExpresion2CodeLinesRegular();
                        return 2;
                    }
                }
                // Marks the enumerator finished and clears the current line, so LastGenerated
                // yields null from here on.
                State = 2;
                current = null;
                return 0;
            }

            /// <summary>
            /// Nothing is held open, so closing only marks the enumerator finished.
            /// </summary>
            public override void Close()
            {
                State = 2;
            }

            public override bool CheckClose => false;

            public override CodeLine LastGenerated => current;

            public override IEnumerator<CodeLine> GetFreshEnumerator()
            {
                return new ExpressionLineEnumerator(context, exp, expPos, 0, null);
            }
        }
    }
}

namespace DialogActions.Helpers
{
    using System;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Control;
    using Vallavan.Prism.Mvvm.ViewModels.Windows;
    using Vallavan.Prism.ViewModel;

    internal static partial class TrialLicenseRequest
    {
        /// <summary>
        /// The returned function ignores its argument and checks the view model's current state
        /// each time it is called.
        /// </summary>
        internal static FSharpFunc<T, bool> 
              CreateValidator<T>(TrialLicenseRequestViewModel @this)
        {
            return new FormValidator<T>(@this);
        }

        /// <summary>
        /// Returns a cold async, so no cursor or request starts until the caller runs it.
        /// </summary>
        internal static FSharpFunc<T, FSharpAsync<Unit>> 
              CreateSubmitAction<T>(TrialLicenseRequestViewModel @this)
        {
            return new DelayedRequest<T>(@this);
        }

        internal sealed partial class FormValidator<T> : FSharpFunc<T, bool>
        {
            public TrialLicenseRequestViewModel @this;

            /// <summary>
            /// Passes only when name, email and company all have non-whitespace text and the error
            /// info reports no errors; for example, an email of "  " gives false even when every
            /// other check passes.
            /// </summary>
            public override bool Invoke(T _)
            {
                if (!string.IsNullOrWhiteSpace(this.@this.name) && !string.IsNullOrWhiteSpace(this.@this.email) && !string.IsNullOrWhiteSpace(this.@this.company))
                {
                    return !this.@this.DataErrorInfo.HasErrors;
                }
                return false;
            }
        }

        /// <summary>
        /// Completes an async activation at once with the unit result.
        /// </summary>
        internal sealed class SuccessContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal SuccessContinuation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }

            internal static readonly SuccessContinuation Instance = new SuccessContinuation();
        }

        /// <summary>
        /// The bind continuation: it ignores the bound result and returns an async that succeeds
        /// immediately.
        /// </summary>
        internal sealed class ReturnUnitComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ReturnUnitComputation()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _)
            {
                return AsyncPrimitives.MakeAsync<Unit>(SuccessContinuation.Instance);
            }

            internal static readonly ReturnUnitComputation Instance = new ReturnUnitComputation();
        }

        /// <summary>
        /// Runs the wrapped computation and then ReturnUnitComputation, so the overall result is
        /// unit once the computation has finished.
        /// </summary>
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;

            internal BindComputation(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, ReturnUnitComputation.Instance);
            }
        }

        internal sealed partial class SendRequestStep : FSharpFunc<IDisposable, FSharpAsync<Unit>>
        {
            public TrialLicenseRequestViewModel @this;

            /// <summary>
            /// The parameter is the busy cursor; Using disposes it once the returned async ends,
            /// whether that end comes from success or from an exception.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(IDisposable _)
            {
                // Exceptions from the task surface inside the async and still reach the Using
                // cleanup.
                FSharpAsync<Unit> request = FSharpAsync.AwaitTask(this.@this.SendRequestAsync());
                return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(request));
            }
        }

        internal sealed partial class BusyCursorStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TrialLicenseRequestViewModel @this;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Because the step runs under Delay, the cursor starts when the async is run, not
                // when the submit action is created.
                IDisposable busyCursor = Vallavan.Prism.BusyCursor.Start(null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>(busyCursor, new SendRequestStep(this.@this));
            }
        }

        internal sealed partial class DelayedRequest<T> : FSharpFunc<T, FSharpAsync<Unit>>
        {
            public TrialLicenseRequestViewModel @this;

            public override FSharpAsync<Unit> Invoke(T _)
            {
                // Delay rebuilds the chain on every run, so each submission starts its own cursor
                // and request.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BusyCursorStep(this.@this));
            }
        }

        internal sealed class PrivacyPolicyOpener : FSharpFunc<object, Unit>
        {
            public TrialLicenseRequestViewModel Request;

            internal PrivacyPolicyOpener(TrialLicenseRequestViewModel request)
            {
                this.Request = request;
            }

            public override Unit Invoke(object _)
            {
                // The argument is ignored; the link comes from the current site settings.
                Request.dialogService.Browse(Vallavan.Services.VallavanSite.Current.PrivacyPolicy);
                return null;
            }
        }
    }

    /// <summary>
    /// Adapts TextSearchViewModel members into F# functions or plain methods that can be bound as
    /// delegates, each reading the view model through its captured field.
    /// </summary>
    internal static class TextSearch
    {
        internal sealed class AcceptFilter : FSharpFunc<object, bool>
        {
            public TextSearchViewModel @this;

            public override bool Invoke(object item)
            {
                return this.@this.accept(item);
            }
        }

        internal sealed class FilterTorvalioInvoker
        {
            public TextSearchViewModel @this;

            internal bool Invoke(object item)
            {
                return this.@this.filterTorvalio.Invoke(item);
            }
        }

        internal sealed class AcceptPredicate : FSharpFunc<object, bool>
        {
            public TextSearchViewModel @this;

            public override bool Invoke(object item)
            {
                return this.@this.accept(item);
            }
        }

        internal sealed class TryCatchFilterPredicate : FSharpFunc<object, bool>
        {
            public TextSearchViewModel @this;
            public FSharpFunc<object, bool> arg;

            public override bool Invoke(object input)
            {
                // Hands both the wrapped predicate and the item to the view model's
                // tryCatchFilter.
                return this.@this.tryCatchFilter(arg, input);
            }
        }

        internal sealed class FilterTorvalioHandler
        {
            public TextSearchViewModel @this;

            internal bool Invoke(object item)
            {
                return this.@this.filterTorvalio.Invoke(item);
            }
        }

        internal sealed class FilterEventHandler
        {
            public TextSearchViewModel @this;

            /// <summary>
            /// The signature matches the WPF collection-view filter event, so this can be attached
            /// as that handler.
            /// </summary>
            internal void Invoke(object sender, System.Windows.Data.FilterEventArgs eventArgs)
            {
                this.@this.FilterEvent(sender, eventArgs);
            }
        }
    }
}
