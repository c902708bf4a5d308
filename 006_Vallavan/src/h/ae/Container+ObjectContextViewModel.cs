/*
 * Closures for the Container class that carry async view-model steps, list helpers and command
 * handlers. For inherited interfaces, BindInheritedInterfaceLookup runs one lookup and hands its
 * result to AddInheritedInterfaceMetadata, which builds a snapshot index and appends an entry to a
 * list that all lookups share. RebuildContextWithInheritedInterfaces then copies the current
 * ObjectContextViewModel into a new one that carries that list, and returns it through
 * ReturnRebuiltObjectContext. The compilation-unit helpers test exception flags, count units and
 * give fixed column texts. The ObjectElement closures pair can-run tests with actions such as
 * navigating to source, copying text to the clipboard and raising notifications, each reaching the
 * workspace by dereferencing the context's weakWorkspace field. The last pair writes a
 * contextualized XLIFF translation unit into a PrettyTextBuilder as lines and nested scopes.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Xliff;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Semantics.Xliff;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Syntax.Xliff;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace h.ae
{
  internal static partial class Container
  {
    internal sealed partial class AddInheritedInterfaceMetadata : FSharpFunc<ObjectLookupResult, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Continuation for one finished lookup; the view model, list and interface number come from
      /// the fields that BindInheritedInterfaceLookup passes in. The lookup must carry both a body
      /// and source code, since both are read through Value.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(ObjectLookupResult lookup)
      {
        AlObject body = lookup.Body.Value;
        // The index is built for the lookup's module and body, so each entry holds its own
        // snapshot and not one shared across interfaces.
        ObjectSnapshotIndexNode<Vallavan.Semantics.NodePath> snapshotIndex = @this.CreateSnapshotIndex(lookup.ModuleId, body);
        // Appends to the list also held by RebuildContextWithInheritedInterfaces, which is how the
        // result leaves this step; the async itself yields only unit.
        metadata.Add(new InheritedInterfaceMetadata(declaringInterface, body, snapshotIndex, lookup.SourceCode.Value));
        // The work above is synchronous, so an empty async that completes with unit right away is
        // enough.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// One async step per inherited interface; its four fields are captured at construction and
    /// passed on unchanged to the continuation.
    /// </summary>
    [Serializable]
    internal sealed class BindInheritedInterfaceLookup : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public ObjectContextViewModel @this;

      /// <summary>
      /// The list that every AddInheritedInterfaceMetadata appends to; sharing one instance is what
      /// gathers the results of several lookups.
      /// </summary>
      public List<InheritedInterfaceMetadata> metadata;

      /// <summary>
      /// Passed into each InheritedInterfaceMetadata that this lookup produces, tagging the entry
      /// with its declaring interface.
      /// </summary>
      public int declaringInterface;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<ObjectLookupResult> computation;
      internal BindInheritedInterfaceLookup(ObjectContextViewModel @this, List<InheritedInterfaceMetadata> metadata, int declaringInterface, FSharpAsync<ObjectLookupResult> computation) { this.@this = @this; this.metadata = metadata; this.declaringInterface = declaringInterface; this.computation = computation; }

      /// <summary>
      /// Runs the lookup computation and continues into AddInheritedInterfaceMetadata with the same view model, list and
      /// interface number, so every entry from one lookup lands in the shared metadata list.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, ObjectLookupResult>(ctxt, computation, new AddInheritedInterfaceMetadata(@this, metadata, declaringInterface));
      }
    }

    [Serializable]
    internal sealed class RebuildContextWithInheritedInterfaces : FSharpFunc<Unit, FSharpAsync<ObjectContextViewModel>>
    {
      public ObjectContextViewModel @this;

      public List<InheritedInterfaceMetadata> metadata;
      internal RebuildContextWithInheritedInterfaces(ObjectContextViewModel @this, List<InheritedInterfaceMetadata> metadata) { this.@this = @this; this.metadata = metadata; }

      public override FSharpAsync<ObjectContextViewModel> Invoke(Unit unitVar)
      {
        // SeqModule.ToList copies the mutable list into an immutable F# list, so entries added
        // after this point do not reach the new context; every other argument is passed on from
        // @this as it stands.
        ObjectContextViewModel context = new ObjectContextViewModel(@this.weakWorkspace, @this.shownObject, @this.shownObjectSymbol, @this.extensionSymbols, @this.extensionSymbols2, @this.contextNodePath, @this.loadedExtensions, SeqModule.ToList<InheritedInterfaceMetadata>((IEnumerable<InheritedInterfaceMetadata>)metadata), @this.staticAnalysis, @this.mergeExtensions, @this.viewDisposables, @this.objectViewSettings, @this.carriedTag);
        // The context already exists, so the async only has to hand it to its continuation.
        return AsyncPrimitives.MakeAsync<ObjectContextViewModel>(new ReturnRebuiltObjectContext(context));
      }
    }

    /// <summary>
    /// Completes an async activation at once with a value that is already computed.
    /// </summary>
    [Serializable]
    internal sealed class ReturnRebuiltObjectContext : FSharpFunc<AsyncActivation<ObjectContextViewModel>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObjectContextViewModel value;

      [DebuggerNonUserCode]
      internal ReturnRebuiltObjectContext(ObjectContextViewModel value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<ObjectContextViewModel> ctxt)
      {
        // Reports success to the waiting continuation without any further work.
        return AsyncActivation<ObjectContextViewModel>.Success(ctxt, value);
      }
    }

    /// <summary>
    /// Static form of the exception test, for callers that need a plain method instead of an
    /// FSharpFunc.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal static class CompilationUnitHasException
    {
      internal static bool Invoke(CompilationUnitViewModel compilationUnit)
      {
        return compilationUnit.HasException;
      }
    }

    /// <summary>
    /// Holds a sequence of units and counts those that match a predicate given later. For example,
    /// with three units of which two have HasException set, passing the exception test yields 2,
    /// and an empty sequence always yields 0.
    /// </summary>
    [Serializable]
    internal sealed class CountCompilationUnits : FSharpFunc<Func<CompilationUnitViewModel, bool>, int>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<CompilationUnitViewModel> objectArg;

      [DebuggerNonUserCode]
      internal CountCompilationUnits(IEnumerable<CompilationUnitViewModel> objectArg)
      {
        this.objectArg = objectArg;
      }

      public override int Invoke(Func<CompilationUnitViewModel, bool> predicate)
      {
        // Count walks the whole sequence on every call, so a lazy sequence is evaluated again each
        // time.
        return Enumerable.Count<CompilationUnitViewModel>(objectArg, predicate);
      }
    }

    /// <summary>
    /// Static test for the conversion-exception flag, kept apart from the general HasException
    /// test.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal static class CompilationUnitHasConversionException
    {
      internal static bool Invoke(CompilationUnitViewModel compilationUnit)
      {
        return compilationUnit.HasConversionException;
      }
    }

    /// <summary>
    /// Stateless predicate, so the single shared Instance below serves every caller.
    /// </summary>
    [Serializable]
    internal sealed class KeepCompilationUnitsWithException : FSharpFunc<CompilationUnitViewModel, bool>
    {
      [DebuggerNonUserCode]
      internal KeepCompilationUnitsWithException()
      {
      }

      /// <summary>
      /// Keeps only units that hold an exception; the same test appears in CompilationUnitHasException.
      /// </summary>
      public override bool Invoke(CompilationUnitViewModel compilationUnit)
      {
        return compilationUnit.HasException;
      }

      /// <summary>
      /// One shared instance; the closure captures nothing, so it never needs more than one.
      /// </summary>
      internal static readonly KeepCompilationUnitsWithException Instance = new KeepCompilationUnitsWithException();
    }

    [Serializable]
    internal sealed class CompilationUnitModuleProperty : FSharpFunc<CompilationUnitViewModel, string>
    {
      [DebuggerNonUserCode]
      internal CompilationUnitModuleProperty()
      {
      }

      /// <summary>
      /// Gives the same header text for every unit, whatever x holds; the joined forms in CompilationUnitModulePublisherProperty and
      /// CompilationUnitModuleNameProperty yield "Module.Publisher" and "Module.Name".
      /// </summary>
      public override string Invoke(CompilationUnitViewModel x)
      {
        return "Module";
      }

      /// <summary>
      /// Shared instance, since the function ignores its argument and holds no state.
      /// </summary>
      internal static readonly CompilationUnitModuleProperty Instance = new CompilationUnitModuleProperty();
    }

    [Serializable]
    internal sealed class CompilationUnitModulePublisherProperty : FSharpFunc<CompilationUnitViewModel, string>
    {
      [DebuggerNonUserCode]
      internal CompilationUnitModulePublisherProperty()
      {
      }

      public override string Invoke(CompilationUnitViewModel x)
      {
        // Three fixed parts joined with no other separator, so the result never depends on x.
        return string.Concat(new string[3]
        {
          "Module",
          ".",
          "Publisher"
        });
      }

      internal static readonly CompilationUnitModulePublisherProperty Instance = new CompilationUnitModulePublisherProperty();
    }

    [Serializable]
    internal sealed class CompilationUnitModuleNameProperty : FSharpFunc<CompilationUnitViewModel, string>
    {
      [DebuggerNonUserCode]
      internal CompilationUnitModuleNameProperty()
      {
      }

      /// <summary>
      /// Same pattern as the publisher column, with "Name" as the last part.
      /// </summary>
      public override string Invoke(CompilationUnitViewModel x)
      {
        return string.Concat(new string[3]
        {
          "Module",
          ".",
          "Name"
        });
      }

      internal static readonly CompilationUnitModuleNameProperty Instance = new CompilationUnitModuleNameProperty();
    }

    [Serializable]
    internal sealed class CompilationUnitPathProperty : FSharpFunc<CompilationUnitViewModel, string>
    {
      [DebuggerNonUserCode]
      internal CompilationUnitPathProperty()
      {
      }

      /// <summary>
      /// Fixed text, returned for every unit without reading it.
      /// </summary>
      public override string Invoke(CompilationUnitViewModel x)
      {
        return "Path";
      }

      internal static readonly CompilationUnitPathProperty Instance = new CompilationUnitPathProperty();
    }

    [Serializable]
    internal sealed class CompilationUnitDiagnosticsFilter : FSharpFunc<CompilationUnitViewModel, bool>
    {
      public WorkspaceCompilationUnitDiagnosticsViewModel @this;

      public override bool Invoke(CompilationUnitViewModel cu)
      {
        // HasException is tested first, so Matches runs only for units that have one; filterExpr
        // is read on each call, so a changed filter takes effect without building a new closure.
        return cu.HasException && cu.Matches(@this.filterExpr);
      }
    }

    /// <summary>
    /// Produces the visual node path for an object element on demand.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ObjectElementVisualNodePath
    {
      public ObjectElementViewModel @this;

      internal object Invoke()
      {
        // The element is told that the path is being shown before the path is translated.
        @this.OnVisualNodePathShown();
        ObjectContextViewModel context = @this.context;
        // Translates the context's node path into a view model within the workspace context; the
        // third argument is false here.
        return NodePathTranslation.toViewModel(MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context, @this.context.contextNodePath, false);
      }
    }

    /// <summary>
    /// Can-run test for the go-to-source command; the command parameter is ignored.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementHasSourceRange : FSharpFunc<object, bool>
    {
      public ObjectElementViewModel @this;

      public override bool Invoke(object parameter)
      {
        // The range counts as present only when the option tag is 1; ObjectElementGoToSourceRange reads Value and depends
        // on this check having passed.
        return @this.TrySourceRange.Tag == 1;
      }
    }

    /// <summary>
    /// Action of the go-to-source command, which depends on ObjectElementHasSourceRange for its
    /// guard.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementGoToSourceRange : FSharpFunc<object, Unit>
    {
      public ObjectElementViewModel @this;

      public override Unit Invoke(object parameter)
      {
        StringRange value = @this.TrySourceRange.Value;
        ObjectContextViewModel context = @this.context;
        // Start index and length of the range are passed on, so the source view selects the whole
        // range rather than just a point.
        MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.GoToRangeInSourceView(value.StartIndex, value.Length);
        // F# represents unit as null, so returning null is the normal result of a unit function.
        return null;
      }
    }

    /// <summary>
    /// Command status that names a reason when it is off, rather than just disabling.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementPositionStatus<TArg> : FSharpFunc<TArg, CommandArgumentStatus>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementPositionStatus(ObjectElementViewModel @this) { this.@this = @this; }

      public override CommandArgumentStatus Invoke(TArg parameter)
      {
        // A null TryPosition is the F# None form, so any non-null value counts as a known
        // position.
        if (@this.TryPosition != null)
          return CommandArgumentStatus.Enabled;
        // Gives the text "Unknown position" as the reason the command cannot run.
        return CommandArgumentStatus.NewConditionFailure("Unknown position");
      }
    }

    /// <summary>
    /// Copies the element's source text and confirms it with a notification.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementCopySource<TArg> : FSharpFunc<TArg, Unit>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementCopySource(ObjectElementViewModel @this) { this.@this = @this; }

      public override Unit Invoke(TArg parameter)
      {
        string source = @this.Source;
        // Null or empty source ends the command quietly: nothing is copied and nothing is
        // notified.
        if (string.IsNullOrEmpty(source))
          return null;
        Clipboard.SetText(source);
        ObjectContextViewModel context = @this.context;
        // Both trailing arguments are null; the copy-key handlers below show that the first of
        // them takes a custom message, so none is given here.
        _ = NotificationViewModelMapExtensions.CopiedToClipboard(MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.Notifications, null, null);
        return null;
      }
    }

    /// <summary>
    /// Can-run test that pairs with ObjectElementGoToCodeLine, using the same null check on
    /// TryPosition as ObjectElementPositionStatus.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementHasPosition<TArg> : FSharpFunc<TArg, bool>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementHasPosition(ObjectElementViewModel @this) { this.@this = @this; }

      public override bool Invoke(TArg parameter)
      {
        return @this.TryPosition != null;
      }
    }

    /// <summary>
    /// Wraps the navigation in Delay, so the position is read and navigation starts only when the
    /// async runs, not when the command is invoked.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementGoToCodeLine<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementGoToCodeLine(ObjectElementViewModel @this) { this.@this = @this; }

      public override FSharpAsync<Unit> Invoke(TArg parameter)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ObjectElementGoToCodeLineBody(@this));
      }
    }

    [Serializable]
    internal sealed class ObjectElementGoToCodeLineBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementGoToCodeLineBody(ObjectElementViewModel @this) { this.@this = @this; }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Reads Value without a check, so this relies on the command's can-run test (ObjectElementHasPosition) having
        // found a position.
        int startIndex = @this.TryPosition.Value.StartIndex;
        // The code-line link is globalized through the element's context and set to open in the
        // source view.
        Link link = @this.context.Globalize(Link.NewCodeLineLink(startIndex)).WithView(LinkView.Source);
        ObjectContextViewModel context = @this.context;
        // Starts navigation through the workspace navigator; the links it gets carry no further
        // options beyond the link itself.
        FSharpAsync<Unit> val = MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.Navigator.GoToAsync(new LinkNavigationOptions(link, null, null));
        // Waits for the navigation to finish, then ends with unit via ObjectElementReturnUnitAsync and ObjectElementCompleteWithUnit.
        return AsyncPrimitives.MakeAsync<Unit>(new ObjectElementAwaitThenReturnUnit(val));
      }
    }

    /// <summary>
    /// Final step of the go-to chain: completes the activation with unit.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementCompleteWithUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal ObjectElementCompleteWithUnit()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncActivation<Unit>.Success(ctxt, null);
      }

      /// <summary>
      /// Stateless, so one shared instance serves every navigation.
      /// </summary>
      internal static readonly ObjectElementCompleteWithUnit Instance = new ObjectElementCompleteWithUnit();
    }

    [Serializable]
    internal sealed class ObjectElementReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal ObjectElementReturnUnitAsync()
      {
      }

      /// <summary>
      /// Builds the async that ends the chain; it runs after the navigation async has completed.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        return AsyncPrimitives.MakeAsync<Unit>(ObjectElementCompleteWithUnit.Instance);
      }

      internal static readonly ObjectElementReturnUnitAsync Instance = new ObjectElementReturnUnitAsync();
    }

    /// <summary>
    /// Binds the navigation async to ObjectElementReturnUnitAsync, so the command's async completes
    /// only after navigation does.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementAwaitThenReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal ObjectElementAwaitThenReturnUnit(FSharpAsync<Unit> computation)
      {
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind waits for the computation, then calls the shared continuation with its unit result.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, ObjectElementReturnUnitAsync.Instance);
      }
    }

    /// <summary>
    /// Copies the element's path as a URI string and confirms it with the standard clipboard
    /// notification.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementCopyPrismPath<TArg> : FSharpFunc<TArg, Unit>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementCopyPrismPath(ObjectElementViewModel @this) { this.@this = @this; }

      public override Unit Invoke(TArg parameter)
      {
        // The path is built from the element each time the command runs, so it reflects the
        // element's state at that moment.
        PrismPath prismPath = @this.GetPrismPath();
        string uriString = prismPath.UriString;
        Clipboard.SetText(uriString);
        ObjectContextViewModel context = @this.context;
        _ = NotificationViewModelMapExtensions.CopiedToClipboard(MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.Notifications, null, null);
        return null;
      }
    }

    [Serializable]
    internal sealed class ObjectElementHasTranslationId<TArg> : FSharpFunc<TArg, bool>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementHasTranslationId(ObjectElementViewModel @this) { this.@this = @this; }

      public override bool Invoke(TArg parameter)
      {
        // Available only when the semantic check on the context's contextNodePath holds.
        return XliffSemanticsExtensions.HasTranslationId(@this.context.contextNodePath);
      }
    }

    /// <summary>
    /// Copies the element's translation id as text, or raises a warning when there is none.
    /// </summary>
    [Serializable]
    internal sealed class ObjectElementCopyTranslationKey<TArg> : FSharpFunc<TArg, Unit>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementCopyTranslationKey(ObjectElementViewModel @this) { this.@this = @this; }

      public override Unit Invoke(TArg parameter)
      {
        // The id is turned into a string first, and the null test below decides between the
        // warning and the copy.
        string value = @this.TranslationId.ToString();
        if (value == null)
        {
          ObjectContextViewModel context = @this.context;
          NotificationCollectionViewModel notifications = MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.Notifications;
          NotificationRequestBuilder notification = NotificationRequestBuilderModule.notification;
          NotificationRequestBuilder title = NotificationRequestBuilderModule.notification;
          NotificationRequestBuilder warning = NotificationRequestBuilderModule.notification;
          // Each builder call wraps the last: warning(null) starts a warning request, title sets
          // the heading and message sets the body; all three receivers are the same module value.
          NotificationRequest request = notification.message(title.title(warning.warning(null), "Translation key not found"), "No translation key found for node.");
          _ = NotificationViewModelMapExtensions.Notify(notifications, request);
          return null;
        }
        Clipboard.SetText(value);
        ObjectContextViewModel copiedContext = @this.context;
        // Unlike the plain copy handlers, this passes Some with the copied key, so the
        // notification shows which value went to the clipboard.
        _ = NotificationViewModelMapExtensions.CopiedToClipboard(MemoryManagement.Deref<WorkspaceViewModel>(copiedContext.weakWorkspace).Context.Notifications, FSharpOption<string>.Some("Translation key copied to clipboard: " + value), null);
        return null;
      }
    }

    [Serializable]
    internal sealed class ObjectElementCanCopyTranslationKey<TArg> : FSharpFunc<TArg, bool>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementCanCopyTranslationKey(ObjectElementViewModel @this) { this.@this = @this; }

      public override bool Invoke(TArg parameter)
      {
        // Needs both the semantic check on contextNodePath and the developer feature of the application; the
        // check on contextNodePath runs first and cuts off the second.
        if (!XliffSemanticsExtensions.HasTranslationId(@this.context.contextNodePath))
          return false;
        ObjectContextViewModel context = @this.context;
        return MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.Application.HasDeveloperFeature;
      }
    }

    [Serializable]
    internal sealed class ObjectElementCopyPathTranslationKey<TArg> : FSharpFunc<TArg, Unit>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementCopyPathTranslationKey(ObjectElementViewModel @this) { this.@this = @this; }

      public override Unit Invoke(TArg parameter)
      {
        // Builds a path-based key with the two flags false and true; a null result takes the same
        // warning path as ObjectElementCopyTranslationKey.
        string value = @this.CreatePathKey(false, true);
        if (value == null)
        {
          ObjectContextViewModel context = @this.context;
          NotificationCollectionViewModel notifications = MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.Notifications;
          NotificationRequestBuilder notification = NotificationRequestBuilderModule.notification;
          NotificationRequestBuilder title = NotificationRequestBuilderModule.notification;
          NotificationRequestBuilder warning = NotificationRequestBuilderModule.notification;
          NotificationRequest request = notification.message(title.title(warning.warning(null), "Translation key not found"), "No translation key found for node.");
          _ = NotificationViewModelMapExtensions.Notify(notifications, request);
          return null;
        }
        // Same copy-and-notify steps as ObjectElementCopyTranslationKey, but with the path-based
        // key.
        Clipboard.SetText(value);
        ObjectContextViewModel copiedContext = @this.context;
        _ = NotificationViewModelMapExtensions.CopiedToClipboard(MemoryManagement.Deref<WorkspaceViewModel>(copiedContext.weakWorkspace).Context.Notifications, FSharpOption<string>.Some("Translation key copied to clipboard: " + value), null);
        return null;
      }
    }

    [Serializable]
    internal sealed class ObjectElementCanCopyPathTranslationKey<TArg> : FSharpFunc<TArg, bool>
    {
      public ObjectElementViewModel @this;
      internal ObjectElementCanCopyPathTranslationKey(ObjectElementViewModel @this) { this.@this = @this; }

      public override bool Invoke(TArg parameter)
      {
        // Same gating as ObjectElementCanCopyTranslationKey: the semantic check on contextNodePath first, then the developer feature.
        if (!XliffSemanticsExtensions.HasTranslationId(@this.context.contextNodePath))
          return false;
        ObjectContextViewModel context = @this.context;
        return MemoryManagement.Deref<WorkspaceViewModel>(context.weakWorkspace).Context.Application.HasDeveloperFeature;
      }
    }

    /// <summary>
    /// Writes the container-level fields of one contextualized translation unit, then its file and
    /// unit parts in nested scopes.
    /// </summary>
    [Serializable]
    internal sealed class WriteContextualizedTranslationUnit : FSharpFunc<Unit, Unit>
    {
      public PrettyTextBuilder sb;

      public ContextualizedXliffTranslationUnit ctu;

      [DebuggerNonUserCode]
      internal WriteContextualizedTranslationUnit(PrettyTextBuilder sb, ContextualizedXliffTranslationUnit ctu)
      {
        this.sb = sb;
        this.ctu = ctu;
      }

      public override Unit Invoke(Unit unitVar0)
      {
        PrettyTextBuilder sb = this.sb;
        bool isExclusiveToContainerModule = ctu.IsExclusiveToContainerModule;
        sb.AppendLine("IsExclusiveToContainerModule = " + isExclusiveToContainerModule.ToString());
        PrettyTextBuilder sb2 = this.sb;
        Guid containerModuleId = ctu.ContainerModuleId;
        // A null format with the invariant culture gives the default Guid form: 32 hex digits in
        // five hyphenated groups, 36 characters in all.
        sb2.AppendLine("ContainerModuleId = " + containerModuleId.ToString(null, CultureInfo.InvariantCulture));
        this.sb.AppendLine("ContainerModuleName = " + ctu.ContainerModuleName);
        PrettyTextBuilder sb4 = this.sb;
        FilePath filePath = ctu.FilePath;
        // The file's whole path is printed.
        sb4.AppendLine("FilePath = " + filePath.Name);
        // File is written before TranslationUnit; both closures take the same builder, so their
        // output nests under these scopes in this order.
        this.sb.Scope("File", new DumpTranslationUnitFile(this.sb, ctu));
        this.sb.Scope("TranslationUnit", new DumpTranslationUnit(this.sb, ctu));
        return null;
      }
    }

    [Serializable]
    internal sealed partial class DumpTranslationUnitFile : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// The same builder as the writer's, so whatever this closure writes lands inside the "File"
      /// scope.
      /// </summary>
      public PrettyTextBuilder sb;

      /// <summary>
      /// The unit whose file details this closure writes.
      /// </summary>
      public ContextualizedXliffTranslationUnit ctu;

      [DebuggerNonUserCode]
      internal DumpTranslationUnitFile(PrettyTextBuilder sb, ContextualizedXliffTranslationUnit ctu)
      {
        this.sb = sb;
        this.ctu = ctu;
      }
    }
  }
}
