/*
 * Backs a window that builds event subscriber source text from a publisher scenario and the user's
 * options, and adds two small WPF helpers. Each output-affecting setter stores its value through
 * SetAndThen and, when that returns true, calls UpdateEventSubscriberSource. That method maps the
 * scenario to a publisher descriptor, builds an EventSubscriber from the fields, and passes both,
 * with the workspace symbols, to the generator. A scenario whose descriptor cannot be built yields
 * an empty source string. ViewUI returns a lazily built element that is reused while it is alive
 * and unparented, and TextContentContainer gathers inline content into one TextBlock.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.FeatureTelemetry;
using static Vallavan.Syntax.Extensions;

namespace Vallavan.Prism.ViewModel {
  [Serializable] [Sealed] [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed partial class EventSubscriberSourceGeneratorViewModel : WindowViewModel {
    /// <summary>
    /// Supplies Symbols to the generator and Notifications after a clipboard copy.
    /// </summary>
    internal IMemorySafeWorkspaceService workspace;
    /// <summary>
    /// Passed unchanged as the first argument of the EventSubscriber built in GetEventSubscriber.
    /// </summary>
    internal int sender;
    /// <summary>
    /// The Tag of this union drives the derived properties: 0 business, 1 external business, 2
    /// integration, 3 internal, 4 database trigger and 5 page trigger, as the casts and descriptor
    /// mapping below show.
    /// </summary>
    internal EventPublisherScenario scenario;
    internal FSharpList<ParameterDeclarationMeta> parameters;
    internal string subscriberPrefix;
    internal string elementName;
    internal FSharpList<string> eventNames;
    internal string eventName;
    internal bool skipOnMissingLicence;
    internal bool skipOnMissingPermission;
    /// <summary>
    /// Null means no explicit choice, so GetEventSubscriber passes None for it even when the
    /// scenario supports the option.
    /// </summary>
    internal bool? includeSender;
    internal string eventSubscriberSource;
    internal TemporaryRecordSafeguardOption temporaryRecordSafeguardOption;
    internal bool hasTemporaryRecordSafeguardDocumentationLink;

    public string SubscriberPrefix {
      get {
        return this.subscriberPrefix;
      }

      set {
        if (SetAndThen(ref this.subscriberPrefix, value, "SubscriberPrefix")) {
          this.UpdateEventSubscriberSource();
        }
      }
    }

    public string EventName {
      get {
        return this.eventName;
      }

      set {
        if (SetAndThen(ref this.eventName, value, "EventName")) {
          this.UpdateEventSubscriberSource();
        }
      }
    }

    public FSharpList<string> EventNames {
      get {
        return this.eventNames;
      }
    }

    public string ElementName {
      get {
        return this.elementName;
      }
    }

    public bool SkipOnMissingLicence {
      get {
        return this.skipOnMissingLicence;
      }

      set {
        if (SetAndThen(ref this.skipOnMissingLicence, value, "SkipOnMissingLicence")) {
          this.UpdateEventSubscriberSource();
        }
      }
    }

    public bool SkipOnMissingPermission {
      get {
        return this.skipOnMissingPermission;
      }

      set {
        if (SetAndThen(ref this.skipOnMissingPermission, value, "SkipOnMissingPermission")) {
          this.UpdateEventSubscriberSource();
        }
      }
    }

    public bool? IncludeSender {
      get {
        return this.includeSender;
      }

      set {
        if (SetAndThen(ref this.includeSender, value, "IncludeSender")) {
          this.UpdateEventSubscriberSource();
        }
      }
    }

    /// <summary>
    /// Reads the IncludeSender flag from the item2 payload for business, integration and internal
    /// scenarios; external business, both trigger kinds and any other tag give false.
    /// </summary>
    public bool SupportsIncludeSender {
      get {
        var _pat = this.scenario;
        switch (_pat.Tag) {
          case 0: {
            var scenario = (EventPublisherScenario.BusinessEvent)_pat;
            return scenario.item2.IncludeSender;
          }

          case 1: {
            break;
          }

          case 2: {
            var scenario = (EventPublisherScenario.IntegrationEvent)_pat;
            return scenario.item2.IncludeSender;
          }

          case 3: {
            var scenario = (EventPublisherScenario.InternalEvent)_pat;
            return scenario.item2.IncludeSender;
          }

          case 4: {
            break;
          }

          default: {
            break;
          }
        }

        return false;
      }
    }

    public TemporaryRecordSafeguardOption TemporaryRecordSafeguardOption {
      get {
        return this.temporaryRecordSafeguardOption;
      }

      set {
        if (SetAndThen(ref this.temporaryRecordSafeguardOption, value, "TemporaryRecordSafeguardOption")) {
          // The computed link-option visibility depends on this field and has no setter of its
          // own, so its change is raised here.
          base.OnPropertyChanged("ShowTemporaryRecordSafeguardDocumentationLinkOption");
          this.UpdateEventSubscriberSource();
        }
      }
    }

    public TemporaryRecordSafeguardOption[] TemporaryRecordSafeguardOptions {
      get {
        // Lists every member of the enum for a selection list; a new array is returned on each
        // read.
        return global::System.Enum.GetValues<TemporaryRecordSafeguardOption>();
      }
    }

    public bool HasTemporaryRecordSafeguardDocumentationLink {
      get {
        return this.hasTemporaryRecordSafeguardDocumentationLink;
      }

      set {
        if (SetAndThen(ref this.hasTemporaryRecordSafeguardDocumentationLink, value, "HasTemporaryRecordSafeguardDocumentationLink")) {
          this.UpdateEventSubscriberSource();
        }
      }
    }

    /// <summary>
    /// True only when a safeguard other than None is chosen and the scenario is a database trigger;
    /// Temporary on a page trigger gives false.
    /// </summary>
    public bool ShowTemporaryRecordSafeguardDocumentationLinkOption {
      get {
        var vm = this;
        switch (this.temporaryRecordSafeguardOption) {
          case TemporaryRecordSafeguardOption.None: {
            return false;
          }

          default: {
            return vm.IsDatabaseTriggerEvent;
          }
        }
      }
    }

    public bool IsDatabaseTriggerEvent {
      get {
        var _pat = this.scenario;
        switch (_pat.Tag) {
          case 4: {
            return true;
          }

          default: {
            return false;
          }
        }
      }
    }

    public bool IsPageTriggerEvent {
      get {
        var _pat = this.scenario;
        switch (_pat.Tag) {
          case 5: {
            return true;
          }

          default: {
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Covers both trigger tags, 4 and 5; GetEventSubscriber uses it to decide whether the element
    /// name is included.
    /// </summary>
    public bool IsTriggerEvent {
      get {
        var _pat = this.scenario;
        switch (_pat.Tag) {
          case 4: {
            return true;
          }

          case 5: {
            return true;
          }

          default: {
            return false;
          }
        }
      }
    }

    /// <summary>
    /// UpdateEventSubscriberSource writes its result through this property rather than the field,
    /// so bindings receive the change notification.
    /// </summary>
    public string EventSubscriberSource {
      get {
        return this.eventSubscriberSource;
      }

      set {
        if (SetAndThen(ref this.eventSubscriberSource, value, "EventSubscriberSource")) {
          this.UpdateEventSubscriberSource();
        }
      }
    }

    /// <summary>
    /// Non-trigger scenarios wrap their item2 payload in the matching descriptor case. Trigger
    /// scenarios parse eventName as an enum member name, so a name that matches no member gives
    /// None and no source is generated.
    /// </summary>
    public FSharpOption<EventPublisherDescriptor> EventPublisherDescriptor {
      get {
        var _pat = this.scenario;
        switch (_pat.Tag) {
          case 0: {
            var scenario = (EventPublisherScenario.BusinessEvent)_pat;
            var a = scenario.item2;
            return FSharpOption<EventPublisherDescriptor>.Some(Vallavan.Index.EventPublisherDescriptor.NewBusinessEvent(a));
          }

          case 1: {
            var scenario = (EventPublisherScenario.ExternalBusinessEvent)_pat;
            var a = scenario.item2;
            return FSharpOption<EventPublisherDescriptor>.Some(Vallavan.Index.EventPublisherDescriptor.NewExternalBusinessEvent(a));
          }

          case 2: {
            var scenario = (EventPublisherScenario.IntegrationEvent)_pat;
            var a = scenario.item2;
            return FSharpOption<EventPublisherDescriptor>.Some(Vallavan.Index.EventPublisherDescriptor.NewIntegrationEvent(a));
          }

          case 3: {
            var scenario = (EventPublisherScenario.InternalEvent)_pat;
            var a = scenario.item2;
            return FSharpOption<EventPublisherDescriptor>.Some(Vallavan.Index.EventPublisherDescriptor.NewInternalEvent(a));
          }

          case 4: {
            // Enum.TryParse without ignoreCase is case-sensitive and also accepts numeric strings;
            // a null eventName makes it return false.
            if (Enum.TryParse(this.eventName, out DatabaseTriggerEvent triggerEvent)) {
              return FSharpOption<EventPublisherDescriptor>.Some(Vallavan.Index.EventPublisherDescriptor.NewDatabaseTriggerEvent(triggerEvent));
            }

            return null;
          }

          case 5: {
            if (Enum.TryParse(this.eventName, out PageTriggerEvent triggerEvent)) {
              return FSharpOption<EventPublisherDescriptor>.Some(Vallavan.Index.EventPublisherDescriptor.NewPageTriggerEvent(triggerEvent));
            }

            return null;
          }

          default: {
            return null;
          }
        }
      }
    }

    /// <summary>
    /// Turns the fields into an EventSubscriber, where each optional part becomes None unless it
    /// applies to the current scenario.
    /// </summary>
    public EventSubscriber GetEventSubscriber() {
      var vm = this;
      FSharpOption<string> triggerElementName;
      // Only trigger scenarios carry an element name; a null, empty or whitespace-only name gives
      // None.
      if (vm.IsTriggerEvent && !string.IsNullOrWhiteSpace(this.elementName)) {
        var elementName = this.elementName;
        triggerElementName = (elementName is not null) ? FSharpOption<string>.Some(elementName) : null;
      }
      else {
        triggerElementName = null;
      }

      FSharpOption<bool> includeSender;
      // Requires both scenario support and an explicit true or false; a null choice or an
      // unsupported scenario gives None.
      if (vm.SupportsIncludeSender && this.includeSender is { } includeSenderValue) {
        includeSender = FSharpOption<bool>.Some(includeSenderValue);
      }
      else {
        includeSender = null;
      }

      FSharpOption<TemporaryRecordSafeGuardEventSubscriberGeneratorOption> temporaryRecordSafeGuard;
      // The safeguard applies only to database triggers (tag 4); Temporary and Persistent carry
      // the documentation-link flag into the generator option.
      if (vm.scenario.Tag == 4) {
        switch (this.temporaryRecordSafeguardOption) {
          case TemporaryRecordSafeguardOption.None: {
            temporaryRecordSafeGuard = null;
            break;
          }

          case TemporaryRecordSafeguardOption.Temporary: {
            var hasDocumentationLink = this.hasTemporaryRecordSafeguardDocumentationLink;
            temporaryRecordSafeGuard = FSharpOption<TemporaryRecordSafeGuardEventSubscriberGeneratorOption>.Some(TemporaryRecordSafeGuardEventSubscriberGeneratorOption.NewTemporary(hasDocumentationLink));
            break;
          }

          case TemporaryRecordSafeguardOption.Persistent: {
            var hasDocumentationLink = this.hasTemporaryRecordSafeguardDocumentationLink;
            temporaryRecordSafeGuard = FSharpOption<TemporaryRecordSafeGuardEventSubscriberGeneratorOption>.Some(TemporaryRecordSafeGuardEventSubscriberGeneratorOption.NewPersistent(hasDocumentationLink));
            break;
          }

          // Reached only for an enum value outside the three named members, which throws instead
          // of silently producing no safeguard.
          default: {
            throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.EventSubscriberSourceGenerator.fs", 266, 26);
          }
        }
      }
      else {
        temporaryRecordSafeGuard = null;
      }

      return new EventSubscriber(this.sender, this.subscriberPrefix, this.eventName, triggerElementName, this.parameters, this.skipOnMissingLicence, this.skipOnMissingPermission, includeSender, temporaryRecordSafeGuard);
    }

    /// <summary>
    /// Returns None when the descriptor cannot be built; otherwise returns the generator's own
    /// option result, built from the current field values.
    /// </summary>
    public FSharpOption<string> GenerateEventSubscriberSource() {
      var vm = this;
      var eventPublisherDescriptorOption = this.EventPublisherDescriptor;
      if (eventPublisherDescriptorOption == null) {
        return null;
      }

      var eventPublisherDescriptor = eventPublisherDescriptorOption.Value;
      var eventSubscriber = vm.GetEventSubscriber();
      var symbols = this.workspace.Symbols;
      var text = EventSubscriberSourceGenerator.generate(eventSubscriber, eventPublisherDescriptor, symbols);
      return text;
    }

    /// <summary>
    /// Regenerates and publishes the text; a None result clears it to an empty string, and
    /// telemetry fires only when text was generated.
    /// </summary>
    public void UpdateEventSubscriberSource() {
      var vm = this;
      var value = vm.GenerateEventSubscriberSource();
      if (value == null) {
        this.EventSubscriberSource = "";
        return;
      }

      var eventSubscriberSource = value.Value;
      vm.EventSubscriberSource = eventSubscriberSource;
      FeatureTelemetry.Trigger(TelemetryEventKind.EventSubscriberSourceGenerated, null, null, null);
    }

    /// <summary>
    /// Regenerates from the current fields rather than reading the stored text, and does nothing
    /// when generation yields None or an empty string.
    /// </summary>
    public void CopyEventSubscriberSourceToClipboard() {
      var page = this;
      var gee = page.GenerateEventSubscriberSource();
      if (gee == null) {
        return;
      }

      var eventSubscriberSource = gee.Value;
      if (string.IsNullOrEmpty(eventSubscriberSource)) {
        return;
      }

      // Removes the indentation shared by all lines before the text goes to the clipboard, so
      // pasted code starts at column zero.
      var a = StringExtensions.TrimCommonIndent(eventSubscriberSource, 4, null);
      System.Windows.Clipboard.SetText(a);
      // Posts a notification to the workspace after the copy; the returned value is not used.
      var a2 = NotificationViewModelMapExtensions.Notify(this.workspace.Notifications, null, null, null, null, null, null, null, null);
      return;
    }

    /// <summary>
    /// A new command wrapping the copy method is created on each read; its parameter is ignored.
    /// </summary>
    public IRelayCommand<object> CopyEventSubscriberSourceToClipboardCommand {
      get {
        return Command.Sync<object>(FuncConvert.FromAction<object>(_ => this.CopyEventSubscriberSourceToClipboard()), null);
      }
    }
  }

  [Serializable] [Sealed] [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed partial class ViewUI {
    /// <summary>
    /// Factory for the element, invoked with null as its unit argument.
    /// </summary>
    internal FSharpFunc<Unit, UIElement> build;
    /// <summary>
    /// Held weakly so the cached element can be collected once nothing else references it.
    /// </summary>
    internal WeakReference<UIElement> cached;

    public UIElement Value {
      get {
        UIElement ui = null;
        // Three paths: a live element with no visual or logical parent is reused; a live element
        // already placed in a tree is left alone and a fresh one is built without caching it; a
        // collected element is rebuilt and cached.
        if (this.cached.TryGetTarget(out ui)) {
          if (VisualTreeHelper.GetParent(ui) is null && LogicalTreeHelper.GetParent(ui) is null) {
            return ui;
          }
          else {
            return this.build.Invoke(null);
          }
        }
        else {
          var built = this.build.Invoke(null);
          this.cached.SetTarget(built);
          return built;
        }
      }
    }
  }

  [Serializable] [Sealed] [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed class TextContentContainer {
    /// <summary>
    /// One TextBlock per container, created with it; UI always returns this same instance, so every
    /// Append call adds to it.
    /// </summary>
    internal System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();

    public UIElement UI {
      get {
        return this.textBlock;
      }
    }

    public object ToolTip {
      internal get {
        return this.textBlock.ToolTip;
      }

      set {
        this.textBlock.ToolTip = value;
      }
    }

    public TextDecorationCollection TextDecorations {
      internal get {
        return this.textBlock.TextDecorations;
      }

      set {
        this.textBlock.TextDecorations = value;
      }
    }

    /// <summary>
    /// Centering each inline on the baseline keeps text and embedded elements lined up in one row.
    /// </summary>
    public void Append(Inline inl) {
      inl.BaselineAlignment = BaselineAlignment.Center;
      this.textBlock.Inlines.Add(inl);
    }

    public void Append(UIElement ui) {
      // A UIElement cannot be added to Inlines directly, so it is wrapped in an InlineUIContainer
      // first.
      Inline inl = new InlineUIContainer(ui);
      inl.BaselineAlignment = BaselineAlignment.Center;
      this.textBlock.Inlines.Add(inl);
    }

    public void Append(TextContent element) {
      // The UI case goes through Append(UIElement) to be wrapped; any other content is cast to the
      // Inline case and added directly.
      if (element is TextContent.UI uiContent) {
        this.Append(uiContent.item);
      }
      else {
        var inlineContent = (TextContent.Inline)element;
        var inl = inlineContent.item;
        inl.BaselineAlignment = BaselineAlignment.Center;
        this.textBlock.Inlines.Add(inl);
      }
    }

    /// <summary>
    /// Appends a Run with no text, styled with Skin.Code.Run.Body before it is added, so its
    /// spacing follows that skin.
    /// </summary>
    public void AppendSpace() {
      var container = this;
      var run = new Run();
      SkinExtensions.ApplySkin(run, Skin.Code.Run.Body);
      container.Append(TextContent.NewInline(run));
    }
  }
}
