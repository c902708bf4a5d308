using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index
{
    /// <summary>
    /// The objects of a workspace as source: an object's text (read from its file, between the
    /// object's first and last character) and its parsed syntax.
    /// </summary>
    public sealed class ObjectStore
    {
        public ObjectStore(WorkspaceSymbolIndex symbols) { Symbols = symbols; }

        public WorkspaceSymbolIndex Symbols { get; }
        /// <summary>The folder the objects are read from.</summary>
        public string ObjectStorePath => Symbols.WorkspacePath;
        /// <summary>Source in a workspace folder is read as it is; it is never updated from a server.</summary>
        public bool SupportsUpdating => false;
        public bool UpdatesAvailable => false;

        ObjectSymbolIndexNode Node(ObjectReference oref) =>
            Symbols.Lookup(oref).Select(s => Symbols.Object(s)).FirstOrDefault()
                ?? throw new KeyNotFoundException("No object " + oref.Format + " in the workspace.");

        /// <summary>The object's source text.</summary>
        public string Get(ObjectReference oref)
        {
            var node = Node(oref);
            var path = node.CompilationUnit.Filestamp.Path.Value;
            var text = File.ReadAllText(path);
            var p = node.Position;
            return p.StopIndex < text.Length && p.StartIndex <= p.StopIndex ? text.Substring(p.StartIndex, p.Length) : text;
        }

        /// <summary>The object's syntax.</summary>
        public AlObject Load(ObjectReference oref) => Node(oref).Object;
        public AlObject Load(QualifiedObjectReference qoref) => Symbols.Object(Symbols.ContextFreeObjectSymbol(qoref)).Object;
    }

    /// <summary>A workspace's index and object source together, under the workspace's id.</summary>
    public sealed class ObjectIndexStore
    {
        public ObjectIndexStore(WorkspaceId workspaceId, WorkspaceSymbolIndex symbols)
        {
            WorkspaceId = workspaceId;
            ctx = symbols;
            Objects = new ObjectStore(symbols);
        }
        public WorkspaceId WorkspaceId { get; }
        /// <summary>The symbol index the store reads from.</summary>
        public WorkspaceSymbolIndex ctx { get; }
        public ObjectStore Objects { get; }
        public AlObject Load(ObjectReference oref) => Objects.Load(oref);
        public string Get(ObjectReference oref) => Objects.Get(oref);
    }
}

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>The index node of the object a reference names.</summary>
        public ObjectSymbolIndexNode Pickup(ObjectReference oref) =>
            Lookup(oref).Select(Object).FirstOrDefault() ?? throw new KeyNotFoundException("No object " + oref.Format + " in the workspace.");
        public FSharpOption<ObjectSymbolIndexNode> TryPickup(ObjectReference oref) =>
            Lookup(oref).Select(Object).FirstOrDefault() is { } n ? FSharpOption<ObjectSymbolIndexNode>.Some(n) : null;
    }

    public sealed partial class ObjectSymbolIndexNode
    {
        /// <summary>True when the object's file has parse errors.</summary>
        public bool ParseError => CompilationUnit.HasException;
    }
}

namespace Vallavan.Syntax
{
    public sealed partial class AlObject
    {
        /// <summary>How the object is referenced by name.</summary>
        public ObjectReference Reference => NameReference;
        public AlObject NavObject => this;
    }
}
