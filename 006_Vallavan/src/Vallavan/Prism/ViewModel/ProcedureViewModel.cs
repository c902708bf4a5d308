/*
 * Holds a procedure declaration as a view model: its scope, an optional return type and return
 * name, and lists of annotations, parameters, text constants, variables, used global variables and
 * code lines. It turns that data into child nodes, an outline entry and search commands. The Add
 * methods append to the lists and clear a cached flag, and Snapshot then calls Update, which
 * rebuilds the children once until the next Add. Overloads share one
 * ProcedureOverloadSetViewModel, whose OverloadedProcedureViewModel members step through overload
 * ids running from 1 up to the member count.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [global::Microsoft.FSharp.Core.SealedAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public sealed partial class ProcedureViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Span of the procedure's source text; a zero length makes HasSource false.
        /// </summary>
        internal StringRange sourceRange;
        internal ProcedureScope scope;
        /// <summary>
        /// An F# None option is represented as null, so the return-type checks below compare this
        /// field against null.
        /// </summary>
        internal FSharpOption<TypeDefinitionViewModel> returnType;
        /// <summary>
        /// Set only for a named return value; ReturnNameText and ReturnDeclarationReference depend
        /// on it.
        /// </summary>
        internal FSharpOption<Identifier> returnId;
        internal ObsoleteState obsoleteState;
        internal string name;
        /// <summary>
        /// Passed unchanged to every clone made by UIClone.
        /// </summary>
        internal Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> header;
        internal ObjectContextViewModel context;
        /// <summary>
        /// True while the children built by Update match the lists below; each Add method resets it
        /// so that Snapshot rebuilds.
        /// </summary>
        internal bool cached;

        internal List<AnnotationViewModel> annotations;
        internal List<ParameterViewModel> parameters;
        internal List<TextConstViewModel> textConstants;
        internal List<VariableViewModel> variables;
        internal List<UsedGlobalVariableViewModel> usedGlobalVariables;
        internal List<CodeLineViewModel> codelines;
        internal int? overloadId; // null => not overloaded
        internal ProcedureOverloadSetViewModel overloadSet;
        /// <summary>
        /// Read through Value each time ScopeUI is accessed.
        /// </summary>
        internal ViewUI scopeUI;

        public override bool IsHeader => true;

        public override ObsoleteState ObsoleteState => this.obsoleteState;
        public string Name => this.name;

        public override string SyntaxName => OutlineNodeKind.ToPrettyStringWithAttrs(OutlineNodeKind.Procedure, OutlineNodeAttrsModule.OfProcedureScope(this.scope), true, false);

        public int? OverloadId { get => this.overloadId; set => this.overloadId = value; }
        public ProcedureOverloadSetViewModel OverloadSet { get => this.overloadSet; set => this.overloadSet = value; }
        public OverloadedProcedureViewModel OverloadMember => this.overloadSet == null ? null : this.overloadSet.CurrentMember;

        /// <summary>
        /// Gives an empty string for an unnamed or absent return value, so bindings never receive
        /// null.
        /// </summary>
        public string ReturnNameText
        {
            get
            {
                if (this.returnId is FSharpOption<Identifier> name)
                    return name.Value.Name;
                return "";
            }
        }

        /// <summary>
        /// Picks the style by whether the return type is an entity type; with no return type it
        /// returns a fresh empty Style.
        /// </summary>
        public System.Windows.Style ReturnVariableStyle
        {
            get
            {
                if (this.returnType is FSharpOption<TypeDefinitionViewModel> retTypeVM)
                    return KnownStyles.GetReturnVariableStyle(retTypeVM.Value.TypeDefinition.IsEntityType_TypeDefinition);
                return new Style();
            }
        }
        public System.Windows.UIElement ReturnTypeUI
        {
            get
            {
                if (this.returnType is FSharpOption<TypeDefinitionViewModel> retTypeVM)
                    return retTypeVM.Value.UI;
                return new System.Windows.Controls.TextBlock();
            }
        }
        /// <summary>
        /// These three flags rely on None being null: a named return has both options set, an
        /// unnamed return has only the type, and no return has neither.
        /// </summary>
        public bool HasReturnType => this.returnType is not null;
        public bool HasNamedReturnType => this.returnType is not null && this.returnId is not null;
        public bool HasUnnamedReturnType => this.returnType is not null && this.returnId is null;

        [Obsolete]
        public bool Local => this.IsLocal;
        public bool IsLocal => this.scope.IsLocalScope;
        public bool IsInternal => this.scope.IsInternalScope;
        public bool IsProtected => this.scope.IsProtectedScope;
        public bool IsGlobal => this.scope.IsGlobalScope;

        public UIElement ScopeUI => this.scopeUI.Value;
        public override IEnumerable<AnnotationViewModel> Annotations => this.annotations.AsReadOnly();

        public override bool UseStructuredAnnotations => false;

        /// <summary>
        /// Rebuilds the child nodes from the lists and marks the result as cached; Snapshot calls
        /// it only when an Add has cleared the cache.
        /// </summary>
        internal void Update()
        {
            var self = this;

            // Clearing first keeps repeated rebuilds from adding the same children twice.
            this.ClearChildren();

            //
            // Add annotations, parameters, variables, and codelines as children
            //
            if (this.UseStructuredAnnotations)
                self.WriteDeclarations<AnnotationViewModel>(this.annotations);

            // Annotations are skipped above because UseStructuredAnnotations is false in this
            // class. Parameters, text constants and variables are written even when their lists
            // are empty.
            self.WriteDeclarations<ParameterViewModel>(this.parameters);
            self.WriteDeclarations<TextConstViewModel>(this.textConstants);
            self.WriteDeclarations<VariableViewModel>(this.variables);

            // Used globals and code lines add nothing when they are empty.
            if (this.usedGlobalVariables.Count > 0)
                self.WriteDeclarations<UsedGlobalVariableViewModel>(this.usedGlobalVariables);

            if (this.codelines.Count > 0)
            {
                // The code lines become children of one CodeBlockViewModel rather than of the
                // procedure itself.
                CodeBlockViewModel block = new CodeBlockViewModel(this.context, this.codelines);
                block.AddChildren(this.codelines);
                this.AddChild(block);

                // When the setting is on, the properties are calculated starting from the first
                // line; Count > 0 above keeps First from throwing.
                if (PrismSettings.Instance.RememberCodeLineSelections)
                    this.codelines.First().LevelCalculateCodeLineProperties();
            }

            this.cached = true;
        }

        /// <summary>
        /// Lazy entry point: it does nothing until an Add method clears the cached flag.
        /// </summary>
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }

        public override OutlineNodeDescriptor OutlineDescriptor
        {
            get
            {
                // Combines the base attributes with the ones derived from the scope by bitwise OR,
                // keeping the base kind.
                OutlineNodeDescriptor baseDescriptor = base.OutlineDescriptor;
                OutlineNodeAttrs attrs = OutlineNodeAttrsModule.OfProcedureScope(this.scope);
                OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(baseDescriptor.kind, baseDescriptor.attrs | attrs);
                // The subscriber check runs second, so a procedure that is both publisher and
                // subscriber ends up with the EventSubscriber kind.
                if (this.IsEventPublisher)
                    descriptor = descriptor.WithKind(OutlineNodeKind.EventPublisher);
                if (this.IsEventSubscriber)
                    descriptor = descriptor.WithKind(OutlineNodeKind.EventSubscriber);
                return descriptor;
            }
        }

        /// <summary>
        /// An absent option (null) keeps the current context; otherwise the clone and its cloned
        /// children are bound to the given context.
        /// </summary>
        public override DeclarationViewModel UIClone(
             [global::Microsoft.FSharp.Core.OptionalArgumentAttribute()]
    FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            var newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // Name, return id, scope, header, source range and obsolete state are shared with the
            // original; only the return type view model is cloned.
            ProcedureViewModel clone =
                new ProcedureViewModel(
                    newContext,
                    this.name,
                    this.returnId,
                    this.returnType is FSharpOption<TypeDefinitionViewModel> retTypeVM
                    ? FSharpOption<TypeDefinitionViewModel>.Some(retTypeVM.Value.UIClone(replaceContextOpt))
                    : null,
                    this.scope,
                    this.header,
                    this.sourceRange,
                    this.obsoleteState
                );

            // Only annotations and used globals are copied here, so the clone's parameter,
            // variable, text constant and code line lists start as they are after construction.
            foreach (AnnotationViewModel annotation in this.annotations)
                clone.AddAnnotation(global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<AnnotationViewModel>(annotation.UIClone(FSharpOption<ObjectContextViewModel>.Some(newContext))));

            foreach (UsedGlobalVariableViewModel var in this.usedGlobalVariables)
                clone.AddUsedGlobalVariable(global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<UsedGlobalVariableViewModel>(var.UIClone(FSharpOption<ObjectContextViewModel>.Some(newContext))));

            // The clone points at the same overload set instance, so both report the same
            // CurrentMember.
            clone.overloadId = this.overloadId;
            clone.overloadSet = this.overloadSet;
            // Set is given the property names, presumably so change notification fires for Link
            // and StaticAnalysis.
            clone.Set<DeclarationLinkViewModel>(ref clone.link, this.link, "Link");

            clone.Set<DeclarationStaticAnalysisViewModel>(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }

        public override void Outline(OutlineWriter writer)
        {
            var self = this;
            // Unlike Update, the outline always includes annotations and lists text constants
            // last, between the start and stop calls.
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            self.WriteItemsOutline<AnnotationViewModel>(writer, this.annotations);
            self.WriteItemsOutline<ParameterViewModel>(writer, this.parameters);
            self.WriteItemsOutline<VariableViewModel>(writer, this.variables);
            self.WriteItemsOutline<UsedGlobalVariableViewModel>(writer, this.usedGlobalVariables);
            self.WriteItemsOutline<TextConstViewModel>(writer, this.textConstants);
            writer.StopWriteOutline();
        }

        /// <summary>
        /// Builds a reference to the procedure's named return value, qualified by the object the
        /// context is defined in; it returns None (null) when the return is unnamed.
        /// </summary>
        public FSharpOption<DeclarationReference> ReturnDeclarationReference
        {
            get
            {
                if (this.returnId is not FSharpOption<Identifier> id)
                    return null;
                // Reads returnType.Value directly, so it depends on a return type being set
                // whenever a return id is.
                var tid = new TypedIdentifier(id.Value, this.returnType.Value.TypeDefinition);
                return FSharpOption<DeclarationReference>.Some(
                    Vallavan.Semantics.DeclarationReference.NewExternalReference(
                        this.context.Q(this.context.DefinedInObject),
                        Vallavan.Semantics.DeclarationReference.NewReturnDeclarationReference(tid, ReturnKind.Procedure)
                    )
                );
            }
        }

        //
        // Feature commands
        //
        public override FeatureCommand FindUsagesCommand =>
            this.DefaultSearchCommand(NodeLabel.ProcedureNode, SearchKind.Usages, this.DeclarationReference, null, null);

        /// <summary>
        /// Each of these properties builds a new command on every read, searching flow across the
        /// procedure's declaration reference with the given search kind.
        /// </summary>
        public FeatureCommand FindInboundFlowCommand => this.DefaultSearchCommand(NodeLabel.NType_Procedure, SearchKind.InDataFlow_All, this.DeclarationReference, null, null);
        public FeatureCommand FindOutboundFlowCommand => this.DefaultSearchCommand(NodeLabel.NType_Procedure, SearchKind.OutDataFlow_All, this.DeclarationReference, null, null);
        public FeatureCommand ShowInboundProceduralFlowGraphCommand =>
            this.DefaultSearchCommand(NodeLabel.NType_Procedure, SearchKind.InControlFlow_All, this.DeclarationReference, null, null);
        public FeatureCommand ShowOutboundProceduralFlowGraphCommand =>
    this.DefaultSearchCommand(NodeLabel.NType_Procedure, SearchKind.OutControlFlow_All, this.DeclarationReference, null, null);

        /// <summary>
        /// Unwraps DeclarationReference with Value, so this needs the reference to be present.
        /// </summary>
        public ICommand FindNodeCommand => this.CreateFindGraphNodeCommand(this.DeclarationReference.Value);

        /// <summary>
        /// Uses ReturnDeclarationReference, which is None for procedures without a named return.
        /// </summary>
        public FeatureCommand FindReturnUsagesCommand =>
            this.DefaultSearchCommand(NodeLabel.NType_Return, SearchKind.New_All, this.ReturnDeclarationReference, null, null);
        public FeatureCommand FindReturnFlowsToCommand => this.DefaultSearchCommand(NodeLabel.NType_Return, SearchKind.InDataFlow_All, this.ReturnDeclarationReference, null, null);

        /// <summary>
        /// Delaying the call means ReadSourceAsync runs only when the returned async workflow is
        /// started, and again each time it is started.
        /// </summary>
        public FSharpAsync<string> GetSourceAsync(bool addTrailingSemicolon)
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<string>(
                FSharpFunc<Unit, FSharpAsync<string>>.FromConverter(unitVar => this.ReadSourceAsync(addTrailingSemicolon)));
        }

        public bool HasSource => this.sourceRange.Length != 0;
        /// <summary>
        /// Like the other command properties, each read creates a fresh command paired with its
        /// CanExecute predicate.
        /// </summary>
        public global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<object> CopyToClipboardCommand =>
            Command.Async(this.CopyToClipboardExecute(), Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<object, bool>>.Some(this.CopyToClipboardCanExecute()));

        public global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<object> OpenInTextEditorCommand =>
    Command.Async(this.OpenInTextEditorExecute(), Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<object, bool>>.Some(this.OpenInTextEditorCanExecute()));

        public global::CommunityToolkit.Mvvm.Input.IRelayCommand<object> CopyNameToClipboardCommand =>
            Command.Sync(this.CopyNameToClipboardExecute(), null);

        public global::CommunityToolkit.Mvvm.Input.IRelayCommand<object> OpenEventSubscriberSourceGeneratorCommand =>
    Command.Sync(this.OpenEventSubscriberSourceGeneratorExecute(), Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<object, bool>>.Some(ProcedureCommandConditions.CanOpenEventSubscriberSourceGenerator<object>(this)));


        /// <summary>
        /// Marks each added annotation with this class's structured-annotation setting before the
        /// next rebuild.
        /// </summary>
        public void AddAnnotation(AnnotationViewModel item)
        {
            this.annotations.Add(item);
            item.IsStructured = this.UseStructuredAnnotations;
            this.cached = false;
        }

        public void AddParameter(ParameterViewModel item)
        {
            this.parameters.Add(item);
            this.cached = false;
        }

        public void AddTextConst(TextConstViewModel item)
        {
            this.textConstants.Add(item);
            this.cached = false;
        }

        public void AddVariable(VariableViewModel item)
        {
            this.variables.Add(item);
            this.cached = false;
        }

        public void AddUsedGlobalVariable(UsedGlobalVariableViewModel item)
        {
            this.usedGlobalVariables.Add(item);
            this.cached = false;
        }

        public void AddCodeLine(CodeLineViewModel item)
        {
            this.codelines.Add(item);
            this.cached = false;
        }
    }

    /// <summary>
    /// Wraps one overloaded procedure for navigation. Every member reads overloadId.Value, so it
    /// must only wrap a procedure whose overload id is set.
    /// </summary>
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class OverloadedProcedureViewModel :
   Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal ProcedureViewModel procedure;
        /// <summary>
        /// Id of the overload currently selected; IsCurrentMember compares the procedure's id
        /// against it.
        /// </summary>
        internal int currentOverloadId;

        /// <summary>
        /// The setter writes straight into the wrapped procedure, so the procedure and this wrapper
        /// always agree on the id.
        /// </summary>
        public int OverloadId
        {
            get => this.procedure.overloadId.Value;
            set => this.procedure.overloadId = value;
        }

        public bool IsCurrentMember => this.currentOverloadId == this.procedure.overloadId.Value;
        /// <summary>
        /// Ids run from 1 to the member count; with three overloads, id 1 is first and id 3 is
        /// last.
        /// </summary>
        public bool IsFirstMember => this.procedure.overloadId.Value == 1;
        public bool IsLastMember => this.procedure.overloadId.Value == this.procedure.overloadSet.Members.Count;

        public OverloadedProcedureViewModel Previous
        {
            get
            {
                ProcedureViewModel procedure = this.procedure;

                // Takes the members with smaller ids and sorts them by negated id, so the nearest
                // lower id comes first. With ids 1, 2 and 3 and current id 2 this gives 1; on the
                // first member it gives null.
                return
                    procedure
                        .overloadSet
                        .Members
                        .Where(overload => overload.OverloadId < procedure.overloadId.Value)
                        .OrderBy(overload => -overload.OverloadId)
                        .FirstOrDefault();
            }
        }

        public OverloadedProcedureViewModel Next
        {
            get
            {
                ProcedureViewModel procedure = this.procedure;

                // Mirror of Previous: the nearest higher id, or null on the last member. With
                // current id 2 of 3 it gives 3.
                return
                    procedure
                        .overloadSet
                        .Members
                        .Where(overload => overload.OverloadId > procedure.overloadId.Value)
                        .OrderBy(overload => overload.OverloadId)
                        .FirstOrDefault();
            }
        }
    }

    [Serializable]
    [global::Microsoft.FSharp.Core.SealedAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public sealed partial class ProcedureOverloadSetViewModel :
        Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        /// <summary>
        /// The members list is read by CurrentMember below.
        /// </summary>
        internal string normalizedName;
        internal List<OverloadedProcedureViewModel> members;

        /// <summary>
        /// First throws if no member reports IsCurrentMember, so exactly one member's id should
        /// equal its currentOverloadId.
        /// </summary>
        public OverloadedProcedureViewModel CurrentMember =>
            this
                .members
                .First(overload => overload.IsCurrentMember);
    }
}
