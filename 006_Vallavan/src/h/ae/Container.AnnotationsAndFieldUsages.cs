/*
 * Turns an annotation into a WPF text block and provides the small function objects behind field
 * and global-variable commands. BuildAnnotationDisplay.Invoke writes an opening bracket, the
 * identifier and a parenthesised argument list into one TextContentContainer. For each argument it
 * picks, by annotation kind, a plain list, a list with hint-name headers, or subscriber rendering
 * that resolves the referenced object and procedure. The per-argument classes all write into that
 * same container, in argument order. The remaining classes read the workspace view model through a
 * weak reference and open usages or flows windows, or report whether such a command is enabled.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using af;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Identity.Client;
using Microsoft.Msagl.Core.DataStructures;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Basis;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Microsoft.FSharp.Control;

namespace h.ae
{
  using _af = global::af;
  using _Microsoft = global::Microsoft;
  using _System = global::System;
  using _CsvHelper = global::CsvHelper;
  using _Vallavan = global::Vallavan;
  using _Nito = global::Nito;
  using _OpenTelemetry = global::OpenTelemetry;
  using Expression = global::Vallavan.Syntax.Expression;

  static partial class Container
  {
    internal sealed partial class BuildAnnotationDisplay : _Microsoft.FSharp.Core.FSharpFunc<_Microsoft.FSharp.Core.Unit, _System.Windows.UIElement>
    {
      /// <summary>
      /// Ignores its Unit argument and returns the container's text block once every piece has been
      /// appended in order: bracket, identifier, parenthesis, arguments, closing parenthesis,
      /// closing bracket.
      /// </summary>
      public override _System.Windows.UIElement Invoke(_Microsoft.FSharp.Core.Unit unitVar)
      {
        var container = new _Vallavan.Prism.ViewModel.TextContentContainer();
        // Pairs each argument with its zero-based position, so arguments (a, b) become (0, a) and
        // (1, b). The per-argument functions use that position to choose a header name or a
        // special rendering.
        var args = ImmutableArray.CreateRange<Tuple<int, Expression>>(_Microsoft.FSharp.Collections.SeqModule.MapIndexed(Container.PairArgumentWithIndex.Instance, @this.annotation.Arguments));
        // This link is used only in the Subscriber case, where it is passed on as the source link
        // for the object and procedure UI.
        var linkA = @this.context.ShowInBaseObject(@this.context.Globalize(Link.NewAnnotationLink(@this.annotation.Identifier)));
        // A structured display drops the square brackets; the matching test near the end skips the
        // closing bracket the same way, so the output stays balanced.
        if (@this.isStructured)
        {
        }
        else
        {
          _af.ae.Container.AppendCode(container, "[", _Vallavan.Services.WorkspaceQuery.CodeKind.Punctuation);
        }
        _af.ae.Container.AppendCode(container, _Vallavan.Syntax.Extensions.Text(@this.annotation.Identifier), _Vallavan.Services.WorkspaceQuery.CodeKind.Normal);
        // Parentheses appear only when there is at least one argument, so an annotation with no
        // arguments renders as just "[Identifier]" (or "Identifier" when structured).
        if (args.Length > 0)
        {
          _af.ae.Container.AppendCode(container, "(", _Vallavan.Services.WorkspaceQuery.CodeKind.Punctuation);
        }
        else
        {
        }
        // TryKind yields a value option. An annotation whose kind is not recognised still shows
        // its arguments, through the generic list with no names.
        var annotationKind = AnnotationExtensions.TryKind(@this.annotation);
        if (annotationKind.IsValueNone)
        {
          _af.ae.Container.AppendArgumentList(@this, container, args, null);
        }
        else
        {
        // Each recognised kind either calls AppendNamedArguments with that kind's hint names,
        // listed in argument order, or calls AppendArgumentList with no names. A kind value that
        // no case lists reaches the default and throws MatchFailureException.
        switch (annotationKind.Item)
        {
        case AnnotationKind.Set:
// For Set, the first argument is headed IncludeSender and the second Isolated, following the order
// of this array.
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[2] { "IncludeSender", "Isolated" });
          break;
        case AnnotationKind.Control:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[4] { "Text", "Locked", "Comment", "MaxLength" });
          break;
        case AnnotationKind.EnumPerm:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "Behavior" });
          break;
        case AnnotationKind.InteractionGroup:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.InherentPerm:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "Behavior" });
          break;
        // Subscriber annotations get custom rendering: the object argument becomes a navigable
        // object reference and the procedure name is styled from its resolved declaration.
        case AnnotationKind.Subscriber:
        {
          // Extracts the object reference and procedure identifier from the annotation's
          // arguments. It returns None when the arguments do not have that shape.
          var objectRefArg = _Vallavan.Syntax.Extensions.TryEventSubscriberReference(@this.annotation);
          
        // F# represents a None option as null, so this type pattern matches only Some. This makes
        // it the presence test for the subscriber reference.
        if (objectRefArg is FSharpOption<_Vallavan.Syntax.Extensions.EventSubscriberReference> someObjectRefArg)
          {
          }
          else
          {
// Without a recognisable subscriber reference, the arguments fall back to the plain list.
_af.ae.Container.AppendArgumentList(@this, container, args, null);
// This break leaves only the kind switch. The closing parenthesis and bracket below are still
// appended.
break;
          }
          var objectRefArgValue = someObjectRefArg.Value;
          // decRef ends up holding the object's declaration reference, or None.
          var decRef = default(FSharpOption<Vallavan.Semantics.DeclarationReference>);
          // decRefRef is a mutable cell that receives the resolved procedure declaration, or None.
          // AppendSubscriberArgument reads its contents when it renders argument 1.
          var decRefRef = new _Microsoft.FSharp.Core.FSharpRef<FSharpOption<Vallavan.Semantics.DeclarationReference>>(null);
          
        if (objectRefArg is FSharpOption<_Vallavan.Syntax.Extensions.EventSubscriberReference> subscriberArg)
          {
            var subscriberRef = subscriberArg.Value; 
            // Looks up the referenced object's symbol from the current node path against the
            // workspace symbol table. The workspace is reached through its weak reference each
            // time it is needed.
            var refSymbol = @this.context.contextNodePath.TryFindSymbol(subscriberRef.ObjectReference, MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols);
            
        FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference> qualifiedRefValue;
            
        if (refSymbol.IsValueNone)
            {
              qualifiedRefValue = FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference>.ValueNone;
            }
            else
            {
              var sym = refSymbol.Item;
              var ts_id = subscriberRef.ObjectReference;
              // Qualifies the raw object reference with the module id of the symbol that was
              // found. This lets the reference be turned into a declaration reference.
              qualifiedRefValue = FSharpValueOption<Vallavan.Workspace.QualifiedObjectReference>.NewValueSome(new Vallavan.Workspace.QualifiedObjectReference(MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols.ModuleId(sym), ts_id));
            }
            var qualifiedRefValueOpt = qualifiedRefValue;
            
        FSharpOption<Vallavan.Workspace.QualifiedObjectReference> qualifiedRefOpt;
            
        // Converts the struct value option into a reference option, so the Some test below can use
        // a type pattern.
        if (qualifiedRefValueOpt.IsValueNone)
            {
              qualifiedRefOpt = default;
            }
            else
            {
              qualifiedRefOpt = FSharpOption<Vallavan.Workspace.QualifiedObjectReference>.Some(qualifiedRefValueOpt.Item);
            }
            var maybeQ = qualifiedRefOpt;
            
        FSharpOption<Vallavan.Semantics.DeclarationReference> objectDeclRef;
            
        if (maybeQ is FSharpOption<Vallavan.Workspace.QualifiedObjectReference> someQ)
            {
              var q = someQ.Value;
              objectDeclRef = FSharpOption<Vallavan.Semantics.DeclarationReference>.Some(Vallavan.Semantics.DeclarationReference.NewObjectReference(q));
            }
            else
            {
              objectDeclRef = default;
            }
            
        // The procedure identifier is resolved only when the object itself was found. With no
        // object, both decRef and decRefRef stay None.
        if (objectDeclRef is FSharpOption<Vallavan.Semantics.DeclarationReference>)
            {
              var idName = subscriberRef.Identifier;
              var resolved = Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(@this.context.contextNodePath, idName, MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols);
              // decRef keeps the object reference whether or not the identifier resolves. Only a
              // resolvable identifier is stored in the cell, so an unresolved procedure renders
              // with no declaration.
              if (resolved.IsResolvable)
              {
                decRef = objectDeclRef;
                decRefRef.contents = FSharpOption<Vallavan.Semantics.DeclarationReference>.Some(resolved);
              }
              else
              {
                decRef = objectDeclRef;
                decRefRef.contents = default;
              }
            }
            else
            {
              decRef = default;
              decRefRef.contents = default;
            }
          }
          else
          {
            decRef = default;
            decRefRef.contents = default;
          }
          FSharpOption<Vallavan.Semantics.DeclarationReference> decRef1;
          _Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectRefViewModel;
          
        // The object reference view model is qualified with the declaration's module and object
        // only when decRef holds a resolvable declaration. Otherwise it is built from the raw
        // argument with no module (ValueNone).
        if (decRef is FSharpOption<Vallavan.Semantics.DeclarationReference> someDecRef)
          {
            decRef1 = someDecRef;
          if (decRef1.Value.IsResolvable)
            {
          var resolved1 = decRef1.Value;
              var objectReference = resolved1.ObjectRef;
              var qualifiedRef = new _Vallavan.Workspace.QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(objectReference.Module), objectReference.Object);
              // FindOrCreateObjectReference returns the workspace's view model for this qualified
              // reference, creating it if needed. That view model later supplies the clickable
              // object UI.
              objectRefViewModel = MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).FindOrCreateObjectReference(qualifiedRef);
            }
            else
            {
          var unqualifiedRef = new _Vallavan.Workspace.QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, objectRefArgValue.ObjectReference);
              objectRefViewModel = MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).FindOrCreateObjectReference(unqualifiedRef);
            }
          }
          else
          {
          var unqualifiedRef = new _Vallavan.Workspace.QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, objectRefArgValue.ObjectReference);
            objectRefViewModel = MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).FindOrCreateObjectReference(unqualifiedRef);
          }
          // The identifier text is what appears after the EventName header.
          var name = _Vallavan.Syntax.Extensions.Text(objectRefArgValue.Identifier);
          // AppendSubscriberArgument renders each argument by its position. It returns false at
          // position 2, and at position 3 when that argument is empty, without appending anything.
          _af.ae.Container.AppendArguments(container, args, new AppendSubscriberArgument(@this, container, linkA, decRefRef, objectRefViewModel, name));
          break;
        }
      case AnnotationKind.Description:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[5] { "Name", "DisplayName", "Description", "Category", "Version" });
          break;
        case AnnotationKind.Manipulable:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.ObjComment:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "HandlerNames" });
          break;
        case AnnotationKind.UsageLinking:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.GenerateDataItem:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.Permissions:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[4] { "PermissionObjectType", "ObjectId", "Permissions", "InherentPermissionsScope" });
          break;
        case AnnotationKind.DataItemTracking:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[3] { "IncludeSender", "GlobalVarAccess", "Isolated" });
          break;
        case AnnotationKind.ChangeLog:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[2] { "IncludeSender", "Isolated" });
          break;
        case AnnotationKind.ModificationLogging:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.EventSubscriberInstance:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.EventSubscriber:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.EventData:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.Concurrency:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.RequestControlsRecord:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[2] { "Reason", "Tag" });
          break;
        case AnnotationKind.BusinessEvent:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.BusinessUnincastEvent:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "HandlerIsOptional" });
          break;
        case AnnotationKind.Actions:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.Initialization:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.DataPermissions:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[3] { "PermissionObjectType", "ObjectId", "Permissions" });
          break;
        case AnnotationKind.Filters:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.OptionDomainMapping:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "Kind" });
          break;
        case AnnotationKind.OptionDomainLabel:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "Kind" });
          break;
        case AnnotationKind.BusinessGroupEvent:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "HandlerIsOptional" });
          break;
        case AnnotationKind.DataItemClassification:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.PageExtension:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.Filter:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[3] { "Options", "Choice", "Instruction" });
          break;
        case AnnotationKind.Guide:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.AccessKeys:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.StrMenu:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "TestPermissions" });
          break;
        case AnnotationKind.RequestControls:
_af.ae.Container.AppendNamedArguments(@this, container, args, new string[1] { "TransactionModel" });
          break;
        case AnnotationKind.Tool:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        case AnnotationKind.Relationship:
_af.ae.Container.AppendArgumentList(@this, container, args, null);
          break;
        default:
          throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs", 10019, 14);
        }
        }
        // Closes the parenthesis opened above, under the same non-empty condition.
        if (args.Length > 0)
        {
          _af.ae.Container.AppendCode(container, ")", _Vallavan.Services.WorkspaceQuery.CodeKind.Punctuation);
        }
        else
        {
        }
        // Mirrors the opening-bracket test, so a structured display gets neither bracket.
        if (@this.isStructured)
        {
        }
        else
        {
          _af.ae.Container.AppendCode(container, "]", _Vallavan.Services.WorkspaceQuery.CodeKind.Punctuation);
        }
        // Returns the text block the container has been filling, not the container itself.
        return container.textBlock;
      }
    }
    /// <summary>
    /// Stateless pairing function, shared through the single Instance field, that turns a position
    /// and an argument into a tuple for MapIndexed.
    /// </summary>
    [SerializableAttribute]
    internal sealed class PairArgumentWithIndex : _Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Expression, Tuple<int, Expression>>
    {
[DebuggerNonUserCodeAttribute]
internal PairArgumentWithIndex()
      {
      }
      static internal readonly PairArgumentWithIndex Instance = new PairArgumentWithIndex();
      public override Tuple<int, Expression> Invoke(int i, Expression x)
      {
        return new Tuple<int, Expression>(i, x);
      }
    }
    /// <summary>
    /// Writes an argument's value with no header and ignores its position. It returns true whatever
    /// the argument.
    /// </summary>
    [SerializableAttribute]
    internal sealed class AppendUnnamedArgument : _Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Expression, bool>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public _Vallavan.Prism.ViewModel.AnnotationViewModel @this;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public _Vallavan.Prism.ViewModel.TextContentContainer container;
      internal AppendUnnamedArgument(_Vallavan.Prism.ViewModel.AnnotationViewModel @this, _Vallavan.Prism.ViewModel.TextContentContainer container) { this.@this = @this; this.container = container; }
      public override bool Invoke(int _arg17, Expression arg)
      {
_af.ae.Container.AppendExpressionValue(@this, container, arg);
        return true;
      }
    }
    /// <summary>
    /// Writes an argument with a "Name =" header taken from names by position. Arguments past the
    /// end of the array get the value alone: with names {"Behavior"}, argument 0 is headed Behavior
    /// and argument 1 is bare.
    /// </summary>
    [SerializableAttribute]
    internal sealed class AppendNamedArgument : _Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Expression, bool>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public _Vallavan.Prism.ViewModel.AnnotationViewModel @this;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public _Vallavan.Prism.ViewModel.TextContentContainer container;
      public string[] names;
      internal AppendNamedArgument(_Vallavan.Prism.ViewModel.AnnotationViewModel @this, _Vallavan.Prism.ViewModel.TextContentContainer container, string[] names) { this.@this = @this; this.container = container; this.names = names; }
      /// <summary>
      /// Returns true in both branches, so no argument is reported as skipped.
      /// </summary>
      public override bool Invoke(int index, Expression arg)
      {
        if (index < names.Length)
        {
          var name = names[index];
_af.ae.Container.AppendHeader(container, name, _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendHeader(container, "=", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendExpressionValue(@this, container, arg);
        }
        else
        {
_af.ae.Container.AppendExpressionValue(@this, container, arg);
        }
        return true;
      }
    }
    /// <summary>
    /// Renders an event-subscriber annotation's arguments by fixed position. Positions 0 and 1 do
    /// not use the argument expression: they draw the prepared object view model and procedure text
    /// instead.
    /// </summary>
    [SerializableAttribute]
    internal sealed class AppendSubscriberArgument : _Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Expression, bool>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public _Vallavan.Prism.ViewModel.AnnotationViewModel @this;
      public _Vallavan.Prism.ViewModel.TextContentContainer container;
      public _Vallavan.Semantics.Link sourceLink;
      /// <summary>
      /// Read at render time, so this holds whatever resolution result BuildAnnotationDisplay
      /// stored in the shared cell.
      /// </summary>
      public _Microsoft.FSharp.Core.FSharpRef<FSharpOption<Vallavan.Semantics.DeclarationReference>> procedureDeclRefOpt;
      public _Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectRefViewModel;
      public string procedureText;
      internal AppendSubscriberArgument(_Vallavan.Prism.ViewModel.AnnotationViewModel @this, _Vallavan.Prism.ViewModel.TextContentContainer container, _Vallavan.Semantics.Link sourceLink, _Microsoft.FSharp.Core.FSharpRef<FSharpOption<Vallavan.Semantics.DeclarationReference>> procedureDeclRefOpt, _Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectRefViewModel, string procedureText) { this.@this = @this; this.container = container; this.sourceLink = sourceLink; this.procedureDeclRefOpt = procedureDeclRefOpt; this.objectRefViewModel = objectRefViewModel; this.procedureText = procedureText; }
      public override bool Invoke(int i, Expression arg)
      {
        switch (i)
        {
        case 0:
_af.ae.Container.AppendHeader(container, "Object", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendHeader(container, "=", _Vallavan.Prism.Skin.Header.TextElement.HintName);
          // The object reference UI links back to the annotation through sourceLink and uses the
          // default reference format.
          container.Append(objectRefViewModel.ReferenceUI(FSharpOption<Link>.Some(sourceLink), FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Default), default, default));
          return true;
        case 1:
_af.ae.Container.AppendHeader(container, "EventName", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendHeader(container, "=", _Vallavan.Prism.Skin.Header.TextElement.HintName);
          // The procedure name is drawn as a Run and styled from its resolved declaration, if any.
          // An unresolved procedure still appears as plain text.
          var run = _af.ae.Container.StyleAnnotationRun(@this, sourceLink, new global::System.Windows.Documents.Run(procedureText), procedureDeclRefOpt.contents);
          // Centres the run vertically so it lines up with the UI elements beside it in the same
          // text block.
          run.BaselineAlignment = BaselineAlignment.Center;
          container.textBlock.Inlines.Add(run);
          return true;
        case 2:
          // Position 2 is never shown: false is returned and nothing is appended.
          return false;
        case 3:
        {
          bool isEmpty;
          
        // Decides whether the ElementName argument is empty. For example, a string "" or an
        // identifier with an empty name is empty, tag 0 counts as empty, and any other expression
        // kind is not.
        switch (arg.Tag)
          {
          case Expression.Tags.String:
          {
            var stringArg = arg as Expression.String;
var stringValue = stringArg.Item;
            isEmpty = string.IsNullOrEmpty(stringValue.Item1);
            break;
          }
          case Expression.Tags.Identifier:
          {
            var identifierArg = arg as Expression.Identifier;
var id = identifierArg.Item;
            var identifier = id;
            isEmpty = string.IsNullOrEmpty(identifier.Name);
            break;
          }
          case 0:
            isEmpty = true;
            break;
          default:
            {
              isEmpty = false;
              break;
            }
          }
            // An empty element name is left out entirely, header included, and false is returned.
            if (isEmpty)
          {
            return false;
          }
_af.ae.Container.AppendHeader(container, "ElementName", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendHeader(container, "=", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendExpressionCode(@this, container, arg, _Vallavan.Services.WorkspaceQuery.CodeKind.Normal);
          return true;
        }
        case 4:
_af.ae.Container.AppendHeader(container, "SkipOnMissingLicense", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendHeader(container, "=", _Vallavan.Prism.Skin.Header.TextElement.HintName);
// Positions 4 and 5 are drawn as code with the Boolean code kind rather than as a generic
// expression value.
_af.ae.Container.AppendExpressionCode(@this, container, arg, _Vallavan.Services.WorkspaceQuery.CodeKind.Boolean);
          return true;
        case 5:
_af.ae.Container.AppendHeader(container, "SkipOnMissingPermission", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendHeader(container, "=", _Vallavan.Prism.Skin.Header.TextElement.HintName);
_af.ae.Container.AppendExpressionCode(@this, container, arg, _Vallavan.Services.WorkspaceQuery.CodeKind.Boolean);
          return true;
        // Arguments beyond position 5 are written as plain values with no header.
        default:
_af.ae.Container.AppendExpressionValue(@this, container, arg);
          return true;
        }
      }
    }
    /// <summary>
    /// Link filter that accepts a link only if its LocalKey lies inside the optional body range,
    /// bounds included. With range 10..20, keys 10 and 20 pass, 21 fails, and -1 fails.
    /// </summary>
    [SerializableAttribute]
    internal sealed class LinkInBodyRange : _Microsoft.FSharp.Core.FSharpFunc<_Vallavan.Semantics.Link, bool>
    {
      public FSharpOption<_Vallavan.Basis.StringRange> bodyRange;
[DebuggerNonUserCodeAttribute]
internal LinkInBodyRange(FSharpOption<_Vallavan.Basis.StringRange> bodyRange)
      {
        this.bodyRange = bodyRange;
      }
      public override bool Invoke(_Vallavan.Semantics.Link link)
      {
        if (bodyRange is FSharpOption<_Vallavan.Basis.StringRange> someBodyRange)
        {
        }
        else
        {
          // With no body range there is nothing to restrict against, so every link is accepted.
          return true;
        }
        var stmtRange = someBodyRange.Value;
        var k = link.LocalKey;
        
        if (k >= 0)
        {
        }
        else
        {
          // A negative local key cannot be an offset into the body, so the link is rejected before
          // the range test.
          return false;
        }
        var offset = k;
        {
          var matchValue = offset;
          if (matchValue < stmtRange.StartIndex)
          {
            return false;
          }
          else if (matchValue > stmtRange.StopIndex)
          {
            return false;
          }
          else
          {
            return true;
          }
        }
      }
    }
    /// <summary>
    /// Opens the usages window for a global variable using the search options stored in options.
    /// The command parameter is ignored.
    /// </summary>
    [SerializableAttribute]
    internal sealed class OpenGlobalVariableUsages : _Microsoft.FSharp.Core.FSharpFunc<object, _Microsoft.FSharp.Core.Unit>
    {
      public _Vallavan.Prism.ViewModel.UsedGlobalVariableViewModel @this;
      public _Vallavan.Semantics.DeclarationReferenceSearchOptions options;
      public override _Microsoft.FSharp.Core.Unit Invoke(object _arg170)
      {
        MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.WorkspaceDialogService.UsagesWindow(options, default);
        // Returning null is the F# unit value.
        return null;
      }
    }
    /// <summary>
    /// Command status that is Enabled when a declaration reference is present and otherwise fails
    /// with "No declaration reference". The parameter is ignored.
    /// </summary>
    [SerializableAttribute]
    internal sealed class HasDeclarationReferenceStatus : _Microsoft.FSharp.Core.FSharpFunc<object, _Vallavan.Prism.CommandArgumentStatus>
    {
      public FSharpOption<_Vallavan.Semantics.DeclarationReference> declRef;
[DebuggerNonUserCodeAttribute]
internal HasDeclarationReferenceStatus(FSharpOption<_Vallavan.Semantics.DeclarationReference> declRef)
      {
        this.declRef = declRef;
      }
      public override _Vallavan.Prism.CommandArgumentStatus Invoke(object _arg171)
      {
        if (declRef is FSharpOption<_Vallavan.Semantics.DeclarationReference>)
        {
          return _Vallavan.Prism.CommandArgumentStatus.Enabled;
        }
        return _Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("No declaration reference");
      }
    }
    /// <summary>
    /// Opens the usages window for the field's own declaration. It searches all objects and accepts
    /// every link.
    /// </summary>
    [SerializableAttribute]
    internal sealed class FieldFindUsages : _Microsoft.FSharp.Core.FSharpFunc<object, _Microsoft.FSharp.Core.Unit>
    {
      public _Vallavan.Prism.ViewModel.FieldViewModel @this;
      public override _Microsoft.FSharp.Core.Unit Invoke(object _arg19)
      {
        var query = _Vallavan.Semantics.SearchObjectFilter.All;
        // Reads DeclarationReference.Value, so the field must have a declaration reference when
        // this runs.
        MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.WorkspaceDialogService.UsagesWindow(new _Vallavan.Semantics.DeclarationReferenceSearchOptions(_Vallavan.Semantics.DeclarationTarget.NewSingle(@this.DeclarationReference.Value), FSharpValueOption<int>.ValueNone, query, FSharpValueOption<bool>.ValueNone, FieldUsagesAcceptAnyLink.Instance), default);
        return null;
      }
    }
    /// <summary>
    /// Stateless link filter, shared through Instance, that accepts every link. Field usage
    /// searches therefore apply no body-range restriction.
    /// </summary>
    [SerializableAttribute]
    internal sealed class FieldUsagesAcceptAnyLink : _Microsoft.FSharp.Core.FSharpFunc<_Vallavan.Semantics.Link, bool>
    {
[DebuggerNonUserCodeAttribute]
internal FieldUsagesAcceptAnyLink()
      {
      }
      static internal readonly FieldUsagesAcceptAnyLink Instance = new FieldUsagesAcceptAnyLink();
      public override bool Invoke(_Vallavan.Semantics.Link _arg18)
      {
        return true;
      }
    }
    /// <summary>
    /// Enables the field flows command only when a code graph is active, translated without errors,
    /// and not limited to procedural detail. Each failed check returns a ConditionFailure with its
    /// own reason.
    /// </summary>
    [SerializableAttribute]
    internal sealed class FieldFlowsStatus : _Microsoft.FSharp.Core.FSharpFunc<object, _Vallavan.Prism.CommandArgumentStatus>
    {
      public _Vallavan.Prism.ViewModel.FieldViewModel @this;
      public override _Vallavan.Prism.CommandArgumentStatus Invoke(object _arg20)
      {
        
        FSharpOption<_Vallavan.Graph.ICodeGraphService> codeGraphServiceOpt;
        _Vallavan.Prism.ViewModel.ObjectContextViewModel context = @this.context;
        codeGraphServiceOpt = MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.ActiveGraphService;
        if (codeGraphServiceOpt is FSharpOption<_Vallavan.Graph.ICodeGraphService> someCodeGraphService)
        {
          var codeGraphService = someCodeGraphService.Value;
          // The syntax translation error is checked before the name resolution error, so when both
          // exist the syntax message is the one reported.
          if (_Vallavan.Graph.CodeGraphServiceExtensions.TrySyntaxTranslationError(codeGraphService, @this.context.DefinedInObject) is not null)
          {
            return _Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("graph syntax translation error");
          }
          else if (_Vallavan.Graph.CodeGraphServiceExtensions.TryNameResolutionTranslationError(codeGraphService, @this.context.DefinedInObject) is not null)
          {
            return _Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("graph name resolution translation error");
          }
          else
          {
            var objArg = codeGraphService.Detail;
            var procArg = _Vallavan.Graph.CodeGraphDetail.Procedural;
            // Compares the graph's Detail option with Some(Procedural) by structural equality. A
            // Detail of None therefore counts as full and enables the command.
            if (!_Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<_Vallavan.Graph.CodeGraphDetail>>(objArg, FSharpOption<_Vallavan.Graph.CodeGraphDetail>.Some(procArg)))
            {
              return _Vallavan.Prism.CommandArgumentStatus.Enabled;
            }
            else
            {
              return _Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("full graph required");
            }
          }
        }
        else
        {
          return _Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("graph unavailable");
        }
      }
    }
    /// <summary>
    /// Opens the flows window for the field, as inbound or outbound flows depending on the licensed
    /// feature's direction.
    /// </summary>
    [SerializableAttribute]
    internal sealed class OpenFieldFlows : _Microsoft.FSharp.Core.FSharpFunc<object, _Microsoft.FSharp.Core.Unit>
    {
      public _Vallavan.Prism.ViewModel.FieldViewModel @this;
      public _Vallavan.License.PrismFeature feature;
      public override _Microsoft.FSharp.Core.Unit Invoke(object _arg21)
      {
        
        FlowScenario scenario;
// The feature must carry a flows direction. A direction other than Inbound or Outbound throws
// MatchFailureException.
switch (feature.TryFindFlowsDirection.Value)
        {
        case _Vallavan.License.FlowDirection.Inbound:
          scenario = FlowScenario.NewInboundFlows(@this.DeclarationReference.Value, default);
          break;
        case _Vallavan.License.FlowDirection.Outbound:
          scenario = FlowScenario.NewOutboundFlows(@this.DeclarationReference.Value, default);
          break;
        default:
          throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs", 10539, 26);
        }
        var flowScenario = scenario;
var context = @this.context;
        // The scenario's second value and the FlowOptions' second value are both left at their
        // defaults.
        MemoryManagement.Deref<_Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.WorkspaceDialogService.FlowsWindow(new FlowOptions(flowScenario, default));
        return null;
      }
    }
    [SerializableAttribute]
    internal sealed partial class SystemFieldFindUsages : _Microsoft.FSharp.Core.FSharpFunc<object, _Microsoft.FSharp.Core.Unit>
    {
      /// <summary>
      /// The system field view model this function object is bound to.
      /// </summary>
      public _Vallavan.Prism.ViewModel.SystemFieldViewModel @this;
    }  
  }

}
