/*
 * Function objects that stamp layout and action items with a source symbol and that turn fact
 * boxes into previews of the pages they relate to, reading symbols from an
 * ObjectReferenceViewModel's context. A fact box passes through a chain of async steps:
 * ResolveFactBox defers to ResolveFactBoxAsync, which finds the related page symbol and binds an
 * object lookup to ResolveFactBoxPage, which binds an outline query to FillFactBoxLayout, which
 * builds the preview fields and layout. When the fact box has no related name, no page matches
 * that name, or the lookup has no parsed body, the chain ends early with the fact box unchanged.
 * The view model's context.Symbols index is the shared state every lookup reads, and the page
 * symbol found early is carried forward so later steps can query the outline and stamp field
 * sources.
 */
namespace h.ae;
internal static partial class Container
{
    /// <summary>
    /// Rebuilds a fast tab with markItem applied to each item in both its Left and Right lists,
    /// keeping Caption, Kind and Sizing as they are.
    /// </summary>
    [global::System.Serializable]
    internal sealed class MarkFastTabFunc : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTab, global::Vallavan.Services.WorkspaceQuery.FastTab>
    {
        /// <summary>
        /// Item transform supplied by the creator; it is applied once per item, in list order, to
        /// Left and then to Right.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::Vallavan.Services.WorkspaceQuery.FastTabItem> markItem;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal MarkFastTabFunc(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::Vallavan.Services.WorkspaceQuery.FastTabItem> markItem)
		{
			this.markItem = markItem;
		}
		public override global::Vallavan.Services.WorkspaceQuery.FastTab Invoke(global::Vallavan.Services.WorkspaceQuery.FastTab t)
		{
			// The two lists are mapped separately, so each item stays in its own column and
			// position, and an empty list maps to an empty list.
			return new global::Vallavan.Services.WorkspaceQuery.FastTab(t.Caption, t.Kind, global::Microsoft.FSharp.Collections.ListModule.Map<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::Vallavan.Services.WorkspaceQuery.FastTabItem>(markItem, t.Left), global::Microsoft.FSharp.Collections.ListModule.Map<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::Vallavan.Services.WorkspaceQuery.FastTabItem>(markItem, t.Right), t.Sizing);
		}
	}

	/// <summary>
	/// Walks an action node tree and gives every leaf with no source the base symbol, leaving
	/// leaves that already have a source untouched.
	/// </summary>
	[global::System.Serializable]
	internal sealed class MarkActionNodeFunc : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.ActionNode, global::Vallavan.Services.WorkspaceQuery.ActionNode>
    {
        /// <summary>
        /// Symbol written into leaves whose source is None.
        /// </summary>
        public int baseSym;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal MarkActionNodeFunc(int baseSym)
		{
			this.baseSym = baseSym;
		}
		public override global::Vallavan.Services.WorkspaceQuery.ActionNode Invoke(global::Vallavan.Services.WorkspaceQuery.ActionNode node)
		{
			if (node is global::Vallavan.Services.WorkspaceQuery.ActionNode.Group group)
			{
				// Passing this to the map recurses into nested groups with the same baseSym, so
				// the whole subtree is marked. Example with baseSym 3: Group A holding Leaf x with
				// no source and Leaf y with source Some 7 becomes Group A holding x with Some 3
				// and y still with Some 7.
				return global::Vallavan.Services.WorkspaceQuery.ActionNode.NewGroup(group.name, global::Microsoft.FSharp.Collections.ListModule.Map<global::Vallavan.Services.WorkspaceQuery.ActionNode, global::Vallavan.Services.WorkspaceQuery.ActionNode>(this, group.items));
			}
			// Any node that is not a Group is handled as a Leaf here.
			global::Vallavan.Services.WorkspaceQuery.ActionNode.Leaf leaf = (global::Vallavan.Services.WorkspaceQuery.ActionNode.Leaf)node;
			// A null source is the F# None case, so only unmarked leaves are rebuilt.
			if (leaf.source == null)
			{
				return global::Vallavan.Services.WorkspaceQuery.ActionNode.NewLeaf(leaf.name, global::Microsoft.FSharp.Core.FSharpOption<int>.Some(baseSym));
			}
			// A leaf that already has a source is returned as the same object, not rebuilt.
			return node;
		}
	}

