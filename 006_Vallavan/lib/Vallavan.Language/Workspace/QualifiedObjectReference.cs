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
    public sealed record AlObjectInfo(int ObjectSymbol, ObjectReference NameReference, Position StartPosition, Position StopPosition, CompilationUnitFile Filestamp);

    /// <summary>A source file as the index saw it: its path and when it was last written.</summary>
    [Serializable]
    public sealed record CompilationUnitFile(FilePath Path, DateTime LastWriteTimeUtc)
    {
        /// <summary>The file on disk, when the unit was read from one.</summary>
        public FSharpOption<FilePath> PhysicalPath => Path.IsEmpty ? null : FSharpOption<FilePath>.Some(Path);
    }

    /// <summary>A parsed source file in a module: its objects, namespace and parse diagnostics.</summary>
    [Serializable]
    public sealed class CompilationUnitInfo
    {
        public Guid ModuleId { get; init; }
        public CompilationUnitFile Filestamp { get; init; }
        public NamespaceName Namespace { get; init; } = NamespaceName.Global;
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
