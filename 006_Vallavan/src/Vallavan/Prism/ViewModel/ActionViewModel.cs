/*
 * Models one action node in a declaration tree, holding its type and display names plus lists of
 * property, trigger and child action view models. AddProperty, AddTrigger and AddAction append to
 * those lists and mark the node stale. Snapshot then calls Update, which rebuilds the node's
 * children as category groups. UIClone makes a copy that shares the same lists and the same link
 * and static-analysis values, optionally under a different object context.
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
    public sealed class ActionViewModel : DeclarationLinkableViewModel
    {
        internal string typeName;

        internal string displayName;

        internal IAppWorkspace context;

        internal List<PropertyViewModel> properties;

        internal List<TriggerViewModel> triggers;

        internal List<ActionViewModel> actions;

        internal ResolvedName resolvedName;

        /// <summary>
        /// True once Update has built the children from the current lists; each Add method resets
        /// it so that the next Snapshot rebuilds.
        /// </summary>
        internal bool cached;

        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            // The lists are assigned by reference, so the clone and this node share them and an
            // Add on either one changes both. cached is not copied and stays false, so the clone
            // builds its own children on its first Snapshot.
            var clone = new ActionViewModel
            {
                typeName = typeName, displayName = displayName, context = context, properties = properties,
                triggers = triggers, actions = actions, resolvedName = resolvedName,
            };
            // The element's own context is replaced when asked; link and static analysis carry over.
            ((ObjectElementViewModel) clone).context = replaceContextOpt != null ? replaceContextOpt.Value : ((ObjectElementViewModel) this).context;
            clone.Set(ref clone.link, link, nameof(Link));
            clone.Set(ref clone.staticAnalysis, staticAnalysis, nameof(StaticAnalysis));
            return clone;
        }

        public override string ExplorerName
        {
            get
            {
                return displayName;
            }
        }

        public string TypeName
        {
            get
            {
                return typeName;
            }
        }

        public bool IsSeparator
        {
            get
            {
                // A null, empty or whitespace-only type name counts as a separator, so "  " gives
                // true.
                return string.IsNullOrWhiteSpace(this.TypeName);
            }
        }

        public ResolvedName ResolvedName
        {
            get
            {
                return resolvedName;
            }
            set
            {
                resolvedName = value;
            }
        }

        /// <summary>
        /// Clears the children and adds up to three groups in a fixed order: Properties, Triggers,
        /// Actions, each only when its list is non-empty. With two properties, no triggers and one
        /// action, the node ends with two children: Properties holding two items and Actions
        /// holding one. cached is set even when all three lists are empty and no child is added.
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

            if (actions.Count > 0)
            {
                var actionCategoryTemp = new SuperViewModel(context, "Actions");
                svm = actionCategoryTemp;
                foreach (ActionViewModel action in actions)
                {
                    svm.AddChild(action);
                }

                this.AddChild(svm);
            }

            cached = true;

        }

        /// <summary>
        /// Rebuilds only when an Add call, or a fresh clone, left the node stale; otherwise the
        /// existing children stay as they are.
        /// </summary>
        public void Snapshot()
        {
            if (!cached)
            {
                this.Update();
            }
        }

        public string Name
        {
            get
            {
                return displayName;
            }
        }

        /// <summary>
        /// The new property reaches the tree only through the next Snapshot, not through this call.
        /// </summary>
        public void AddProperty(PropertyViewModel property)
        {
            this.properties.Add(property);
            cached = false;
        }

        public void AddTrigger(TriggerViewModel trigger)
        {
            this.triggers.Add(trigger);
            cached = false;
        }

        public void AddAction(ActionViewModel action)
        {
            this.actions.Add(action);
            cached = false;
        }
    }

}