	/// <summary>
	/// Applies a node transform to every top-level item of an action group while keeping its
	/// AreaName.
	/// </summary>
	[global::System.Serializable]
	internal sealed class MarkActionGroupFunc : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.ActionGroup, global::Vallavan.Services.WorkspaceQuery.ActionGroup>
    {
        /// <summary>
        /// Node transform applied to the group's direct Items; any recursion into nested groups is
        /// up to that transform.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.ActionNode, global::Vallavan.Services.WorkspaceQuery.ActionNode> markActionNode;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal MarkActionGroupFunc(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.ActionNode, global::Vallavan.Services.WorkspaceQuery.ActionNode> markActionNode)
		{
			this.markActionNode = markActionNode;
		}
		public override global::Vallavan.Services.WorkspaceQuery.ActionGroup Invoke(global::Vallavan.Services.WorkspaceQuery.ActionGroup g)
		{
			// The Items list is mapped in order, so the group's items keep their sequence; an
			// empty Items list gives an empty one.
			return new global::Vallavan.Services.WorkspaceQuery.ActionGroup(g.AreaName, global::Microsoft.FSharp.Collections.ListModule.Map<global::Vallavan.Services.WorkspaceQuery.ActionNode, global::Vallavan.Services.WorkspaceQuery.ActionNode>(markActionNode, g.Items));
		}
	}

	/// <summary>
	/// Entry point of the fact box chain. It keeps only the view model, whose context.Symbols is
	/// read by every later step.
	/// </summary>
	[global::System.Serializable]
	internal sealed class ResolveFactBox : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FactBox, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>>
    {
        public global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;
      internal ResolveFactBox(global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this) { this.@this = @this; }

		/// <summary>
		/// ResolveFactBox maps one fact box to an async that resolves its related page and fills in a preview.
		/// It returns the input as it is whenever a step finds nothing.
		/// </summary>
		public override global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox> Invoke(global::Vallavan.Services.WorkspaceQuery.FactBox fb)
		{
			// Delay wraps ResolveFactBoxAsync so that nothing is looked up when this async is
			// built; the lookup runs each time the returned async is started, using fb as captured
			// at this call.
			return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Vallavan.Services.WorkspaceQuery.FactBox>(new global::h.ae.Container.ResolveFactBoxAsync(@this, fb));
		}
	}

	/// <summary>
	/// First step of a started resolution: it picks one of three continuations, two of which finish
	/// at once with the fact box unchanged.
	/// </summary>
	[global::System.Serializable]
	internal sealed class ResolveFactBoxAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>>
    {
        public global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

        /// <summary>
        /// The fact box being resolved; it is passed to whichever next step is chosen.
        /// </summary>
        public global::Vallavan.Services.WorkspaceQuery.FactBox fb;
      internal ResolveFactBoxAsync(global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, global::Vallavan.Services.WorkspaceQuery.FactBox fb) { this.@this = @this; this.fb = fb; }

        public override global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
		{
			global::Microsoft.FSharp.Core.FSharpOption<string> related = fb.Related;
			// F# None is null at runtime, so a fact box without a Related value stops here.
			if (related == null)
			{
				return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>(new global::h.ae.Container.FactBoxWithoutRelated(fb));
			}
			global::Microsoft.FSharp.Core.FSharpOption<string> fSharpOption = related;
			string text = fSharpOption.Value;
			// Trim removes every leading and trailing double quote but none inside, so a Related
			// value written as "Customer Card" with its quotes becomes Customer Card before the
			// name comparison.
			string text2 = text.Trim('"');
			// TryFind stops at the first symbol in ObjectSymbols that is a page with a matching
			// name, so if several pages share a name, the earliest in that sequence wins.
			global::Microsoft.FSharp.Core.FSharpOption<int> fSharpOption2 = global::Microsoft.FSharp.Collections.SeqModule.TryFind<int>(new global::h.ae.Container.IsRelatedPageSymbol(@this, text2), @this.context.Symbols.ObjectSymbols);
			if (fSharpOption2 == null)
			{
				// No page carries the related name, so the result is the fact box as given.
				return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>(new global::h.ae.Container.FactBoxWithoutPage(fb));
			}
			global::Microsoft.FSharp.Core.FSharpOption<int> fSharpOption3 = fSharpOption2;
			int item = fSharpOption3.Value;
			// The object lookup result is passed to ResolveFactBoxPage, which needs the symbol again for the
			// outline query and for stamping sources.
			global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Workspace.ObjectLookupResult> computation = global::Vallavan.Workspace.ObjectLookup.LookupObjectAsync(@this.context.Symbols, item);
			global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.ObjectLookupResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>> binder = new global::h.ae.Container.ResolveFactBoxPage(@this, fb, item);
			// MakeAsync wraps the bind, so the lookup async is only run when the returned async is
			// itself run by the caller.
			return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>(new global::h.ae.Container.BindFactBoxPageLookup(computation, binder));
		}
	}

