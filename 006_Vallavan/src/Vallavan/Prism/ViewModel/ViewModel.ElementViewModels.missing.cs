namespace Vallavan.Prism.ViewModel
{
    // The rebuilding of the children of an enum value and of a .NET assembly, which the object page
    // asks for when it adds them.

    public sealed partial class EnumValueViewModel
    {
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.cached = true;
        }

        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }
    }

    public sealed partial class DotNetAssemblyViewModel
    {
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.dotNetTypes);
            this.cached = true;
        }

        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }
    }
}
