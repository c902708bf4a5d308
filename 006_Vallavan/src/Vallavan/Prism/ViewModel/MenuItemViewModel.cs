/*
 * Models one menu item node with lists of property, trigger and sub-item view models. Update turns
 * these lists into Properties, Triggers and Menu Items groups in that order, each only when its
 * list is non-empty. UIClone makes a copy that shares those lists and carries over the link and
 * static analysis, optionally under another object context.
 */
#pragma warning disable CS3001
#pragma warning disable CS3002
#pragma warning disable CS3003
#pragma warning disable CS3008
#pragma warning disable CS3009
#pragma warning disable CS3024
#pragma warning disable CS3028
#pragma warning disable CS3054
using Vallavan.Prism;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;
using System;
using System.Windows;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Documents;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
    [Serializable]
    public sealed class MenuItemViewModel : DeclarationLinkableViewModel
    {
        internal bool isSeparator;

        internal IAppWorkspace context;

        internal List<PropertyViewModel> properties;

        internal List<TriggerViewModel> triggers;

        /// <summary>
        /// Child menu items shown under the Menu Items group; each one is a MenuItemViewModel with
        /// its own lists.
        /// </summary>
        internal List<MenuItemViewModel> subitems;

        internal bool cached;

        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            // The lists are shared by reference with this node, and cached is not copied, so the
            // clone starts stale and has no rebuilt children.
            var clone = new MenuItemViewModel
            {
                isSeparator = isSeparator, context = context, properties = properties, triggers = triggers, subitems = subitems,
            };
            // The element's own context is replaced when asked; link and static analysis carry over.
            ((ObjectElementViewModel) clone).context = replaceContextOpt != null ? replaceContextOpt.Value : ((ObjectElementViewModel) this).context;
            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));
            return clone;
        }

        /// <summary>
        /// An item with one trigger and three sub-items ends with a Triggers group of one and a
        /// Menu Items group of three. An item whose lists are all empty ends with no children.
        /// cached is set in every case.
        /// </summary>
        internal void Update()
        {
            ClearChildren();

            SuperViewModel svm;
            if (properties.Count > 0)
            {
                var propertyCategoryTemp = new SuperViewModel(context, "Properties");
                svm = propertyCategoryTemp;
                foreach (PropertyViewModel property in properties)
                {
                    svm.AddChild(property);
                }

                this.AddChild(svm);
            }

            if (triggers.Count > 0)
            {
                var triggerCategoryTemp = new SuperViewModel(context, "Triggers");
                svm = triggerCategoryTemp;
                foreach (TriggerViewModel trigger in triggers)
                {
                    svm.AddChild(trigger);
                }

                this.AddChild(svm);
            }

            if (subitems.Count > 0)
            {
                var actionCategoryTemp = new SuperViewModel(context, "Menu Items");
                svm = actionCategoryTemp;
                foreach (MenuItemViewModel subitem in subitems)
                {
                    svm.AddChild(subitem);
                }

                this.AddChild(svm);
            }

            cached = true;

        }
    }

}
