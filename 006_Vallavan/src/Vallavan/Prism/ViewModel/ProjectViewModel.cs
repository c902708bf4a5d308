/*
 * Tree-node view models for the parts of application objects: elements, XmlPort nodes, form
 * controls, request forms, dataset items, dataport items and fields, data items, option groups,
 * and table relation conditions and filters. Most classes keep raw lists of their parts plus a
 * cached flag. Their Add methods append to a list and clear the flag. Update rebuilds the visible
 * children by wrapping each non-empty list in a labelled SuperViewModel group, in a fixed order,
 * and then sets the flag. Snapshot runs that rebuild only while the flag is clear, so after any
 * number of additions the children are rebuilt once, on the next Snapshot.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
	/// <summary>
	/// An element with an optional name and a nesting level. Its tree children are a Properties
	/// group and an Elements group built from its own lists.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class ElementViewModel : DeclarationLinkableViewModel
	{
		internal FSharpOption<string> name;
		internal int level;
		internal string kind;
		internal IAppWorkspace context;
		internal ViewUI nameUi;
		internal List<PropertyViewModel> properties;
		internal List<ElementViewModel> subitems;
		/// <summary>
		/// True once Update has built the children from the current lists. AddProperty and
		/// AddElement set it back to false so the next Snapshot rebuilds.
		/// </summary>
		internal bool cached;

		internal void Update()
		{
			// Clearing first makes a rebuild replace the earlier groups rather than add a second
			// set beside them.
			this.ClearChildren();
			SuperViewModel group;
			// An empty list adds no group. With 2 properties and 0 subitems the element gets one
			// child, a Properties group holding the two property nodes.
			if (this.properties.Count > 0)
			{
				group = new SuperViewModel(this.context, "Properties");
				foreach (PropertyViewModel property in this.properties)
				{
					group.AddChild(property);
				}
				this.AddChild(group);
			}
			if (this.subitems.Count > 0)
			{
				group = new SuperViewModel(this.context, "Elements");
				foreach (ElementViewModel element in this.subitems)
				{
					group.AddChild(element);
				}
				this.AddChild(group);
			}
			this.cached = true;
		}

		/// <summary>
		/// Calling this twice with no Add in between runs Update only once. The second call sees
		/// cached already true.
		/// </summary>
		public void Snapshot()
		{
			if (!this.cached)
			{
				this.Update();
			}
		}

		public string Kind
		{
			get
			{
				return this.kind;
			}
		}

		public string Name
		{
			get
			{
				// An F# None option is null at runtime, so an absent name shows as an empty
				// string.
				if (this.name != null)
				{
					return this.name.Value;
				}
				return "";
			}
		}

		public UIElement NameUI
		{
			get
			{
				return this.nameUi.Value;
			}
		}

		public override string ExplorerName
		{
			get
			{
				// The explorer text is built from the display name and the nesting level. An
				// unnamed element passes an empty string here.
				return Vallavan.Basis.Text.NewExplorerItemName(this.Name, this.level);
			}
		}

		public int Level
		{
			get
			{
				return this.level;
			}
		}

		public IEnumerable<ElementViewModel> Elements
		{
			get
			{
				// Seq.readonly hides the backing List, so a caller cannot cast the result back and
				// add to it without clearing cached. New subitems must go through AddElement.
				return SeqModule.ReadOnly<ElementViewModel>(this.subitems);
			}
		}

		public void AddProperty(PropertyViewModel item)
		{
			this.properties.Add(item);
			this.cached = false;
		}

		public void AddElement(ElementViewModel item)
		{
			this.subitems.Add(item);
			this.cached = false;
		}

		public override string ToolTipLabel
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// An XmlPort node with an optional usage target and optional source-field UI factory. Its
	/// children are Properties, Triggers and Elements groups, in that order.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class XmlPortElementViewModel : DeclarationLinkableViewModel
	{
		internal FSharpOption<DeclarationReference> usageTarget;
		internal FSharpOption<FSharpFunc<Unit, UIElement>> sourceFieldUiFactory;
		internal string nodeType;
		internal Identifier nodeName;
		internal int level;
		internal string dataSource;
		internal IAppWorkspace context;
		internal List<PropertyViewModel> properties;
		internal List<TriggerViewModel> triggers;
		internal List<XmlPortElementViewModel> subitems;
		internal bool cached;

		public override ICommand FindUsagesCommand
		{
			get
			{
				// A new command object is built on every read. It wraps find-usages action and
				// predicate objects that both take this node.
				return new FuncCommand(new FindUsagesAction(this), new FindUsagesPredicate(this));
			}
		}

		public override string FindUsagesLabel
		{
			get
			{
				// The plain label is shown when the command can run, or when there is no usage
				// target (None is null). A target whose predicate refuses gets the "Not enabled in
				// this edition" suffix. This getter builds a fresh command through
				// FindUsagesCommand each time.
				if (this.FindUsagesCommand.CanExecute(null) || this.usageTarget == null)
				{
					return "Find Usages";
				}
				return string.Concat("Find Usages (", "Not enabled in this edition", ")");
			}
		}

		internal void Update()
		{
			this.ClearChildren();
			SuperViewModel group;
			if (this.properties.Count > 0)
			{
				group = new SuperViewModel(this.context, "Properties");
				foreach (PropertyViewModel property in this.properties)
				{
					group.AddChild(property);
				}
				this.AddChild(group);
			}
			if (this.triggers.Count > 0)
			{
				group = new SuperViewModel(this.context, "Triggers");
				foreach (TriggerViewModel trigger in this.triggers)
				{
					group.AddChild(trigger);
				}
				this.AddChild(group);
			}
			if (this.subitems.Count > 0)
			{
				group = new SuperViewModel(this.context, "Elements");
				foreach (XmlPortElementViewModel element in this.subitems)
				{
					group.AddChild(element);
				}
				this.AddChild(group);
			}
			this.cached = true;
		}
	}

	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed partial class FormControlViewModel : DeclarationLinkableViewModel
	{
		/// <summary>
		/// Position and size are kept as strings and exposed unchanged through X, Y, Width and
		/// Height.
		/// </summary>
		internal string y;
		internal string x;
		internal string w;
		internal FSharpOption<FSharpFunc<Unit, UIElement>> sourceExprUiFactory;
		internal string name;
		internal int id;
		internal string h;
		internal string ctype;
		internal IAppWorkspace context;
		internal List<PropertyViewModel> properties;
		internal List<TriggerViewModel> triggers;
		internal List<MenuItemViewModel> menuItems;
		internal List<TableRelationViewModel> tableRelations;
		internal List<FormControlViewModel> subcontrols;
		internal ResolvedName resolvedName;
		/// <summary>
		/// Cleared by each Add method below, so the next Snapshot calls Update.
		/// </summary>
		internal bool cached;

		public ResolvedName ResolvedName
		{
			get
			{
				return this.resolvedName;
			}
			set
			{
				this.resolvedName = value;
			}
		}

		public override string ExplorerName
		{
			get
			{
				// Unlike the element and dataset-item nodes, no level is applied; the explorer
				// shows the bare control name.
				return this.Name;
			}
		}

		public UIElement SourceExprUI
		{
			get
			{
				// Each read invokes the factory again and returns a new UI element. It returns
				// null when there is no factory.
				return this.newSourceExprUi();
			}
		}

		public void Snapshot()
		{
			if (!this.cached)
			{
				this.Update();
			}
		}

		public string ControlTypeName
		{
			get
			{
				return this.ctype;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public string X
		{
			get
			{
				return this.x;
			}
		}

		public string Y
		{
			get
			{
				return this.y;
			}
		}

		public string Width
		{
			get
			{
				return this.w;
			}
		}

		public string Height
		{
			get
			{
				return this.h;
			}
		}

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

		public void AddMenuItem(MenuItemViewModel item)
		{
			this.menuItems.Add(item);
			this.cached = false;
		}

		public void AddTableRelation(TableRelationViewModel tableRelation)
		{
			this.tableRelations.Add(tableRelation);
			this.cached = false;
		}

		public void AddSubControl(FormControlViewModel control)
		{
			this.subcontrols.Add(control);
			this.cached = false;
		}

		internal UIElement newSourceExprUi()
		{
			if (this.sourceExprUiFactory == null)
			{
				return null;
			}
			// Invoke(null) passes F# unit, which is null at runtime.
			return this.sourceExprUiFactory.Value.Invoke(null);
		}
	}

	/// <summary>
	/// A request form whose children are Properties, Triggers and Controls groups, in that order,
	/// each present only when its list is non-empty.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class RequestFormViewModel : DeclarationLinkableViewModel
	{
		internal IAppWorkspace context;
		internal List<PropertyViewModel> properties;
		internal List<TriggerViewModel> triggers;
		internal List<FormControlViewModel> controls;
		internal bool cached;

		internal void Update()
		{
			this.ClearChildren();
			SuperViewModel group;
			if (this.properties.Count > 0)
			{
				group = new SuperViewModel(this.context, "Properties");
				foreach (PropertyViewModel property in this.properties)
				{
					group.AddChild(property);
				}
				this.AddChild(group);
			}
			if (this.triggers.Count > 0)
			{
				group = new SuperViewModel(this.context, "Triggers");
				foreach (TriggerViewModel trigger in this.triggers)
				{
					group.AddChild(trigger);
				}
				this.AddChild(group);
			}
			if (this.controls.Count > 0)
			{
				group = new SuperViewModel(this.context, "Controls");
				foreach (FormControlViewModel control in this.controls)
				{
					group.AddChild(control);
				}
				this.AddChild(group);
			}
			this.cached = true;
		}
	}

	/// <summary>
	/// A dataset item with optional name, nesting level, column kind, resolved name and nested
	/// dataset items. Its children are Properties, Triggers and "DataSet Items" groups.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class DataSetItemViewModel : DeclarationLinkableViewModel
	{
		internal FSharpOption<FSharpFunc<Unit, UIElement>> sourceExprUiFactory;
		internal FSharpOption<string> name;
		internal int level;
		internal IAppWorkspace context;
		internal string column;
		internal List<PropertyViewModel> properties;
		internal List<TriggerViewModel> triggers;
		internal List<DataSetItemViewModel> subitems;
		internal ResolvedName resolvedName;
		/// <summary>
		/// Set by Update and cleared by the three Add methods, so Snapshot rebuilds only after a
		/// change.
		/// </summary>
		internal bool cached;

		internal void Update()
		{
			this.ClearChildren();
			SuperViewModel group;
			if (this.properties.Count > 0)
			{
				group = new SuperViewModel(this.context, "Properties");
				foreach (PropertyViewModel property in this.properties)
				{
					group.AddChild(property);
				}
				this.AddChild(group);
			}
			if (this.triggers.Count > 0)
			{
				group = new SuperViewModel(this.context, "Triggers");
				foreach (TriggerViewModel trigger in this.triggers)
				{
					group.AddChild(trigger);
				}
				this.AddChild(group);
			}
			if (this.subitems.Count > 0)
			{
				group = new SuperViewModel(this.context, "DataSet Items");
				foreach (DataSetItemViewModel item in this.subitems)
				{
					group.AddChild(item);
				}
				this.AddChild(group);
			}
			this.cached = true;
		}

		public void Snapshot()
		{
			if (!this.cached)
			{
				this.Update();
			}
		}

		public string Name
		{
			get
			{
				// Both an absent name and a blank one, such as Some("  "), fall back to the
				// "<DataSetItem>" placeholder.
				if (this.name == null)
				{
					return "<DataSetItem>";
				}
				if (string.IsNullOrWhiteSpace(this.name.Value))
				{
					return "<DataSetItem>";
				}
				return this.name.Value;
			}
		}

		public override string ExplorerName
		{
			get
			{
				// A non-blank resolved name wins. With a resolved value of "  " and a name of
				// "Cust", the explorer shows "Cust" at the item's level.
				if (string.IsNullOrWhiteSpace(this.resolvedName.value))
				{
					return Vallavan.Basis.Text.NewExplorerItemName(this.Name, this.level);
				}
				return Vallavan.Basis.Text.NewExplorerItemName(this.resolvedName.value, this.level);
			}
		}

		public string DisplayName
		{
			get
			{
				// Differs from Name for a blank Some name: DisplayName returns "  " as is, while
				// Name gives the placeholder.
				if (string.IsNullOrWhiteSpace(this.resolvedName.value))
				{
					if (this.name == null)
					{
						return "<DataSetItem>";
					}
					return this.name.Value;
				}
				return this.resolvedName.value;
			}
		}

		public UIElement SourceExprUI
		{
			get
			{
				return this.newSourceExprUi();
			}
		}

		public ResolvedName ResolvedName
		{
			get
			{
				return this.resolvedName;
			}
			set
			{
				this.resolvedName = value;
			}
		}

		public string Column
		{
			get
			{
				return this.column;
			}
		}

		public string SyntaxName
		{
			get
			{
				// Only the exact string "DataItem" is respaced to "Data Item". Any other column,
				// null included, is returned unchanged.
				if (string.Equals(this.column, "DataItem"))
				{
					return "Data Item";
				}
				return this.column;
			}
		}

		public int Level
		{
			get
			{
				return this.level;
			}
		}

		public IEnumerable<DataSetItemViewModel> DataSetItems
		{
			get
			{
				// Read-only wrapper, so additions must go through AddDataSetItem and its cache
				// reset.
				return SeqModule.ReadOnly<DataSetItemViewModel>(this.subitems);
			}
		}

		public void AddProperty(PropertyViewModel item)
		{
			this.properties.Add(item);
			this.cached = false;
		}

		public void AddTrigger(TriggerViewModel item)
		{
			this.triggers.Add(item);
			this.cached = false;
		}

		public void AddDataSetItem(DataSetItemViewModel item)
		{
			this.subitems.Add(item);
			this.cached = false;
		}

		public override string ToolTipLabel
		{
			get
			{
				return null;
			}
		}

		internal UIElement newSourceExprUi()
		{
			if (this.sourceExprUiFactory == null)
			{
				return null;
			}
			return this.sourceExprUiFactory.Value.Invoke(null);
		}
	}

	/// <summary>
	/// A dataport data item whose children are Properties, Triggers, Fields and Data Items groups,
	/// in that order.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class DataportDataItemViewModel : DeclarationLinkableViewModel
	{
		internal FSharpOption<string> name;
		internal int level;
		internal IAppWorkspace context;
		internal List<PropertyViewModel> properties;
		internal List<TriggerViewModel> triggers;
		internal List<DataportFieldViewModel> fields;
		internal List<DataportDataItemViewModel> dataItems;
		internal bool cached;

		internal void Update()
		{
			this.ClearChildren();
			SuperViewModel group;
			if (this.properties.Count > 0)
			{
				group = new SuperViewModel(this.context, "Properties");
				foreach (PropertyViewModel property in this.properties)
				{
					group.AddChild(property);
				}
				this.AddChild(group);
			}
			if (this.triggers.Count > 0)
			{
				group = new SuperViewModel(this.context, "Triggers");
				foreach (TriggerViewModel trigger in this.triggers)
				{
					group.AddChild(trigger);
				}
				this.AddChild(group);
			}
			if (this.fields.Count > 0)
			{
				group = new SuperViewModel(this.context, "Fields");
				foreach (DataportFieldViewModel field in this.fields)
				{
					group.AddChild(field);
				}
				this.AddChild(group);
			}
			if (this.dataItems.Count > 0)
			{
				group = new SuperViewModel(this.context, "Data Items");
				foreach (DataportDataItemViewModel dataItem in this.dataItems)
				{
					group.AddChild(dataItem);
				}
				this.AddChild(group);
			}
			this.cached = true;
		}
	}

	/// <summary>
	/// A dataport field with optional width and start position. It has no nested list, so Update
	/// builds at most the Properties and Triggers groups.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class DataportFieldViewModel : DeclarationLinkableViewModel
	{
		internal FSharpOption<int> width;
		internal FSharpOption<int> startPos;
		internal IAppWorkspace context;
		internal List<PropertyViewModel> properties;
		internal List<TriggerViewModel> triggers;
		internal bool cached;
		internal ViewUI ui;
		internal FSharpOption<FSharpFunc<Unit, UIElement>> outlineUiFactory;

		internal void Update()
		{
			this.ClearChildren();
			SuperViewModel group;
			if (this.properties.Count > 0)
			{
				group = new SuperViewModel(this.context, "Properties");
				foreach (PropertyViewModel property in this.properties)
				{
					group.AddChild(property);
				}
				this.AddChild(group);
			}
			if (this.triggers.Count > 0)
			{
				group = new SuperViewModel(this.context, "Triggers");
				foreach (TriggerViewModel trigger in this.triggers)
				{
					group.AddChild(trigger);
				}
				this.AddChild(group);
			}
			this.cached = true;
		}
	}

	/// <summary>
	/// A data item with nested sections and data items. It lacks the SealedAttribute the other view
	/// models here carry.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
	]
	public class DataItemViewModel : DeclarationLinkableViewModel
	{
		internal FSharpOption<string> name;
		internal int level;
		internal IAppWorkspace context;
		internal List<PropertyViewModel> properties;
		internal List<TriggerViewModel> triggers;
		internal List<DataItemViewModel> dataItems;
		internal List<SectionViewModel> sections;
		internal bool cached;

		internal void Update()
		{
			this.ClearChildren();
			SuperViewModel group;
			if (this.properties.Count > 0)
			{
				group = new SuperViewModel(this.context, "Properties");
				foreach (PropertyViewModel property in this.properties)
				{
					group.AddChild(property);
				}
				this.AddChild(group);
			}
			if (this.triggers.Count > 0)
			{
				group = new SuperViewModel(this.context, "Triggers");
				foreach (TriggerViewModel trigger in this.triggers)
				{
					group.AddChild(trigger);
				}
				this.AddChild(group);
			}
			// Sections are grouped before nested Data Items, so they appear above them in the
			// tree.
			if (this.sections.Count > 0)
			{
				group = new SuperViewModel(this.context, "Sections");
				foreach (SectionViewModel section in this.sections)
				{
					group.AddChild(section);
				}
				this.AddChild(group);
			}
			if (this.dataItems.Count > 0)
			{
				group = new SuperViewModel(this.context, "Data Items");
				foreach (DataItemViewModel dataItem in this.dataItems)
				{
					group.AddChild(dataItem);
				}
				this.AddChild(group);
			}
			this.cached = true;
		}
	}

	/// <summary>
	/// A property view model that carries a table of header and row strings as F# lists, shown
	/// through a grid UI.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class OptionGroupViewModel : PropertyViewModel
	{
		internal FSharpList<FSharpList<string>> rows;
		internal FSharpList<string> headers;
		internal ViewUI gridUI;

		public FSharpList<string> Headers
		{
			get
			{
				return this.headers;
			}
		}

		public FSharpList<FSharpList<string>> Rows
		{
			get
			{
				return this.rows;
			}
		}

		public override double MaxRowHeight
		{
			get
			{
				// Reports positive infinity as the maximum row height.
				return double.PositiveInfinity;
			}
		}

		public UIElement GridUI
		{
			get
			{
				return this.gridUI.Value;
			}
		}
	}

	/// <summary>
	/// A table relation condition leaf with field and value UI and no child lists. Update and
	/// Snapshot only clear the children and mark the node cached.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class TableRelationConditionViewModel : TreeNodeViewModel
	{
		internal bool cached;
		internal ViewUI fieldUI;
		internal System.Lazy<UIElement> valueUI;

		internal void Update()
		{
			this.ClearChildren();
			this.cached = true;
		}

		public void Snapshot()
		{
			if (!this.cached)
			{
				// Does the same work as Update inline, so a second call does nothing until cached
				// is reset.
				this.ClearChildren();
				this.cached = true;
			}
		}

		public UIElement FieldUI
		{
			get
			{
				return this.fieldUI.Value;
			}
		}

		public UIElement ValueUI
		{
			get
			{
				// Lazy<T> builds the value UI on the first read and returns that same element
				// afterwards.
				return this.valueUI.Value;
			}
		}
	}

	/// <summary>
	/// A table relation filter leaf with the same shape and behaviour as the condition node: field
	/// and value UI, no child lists, and a Snapshot that clears children once.
	/// </summary>
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class TableRelationFilterViewModel : TreeNodeViewModel
	{
		internal bool cached;
		internal ViewUI fieldUI;
		internal System.Lazy<UIElement> valueUI;

		internal void Update()
		{
			this.ClearChildren();
			this.cached = true;
		}

		public void Snapshot()
		{
			if (!this.cached)
			{
				this.ClearChildren();
				this.cached = true;
			}
		}

		public UIElement FieldUI
		{
			get
			{
				return this.fieldUI.Value;
			}
		}

		public UIElement ValueUI
		{
			get
			{
				// Built on the first read and reused on later reads.
				return this.valueUI.Value;
			}
		}
	}
}
