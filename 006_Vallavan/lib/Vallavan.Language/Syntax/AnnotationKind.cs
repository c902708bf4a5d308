using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>
    /// The attributes (annotations) the object views know by kind, named as the views' matches
    /// name them; an attribute is of the kind whose name it bears.
    /// </summary>
    public enum AnnotationKind
    {
        Set, Control, EnumPerm, InteractionGroup, InherentPerm, Subscriber, Description, Manipulable,
        ObjComment, UsageLinking, GenerateDataItem, Permissions, DataItemTracking, ChangeLog,
        ModificationLogging, EventSubscriberInstance, EventSubscriber, EventData, Concurrency,
        RequestControlsRecord, BusinessEvent, BusinessUnincastEvent, Actions, Initialization,
        DataPermissions, Filters, OptionDomainMapping, OptionDomainLabel, BusinessGroupEvent,
        DataItemClassification, PageExtension, Filter, Guide, AccessKeys, StrMenu, RequestControls,
        Tool, Relationship, ExternalBusinessEvent, IntegrationEvent, InternalEvent,
    }

    public static class AnnotationExtensions
    {
        /// <summary>The kind of an attribute, by its name (case does not matter); none for others.</summary>
        public static FSharpValueOption<AnnotationKind> TryKind(Annotation annotation) =>
            System.Enum.TryParse(annotation.Identifier.Name, true, out AnnotationKind kind) && System.Enum.IsDefined(kind)
                ? FSharpValueOption<AnnotationKind>.NewValueSome(kind)
                : FSharpValueOption<AnnotationKind>.ValueNone;
    }
}
