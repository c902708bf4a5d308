using System;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>The role of a module in a workspace, as its graph card and the module page show it.</summary>
    public enum ModuleRoleKind { Platform, System, Base, BaseApplication, Application, App, Test, Standard, Other }
}

namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph
{
    /// <summary>Which dependencies of the selected module the module graph emphasizes: those the
    /// selected module has, those others have on it, or both.</summary>
    [Serializable]
    public sealed class RelationalEmphasis : IEquatable<RelationalEmphasis>
    {
        public static class Tags
        {
            public const int DependsOnlyOnSelected = 0;
            public const int DependsOnOnlySelected = 1;
            public const int DependsOnSelectedOrOn = 2;
        }
        RelationalEmphasis(int tag) { Tag = tag; }
        public int Tag { get; }
        public static RelationalEmphasis DependsOnlyOnSelected { get; } = new(Tags.DependsOnlyOnSelected);
        public static RelationalEmphasis DependsOnOnlySelected { get; } = new(Tags.DependsOnOnlySelected);
        public static RelationalEmphasis DependsOnSelectedOrOn { get; } = new(Tags.DependsOnSelectedOrOn);
        public bool IsDependsOnlyOnSelected => Tag == Tags.DependsOnlyOnSelected;
        public bool IsDependsOnOnlySelected => Tag == Tags.DependsOnOnlySelected;
        public bool IsDependsOnSelectedOrOn => Tag == Tags.DependsOnSelectedOrOn;
        public bool Equals(RelationalEmphasis other) => other is not null && other.Tag == Tag;
        public override bool Equals(object obj) => obj is RelationalEmphasis other && Equals(other);
        public override int GetHashCode() => Tag;
    }
}
