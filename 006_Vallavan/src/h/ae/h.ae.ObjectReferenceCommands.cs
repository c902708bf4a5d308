/*
 * Supplies the function objects behind an object-reference view model's text and commands: a
 * module-root lookup, a formatted-text sequence, mouse-button-up subscription and handler
 * adapters, a declaration click handler, and status checks plus actions for finding usages,
 * palette search, clearing code-line marks, built-in function search, copying source and opening
 * it in an editor. Each class derives from FSharpFunc (or GeneratedSequenceBase), keeps what it
 * needs in public fields, usually the ObjectReferenceViewModel, and does its work in Invoke. The
 * status functions answer Enabled only when IsResolved is true and otherwise report "ambiguous
 * object". The matching actions read option values through Value without checking for absence. The
 * copy and open actions wrap their asynchronous work in a try/with that logs the error and
 * completes normally.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;

namespace h.ae
{
  internal static partial class Container
  {
    /// <summary>
    /// Function from a module Guid to an optional string array; the captured symbol index is passed
    /// unchanged to ObjectSourceFolder.moduleRoot, which alone decides between None and Some.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ModuleRootLookup : FSharpFunc<Guid, FSharpOption<string[]>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ModuleRootLookup(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols) {
        this.symbols = symbols;
      }

      public override FSharpOption<string[]> Invoke(System.Guid moduleId) {
        return Vallavan.Prism.ViewModel.ObjectSourceFolder.moduleRoot(symbols, moduleId);
      }
    }

    [global::System.Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed partial class FormattedTextSequence
      : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Vallavan.Prism.ViewModel.TextContent>
    {
      /// <summary>
      /// View model whose context, ObjectNode and qualifiableObjectRef feed the formatter on the
      /// first step.
      /// </summary>
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
      /// <summary>
      /// Optional format; a null reference is F#'s None and falls back to QualifiedName in
      /// GenerateNext.
      /// </summary>
      public FSharpOption<Vallavan.Syntax.ObjectReferenceFormat> format;
      /// <summary>
      /// Optional colour context; None falls back to TextColorContext.Default.
      /// </summary>
      public FSharpOption<Vallavan.Prism.ViewModel.TextColorContext> accent;

      /// <summary>
      /// Step state: 0 before the first step, 1 after handing over the formatted sequence, 2 when
      /// finished or closed.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int pc;

      /// <summary>
      /// Stays null in every state, because this sequence never yields an item of its own and only
      /// hands over the formatter's sequence.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.TextContent current;
      internal FormattedTextSequence(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, FSharpOption<Vallavan.Syntax.ObjectReferenceFormat> format, FSharpOption<Vallavan.Prism.ViewModel.TextColorContext> accent, int pc, Vallavan.Prism.ViewModel.TextContent current) { this.@this = @this; this.format = format; this.accent = accent; this.pc = pc; this.current = current; }

      /// <summary>
      /// Under GeneratedSequenceBase, returning 2 means next holds a sequence to enumerate in place
      /// of this one, and 0 means the end. Trace: the first call (pc 0) resolves the defaults, sets
      /// pc to 1 and returns 2 with the formatter's output. When that output runs dry, the call
      /// with pc 1 moves to 2 and returns 0, and any later call also returns 0.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<Vallavan.Prism.ViewModel.TextContent> next) {
        switch (pc) {
          case 1:
            pc = 2;
            break;
          case 2:
            break;
          default:
            // Format and accent are resolved on each fresh enumeration, so an enumerator made
            // earlier still sees the options it was created with.
            Vallavan.Syntax.ObjectReferenceFormat objectReferenceFormat;
            if (format != null) {
              objectReferenceFormat = format.Value;
            } else {
              objectReferenceFormat = Vallavan.Syntax.ObjectReferenceFormat.QualifiedName;
            }
            Vallavan.Prism.ViewModel.TextColorContext textColorContext;
            if (accent != null) {
              textColorContext = accent.Value;
            } else {
              textColorContext = Vallavan.Prism.ViewModel.TextColorContext.Default;
            }
            // The formattable reference is built from the view model's qualifiableObjectRef
            // through the symbol index, with the optional bool argument left as None (null).
            Vallavan.Syntax.IFormattableObjectReference arg00 = this.@this.context.Symbols.Formattable(this.@this.qualifiableObjectRef, (FSharpOption<bool>)null);
            // pc is set before next is assigned and 2 returned, so that the following call after
            // the handed-over sequence ends takes the finishing path.
            pc = 1;
            next = Vallavan.Prism.ViewModel.ObjectReferenceFormatter.format(this.@this.ObjectNode, arg00, this.@this.context.Symbols, objectReferenceFormat, this.@this.context.QualifiedNameFormat, textColorContext);
            return 2;
        }
        this.current = null;
        return 0;
      }

      /// <summary>
      /// Forcing pc to 2 makes any later GenerateNext return 0 at once.
      /// </summary>
      public override void Close() {
        this.pc = 2;
      }

      /// <summary>
      /// Reports false in every state, so disposal has nothing to run through Close.
      /// </summary>
      public override bool CheckClose {
        get {
          switch (this.pc) {
            case 0:
            case 2:
              return false;
          }
          return false;
        }
      }

      public override Vallavan.Prism.ViewModel.TextContent LastGenerated {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this.current;
        }
      }

      /// <summary>
      /// Starts a new instance at pc 0 with no current item, sharing the same view model and
      /// options, so each enumeration calls the formatter again.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public override IEnumerator<Vallavan.Prism.ViewModel.TextContent> GetFreshEnumerator() {
        return new Container.FormattedTextSequence(this.@this, format, accent, 0, null);
      }
    }

    /// <summary>
    /// Add half of a MouseLeftButtonUp subscription on the captured element; Invoke attaches the
    /// handler and returns null, which stands for F#'s unit.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddMouseLeftButtonUp : FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, Microsoft.FSharp.Core.Unit>
    {
      public System.Windows.FrameworkElement ui;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AddMouseLeftButtonUp(System.Windows.FrameworkElement ui) {
        this.ui = ui;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.MouseButtonEventHandler eventDelegate) {
        ((System.Windows.UIElement)this.ui).MouseLeftButtonUp += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Remove half matching AddMouseLeftButtonUp; the same handler instance has to be passed for
    /// the detach to find it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveMouseLeftButtonUp : FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, Microsoft.FSharp.Core.Unit>
    {
      public System.Windows.FrameworkElement ui;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemoveMouseLeftButtonUp(System.Windows.FrameworkElement ui) {
        this.ui = ui;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Input.MouseButtonEventHandler eventDelegate) {
        ((System.Windows.UIElement)this.ui).MouseLeftButtonUp -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Holds a curried F# callback (sender, then event args) and offers an Invoke method with the
    /// MouseButtonEventHandler signature, so the callback can become a WPF delegate.
    /// </summary>
    [global::System.Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class MouseButtonEventDelegate
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback;

      public MouseButtonEventDelegate(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }

      internal void Invoke(object sender, global::System.Windows.Input.MouseButtonEventArgs e) {
        // InvokeFast applies both curried arguments in one call rather than building the
        // intermediate partial function.
        FSharpFunc<object, global::System.Windows.Input.MouseButtonEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
      }
    }

    /// <summary>
    /// Turns a curried callback into a MouseButtonEventHandler that is bound to a new
    /// MouseButtonEventDelegate for each call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class MouseButtonEventHandlerFactory
      : FSharpFunc<FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>>, global::System.Windows.Input.MouseButtonEventHandler>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal MouseButtonEventHandlerFactory() {
      }

      public override global::System.Windows.Input.MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
        return new System.Windows.Input.MouseButtonEventHandler(new Container.MouseButtonEventDelegate(callback).Invoke);
      }

      /// <summary>
      /// It captures nothing, so a single shared instance serves every conversion.
      /// </summary>
      internal static readonly Container.MouseButtonEventHandlerFactory Instance = new Container.MouseButtonEventHandlerFactory();
    }

    /// <summary>
    /// Mouse handler that forwards the event args, together with the captured view model, optional
    /// source link and declaration reference, to af.ae.Container.NavigateToDeclaration.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DeclarationClickHandler : FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Microsoft.FSharp.Core.Unit>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @_;
      public FSharpOption<Vallavan.Semantics.Link> sourceLink;
      public Vallavan.Semantics.DeclarationReference declRef;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DeclarationClickHandler(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @_, FSharpOption<Vallavan.Semantics.Link> sourceLink, Vallavan.Semantics.DeclarationReference declRef) {
        this.@_ = @_;
        this.sourceLink = sourceLink;
        this.declRef = declRef;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseButtonEventArgs arg00) {
        af.ae.Container.NavigateToDeclaration(this.@_, this.sourceLink, this.declRef, arg00);
        return null;
      }
    }

    /// <summary>
    /// Command status for finding usages: Enabled when the view model is resolved, otherwise a
    /// condition failure with the text "ambiguous object". The argument is ignored.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FindUsagesStatus : FSharpFunc<object, Vallavan.Prism.CommandArgumentStatus>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      public override Vallavan.Prism.CommandArgumentStatus Invoke(object _arg24) {
        if (this.@this.IsResolved) {
          return Vallavan.Prism.CommandArgumentStatus.Enabled;
        }
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("ambiguous object");
      }
    }

    [global::System.Serializable]
    internal sealed class FindUsages : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      /// <summary>
      /// declarationReference is unwrapped through two Value reads with no check for absence, so it
      /// has to hold a reference whenever the command runs. The search targets that single
      /// declaration and leaves both value options as ValueNone. It uses the All object filter and
      /// AcceptAnyLink, so no link is filtered out, and null is passed as the second UsagesWindow
      /// argument.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object _arg26) {
        Vallavan.Semantics.DeclarationReference item = this.@this.declarationReference.Value.Value;
        this.@this.context.WorkspaceDialogService.UsagesWindow(new Vallavan.Semantics.DeclarationReferenceSearchOptions(Vallavan.Semantics.DeclarationTarget.NewSingle(item), FSharpValueOption<int>.ValueNone, Vallavan.Semantics.SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, Container.AcceptAnyLink.Instance), null);
        return null;
      }
    }

    /// <summary>
    /// Link predicate that answers true for every link; it holds no state, so one shared Instance
    /// is reused.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AcceptAnyLink : FSharpFunc<Vallavan.Semantics.Link, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal AcceptAnyLink() {
      }

      public override bool Invoke(Vallavan.Semantics.Link _arg25) {
        return true;
      }

      internal static readonly Container.AcceptAnyLink Instance = new Container.AcceptAnyLink();
    }

    [global::System.Serializable]
    internal sealed class SearchPaletteOf : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @_;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal SearchPaletteOf(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @_) {
        this.@_ = @_;
      }

      /// <summary>
      /// Opens the search palette with a one-token filter list, built by makeToken from "of" and
      /// the view model's name.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object _arg27) {
        this.@_.context.WorkspaceDialogService.SearchPaletteDialog(FSharpList<string>.Cons(Vallavan.Services.WorkspaceQuery.PaletteFilterModule.makeToken("of", this.@_.name), FSharpList<string>.Empty));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CanClearCodeLineMarks : FSharpFunc<object, bool>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      /// <summary>
      /// True only when code lines are selected and lazySymbol holds a value. Selected lines with
      /// lazySymbol at ValueNone give false, and so does having no selection.
      /// </summary>
      public override bool Invoke(object _arg28) {
        if (this.@this.hasSelectedCodeLines) {
          FSharpValueOption<int> lazySymbolSTIdx = this.@this.lazySymbol.Value;
          return lazySymbolSTIdx.IsSome;
        }
        return false;
      }
    }

    [global::System.Serializable]
    internal sealed class ClearCodeLineMarks : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      /// <summary>
      /// Converts the value option to a reference option, so ValueSome 7 becomes Some 7 and
      /// ValueNone becomes null (None), and then clears the registrations for that id. Dereference
      /// with ReloadPolicy.Load runs only after the clear.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object _arg29) {
        Vallavan.Prism.IMemorySafeWorkspaceService context = this.@this.context;
        FSharpValueOption<int> lazySymbolSTIdx = this.@this.lazySymbol.Value;
        FSharpOption<int> id;
        if (lazySymbolSTIdx.IsSome) {
          id = FSharpOption<int>.Some(lazySymbolSTIdx.Item);
        } else {
          id = null;
        }
        context.ClearCodeLineMarkRegistrations(id);
        this.@this.Dereference(Vallavan.Prism.ReloadPolicy.Load, null);
        return null;
      }
    }

    /// <summary>
    /// Same rule as FindUsagesStatus, made generic so it accepts any argument type and ignores the
    /// value.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BuiltInFunctionSearchStatus<e> : FSharpFunc<e, Vallavan.Prism.CommandArgumentStatus>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      public override Vallavan.Prism.CommandArgumentStatus Invoke(e _arg116) {
        if (this.@this.IsResolved) {
          return Vallavan.Prism.CommandArgumentStatus.Enabled;
        }
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("ambiguous object");
      }
    }

    [global::System.Serializable]
    internal sealed class BuiltInFunctionSearch<e> : FSharpFunc<e, Microsoft.FSharp.Core.Unit>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      /// <summary>
      /// The module comes from qualifiableObjectRef.Module.Value, which has no value when Module is
      /// ValueNone. The command therefore needs a qualified reference, and the object part is
      /// copied across as it is.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(e _arg117) {
        Vallavan.Prism.IWorkspaceDialogService workspaceDialogService = this.@this.context.WorkspaceDialogService;
        Vallavan.Workspace.QualifiableObjectReference x = this.@this.qualifiableObjectRef;
        Vallavan.Workspace.QualifiableObjectReference qualifiableObjectReference = x;
        FSharpValueOption<System.Guid> module = qualifiableObjectReference.Module;
        workspaceDialogService.BuiltInFunctionSearchWindow(new Vallavan.Workspace.QualifiedObjectReference(module.Value, qualifiableObjectReference.Object));
        return null;
      }
    }

    /// <summary>
    /// Same resolved check as the other status functions, guarding the copy-source action.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CopySourceStatus<e> : FSharpFunc<e, Vallavan.Prism.CommandArgumentStatus>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      public override Vallavan.Prism.CommandArgumentStatus Invoke(e _arg118) {
        if (this.@this.IsResolved) {
          return Vallavan.Prism.CommandArgumentStatus.Enabled;
        }
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("ambiguous object");
      }
    }

    [global::System.Serializable]
    internal sealed class CopySource<e> : FSharpFunc<e, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      /// <summary>
      /// Returns a delayed async, so nothing is read or copied until the caller starts it. Each
      /// start builds a new CopySourceBody.
      /// </summary>
      public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(e _arg119) {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Container.CopySourceBody(this.@this));
      }
    }

    [global::System.Serializable]
    internal sealed partial class CopySourceErrorHandler : FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
      internal CopySourceErrorHandler(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }

      /// <summary>
      /// Logs the exception with the object reference as the structured ObjectReference argument.
      /// Returning Some of an empty async tells TryWith the error is handled, so the copy completes
      /// with unit rather than failing.
      /// </summary>
      public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(global::System.Exception ex) {
        Vallavan.Basis.LoggerErrorExtensions.LogError(this.@this.logger, ex, "Error getting source code for {ObjectReference}.", new object[] { this.@this.qualifiableObjectRef });
        return FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
    }

    [global::System.Serializable]
    internal sealed partial class CopySourceTryWith : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      /// <summary>
      /// View model passed on to the error handler for logging.
      /// </summary>
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      internal CopySourceTryWith(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }

      /// <summary>
      /// Runs the captured computation under TryWith, so an exception from any later step of the
      /// copy reaches CopySourceErrorHandler.
      /// </summary>
      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new Container.CopySourceErrorHandler(this.@this));
      }
    }

    [global::System.Serializable]
    internal sealed partial class CopySourceBody : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
      internal CopySourceBody(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }

      /// <summary>
      /// ReadSymbolSource is delayed before it is wrapped, so even the lazySymbol read in its
      /// Invoke happens inside the try/with. This covers a missing symbol, a failed file lookup, a
      /// failed read and a clipboard error.
      /// </summary>
      public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
        FSharpAsync<Microsoft.FSharp.Core.Unit> delay = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Container.ReadSymbolSource(this.@this));
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.CopySourceTryWith(this.@this, delay));
      }
    }

    /// <summary>
    /// Second step of the copy: reads the source file's text asynchronously and passes the string
    /// on to SetClipboardText through BindSourceText.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CopySourceText : FSharpFunc<Vallavan.Workspace.SourceFileInfo, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CopySourceText() {
      }

      /// <summary>
      /// The text read is only built here; it runs when the returned async is bound.
      /// </summary>
      public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Workspace.SourceFileInfo sourceInfo) {
        FSharpAsync<string> s = sourceInfo.Source.ReadTextAsync();
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.BindSourceText(s));
      }

      internal static readonly Container.CopySourceText Instance = new Container.CopySourceText();
    }

    /// <summary>
    /// Last step of the copy: puts the text on the WPF clipboard and completes with an empty async.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SetClipboardText : FSharpFunc<string, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetClipboardText() {
      }

      /// <summary>
      /// Clipboard.SetText throws on a null string, and that exception is caught by the surrounding
      /// try/with.
      /// </summary>
      public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(string source) {
        global::System.Windows.Clipboard.SetText(source);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      internal static readonly Container.SetClipboardText Instance = new Container.SetClipboardText();
    }

    /// <summary>
    /// Binds the pending text read to SetClipboardText, which receives the string once the read
    /// finishes.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindSourceText : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<string> computation;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BindSourceText(FSharpAsync<string> computation) {
        this.computation = computation;
      }

      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, string>(ctxt, this.computation, Container.SetClipboardText.Instance);
      }
    }

    /// <summary>
    /// Binds the pending file-info lookup to CopySourceText, so the text is read only after the
    /// file info arrives.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindSourceFileInfo : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Vallavan.Workspace.SourceFileInfo> computation;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BindSourceFileInfo(FSharpAsync<Vallavan.Workspace.SourceFileInfo> computation) {
        this.computation = computation;
      }

      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Vallavan.Workspace.SourceFileInfo>(ctxt, this.computation, Container.CopySourceText.Instance);
      }
    }

    [global::System.Serializable]
    internal sealed partial class ReadSymbolSource : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
      internal ReadSymbolSource(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }

      /// <summary>
      /// First step of the copy. lazySymbol is unwrapped through two Value reads, which needs a
      /// symbol index to be present. The chain then runs from the SourceFileInfoAsync lookup
      /// through BindSourceFileInfo, CopySourceText and BindSourceText to SetClipboardText.
      /// </summary>
      public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
        Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols = this.@this.context.Symbols;
        FSharpAsync<Vallavan.Workspace.SourceFileInfo> s = Vallavan.Workspace.ObjectLookup.SourceFileInfoAsync(symbols, this.@this.lazySymbol.Value.Value);
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.BindSourceFileInfo(s));
      }
    }

    /// <summary>
    /// Same resolved check as the other status functions, guarding the open-in-editor action.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OpenInEditorStatus<e> : FSharpFunc<e, Vallavan.Prism.CommandArgumentStatus>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      public override Vallavan.Prism.CommandArgumentStatus Invoke(e _arg123) {
        if (this.@this.IsResolved) {
          return Vallavan.Prism.CommandArgumentStatus.Enabled;
        }
        return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("ambiguous object");
      }
    }

    [global::System.Serializable]
    internal sealed class OpenInEditor<e> : FSharpFunc<e, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      /// <summary>
      /// Delayed like CopySource, so each start builds a new OpenInEditorBody and nothing runs
      /// before that.
      /// </summary>
      public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(e _arg124) {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Container.OpenInEditorBody(this.@this));
      }
    }

    [global::System.Serializable]
    internal sealed partial class OpenInEditorErrorHandler : FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
      internal OpenInEditorErrorHandler(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }

      /// <summary>
      /// Same handling as the copy path with its own log message: the error is logged and reported
      /// as handled, so the command completes quietly.
      /// </summary>
      public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(global::System.Exception ex) {
        Vallavan.Basis.LoggerErrorExtensions.LogError(this.@this.logger, ex, "Error opening source code for {ObjectReference} in text editor.", new object[] { this.@this.qualifiableObjectRef });
        return FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
    }

    [global::System.Serializable]
    internal sealed partial class OpenInEditorTryWith : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      internal OpenInEditorTryWith(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }

      /// <summary>
      /// Runs the captured computation under TryWith with OpenInEditorErrorHandler, mirroring
      /// CopySourceTryWith.
      /// </summary>
      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new Container.OpenInEditorErrorHandler(this.@this));
      }
    }

    [global::System.Serializable]
    internal sealed partial class OpenInEditorBody : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
      internal OpenInEditorBody(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }

      /// <summary>
      /// Delays OpenInEditorLookup before wrapping it, so its lookup runs inside the try/with, just
      /// as ReadSymbolSource does for the copy.
      /// </summary>
      public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
        FSharpAsync<Microsoft.FSharp.Core.Unit> delay = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Container.OpenInEditorLookup(this.@this));
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Container.OpenInEditorTryWith(this.@this, delay));
      }
    }

    [global::System.Serializable]
    internal sealed partial class ReadAndOpenSourceFile : FSharpFunc<Vallavan.Workspace.SourceFileInfo, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ReadAndOpenSourceFile() {
      }
    }
  }
}
