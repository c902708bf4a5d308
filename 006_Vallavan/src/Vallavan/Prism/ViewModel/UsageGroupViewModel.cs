/*
 * A tree node that groups usages by the object that uses them and the declaration path inside it.
 * It exposes the module name, the formatted object and a path display as three levels, and sort
 * keys taken from the workspace symbols. The path display is built once per key and stored in a
 * dictionary passed in by the owner, so groups with equal keys reuse one element.
 */
namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

[Serializable]
public sealed class UsageGroupViewModel(
    // ReSharper disable once SuggestBaseTypeForParameter
    IWorkspaceService workspaceService,
    ImmutableArray<Semantics.DeclarationReference> declarationPath,
    UsageViewModel content,
    Dictionary<string, UIElement> cache,
    IWindowService xamlResources
): TreeNodeViewModel
{
    readonly Workspace.QualifiedObjectReference usageObjectRef;
    readonly int usageObject;
    readonly string usageObjectString = null!;
    readonly string declarationPathString = null!;

    /// <summary>
    /// Adds the content usage as this group's child node.
    /// </summary>
    public void Snapshot() => base.AddChild(content);

    public IWorkspaceService WorkspaceService => workspaceService;

    /// <summary>
    /// Sort key from the topological order of the module that holds the usage object.
    /// </summary>
    public int ModuleTopologicalSortOrder => workspaceService.Symbols.TopologicalSortOrder(
        workspaceService.Symbols.ModuleId(this.usageObject), null);

    public int ObjectType => (int)workspaceService.Symbols.Object(this.usageObject).ObjectType;
    public string ObjectName => Syntax.ReferenceExtensions.DisplayName(this.usageObjectRef.Object.Reference);

    public string Level0 => workspaceService.Symbols.Module(this.usageObject).Name;

    public string Level1 => workspaceService.Symbols.Format
        (this.usageObject, Syntax.ObjectReferenceFormat.Full);

    public UIElement Level2
    {
        get
        {
            // The key joins both strings with a bar, e.g. "Obj" and "A.B" give "Obj|A.B".
            var cacheKey = this.usageObjectString + '|' + this.declarationPathString;

            // On a miss the element is built and then added. Add cannot meet a duplicate here,
            // because the lookup just failed.
            if(cache.TryGetValue(cacheKey, out var result))
                return result;
            else
            {
                result = this.declarationPathUI();
                cache.Add(cacheKey, result);
                return result;
            }
        }
    }

    public UsageViewModel Content { get; } = content;

    public override bool IsSelectionEnabled => this.Content.IsSelectionEnabled;

    internal UIElement declarationPathUI()
    {
        var panel = new TextBlock();

        // The first path entry is skipped. A length of 1 shows "Ungrouped", a length of 3 shows
        // path[1] " - " path[2], and a length of 0 leaves the block empty.
        switch(declarationPath.Length)
        {
            case 1:
                panel.Inlines.Add(new Run("Ungrouped"));
                break;
            default:
                for(var i = 1; i < declarationPath.Length; ++i)
                {
                    panel.Inlines.AddRange(xamlResources.KeyReference(this, declarationPath[i]));

                    if(i != declarationPath.Length - 1)
                        panel.Inlines.Add(new Run(" - "));
                }
                break;
        }

        return panel;
    }
}
