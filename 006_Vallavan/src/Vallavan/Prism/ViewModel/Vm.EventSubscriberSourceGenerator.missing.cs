using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using ParameterDeclarationMeta = Vallavan.Syntax.Extensions.ParameterDeclarationMeta;

namespace Vallavan.Prism.ViewModel
{
  // What the event subscriber source generator's view model uses and Vm.EventSubscriberSourceGenerator.cs
  // leaves out: its constructor, the subscriber it describes and the AL source written for it.

  /// <summary>The safeguard against temporary records a database trigger's subscriber starts with:
  /// run for temporary records only, or for persistent records only.</summary>
  [Serializable]
  public abstract class TemporaryRecordSafeGuardEventSubscriberGeneratorOption
  {
    TemporaryRecordSafeGuardEventSubscriberGeneratorOption(bool hasDocumentationLink) { HasDocumentationLink = hasDocumentationLink; }

    /// <summary>Whether a comment pointing at the documentation of IsTemporary goes with the safeguard.</summary>
    public bool HasDocumentationLink { get; }

    public static TemporaryRecordSafeGuardEventSubscriberGeneratorOption NewTemporary(bool hasDocumentationLink) => new Temporary(hasDocumentationLink);

    public static TemporaryRecordSafeGuardEventSubscriberGeneratorOption NewPersistent(bool hasDocumentationLink) => new Persistent(hasDocumentationLink);

    public bool IsTemporary => this is Temporary;

    public sealed class Temporary : TemporaryRecordSafeGuardEventSubscriberGeneratorOption
    {
      internal Temporary(bool hasDocumentationLink) : base(hasDocumentationLink) { }
    }

    public sealed class Persistent : TemporaryRecordSafeGuardEventSubscriberGeneratorOption
    {
      internal Persistent(bool hasDocumentationLink) : base(hasDocumentationLink) { }
    }
  }

  /// <summary>An event subscriber to write: the publishing object, the subscriber's name prefix,
  /// the event and its element, the publisher's parameters and the attribute's options.</summary>
  [Serializable]
  public sealed record EventSubscriber(
    int Sender,
    string SubscriberPrefix,
    string EventName,
    FSharpOption<string> ElementName,
    FSharpList<ParameterDeclarationMeta> Parameters,
    bool SkipOnMissingLicence,
    bool SkipOnMissingPermission,
    FSharpOption<bool> IncludeSender,
    FSharpOption<TemporaryRecordSafeGuardEventSubscriberGeneratorOption> TemporaryRecordSafeGuard);

  /// <summary>Writes an event subscriber's AL source.</summary>
  public static class EventSubscriberSourceGenerator
  {
    const string IsTemporaryDocumentation = "https://learn.microsoft.com/dynamics365/business-central/dev-itpro/developer/methods-auto/record/record-istemporary-method";

