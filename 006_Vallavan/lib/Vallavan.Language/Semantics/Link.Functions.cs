using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    public abstract partial class Link
    {
        public static Link NewExternalObjectLink(QualifiedObjectReference qoref) =>
            NewExternalObjectLink(qoref, FSharpValueOption<ObjectUsageMetadata>.ValueNone);
        public static Link NewExternalReferenceLink(QualifiedObjectReference qoref, FSharpOption<ImmutableArray<DeclarationReference>> resolution, Link local) =>
            NewExternalReferenceLink(LinkInfo.Create(qoref, local, resolution, null));
        public static Link NewExternalReferenceLink(QualifiedObjectReference qoref, ImmutableArray<DeclarationReference> resolution, Link local) =>
            NewExternalReferenceLink(LinkInfo.Create(qoref, local, FSharpOption<ImmutableArray<DeclarationReference>>.Some(resolution), null));

        /// <summary>True for links that name their object (whole-object and external links).</summary>
        public bool IsAbsolute => IsExternalObjectLink || IsExternalReferenceLink;
        public bool IsLocal => !IsAbsolute && !IsVoidLink;
        public bool IsKey => IsKeyLink;
        public bool IsProperty => IsPropertyLink;
        public bool IsShowInBaseObject => this is ExternalReferenceLink e && e.Item.ShowInBaseObject;

        /// <summary>The link within its object: the local part of an external reference.</summary>
        public Link Localize => this is ExternalReferenceLink e ? e.Item.Local : this;

        /// <summary>The object an absolute link names.</summary>
        public QualifiedObjectReference ObjectReference => this switch
        {
            ExternalReferenceLink e => e.Item.Object,
            ExternalObjectLink o => o.Item1,
            _ => null,
        };

        /// <summary>The symbol of the object an absolute link names, when the index holds it.</summary>
        public FSharpValueOption<int> TryObjectSymbol(WorkspaceSymbolIndex symbols) =>
            ObjectReference is { } qoref ? symbols.TryContextFreeObjectSymbol(qoref) : FSharpValueOption<int>.ValueNone;

        public LinkView LinkView => this is ExternalReferenceLink e ? e.Item.View : LinkView.Current;
        public bool ParticipatesInHistory => !IsVoidLink && !Localize.IsCodeLineLink;

        /// <summary>The identifier a local link names, if it names one.</summary>
        public FSharpOption<Identifier> TryKeyIdentifier
        {
            get
            {
                var local = Localize;
                var item = local.GetType().GetProperty("Item1")?.GetValue(local) ?? local.GetType().GetProperty("Item")?.GetValue(local);
                return item is Identifier id ? FSharpOption<Identifier>.Some(id) : null;
            }
        }

        /// <summary>The place in the object's text a local link points at (its identifier's or
        /// line's start index).</summary>
        public FSharpOption<int> Key => Localize switch
        {
            CodeLineLink c => FSharpOption<int>.Some(c.Item),
            DocumentationTriggerLink d => FSharpOption<int>.Some(d.Item),
            var l when l.TryKeyIdentifier is { } id => FSharpOption<int>.Some(id.Value.Position.StartIndex),
            _ => null,
        };
        public int LocalKey => Key?.Value ?? -1;

        /// <summary>The kind of declaration the link points at ("Field", "Procedure"...).</summary>
        public string Kind
        {
            get
            {
                var name = Localize.GetType().Name;
                if (name.StartsWith("_")) name = name.Substring(1);
                return name.EndsWith("Link") ? name.Substring(0, name.Length - 4) : name;
            }
        }
        public string SyntaxType => Kind;
        public string Name => TryKeyIdentifier is { } id ? id.Value.Name : Kind;

        public Link WithView(LinkView view) =>
            this is ExternalReferenceLink e ? NewExternalReferenceLink(e.Item with { View = view }) : this;

        public Link WithCodeLineLink(int lineStart) =>
            this is ExternalReferenceLink e ? NewExternalReferenceLink(e.Item with { Local = NewCodeLineLink(lineStart) }) : NewCodeLineLink(lineStart);

        /// <summary>Makes a local link absolute: the same link in the given object.</summary>
        public Link Globalize(QualifiedObjectReference obj, FSharpOption<ImmutableArray<DeclarationReference>> resolution = null, FSharpOption<LinkView> view = null, FSharpOption<int> lineNo = null) =>
            IsAbsolute || IsVoidLink ? this
                : NewExternalReferenceLink(LinkInfo.Create(obj, this, resolution, view) with
                {
                    LineNo = lineNo == null ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(lineNo.Value)
                });
        public Link Globalize(int objectSymbol, WorkspaceSymbolIndex symbols) =>
            Globalize(symbols.Object(objectSymbol).QualifiedNameReference);

        public FSharpValueOption<int> TryContextFreeObjectSymbol(WorkspaceSymbolIndex symbols) =>
            ObjectReference is { } qoref ? symbols.TryContextFreeObjectSymbol(qoref) : FSharpValueOption<int>.ValueNone;
        public int ContextFreeObjectSymbol(WorkspaceSymbolIndex symbols) => symbols.ContextFreeObjectSymbol(ObjectReference);

        /// <summary>The link as text: the object (when it has one) and the declaration's kind and name.</summary>
        public string Format(WorkspaceSymbolIndex symbols, bool withObject)
        {
            var local = IsVoidLink ? "" : IsExternalObjectLink ? "" : Kind + " " + Name;
            if (!withObject || ObjectReference == null) return local;
            var obj = WorkspaceSymbolIndex.FormatObjectReference(symbols, ObjectReference, ObjectReferenceFormat.Default);
            return local.Length == 0 ? obj : obj + " / " + local;
        }
    }
}
