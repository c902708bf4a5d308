namespace Vallavan.Workspace
{
    /// <summary>
    /// A NAV adapter as a mirror names it (Mirror.NavAdapter, the name NavAdapterFactory.Create
    /// chooses the adapter by): the 2013 and 2015 database adapters, and the test adapter.
    /// </summary>
    [System.Serializable]
    public sealed record NavAdapterDescriptor(string Name)
    {
        public static NavAdapterDescriptor Nav2013Adapter { get; } = new("Nav2013Adapter");

        public static NavAdapterDescriptor Nav2015Adapter { get; } = new("Nav2015Adapter");

        public static NavAdapterDescriptor TestAdapter { get; } = new("TestAdapter");

        public override string ToString() => this.Name;
    }
}
