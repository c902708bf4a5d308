/*
 * Holds the view models for variables, used global variables, text constants, table fields, system
 * fields, field and field-group modifications, field groups, keys and request pages, each derived
 * from DeclarationLinkableViewModel. Every class has a UIClone that rebuilds the item for the
 * given context, or for its own when none is given, then copies Link and StaticAnalysis through
 * Set. The container types keep child lists and a cached flag. Their Add methods clear the flag,
 * Snapshot calls Update only while it is clear, and Update rewrites the children and sets it
 * again. Search commands are built with FeatureCommand.New from local functions wrapped as F#
 * functions, some with an argument-status check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class VariableViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Type view model of the variable; UIClone clones it with the same replacement-context
        /// option, so the nested type view follows the new context too.
        /// </summary>
        internal TypeDefinitionViewModel varType;
        /// <summary>
        /// Scope that decides both access-modifier properties: a local scope hides the modifier,
        /// and a global one shows it only when its Item is set.
        /// </summary>
        internal VariableScope scope;
        internal Identifier identifier;
        internal ObjectContextViewModel context;
        /// <summary>
        /// Cleared by AddAnnotation so that cached children are known to be stale after an
        /// annotation is added.
        /// </summary>
        internal bool cached;
        /// <summary>
        /// Annotations in the order AddAnnotation received them.
        /// </summary>
        internal List<AnnotationViewModel> annotations;
        /// <summary>
        /// Visible only for a non-local scope whose Global Item is non-null; any other scope gives
        /// Collapsed, matching when AccessModifierText is "protected".
        /// </summary>
        public Visibility AccessModifierVisibility
        {
            get
            {
                VariableScope currentScope = this.scope;
                if (!currentScope.IsLocal)
                {
                    // A non-local scope is read as the Global case here, so that its Item can be
                    // checked.
                    VariableScope.Global globalScope = (VariableScope.Global)currentScope;
                    if (globalScope.Item != null)
                        return Visibility.Visible;
                    return Visibility.Collapsed;
                }
                else return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Gives "protected" under the same condition that makes AccessModifierVisibility Visible.
        /// Otherwise it gives a single space rather than an empty string.
        /// </summary>
        public string AccessModifierText
        {
            get
            {
                VariableScope currentScope = this.scope;
                if (!currentScope.IsLocal)
                {
                    VariableScope.Global globalScope = (VariableScope.Global)currentScope;
                    if (globalScope.Item != null)
                        return "protected";
                    return " ";
                }
                else return " ";
            }
        }
        /// <summary>
        /// Builds a new variable from identifier, cloned type and scope. Annotations are not passed
        /// to the constructor, and the Link and StaticAnalysis values are copied after
        /// construction.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            // An F# option that is None arrives as null, so a null argument keeps this item's own
            // context and Some(c) switches the clone to c.
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            VariableViewModel clone = new VariableViewModel(newContext, this.identifier, this.varType.UIClone(replaceContextOpt), this.scope);
            // Copied through Set with the property name instead of the constructor, so the clone
            // gets the same link value the source currently holds.
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
        /// <summary>
        /// Adds the annotation and stamps its IsStructured from this variable's
        /// UseStructuredAnnotations at that moment. An annotation added before that setting changes
        /// keeps the old value.
        /// </summary>
        public void AddAnnotation(AnnotationViewModel item)
        {
            this.annotations.Add(item);
            bool useStructured = this.UseStructuredAnnotations;
            item.Set(ref item.isStructured, useStructured, "IsStructured");
            // Marks cached content as stale, since the annotation list has grown.
            this.cached = false;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class UsedGlobalVariableViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Type view model of the used variable, cloned with the replacement-context option in
        /// UIClone.
        /// </summary>
        internal TypeDefinitionViewModel varType;
        internal VariableScope scope;
        internal Identifier identifier;
        /// <summary>
        /// Link to the variable's declaration, passed to the clone unchanged.
        /// </summary>
        internal Link declarationLink;
        internal ObjectContextViewModel context;
        internal bool cached;
        /// <summary>
        /// Optional range that IsLocalUsage uses to decide whether a found link counts as a local
        /// usage; None is passed as null.
        /// </summary>
        internal FSharpOption<StringRange> usedIn;
        /// <summary>
        /// The clone keeps identifier, scope, declaration link and usedIn range, and only the
        /// context and the cloned type view follow replaceContextOpt.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // The declaration link and the usedIn range are handed to the clone unchanged, so its
            // local usage search filters exactly like the source item.
            UsedGlobalVariableViewModel clone = new UsedGlobalVariableViewModel(newContext, this.identifier, this.varType.UIClone(replaceContextOpt), this.scope, this.declarationLink, this.usedIn);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
        /// <summary>
        /// Builds a usage search limited to local usages by passing every found link through
        /// IsLocalUsage with this item's usedIn range.
        /// </summary>
        public FeatureCommand FindLocalUsagesCommand
        {
            get
            {
                // Read once per property access; both the options and the argument-status function
                // below capture this value.
                FSharpOption<DeclarationReference> declarationReference = base.DeclarationReference;
                FSharpOption<StringRange> usedIn = this.usedIn;
                // Captures the local copy of usedIn, so the filter keeps the range that was
                // current when the command was built, even if the field changes later.
                bool sourceFilter(Link link) => IsLocalUsage(usedIn, link);
                // Wrapped as an F# function because DeclarationReferenceSearchOptions takes its
                // source filter in that form.
                FSharpFunc<Link, bool> sourceDirection = FuncConvert.FromFunc<Link, bool>(sourceFilter);
                // Without a DeclarationReference there are no options, and the argument status
                // below keeps the command from running.
                DeclarationReferenceSearchOptions options = declarationReference == null ? null : new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(declarationReference.Value), FSharpValueOption<int>.ValueNone,
                    SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, sourceDirection);
                // Runs the search with the prepared options; returning null stands for the F# unit
                // value that the command action must return.
                Unit commandAction(object item)
                {
                    UsedGlobalVariableViewModel this_ = this;
                    this_.CreateViewModelFromShowSearch(options);
                    return null;
                }
                // Checked separately from the action, so a command built for an item with no
                // declaration reference reports the failure message instead of searching.
                CommandArgumentStatus argumentStatus(object item)
                {
                    if (declarationReference != null)
                        return CommandArgumentStatus.Enabled;
                    return CommandArgumentStatus.NewConditionFailure("The variable has no declaration to search for.");
                }
                PrismFeature findVariableUsages = PrismFeature.FindVariableUsages;
                // Passes the feature, the wrapped action and Some(status check). The last two
                // arguments are given as null.
                return FeatureCommand.New(findVariableUsages, FuncConvert.FromFunc<object, Unit>(commandAction), FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object, CommandArgumentStatus>(argumentStatus)), null, null);
            }
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class TextConstViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Plain TypeDefinition rather than a view model, so UIClone hands it to the clone as is
        /// instead of cloning it.
        /// </summary>
        internal TypeDefinition varType;
        internal VariableScope scope;
        internal Identifier identifier;
        internal ObjectContextViewModel context;
        /// <summary>
        /// Tooltip text for the constant value, passed through to the clone unchanged.
        /// </summary>
        internal string constValueTooltip;
        /// <summary>
        /// Raw constant text; the Value property shows it through StringExtensions.ToDisplayText,
        /// not verbatim.
        /// </summary>
        internal string constValue;
        internal string constName;
        /// <summary>
        /// A text constant is never a header item, unlike field groups, keys and modifications in
        /// this file.
        /// </summary>
        public override bool IsHeader
        {
            get
            {
                bool isHeader = false;
                return isHeader;
            }
        }
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // All constant data (name, value, tooltip) is carried into the clone as is; only the
            // context can change.
            TextConstViewModel clone = new TextConstViewModel(newContext, this.identifier, this.varType, this.scope, this.constName, this.constValue, this.constValueTooltip);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
        /// <summary>
        /// Opens and closes its outline entry at once, because a text constant has no child items
        /// to write between the two calls.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            writer.StopWriteOutline();
        }
        public string Name => this.constName;
        public string Value => StringExtensions.ToDisplayText(this.constValue);
        /// <summary>
        /// False for a null scope and for every non-Global case; true only when scope is the Global
        /// case.
        /// </summary>
        internal bool IsGlobal
        {
            get
            {
                if (this.scope != null)
                {
                    if (this.scope is VariableScope.Global)
                        return true;
                    return false;
                }
                else return false;
            }
        }
        /// <summary>
        /// Style is chosen from the scope, with false as the second argument.
        /// </summary>
        public Style Style => KnownStyles.GetVariableStyle(this.scope, false);
        /// <summary>
        /// Both constant search commands go through here to DefaultSearchCommand with this item's
        /// DeclarationReference and null for the two trailing arguments.
        /// </summary>
        internal FeatureCommand CreateSearchCommand(NodeLabel nodeLabel, SearchKind searchKind)
        {
            TextConstViewModel self = this;
            FeatureCommand result = self.DefaultSearchCommand(nodeLabel, searchKind, base.DeclarationReference, null, null);
            return result;
        }
        /// <summary>
        /// Same Searchable label as FindInboundFlowCommand; the two differ only in the SearchKind
        /// passed.
        /// </summary>
        public override FeatureCommand FindUsagesCommand
        {
            get
            {
                NodeLabel searchable = PropertyGraphSchema.Searchable;
                SearchKind findUsages = SearchKind.FindUsages;
                TextConstViewModel self = this;
                FeatureCommand result = self.CreateSearchCommand(searchable, findUsages);
                return result;
            }
        }
        public FeatureCommand FindInboundFlowCommand
        {
            get
            {
                NodeLabel searchable = PropertyGraphSchema.Searchable;
                SearchKind findInboundFlow = SearchKind.FindInboundFlow;
                TextConstViewModel self = this;
                FeatureCommand result = self.CreateSearchCommand(searchable, findInboundFlow);
                return result;
            }
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class FieldViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Obsolete state passed into the clone.
        /// </summary>
        internal ObsoleteState obsoleteState;
        internal TypeDefinitionViewModel fieldType;
        /// <summary>
        /// Field number passed through UIClone unchanged.
        /// </summary>
        internal int fieldNo;
        internal Identifier fieldIdentifier;
        /// <summary>
        /// Field class read by IsFlowField and IsFlowFilter, so a field is at most one of the two.
        /// </summary>
        internal FieldClass fieldClass;
        internal bool enabled;
        internal ObjectContextViewModel context;
        /// <summary>
        /// Child lists for properties, relations, triggers and database trigger events; UIClone
        /// does not pass any of them to the new field.
        /// </summary>
        internal List<PropertyViewModel> properties;
        internal List<TableRelationViewModel> tableRelations;
        internal List<TriggerViewModel> triggers;
        internal List<DatabaseTriggerEventViewModel> databaseTriggerEvents;
        internal bool cached;
        /// <summary>
        /// True only when fieldClass equals FieldClass.FlowField; a FlowFilter field gives false
        /// here and true from IsFlowFilter.
        /// </summary>
        public bool IsFlowField
        {
            get
            {
                FieldClass current = this.fieldClass;
                FieldClass flowField = FieldClass.FlowField;
                bool result = current == flowField;
                return result;

            }
        }
        public bool IsFlowFilter
        {
            get
            {
                FieldClass current = this.fieldClass;
                FieldClass flowFilter = FieldClass.FlowFilter;
                bool result = current == flowFilter;
                return result;

            }
        }
        /// <summary>
        /// The usage search passes no argument-status function, unlike FindInboundFlowCommand, so
        /// this command carries no condition of its own.
        /// </summary>
        public override FeatureCommand FindUsagesCommand
        {
            get
            {
                PrismFeature findFieldUsages = PrismFeature.FindFieldUsages;
                Unit commandAction(object item)
                {
                    FieldViewModel this_ = this;
                    this_.CreateViewModelFromShowSearch();
                    return null;
                }
                FeatureCommand result = FeatureCommand.New(findFieldUsages, FuncConvert.FromFunc<object, Unit>(commandAction), null, null, null);
                return result;
            }
        }
        /// <summary>
        /// Both the action and the status check call back into this field when the command is used,
        /// so the status reflects the field at check time rather than when the property was read.
        /// </summary>
        public FeatureCommand FindInboundFlowCommand
        {
            get
            {
                PrismFeature inboundFlow = PrismFeature.FindInboundFlowToField;
                Unit commandAction(object item)
                {
                    FieldViewModel this_ = this;
                    this_.FindInboundFlow();
                    return null;
                }
                CommandArgumentStatus argumentStatus(object item)
                {
                    FieldViewModel this_ = this;
                    CommandArgumentStatus result = this_.FindInboundFlowArgumentStatus();
                    return result;
                }
                FeatureCommand result = FeatureCommand.New(inboundFlow, FuncConvert.FromFunc<object, Unit>(commandAction), FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object, CommandArgumentStatus>(argumentStatus)), null, null);
                return result;
            }
        }
        /// <summary>
        /// Rebuilds the field from identifier, number, cloned type, enabled flag, obsolete state
        /// and class; child lists are not passed on.
        /// </summary>
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            FieldViewModel clone = new FieldViewModel(newContext, this.fieldIdentifier, this.fieldNo, this.fieldType.UIClone(replaceContextOpt), this.enabled, this.obsoleteState, this.fieldClass);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class SystemFieldViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Type view model of the system field, cloned with the replacement-context option in
        /// UIClone.
        /// </summary>
        internal TypeDefinitionViewModel fieldType;
        internal int fieldNo;
        /// <summary>
        /// A system field is named by a plain string rather than an Identifier, and the clone
        /// receives that string.
        /// </summary>
        internal string fieldName;
        internal ObjectContextViewModel context;
        internal List<PropertyViewModel> properties;
        internal List<TableRelationViewModel> tableRelations;
        internal List<TriggerViewModel> triggers;
        internal List<DatabaseTriggerEventViewModel> databaseTriggerEvents;
        internal bool cached;
        /// <summary>
        /// Same shape as FieldViewModel.FindUsagesCommand: a FindFieldUsages action with no
        /// argument-status function.
        /// </summary>
        public override FeatureCommand FindUsagesCommand
        {
            get
            {
                PrismFeature findFieldUsages = PrismFeature.FindFieldUsages;
                Unit commandAction(object item)
                {
                    SystemFieldViewModel this_ = this;
                    this_.CreateViewModelFromShowSearch();
                    return null;
                }
                FeatureCommand result = FeatureCommand.New(findFieldUsages, FuncConvert.FromFunc<object, Unit>(commandAction), null, null, null);
                return result;
            }
        }
        /// <summary>
        /// Delegates both action and status check to this system field, as FieldViewModel's
        /// inbound-flow command does.
        /// </summary>
        public FeatureCommand FindInboundFlowCommand
        {
            get
            {
                PrismFeature inboundFlow = PrismFeature.FindInboundFlowToField;
                Unit commandAction(object item)
                {
                    SystemFieldViewModel this_ = this;
                    this_.FindInboundFlow();
                    return null;
                }
                CommandArgumentStatus argumentStatus(object item)
                {
                    SystemFieldViewModel this_ = this;
                    CommandArgumentStatus result = this_.FindInboundFlowArgumentStatus();
                    return result;
                }
                FeatureCommand result = FeatureCommand.New(inboundFlow, FuncConvert.FromFunc<object, Unit>(commandAction), FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object, CommandArgumentStatus>(argumentStatus)), null, null);
                return result;
            }
        }
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // Only name, number and cloned type reach the clone; the child lists do not.
            SystemFieldViewModel clone = new SystemFieldViewModel(newContext, this.fieldName, this.fieldNo, this.fieldType.UIClone(replaceContextOpt));
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class FieldModificationViewModel : DeclarationLinkableViewModel
    {
        internal Identifier fieldIdentifier;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal List<TableRelationViewModel> tableRelations;
        internal List<TriggerViewModel> triggers;
        /// <summary>
        /// Lazily built UI; FieldUI returns its Value.
        /// </summary>
        internal ViewUI fieldUI;
        /// <summary>
        /// A field modification is shown as a header item.
        /// </summary>
        public override bool IsHeader
        {
            get
            {
                bool isHeader = true;
                return isHeader;
            }
        }
        public UIElement FieldUI => this.fieldUI.Value;
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // The clone is built from the identifier alone; properties, table relations and
            // triggers stay with the source.
            FieldModificationViewModel clone = new FieldModificationViewModel(newContext, this.fieldIdentifier);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
        /// <summary>
        /// Writes properties, then table relations, then triggers, the same order Update uses for
        /// children.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.tableRelations);
            this.WriteItemsOutline(writer, this.triggers);
            writer.StopWriteOutline();
        }
        /// <summary>
        /// Clears the children, writes the three lists in outline order, then marks the children as
        /// current.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.tableRelations);
            this.WriteDeclarations(this.triggers);
            this.cached = true;
        }
        /// <summary>
        /// Rebuilds only after an Add method has cleared cached; repeated calls do nothing until
        /// the next addition.
        /// </summary>
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }
        public string Name => this.fieldIdentifier.Name;
        /// <summary>
        /// Each Add method appends and clears cached, so the next Snapshot picks the new item up.
        /// </summary>
        public void AddProperty(PropertyViewModel property)
        {
            this.properties.Add(property);
            this.cached = false;
        }
        public void AddTableRelation(TableRelationViewModel tableRelation)
        {
            this.tableRelations.Add(tableRelation);
            this.cached = false;
        }
        public void AddTrigger(TriggerViewModel trigger)
        {
            this.triggers.Add(trigger);
            this.cached = false;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class FieldGroupViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Index node for the group, shared with the clone rather than copied.
        /// </summary>
        internal global::Vallavan.Index.Snapshot.FieldGroupIndexNode<NodePath> node;
        internal Identifier groupIdentifier;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        /// <summary>
        /// Lazily built header UI, read through HeaderUI.Value; fieldsUI works the same way for
        /// FieldsUI.
        /// </summary>
        internal ViewUI headerUI;
        internal ViewUI fieldsUI;
        /// <summary>
        /// A field group is shown as a header item.
        /// </summary>
        public override bool IsHeader
        {
            get
            {
                bool isHeader = true;
                return isHeader;
            }
        }
        public Identifier Identifier => this.groupIdentifier;
        public string Name => this.groupIdentifier.Name;
        public UIElement HeaderUI => this.headerUI.Value;
        public UIElement FieldsUI => this.fieldsUI.Value;
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // The clone gets the identifier and the same index node; properties are not passed on.
            FieldGroupViewModel clone = new FieldGroupViewModel(newContext, this.groupIdentifier, this.node);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
        /// <summary>
        /// Only the properties are written between start and stop, matching what Update writes.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.properties);
            writer.StopWriteOutline();
        }
        /// <summary>
        /// Rebuilds children from properties alone, then marks them current.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.cached = true;
        }
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }
        public void AddProperty(PropertyViewModel property)
        {
            this.properties.Add(property);
            this.cached = false;
        }
        /// <summary>
        /// The status check reads Fields each time it runs, so the command turns enabled or failed
        /// as the group's field list changes. An empty list gives the "no fields" failure.
        /// </summary>
        public FeatureCommand CreateSearchCommand(PrismFeature feature)
        {
            PrismFeature feature_ = feature;
            Unit commandAction(object item)
            {
                FieldGroupViewModel this_ = this;
                // The search call takes no options; the feature passed in only selects which
                // feature the command is registered as.
                this_.CreateViewModelFromShowSearch();
                return null;
            }
            CommandArgumentStatus argumentStatus(object item)
            {
                FieldGroupViewModel this_ = this;
                CommandArgumentStatus status;
                FSharpList<FieldViewModel> fields = this_.Fields;
                if (!fields.IsEmpty)
                {
                    status = CommandArgumentStatus.Enabled;
                }
                else status = CommandArgumentStatus.NewConditionFailure("The field group has no fields.");
                return status;
            }
            FeatureCommand result = FeatureCommand.New(feature_, FuncConvert.FromFunc<object, Unit>(commandAction), FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object, CommandArgumentStatus>(argumentStatus)), null, null);
            return result;
        }
        /// <summary>
        /// Field-group usages are searched under the FindKeyUsages feature through
        /// CreateSearchCommand.
        /// </summary>
        public override FeatureCommand FindUsagesCommand
        {
            get
            {
                FieldGroupViewModel this_ = this;
                FeatureCommand result = this_.CreateSearchCommand(PrismFeature.FindKeyUsages);
                return result;
            }
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class FieldGroupModificationViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Identifiers of the fields this modification adds, passed to the clone as the same list.
        /// </summary>
        internal FSharpList<Identifier> fieldsToAddIds;
        internal Identifier fieldGroupIdentifier;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal ViewUI headerUI;
        /// <summary>
        /// A field-group modification is shown as a header item.
        /// </summary>
        public override bool IsHeader
        {
            get
            {
                bool isHeader = true;
                return isHeader;
            }
        }
        public string Name => this.fieldGroupIdentifier.Name;
        public UIElement HeaderUI => this.headerUI.Value;
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // Only the group identifier and the fields-to-add list reach the clone.
            FieldGroupModificationViewModel clone = new FieldGroupModificationViewModel(newContext, this.fieldGroupIdentifier, this.fieldsToAddIds);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.properties);
            writer.StopWriteOutline();
        }
        /// <summary>
        /// Rebuilds children from properties and marks them current; Snapshot runs it only when
        /// cached is false.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.cached = true;
        }
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }
        public void AddProperty(PropertyViewModel property)
        {
            this.properties.Add(property);
            this.cached = false;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class KeyViewModel : DeclarationLinkableViewModel
    {
        internal ObsoleteState obsoleteState;
        internal bool maintainSqlIndex;
        internal bool maintainSiftIndex;
        internal Identifier keyIdentifier;
        /// <summary>
        /// Identifiers of the key's fields; Matches also tests each of them, and UIClone passes the
        /// same list on.
        /// </summary>
        internal FSharpList<Identifier> fields;
        internal bool enabled;
        internal ObjectContextViewModel context;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal List<TriggerViewModel> triggers;
        internal ViewUI fieldsUI;
        /// <summary>
        /// Writes properties then triggers, the same order Outline uses, and marks the children
        /// current.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.triggers);
            this.cached = true;
        }
        /// <summary>
        /// Skips the rebuild while cached is true; AddProperty and AddTrigger clear it.
        /// </summary>
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }
        /// <summary>
        /// A key matches when the base check matches, or else when any key field identifier matches
        /// the filter. If the base check fails and the field list is empty, Exists gives false.
        /// </summary>
        public override bool Matches(IdNameFilter searchExpression)
        {
            IdNameFilter searchExpression_ = searchExpression;
            bool result;
            if (!base.Matches(searchExpression_))
            {
                FSharpList<Identifier> keyFields = this.fields;
                // Captures the local copy of the filter so the F# function built from it does not
                // depend on later reassignment of the parameter.
                bool fieldMatches(Identifier field) => searchExpression_.Matches(field);
                FSharpFunc<Identifier, bool> matcher = FuncConvert.FromFunc<Identifier, bool>(fieldMatches);
                result = Microsoft.FSharp.Collections.SeqModule.Exists(matcher, keyFields);
            }
            else result = true;
            return result;
        }
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // The clone keeps identifier, field list, enabled flag, obsolete state and both index
            // flags; properties and triggers are not passed on.
            KeyViewModel clone = new KeyViewModel(newContext, this.keyIdentifier, this.fields, this.enabled, this.obsoleteState, this.maintainSqlIndex, this.maintainSiftIndex);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
        /// <summary>
        /// Outline order (properties, then triggers) matches Update.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.triggers);
            writer.StopWriteOutline();
        }

        public Identifier Identifier => this.keyIdentifier;
        public string KeyName
        {
            get
            {
                Identifier keyIdentifier = this.keyIdentifier;
                string result = keyIdentifier.Name;
                return result;
            }
        }
        public UIElement FieldsUI=> this.fieldsUI.Value;
        /// <summary>
        /// Builds a fresh fields TextBlock and appends the key name in brackets. For example, name
        /// "PK" gives " (PK)", a name of only spaces trims to "" and adds nothing, and " PK" passes
        /// the check but keeps its space, giving " ( PK)".
        /// </summary>
        public UIElement LabelUI
        {
            get
            {
                // Each read builds its own fields text, so the bracketed run is added once and
                // FieldsUI's text stays without it.
                TextBlock result = (TextBlock)this.fieldsUI.build.Invoke(null);
                Identifier keyIdentifier = this.keyIdentifier;
                string name = keyIdentifier.Name;
                string trimmedName = name.Trim();
                // Trim on a non-null string does not return null, so this reduces to "the trimmed
                // name is not empty".
                if (!((trimmedName != null) && (trimmedName.Length == 0)))
                {
                    Run run = new Run(string.Concat(" (", this.keyIdentifier.Name, ")"));
                    // The run's colour comes from the skin resource looked up by that key, not
                    // from the fields text's own colour.
                    run.Foreground = SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                    result.Inlines.Add(run);
                }
                return result;
            }
        }
        /// <summary>
        /// A key is shown as a header item.
        /// </summary>
        public override bool IsHeader
        {
            get
            {
                bool isHeader = true;
                return isHeader;
            }
        }
        /// <summary>
        /// The enabled and obsolete overrides come straight from the values given at construction.
        /// </summary>
        public override bool IsDeclarationEnabled => this.enabled;
        public override ObsoleteState ObsoleteState => this.obsoleteState;
        /// <summary>
        /// Inverted form of the index flags; for example, maintainSiftIndex false makes this true,
        /// and NotMaintainSqlIndex below works the same way.
        /// </summary>
        public bool NotMaintainSiftIndex
        {
            get
            {
                bool result = !this.maintainSiftIndex;
                return result;
            }
        }
        public bool NotMaintainSqlIndex
        {
            get
            {
                bool result = !this.maintainSqlIndex;
                return result;
            }
        }
        /// <summary>
        /// Unlike FieldGroupViewModel.CreateSearchCommand, this passes no argument-status function,
        /// so the key command has no field-count check.
        /// </summary>
        public FeatureCommand CreateSearchCommand(PrismFeature feature)
        {
            PrismFeature feature_ = feature;
            Unit commandAction(object item)
            {
                KeyViewModel this_ = this;
                this_.CreateViewModelFromShowSearch();
                return null;
            }
            FeatureCommand result = FeatureCommand.New(feature_, FuncConvert.FromFunc<object, Unit>(commandAction), null, null, null);
            return result;
        }
        /// <summary>
        /// Keys use the same FindKeyUsages feature as field groups.
        /// </summary>
        public override FeatureCommand FindUsagesCommand
        {
            get
            {
                KeyViewModel this_ = this;
                FeatureCommand result = this_.CreateSearchCommand(PrismFeature.FindKeyUsages);
                return result;
            }
        }
        /// <summary>
        /// Each Add method appends and clears cached so the next Snapshot rebuilds the children.
        /// </summary>
        public void AddProperty(PropertyViewModel property)
        {
            this.properties.Add(property);
            this.cached = false;
        }
        public void AddTrigger(TriggerViewModel trigger)
        {
            this.triggers.Add(trigger);
            this.cached = false;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class RequestPageViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Obsolete state and enabled flag are the only data UIClone passes into the new request
        /// page.
        /// </summary>
        internal ObsoleteState obsoleteState;
        internal bool enabled;
        internal ObjectContextViewModel context;
        /// <summary>
        /// Child lists written by Update in the order properties, control areas, action areas,
        /// triggers, variables, procedures.
        /// </summary>
        internal List<PropertyViewModel> properties;
        internal List<PageControlAreaViewModel> controlAreas;
        internal List<PageActionAreaViewModel> actionAreas;
        internal List<TriggerViewModel> triggers;
        internal List<VariableViewModel> variables;
        internal List<ProcedureViewModel> procedures;
        /// <summary>
        /// Cleared only by code that changes the child lists; Snapshot checks it before calling
        /// Update.
        /// </summary>
        internal bool cached;
        /// <summary>
        /// Rebuilds children in the order Outline writes them: properties, control areas, action
        /// areas, triggers, variables, procedures; marks the cache valid.
        /// </summary>
        internal void Update()
        {
            // Children are cleared first so that repeated updates do not stack duplicate entries.
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.controlAreas);
            this.WriteDeclarations(this.actionAreas);
            this.WriteDeclarations(this.triggers);
            this.WriteDeclarations(this.variables);
            this.WriteDeclarations(this.procedures);
            this.cached = true;
        }
        /// <summary>
        /// Rebuilds only when cached is false; otherwise the existing children are kept.
        /// </summary>
        public void Snapshot()
        {
            if (!this.cached)
                this.Update();
        }
        public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            ObjectContextViewModel newContext = replaceContextOpt != null ? replaceContextOpt.Value : this.context;
            // The clone starts from the enabled flag and obsolete state alone; none of the child
            // lists are passed to it.
            RequestPageViewModel clone = new RequestPageViewModel(newContext, this.enabled, this.obsoleteState);
            clone.Set(ref clone.link, this.link, "Link");
            clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
            return clone;
        }
    }
}
