using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Async;

/// <summary>The construction of an object reference's view model and the members its other pieces leave out.</summary>
public sealed partial class ObjectReferenceViewModel
{
    public ObjectReferenceViewModel(IMemorySafeWorkspaceService context, QualifiableObjectReference qualifiableObjectRef, string name, CompilationUnitViewModel compilationUnit, ModuleViewModel moduleDefinition, FSharpOption<SourceLocation> sourceLocationOpt)
    {
        this.context = context;
        this.qualifiableObjectRef = qualifiableObjectRef;
        this.name = name;
        this.compilationUnit = compilationUnit;
        this.moduleDefinition = moduleDefinition;
        this.sourceLocationOpt = sourceLocationOpt;
        this.logger = context.Application.Logger;
        // The symbol is looked up in the reference's module when it is known, else anywhere.
        lazySymbol = new Lazy<FSharpValueOption<int>>(() =>
            qualifiableObjectRef.TryQualifiedObjectReference() is { } q
                ? context.Symbols.TryContextFreeObjectSymbol(q.Value)
                : context.Symbols.Lookup(qualifiableObjectRef.Object).Select(FSharpValueOption<int>.NewValueSome).FirstOrDefault());
        lazyNode = new Lazy<FSharpOption<ObjectSymbolIndexNode>>(() =>
            lazySymbol.Value.IsSome ? FSharpOption<ObjectSymbolIndexNode>.Some(context.Symbols.Object(lazySymbol.Value.Item)) : null);
        qualifiedObjectRef = new Lazy<FSharpOption<QualifiedObjectReference>>(() =>
            qualifiableObjectRef.TryQualifiedObjectReference() ?? (lazyNode.Value is { } node ? FSharpOption<QualifiedObjectReference>.Some(node.Value.QualifiedNameReference) : null));
        declarationReference = new Lazy<FSharpOption<DeclarationReference>>(() =>
            qualifiedObjectRef.Value is { } q ? FSharpOption<DeclarationReference>.Some(DeclarationReference.NewObjectReference(q.Value)) : null);
        caption = new Lazy<string>(() =>
            lazyNode.Value is { } node && node.Value.TryGetProperty("Caption") is { } p && p.Value.Node is Property.LabelProperty label ? label.Item2 : name);
        isRemoved = new Lazy<bool>(() =>
            lazyNode.Value is { } node && node.Value.TryObsoleteState() is { } state && state.Value == Syntax.ObsoleteState.Removed);
        extendsObject = new Lazy<FSharpOption<ObjectReference>>(() => lazyNode.Value is { } node ? node.Value.Extends : null);
        sourceTable = new Lazy<FSharpOption<ObjectReference>>(() =>
            lazyNode.Value is { } node && node.Value.TryGetProperty("SourceTable") is { } p && p.Value.Node is Property.ObjectReferenceProperty table
                ? FSharpOption<ObjectReference>.Some(table.Item2) : null);
        extendedByCount = new Lazy<int>(() => lazySymbol.Value.IsSome ? context.Symbols.Extensions(lazySymbol.Value.Item).Count() : 0);
        eventPublisherCount = new Lazy<int>(() =>
            lazyNode.Value is { } node ? node.Value.Procedures.Count(proc => proc.Annotations.Any(a => EventPublisherDescriptor.OfAnnotation(a) is not null)) : 0);
        objectTopologicalSortOrder = new Lazy<int>(() =>
            lazySymbol.Value.IsSome ? context.Symbols.TopologicalSortOrder(lazySymbol.Value.Item)
            : moduleDefinition is not null ? context.Symbols.TopologicalSortOrder(moduleDefinition.Id) : 0);
        toolTipUI = AsyncValueViewModel.Of(FSharpAsync.AwaitTask(Task.Run(() => (object)ToolTipText)));
    }

    /// <summary>The reference in full, its caption when it says more, and where the object stands.</summary>
    internal string ToolTipText
    {
        get
        {
            var lines = new List<string> { FullFormat };
            if (CaptionText != "") lines.Add(CaptionText);
            if (moduleDefinition is not null) lines.Add(ModuleName);
            lines.Add(SimpleStatusText ?? CompilationUnitPath);
            return string.Join(Environment.NewLine, lines);
        }
    }

    /// <summary>The name of the module the object is in; empty when it is not known.</summary>
    public string ModuleName => moduleDefinition is null ? "" : moduleDefinition.Name;

    FSharpValueOption<int> Vallavan.Prism.ViewModel.IObjectReferenceViewModel.TryObjectSymbol => lazySymbol.Value;

    /// <summary>
    /// The reference as text (in the format given, full by default), with its tooltip, its context
    /// menu, and navigation to the object unless navigate is false.
    /// </summary>
    public UIElement ReferenceUI(FSharpOption<Link> sourceLink, FSharpOption<ObjectReferenceFormat> format, FSharpOption<bool> navigate, FSharpOption<TextColorContext> accent)
    {
        var container = ReferenceContainer(sourceLink, navigate);
        foreach (var content in ReferenceTextContents(format, accent))
            container.Append(content);
        return container.UI;
    }
}

/// <summary>An object reference written out as text, in the module it is qualified with or looked up anywhere.</summary>
public static class ObjectReferenceTexts
{
    public static string ObjectReferenceTextOf(WorkspaceSymbolIndex symbols, QualifiableObjectReference qoref, ObjectReferenceFormat format)
    {
        if (qoref.TryQualifiedObjectReference() is { } q)
            return WorkspaceSymbolIndex.FormatObjectReference(symbols, q.Value, format);
        return symbols.Lookup(qoref.Object).Select(s => (int?)s).FirstOrDefault() is int symbol ? symbols.Format(symbol, format) : qoref.Object.Format;
    }

    extension(WorkspaceSymbolIndex symbols)
    {
        public string ObjectReferenceText(QualifiableObjectReference qoref, ObjectReferenceFormat format) => ObjectReferenceTextOf(symbols, qoref, format);
    }

    extension(QualifiableObjectReference qoref)
    {
        /// <summary>The reference's text as runs of a text block; accented references are drawn bold.</summary>
        public IEnumerable<TextContent> TextHeadings(WorkspaceSymbolIndex symbols, ObjectReferenceFormat format, TextColorContext accent)
        {
            var run = new Run(ObjectReferenceTextOf(symbols, qoref, format));
            if (accent.IsAccented) run.FontWeight = FontWeights.Bold;
            yield return TextContent.NewInline(run);
        }
    }
}
