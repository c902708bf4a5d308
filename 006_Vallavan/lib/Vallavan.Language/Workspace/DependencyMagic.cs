using Microsoft.FSharp.Core;

namespace Vallavan.Workspace
{
    /// <summary>Why a module depends on another without app.json listing it: the platform's system
    /// modules, the application (the `application` property), or a dependency propagated from a
    /// dependency that propagates its own.</summary>
    [Serializable]
    public sealed class DependencyMagic : IEquatable<DependencyMagic>, IComparable<DependencyMagic>, IComparable
    {
        public static class Tags
        {
            public const int System = 0;
            public const int Application = 1;
            public const int Propagated = 2;
        }
        DependencyMagic(int tag) { Tag = tag; }
        public int Tag { get; }
        public static DependencyMagic System { get; } = new(Tags.System);
        public static DependencyMagic Application { get; } = new(Tags.Application);
        public static DependencyMagic Propagated { get; } = new(Tags.Propagated);
        public bool IsSystem => Tag == Tags.System;
        public bool IsApplication => Tag == Tags.Application;
        public bool IsPropagated => Tag == Tags.Propagated;
        public bool Equals(DependencyMagic other) => other is not null && other.Tag == Tag;
        public override bool Equals(object obj) => obj is DependencyMagic other && Equals(other);
        public override int GetHashCode() => Tag;
        public int CompareTo(DependencyMagic other) => other is null ? 1 : Tag.CompareTo(other.Tag);
        public int CompareTo(object obj) => CompareTo(obj as DependencyMagic);
        public override string ToString() => Tag switch { Tags.System => "System", Tags.Application => "Application", _ => "Propagated" };
    }

    public sealed partial record ModuleDependency
    {
        /// <summary>Why the dependency is there when app.json does not list it; None for a listed one.</summary>
        public FSharpOption<DependencyMagic> Magic { get; init; }

        /// <summary>The lowest version the dependency accepts, where app.json gives one apart from its version.</summary>
        public FSharpOption<Version> MinVersion { get; init; }

        /// <summary>The dependency's compatibility id, where app.json gives one.</summary>
        public FSharpOption<string> CompatibilityId { get; init; }
    }
}
