/*
 * Supplies the callbacks behind field, field group and key elements of an object view: commands
 * that open usages or flow windows, checks for whether those commands can run, and builders that
 * turn identifiers into decorated WPF text runs. Callbacks that need the workspace dereference the
 * context's weak workspace reference when invoked, and read the dialog service, graph service or
 * symbols from it at that moment. Content builders fill a new TextContentContainer's text block
 * with centered runs and separators and return that block. The field and key builders resolve each
 * name against the context node path and link it through Globalize, then ShowInBaseObject. Usages
 * commands pair a single-declaration search with a link filter that accepts every link.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace h.ae
{
internal static partial class Container
{
internal sealed partial class SystemFieldFindUsages : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
{
  /// <summary>
  /// Opens the usages window for the declaration behind this system field element. The search
  /// targets that single declaration with no result limit (ValueNone), all object kinds, an unset
  /// boolean option and a link filter that keeps every link. The dialog service is fetched from the
  /// workspace on each call, and the returned null is the F# unit value.
  /// </summary>
  public override Microsoft.FSharp.Core.Unit Invoke(object argument)
  {
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    Vallavan.Prism.IWorkspaceDialogService dialogService = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.WorkspaceDialogService;
    Microsoft.FSharp.Core.FSharpValueOption<int> maxResults = Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
    Vallavan.Semantics.SearchObjectFilter objectFilter = Vallavan.Semantics.SearchObjectFilter.All;
    // DeclarationReference is unwrapped with Value without a check, so this command expects the
    // element to have a declaration reference.
    dialogService.UsagesWindow(new Vallavan.Semantics.DeclarationReferenceSearchOptions(Vallavan.Semantics.DeclarationTarget.NewSingle(((Vallavan.Prism.ViewModel.ObjectElementViewModel)this.@this).DeclarationReference.Value), maxResults, objectFilter, Microsoft.FSharp.Core.FSharpValueOption<bool>.ValueNone, Container.SystemFieldUsagesLinkFilter.Instance), null);
    return null;
  }
}

/// <summary>
/// Link predicate for the system field usages search; it returns true for every link, so no usage
/// is dropped. It keeps no state, so the single shared Instance serves every search.
/// </summary>
[System.Serializable]
internal sealed class SystemFieldUsagesLinkFilter : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.Link, bool>
{
  [System.Diagnostics.DebuggerNonUserCode]
  internal SystemFieldUsagesLinkFilter()
  {
  }
  public override bool Invoke(Vallavan.Semantics.Link link)
  {
    return true;
  }
  internal static readonly Container.SystemFieldUsagesLinkFilter Instance = new Container.SystemFieldUsagesLinkFilter();
}

/// <summary>
/// Decides whether the find-flows command for a system field can run. Checks run in a fixed order,
/// and the first one that fails supplies the message: no active graph service, a syntax translation
/// error, a name resolution translation error, and then a graph built only at procedural detail.
/// Example: with a graph present, no errors and Procedural detail, the result is the 'full graph
/// required' failure; with any other detail it is Enabled.
/// </summary>
[System.Serializable]
internal sealed class SystemFieldFlowsCanExecute : Microsoft.FSharp.Core.FSharpFunc<object, Vallavan.Prism.CommandArgumentStatus>
{
  public Vallavan.Prism.ViewModel.SystemFieldViewModel @this;
  public override Vallavan.Prism.CommandArgumentStatus Invoke(object argument)
  {
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Graph.ICodeGraphService> graphService;
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    graphService = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.ActiveGraphService;
    // An F# option holding None is represented as null, so this check means no graph service is
    // active. The later steps read graphService.Value and rely on this early return having
    // happened first.
    if ((object)graphService == null)
      return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("graph unavailable");
    // Translation errors are looked up for the object the field is defined in (DefinedInObject),
    // not for the field itself. A non-null result means an error is recorded and the command is
    // disabled.
    if ((object)Vallavan.Graph.CodeGraphServiceExtensions.TrySyntaxTranslationError(graphService.Value, this.@this.context.DefinedInObject) != null)
      return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("graph syntax translation error");
    if ((object)Vallavan.Graph.CodeGraphServiceExtensions.TryNameResolutionTranslationError(graphService.Value, this.@this.context.DefinedInObject) != null)
      return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("graph name resolution translation error");
    // Only the procedural level is rejected; every other detail value falls through to Enabled.
    Vallavan.Graph.CodeGraphDetail detail = graphService.Value.Detail.Value;
    Vallavan.Graph.CodeGraphDetail procedural = Vallavan.Graph.CodeGraphDetail.Procedural;
    if (detail.Equals(procedural))
      return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("full graph required");
    return Vallavan.Prism.CommandArgumentStatus.Enabled;
  }
}

/// <summary>
/// Opens the flows window for this system field. The direction comes from the feature: Inbound
/// builds an inbound-flows scenario and Outbound builds an outbound one, both rooted at this
/// element's declaration reference.
/// </summary>
[System.Serializable]
internal sealed class SystemFieldFindFlows : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
{
  public Vallavan.Prism.ViewModel.SystemFieldViewModel @this;
  public Vallavan.License.PrismFeature feature;
  public override Microsoft.FSharp.Core.Unit Invoke(object argument)
  {
    Vallavan.Prism.FlowScenario scenario;
    // TryFindFlowsDirection is unwrapped with Value without a check, so this command expects a
    // feature that carries a flow direction.
    switch (this.feature.TryFindFlowsDirection.Value)
    {
      case Vallavan.License.FlowDirection.Inbound:
        scenario = Vallavan.Prism.FlowScenario.NewInboundFlows(((Vallavan.Prism.ViewModel.ObjectElementViewModel)this.@this).DeclarationReference.Value, null);
        break;
      case Vallavan.License.FlowDirection.Outbound:
        scenario = Vallavan.Prism.FlowScenario.NewOutboundFlows(((Vallavan.Prism.ViewModel.ObjectElementViewModel)this.@this).DeclarationReference.Value, null);
        break;
      // Any direction other than the two handled cases raises MatchFailureException, so no window
      // opens.
      default:
        throw new Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs", 10663, 26);
    }
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    // The scenario is wrapped in FlowOptions with a null second argument and passed to the dialog
    // service fetched from the workspace at call time.
    Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.WorkspaceDialogService.FlowsWindow(new Vallavan.Prism.FlowOptions(scenario, null));
    return null;
  }
}

/// <summary>
/// Builds the content for a field modification entry. It is a single run holding the field's name,
/// decorated as a reference to the resolved field declaration and linked through a field
/// modification link for that identifier.
/// </summary>
[System.Serializable]
internal sealed class FieldModificationContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public Vallavan.Prism.ViewModel.FieldModificationViewModel @this;
  public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
  {
    Vallavan.Prism.ViewModel.TextContentContainer container = new Vallavan.Prism.ViewModel.TextContentContainer();
    System.Windows.Documents.Run nameRun = new System.Windows.Documents.Run(this.@this.fieldIdentifier.Name);
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    // The identifier is resolved relative to the context's node path using the workspace symbols,
    // so the decoration reflects the declaration visible from this context.
    Vallavan.Semantics.DeclarationReference declarationReference = Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(context.contextNodePath, this.@this.fieldIdentifier, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.Symbols);
    // The link is first made global by the context and then passed through ShowInBaseObject.
    // DecorateRun receives it as Some, together with the left-click navigation setting taken from
    // the object view settings.
    Vallavan.Semantics.Link link = context.ShowInBaseObject(context.Globalize(Vallavan.Semantics.Link.NewFieldModificationLink(this.@this.fieldIdentifier)));
    Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declarationReference, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context, nameRun, FSharpOption<Vallavan.Semantics.Link>.Some(link), null, FSharpOption<bool>.Some(context.objectViewSettings.leftClickToNavigate));
    // Centered baseline alignment is set on every run in these builders so that names and
    // separators line up within one text block.
    nameRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
    container.textBlock.Inlines.Add(nameRun);
    return container.textBlock;
  }
}

/// <summary>
/// Builds the header for a field group: the group's name as one run styled with the header title
/// skin. Unlike the field builders, it does not resolve, decorate or link the name.
/// </summary>
[System.Serializable]
internal sealed class FieldGroupHeaderContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public Vallavan.Prism.ViewModel.FieldGroupViewModel @this;
  public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
  {
    Vallavan.Prism.ViewModel.TextContentContainer container = new Vallavan.Prism.ViewModel.TextContentContainer();
    System.Windows.Documents.Run headerRun = new System.Windows.Documents.Run(this.@this.groupIdentifier.Name);
    Vallavan.Prism.SkinExtensions.ApplySkin(headerRun, Vallavan.Prism.Skin.Header.TextElement.Title);
    headerRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
    container.textBlock.Inlines.Add(headerRun);
    return container.textBlock;
  }
}

/// <summary>
/// Builds the list of a field group's fields, taken from the second item of the group's node. Each
/// field name becomes a decorated run preceded by a separator: the header separator before the
/// first field and the list separator before each later one. Example: for fields A, B and C the
/// inlines are header separator, A, list separator, B, list separator, C. An empty list yields an
/// empty text block.
/// </summary>
[System.Serializable]
internal sealed class FieldGroupFieldsContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public Vallavan.Prism.ViewModel.FieldGroupViewModel @this;
  public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
  {
    Vallavan.Prism.ViewModel.TextContentContainer container = new Vallavan.Prism.ViewModel.TextContentContainer();
    bool isFirst = true;
    // The loop walks the F# list by hand, and an empty list has a null tail, so the body runs once
    // per element. For [A; B], A is handled while the tail is [B], B is handled while the tail is
    // the empty list, and the loop stops when the next tail is null.
    Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Identifier> remaining = this.@this.node.Node.Item2;
    Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Identifier> tail = remaining.TailOrNull;
    while ((object)tail != null)
    {
      Vallavan.Syntax.Identifier fieldId = remaining.HeadOrDefault;
      // isFirst selects the header separator once and is cleared before any later field is
      // handled.
      if (isFirst)
      {
        isFirst = false;
        System.Windows.Documents.Run separator = Vallavan.Prism.ViewModel.UIHelper.DeclarationHeaderSeparator();
        separator.BaselineAlignment = System.Windows.BaselineAlignment.Center;
        container.textBlock.Inlines.Add(separator);
      }
      else
      {
        System.Windows.Documents.Run separator = Vallavan.Prism.ViewModel.UIHelper.DeclarationListSeparator();
        separator.BaselineAlignment = System.Windows.BaselineAlignment.Center;
        container.textBlock.Inlines.Add(separator);
      }
      System.Windows.Documents.Run fieldRun = new System.Windows.Documents.Run(fieldId.Name);
      Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
      Vallavan.Semantics.DeclarationReference declarationReference = Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(context.contextNodePath, fieldId, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.Symbols);
      // Every field run carries the same link to the field group rather than a link of its own,
      // while its decoration still uses the field's own resolved declaration reference.
      Vallavan.Semantics.Link link = context.ShowInBaseObject(context.Globalize(Vallavan.Semantics.Link.NewFieldGroupLink(this.@this.groupIdentifier)));
      Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declarationReference, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context, fieldRun, FSharpOption<Vallavan.Semantics.Link>.Some(link), null, FSharpOption<bool>.Some(context.objectViewSettings.leftClickToNavigate));
      fieldRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
      container.textBlock.Inlines.Add(fieldRun);
      // Advancing both remaining and tail keeps tail one step ahead of the current element, and
      // tail is what the loop condition tests.
      remaining = tail;
      tail = remaining.TailOrNull;
    }
    return container.textBlock;
  }
}

/// <summary>
/// Decides whether a field group feature command can run. It fails with 'graph unavailable' only
/// when the feature's union case carries FindFlowsFeatureAttribute and no graph service is active.
/// Features without that attribute are enabled even without a graph, and find-flows features are
/// enabled whenever a graph exists, with none of the translation-error or detail checks used for
/// system fields.
/// </summary>
[System.Serializable]
internal sealed class FieldGroupFeatureCanExecute : Microsoft.FSharp.Core.FSharpFunc<object, Vallavan.Prism.CommandArgumentStatus>
{
  public Vallavan.Prism.ViewModel.FieldGroupViewModel @this;
  public Vallavan.License.PrismFeature feature;
  public override Vallavan.Prism.CommandArgumentStatus Invoke(object argument)
  {
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Graph.ICodeGraphService> graphService;
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    graphService = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.ActiveGraphService;
    // The attribute lookup yields null when the union case lacks the attribute, and the graph
    // option is null when no graph service is active; both must hold for the failure.
    if ((object)Vallavan.Basis.Reflection.tryGetUnionCaseAttribute<Vallavan.License.PrismFeature, Vallavan.License.FindFlowsFeatureAttribute>(this.feature) != null && (object)graphService == null)
      return Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("graph unavailable");
    return Vallavan.Prism.CommandArgumentStatus.Enabled;
  }
}

/// <summary>
/// Opens the usages window for the field group's declaration with the same search settings as the
/// system field command: one declaration, no limit, all objects, an unset boolean option, and a
/// link filter that keeps every link.
/// </summary>
[System.Serializable]
internal sealed class FieldGroupFindUsages : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
{
  public Vallavan.Prism.ViewModel.FieldGroupViewModel @this;
  public override Microsoft.FSharp.Core.Unit Invoke(object argument)
  {
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    Vallavan.Prism.IWorkspaceDialogService dialogService = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.WorkspaceDialogService;
    Microsoft.FSharp.Core.FSharpValueOption<int> maxResults = Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
    Vallavan.Semantics.SearchObjectFilter objectFilter = Vallavan.Semantics.SearchObjectFilter.All;
    dialogService.UsagesWindow(new Vallavan.Semantics.DeclarationReferenceSearchOptions(Vallavan.Semantics.DeclarationTarget.NewSingle(((Vallavan.Prism.ViewModel.ObjectElementViewModel)this.@this).DeclarationReference.Value), maxResults, objectFilter, Microsoft.FSharp.Core.FSharpValueOption<bool>.ValueNone, Container.FieldGroupUsagesLinkFilter.Instance), null);
    return null;
  }
}

/// <summary>
/// Accepts every link in field group usage results. Because it keeps no state, one Instance is
/// shared.
/// </summary>
[System.Serializable]
internal sealed class FieldGroupUsagesLinkFilter : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.Link, bool>
{
  [System.Diagnostics.DebuggerNonUserCode]
  internal FieldGroupUsagesLinkFilter()
  {
  }
  public override bool Invoke(Vallavan.Semantics.Link link)
  {
    return true;
  }
  internal static readonly Container.FieldGroupUsagesLinkFilter Instance = new Container.FieldGroupUsagesLinkFilter();
}

/// <summary>
/// Builds the content for a field group modification. The group name comes first as a decorated run
/// linked to the field group, followed by the fields being added, each introduced by a separator as
/// in the field group list. Every field run carries the same field group modification link, built
/// from the group identifier. Example: adding X and Y to group G yields G, header separator, X,
/// list separator, Y; with no fields to add, only G remains.
/// </summary>
[System.Serializable]
internal sealed class FieldGroupModificationContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public Vallavan.Prism.ViewModel.FieldGroupModificationViewModel @this;
  public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
  {
    Vallavan.Prism.ViewModel.TextContentContainer container = new Vallavan.Prism.ViewModel.TextContentContainer();
    System.Windows.Documents.Run groupRun = new System.Windows.Documents.Run(this.@this.fieldGroupIdentifier.Name);
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    Vallavan.Semantics.DeclarationReference groupReference = Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(context.contextNodePath, this.@this.fieldGroupIdentifier, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.Symbols);
    Vallavan.Semantics.Link groupLink = context.ShowInBaseObject(context.Globalize(Vallavan.Semantics.Link.NewFieldGroupLink(this.@this.fieldGroupIdentifier)));
    Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(groupReference, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context, groupRun, FSharpOption<Vallavan.Semantics.Link>.Some(groupLink), null, FSharpOption<bool>.Some(context.objectViewSettings.leftClickToNavigate));
    groupRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
    container.textBlock.Inlines.Add(groupRun);
    bool isFirst = true;
    // fieldsToAddIds is walked with the same tail-ahead loop, which runs once per identifier and
    // not at all for an empty list.
    Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Identifier> remaining = this.@this.fieldsToAddIds;
    Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Identifier> tail = remaining.TailOrNull;
    while ((object)tail != null)
    {
      Vallavan.Syntax.Identifier fieldId = remaining.HeadOrDefault;
      if (isFirst)
      {
        isFirst = false;
        System.Windows.Documents.Run separator = Vallavan.Prism.ViewModel.UIHelper.DeclarationHeaderSeparator();
        separator.BaselineAlignment = System.Windows.BaselineAlignment.Center;
        container.textBlock.Inlines.Add(separator);
      }
      else
      {
        System.Windows.Documents.Run separator = Vallavan.Prism.ViewModel.UIHelper.DeclarationListSeparator();
        separator.BaselineAlignment = System.Windows.BaselineAlignment.Center;
        container.textBlock.Inlines.Add(separator);
      }
      // context is reassigned to the same view model context on each pass, so every field name
      // resolves against the same context node path as the group.
      context = this.@this.context;
      Vallavan.Semantics.DeclarationReference fieldReference = Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(context.contextNodePath, fieldId, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.Symbols);
      System.Windows.Documents.Run fieldRun = new System.Windows.Documents.Run(fieldId.Name);
      Vallavan.Semantics.Link fieldLink = context.ShowInBaseObject(context.Globalize(Vallavan.Semantics.Link.NewFieldGroupModificationLink(this.@this.fieldGroupIdentifier)));
      Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(fieldReference, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context, fieldRun, FSharpOption<Vallavan.Semantics.Link>.Some(fieldLink), null, FSharpOption<bool>.Some(context.objectViewSettings.leftClickToNavigate));
      fieldRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
      container.textBlock.Inlines.Add(fieldRun);
      remaining = tail;
      tail = remaining.TailOrNull;
    }
    return container.textBlock;
  }
}

/// <summary>
/// Builds the list of a key's fields. Names are first mapped to identifier and run pairs. Each run
/// is then decorated with its resolved declaration and a link to the key, and a list separator
/// follows every field except the last. Example: fields A, B and C give A, separator, B, separator,
/// C; a single field gets no separator, and an empty list gives an empty text block.
/// </summary>
[System.Serializable]
internal sealed class KeyFieldsContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public Vallavan.Prism.ViewModel.KeyViewModel @this;
  public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
  {
    Vallavan.Prism.ViewModel.TextContentContainer container = new Vallavan.Prism.ViewModel.TextContentContainer();
    // KeyFieldRun creates the runs up front, so each pair keeps its identifier next to the run
    // that will display it.
    Microsoft.FSharp.Collections.FSharpList<System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run>> fieldRuns = Microsoft.FSharp.Collections.ListModule.Map<Vallavan.Syntax.Identifier, System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run>>(Container.KeyFieldRun.Instance, this.@this.fields);
    int index = 0;
    Microsoft.FSharp.Collections.FSharpList<System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run>> remaining = fieldRuns;
    Microsoft.FSharp.Collections.FSharpList<System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run>> tail = remaining.TailOrNull;
    while ((object)tail != null)
    {
      System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run> entry = remaining.HeadOrDefault;
      // position is the zero-based index of the current field; it is compared with the field count
      // to leave out the separator after the last field.
      int position = index;
      Vallavan.Syntax.Identifier fieldId = entry.Item1;
      System.Windows.Documents.Run fieldRun = entry.Item2;
      Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
      Vallavan.Semantics.DeclarationReference declarationReference = Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(context.contextNodePath, fieldId, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.Symbols);
      // Every field run links to the key itself through the key identifier, not to its individual
      // field.
      Vallavan.Semantics.Link link = context.ShowInBaseObject(context.Globalize(Vallavan.Semantics.Link.NewKeyLink(this.@this.keyIdentifier)));
      Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declarationReference, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context, fieldRun, FSharpOption<Vallavan.Semantics.Link>.Some(link), null, FSharpOption<bool>.Some(context.objectViewSettings.leftClickToNavigate));
      fieldRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
      container.textBlock.Inlines.Add(fieldRun);
      // fields.Length is taken from the original list, which has as many items as the mapped list
      // being walked, so position equals Length - 1 exactly at the last field. Example: with three
      // fields, positions 0 and 1 add separators and position 2 does not.
      if (position < this.@this.fields.Length - 1)
      {
        System.Windows.Documents.Run separator = Vallavan.Prism.ViewModel.UIHelper.DeclarationListSeparator();
        separator.BaselineAlignment = System.Windows.BaselineAlignment.Center;
        container.textBlock.Inlines.Add(separator);
      }
      index = index + 1;
      remaining = tail;
      tail = remaining.TailOrNull;
    }
    return container.textBlock;
  }
}

/// <summary>
/// Pairs an identifier with a new plain run showing its name. It keeps no state, so ListModule.Map
/// uses the shared Instance.
/// </summary>
[System.Serializable]
internal sealed class KeyFieldRun : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Syntax.Identifier, System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run>>
{
  [System.Diagnostics.DebuggerNonUserCode]
  internal KeyFieldRun()
  {
  }
  public override System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run> Invoke(Vallavan.Syntax.Identifier fid)
  {
    return new System.Tuple<Vallavan.Syntax.Identifier, System.Windows.Documents.Run>(fid, new System.Windows.Documents.Run(fid.Name));
  }
  internal static readonly Container.KeyFieldRun Instance = new Container.KeyFieldRun();
}

/// <summary>
/// Predicate over identifiers: it passes a field's name to the stored IdNameFilter and returns that
/// filter's Accept result, so a name search expression can filter field lists.
/// </summary>
[System.Serializable]
internal sealed class FieldIdFilter : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Syntax.Identifier, bool>
{
  public Vallavan.Syntax.IdNameFilter searchExpression;
  [System.Diagnostics.DebuggerNonUserCode]
  internal FieldIdFilter(Vallavan.Syntax.IdNameFilter searchExpression)
  {
    this.searchExpression = searchExpression;
  }
  public override bool Invoke(Vallavan.Syntax.Identifier fieldId)
  {
    return this.searchExpression.Accept(fieldId.Name);
  }
}

/// <summary>
/// Opens the usages window for the key's declaration with one declaration target, no result limit,
/// all objects, an unset boolean option and a link filter that keeps every link.
/// </summary>
[System.Serializable]
internal sealed class KeyFindUsages : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
{
  public Vallavan.Prism.ViewModel.KeyViewModel @this;
  public override Microsoft.FSharp.Core.Unit Invoke(object argument)
  {
    Vallavan.Semantics.DeclarationReference declarationReference = ((Vallavan.Prism.ViewModel.ObjectElementViewModel)this.@this).DeclarationReference.Value;
    Vallavan.Prism.ViewModel.ObjectContextViewModel context = this.@this.context;
    Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.WorkspaceDialogService.UsagesWindow(new Vallavan.Semantics.DeclarationReferenceSearchOptions(Vallavan.Semantics.DeclarationTarget.NewSingle(declarationReference), Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone, Vallavan.Semantics.SearchObjectFilter.All, Microsoft.FSharp.Core.FSharpValueOption<bool>.ValueNone, Container.KeyUsagesLinkFilter.Instance), null);
    return null;
  }
}

/// <summary>
/// Accepts every link in key usage results. Because it keeps no state, one Instance is shared.
/// </summary>
[System.Serializable]
internal sealed class KeyUsagesLinkFilter : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.Link, bool>
{
  [System.Diagnostics.DebuggerNonUserCode]
  internal KeyUsagesLinkFilter()
  {
  }
  public override bool Invoke(Vallavan.Semantics.Link link)
  {
    return true;
  }
  internal static readonly Container.KeyUsagesLinkFilter Instance = new Container.KeyUsagesLinkFilter();
}

/// <summary>
/// Builds a page control's header: the control's name as a run styled with the header title skin.
/// The view model attaches to that run a context menu for the stored node label and global
/// declaration reference.
/// </summary>
[System.Serializable]
internal sealed class PageControlHeaderContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
{
  public Vallavan.Semantics.DeclarationReference globalDeclRef;
  public Vallavan.Graph.NodeLabel nodeLabel;
  /// <summary>
  /// The view model is held through an F# reference cell, and CheckThis guards each read of its
  /// contents in case the cell is read before it has been filled.
  /// </summary>
  public Microsoft.FSharp.Core.FSharpRef<Vallavan.Prism.ViewModel.PageControlViewModel> @this;
  public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
  {
    Vallavan.Prism.ViewModel.TextContentContainer container = new Vallavan.Prism.ViewModel.TextContentContainer();
    System.Windows.Documents.Run headerRun = new System.Windows.Documents.Run(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<Vallavan.Prism.ViewModel.PageControlViewModel>(this.@this.contents).Name);
    Vallavan.Prism.SkinExtensions.ApplySkin(headerRun, Vallavan.Prism.Skin.Header.TextElement.Title);
    // The context menu is attached to the same run that is added to the text block below, so the
    // menu belongs to the header text.
    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<Vallavan.Prism.ViewModel.PageControlViewModel>(this.@this.contents).AddDeclarationReferenceContextMenu(this.nodeLabel, this.globalDeclRef, headerRun);
    headerRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
    container.textBlock.Inlines.Add(headerRun);
    return container.textBlock;
  }
}

/// <summary>
/// Forwards an applied move change to the page control's AddAppliedMove and returns null, the F#
/// unit value, so it can be used wherever a function from a move to unit is expected.
/// </summary>
[System.Serializable]
internal sealed class PageControlAddAppliedMove : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.AppliedMoveControlChangeViewModel, Microsoft.FSharp.Core.Unit>
{
  public Vallavan.Prism.ViewModel.PageControlViewModel @this;
  public override Microsoft.FSharp.Core.Unit Invoke(Vallavan.Prism.ViewModel.AppliedMoveControlChangeViewModel move)
  {
    this.@this.AddAppliedMove(move);
    return null;
  }
}

[System.Serializable]
internal sealed partial class SystemPartControlContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
{
  /// <summary>
  /// Holds the system part control view model directly, next to the reference cell below that
  /// refers to the same view model type.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public Vallavan.Prism.ViewModel.SystemPartControlViewModel @this;
  public Microsoft.FSharp.Core.FSharpRef<Vallavan.Prism.ViewModel.SystemPartControlViewModel> this0;
}
}
}
