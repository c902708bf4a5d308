/*
 * Carries one dependency-view option, whether empty columns are shown; the property is write-only
 * and hands each new value, with its property name, to the base ViewModel's Set helper.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class DependencyViewSettingsViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal bool areEmptyDependencyViewColumnsShown;

        public bool AreEmptyDependencyViewColumnsShown
        {
            set
            {
                this.Set(ref areEmptyDependencyViewColumnsShown, value, "AreEmptyDependencyViewColumnsShown");
            }
        }
    }
}
