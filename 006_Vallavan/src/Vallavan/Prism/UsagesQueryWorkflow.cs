namespace Vallavan.Prism
{
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Core;
	using Serilog;
	using Vallavan.Basis;
	using Vallavan.Index;
	using Vallavan.Index.Symbol;
	using Vallavan.Semantics;
	using Vallavan.Syntax;

	/// <summary>
	/// The usages search that FindUsagesDataflow runs over the workspace's symbol index, in three
	/// stages: it selects the objects that can use the target (the target's object, its
	/// extensions and base, and the objects that depend on them in the object dependency graph),
	/// sorts them, and searches them in parallel. Each usage is a link into the using object: the
	/// line it is on (a code line link with its line number and text) and, as its resolution, the
	/// declaration path it stands in (the object, then the procedure, trigger or key, or the element
	/// (a field, page control or action, report data item or column, xmlport node) and its
	/// trigger). An object usage is a link to each object that declares something of the target's
	/// type. A key's usages are the SetCurrentKey calls and the table views (SourceTableView,
	/// DataItemTableView) that sort by its fields; a trigger's are the calls that run it (Validate
	/// of its field for a field's trigger; Insert(true), Modify(true), Delete(true) and Rename for
	/// the table's); built-in functions' are the calls of them on records in the target object.
	/// With candidate selection turned off (UseCandidateObjectSelection = false) every object
	/// is searched, and the objects with usages that the selection would have missed are kept in
	/// NonCandidateUsageObjects.
	/// </summary>
	public sealed partial class UsagesQueryWorkflow
	{
		readonly WorkspaceSymbolIndex symbols;
		readonly DeclarationReferenceSearchOptions search;
		readonly CancellationToken cancellationToken;
		readonly ILogger logger;
		readonly TaskCompletionSource completion = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
		int started;
		volatile UsagesQueryStage stage = UsagesQueryStage.Idle;
		int searched;
		int total = -1;
		int usageCount;
		Link[][] perObjectUsages = Array.Empty<Link[]>();
		IImmutableSet<int> nonCandidateUsageObjects = ImmutableHashSet<int>.Empty;

		public UsagesQueryWorkflow(WorkspaceSymbolIndex symbols, DeclarationReferenceSearchOptions search, CancellationToken cancellationToken, ILogger logger)
		{
			this.symbols = symbols;
			this.search = search;
			this.cancellationToken = cancellationToken;
			this.logger = logger ?? Serilog.Core.Logger.None;
		}

		/// <summary>Starts the search on the thread pool (a second call does nothing).</summary>
		public void Start()
		{
			if (Interlocked.Exchange(ref this.started, 1) != 0)
				return;
			Task.Run(() =>
			{
				Exception error = null;
				var cancelled = false;
				try
				{
					this.Run();
				}
				catch (Exception ex) when (this.cancellationToken.IsCancellationRequested
					&& (ex is OperationCanceledException || ex is AggregateException a && a.InnerExceptions.All(e => e is OperationCanceledException)))
				{
					cancelled = true;
				}
				catch (Exception ex)
				{
					this.logger.Error(ex, "Find usages failed");
					error = ex;
				}
				// The stage is back to Idle before anyone awaiting Completion resumes.
				this.stage = UsagesQueryStage.Idle;
				if (cancelled)
					this.completion.TrySetCanceled(this.cancellationToken);
				else if (error != null)
					this.completion.TrySetException(error);
				else
					this.completion.TrySetResult();
			});
		}

		/// <summary>The objects searched so far of those selected (no total before the selection).</summary>
		public ProgressIndex Progress =>
			Volatile.Read(ref this.total) is var t && t < 0
				? ProgressIndex.Unknown
				: new ProgressIndex((uint)Volatile.Read(ref this.searched), FSharpValueOption<uint>.NewValueSome((uint)t));

		public UsagesQueryStage Stage => this.stage;

		public int UsageCount => Volatile.Read(ref this.usageCount);

		public Task Completion => this.completion.Task;

		/// <summary>The usages found so far, object by object in the searched order.</summary>
		public IReadOnlyList<Link> Usages
		{
			get
			{
				var result = new List<Link>();
				foreach (var links in Volatile.Read(ref this.perObjectUsages))
					if (links != null)
						result.AddRange(links);
				return result;
			}
		}

		public IImmutableSet<int> NonCandidateUsageObjects => this.nonCandidateUsageObjects;

		void Run()
		{
			this.stage = UsagesQueryStage.CandidateObjectSelection;
			var target = this.search.TargetDeclarations.First;
			var functions = this.search.TargetDeclarations is DeclarationTarget.BuiltInFunctions b ? new HashSet<string>(b.Item, StringComparer.OrdinalIgnoreCase) : null;
			var targetObject = this.search.GetTargetObject(this.symbols);
			var candidates = this.Candidates(targetObject);
			var useCandidates = !this.search.UseCandidateObjectSelection.IsSome || this.search.UseCandidateObjectSelection.Value;
			IEnumerable<int> selected = useCandidates ? candidates : this.symbols.ObjectSymbols;
			var filter = this.search.SourceFilter;
			selected = filter.IsNone ? Enumerable.Empty<int>()
				: filter is SearchObjectFilter.Single single ? selected.Where(s => s == single.Item)
				: selected;
			this.cancellationToken.ThrowIfCancellationRequested();

			this.stage = UsagesQueryStage.CandidateObjectSorting;
			var objects = selected.Distinct()
				.OrderBy(s => this.symbols.ObjectType(s).SortOrder())
				.ThenBy(s => this.symbols.Id(s) is { IsSome: true } id ? id.Value : int.MaxValue)
				.ThenBy(s => this.symbols.Name(s), StringComparer.OrdinalIgnoreCase)
				.ToArray();
			this.logger.Debug("Find usages of {Target}: {Count} objects to search", target.DisplayName(this.symbols), objects.Length);
			Volatile.Write(ref this.perObjectUsages, new Link[objects.Length][]);
			Volatile.Write(ref this.total, objects.Length);

			this.stage = UsagesQueryStage.CandidateObjectSearch;
			var slots = this.perObjectUsages;
			var parallel = new ParallelOptions { CancellationToken = this.cancellationToken, MaxDegreeOfParallelism = Math.Max(1, Environment.ProcessorCount) };
			Parallel.For(0, objects.Length, parallel, i =>
			{
				var found = new ObjectSearch(this.symbols, target, targetObject, objects[i], functions).Run()
					.Where(link => this.search.LinkFilter == null || this.search.LinkFilter.Invoke(link))
					.ToArray();
				slots[i] = found;
				Interlocked.Add(ref this.usageCount, found.Length);
				Interlocked.Increment(ref this.searched);
			});

			if (!useCandidates)
				this.nonCandidateUsageObjects = objects
					.Where((s, i) => slots[i].Length > 0 && !candidates.Contains(s))
					.ToImmutableHashSet();
		}

		/// <summary>
		/// The objects that can use a declaration of the target object: the object, what it
		/// extends and what extends it, and every object that depends on one of those (a record
		/// or codeunit variable, a source table, a table relation...), with the extensions of a
		/// page that depends on it (they see its source table).
		/// </summary>
		internal ImmutableHashSet<int> Candidates(int targetObject)
		{
			var related = new HashSet<int> { targetObject };
			if (this.symbols.TryBaseObjectSymbol(targetObject) is { IsSome: true } baseObject)
				related.Add(baseObject.Value);
			foreach (var root in related.ToArray())
				related.UnionWith(this.symbols.Extensions(root));
			var result = new HashSet<int>(related);
			foreach (var s in related)
				foreach (var user in this.symbols.ObjectGraph.UsagesAsSymbols(s, null))
				{
					result.Add(user);
					result.UnionWith(this.symbols.Extensions(user));
				}
			return result.ToImmutableHashSet();
		}

		/// <summary>Whether the search finds usages of the target's kind: an object, a field, a
		/// procedure, a key, a trigger or built-in functions (not an enum value, a variable or an
		/// element of a page, report, query or xmlport).</summary>
		public static bool Serves(DeclarationReference target) =>
			target.Localize is DeclarationReference.ObjectReference or DeclarationReference.FieldDeclarationReference or DeclarationReference.ProcedureDeclarationReference
				or DeclarationReference.KeyDeclarationReference or DeclarationReference.TriggerDeclarationReference or DeclarationReference.BuiltInFunctionDeclarationReference;

		/// <summary>The search of one object for the usages of the target.</summary>
		sealed class ObjectSearch
		{
			static readonly HashSet<string> fieldArgumentMethods = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{
				"SetRange", "SetFilter", "GetFilter", "GetRangeMin", "GetRangeMax", "TestField", "Validate",
				"FieldNo", "FieldCaption", "FieldName", "FieldError", "ModifyAll", "FieldActive",
			};

			static readonly HashSet<string> fieldListMethods = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{
				"CalcFields", "CalcSums", "SetCurrentKey", "SetAutoCalcFields", "SetLoadFields", "AddLoadFields",
			};

			readonly WorkspaceSymbolIndex symbols;
			readonly DeclarationReference target;
			readonly int targetObject;
			readonly int symbol;
			readonly ObjectSymbolIndexNode obj;
			// The table bare field names are read on: the object's (ImplicitTable), or the report data
			// item's while its columns and triggers are walked.
			FSharpValueOption<int> implicitTable;
			readonly List<Link> found = new List<Link>();
			// The built-in functions looked for; a key's fields; the method that runs a trigger and,
			// for a field's trigger, its field.
			readonly HashSet<string> functions;
			readonly string[] keyFields;
			readonly string triggerMethod;
			readonly string triggerField;
			// The table the target object's declarations belong to (a table extension's table).
			readonly int targetTable;
			string[] lines;

			internal ObjectSearch(WorkspaceSymbolIndex symbols, DeclarationReference target, int targetObject, int symbol, HashSet<string> functions)
			{
				this.symbols = symbols;
				this.target = target.Localize;
				this.targetObject = targetObject;
				this.symbol = symbol;
				this.obj = symbols.Object(symbol);
				this.implicitTable = this.ImplicitTable(symbol);
				this.functions = functions;
				this.targetTable = this.ImplicitTable(targetObject) is { IsSome: true } t ? t.Value : targetObject;
				var owner = symbols.Object(targetObject);
				if (this.target is DeclarationReference.KeyDeclarationReference key)
					this.keyFields = owner.Keys.FirstOrDefault(k => string.Equals(k.Name, key.Item.Name, StringComparison.OrdinalIgnoreCase))?.Fields.Select(f => f.WithoutSpecialCharacters()).ToArray();
				if (this.target is DeclarationReference.TriggerDeclarationReference trigger)
				{
					var field = owner.Fields.FirstOrDefault(f => f.Triggers.Any(t => t.Item2.Equals(trigger.Item)));
					this.triggerField = field?.Identifier.WithoutSpecialCharacters();
					this.triggerMethod = field != null
						? (string.Equals(trigger.Item.Name, "OnValidate", StringComparison.OrdinalIgnoreCase) ? "Validate" : null)
						: trigger.Item.Name.ToUpperInvariant() switch { "ONINSERT" => "Insert", "ONMODIFY" => "Modify", "ONDELETE" => "Delete", "ONRENAME" => "Rename", _ => null };
				}
			}

			DeclarationReference ObjectStep => DeclarationReference.NewObjectReference(this.obj.QualifiedNameReference);

			internal IEnumerable<Link> Run()
			{
				if (!Serves(this.target))
					return this.found;
				if (this.target is DeclarationReference.ObjectReference)
				{
					if (this.symbol != this.targetObject && this.symbols.ObjectGraph.UsingsAsNodes(this.symbol, null).OfType<ObjectGraphNode.Symbolic>().Any(n => n.Item == this.targetObject))
						this.found.Add(Link.NewExternalObjectLink(this.obj.QualifiedNameReference, FSharpValueOption<ObjectUsageMetadata>.NewValueSome(ObjectUsageMetadata.Declared)));
					return this.found;
				}

				var globals = new Dictionary<string, TypeDefinition>(StringComparer.OrdinalIgnoreCase);
				foreach (var v in this.obj.Variables)
					globals[v.Name] = v.TypeDefinition;
				// A report's data items and an xmlport's table elements are records of their tables by their names.
				foreach (var item in SyntaxNodes(this.obj.Object.DataSet).Concat(SyntaxNodes(this.obj.Object.DataSetChanges)).OfType<ReportDataItems.DataItem>())
					globals[item.Item1.Name] = RecordOf(item.Item1, item.Item2).Type;
				foreach (var element in SyntaxNodes(this.obj.Object.Schema).OfType<AbstractXmlPortNode.TableElement>())
					globals[element.Item1.Name] = RecordOf(element.Item1, element.Item2).Type;
				foreach (var p in this.obj.Procedures)
					this.WalkProcedure(p.Node, globals);
				foreach (var t in this.obj.Triggers)
				{
					if (t.Node.Item5 == null)
						continue;
					var scope = new Dictionary<string, TypeDefinition>(globals, StringComparer.OrdinalIgnoreCase);
					foreach (var v in t.Variables)
						scope[v.Name] = v.TypeDefinition;
					this.Walk(t.Node.Item5.Value.Item2, scope, ImmutableArray.Create(this.ObjectStep, DeclarationReference.NewTriggerDeclarationReference(t.Identifier)));
				}
				foreach (var f in this.obj.Fields)
					this.WalkElement(f.Node, DeclarationReference.NewFieldDeclarationReference(f.TypedIdentifier), globals);
				this.WalkElements(globals);
				if (this.target is DeclarationReference.FieldDeclarationReference && this.implicitTable.IsSome && this.IsTableOrExtension(this.symbol))
					foreach (var key in this.obj.Keys)
						foreach (var keyField in key.Fields)
							if (this.IsTargetField(this.implicitTable.Value, keyField.Name))
								this.Hit(keyField, ImmutableArray.Create(this.ObjectStep, DeclarationReference.NewKeyDeclarationReference(key.Identifier)));
				if (this.keyFields != null)
					foreach (var (table, properties) in this.TableViews())
						if (table.IsSome && table.Value == this.targetTable)
							foreach (var view in properties.SimpleProperties().OfType<Property.StringProperty>())
								if ((string.Equals(view.Item1.Name, "SourceTableView", StringComparison.OrdinalIgnoreCase) || string.Equals(view.Item1.Name, "DataItemTableView", StringComparison.OrdinalIgnoreCase))
									&& sorting.Match(view.Item2) is { Success: true } m && this.IsKey(m.Groups[1].Value.Split(',').Select(f => Identifier.Of(f.Trim()))))
									this.Hit(view.Item1, ImmutableArray.Create(this.ObjectStep));
				return this.found;
			}

			void WalkProcedure(ProcedureDeclaration.Procedure p, Dictionary<string, TypeDefinition> globals)
			{
				if (p.Item2 == null)
					return;
				var scope = new Dictionary<string, TypeDefinition>(globals, StringComparer.OrdinalIgnoreCase);
				foreach (var a in p.Item1.Item4.Flatten())
					scope[a.Item2.Name] = a.Item3;
				if (p.Item2.Value.Item1 != null)
					foreach (var v in p.Item2.Value.Item1.Value.Flatten())
						scope[v.Identifier.Name] = v.TypeDefinition;
				this.Walk(p.Item2.Value.Item2, scope, ImmutableArray.Create(this.ObjectStep, DeclarationReference.NewProcedureDeclarationReference(p.Item1)));
			}

			/// <summary>The code the object's elements hold: the triggers of page areas, controls and
			/// actions (in groups too), of the controls and actions a page extension adds or modifies,
			/// of report data items (nested too) and columns, of those a report extension adds and of the
			/// data items it modifies, of xmlport nodes, of the request page (with its controls, actions
			/// and procedures, or a report extension's with the controls and actions it adds or modifies); and the source expressions of page fields, report columns and xmlport
			/// fields and attributes.</summary>
			void WalkElements(Dictionary<string, TypeDefinition> globals)
			{
				var o = this.obj.Object;
				this.WalkPage(o.Layout, o.Actions, globals);
				this.WalkPageChanges(o.ExtensionLayout, o.ExtensionActions, globals);
				if (o.DataSet is { } dataSet)
					this.WalkDataItems(dataSet.Value.Item1, globals);
				if (o.DataSetChanges is { } dataSetChanges)
					foreach (var change in dataSetChanges.Value.Item1.Flatten())
						if (change is ConcreteDataSetChange.AddColumns columns)
							this.WalkColumns(columns.Item2, globals);
						else if (change is ConcreteDataSetChange.AddDataItems items)
							this.WalkDataItems(items.Item3, globals);
						else
							this.WalkElement(change, null, globals);
				if (o.Schema is { } schema)
					this.WalkXmlPortNodes(schema.Value.Item1, globals);
				if (o.RequestPage is { } requestPage)
					this.WalkPage(requestPage.Value.Item2, requestPage.Value.Item3, this.WalkRequestPage(requestPage.Value, globals));
				if (o.RequestPageExtension is { } requestPageExtension)
					this.WalkPageChanges(requestPageExtension.Value.Item2, requestPageExtension.Value.Item3, this.WalkRequestPage(requestPageExtension.Value, globals));
			}

			/// <summary>A request page's procedures and triggers, in the object's globals and the
			/// request page's variables: the scope its controls and actions are walked in.</summary>
			Dictionary<string, TypeDefinition> WalkRequestPage<TLayout, TActions>(Tuple<Property, FSharpOption<TLayout>, FSharpOption<TActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>> requestPage,
				Dictionary<string, TypeDefinition> globals)
			{
				var scope = new Dictionary<string, TypeDefinition>(globals, StringComparer.OrdinalIgnoreCase);
				foreach (var variables in requestPage.Item4.Item1)
					foreach (var v in variables.Flatten())
						scope[v.Identifier.Name] = v.TypeDefinition;
				foreach (var p in requestPage.Item4.Item2.Flatten())
					this.WalkProcedure(p, scope);
				this.WalkElement(requestPage, null, scope);
				return scope;
			}

			/// <summary>The controls and actions a page extension (or a report extension's request
			/// page) adds, and those it modifies.</summary>
			void WalkPageChanges(FSharpOption<PageExtensionLayout> layoutChanges, FSharpOption<PageExtensionActions> actionChanges, Dictionary<string, TypeDefinition> scope)
			{
				if (layoutChanges != null)
					foreach (var change in layoutChanges.Value.Item1.Flatten())
						if (change is ConcreteControlChange.Add add)
							this.WalkControls(add.Item3, scope);
						else if (change is ConcreteControlChange.Modify modify)
							this.WalkElement(modify, DeclarationReference.NewPageControlDeclarationReference(modify.Item1), scope);
				if (actionChanges != null)
					foreach (var change in actionChanges.Value.Item1.Flatten())
						if (change is ConcreteActionChange.Add add)
							this.WalkActions(add.Item3, scope);
						else if (change is ConcreteActionChange.Modify modify)
							this.WalkElement(modify, DeclarationReference.NewPageActionDeclarationReference(modify.Item1), scope);
			}

			/// <summary>An element's source expression and triggers, at the object, then the element
			/// (when it has a declaration reference), then the trigger.</summary>
			void WalkElement(object element, DeclarationReference step, Dictionary<string, TypeDefinition> scope)
			{
				var path = step == null ? ImmutableArray.Create(this.ObjectStep) : ImmutableArray.Create(this.ObjectStep, step);
				foreach (var child in Children(element))
					if (child is Expression)
						this.Walk(child, scope, path);
					else if (child is Property properties)
						foreach (var trigger in properties.SimpleProperties().OfType<Property.TriggerProperty>())
							if (trigger.Item5 != null)
								this.Walk(trigger.Item5.Value.Item2, this.TriggerScope(scope, trigger), path.Add(DeclarationReference.NewTriggerDeclarationReference(trigger.Item2)));
			}

			void WalkPage(FSharpOption<PageLayout> layout, FSharpOption<PageActions> actions, Dictionary<string, TypeDefinition> scope)
			{
				if (layout != null)
					foreach (var area in layout.Value.Item1.Flatten())
					{
						this.WalkElement(area, DeclarationReference.NewPageControlDeclarationReference(area.Item1), scope);
						this.WalkControls(area.Item2, scope);
					}
				if (actions != null)
					foreach (var area in actions.Value.Item1.Flatten())
					{
						this.WalkElement(area, DeclarationReference.NewPageActionDeclarationReference(area.Item1), scope);
						this.WalkActions(area.Item2, scope);
					}
			}

			void WalkControls(PageControl controls, Dictionary<string, TypeDefinition> scope)
			{
				foreach (var control in controls.Flatten())
				{
					this.WalkElement(control, DeclarationReference.NewPageControlDeclarationReference(control.Identifier), scope);
					if (control is ConcretePageControl.PageGroupControl group)
					{
						this.WalkControls(group.Item4, scope);
						this.WalkActions(group.Item5, scope);
					}
				}
			}

			void WalkActions(PageAction actions, Dictionary<string, TypeDefinition> scope)
			{
				foreach (var action in actions.Flatten())
				{
					this.WalkElement(action, DeclarationReference.NewPageActionDeclarationReference(action.Identifier), scope);
					if (action is ConcretePageAction.PageActionGroup group)
						this.WalkActions(group.Item3, scope);
				}
			}

			void WalkDataItems(ReportDataItems items, Dictionary<string, TypeDefinition> scope)
			{
				foreach (var item in items.Flatten())
				{
					var outer = this.implicitTable;
					this.implicitTable = this.symbols.TryObjectSymbol(this.symbol, item.Item2);
					this.WalkElement(item, DeclarationReference.NewReportDataItemDeclarationReference(RecordOf(item.Item1, item.Item2)), scope);
					foreach (var element in item.Item3.Flatten())
						if (element is ReportElement.ColumnElement columns)
							this.WalkColumns(columns.Item, scope);
						else if (element is ReportElement.DataItemElement nested)
							this.WalkDataItems(nested.Item, scope);
					this.implicitTable = outer;
				}
			}

			void WalkColumns(ReportColumns columns, Dictionary<string, TypeDefinition> scope)
			{
				foreach (var column in columns.Flatten())
					this.WalkElement(column, DeclarationReference.NewReportColumnDeclarationReference(column.Item1), scope);
			}

			void WalkXmlPortNodes(XmlPortNode nodes, Dictionary<string, TypeDefinition> scope)
			{
				foreach (var node in nodes.Flatten())
				{
					this.WalkElement(node, node switch
					{
						AbstractXmlPortNode.TableElement table => DeclarationReference.NewXmlPortTableElementDeclarationReference(RecordOf(table.Item1, table.Item2)),
						AbstractXmlPortNode.TextElement text => DeclarationReference.NewXmlPortTextElementDeclarationReference(text.Item1),
						AbstractXmlPortNode.TextAttribute attribute => DeclarationReference.NewXmlPortTextAttributeDeclarationReference(attribute.Item1),
						_ => null,
					}, scope);
					foreach (var children in Children(node).OfType<XmlPortNode>())
						this.WalkXmlPortNodes(children, scope);
				}
			}

			/// <summary>A data item or table element: its name, typed as a record of its table.</summary>
			static TypedIdentifier RecordOf(Identifier name, ObjectReference table) =>
				new TypedIdentifier(name, TypeDefinition.NewTypeRecord(table.Reference, ImmutableArray<Position>.Empty));

			static readonly System.Text.RegularExpressions.Regex sorting = new System.Text.RegularExpressions.Regex(@"^\s*sorting\s*\(([^)]*)\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);


			/// <summary>The properties that can hold a table view, with the table the view is of: the
			/// object's own (its source table), and those of its report data items and xmlport tables.</summary>
			IEnumerable<(FSharpValueOption<int>, Property)> TableViews()
			{
				yield return (this.implicitTable, this.obj.Object.Properties);
				foreach (var item in SyntaxNodes(this.obj.Object.DataSet).OfType<ReportDataItems.DataItem>())
					yield return (this.symbols.TryObjectSymbol(this.symbol, item.Item2), item.Item4);
				foreach (var element in SyntaxNodes(this.obj.Object.Schema).OfType<AbstractXmlPortNode.TableElement>())
					yield return (this.symbols.TryObjectSymbol(this.symbol, element.Item2), element.Item4);
			}

			/// <summary>Whether the fields named are the target key's, in its order.</summary>
			bool IsKey(IEnumerable<Identifier> fields) =>
				fields.Select(f => f.WithoutSpecialCharacters()).SequenceEqual(this.keyFields, StringComparer.OrdinalIgnoreCase);

			/// <summary>Whether a call of the method on a record of the table is a usage of the target:
			/// one of the built-in functions looked for, a SetCurrentKey by the key's fields, or a call
			/// that runs the trigger.</summary>
			bool IsTargetCall(int table, string method, List<Expression> arguments)
			{
				if (this.functions != null)
					return this.functions.Contains(method);
				if (table != this.targetTable)
					return false;
				if (this.keyFields != null)
					return string.Equals(method, "SetCurrentKey", StringComparison.OrdinalIgnoreCase)
						&& arguments.All(a => a is Expression.Identifier) && this.IsKey(arguments.Select(a => ((Expression.Identifier)a).Item));
				if (this.triggerMethod == null || !string.Equals(method, this.triggerMethod, StringComparison.OrdinalIgnoreCase))
					return false;
				return this.triggerField != null
					? arguments.Count > 0 && arguments[0] is Expression.Identifier field && string.Equals(field.Item.WithoutSpecialCharacters(), this.triggerField, StringComparison.OrdinalIgnoreCase)
					: this.triggerMethod == "Rename" || arguments.Count > 0 && arguments[0] is Expression.Boolean { Item1: true };
			}

			Dictionary<string, TypeDefinition> TriggerScope(Dictionary<string, TypeDefinition> globals, Property.TriggerProperty trigger)
			{
				var scope = new Dictionary<string, TypeDefinition>(globals, StringComparer.OrdinalIgnoreCase);
				if (trigger.Item5.Value.Item1 is { } variables)
					foreach (var v in variables.Value.Flatten())
						scope[v.Identifier.Name] = v.TypeDefinition;
				return scope;
			}

			bool IsTableOrExtension(int s) => this.symbols.ObjectType(s) is ObjectType.Table or ObjectType.TableExtension;

			/// <summary>The table a table, table extension, page (extension) or report works on
			/// as Rec: the table itself, the extended table, or the source table.</summary>
			FSharpValueOption<int> ImplicitTable(int s)
			{
				var o = this.symbols.Object(s);
				if (o.ObjectType == ObjectType.Table)
					return FSharpValueOption<int>.NewValueSome(s);
				if (o.ObjectType == ObjectType.TableExtension || o.ObjectType == ObjectType.PageExtension)
					return this.symbols.TryBaseObjectSymbol(s) is { IsSome: true } b ? this.ImplicitTable(b.Value) : FSharpValueOption<int>.ValueNone;
				if (o.TryGetProperty("SourceTable") is { } source && source.Value.Node is Property.ObjectReferenceProperty r)
					return this.symbols.TryObjectSymbol(s, r.Item2);
				return FSharpValueOption<int>.ValueNone;
			}

			/// <summary>The table of a record-typed expression: a record variable or parameter, or
			/// Rec/xRec.</summary>
			FSharpValueOption<int> TableOf(Expression e, Dictionary<string, TypeDefinition> scope)
			{
				if (e is not Expression.Identifier id)
					return FSharpValueOption<int>.ValueNone;
				if (scope.TryGetValue(id.Item.Name, out var type))
				{
					if (type is TypeDefinition.TypeArray array)
						type = array.Item2;
					if (!type.IsEntityType_TypeDefinition || type.TryObjectRef is not { } oref)
						return FSharpValueOption<int>.ValueNone;
					return this.symbols.TryObjectSymbol(this.symbol, oref.Value);
				}
				if (string.Equals(id.Item.Name, "Rec", StringComparison.OrdinalIgnoreCase) || string.Equals(id.Item.Name, "xRec", StringComparison.OrdinalIgnoreCase))
					return this.implicitTable;
				return FSharpValueOption<int>.ValueNone;
			}

			/// <summary>The object a variable's type names (a codeunit, a record's table...).</summary>
			FSharpValueOption<int> ObjectOf(Expression e, Dictionary<string, TypeDefinition> scope)
			{
				if (e is Expression.Identifier id && scope.TryGetValue(id.Item.Name, out var type))
				{
					if (type is TypeDefinition.TypeArray array)
						type = array.Item2;
					return type.TryObjectRef is { } oref ? this.symbols.TryObjectSymbol(this.symbol, oref.Value) : FSharpValueOption<int>.ValueNone;
				}
				return this.TableOf(e, scope);
			}

			/// <summary>Whether the name, read as a field of the table, is the target field: the
			/// table or one of its extensions declares it, and that is the target's object.</summary>
			bool IsTargetField(int table, string name)
			{
				if (this.target is not DeclarationReference.FieldDeclarationReference field || !string.Equals(field.Item.Identifier.Name, name, StringComparison.OrdinalIgnoreCase))
					return false;
				foreach (var t in new[] { table }.Concat(this.symbols.Extensions(table)))
					if (this.symbols.Object(t).TryGetField(name) != null)
						return t == this.targetObject;
				return false;
			}

			bool IsTargetProcedure(int owner, string name) =>
				this.target is DeclarationReference.ProcedureDeclarationReference procedure
				&& owner == this.targetObject
				&& string.Equals(procedure.Item.Item3.Name, name, StringComparison.OrdinalIgnoreCase);

			void Walk(object node, Dictionary<string, TypeDefinition> scope, ImmutableArray<DeclarationReference> path)
			{
				switch (node)
				{
					case null:
						return;
					case Expression.BinaryOp { Item2: BinaryOperator.Dot, Item3: Expression.Identifier member } dot:
						if (this.TableOf(dot.Item1, scope) is { IsSome: true } table && this.IsTargetField(table.Value, member.Item.Name))
							this.Hit(member.Item, path);
						else if (this.ObjectOf(dot.Item1, scope) is { IsSome: true } owner && this.IsTargetProcedure(owner.Value, member.Item.Name))
							this.Hit(member.Item, path);
						this.Walk(dot.Item1, scope, path);
						return;
					case Expression.Call call:
					{
						FSharpValueOption<int> receiver = FSharpValueOption<int>.ValueNone;
						Identifier methodId = null;
						if (call.Item1 is Expression.BinaryOp { Item2: BinaryOperator.Dot, Item3: Expression.Identifier m } callee)
						{
							receiver = this.TableOf(callee.Item1, scope);
							methodId = m.Item;
						}
						else if (call.Item1 is Expression.Identifier own && !scope.ContainsKey(own.Item.Name))
						{
							receiver = this.implicitTable;
							methodId = own.Item;
						}
						var method = methodId?.Name;
						this.Walk(call.Item1, scope, path);
						var arguments = Vallavan.Syntax.Extensions.ArgumentExpressions(call.Item2).ToList();
						if (receiver.IsSome && method != null && this.IsTargetCall(receiver.Value, method, arguments))
							this.Hit(methodId, path);
						var fieldArguments = receiver.IsSome && method != null
							? fieldListMethods.Contains(method) ? arguments.Count : fieldArgumentMethods.Contains(method) ? Math.Min(1, arguments.Count) : 0
							: 0;
						for (var i = 0; i < arguments.Count; i++)
						{
							if (i < fieldArguments && arguments[i] is Expression.Identifier argument)
							{
								if (this.IsTargetField(receiver.Value, argument.Item.Name))
									this.Hit(argument.Item, path);
								continue;
							}
							this.Walk(arguments[i], scope, path);
						}
						return;
					}
					case Expression.Identifier id:
						if (scope.ContainsKey(id.Item.Name))
							return;
						if (this.implicitTable.IsSome && this.IsTargetField(this.implicitTable.Value, id.Item.Name))
							this.Hit(id.Item, path);
						else if (this.IsTargetProcedure(this.symbol, id.Item.Name) || (this.symbols.TryBaseObjectSymbol(this.symbol) is { IsSome: true } b && this.IsTargetProcedure(b.Value, id.Item.Name)))
							this.Hit(id.Item, path);
						return;
				}
				foreach (var child in Children(node))
					if (child is Expression or Statement or Case or CaseElse or ConditionExpression)
						this.Walk(child, scope, path);
			}

			/// <summary>A usage at the identifier: a link to its line in this object, with the
			/// declaration path it stands in as the resolution.</summary>
			void Hit(Identifier at, ImmutableArray<DeclarationReference> path)
			{
				var position = at.Position;
				var lineStart = Math.Max(0, position.StartIndex - position.Column);
				// The position's line counts from the object's first line; the file's line is shown.
				var line = this.obj.Object.Position.Line + position.Line;
				var text = this.Line(line);
				var info = new LinkInfo(this.obj.QualifiedNameReference, Link.NewCodeLineLink(lineStart), path, LinkView.Current, false,
					FSharpValueOption<int>.NewValueSome(line + 1), false,
					text == null ? FSharpValueOption<string>.ValueNone : FSharpValueOption<string>.NewValueSome(text.Trim()));
				this.found.Add(Link.NewExternalReferenceLink(info));
			}

			string Line(int line)
			{
				if (this.lines == null)
				{
					var path = this.obj.Object.Path;
					this.lines = !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllLines(path) : Array.Empty<string>();
				}
				return line >= 0 && line < this.lines.Length ? this.lines[line] : null;
			}
		}

		// The nodes of a piece of syntax, found through the cases' items (as the code graph walks
		// bodies): syntax values, lists, options and tuples.
		static readonly ConcurrentDictionary<Type, PropertyInfo[]> items = new ConcurrentDictionary<Type, PropertyInfo[]>();

		static IEnumerable<object> Children(object node)
		{
			var properties = items.GetOrAdd(node.GetType(), t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.GetIndexParameters().Length == 0 && (p.Name == "Item" || p.Name.StartsWith("Item", StringComparison.Ordinal) && p.Name.Length == 5 && char.IsDigit(p.Name[4])))
				.ToArray());
			foreach (var p in properties)
				foreach (var value in Flatten(p.GetValue(node)))
					yield return value;
		}

		static IEnumerable<object> Flatten(object value)
		{
			switch (value)
			{
				case null:
				case string:
				case Position:
				case Identifier:
					yield break;
				case ITuple tuple:
					for (var i = 0; i < tuple.Length; i++)
						foreach (var v in Flatten(tuple[i]))
							yield return v;
					yield break;
				case IEnumerable list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(FSharpList<>):
					foreach (var item in list)
						foreach (var v in Flatten(item))
							yield return v;
					yield break;
			}
			var type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(FSharpOption<>))
			{
				foreach (var v in Flatten(type.GetProperty("Value").GetValue(value)))
					yield return v;
			}
			else if (type.Namespace == typeof(Expression).Namespace)
				yield return value;
		}

		/// <summary>Every syntax node under the root, the root included.</summary>
		static IEnumerable<object> SyntaxNodes(object root)
		{
			var stack = new Stack<object>(Flatten(root));
			while (stack.Count > 0)
			{
				var node = stack.Pop();
				yield return node;
				foreach (var child in Children(node))
					stack.Push(child);
			}
		}
	}
}