    /// <summary>
    /// The subscriber: its EventSubscriber attribute (the publisher's object type and name, the
    /// event, the element, the skip options), a local procedure named by the prefix, the event and
    /// the element, with the publisher's parameters (a trigger event's record parameters, and the
    /// sender first when asked), and an empty body, or the temporary record safeguard.
    /// </summary>
    public static FSharpOption<string> generate(EventSubscriber subscriber, EventPublisherDescriptor descriptor, WorkspaceSymbolIndex symbols)
    {
      if (subscriber.Sender < 0 || subscriber.Sender >= symbols.ObjectCount)
        return null;
      var publisher = symbols.Object(subscriber.Sender);
      string objectType = publisher.ObjectType.ToString();
      string objectName = QuotedName(publisher.Name);
      string attributeType = publisher.ObjectType == ObjectType.Table ? "Database" : objectType;
      string element = subscriber.ElementName?.Value ?? "";
      string eventName = descriptor is EventPublisherDescriptor.PageTriggerEvent pageEvent ? pageEvent.Item.getText() : subscriber.EventName;

      var parameters = new List<string>();
      if (subscriber.IncludeSender?.Value == true)
        parameters.Add($"sender: {objectType} {objectName}");
      switch (descriptor)
      {
        case EventPublisherDescriptor.DatabaseTriggerEvent database:
          parameters.AddRange(DatabaseTriggerParameters(database.Item, objectName));
          break;
        case EventPublisherDescriptor.PageTriggerEvent page:
          parameters.AddRange(PageTriggerParameters(page.Item, SourceTableName(symbols, subscriber.Sender)));
          break;
        default:
          parameters.AddRange(subscriber.Parameters.Select(p =>
            (p.ParameterEvaluation.IsIsVar ? "var " : "") + p.Identifier.Name + ": " + p.TypeDefinition));
          break;
      }

      string name = subscriber.SubscriberPrefix + eventName + new string(element.Where(char.IsLetterOrDigit).ToArray());
      var sb = new StringBuilder();
      sb.Append("[EventSubscriber(ObjectType::").Append(objectType).Append(", ").Append(attributeType).Append("::").Append(objectName)
        .Append(", '").Append(eventName).Append("', '").Append(element.Replace("'", "''")).Append("', ")
        .Append(subscriber.SkipOnMissingLicence ? "true" : "false").Append(", ")
        .Append(subscriber.SkipOnMissingPermission ? "true" : "false").AppendLine(")]");
      sb.Append("local procedure ").Append(name).Append('(').Append(string.Join("; ", parameters)).AppendLine(")");
      sb.AppendLine("begin");
      if (subscriber.TemporaryRecordSafeGuard != null && descriptor.IsDatabaseTriggerEvent)
      {
        var safeGuard = subscriber.TemporaryRecordSafeGuard.Value;
        if (safeGuard.HasDocumentationLink)
          sb.Append("    // ").AppendLine(IsTemporaryDocumentation);
        sb.AppendLine(safeGuard.IsTemporary ? "    if not Rec.IsTemporary() then" : "    if Rec.IsTemporary() then");
        sb.AppendLine("        exit;");
      }
      sb.AppendLine("end;");
      return FSharpOption<string>.Some(sb.ToString());
    }

    static string QuotedName(string name) => global::Vallavan.Syntax.Extensions.ToSource(Identifier.Of(name));

    /// <summary>The parameters a table's trigger event passes.</summary>
    static IEnumerable<string> DatabaseTriggerParameters(DatabaseTriggerEvent e, string table)
    {
      yield return $"var Rec: Record {table}";
      switch (e)
      {
        case DatabaseTriggerEvent.OnBeforeModifyEvent or DatabaseTriggerEvent.OnAfterModifyEvent
          or DatabaseTriggerEvent.OnBeforeRenameEvent or DatabaseTriggerEvent.OnAfterRenameEvent:
          yield return $"var xRec: Record {table}";
          yield return "RunTrigger: Boolean";
          break;
        case DatabaseTriggerEvent.OnBeforeValidateEvent or DatabaseTriggerEvent.OnAfterValidateEvent:
          yield return $"var xRec: Record {table}";
          yield return "CurrFieldNo: Integer";
          break;
        default:
          yield return "RunTrigger: Boolean";
          break;
      }
    }

    /// <summary>The parameters a page's trigger event passes (its source table's record).</summary>
    static IEnumerable<string> PageTriggerParameters(PageTriggerEvent e, FSharpOption<string> sourceTable)
    {
      if (sourceTable == null)
        yield break;
      yield return $"var Rec: Record {sourceTable.Value}";
      if (e is PageTriggerEvent.OnBeforeValidateEvent or PageTriggerEvent.OnAfterValidateEvent)
        yield return $"var xRec: Record {sourceTable.Value}";
    }

    static FSharpOption<string> SourceTableName(WorkspaceSymbolIndex symbols, int page)
    {
      if (symbols.Object(page).TryGetProperty("SourceTable") is { } st && st.Value.Node is Property.ObjectReferenceProperty p
          && symbols.TryObjectSymbol(page, p.Item2) is { IsSome: true } table)
        return FSharpOption<string>.Some(QuotedName(symbols.Object(table.Item).Name));
      return null;
    }
  }

