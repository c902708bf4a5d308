using System;

namespace Vallavan.Workspace
{
    /// <summary>
    /// A package file in the runtime package format: it holds compiled code and no symbols to
    /// read, so no module is read from it.
    /// </summary>
    [Serializable]
    public sealed class RuntimePackageFormatNotSupportedException : Exception
    {
        public RuntimePackageFormatNotSupportedException(string path)
            : base("The package " + path + " is a runtime package; its symbols cannot be read.")
        {
        }
    }
}
