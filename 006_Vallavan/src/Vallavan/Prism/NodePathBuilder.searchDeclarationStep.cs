using Microsoft.FSharp.Collections;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Semantics;

namespace Vallavan.Prism;

// The declaration steps a search result row shows under its object step (the text constant
// search's rows): the procedure or trigger that declares a local, then the declaration itself.
public static partial class NodePathBuilder
{
    /// <summary>
    /// The steps of a declaration path below its object, chained in order (the first step holds
    /// the others); declarations that have no step of their own are left out. Null when no
    /// declaration of the path has one.
    /// </summary>
    public static NodePathStepViewModel searchDeclarationStep(FSharpList<DeclarationReference> declarationPath, WorkspaceSymbolIndex index)
    {
        NodePathStepViewModel first = null;
        foreach (var declaration in declarationPath)
        {
            var local = declaration.Localize;
            var name = local.TryGetIdentifier is { } id ? id.Value.Name : null;
            NodePathStepViewModel step =
                local.IsProcedureDeclarationReference ? new ProcedureStepViewModel { SyntaxName = "Procedure", Name = name }
                : local.IsTriggerDeclarationReference ? new TriggerStepViewModel { SyntaxName = "Trigger", Name = name }
                : local.IsParameterDeclarationReference ? new VariableStepViewModel { SyntaxName = "Parameter", Name = name, IsLocal = true }
                : local.IsVariableDeclarationReference ? new VariableStepViewModel { SyntaxName = "Variable", Name = name, IsLocal = first != null }
                : null;
            if (step == null)
                continue;
            if (first == null)
                first = step;
            else
                first.AddLastInChain(step);
        }
        return first;
    }
}
