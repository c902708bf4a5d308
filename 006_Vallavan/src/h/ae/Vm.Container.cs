/*
 * Builds the text shown for a type definition header as lazy streams of TextContent runs and UI
 * elements. TypeDefinitionTextSequence resolves the definition's object reference against the
 * workspace symbols. When resolution succeeds it yields one reference container. Otherwise it
 * yields the raw type name, a space, an optional dotted namespace and a clickable simple name.
 * DotNetTypeNameContent maps an index node holding a .NET type definition to a
 * DotNetQualifiedNameSequence, which yields the dotnet keyword, a namespace chosen by the
 * workspace's qualified-name format, and the adorned type name. Both sequences keep their position
 * in a pc field, hold a namespace enumerator across calls, and release it at the end of the walk
 * or in Close.
 */
namespace h.ae;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Serilog.Events;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using MemoryManagement = Vallavan.Basis.MemoryManagement;
using CodeKind = Vallavan.Services.WorkspaceQuery.CodeKind;
using Skin = Vallavan.Prism.Skin;
using SourceLocation = Vallavan.Prism.SourceLocation;
using QualifiableObjectReference = Vallavan.Workspace.QualifiableObjectReference;

internal static partial class Container
{
    internal sealed partial class TypeDefinitionTextSequence : GeneratedSequenceBase<TextContent>
    {
        /// <summary>
        /// Owning view model; its context supplies the node path, the weak workspace reference, the
        /// defined-in object and the owner link used for navigation and source locations.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TypeDefinitionViewModel @this;
        /// <summary>
        /// Only leftClickToNavigate is read, when the simple name is adorned on the unresolved
        /// path.
        /// </summary>
        public ObjectViewSettingsViewModel objectViewSettings;
        /// <summary>
        /// Reference format used on the resolved path when omitModuleDetails is false.
        /// </summary>
        public ObjectReferenceFormat objectRefFormatSansType;
        /// <summary>
        /// Reference format used on the resolved path when omitModuleDetails is true.
        /// </summary>
        public ObjectReferenceFormat objectRefFormatSansTypeAndModule;
        /// <summary>
        /// First item yielded on the unresolved path; a null value is shown as an empty run.
        /// </summary>
        public string rawTypeName;
        /// <summary>
        /// Pieces appended to the reference container on the resolved path, ahead of the single
        /// space and the reference text.
        /// </summary>
        public IEnumerable<TextContent> typeName;
        /// <summary>
        /// Must carry a context-free object reference, or state 0 throws.
        /// </summary>
        public TypeDefinition tydef;
        public bool omitModuleDetails;
        /// <summary>
        /// Set in state 0 from tydef and read again in states 2 and 7 for the namespace and simple
        /// name; reset to default when the sequence finishes.
        /// </summary>
        public ObjectReference oref;
        /// <summary>
        /// Result of resolving oref. Its IsResolvable flag picks the branch in state 0, and on the
        /// unresolved path it is still handed to DeclarationReferenceUI in state 7. It is cleared
        /// at the end.
        /// </summary>
        public DeclarationReference declRef;
        /// <summary>
        /// Namespace walked in states 3 to 6; set only when it has at least one identifier, and
        /// reset to default after the walk.
        /// </summary>
        public QualifiedName nsQname;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Identifier> @enum;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int pc;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TextContent current;
        /// <summary>
        /// Each call advances from pc. It returns 1 with current set to the next item, or 0 when
        /// the sequence is exhausted. States that only set things up use continue to reach the next
        /// state within the same call. Example for an unresolved reference with namespace A.B and
        /// simple name C: rawTypeName, a space, "A", ".", "B", ".", "C".
        /// </summary>
        public override int GenerateNext(ref IEnumerable<TextContent> next)
        {
            while (true)
            {
                switch (pc)
                {
                    case 0:
                    {
                        // Tag 0 is the empty option, so a typedef without a context-free reference
                        // cannot be rendered at all.
                        var patternInput = Vallavan.Syntax.Extensions.TryGetContextFreeReference(tydef);
                        if (patternInput.Tag == 0)
                        {
                            throw new Exception("Expected typedef to contain object reference");
                        }

                        oref=patternInput.Value;
                        // The context node path is passed so the reference is resolved relative to
                        // where the definition sits.
                        this.declRef = SemanticAnalysis.ResolveObjectReference(this.@this.context.contextNodePath, oref, MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Symbols);
                        if ((this.declRef.IsResolvable))
                        {
                            try
                            {
                                var resolvedObjectRef = (this.declRef.ObjectRef);
                                // This diagnostic compares the qualified name as written with the
                                // resolved one and logs an error when they differ. It is skipped
                                // unless debug logging is enabled.
                                if (MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Application.Logger.IsEnabled(LogEventLevel.Debug))
                                {
                                    var oldQN = Vallavan.Syntax.ReferenceExtensions.TryQualifiedName((oref.Reference));
                                    var objRefNewQN = (resolvedObjectRef.Object);
                                    var newQN = Vallavan.Syntax.ReferenceExtensions.TryQualifiedName((objRefNewQN.Reference));
                                    if (!oldQN.Equals(newQN, LanguagePrimitives.GenericEqualityComparer))
                                    {
                                        MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Application.Logger.Error("Resolved object reference has lost qname equivalence: {Old} => {New}", af.ae.Container.QualifiedNameText(oldQN), af.ae.Container.QualifiedNameText(newQN));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure in the diagnostic is logged as a warning and
                                // swallowed, so rendering still continues to the reference
                                // container below.
                                var failureException = ex;
                                MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Application.Logger.Warning(failureException, "QName equivalence check failed");
                            }

                            var objectRef = (this.declRef.ObjectRef);
                            // The module Guid is always supplied, so the workspace looks up or
                            // creates a module-qualified object reference.
                            var modqobjref = (new QualifiableObjectReference((FSharpValueOption<Guid>.NewValueSome(objectRef.Module)), (objectRef.Object)));
                            var objectModel = MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).FindOrCreateObjectReference((modqobjref));
                            // When the owner link has a key identifier, the reference gets a
                            // source location at that identifier's position in the defined-in
                            // object; otherwise the object model is used as returned.
                            var keyIdentifier = this.@this.ownerLink.TryKeyIdentifier;
                            ObjectReferenceViewModel objectReference = keyIdentifier != null
                                                                           ? objectModel.WithSourceLocation(new SourceLocation(this.@this.context.Q(this.@this.context.DefinedInObject), keyIdentifier.Value.Position))
                                                                           : objectModel;

                            // The container receives typeName, a single space, then the reference
                            // text. Its text block is yielded as one UI item.
                            var textContainer = objectReference.ReferenceContainer(FSharpOption<Link>.Some(this.@this.ownerLink), null);
                            foreach (TextContent typeNameText in typeName) textContainer.Append(typeNameText);

                            var runQuote = new Run();
                            Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, Skin.Code.Run.SingleSpace);
                            textContainer.Append(TextContent.NewInline(runQuote));

                            // When omitModuleDetails is true, this picks the format that also
                            // drops module details.
                            var objectReferenceFormat  = omitModuleDetails
                                                             ? objectRefFormatSansTypeAndModule
                                                             : objectRefFormatSansType;
                            foreach (TextContent referenceText in objectReference.ReferenceTextContents(FSharpOption<ObjectReferenceFormat>.Some(objectReferenceFormat), null)) textContainer.Append(referenceText);
                            // State 1 ends the sequence on the next call, so the resolved path
                            // yields exactly one item.
                            pc=1;
                            this.current = (TextContent.NewUI((textContainer.textBlock)));
                            return 1;

                        }
                        else
                        {
                            // On the unresolved path, the raw name is yielded skinned as
                            // unresolved, and the next call continues in state 2 with the
                            // namespace and simple name.
                            pc=2;
                            var runQuote = new Run((!object.ReferenceEquals(rawTypeName, null)
                                                        ? rawTypeName
                                                        : ""));
                            Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, CodeKind.Unresolved);
                            this.current = (TextContent.NewInline(runQuote));
                            return 1;

                        }
                    }
                    case 2:
                    {
                        FSharpValueOption<QualifiedName> qname;
                        // AsWritten and Resolved both take the namespace from the reference as
                        // written, and Unqualified drops it. Any other value throws a match
                        // failure.
                        switch (MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).QualifiedNameFormat)
                        {
                            case QualifiedNameFormat.AsWritten:
                                qname = Vallavan.Syntax.ReferenceExtensions.TryNamespace((oref.Reference));
                                break;
                            case QualifiedNameFormat.Resolved:
                                qname = Vallavan.Syntax.ReferenceExtensions.TryNamespace((oref.Reference));
                                break;
                            case QualifiedNameFormat.Unqualified:
                                qname = FSharpValueOption<QualifiedName>.ValueNone;
                                break;
                            default:
                                throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs", 15394, 30);
                        }
                        var patternInput = qname;
                        // Tag 1 means a value is present, and an empty namespace goes straight to
                        // state 7 like a missing one. Both branches yield one space; they differ
                        // only in whether state 3 walks the namespace.
                        if (patternInput.Tag == 1 && patternInput.Item.Identifiers.Length > 0)
                        {
                            nsQname=patternInput.Item;
                            pc=3;
                            var runQuote = new Run();
                            Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, Skin.Code.Run.SingleSpace);
                            this.current = (TextContent.NewInline(runQuote));
                            return 1;
                        }

                        pc=7;
                        var spaceRun = new Run();
                        Vallavan.Prism.SkinExtensions.ApplySkin(spaceRun, Skin.Code.Run.SingleSpace);
                        this.current = (TextContent.NewInline(spaceRun));
                        return 1;
                    }
                    case 3:
                    {
                        // Opens the enumerator without yielding anything; state 6 yields the first
                        // identifier in the same call.
                        this.@enum = ((IEnumerable<Identifier>)nsQname.Identifiers).GetEnumerator();
                        pc=6;
                        continue;
                    }
                    case 5:
                    {
                        pc=6;
                        // A dot follows every identifier, including the last, so the final dot
                        // joins the namespace to the simple name emitted in state 7.
                        var runQuote = new Run(".");
                        Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, Skin.Type.TextElement.Punctuation);
                        this.current = (TextContent.NewInline(runQuote));
                        return 1;
                    }
                    case 6:
                    {
                        // Each identifier becomes a run skinned as namespace text, and state 5
                        // then yields the dot after it.
                        if (this.@enum.MoveNext())
                        {
                            var identifier = this.@enum.Current;
                            pc=5;
                            var runQuote = new Run((identifier.Name));
                            Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, CodeKind.Namespace);
                            this.current = (TextContent.NewInline(runQuote));
                            return 1;

                        }