  public sealed partial class EventSubscriberSourceGeneratorViewModel
  {
    /// <summary>
    /// The generator for an event of the publishing object: a trigger event offers the events of its
    /// kind raised for its element (the record's or page's own without one) and starts at the
    /// scenario's own, another event only its own.
    /// </summary>
    public EventSubscriberSourceGeneratorViewModel(IMemorySafeWorkspaceService workspace, EventPublisherScenario scenario, int sender,
      FSharpList<ParameterDeclarationMeta> parameters, FSharpOption<string> windowTitle)
    {
      this.workspace = workspace;
      this.scenario = scenario;
      this.sender = sender;
      this.parameters = parameters;
      this.subscriberPrefix = "";
      this.windowTitle = windowTitle?.Value;
      switch (scenario)
      {
        case EventPublisherScenario.DatabaseTriggerEvent database:
          this.eventNames = ListModule.OfSeq(Enum.GetValues<Vallavan.Index.DatabaseTriggerEvent>()
            .Where(new h.ae.EventSubscriberSourceGenerator.IsDatabaseTriggerEventByElement(database._element).Invoke).Select(e => e.ToString()));
          this.eventName = database._event != null ? database._event.Value.ToString() : this.eventNames.Head;
          this.elementName = database._element?.Value.fieldName;
          break;
        case EventPublisherScenario.PageTriggerEvent page:
          this.eventNames = ListModule.OfSeq(Enum.GetValues<Vallavan.Index.PageTriggerEvent>()
            .Where(new h.ae.EventSubscriberSourceGenerator.IsPageTriggerEventByElement(page._element).Invoke).Select(e => e.ToString()));
          this.eventName = page._event != null ? page._event.Value.ToString() : this.eventNames.Head;
          this.elementName = page._element?.Value switch
          {
            PageEventElement.Field f => f._fieldName,
            PageEventElement.Action a => a._actionName,
            _ => null,
          };
          break;
        default:
          this.eventName = scenario switch
          {
            EventPublisherScenario.BusinessEvent e => e._eventName,
            EventPublisherScenario.ExternalBusinessEvent e => e._eventName,
            EventPublisherScenario.IntegrationEvent e => e._eventName,
            EventPublisherScenario.InternalEvent e => e._eventName,
            _ => "",
          };
          this.eventNames = FSharpList<string>.Cons(this.eventName, FSharpList<string>.Empty);
          break;
      }
    }
  }

  public sealed partial class ViewUI
  {
    /// <summary>An element built by the function the first time it is asked for.</summary>
    public ViewUI(Func<UIElement> build)
    {
      this.build = FuncConvert.FromFunc<Unit, UIElement>(_ => build());
      this.cached = new WeakReference<UIElement>(null);
    }
  }
}

namespace Vallavan.Prism.ViewModel
{
  public abstract partial class EventPublisherScenario
  {
    /// <summary>The trigger events an object publishes: a table's (or table extension's) database
    /// trigger events, a page's (or page extension's) page trigger events; none for other objects.</summary>
    public static FSharpOption<EventPublisherScenario> OfObjectReference(WorkspaceSymbolIndex symbols, Vallavan.Workspace.QualifiedObjectReference objectReference)
    {
      var symbol = symbols.TryContextFreeObjectSymbol(objectReference);
      if (!symbol.IsSome)
        return null;
      return symbols.ObjectType(symbol.Item) switch
      {
        ObjectType.Table or ObjectType.TableExtension => FSharpOption<EventPublisherScenario>.Some(NewDatabaseTriggerEvent(null, null)),
        ObjectType.Page or ObjectType.PageExtension => FSharpOption<EventPublisherScenario>.Some(NewPageTriggerEvent(null, null)),
        _ => null,
      };
    }
  }
}
