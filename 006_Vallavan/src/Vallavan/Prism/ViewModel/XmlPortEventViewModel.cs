namespace Vallavan.Prism.ViewModel
{
    using Vallavan.Index;
    using Vallavan.NavAdapter;
    using Vallavan.Semantics;
    using System;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm;
    using Vallavan.Prism.Model;

    /// <summary>
    /// Declaration-linkable node for an XmlPort event, identified by its name.
    /// </summary>
    [Serializable]
    public sealed class XmlPortEventViewModel : DeclarationLinkableViewModel
    {
        internal string name;
    }
}