                        // pc is set to 9 before Dispose, so a throwing Dispose leaves the sequence
                        // finished. On success the sequence moves on to state 7.
                        pc=9;
                        this.@enum?.Dispose();
                        this.@enum = null;
                        this.nsQname=default;
                        pc=7;
                        continue;
                    }
                    case 7:
                    {
                        // The simple name is adorned with the declaration reference. Its link is
                        // the owner link, made global and shown in the base object, and left-click
                        // navigation follows objectViewSettings.
                        var run = new Run(Vallavan.Syntax.ReferenceExtensions.SimpleName(oref.Reference));
                        var reference = new DeclarationReferenceUI(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context, declRef, null);
                        var ownerLink = this.@this.context.ShowInBaseObject((this.@this.context.Globalize(this.@this.ownerLink)));
                        reference.Adorn(run, FSharpOption<Link>.Some(ownerLink), FSharpOption<bool>.Some((objectViewSettings.leftClickToNavigate)));
                        pc=8;
                        this.current = (TextContent.NewInline(run));
                        return 1;
                    }
                    case 1:
                    case 8:
                    {
                        // State 1 (resolved) and state 8 (unresolved) both end here: the working
                        // fields are cleared and the sequence is marked finished.
                        this.declRef = null;
                        this.oref = default;
                        pc=9;
                        this.current = null;
                        return 0;
                    }
                    // Reached in state 9 or any other value; further calls keep returning 0.
                    default:
                    {
                        this.current = null;
                        return 0;
                    }
                }
            }
        }
        /// <summary>
        /// Drives pc to 9 and disposes the namespace enumerator when Close is called during the
        /// namespace walk. An exception from Dispose is held and rethrown after the loop. The loop
        /// still stops, because pc was set to 9 before the call.
        /// </summary>
        public override void Close()
        {
            Exception ex = null;
            while(pc != 9) {
                try
                {
                    switch (pc)
                    {
                        case 4:
                        case 5:
                        case 6:
                            pc=9;
                            this.@enum?.Dispose();
                            break;
                    }
                    this.pc=9;
                    this.current=default;
                }
                catch (Exception generatedExceptionName)
                {
                    ex = generatedExceptionName;
                }
            }
            if(ex!=null) {
                throw ex;
            }
        }
        /// <summary>
        /// True only in the states where the namespace enumerator may be open, which signals that
        /// Close has a resource to release.
        /// </summary>
        public override bool CheckClose
        {
            get
            {
                switch (pc)
                {
                    case 0:
                    case 1:
                        return false;
                    case 2:
                        return false;
                    case 3:
                        return false;
                    case 4:
                    case 5:
                    case 6:
                        return true;
                    case 7:
                        return false;
                    case 8:
                        return false;
                }
                return false;
            }
        }
        /// <summary>
        /// Returns the item set by the last GenerateNext call that returned 1.
        /// </summary>
        [DebuggerNonUserCode()]
        public override TextContent LastGenerated => current;
        /// <summary>
        /// Each enumeration gets its own instance built from the same inputs, with the working
        /// fields empty and pc at 0. Progress is therefore never shared, and state 0 resolves the
        /// reference again.
        /// </summary>
        [DebuggerNonUserCode()]
        public override IEnumerator<TextContent> GetFreshEnumerator()
        {
            return new TypeDefinitionTextSequence(@this, objectViewSettings, objectRefFormatSansType, objectRefFormatSansTypeAndModule, rawTypeName, typeName, tydef, omitModuleDetails, default(ObjectReference), null, default(QualifiedName), null, 0, null);
        }
    }
    /// <summary>
    /// Only TypeDotNet definitions produce text; every other kind of definition maps to an empty
    /// sequence.
    /// </summary>
    [Serializable]
    internal sealed class DotNetTypeNameContent : FSharpFunc<Vallavan.Index.Snapshot.TypeDefinitionIndexNode<NodePath>, IEnumerable<TextContent>>
    {
        /// <summary>
        /// Owning view model, used to reach the workspace symbols and passed on to the sequence it
        /// creates.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TypeDefinitionViewModel @this;
        /// <summary>
        /// Resolves the last identifier of the .NET qualified name in the node's context; reading
        /// Context.Value assumes the node has one. The name needs at least one identifier, because
        /// the last one is indexed directly. Example: for System.Text.StringBuilder, StringBuilder
        /// is resolved and the full name is passed on.
        /// </summary>
        public override IEnumerable<TextContent> Invoke(Vallavan.Index.Snapshot.TypeDefinitionIndexNode<NodePath> tydefNode)
        {
            var td = (tydefNode.TypeDefinition);
            if (td.Tag == TypeDefinition.Tags.TypeDotNet)
            {
                var tydef = (TypeDefinition.TypeDotNet)td;
                QualifiedName chunk = tydef.Item1;
                Identifier identifier = chunk.Identifiers[chunk.Identifiers.Length - 1];
                var declRef = SemanticAnalysis.resolveIdentifier((tydefNode.Context.Value), (identifier), (MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Symbols));
                // The sequence receives the full name for AsWritten namespaces, the last
                // identifier as display text, and declRef for Resolved namespaces and navigation.
                // It starts at state 0 with empty working fields.
                return new DotNetQualifiedNameSequence(this.@this, chunk, identifier, declRef, default(QualifiedName), null, 0, null);
            }
            return SeqModule.Empty<TextContent>();
        }
    }
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed partial class DotNetQualifiedNameSequence : GeneratedSequenceBase<TextContent>
    {
        /// <summary>
        /// Owning view model; it supplies the workspace, the owner link and
        /// objectViewSettings.leftClickToNavigate.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TypeDefinitionViewModel @this;
        /// <summary>
        /// Full .NET qualified name; in AsWritten mode, all of its identifiers except the last form
        /// the namespace.
        /// </summary>
        public QualifiedName qn;
        /// <summary>
        /// Last identifier of qn, shown as the type name in state 6.
        /// </summary>
        public Identifier unqualifiedId;
        /// <summary>
        /// Resolution of unqualifiedId. In Resolved mode its object symbol gives the namespace, and
        /// it also drives the link adornment.
        /// </summary>
        public DeclarationReference declRef;
        /// <summary>
        /// Namespace walked in states 2 to 5, reset to default after the walk.
        /// </summary>
        public QualifiedName nsQname;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Identifier> @enum;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int pc;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TextContent current;
        /// <summary>
        /// In AsWritten mode, System.Text.StringBuilder yields "dotnet", " ", "System", ".",
        /// "Text", ".", "StringBuilder". A one-part name, or Unqualified mode, gives only "dotnet",
        /// " " and the name.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<TextContent> next)
        {
            while (true)
            {
                switch (pc)
                {
                    case 0:
                    {
                        pc=1;
                        var runQuote = new Run("dotnet");
                        Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, CodeKind.Keyword);
                        this.current = (TextContent.NewInline(runQuote));
                        return 1;
                    }
                    case 1:
                    {
                        FSharpValueOption<QualifiedName> patternInput;

                        switch (MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).QualifiedNameFormat)
                        {
                            case QualifiedNameFormat.AsWritten:
                            {
                                // Drops the last identifier, which is shown separately as the type
                                // name; a one-part name has no namespace.
                                if (qn.Identifiers.Length > 1)
                                {
                                    patternInput = FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(qn.Identifiers.Slice(0, qn.Identifiers.Length - 1)));
                                }
                                else
                                {
                                    patternInput = FSharpValueOption<QualifiedName>.ValueNone;
                                }
                                break;
                            }
                            case QualifiedNameFormat.Resolved:
                            {
                                var declRef = this.declRef;
                                // Resolved mode asks the symbols for the declaration's object.
                                // With none, it falls back to the written prefix. With one, it
                                // uses the namespace the symbol table returns for it, or no
                                // namespace when that lookup returns null.
                                var objectRef = (declRef.TryObjectSymbol((MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Symbols)));
                                if (objectRef.Tag == 0)
                                {
                                    if (qn.Identifiers.Length > 1)
                                    {
                                        patternInput = FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(qn.Identifiers.Slice(0, qn.Identifiers.Length - 1)));
                                    }
                                    else
                                    {
                                        patternInput = FSharpValueOption<QualifiedName>.ValueNone;
                                    }
                                }
                                else
                                {
                                    var modRef = objectRef.Item;
                                    var pathOfNamespace = (MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Symbols.TryNamespace(modRef));
                                    if (pathOfNamespace != null)
                                    {
                                        patternInput = FSharpValueOption<QualifiedName>.NewValueSome(pathOfNamespace.Value);
                                    }
                                    else
                                    {
                                        patternInput = FSharpValueOption<QualifiedName>.ValueNone;
                                    }
                                }
                                break;
                            }
                            case QualifiedNameFormat.Unqualified:
                                patternInput = FSharpValueOption<QualifiedName>.ValueNone;
                                break;
                            // Any other format value throws a match failure.
                            default:
                                throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs", 15429, 30);
                        }
                        // Both outcomes yield one space after the keyword; only a non-empty
                        // namespace leads into the walk at state 2.
                        if (patternInput.Tag == 1 && patternInput.Item.Identifiers.Length > 0)
                        {
                            nsQname=patternInput.Item;
                            pc=2;
                            var runQuote = new Run();
                            Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, Skin.Code.Run.SingleSpace);
                            this.current = (TextContent.NewInline(runQuote));
                            return 1;
                        }

                        pc=6;
                        var spaceRun = new Run();
                        Vallavan.Prism.SkinExtensions.ApplySkin(spaceRun, Skin.Code.Run.SingleSpace);
                        this.current = (TextContent.NewInline(spaceRun));
                        return 1;
                    }
                    case 2:
                    {
                        // Opens the enumerator without yielding anything; state 5 yields the first
                        // identifier in the same call.
                        this.@enum = ((IEnumerable<Identifier>)nsQname.Identifiers).GetEnumerator();
                        pc=5;
                        continue;
                    }
                    case 4:
                    {
                        pc=5;
                        // A dot follows every identifier, including the last, which joins the
                        // namespace to the type name from state 6.
                        var runQuote = new Run(".");
                        Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, Skin.Type.TextElement.Punctuation);
                        this.current = (TextContent.NewInline(runQuote));
                        return 1;
                    }
                    case 5:
                    {
                        if (this.@enum.MoveNext())
                        {
                            var identifier = this.@enum.Current;
                            pc=4;
                            var runQuote = new Run((identifier.Name));
                            Vallavan.Prism.SkinExtensions.ApplySkin(runQuote, CodeKind.Namespace);
                            this.current = (TextContent.NewInline(runQuote));
                            return 1;

                        }

                        // pc is set to 8 before Dispose, so a throwing Dispose leaves the sequence
                        // finished. On success the sequence moves on to state 6.
                        pc=8;
                        this.@enum?.Dispose();
                        this.@enum = null;
                        this.nsQname=default;
                        pc=6;
                        continue;
                    }
                    case 6:
                    {
                        // The type name run is skinned as a type name and adorned for navigation
                        // through the owner link, made global and shown in the base object.
                        var reference = new DeclarationReferenceUI(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context, declRef, null);
                        var run = new Run(Vallavan.Syntax.Extensions.ToSource(unqualifiedId));
                        Vallavan.Prism.SkinExtensions.ApplySkin(run, CodeKind.TypeName);
                        var ownerLink = this.@this.context.ShowInBaseObject((this.@this.context.Globalize(this.@this.ownerLink)));
                        reference.Adorn(run, FSharpOption<Link>.Some(ownerLink), FSharpOption<bool>.Some(this.@this.context.objectViewSettings.leftClickToNavigate));
                        pc=7;
                        this.current = (TextContent.NewInline(run));
                        return 1;
                    }
                    case 7:
                    {
                        // Marks the sequence finished; unlike the other sequence's end state, this
                        // one clears no fields.
                        pc=8;
                        this.current = null;
                        return 0;
                    }
                    default:
                    {
                        this.current = null;
                        return 0;
                    }
                }
            }
        }
        /// <summary>
        /// Drives pc to the finished state 8 and disposes the enumerator when Close is called
        /// during the namespace walk. Any exception from Dispose is rethrown once the loop ends.
        /// </summary>
        public override void Close()
        {
            Exception ex = null;
            while(pc != 8) {
                try
                {
                    switch (pc)
                    {
                        case 3:
                        case 4:
                        case 5:
                            pc=8;
                            this.@enum?.Dispose();
                            break;
                    }
                    this.pc=8;
                    this.current=default;
                }
                catch (Exception generatedExceptionName)
                {
                    ex = generatedExceptionName;
                }
            }
            if(ex!=null) {
                throw ex;
            }
        }
        /// <summary>
        /// True only in states 3 to 5, where the namespace enumerator may be open.
        /// </summary>
        public override bool CheckClose
        {
            get
            {
                switch (pc)
                {
                    case 0:
                    case 1:
                        return false;
                    case 2:
                        return false;
                    case 3:
                    case 4:
                    case 5:
                        return true;
                    case 6:
                        return false;
                    case 7:
                        return false;
                }
                return false;
            }
        }
        [DebuggerNonUserCode()]
        public override TextContent LastGenerated => current;
        /// <summary>
        /// Creates a new instance with the same qn, unqualifiedId and declRef. Its working fields
        /// are empty and pc is 0, so each enumeration restarts with the keyword.
        /// </summary>
        [DebuggerNonUserCode()]
        public override IEnumerator<TextContent> GetFreshEnumerator()
        {
            return new DotNetQualifiedNameSequence(@this, qn, unqualifiedId, declRef, default(QualifiedName), null, 0, null);
        }
    }
    [Serializable]
    internal sealed partial class FormatTypeDefinitionLabel : FSharpFunc<Tuple<string, FSharpOption<LabelAttributes>>, TextContent>
    {
        /// <summary>
        /// Owning view model for a function that turns a label string and optional label attributes
        /// into one TextContent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TypeDefinitionViewModel @this;
        public FSharpRef<TypeDefinitionViewModel> this0;
        public ObjectViewSettingsViewModel objectViewSettings;
    }
}
