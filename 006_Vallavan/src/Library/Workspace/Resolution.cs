using System;
using Microsoft.FSharp.Collections;

namespace Vallavan.Workspace
{
    /// <summary>What made one step of a workspace's module resolution: a workspace module, a
    /// package module, or a dependency no app.json lists.</summary>
    [Serializable]
    public abstract class WorkspaceResolutionEvent
    {
        public static class Tags
        {
            public const int Intrinsic = 0;
            public const int Dependency = 1;
            public const int DependencyMagic = 2;
        }
        private protected WorkspaceResolutionEvent() { }
        public abstract int Tag { get; }
        public static WorkspaceResolutionEvent NewIntrinsic(WorkspaceDiscovery item) => new Intrinsic(item);
        public static WorkspaceResolutionEvent NewDependency(WorkspaceDiscovery item) => new Dependency(item);
        public static WorkspaceResolutionEvent NewDependencyMagic(Vallavan.Workspace.DependencyMagic item) => new DependencyMagic(item);

        [Serializable]
        public sealed class Intrinsic : WorkspaceResolutionEvent
        {
            internal Intrinsic(WorkspaceDiscovery item) { Item = item; }
            public WorkspaceDiscovery Item { get; }
            public override int Tag => Tags.Intrinsic;
        }

        [Serializable]
        public sealed class Dependency : WorkspaceResolutionEvent
        {
            internal Dependency(WorkspaceDiscovery item) { Item = item; }
            public WorkspaceDiscovery Item { get; }
            public override int Tag => Tags.Dependency;
        }

        [Serializable]
        public sealed class DependencyMagic : WorkspaceResolutionEvent
        {
            internal DependencyMagic(Vallavan.Workspace.DependencyMagic item) { Item = item; }
            public Vallavan.Workspace.DependencyMagic Item { get; }
            public override int Tag => Tags.DependencyMagic;
        }
    }

    /// <summary>One step of a workspace's module resolution: what the step took in, and the status
    /// of each required module after it.</summary>
    [Serializable]
    public sealed record WorkspaceResolutionStep(FSharpMap<ModuleRef, RequiredModuleStatus> State, WorkspaceResolutionEvent Event);
}
