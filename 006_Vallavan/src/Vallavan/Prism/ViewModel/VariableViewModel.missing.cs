/*
 * Builds the object page's outline rows for variables, global variables in use, text constants,
 * table fields, system fields, field modifications, field groups, keys and the request page. Each
 * constructor first calls Initialize with the context and the row's OutlineNodeKind, then stores
 * its arguments and starts its child lists empty, to be filled through the Add methods or by other
 * callers. Outline writes a row between StartWriteOutline and StopWriteOutline, with its child
 * lists in a fixed order. Field and system field rows keep a cached flag: each Add clears it, and
 * Snapshot rebuilds the children through Update only while it is clear. FieldGroupViewModel.Fields
 * matches the group's field names against the field rows of the workspace's current object page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    // The construction of the object page's variables, fields, field groups, keys and request page,
    // and the members the other pieces of these classes call and leave out.

    public sealed partial class VariableViewModel
    {
        public VariableViewModel(ObjectContextViewModel context, Identifier identifier, TypeDefinitionViewModel varType, VariableScope scope)
        {
            // Initialize gets the context and the Variable kind before any field is assigned. The
            // annotation list starts empty, so Outline writes only the annotations added after
            // construction.
            Initialize(context, OutlineNodeKind.Variable);
            this.context = context;
            this.identifier = identifier;
            this.varType = varType;
            this.scope = scope;
            this.annotations = new List<AnnotationViewModel>();
        }

        public string Name => this.identifier.Name;

        /// <summary>The name's look: local or global, and temporary records apart.</summary>
        public System.Windows.Style Style => KnownStyles.GetVariableStyle(this.scope, this.varType.TypeDefinition.IsTypeTemporaryRecord);

        /// <summary>
        /// The same fixed text is returned for every variable, whatever its scope.
        /// </summary>
        public string AccessModifierTooltipText => "Protected: the object's extensions can use this variable";

        /// <summary>
        /// The variable's entry is opened, its annotations are written inside it, and then it is
        /// closed. Every Start call needs its matching Stop, or the rows written next would nest
        /// under this variable.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.annotations);
            writer.StopWriteOutline();
        }
    }

    public sealed partial class UsedGlobalVariableViewModel
    {
        /// <summary>
        /// usedIn may be none; IsLocalUsage treats a missing range as "every usage is local". The
        /// declaration link is stored as given.
        /// </summary>
        public UsedGlobalVariableViewModel(ObjectContextViewModel context, Identifier identifier, TypeDefinitionViewModel varType, VariableScope scope, Link declarationLink, FSharpOption<StringRange> usedIn)
        {
            Initialize(context, OutlineNodeKind.UsedGlobalVariable);
            this.context = context;
            this.identifier = identifier;
            this.varType = varType;
            this.scope = scope;
            this.declarationLink = declarationLink;
            this.usedIn = usedIn;
        }

        public string Name => this.identifier.Name;

        /// <summary>The name's look, as a global variable's.</summary>
        public System.Windows.Style Style => KnownStyles.GetVariableStyle(this.scope, this.varType.TypeDefinition.IsTypeTemporaryRecord);

        /// <summary>
        /// A usage is local when it lies in the range the variable is used in (the body that uses
        /// it); with no range every usage counts.
        /// </summary>
        internal static bool IsLocalUsage(FSharpOption<StringRange> range, Link link)
        {
            // An F# None option is null at runtime, so this check is the "no range" case.
            if (range is null)
                return true;
            // A link with no key identifier has no position to test, so it is not local even when
            // a range is given.
            if (link.TryKeyIdentifier is not { } id)
                return false;
            // The range is half-open: the start index is inside and the stop index is not. For
            // example, with a range of 10 to 20, an identifier starting at 10 is local, one at 19
            // is local, and one at 20 is not.
            var start = id.Value.Position.StartIndex;
            return range.Value.StartIndex <= start && start < range.Value.StopIndex;
        }
    }

    public sealed partial class TextConstViewModel
    {
        /// <summary>
        /// Unlike the other rows, the type comes in as a TypeDefinition rather than a view model.
        /// The constant's name, value and tooltip text are stored exactly as given.
        /// </summary>
        public TextConstViewModel(ObjectContextViewModel context, Identifier identifier, TypeDefinition varType, VariableScope scope, string constName, string constValue, string constValueTooltip)
        {
            Initialize(context, OutlineNodeKind.TextConstant);
            this.context = context;
            this.identifier = identifier;
            this.varType = varType;
            this.scope = scope;
            this.constName = constName;
            this.constValue = constValue;
            this.constValueTooltip = constValueTooltip;
        }
    }

    public sealed partial class FieldViewModel
    {
        /// <summary>
        /// The four child lists start empty. The constructor does not touch cached; the Add methods
        /// clear it, and Update sets it.
        /// </summary>
        public FieldViewModel(ObjectContextViewModel context, Identifier fieldIdentifier, int fieldNo, TypeDefinitionViewModel fieldType, bool enabled, ObsoleteState obsoleteState, FieldClass fieldClass)
        {
            Initialize(context, OutlineNodeKind.TableField);
            this.context = context;
            this.fieldIdentifier = fieldIdentifier;
            this.fieldNo = fieldNo;
            this.fieldType = fieldType;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.fieldClass = fieldClass;
            this.properties = new List<PropertyViewModel>();
            this.tableRelations = new List<TableRelationViewModel>();
            this.triggers = new List<TriggerViewModel>();
            this.databaseTriggerEvents = new List<DatabaseTriggerEventViewModel>();
        }

        /// <summary>A field heads its properties, table relations and triggers.</summary>
        public override bool IsHeader => true;
        /// <summary>
        /// Both report the values passed to the constructor and do not change afterwards.
        /// </summary>
        public override bool IsDeclarationEnabled => this.enabled;
        public override ObsoleteState ObsoleteState => this.obsoleteState;
        public string Name => this.fieldIdentifier.Name;
        public int FieldNo => this.fieldNo;

        /// <summary>
        /// The order is properties, table relations, triggers, then database trigger events. Update
        /// writes the lists in this same order, so the outline and the children match.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.tableRelations);
            this.WriteItemsOutline(writer, this.triggers);
            this.WriteItemsOutline(writer, this.databaseTriggerEvents);
            writer.StopWriteOutline();
        }

        /// <summary>
        /// Clears the current children, writes all four lists again, and then marks the row as
        /// cached. Later Snapshot calls do nothing until one of the Add methods clears the flag.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.tableRelations);
            this.WriteDeclarations(this.triggers);
            this.WriteDeclarations(this.databaseTriggerEvents);
            this.cached = true;
        }

        /// <summary>
        /// Rebuilds only when the row is stale. For example, AddProperty followed by AddTrigger and
        /// then Snapshot runs Update once for both items; a second Snapshot right after that does
        /// nothing.
        /// </summary>
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }

        /// <summary>
        /// Each Add appends its item and marks the row stale. The children shown do not include the
        /// new item until the next Snapshot or Update.
        /// </summary>
        public void AddProperty(PropertyViewModel item) { this.properties.Add(item); this.cached = false; }
        public void AddTableRelation(TableRelationViewModel item) { this.tableRelations.Add(item); this.cached = false; }
        public void AddTrigger(TriggerViewModel item) { this.triggers.Add(item); this.cached = false; }
        public void AddDatabaseTriggerEvent(DatabaseTriggerEventViewModel item) { this.databaseTriggerEvents.Add(item); this.cached = false; }

        /// <summary>
        /// Opens the inbound-flow search with the Field label. Whether the command's argument can
        /// be used is taken from FlowSearchArgumentStatus.
        /// </summary>
        internal void FindInboundFlow() => ShowSearch(NodeLabel.Field, SearchKind.FindInboundFlow);
        internal CommandArgumentStatus FindInboundFlowArgumentStatus() => FlowSearchArgumentStatus();
    }

    public sealed partial class SystemFieldViewModel
    {
        /// <summary>
        /// A system field takes a plain name string instead of an identifier and has no enabled or
        /// obsolete state. Its four lists start empty, just as a table field's do.
        /// </summary>
        public SystemFieldViewModel(ObjectContextViewModel context, string fieldName, int fieldNo, TypeDefinitionViewModel fieldType)
        {
            Initialize(context, OutlineNodeKind.SystemField);
            this.context = context;
            this.fieldName = fieldName;
            this.fieldNo = fieldNo;
            this.fieldType = fieldType;
            this.properties = new List<PropertyViewModel>();
            this.tableRelations = new List<TableRelationViewModel>();
            this.triggers = new List<TriggerViewModel>();
            this.databaseTriggerEvents = new List<DatabaseTriggerEventViewModel>();
        }

        public string Name => this.fieldName;
        public int FieldNo => this.fieldNo;

        /// <summary>
        /// This uses the same order as a table field's outline and as Update below, so the two stay
        /// in step.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.tableRelations);
            this.WriteItemsOutline(writer, this.triggers);
            this.WriteItemsOutline(writer, this.databaseTriggerEvents);
            writer.StopWriteOutline();
        }

        /// <summary>
        /// Rebuilds the children from the four lists and marks the row as cached, in the same way
        /// as FieldViewModel.Update.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.tableRelations);
            this.WriteDeclarations(this.triggers);
            this.WriteDeclarations(this.databaseTriggerEvents);
            this.cached = true;
        }

        /// <summary>
        /// Rebuilds only when an Add has been called since the last Update.
        /// </summary>
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }

        /// <summary>
        /// Each Add appends its item and marks the row stale until the next Snapshot.
        /// </summary>
        public void AddProperty(PropertyViewModel item) { this.properties.Add(item); this.cached = false; }
        public void AddTableRelation(TableRelationViewModel item) { this.tableRelations.Add(item); this.cached = false; }
        public void AddTrigger(TriggerViewModel item) { this.triggers.Add(item); this.cached = false; }
        public void AddDatabaseTriggerEvent(DatabaseTriggerEventViewModel item) { this.databaseTriggerEvents.Add(item); this.cached = false; }

        /// <summary>
        /// The system field uses the same Field label and argument status as a table field.
        /// </summary>
        internal void FindInboundFlow() => ShowSearch(NodeLabel.Field, SearchKind.FindInboundFlow);
        internal CommandArgumentStatus FindInboundFlowArgumentStatus() => FlowSearchArgumentStatus();
    }

    public sealed partial class FieldModificationViewModel
    {
        /// <summary>
        /// A field modification holds properties, table relations and triggers, with no database
        /// trigger events. Its content is built by a delegate handed to ViewUI; the delegate closes
        /// over this row, and the content is not built here.
        /// </summary>
        public FieldModificationViewModel(ObjectContextViewModel context, Identifier fieldIdentifier)
        {
            Initialize(context, OutlineNodeKind.TableFieldModification);
            this.context = context;
            this.fieldIdentifier = fieldIdentifier;
            this.properties = new List<PropertyViewModel>();
            this.tableRelations = new List<TableRelationViewModel>();
            this.triggers = new List<TriggerViewModel>();
            this.fieldUI = new ViewUI(() => new h.ae.Container.FieldModificationContent { @this = this }.Invoke(null));
        }
    }

    public sealed partial class FieldGroupViewModel
    {
        /// <summary>
        /// node is the group's index node; Fields reads the group's field names from
        /// node.Node.Item2. The header and field contents are each given to ViewUI as delegates
        /// over this row.
        /// </summary>
        public FieldGroupViewModel(ObjectContextViewModel context, Identifier groupIdentifier, global::Vallavan.Index.Snapshot.FieldGroupIndexNode<NodePath> node)
        {
            Initialize(context, OutlineNodeKind.TableFieldGroup);
            this.context = context;
            this.groupIdentifier = groupIdentifier;
            this.node = node;
            this.properties = new List<PropertyViewModel>();
            this.headerUI = new ViewUI(() => new h.ae.Container.FieldGroupHeaderContent { @this = this }.Invoke(null));
            this.fieldsUI = new ViewUI(() => new h.ae.Container.FieldGroupFieldsContent { @this = this }.Invoke(null));
        }
    }

    public sealed partial class FieldGroupModificationViewModel
    {
        /// <summary>
        /// fieldsToAddIds is kept in the order given. Only the header content gets a ViewUI; no
        /// field list UI is built here.
        /// </summary>
        public FieldGroupModificationViewModel(ObjectContextViewModel context, Identifier fieldGroupIdentifier, FSharpList<Identifier> fieldsToAddIds)
        {
            Initialize(context, OutlineNodeKind.TableFieldGroupModification);
            this.context = context;
            this.fieldGroupIdentifier = fieldGroupIdentifier;
            this.fieldsToAddIds = fieldsToAddIds;
            this.properties = new List<PropertyViewModel>();
            this.headerUI = new ViewUI(() => new h.ae.Container.FieldGroupModificationContent { @this = this }.Invoke(null));
        }
    }

    public sealed partial class KeyViewModel
    {
        /// <summary>
        /// The key's field list and its two index flags are stored as given. Only the key's fields
        /// content is handed to ViewUI.
        /// </summary>
        public KeyViewModel(ObjectContextViewModel context, Identifier keyIdentifier, FSharpList<Identifier> fields, bool enabled, ObsoleteState obsoleteState, bool maintainSqlIndex, bool maintainSiftIndex)
        {
            Initialize(context, OutlineNodeKind.TableKey);
            this.context = context;
            this.keyIdentifier = keyIdentifier;
            this.fields = fields;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.maintainSqlIndex = maintainSqlIndex;
            this.maintainSiftIndex = maintainSiftIndex;
            this.properties = new List<PropertyViewModel>();
            this.triggers = new List<TriggerViewModel>();
            this.fieldsUI = new ViewUI(() => new h.ae.Container.KeyFieldsContent { @this = this }.Invoke(null));
        }

    }

    public sealed partial class RequestPageViewModel
    {
        /// <summary>
        /// The request page starts six empty child lists, and Outline writes them in this order.
        /// </summary>
        public RequestPageViewModel(ObjectContextViewModel context, bool enabled, ObsoleteState obsoleteState)
        {
            Initialize(context, OutlineNodeKind.RequestPage);
            this.context = context;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            this.controlAreas = new List<PageControlAreaViewModel>();
            this.actionAreas = new List<PageActionAreaViewModel>();
            this.triggers = new List<TriggerViewModel>();
            this.variables = new List<VariableViewModel>();
            this.procedures = new List<ProcedureViewModel>();
        }

        /// <summary>A request page heads its controls, actions, triggers and code.</summary>
        public override bool IsHeader => true;
        public override bool IsDeclarationEnabled => this.enabled;
        public override ObsoleteState ObsoleteState => this.obsoleteState;

        /// <summary>
        /// The order is properties, control areas, action areas, triggers, variables and
        /// procedures, all between one Start and Stop pair.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.controlAreas);
            this.WriteItemsOutline(writer, this.actionAreas);
            this.WriteItemsOutline(writer, this.triggers);
            this.WriteItemsOutline(writer, this.variables);
            this.WriteItemsOutline(writer, this.procedures);
            writer.StopWriteOutline();
        }
    }
}

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class FieldGroupViewModel
    {
        /// <summary>
        /// The fields of the group, in the group's order: the object page's field rows named by the
        /// group (a name the page has no field for is left out).
        /// </summary>
        public Microsoft.FSharp.Collections.FSharpList<FieldViewModel> Fields
        {
            get
            {
                // The list is worked out on every read, with no caching. When there is no current
                // object page, there are no rows to match, and the result is empty.
                var page = this.context.workspace.Value.CurrentObject;
                var rows = page == null ? new System.Collections.Generic.List<FieldViewModel>() : System.Linq.Enumerable.ToList(page.Fields);
                var fields = new System.Collections.Generic.List<FieldViewModel>();
                // Names are visited in the group's order, so the result follows the group rather
                // than the page. A name that appears twice in the group adds the same row twice.
                foreach (var id in this.node.Node.Item2)
                {
                    // The comparison is ordinal and ignores case, and Find returns the first
                    // matching row or null. For example, the group names "No." and "description"
                    // against page rows "No.", "Description" and "Amount" give the rows No. and
                    // Description.
                    var row = rows.Find(f => string.Equals(f.fieldIdentifier.Name, id.Name, System.StringComparison.OrdinalIgnoreCase));
                    if (row != null) fields.Add(row);
                }
                // Copies the matches into an F# list, keeping their order.
                return Microsoft.FSharp.Collections.ListModule.OfSeq(fields);
            }
        }
    }
}
