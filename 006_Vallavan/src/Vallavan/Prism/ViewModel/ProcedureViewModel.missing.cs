using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// A procedure's construction, and its commands: the functions the command properties take
    /// (source copy and open, name copy, event subscriber generator) are the closures beside it.
    /// </summary>
    public sealed partial class ProcedureViewModel
    {
        public ProcedureViewModel(
            ObjectContextViewModel context,
            string name,
            FSharpOption<Identifier> returnId,
            FSharpOption<TypeDefinitionViewModel> returnType,
            ProcedureScope scope,
            Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> header,
            StringRange sourceRange,
            ObsoleteState obsoleteState)
        {
            Initialize(context, OutlineNodeKind.Procedure);
            this.context = context;
            this.name = name;
            this.returnId = returnId;
            this.returnType = returnType;
            this.scope = scope;
            this.header = header;
            this.sourceRange = sourceRange;
            this.obsoleteState = obsoleteState;
            this.annotations = new List<AnnotationViewModel>();
            this.parameters = new List<ParameterViewModel>();
            this.textConstants = new List<TextConstViewModel>();
            this.variables = new List<VariableViewModel>();
            this.usedGlobalVariables = new List<UsedGlobalVariableViewModel>();
            this.codelines = new List<CodeLineViewModel>();
            this.scopeUI = new ViewUI(() => new h.ae.Container.ProcedureScopeLabel { @this = this }.Invoke(null));
        }

        /// <summary>Whether an annotation makes the procedure an event publisher (business, integration, internal or external business event).</summary>
        public bool IsEventPublisher => this.header.Item1.Any(a => EventPublisherDescriptor.OfAnnotation(a) is not null);

        public bool IsEventSubscriber => this.header.Item1.Any(a => string.Equals(a.Identifier.Name, "EventSubscriber", StringComparison.OrdinalIgnoreCase));

        /// <summary>The procedure's text, read from its object's source file (with a closing semicolon when asked).</summary>
        internal FSharpAsync<string> ReadSourceAsync(bool addTrailingSemicolon) =>
            new h.ae.Container.GetProcedureSourceAsync(this, addTrailingSemicolon).Invoke(null);

        internal FSharpFunc<object, FSharpAsync<Unit>> CopyToClipboardExecute() => new h.ae.Container.CopyProcedureSourceExecute { @this = this };
        internal FSharpFunc<object, bool> CopyToClipboardCanExecute() => new h.ae.Container.CopyProcedureSourceCanExecute { @this = this };
        internal FSharpFunc<object, FSharpAsync<Unit>> OpenInTextEditorExecute() => new h.ae.Container.OpenProcedureInTextEditor { @this = this };
        internal FSharpFunc<object, bool> OpenInTextEditorCanExecute() => new h.ae.Container.ProcedureCanOpenInTextEditor { @this = this };
        internal FSharpFunc<object, Unit> CopyNameToClipboardExecute() => new h.ae.Container.ProcedureCopyName(this);
        internal FSharpFunc<object, Unit> OpenEventSubscriberSourceGeneratorExecute() => new h.ae.Container.ProcedureOpenEventSubscriberSourceGenerator { @this = this };
    }

    /// <summary>When a procedure's commands can run.</summary>
    public static class ProcedureCommandConditions
    {
        /// <summary>The event subscriber generator runs for a procedure that publishes an event.</summary>
        public static FSharpFunc<T, bool> CanOpenEventSubscriberSourceGenerator<T>(ProcedureViewModel procedure) =>
            new h.ae.Container.ProcedureHasEventAnnotation<T>(procedure);
    }

    public sealed partial class ProcedureOverloadSetViewModel
    {
        /// <summary>The overloads of the set, the procedure among them.</summary>
        public IReadOnlyList<OverloadedProcedureViewModel> Members => this.members;
    }
}
