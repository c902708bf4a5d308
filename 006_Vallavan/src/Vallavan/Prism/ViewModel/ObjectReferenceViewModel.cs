/*
 * Holds the text helpers behind the pill and count properties, the read-only accessors over the
 * lazily computed symbol, index node and references, and the explicit IObjectReferenceViewModel,
 * IObjectGraphNodeProvider and IBookmarkable implementations. The interface members mostly forward
 * to the same fields as the public properties. ModuleId and Id report missing values differently
 * from their public counterparts.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Serilog;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

public sealed partial class ObjectReferenceViewModel
{
    /// <summary>
    /// Zero becomes empty text so absent counts are hidden. Other counts use invariant-culture
    /// digits, for example 12 becomes "12".
    /// </summary>
    internal string countText(int count) => count == 0 ? "" : count.ToString(CultureInfo.InvariantCulture);

    internal string formatPillLabel(string raw)
    {
        if (string.IsNullOrEmpty(raw))
            return "";
        var trimmed = raw.Trim();
        if (string.IsNullOrEmpty(trimmed))
            return "";
        // A trimmed value found in compoundTerms is replaced by its mapped term. The result is
        // then lowercased, with spaces turned into middle dots; unmapped values are only
        // lowercased and dotted.
        var label = MapModule.TryFind(trimmed, compoundTerms) is FSharpOption<string> term ? term.Value : trimmed;
        return label.ToLowerInvariant().Replace(' ', '·');
    }

    /// <summary>
    /// Returns null when the symbol's object has no enum literal property with this name.
    /// </summary>
    internal string? tryEnumProp(int symbol, string name) =>
        context.Symbols.Object(symbol).TryEnumLiteralProperty(name) is FSharpOption<string> some ? some.Value : null;

    internal FSharpOption<bool> tryBoolProp(int symbol, string name) =>
        context.Symbols.Object(symbol).TryBoolProperty(name);

    /// <inheritdoc cref="IObjectGraphNodeProvider.Node"/>
    public ObjectGraphNode ObjectNode => lazySymbol.Value is var sym && sym.IsValueSome ? ObjectGraphNode.NewSymbolic(sym.Value) : ObjectGraphNode.NewSyntactic(qualifiableObjectRef.Object);

    // Index node for the resolved definition, or None when unresolved.
    public FSharpOption<ObjectSymbolIndexNode> TryIndexNode => lazyNode.Value;

    /// True when the object resolved to a symbol in the workspace.
    public bool IsResolved => lazySymbol.Value.IsValueSome;

    //
    public FSharpValueOption<int> TrySymbol => lazySymbol.Value;

    /// <summary>
    /// Gets the qualified object reference of the view model.
    /// </summary>
    public FSharpOption<QualifiedObjectReference> TryQualifiedObjectReference => qualifiedObjectRef.Value;

    /// <summary>
    /// Gets the declaration reference when available.
    /// </summary>
    public FSharpOption<DeclarationReference> TryDeclarationReference => declarationReference.Value;

    public AsyncValueViewModel ToolTipUI => toolTipUI;

    /// <summary>
    /// Creates a new view model that shares context, reference, name, compilation unit and module,
    /// with the given location set. The location is what makes GotoLineInVSCodeCommand live.
    /// </summary>
    public ObjectReferenceViewModel WithSourceLocation(SourceLocation sourceLocation) => new ObjectReferenceViewModel(context, qualifiableObjectRef, name, compilationUnit, moduleDefinition, FSharpOption<SourceLocation>.Some(sourceLocation));

    ObjectGraphNode Vallavan.Prism.Mvvm.Interfaces.IObjectGraphNodeProvider.Node => ObjectNode;

    /// <summary>
    /// Unlike the public ModuleId, this throws when there is no module definition.
    /// </summary>
    Guid? Vallavan.Prism.ViewModel.IObjectReferenceViewModel.ModuleId =>
        moduleDefinition is not null ? moduleDefinition.Id : throw new Exception("Unexpected discriminator");

    Vallavan.Prism.Mvvm.ViewModels.ViewModel Vallavan.Prism.ViewModel.IObjectReferenceViewModel.Module => moduleDefinition;

    int Vallavan.Prism.ViewModel.IObjectReferenceViewModel.TopologicalSortOrder => objectTopologicalSortOrder.Value;

    ObjectType Vallavan.Prism.ViewModel.IObjectReferenceViewModel.Type => qualifiableObjectRef.Object.Type;

    Vallavan.Prism.Mvvm.ViewModels.ViewModel Vallavan.Prism.ViewModel.IObjectReferenceViewModel.ObjectTypeView => ObjectTypeViewModel.Lookup(qualifiableObjectRef.Object.Type);

    /// <summary>
    /// Returns null when there is no id, whereas the public Id returns -1.
    /// </summary>
    int? Vallavan.Prism.ViewModel.IObjectReferenceViewModel.Id =>
        lazyNode.Value is FSharpOption<ObjectSymbolIndexNode> some && some.Value.Id.IsValueSome ? some.Value.Id.Value : null;

    string Vallavan.Prism.ViewModel.IObjectReferenceViewModel.Name => name;

    string Vallavan.Prism.ViewModel.IObjectReferenceViewModel.FullFormat => context.Symbols.ObjectReferenceText(qualifiableObjectRef, ObjectReferenceFormat.Full);

    bool Vallavan.Prism.ViewModel.IObjectReferenceViewModel.IsHistoric
    {
        get => isHistoric;
        // Passes the public property name so bindings to IsHistoric update when it is changed
        // through the interface.
        set => Set(ref isHistoric, value, nameof(IsHistoric));
    }

    bool Vallavan.Prism.ViewModel.IObjectReferenceViewModel.IsBookmarked
    {
        get => isBookmarked;
        set => Set(ref isBookmarked, value, nameof(IsBookmarked));
    }

    ObsoleteState? Vallavan.Prism.ViewModel.IObjectReferenceViewModel.ObsoleteState => ObsoleteState;

    /// <summary>
    /// Read-only through IBookmarkable; writes go through the IsBookmarked property.
    /// </summary>
    bool Vallavan.Prism.Mvvm.Interfaces.IBookmarkable.IsBookmarked => isBookmarked;
}
