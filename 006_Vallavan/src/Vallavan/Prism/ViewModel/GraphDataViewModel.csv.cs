using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

// A flow result node as the results' copy writes it: whether the search text matches it, and its
// CSV line.
public abstract partial class GraphDataViewModel
{
  /// <summary>Whether the node matches the search text: every node matches while there is none.</summary>
  public bool NormalMatch(FSharpOption<Regex> pattern) => pattern == null || NodeMatches(pattern.Value);

  /// <summary>
  /// The node as one CSV line: its label and its name (the object's name as a file name when
  /// runtimeObjectAsFileName, characters a file name cannot hold replaced by '_'); detailed adds the
  /// node's graph id and its link.
  /// </summary>
  public string ToCsvString(bool runtimeObjectAsFileName, bool detailed)
  {
    string name = this switch
    {
      GenericGraphDataViewModel generic => generic.Name ?? generic.FriendlyLabel,
      ObjectGraphDataViewModel obj => runtimeObjectAsFileName ? AsFileName(obj.Name) : obj.Name,
      ModuleGraphDataViewModel module => module.details.Publisher + " " + module.details.Name + " " + module.details.Version,
      _ => null,
    };
    var fields = new List<string> { Label.ToString(), name ?? "" };
    if (detailed)
    {
      fields.Add(Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
      fields.Add(Link.IsSome ? Link.Item.ToString() : "");
    }
    return string.Join(",", fields.Select(CsvField));
  }

  static string AsFileName(string name) =>
    name == null ? null : string.Concat(name.Select(c => Array.IndexOf(System.IO.Path.GetInvalidFileNameChars(), c) >= 0 ? '_' : c));

  /// <summary>A field in double quotes (a quote inside doubled) when it holds a comma, a quote or a line break.</summary>
  static string CsvField(string field) =>
    field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + field.Replace("\"", "\"\"") + "\"" : field;
}

/// <summary>The graph data a flow results forest holds.</summary>
public static class GraphDataForest
{
  /// <summary>
  /// The data of the forest's nodes the test accepts (given each node and its depth, roots at 0),
  /// depth first in order; visibleOnly leaves hidden nodes and what is under them out.
  /// </summary>
  public static IEnumerable<GraphDataViewModel> Collect(this ObservableForest forest, bool visibleOnly, Func<TreeNodeView<GraphDataViewModel>, int, bool> accept)
  {
    var result = new List<GraphDataViewModel>();
    void Visit(ObservableTreeNode node, int depth)
    {
      if (visibleOnly && !node.IsVisible)
        return;
      var view = new TreeNodeView<GraphDataViewModel>(node);
      if (view.HasData && accept(view, depth))
        result.Add(view.Data);
      foreach (var child in node.Children)
        Visit(child, depth + 1);
    }
    foreach (var root in forest.rootNodes)
      Visit(root, 0);
    return result;
  }
}
