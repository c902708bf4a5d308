using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Core.DataStructures;
using Prism.Framework.Data.FileExplorer;
using Prism.Framework.Mvvm.Commands;
using Prism.Framework.Mvvm.Services;
using Prism.Framework.Mvvm.Validation;
using SharedResources;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.State;
using Vallavan.Prism.Fs.Syntax;
using Vallavan.Prism.Syntax;
using Vallavan.Prism.ViewModel.Repository;
using Vallavan.Prism.ViewModel.Structures;
using Vallavan.Prism.ViewModel.Tree;
using Vallavan.Symbols;
using Vallavan.Syntax;
using CommandManager = System.Windows.Input.CommandManager;

namespace Vallavan.Prism.ViewModel
{
  [CompilationMapping (SourceConstructFlags.Module)]
  public static class ObjectIndexTree
  {
    /// <summary>
    /// Recomputes visibility of a subtree from its leaves after filtering or edits.
    /// </summary>
    public static void refreshState (ObservableTreeNode root)
    {
      // if any leaf is visible, show and expand the row. When no leaf is visible any
      // more (e.g. the only matching symbol was deleted), hide the row itself too — otherwise
      // it stays on screen as a non-collapsible ghost with nothing under it.
      if (root.Leaves.Any (leaf => leaf.IsVisible))
      {
        // Expanding here keeps matching leaves in view once a filter reveals them.
        root.IsVisible = true;
        root.IsExpanded = true;
      }
      else
      {
        root.IsVisible = false;
        // For model nodes, climbs to the topmost ancestor whose children are all hidden and not
        // semantic result nodes, and hides it as well so no empty parent rows remain. Last throws
        // if FindAncestors yields nothing.
        if (root.Tag is ModelNodeTag) root.FindAncestors (n => n.Children.All (c => !c.IsVisible && (c.Tag is null || c.Tag is not SemanticViewResultNodeTag))).Last ().IsVisible = false;
      }
    }

    /// Does this (attached) node represent the given object-type bucket? `root` is the tree root.
    static bool isTypeNode (ObservableTreeNode root, ObservableTreeNode typeNode) => ReferenceEquals (root, typeNode);

  }

}
