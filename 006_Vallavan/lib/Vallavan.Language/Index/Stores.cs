using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index
{
    /// <summary>
    /// The objects of a workspace as source: an object's text (its file's text, which the object's
    /// positions are offsets in) and its parsed syntax.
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

        /// <summary>The object's source text: the text of the file it is read from, as the object's
        /// source view shows it.</summary>
        public string Get(ObjectReference oref) => File.ReadAllText(Node(oref).CompilationUnit.Filestamp.Path.Value);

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
        /// <summary>The object a reference names, as its module and name, when it is in the workspace.</summary>
        public FSharpOption<QualifiedObjectReference> TryPickup(ObjectReference oref) =>
            Lookup(oref).Select(Object).FirstOrDefault() is { } n ? FSharpOption<QualifiedObjectReference>.Some(n.QualifiedNameReference) : null;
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
