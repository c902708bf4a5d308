namespace Vallavan.Workspace
{
    /// <summary>
    /// The platform's well-known modules, by the ids their manifests (app.json) give them: the
    /// module views rank and group a workspace's modules by them (System, the System Application,
    /// the Base Application and the Application that bundles them).
    /// </summary>
    public static class Modules
    {
        public static class System
        {
            public static readonly global::System.Guid Id = new("8874ed3a-0643-4247-9ced-7a7002f7135d");
        }

        public static class SystemApplication
        {
            public static readonly global::System.Guid Id = new("63ca2fa4-4f03-4f2b-a480-172fef340d3f");
        }

        public static class BaseApplication
        {
            public static readonly global::System.Guid Id = new("437dbf0e-84ff-417a-965d-ed2bb9650972");
        }

        public static class Application
        {
            public static readonly global::System.Guid Id = new("c1335042-3002-4257-bf8a-75c898ccb1b8");
        }

        /// <summary>
        /// The module that stands for no app of its own (the all-zero id an empty module has): the
        /// module views draw it for requirements that no real module puts.
        /// </summary>
        public static class Artificial
        {
            public static readonly global::System.Guid Id = global::System.Guid.Empty;
        }
    }
}