	/// <summary>
	/// Continuation that completes at once with the fact box as given; used when there is no
	/// Related value.
	/// </summary>
	[global::System.Serializable]
	internal sealed class FactBoxWithoutRelated : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        public global::Vallavan.Services.WorkspaceQuery.FactBox fb;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal FactBoxWithoutRelated(global::Vallavan.Services.WorkspaceQuery.FactBox fb)
		{
			this.fb = fb;
		}
		public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox> ctxt)
		{
			return global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>.Success(ctxt, fb);
		}
	}

	/// <summary>
	/// Predicate over symbol ids that is true for page objects whose name equals pageName, ignoring
	/// case.
	/// </summary>
	[global::System.Serializable]
	internal sealed class IsRelatedPageSymbol : global::Microsoft.FSharp.Core.FSharpFunc<int, bool>
    {
        public global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

        /// <summary>
        /// Related name after the surrounding quotes were trimmed.
        /// </summary>
        public string pageName;
      internal IsRelatedPageSymbol(global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, string pageName) { this.@this = @this; this.pageName = pageName; }

        public override bool Invoke(int sym)
		{
			global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols = @this.context.Symbols;
			// The object type is checked first, so names of objects that are not pages are never
			// compared.
			if (symbols.Object(sym).ObjectType == global::Vallavan.Syntax.ObjectType.Page)
			{
				// OrdinalIgnoreCase compares character codes after case folding with no culture
				// rules, so CUSTOMER CARD matches Customer Card.
				return string.Equals(@this.context.Symbols.Name(sym), pageName, global::System.StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}
	}

	/// <summary>
	/// Continuation that completes at once with the fact box as given; used when no page symbol
	/// matches the related name.
	/// </summary>
	[global::System.Serializable]
	internal sealed class FactBoxWithoutPage : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        public global::Vallavan.Services.WorkspaceQuery.FactBox fb;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal FactBoxWithoutPage(global::Vallavan.Services.WorkspaceQuery.FactBox fb)
		{
			this.fb = fb;
		}
		public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox> ctxt)
		{
			return global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>.Success(ctxt, fb);
		}
	}

	/// <summary>
	/// Runs after the page lookup and either starts the outline query for the page or ends with the
	/// fact box unchanged.
	/// </summary>
	[global::System.Serializable]
	internal sealed class ResolveFactBoxPage : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.ObjectLookupResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>>
    {
        public global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

        public global::Vallavan.Services.WorkspaceQuery.FactBox fb;

        /// <summary>
        /// Page symbol found by IsRelatedPageSymbol, used as the outline query target and later as
        /// the source stamped into fields.
        /// </summary>
        public int sym;
      internal ResolveFactBoxPage(global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, global::Vallavan.Services.WorkspaceQuery.FactBox fb, int sym) { this.@this = @this; this.fb = fb; this.sym = sym; }

        public override global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox> Invoke(global::Vallavan.Workspace.ObjectLookupResult pageInfo)
		{
			global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Syntax.AlObject> body = pageInfo.Body;
			// Tag 1 is the ValueSome case. Without a parsed body there is nothing to lay out, so
			// the fact box comes back unchanged through FactBoxWithoutBody.
			if (body.Tag == 1)
			{
				global::Vallavan.Syntax.AlObject item = body.Item;
				// OutlineQuery.run is called as soon as this step runs, and CancellationToken.None
				// means this query is not cancelled through any caller's token. AwaitTask turns
				// the task into an async so it can be bound.
				global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation = global::Microsoft.FSharp.Control.FSharpAsync.AwaitTask<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult>(global::Vallavan.Services.WorkspaceQuery.OutlineQuery.run(new global::Vallavan.Services.WorkspaceQuery.OutlineQueryOptions(@this.context.Symbols, sym, false, false, global::System.Threading.CancellationToken.None)));
				// The parsed body is handed to FillFactBoxLayout, which needs it to decide the
				// page layout kind.
				global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>> binder = new global::h.ae.Container.FillFactBoxLayout(fb, sym, item);
				return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>(new global::h.ae.Container.BindFactBoxOutline(computation, binder));
			}
			return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>(new global::h.ae.Container.FactBoxWithoutBody(fb));
		}
	}

	/// <summary>
	/// Joins the object lookup to ResolveFactBoxPage inside one async.
	/// </summary>
	[global::System.Serializable]
	internal sealed class BindFactBoxPageLookup : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        /// <summary>
        /// Object lookup for the page symbol.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Workspace.ObjectLookupResult> computation;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.ObjectLookupResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>> binder;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal BindFactBoxPageLookup(global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Workspace.ObjectLookupResult> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.ObjectLookupResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>> binder)
		{
			this.computation = computation;
			this.binder = binder;
		}
		public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox> ctxt)
		{
			// This binds the lookup to the continuation: ResolveFactBoxPage runs only after the lookup completes,
			// and a failure in the lookup skips it.
			return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Vallavan.Services.WorkspaceQuery.FactBox, global::Vallavan.Workspace.ObjectLookupResult>(ctxt, computation, binder);
		}
	}

	/// <summary>
	/// Continuation that completes at once with the fact box as given; used when the lookup
	/// returned no parsed body.
	/// </summary>
	[global::System.Serializable]
	internal sealed class FactBoxWithoutBody : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        public global::Vallavan.Services.WorkspaceQuery.FactBox fb;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal FactBoxWithoutBody(global::Vallavan.Services.WorkspaceQuery.FactBox fb)
		{
			this.fb = fb;
		}
		public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox> ctxt)
		{
			return global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>.Success(ctxt, fb);
		}
	}

	/// <summary>
	/// Last step of the chain: from the outline and the parsed page object it builds the preview
	/// fields, the cue group flag and the layout, then returns a new fact box.
	/// </summary>
	[global::System.Serializable]
	internal sealed class FillFactBoxLayout : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>>
    {
        public global::Vallavan.Services.WorkspaceQuery.FactBox fb;

        public int sym;

        /// <summary>
        /// Parsed page object; only its layout kind is read here.
        /// </summary>
        public global::Vallavan.Syntax.AlObject alObj;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal FillFactBoxLayout(global::Vallavan.Services.WorkspaceQuery.FactBox fb, int sym, global::Vallavan.Syntax.AlObject alObj)
		{
			this.fb = fb;
			this.sym = sym;
			this.alObj = alObj;
		}
		public override global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox> Invoke(global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult fbOutline)
		{
			global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.OutlineTree> trees = fbOutline.Trees;
			global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField> fSharpList;
			bool showMandatoryFlat;
			global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Services.WorkspaceQuery.PageLayout> pageLayout;
			// kindOf yields None when no layout kind can be found for the page, and then the
			// preview is left empty.
			global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Services.WorkspaceQuery.PageLayoutKind> fSharpOption = global::Vallavan.Services.WorkspaceQuery.PageLayoutQuery.kindOf(alObj);
			// Both None paths set the same empty values: no fields, the flag false and no layout.
			if (fSharpOption == null)
			{
				fSharpList = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField>.Empty;
				showMandatoryFlat = false;
				pageLayout = null;
			}
			else
			{
				global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Services.WorkspaceQuery.PageLayoutKind> fSharpOption2 = fSharpOption;
				global::Vallavan.Services.WorkspaceQuery.PageLayoutKind item = fSharpOption2.Value;
				global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Services.WorkspaceQuery.PageLayout> fSharpOption3 = global::Vallavan.Services.WorkspaceQuery.PageLayoutQuery.computeFromOutline(trees, item);
				if (fSharpOption3 == null)
				{
					fSharpList = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField>.Empty;
					showMandatoryFlat = false;
					pageLayout = null;
				}
				else
				{
					global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Services.WorkspaceQuery.PageLayout> fSharpOption4 = fSharpOption3;
					global::Vallavan.Services.WorkspaceQuery.PageLayout item2 = fSharpOption4.Value;
					// Fields come from content tabs before header tabs, and within each tab from
					// Left before Right. A Field item yields itself, SubGroup and Grid items yield
					// their lists, and other item kinds yield nothing.
					global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField> fSharpList2 = global::Microsoft.FSharp.Collections.ListModule.Collect<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::Vallavan.Services.WorkspaceQuery.LayoutField>(global::h.ae.Container.FastTabItemFields.Instance, global::Microsoft.FSharp.Collections.ListModule.Collect<global::Vallavan.Services.WorkspaceQuery.FastTab, global::Vallavan.Services.WorkspaceQuery.FastTabItem>(global::h.ae.Container.FastTabAllItems.Instance, global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.FastTab>(item2.ContentTabs, item2.HeaderTabs)));
					global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField> list = fSharpList2;
					// Repeater columns are appended after the tab fields, hidden and additional
					// fields are dropped, and the first 8 that remain are kept. Example: 9 tab
					// fields plus 3 repeater columns make 12; if 2 are hidden, 10 remain and
					// Truncate keeps the first 8. Truncate returns a shorter list whole instead of
					// failing.
					fSharpList = global::Microsoft.FSharp.Collections.ListModule.Truncate<global::Vallavan.Services.WorkspaceQuery.LayoutField>(8, global::Microsoft.FSharp.Collections.ListModule.Filter<global::Vallavan.Services.WorkspaceQuery.LayoutField>(global::h.ae.Container.IsPreviewFieldShown.Instance, global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.LayoutField>(list, item2.RepeaterColumns)));
					// The cue group flag is computed over the same ContentTabs and HeaderTabs as
					// the field list. Repeater columns take no part in it.
					showMandatoryFlat = global::af.ae.Container.HasCueGroup(global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.FastTab>(item2.ContentTabs, item2.HeaderTabs));
					// The full layout is kept on the result, not only the preview fields.
					pageLayout = global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Services.WorkspaceQuery.PageLayout>.Some(item2);
				}
			}
			// The result keeps the fact box's name, caption, related name and sizing. Fields, the
			// cue group flag and the layout are always replaced, even on the empty path.
			global::Vallavan.Services.WorkspaceQuery.FactBox fSharpChoiceResponse = new global::Vallavan.Services.WorkspaceQuery.FactBox(fb.Name, fb.Caption, fb.Related, global::Microsoft.FSharp.Collections.ListModule.Map<global::Vallavan.Services.WorkspaceQuery.LayoutField, global::Vallavan.Services.WorkspaceQuery.LayoutField>(new global::h.ae.Container.StampFactBoxFieldSource(sym), fSharpList), showMandatoryFlat, fb.Sizing, pageLayout);
			// StampFactBoxFieldSource, applied while the result was built, gives each field
			// without a source the page symbol; ReturnFilledFactBox then completes the async with
			// that fact box.
			return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>(new global::h.ae.Container.ReturnFilledFactBox(fSharpChoiceResponse));
		}
	}

	/// <summary>
	/// Joins the outline query to FillFactBoxLayout inside one async.
	/// </summary>
	[global::System.Serializable]
	internal sealed class BindFactBoxOutline : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>> binder;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal BindFactBoxOutline(global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Services.WorkspaceQuery.FactBox>> binder)
		{
			this.computation = computation;
			this.binder = binder;
		}
		public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox> ctxt)
		{
			// This binds the same way for the outline query. FillFactBoxLayout sees the result only after the
			// task finishes.
			return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Vallavan.Services.WorkspaceQuery.FactBox, global::Vallavan.Services.WorkspaceQuery.OutlineQueryResult>(ctxt, computation, binder);
		}
	}

	/// <summary>
	/// Lists a fast tab's items with the Left column first and the Right column after it.
	/// </summary>
	[global::System.Serializable]
	internal sealed class FastTabAllItems : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTab, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.FastTabItem>>
    {
        /// <summary>
        /// Shared instance; the function captures no state, so one object serves every call.
        /// </summary>
        internal static readonly global::h.ae.Container.FastTabAllItems Instance = new global::h.ae.Container.FastTabAllItems();

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal FastTabAllItems()
		{
		}
		public override global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.FastTabItem> Invoke(global::Vallavan.Services.WorkspaceQuery.FastTab t)
		{
			return global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.FastTabItem>(t.Left, t.Right);
		}
	}

	/// <summary>
	/// Turns one fast tab item into the layout fields it holds.
	/// </summary>
	[global::System.Serializable]
	internal sealed class FastTabItemFields : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField>>
    {
        internal static readonly global::h.ae.Container.FastTabItemFields Instance = new global::h.ae.Container.FastTabItemFields();

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal FastTabItemFields()
		{
		}
		public override global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField> Invoke(global::Vallavan.Services.WorkspaceQuery.FastTabItem tabItem)
		{
			if (tabItem is global::Vallavan.Services.WorkspaceQuery.FastTabItem.Field field)
			{
				return global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField>.Cons(field.Item, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField>.Empty);
			}
			if (tabItem is global::Vallavan.Services.WorkspaceQuery.FastTabItem.SubGroup subGroup)
			{
				return subGroup.fields;
			}
			if (tabItem is global::Vallavan.Services.WorkspaceQuery.FastTabItem.Grid grid)
			{
				return grid.cells;
			}
			// Any other item kind contributes no fields to the preview.
			return global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.LayoutField>.Empty;
		}
	}

	/// <summary>
	/// Predicate deciding whether a layout field may appear in the fact box preview.
	/// </summary>
	[global::System.Serializable]
	internal sealed class IsPreviewFieldShown : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.LayoutField, bool>
    {
        internal static readonly global::h.ae.Container.IsPreviewFieldShown Instance = new global::h.ae.Container.IsPreviewFieldShown();

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal IsPreviewFieldShown()
		{
		}
		public override bool Invoke(global::Vallavan.Services.WorkspaceQuery.LayoutField f)
		{
			global::Microsoft.FSharp.Core.FSharpOption<bool> visible = f.Visible;
			global::Microsoft.FSharp.Core.FSharpOption<bool> y = global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(false);
			// A field is dropped when Visible is Some false or Visibility is Additional; a Visible
			// of None counts as shown, the same as Some true. Both checks use F# structural
			// equality.
			return (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(visible, y) && !f.Visibility.Equals(global::Vallavan.Services.WorkspaceQuery.FieldVisibility.Additional, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer));
		}
	}

	/// <summary>
	/// Continuation that completes at once with the filled fact box.
	/// </summary>
	[global::System.Serializable]
	internal sealed class ReturnFilledFactBox : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Services.WorkspaceQuery.FactBox value;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal ReturnFilledFactBox(global::Vallavan.Services.WorkspaceQuery.FactBox value)
		{
			this.value = value;
		}
		public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox> ctxt)
		{
			return global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Services.WorkspaceQuery.FactBox>.Success(ctxt, value);
		}
	}

	/// <summary>
	/// Gives a layout field the page symbol as its source when it has none.
	/// </summary>
	[global::System.Serializable]
	internal sealed class StampFactBoxFieldSource : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.LayoutField, global::Vallavan.Services.WorkspaceQuery.LayoutField>
    {
        public int sym;

        [global::System.Diagnostics.DebuggerNonUserCode]
		internal StampFactBoxFieldSource(int sym)
		{
			this.sym = sym;
		}
		public override global::Vallavan.Services.WorkspaceQuery.LayoutField Invoke(global::Vallavan.Services.WorkspaceQuery.LayoutField f)
		{
			if (f.Source == null)
			{
				// The with expression makes a changed copy; the input field is left as it was.
				return f with { Source = global::Microsoft.FSharp.Core.FSharpOption<int>.Some(sym) };
			}
			// A field that already has a source keeps it.
			return f;
		}
	}

	[global::System.Serializable]
	internal sealed partial class ShowResolvedLayout : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FactBox[], global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
    {
        /// <summary>
        /// Captured view model.
        /// </summary>
        public global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this;

        /// <summary>
        /// Base symbol captured with this function.
        /// </summary>
        public int baseSym;

        /// <summary>
        /// Optional table symbol; F# None is stored as null.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<int> tableSymOpt;

        /// <summary>
        /// Page layout captured with this function.
        /// </summary>
        public global::Vallavan.Services.WorkspaceQuery.PageLayout layout;
    }
}
