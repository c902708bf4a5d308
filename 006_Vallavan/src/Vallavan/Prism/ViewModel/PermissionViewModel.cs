/*
 * Tree node for one permission entry: an object type and number, the permissions text, and a
 * prebuilt description element. PermissionDescription is computed from the permissions text on
 * every read through WorkspaceViewModel, and ToolTipLabel returns null.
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
using static Vallavan.Syntax.Extensions;
using System;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed class PermissionViewModel : TreeNodeViewModel
    {
        internal string permissions;

        internal Identifier objectTypeId;

        internal int objectNumber;

        internal ViewUI objectDescriptionUI;

        public string ObjectType
        {
            get
            {
                return objectTypeId.Value();
            }
        }

        public int ObjectNumber
        {
            get
            {
                return objectNumber;
            }
        }

        public string Permissions
        {
            get
            {
                return permissions;
            }
        }

        public UIElement ObjectDescriptionUI
        {
            get
            {
                return objectDescriptionUI.Value;
            }
        }

        /// <summary>
        /// Nothing is cached here: each read calls the workspace helper again with the current
        /// permissions string.
        /// </summary>
        public string PermissionDescription
        {
            get
            {
                return WorkspaceViewModel.PermissionDescription(permissions);
            }
        }

        /// <summary>
        /// The default value of a string is null, so this node supplies no tooltip label text.
        /// </summary>
        public override string ToolTipLabel
        {
            get
            {
                return default;
            }
        }
    }

}
