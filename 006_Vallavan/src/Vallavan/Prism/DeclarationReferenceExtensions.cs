/*
 * Styles WPF text runs that show references to declarations and builds the panel that describes
 * one of them. The five-parameter Skin attaches an async tooltip from the workspace service and
 * then hands colouring to the three-parameter Skin. For resolvable references it also routes left
 * clicks to OpenDeclaration through an Rx subscription, which the context holds so it can be
 * disposed. The colouring overload picks one code element per reference kind, but a temporary
 * record type or a forced flag overrides every kind. SkinScope builds a StackPanel with a header,
 * the name, a documentation link, notes on a secondary reference and a module descriptor, using
 * empty text rows as spacers.
 */
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Vallavan.Index;
using Vallavan.Semantics.ScopeModule;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using static Vallavan.Semantics.SemanticAnalysis;
using System.Windows.Controls;
using System.Reactive.Linq;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

using CodeElement = Skin.Code.TextElement;
using HeaderElement = Skin.Header.TextElement;

public static partial class DeclarationReferenceExtensions
{
    /// <summary>
    /// Entry point for a run that should be interactive; sourceLink and secondaryDeclRef are passed
    /// through to navigation and the tooltip request, and navigate only matters when it is
    /// explicitly false.
    /// </summary>
    public static void Skin(
        DeclarationReference @this, 
        IWorkspaceService context, 
        Run run, 
        FSharpOption<Link> sourceLink = null, 
        FSharpOption<DeclarationReference> secondaryDeclRef = null, 
        FSharpOption<bool> navigate = null)
    {
        // The tooltip is attached to every reference, resolvable or not, and the secondary
        // reference goes with the declaration UI request.
        run.ToolTip = new AsyncValueViewModel(
            context.GetDeclarationUiAsync(@this, secondaryDeclRef, null));

        // ValueNone means the emphasized style is used only when the reference itself is a
        // temporary record type, never because a caller forced it.
        Skin(@this, run, FSharpValueOption<bool>.ValueNone);

        // The pattern is true when navigate is null (omitted) or Some(true); only Some(false)
        // turns off the hand cursor and the click subscription.
        if (@this.IsResolvable && navigate is not { Value: false })
        {
            run.Cursor = Cursors.Hand;

            // The context manages the subscription so it can be disposed on navigation
            context.ManageCurrentObjectResource(
                Observable
                    .FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
                        callback => (_, eventArgs) => callback(eventArgs),
                        eventDelegate => run.MouseLeftButtonUp += eventDelegate,
                        eventDelegate => run.MouseLeftButtonUp -= eventDelegate)
                    .Subscribe(new Action<MouseButtonEventArgs>(eventArgs => OpenDeclaration(@this, sourceLink, context, eventArgs))));
        }
    }

    /// <summary>
    /// Applies exactly one code element to the run, or none for a None reference; a
    /// forceTemporaryTable of ValueSome(true) forces the emphasized style, while ValueNone or
    /// ValueSome(false) fall through to the kind-based choice.
    /// </summary>
    public static void Skin(
        DeclarationReference @this, 
        Run run,
        FSharpValueOption<bool> forceTemporaryTable)
    {
        if (@this.IsTemporaryRecordType || (forceTemporaryTable.IsValueSome && forceTemporaryTable.Item))
        {
            // The early return keeps the kind-based colouring below from overwriting the
            // emphasized style.
            SkinTypeExtensions.Apply(run, CodeElement.Emphasized);
            return;
        }

        // The switch matches the Localize result, not @this, so the kind tests below apply to that
        // value.
        var memberReference = @this.Localize;

        // Typed cases come first because their payloads are read; the later property patterns only
        // test the kind, and the first matching case wins.
        switch (memberReference)
        {
            case DeclarationReference.VariableDeclarationReference variableDeclarationReference:
                // Item2.IsLocal alone decides between local and global colouring.
                SkinTypeExtensions.Apply(
                    run,
                    variableDeclarationReference.Item2.IsLocal ? CodeElement.LocalVariable : CodeElement.GlobalVariable);
                break;

            case DeclarationReference.DataTypeDeclarationReference dataTypeDeclarationReference:
                // A data type reference whose Item2 has a value is coloured as a member reference;
                // without one it is a plain data type.
                SkinTypeExtensions.Apply(
                    run,
                    dataTypeDeclarationReference.Item2.IsValueSome ? CodeElement.MemberReference : CodeElement.DataType);
                break;

            case DeclarationReference.BuiltInFunctionDeclarationReference functionDeclarationReference:
                {
                    var builtInFunctionSyntax = functionDeclarationReference.Item1;
                    var declaringScope = functionDeclarationReference.Item2;

                    // A null scope means the function has no declaring scope; "Commit" is compared
                    // ignoring case, so "COMMIT" and "commit" both get the Commit style and every
                    // other name gets BuiltInFunction.
                    if (declaringScope is null)
                    {
                        if (string.Equals(builtInFunctionSyntax.Name, "Commit", StringComparison.OrdinalIgnoreCase))
                            SkinTypeExtensions.Apply(run, CodeElement.Commit);
                        else
                            SkinTypeExtensions.Apply(run, CodeElement.BuiltInFunction);
                        break;
                    }

                    // Record methods are coloured by the permission they require
                    var typeDefinition = declaringScope.Value.TryGetTypeDefinition;
                    // Record colouring needs three things: a type definition, an object reference
                    // of type Table, and a Rimd value on the function; if any one is missing, the
                    // function falls back to Method.
                    if (typeDefinition is not null)
                    {
                        var objectReference = Vallavan.Syntax.Extensions.TryObjectReference(typeDefinition.Value);
                        if (objectReference.IsValueSome
                            && objectReference.Item.Type == ObjectType.Table
                            && builtInFunctionSyntax.Rimd is not null)
                        {
                            // Read, Modify and Delete each have their own style; any other tag
                            // gets RecordInsert.
                            switch (builtInFunctionSyntax.Rimd.Value.Tag)
                            {
                                case Rimd.Tags.Read:
                                    SkinTypeExtensions.Apply(run, CodeElement.RecordRead);
                                    break;
                                case Rimd.Tags.Modify:
                                    SkinTypeExtensions.Apply(run, CodeElement.RecordModify);
                                    break;
                                case Rimd.Tags.Delete:
                                    SkinTypeExtensions.Apply(run, CodeElement.RecordDelete);
                                    break;
                                default:
                                    SkinTypeExtensions.Apply(run, CodeElement.RecordInsert);
                                    break;
                            }
                            // Leaving the switch here keeps the Method fallback below from
                            // replacing the record colour.
                            break;
                        }
                    }

                    // Reached when a declaring scope exists but the table-with-Rimd test failed.
                    SkinTypeExtensions.Apply(run, CodeElement.Method);
                }
                break;

            case DeclarationReference.UnresolvableReference:
                SkinTypeExtensions.Apply(run, CodeElement.Unresolvable);
                break;

            // A None reference leaves the run's current styling untouched.
            case { IsNoneDeclarationReference: true }:
                break;

            case { IsParameterDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.Parameter);
                break;

            case { IsReturnValueDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.ReturnValue);
                break;

            case { IsProcedureDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.Procedure);
                break;

            case { IsFieldDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.Field);
                break;

            case { IsEnumDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.EnumValue);
                break;

            case { IsOptionDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.OptionValue);
                break;

            case { IsEventDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.Event);
                break;

            case { IsBuiltInVariableDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.BuiltInVariable);
                break;

            case { IsDataTypeMemberDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.MemberReference);
                break;

            // Every object-kind reference shares the ObjectName style.
            case { IsTableDeclarationReference: true }:
            case { IsTableExtensionDeclarationReference: true }:
            case { IsPageDeclarationReference: true }:
            case { IsPageExtensionDeclarationReference: true }:
            case { IsReportDeclarationReference: true }:
            case { IsReportExtensionDeclarationReference: true }:
            case { IsCodeunitDeclarationReference: true }:
            case { IsQueryDeclarationReference: true }:
            case { IsXmlPortDeclarationReference: true }:
            case { IsEnumTypeDeclarationReference: true }:
            case { IsEnumExtensionDeclarationReference: true }:
            case { IsInterfaceDeclarationReference: true }:
            case { IsControlAddInDeclarationReference: true }:
            case { IsPermissionSetDeclarationReference: true }:
            case { IsProfileDeclarationReference: true }:
                SkinTypeExtensions.Apply(run, CodeElement.ObjectName);
                break;

            default:
                // Any kind not listed above gets the default code style.
                SkinTypeExtensions.Apply(run, CodeElement.Default);
                break;
        }
    }

    /// <summary>
    /// Builds and returns a new panel each call; the caller decides where it is shown.
    /// </summary>
    public static UIElement SkinScope(
        DeclarationReference @this,
        IWorkspaceService context,
        FSharpOption<DeclarationReference> secondaryDeclRef = null)
    {
        var display = new StackPanel();

        // This object is sometimes called with a reference which points to its type by design.
        // Avoid displaying the name in this case.
        var declarationName = @this.IsObjectRef ? "" : @this.DisplayName(context.Symbols);
        var syntaxType = @this.SyntaxType;
        var externalLinkSyntaxType = @this.DocumentationLink;
        var typeDefinition = @this.TryGetTypeDefinition;

        // These empty-run TextBlocks serve only as blank spacer rows; horizontalItemRow is added
        // only when a documentation link exists.
        var horizontalItemRow = new TextBlock(new Run(""));
        var verticalItemRow = new TextBlock(new Run(""));
        var header = new TextBlock();
        // The syntax type is styled as the header subtitle and is the panel's first row.
        var syntaxTypeRun = new Run(syntaxType);
        SkinTypeExtensions.Apply(syntaxTypeRun, HeaderElement.Subtitle);
        header.Inlines.Add(syntaxTypeRun);
        var declarationNameBlock = new TextBlock();
        declarationNameBlock.Inlines.Add(new Run(declarationName));

        // With a type definition the name block reads, for example, "x → T" for declaration name
        // "x" and scope name "T"; with an empty declaration name it reads just "T".
        if (typeDefinition is not null)
        {
            var scopedDeclarationName = TypeDefinitionExtensions.DisplayName(typeDefinition.Value, context.Symbols);
            var delimiter = new Run(" → ");
            SkinTypeExtensions.Apply(delimiter, CodeElement.SemanticHint);

            if (declarationName != "")
            {
                declarationNameBlock.Inlines.Add(delimiter);
            }

            declarationNameBlock.Inlines.Add(
                new Run(scopedDeclarationName)); // ... followed by its scope, if applicable
        }

        _ = display.Children.Add(header);
        _ = display.Children.Add(
            verticalItemRow); // Put an empty row between header and content
        _ = display.Children.Add(
            declarationNameBlock); // Always display the declaration name first

        // The hyperlink shows the DocumentationLink text and is preceded by a spacer row.
        if (externalLinkSyntaxType is not null)
        {
            _ = display.Children.Add(horizontalItemRow);
            var hyperlink = new Hyperlink(
                new Run(externalLinkSyntaxType)); // Add external documentation link as a hyperlink
            var externalDocLink = new TextBlock(hyperlink);
            _ = display.Children.Add(
                externalDocLink); // Add horizontalItemRow containing hyperlink
        }

        // For a resolvable secondary reference, display how it can be navigated to,
        // otherwise display the reason why it could not be resolved
        if (secondaryDeclRef is not null)
        {
            if (secondaryDeclRef.Value.IsResolvable)
            {
                // The message depends only on the kind of the secondary reference: key, trigger,
                // or a generic hint for anything else.
                var keyInfo = secondaryDeclRef.Value switch
                {
                    { IsKeyDeclarationReference: true } =>
                        "A matching key was found. Use context menu on SETCURRENTKEY to navigate to the key.",
                    { IsTriggerDeclarationReference: true } =>
                        "Trigger code is available. Use context menu to navigate to trigger.",
                    _ => "Use context menu for navigation options.",
                };
                var emptyRow = new TextBlock(new Run("")); // Empty row above navigation message
                var sourceRef = new TextBlock(new Run(keyInfo));
                _ = display.Children.Add(emptyRow);
                _ = display.Children.Add(sourceRef);
            }
            else
            {
                var typeNotFoundDetails = new TextBlock(new Run(""));
                // Only an UnresolvableReference supplies a message from Item2; any other
                // unresolvable kind yields empty text, leaving two blank rows.
                var unresolvableRefMessage =
                    secondaryDeclRef.Value is DeclarationReference.UnresolvableReference unresolvableReference
                        ? unresolvableReference.Item2.Message
                        : "";
                var unresolvableTypeDetails = new TextBlock(new Run(unresolvableRefMessage + ""));
                _ = display.Children.Add(typeNotFoundDetails);
                _ = display.Children.Add(unresolvableTypeDetails);
            }
        }

        // The module descriptor is appended last, after a spacer, only when both a module id and a
        // descriptor for it exist.
        var moduleId = @this.TryGetModuleId;
        var moduleDescriptor = moduleId is not null
            ? ObjectReferenceFormatting.TryModuleDescriptor(moduleId.Value, context.Symbols)
            : null;

        if (moduleDescriptor is not null)
        {
            _ = display.Children.Add(new TextBlock(new Run("")));
            _ = display.Children.Add(new TextBlock(new Run(moduleDescriptor.Value)));
        }

        // Row order is always header, spacer, name, then the optional link, secondary-reference
        // and module sections.
        return display;
    }
}
