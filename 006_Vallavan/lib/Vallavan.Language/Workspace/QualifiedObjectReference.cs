using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Workspace
{
    /// <summary>An object reference within a module: the module's id and the object's reference.</summary>
    [Serializable]
    public sealed class QualifiedObjectReference : IEquatable<QualifiedObjectReference>, IComparable<QualifiedObjectReference>, IComparable
    {
        public Guid Module { get; }
        public ObjectReference Object { get; }

        public QualifiedObjectReference(Guid module, ObjectReference @object)
        {
            Module = module;
            Object = @object;
        }

        /// <summary>"Table "My Customer"": the reference as AL writes it, names quoted where needed.</summary>
        public string FormatQuoted => Object.Format;
        public string Format => Object.Format;

        public bool Equals(QualifiedObjectReference other) => other is not null && Module == other.Module && Object.Equals(other.Object);
        public override bool Equals(object obj) => Equals(obj as QualifiedObjectReference);
        public override int GetHashCode() => HashCode.Combine(Module, Object);
        public int CompareTo(QualifiedObjectReference other)
        {
            if (other is null) return 1;
            int r = Module.CompareTo(other.Module);
            return r != 0 ? r : Object.CompareTo(other.Object);
        }
        int IComparable.CompareTo(object obj) => CompareTo(obj as QualifiedObjectReference);
        public override string ToString() => Object.Format;
    }

    /// <summary>One object of a compilation unit: its symbol in the index, how it is referenced by
    /// name and where it starts and stops in the file.</summary>
    [Serializable]
    public sealed record AlObjectInfo(int ObjectSymbol, ObjectReference NameReference, Position StartPosition, Position StopPosition, Filestamp Filestamp);

    /// <summary>A source file as the index saw it: its path and when it was last written.</summary>
    [Serializable]
    public sealed record Filestamp(FilePath Path, DateTime LastWriteTimeUtc)
    {
        /// <summary>The file on disk, when the unit was read from one.</summary>
        public FSharpOption<FilePath> PhysicalPath => Path.IsEmpty ? null : FSharpOption<FilePath>.Some(Path);
    }

    /// <summary>Where a compilation unit comes from: a source file of the workspace (Static), or a
    /// symbol package's reference or one of its objects.</summary>
    [Serializable]
    public sealed class CompilationUnitType : IEquatable<CompilationUnitType>
    {
        public static class Tags
        {
            public const int Static = 0;
            public const int SymbolReference = 1;
            public const int SymbolReferenceObject = 2;
        }
        CompilationUnitType(int tag) { Tag = tag; }
        public int Tag { get; }
        public static CompilationUnitType Static { get; } = new(Tags.Static);
        public static CompilationUnitType SymbolReference { get; } = new(Tags.SymbolReference);
        public static CompilationUnitType SymbolReferenceObject { get; } = new(Tags.SymbolReferenceObject);
        public bool IsStatic => Tag == Tags.Static;
        public bool IsSymbolReference => Tag == Tags.SymbolReference;
        public bool IsSymbolReferenceObject => Tag == Tags.SymbolReferenceObject;
        public bool Equals(CompilationUnitType other) => other is not null && other.Tag == Tag;
        public override bool Equals(object obj) => Equals(obj as CompilationUnitType);
        public override int GetHashCode() => Tag;
        public override string ToString() => Tag switch { Tags.Static => "Static", Tags.SymbolReference => "SymbolReference", _ => "SymbolReferenceObject" };
    }

    /// <summary>The file a module is described by (its app.json), as last read.</summary>
    [Serializable]
    public sealed record ModuleFile(Guid ModuleId, Filestamp Filestamp);

    /// <summary>A file of a module and what reading it gave: its compilation unit, or the exception
    /// that stopped it from being read.</summary>
    [Serializable]
    public sealed record CompilationUnitFile(Guid ModuleId, Filestamp Filestamp, FSharpResult<CompilationUnitInfo, Exception> CompilationUnit, CompilationUnitType Type);

    /// <summary>A parsed source file in a module: its objects, namespace and parse diagnostics.</summary>
    [Serializable]
    public sealed class CompilationUnitInfo
    {
        public Guid ModuleId { get; init; }
        public Filestamp Filestamp { get; init; }
        /// <summary>The namespace the file declares (none for the global namespace).</summary>
        public FSharpOption<NamespaceName> Namespace { get; init; }
        public FSharpList<NamespaceName> Usings { get; init; } = FSharpList<NamespaceName>.Empty;
        public CompilationUnitType Kind { get; init; } = CompilationUnitType.Static;
        public FSharpList<AlObjectInfo> AlObjects { get; init; } = FSharpList<AlObjectInfo>.Empty;
        public FSharpList<AlObjectInfo> ALObjects => AlObjects;
        public ImmutableArray<ParseDiagnostic> Diagnostics { get; init; } = ImmutableArray<ParseDiagnostic>.Empty;
        /// <summary>The exception that stopped the file from being read, if one did.</summary>
        public FSharpOption<Exception> Exception { get; init; }

        public int ErrorCount => Diagnostics.Count(d => d.IsError);
        /// <summary>True when the file could not be read, or parsed with errors.</summary>
        public bool HasException => Exception != null || ErrorCount > 0;

        /// <summary>True when the file's path or one of its diagnostics contains the filter text.</summary>
        public bool Matches(string filter) =>
            string.IsNullOrEmpty(filter)
            || (Filestamp?.Path.Value ?? "").Contains(filter, StringComparison.OrdinalIgnoreCase)
            || Diagnostics.Any(d => d.Message.Contains(filter, StringComparison.OrdinalIgnoreCase) || d.Id.Contains(filter, StringComparison.OrdinalIgnoreCase));

        public override string ToString() => Filestamp?.Path.Value ?? "";
    }
}
