using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    /// <summary>What a module's compilation units were read from: AL source (tag 0), only the symbols of a package without its source (1), or its symbols (2).</summary>
    [Serializable]
    public sealed class CompilationUnitTypeUsage : IEquatable<CompilationUnitTypeUsage>
    {
        CompilationUnitTypeUsage(int tag) => Tag = tag;

        public int Tag { get; }

        public static CompilationUnitTypeUsage Source { get; } = new(0);
        public static CompilationUnitTypeUsage OnlySymbolDetached { get; } = new(1);
        public static CompilationUnitTypeUsage Symbol { get; } = new(2);

        public bool IsSource => Tag == 0;
        public bool IsOnlySymbolDetached => Tag == 1;
        public bool IsSymbol => Tag == 2;

        public bool Equals(CompilationUnitTypeUsage other) => other is not null && other.Tag == Tag;
        public override bool Equals(object obj) => obj is CompilationUnitTypeUsage other && Equals(other);
        public override int GetHashCode() => Tag;
        public override string ToString() => Tag switch { 0 => "Source", 1 => "OnlySymbolDetached", _ => "Symbol" };
    }

    /// <summary>The part of the symbol index one module holds: the module and what its compilation units were read from (None: it has none).</summary>
    [Serializable]
    public sealed record ModuleSymbolIndex(Module Module, FSharpOption<CompilationUnitTypeUsage> CompilationUnitTypeUsage);

    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>
        /// The module's part of the index, when the module is in it. The index reads the modules'
        /// AL files (LoadFolder), so a module with compilation units has them from source.
        /// </summary>
        public FSharpValueOption<ModuleSymbolIndex> FindModuleScope(Guid moduleId)
        {
            if (!modules.TryGetValue(moduleId, out var module)) return FSharpValueOption<ModuleSymbolIndex>.ValueNone;
            var usage = compilationUnits.Any(u => u.ModuleId == moduleId) ? FSharpOption<CompilationUnitTypeUsage>.Some(CompilationUnitTypeUsage.Source) : null;
            return FSharpValueOption<ModuleSymbolIndex>.NewValueSome(new ModuleSymbolIndex(module, usage));
        }

        /// <summary>Whether exactly one object of the workspace answers the reference.</summary>
        public bool HasObject(QualifiedObjectReference qoref) => TryExactlyOneObjectSymbol(qoref).IsSome;

        /// <summary>The folders the index was loaded from (LoadFolders fills them; an index made from sources alone has none).</summary>
        internal readonly List<string> folders = new();

        /// <summary>The workspace's files (its folder's, and its folders' wherever they are), read only.</summary>
        public IFileProvider FileProvider =>
            new PhysicalFileProvider(PhysicalFileProviderOptions.Create(FilePath.New(WorkspacePath ?? ""), folders, Serilog.Log.Logger, ListModule.OfArray(new[] { AccessControl.Read })));
    }
}
