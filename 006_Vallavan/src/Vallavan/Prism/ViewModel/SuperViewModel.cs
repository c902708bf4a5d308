namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object
{
    using Vallavan.Prism.ViewModel;
    using System;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm;
    using Vallavan.Prism.Mvvm.ViewModels.Tree;

                                                                            /* a master-table datum since
                                                                            it relies on client assemblies
                                                                            for XmlNames */

    [Serializable]
    public sealed class SuperViewModel : TreeNodeViewModel
    {
        internal string name;

        public SuperViewModel()
        {
        }

        /// <summary>A heading node under an explorer entry of the workspace.</summary>
        public SuperViewModel(IAppWorkspace context, string name)
        {
            this.name = name;
        }

        /// <summary>The group's heading.</summary>
        public string Name
        {
            get => name;
            set => Set(ref name, value, nameof(Name));
        }
    }
}
