/*
 * Declaration view model for a named XmlPort event. Its UIClone builds a copy that can be placed
 * under another ObjectContextViewModel.
 */
namespace Vallavan.Prism.ViewModel
{
    using Vallavan.Index;
    using Vallavan.NavAdapter;
    using Vallavan.Semantics;
    using System;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm;

    [Serializable]
    public sealed class XmlPortEventViewModel : DeclarationLinkableViewModel
    {
        internal string name;

        /// <summary>
        /// A null replaceContextOpt is F# None, so the clone keeps this instance's context; a Some
        /// value supplies the new one.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            // The name is copied in the initializer, directly into the field.
            var clone = new XmlPortEventViewModel { name = name };
            // The element's own context is replaced when asked; link and static analysis carry over.
            ((ObjectElementViewModel) clone).context = replaceContextOpt != null ? replaceContextOpt.Value : ((ObjectElementViewModel) this).context;
            // Link and static analysis are copied through Set under their property names.
            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));
            return clone;
        }
    }
}
