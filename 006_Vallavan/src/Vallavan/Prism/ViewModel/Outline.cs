/*
 * Defines step view models for a node path, each exposing the SyntaxName label for its step. The
 * type-definition step and the plain property step return the pretty-printed Type or Property
 * outline node name unchanged. The root, link, calc-formula, page-field-reference, order-by, view
 * and field-list steps pass their own tag and the workspace to Developer.Append together with the
 * Property name, so their labels can differ from the plain one. Each getter fails through FailInit
 * while initState is below 1.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism;
using Vallavan.Prism.Reporting;
using Vallavan.Semantics;
using Vallavan.Syntax;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
#nullable disable

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class TypeDefinitionStepViewModel : NodePathStepViewModel
{
    internal IWorkspaceService workspace;

    internal TypeDefinition typeDef;

    internal Vallavan.Semantics.NodePath nodePath;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // Both options are passed explicitly as Some, with true for the first and false for
            // the second; the property steps below use the same pair, so all labels are formatted
            // alike.
            return OutlineNodeTypes.Type.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class RootPropertyStepViewModel : PropertyStepViewModelBase
{
    internal IWorkspaceService workspace;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // Unlike PropertyStepViewModel, this step hands the tag "Root" and its workspace to
            // Developer.Append, so the result depends on that call and not just on the Property
            // name.
            return Developer.Append("Root", workspace, OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false)));
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class PropertyStepViewModel : PropertyStepViewModelBase
{
    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // No workspace is held here, so this label is always just the pretty-printed Property
            // name.
            return OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class LinkPropertyStepViewModel : PropertyStepViewModelBase
{
    internal IWorkspaceService workspace;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // This is the same pattern as the root step, with the tag "Link".
            return Developer.Append("Link", workspace, OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false)));
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class CalcFormulaPropertyStepViewModel : PropertyStepViewModelBase
{
    internal IWorkspaceService workspace;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // This uses the tag "CalcFormula" with the same workspace-dependent Append.
            return Developer.Append("CalcFormula", workspace, OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false)));
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class PageFieldReferencePropertyStepViewModel : PropertyStepViewModelBase
{
    internal IWorkspaceService workspace;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // This uses the tag "PageFieldReference"; each tag string is passed as written to
            // Developer.Append.
            return Developer.Append("PageFieldReference", workspace, OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false)));
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class OrderByPropertyStepViewModel : PropertyStepViewModelBase
{
    internal IWorkspaceService workspace;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // This uses the tag "OrderBy".
            return Developer.Append("OrderBy", workspace, OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false)));
        }
    }
}

/// <summary>
/// Not sealed, unlike the other steps here, so a subclass may override SyntaxName again.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class ViewPropertyStepViewModel : PropertyStepViewModelBase
{
    internal IWorkspaceService workspace;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // This uses the tag "View".
            return Developer.Append("View", workspace, OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false)));
        }
    }
}

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class FieldListPropertyStepViewModel : PropertyStepViewModelBase
{
    internal IWorkspaceService workspace;

    internal int initState;

    public override string SyntaxName
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // This uses the tag "FieldList".
            return Developer.Append("FieldList", workspace, OutlineNodeTypes.Property.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false)));
        }
    }
}
