/*
 * Hosts Blazor components on a Panel-based UI by subclassing the Blazor Renderer and mirroring
 * each component's render output as a tree of RenderNodes. UpdateDisplayAsync applies each batch's
 * diffs to that mirror and records the Panel-backed containers they touch, then syncs each dirty
 * container once: adjacent Text children are merged into generated Labels, style nodes become
 * style sheets, and the container panel's child list is reordered to match. Events raised on
 * panels come back through bindings that either dispatch a Blazor handler id with converted
 * EventArgs or call an attached delegate directly. The shared scratch buffers and dictionaries
 * assume one batch or sync runs at a time.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Prism.Diagnostics;
using RenderTree = Microsoft.AspNetCore.Components.RenderTree;


namespace Prism.UI;

/// <summary>
/// Thin custom renderer that hosts any Blazor component tree.  It receives
/// diffs from the Blazor renderer and applies them to real Panels.
/// </summary>
public sealed class UiRenderer : RenderTree.Renderer {
	// The renderer creates elements by tag through PanelFactory, so the built-in element types
	// are registered before the first renderer exists.
	static UiRenderer() => PrismElements.Register();

	/// <summary>
	/// Builds an empty service collection, so components created through this constructor have no
	/// services available for injection.
	/// </summary>
	public UiRenderer() : this(new ServiceCollection().BuildServiceProvider()) { }

	/// <summary>
	/// Maps a component id to the node whose Children receive that component's diff edits; filled
	/// by AddComponent and by Component frames, and trimmed when a batch reports disposed ids.
	/// </summary>
	readonly Dictionary<int, RenderNode> _components = new Dictionary<int, RenderNode>();
	/// <summary>
	/// Lets RemoveComponent find root components that are not Panels, whose nodes carry no Panel to
	/// compare against.
	/// </summary>
	readonly Dictionary<int, IComponent> _rootComponents = new Dictionary<int, IComponent>();
	/// <summary>
	/// One Host node per host panel, shared by every root component added to that panel so they
	/// stay in insertion order.
	/// </summary>
	readonly Dictionary<Panel, RenderNode> _hosts = new Dictionary<Panel, RenderNode>();
	/// <summary>
	/// Keyed by capture id with ordinal comparison; entries are dropped in RemoveElementRefs when
	/// their panel is removed.
	/// </summary>
	readonly Dictionary<string, Panel> _elementRefs = new Dictionary<string, Panel>(StringComparer.Ordinal);

	// Bridge Blazor's "needs rendering" signal onto the UI thread.
	readonly HashSet<RenderNode> _dirtyContainers = new HashSet<RenderNode>();
	/// <summary>
	/// The dirty set is copied here and cleared before syncing, and the list is reused so a batch
	/// does not allocate a new one.
	/// </summary>
	readonly List<RenderNode> _containerScratch = new List<RenderNode>();
	readonly UiDispatcher _dispatcher = new UiDispatcher();

	// Generated run-Labels per container, keyed by container node.
	readonly Dictionary<RenderNode, List<Label>> _runLabels = new Dictionary<RenderNode, List<Label>>();
	/// <summary>
	/// Scratch buffers owned by SyncContainer and cleared at each use, so they hold no state
	/// between calls.
	/// </summary>
	readonly List<object> _items = new List<object>();
	readonly List<Panel> _desired = new List<Panel>();
	readonly StringBuilder _run = new StringBuilder();

	/// <summary>
	/// Uses NullLoggerFactory, so the base renderer's own log output is discarded; component
	/// failures are reported through HandleException instead.
	/// </summary>
	public UiRenderer(IServiceProvider services) : base(services, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance) { }

	public override Microsoft.AspNetCore.Components.Dispatcher Dispatcher => _dispatcher;

	/// <summary>
	/// Raised from HandleException after the warning is logged; no handler means the exception is
	/// only logged.
	/// </summary>
	public event Action<Exception>? UnhandledException;

	/// <summary>
	/// Incremented once per UpdateDisplayAsync call, even for a batch that touches no known
	/// component.
	/// </summary>
	public int BatchCount { get; private set; }

	/// <summary>
	/// Hands control to the dispatcher, which is meant to run the pending work on the UI thread.
	/// </summary>
	public void ProcessPendingWork() => _dispatcher.ProcessPending();

	protected override void HandleException(Exception exception) {
		Log.Warning($"UI: component exception: {exception}\n");
		UnhandledException?.Invoke(exception);
	}

	public T AddComponent<T>(Panel host, IDictionary<string, object?>? parameters = null) where T : IComponent
		=> (T)AddComponent(typeof(T), host, parameters);

	/// <summary>
	/// Creates the component, registers it as a root under a Host node for the panel, and renders
	/// it once; the component id ties the node, the Blazor root and later diffs together.
	/// </summary>
	public IComponent AddComponent(Type componentType, Panel host, IDictionary<string, object?>? parameters = null) {
		IComponent component = InstantiateComponent(componentType);
		int id = AssignRootComponentId(component);
		_rootComponents[id] = component;

		// The Host node is created on first use of a panel and reused for later components on the
		// same panel.
		if (!_hosts.TryGetValue(host, out RenderNode? hostNode)) {
			hostNode = new RenderNode(RenderNodeKind.Host) { Panel = host };
			_hosts[host] = hostNode;
		}

		RenderNode node = new RenderNode(RenderNodeKind.Component) { ComponentId = id };
		// A component that is itself a Panel is appended to the host panel right away and its node
		// carries that panel, so the component's rendered children sync into it as a container.
		if (component is Panel panel) {
			node.Panel = panel;
			host.AddChild(panel, -1);
			if (component is PanelComponent panelComponent)
				panelComponent.Renderer = this;
		}

		// Appending keeps root components in the order they were added to this host.
		hostNode.Insert(hostNode.Children.Count, node);
		_components[id] = node;

		var parameterView = parameters == null ? ParameterView.Empty : ParameterView.FromDictionary(parameters);
		// Only a task that has already faulted when RenderRootComponentAsync returns is reported
		// here; the method does not wait for a pending task.
		Task task = RenderRootComponentAsync(id, parameterView);
		if (task.IsFaulted && task.Exception != null)
			HandleException(task.Exception.GetBaseException());
		return component;
	}

	public void RemoveComponent(IComponent component) {
		// Linear scan over all nodes; only nodes directly under a Host node count as roots, Panel
		// components are matched by reference and others through _rootComponents.
		foreach (var (id, node) in _components) {
			if (node.Parent?.Kind == RenderNodeKind.Host &&
				(ReferenceEquals(component, node.Panel) || (node.Panel == null && GetComponentFromId(id) == component))) {
				// RemoveNode deletes the node's panels and run Labels; the next line detaches the
				// node from its Host node.
				RemoveNode(node);
				node.Parent!.Children.Remove(node);
				_components.Remove(id);
				_rootComponents.Remove(id);
				RemoveRootComponent(id);
				// Returning at once matters because _components was just modified and the
				// enumeration cannot continue.
				return;
			}
		}
	}

	private IComponent? GetComponentFromId(int id) {
		return _rootComponents.GetValueOrDefault(id);
	}

	/// <summary>
	/// Look up the Panel captured for an element reference.
	/// </summary>
	public Panel? GetPanel(ElementReference reference) {
		// A reference with no capture id was never recorded, so there is nothing to look up.
		if (reference.Id == null) return null;
		return _elementRefs.GetValueOrDefault(reference.Id);
	}

	/// <summary>
	/// Applies every diff first, then forgets disposed components, then syncs dirty containers, so
	/// each container's child list is rebuilt once from its final node state.
	/// </summary>
	protected override Task UpdateDisplayAsync(in RenderTree.RenderBatch batch) {
		BatchCount++;
		var referenceFrames = batch.ReferenceFrames;
		for (int i = 0; i < batch.UpdatedComponents.Count; i++) {
			RenderTree.RenderTreeDiff diff = batch.UpdatedComponents.Array[i];
			// Diffs for ids with no node are skipped.
			if (_components.TryGetValue(diff.ComponentId, out RenderNode? node))
				ApplyEdits(node, diff.Edits, referenceFrames.Array);
		}

		for (int i = 0; i < batch.DisposedComponentIDs.Count; i++)
			_components.Remove(batch.DisposedComponentIDs.Array[i]);

		// One child-list sync per dirty container, regardless of how many
		// edits hit it.
		if (_dirtyContainers.Count > 0) {
			_containerScratch.Clear();
			_containerScratch.AddRange(_dirtyContainers);
			_dirtyContainers.Clear();
			foreach (RenderNode container in _containerScratch)
				SyncContainer(container);
		}

		return Task.CompletedTask;
	}

	/// <summary>
	/// Walks the edits with a cursor that starts at the component node; StepIn and StepOut move it,
	/// and each SiblingIndex refers to the cursor's Children at that moment.
	/// </summary>
	void ApplyEdits(RenderNode componentNode, RenderTree.ArrayBuilderSegment<RenderTree.RenderTreeEdit> edits, RenderTree.RenderTreeFrame[] frames) {
		RenderNode current = componentNode;
		List<(int From, int To)>? moves = null;

		for (int i = 0; i < edits.Count; i++) {
			RenderTree.RenderTreeEdit edit = edits[i];
			switch (edit.Type) {
				case RenderTree.RenderTreeEditType.PrependFrame:
					InsertFrame(current, edit.SiblingIndex, frames, edit.ReferenceFrameIndex, componentNode);
					break;

				case RenderTree.RenderTreeEditType.RemoveFrame:
					// An out-of-range remove is ignored rather than throwing.
					if (edit.SiblingIndex < current.Children.Count) {
						RenderNode removed = current.Children[edit.SiblingIndex];
						current.Children.RemoveAt(edit.SiblingIndex);
						RemoveNode(removed);
						MarkDirty(current);
					}
					break;

				case RenderTree.RenderTreeEditType.SetAttribute: {
					RenderNode target = current.Children[edit.SiblingIndex];
					ApplyAttribute(target, ref frames[edit.ReferenceFrameIndex]);
					break;
				}
				case RenderTree.RenderTreeEditType.RemoveAttribute:
					// A missing attribute name becomes an empty string, which matches no event
					// binding and clears an empty-named property.
					RemoveAttribute(current.Children[edit.SiblingIndex], edit.RemovedAttributeName ?? "");
					break;

				case RenderTree.RenderTreeEditType.UpdateText: {
					RenderNode target = current.Children[edit.SiblingIndex];
					// Text is rendered by the container's generated run Labels, so it is the
					// parent's container that needs a resync.
					target.Text = frames[edit.ReferenceFrameIndex].TextContent;
					MarkDirty(target.Parent!);
					break;
				}
				case RenderTree.RenderTreeEditType.UpdateMarkup: {
					// Markup is replaced wholesale: old children are removed with their panels,
					// then the new markup is parsed into the same node.
					RenderNode target = current.Children[edit.SiblingIndex];
					foreach (RenderNode child in target.Children)
						RemoveNode(child);
					target.Children.Clear();
					MarkupParser.Parse(frames[edit.ReferenceFrameIndex].MarkupContent, target, this);
					MarkDirty(target);
					break;
				}
				case RenderTree.RenderTreeEditType.StepIn:
					current = current.Children[edit.SiblingIndex];
					break;
				case RenderTree.RenderTreeEditType.StepOut:
					current = current.Parent!;
					break;
				case RenderTree.RenderTreeEditType.PermutationListEntry:
					(moves ??= new List<(int, int)>()).Add((edit.SiblingIndex, edit.MoveToSiblingIndex));
					break;
				case RenderTree.RenderTreeEditType.PermutationListEnd:
					if (moves != null) {
						Permute(current, moves);
						moves.Clear();
						MarkDirty(current);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Reads every source before writing any target, so cycles work; for moves (0→1, 1→0), temp
	/// holds [c0, c1], then Children[1] = c0 and Children[0] = c1.
	/// </summary>
	static void Permute(RenderNode parent, List<(int From, int To)> moves) {
		RenderNode[] temp = new RenderNode[moves.Count];
		for (int i = 0; i < moves.Count; i++)
			temp[i] = parent.Children[moves[i].From];
		for (int i = 0; i < moves.Count; i++)
			parent.Children[moves[i].To] = temp[i];
	}

	/// <summary>Recursively create nodes from a frame and its descendants. Returns the number of nodes added.</summary>
	int InsertFrame(RenderNode parent, int index, RenderTree.RenderTreeFrame[] frames, int frameIndex, RenderNode owner) {
		// Returns how many nodes were added at the parent level, because a Region contributes its
		// children directly rather than one node of its own.
		ref RenderTree.RenderTreeFrame frame = ref frames[frameIndex];
		switch (frame.FrameType) {
			case RenderTree.RenderTreeFrameType.Element: {
				{
					RenderNode node = CreateElementNode(parent, frame.ElementName, owner);
					parent.Insert(index, node);
					MarkDirty(parent);
					// An Element with its own panel is a container, so it is marked so its
					// children get synced; a root alias instead marks its enclosing container.
					if (node.Kind == RenderNodeKind.Element) MarkDirty(node);
					// ElementSubtreeLength counts the element frame itself, so the loop covers
					// exactly its attributes and descendants.
					int end = frameIndex + frame.ElementSubtreeLength;
					int childIndex = 0;
					for (int i = frameIndex + 1; i < end; i++) {
						ref RenderTree.RenderTreeFrame child = ref frames[i];
						if (child.FrameType == RenderTree.RenderTreeFrameType.Attribute) {
							ApplyAttribute(node, ref child);
						} else if (child.FrameType == RenderTree.RenderTreeFrameType.ElementReferenceCapture) {
							if (node.Panel != null && child.ElementReferenceCaptureId != null)
								_elementRefs[child.ElementReferenceCaptureId] = node.Panel;
						} else {
							// childIndex advances by what each child contributed, so a Region
							// holding two texts moves the next insertion point by two.
							childIndex += InsertFrame(node, childIndex, frames, i, owner);
							// Skips the child's descendants, which the recursive call already
							// handled; minus one because the loop also increments.
							i += SubtreeLength(ref child) - 1;
						}
					}
					return 1;
				}
			}
			case RenderTree.RenderTreeFrameType.Text: {
				var node = new RenderNode(RenderNodeKind.Text) { Text = frame.TextContent };
				parent.Insert(index, node);
				MarkDirty(parent);
				return 1;
			}
			case RenderTree.RenderTreeFrameType.Markup: {
				var node = new RenderNode(RenderNodeKind.Markup);
				parent.Insert(index, node);
				MarkupParser.Parse(frame.MarkupContent, node, this);
				MarkDirty(parent);
				return 1;
			}
			case RenderTree.RenderTreeFrameType.Component: {
				// The node is registered under its component id so that component's own diffs
				// later fill its children.
				var node = new RenderNode(RenderNodeKind.Component) { ComponentId = frame.ComponentId };
				if (frame.Component is Panel panel) {
					node.Panel = panel;
					if (panel is PanelComponent panelComponent)
						panelComponent.Renderer = this;
					// A Panel component is its own container, so it is marked for a sync of its
					// children.
					MarkDirty(node);
				}
				parent.Insert(index, node);
				_components[frame.ComponentId] = node;
				MarkDirty(parent);
				return 1;
			}
			case RenderTree.RenderTreeFrameType.Region: {
				// Transparent grouping: contribute the
				// concatenation of the children's contributions.
				int end = frameIndex + frame.RegionSubtreeLength;
				// Children are inserted flat into the parent; a Region at index 3 holding a text
				// and an element puts them at 3 and 4 and returns 2.
				int added = 0;
				for (int i = frameIndex + 1; i < end; i++) {
					ref RenderTree.RenderTreeFrame child = ref frames[i];
					added += InsertFrame(parent, index + added, frames, i, owner);
					i += SubtreeLength(ref child) - 1;
				}
				return added;
			}
			default:
				// Frame types not handled here add no node and return 0, so sibling positions are
				// unchanged.
				return 0;
		}
	}

	/// <summary>
	/// Frames other than Element, Component and Region occupy one slot, which the callers use to
	/// step past whole subtrees.
	/// </summary>
	static int SubtreeLength(ref RenderTree.RenderTreeFrame frame) => frame.FrameType switch {
		RenderTree.RenderTreeFrameType.Element => frame.ElementSubtreeLength,
		RenderTree.RenderTreeFrameType.Component => frame.ComponentSubtreeLength,
		RenderTree.RenderTreeFrameType.Region => frame.RegionSubtreeLength,
		_ => 1,
	};

	internal RenderNode CreateElementNode(RenderNode parent, string? elementName, RenderNode owner) {
		// A style node has no panel; SyncStyle later reads its Text children as CSS.
		if (string.Equals(elementName, "style", StringComparison.OrdinalIgnoreCase))
			return new RenderNode(RenderNodeKind.Style);

		// A <root> element directly inside a component aliases the
		// component's own Panel, so its attributes land on that Panel.
		if (string.Equals(elementName, "root", StringComparison.OrdinalIgnoreCase) &&
			parent.Kind == RenderNodeKind.Component && parent.Panel != null) {
			return new RenderNode(RenderNodeKind.Element) { Panel = parent.Panel, IsRootAlias = true };
		}

		// Any other name, including null, is resolved to a new panel by PanelFactory.
		Panel panel = PanelFactory.Create(elementName);
		return new RenderNode(RenderNodeKind.Element) { Panel = panel };
	}

	/// <summary>
	/// A nonzero handler id means Blazor registered a callback, so a BlazorEventBinding replaces
	/// any binding whose EventName equals the lowercased attribute name.
	/// </summary>
	void ApplyAttribute(RenderNode node, ref RenderTree.RenderTreeFrame frame) {
		Panel? panel = node.Panel;
		if (panel == null) return;

		string name = frame.AttributeName;
		if (frame.AttributeEventHandlerId != 0) {
			(panel.RazorEvents ??= new()).RemoveAll(b => b.EventName == name.ToLowerInvariant());
			panel.RazorEvents.Add(new BlazorEventBinding(name, frame.AttributeEventHandlerId, this));
			return;
		}
		object? value = frame.AttributeValue;
		// A delegate value on an on-prefixed attribute without a handler id is bound directly and
		// called without going through the renderer.
		if (value is Delegate handler && name.StartsWith("on", StringComparison.OrdinalIgnoreCase)) {
			(panel.RazorEvents ??= new()).RemoveAll(b => b.EventName == name.ToLowerInvariant());
			panel.RazorEvents.Add(new DelegateEventBinding(name, handler));
			return;
		}

		// Formattable values go through the invariant culture, so a double 1.5 arrives as "1.5"
		// whatever the current culture; bools and other objects pass through unchanged.
		panel.SetProperty(name, value switch {
			null => null,
			bool b => b,
			IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
			_ => value,
		});
	}

	static void RemoveAttribute(RenderNode node, string name) {
		Panel? panel = node.Panel;
		if (panel == null) return;

		// If an event binding with this name was removed, the attribute was an event and no
		// property is cleared.
		if (panel.RazorEvents?.RemoveAll(b => b.EventName == name.ToLowerInvariant()) > 0)
			return;
		panel.SetProperty(name, null);
	}

	/// <summary>
	/// Holds only the Blazor handler id and sends the event back through DispatchEvent when
	/// invoked.
	/// </summary>
	sealed class BlazorEventBinding : RazorEventBinding {
		ulong _handlerId;
		UiRenderer _renderer;

		public BlazorEventBinding(string name, ulong id, UiRenderer renderer) : base(name) {
			_handlerId = id;
			_renderer = renderer;
		}

		public override void Invoke(PanelEvent e) => _renderer.DispatchEvent(_handlerId, e);
	}

	sealed class DelegateEventBinding : RazorEventBinding {
		Delegate _handler;

		public DelegateEventBinding(string name, Delegate handler) : base(name) {
			_handler = handler;
		}

		/// <summary>
		/// Typed mouse and key delegates are called only when the event has the matching type;
		/// anything else falls to DynamicInvoke, with no arguments for a parameterless method and
		/// the event otherwise.
		/// </summary>
		public override void Invoke(PanelEvent e) {
			switch (_handler) {
				case Action action:
					action();
					break;
				case Action<PanelEvent> action:
					action(e);
					break;
				case Action<MousePanelEvent> action when e is MousePanelEvent mouse:
					action(mouse);
					break;
				case Action<KeyPanelEvent> action when e is KeyPanelEvent key:
					action(key);
					break;
				default:
					_handler.DynamicInvoke(_handler.Method.GetParameters().Length == 0 ? Array.Empty<object?>() : new object?[] { e });
					break;
			}
		}
	}

	/// <summary>
	/// Only a task that is already faulted is reported, and only argument, cast and
	/// invalid-operation exceptions thrown by the dispatch are caught; both go to HandleException.
	/// </summary>
	internal void DispatchEvent(ulong handlerId, PanelEvent e) {
		EventArgs args = CreateEventArgs(e);
		try {
			Task task = DispatchEventAsync(handlerId, null, args);
			if (task.IsFaulted && task.Exception != null)
				HandleException(task.Exception.GetBaseException());
		} catch (Exception exception) when (exception is ArgumentException or InvalidCastException or InvalidOperationException) {
			HandleException(exception);
		}
	}

	static EventArgs CreateEventArgs(PanelEvent e) {
		// Strips an "on" prefix, so "onclick" gives the event type "click".
		string eventType = e.Name.StartsWith("on", StringComparison.Ordinal) ? e.Name[2..] : e.Name;
		return e switch {
			MousePanelEvent mouse when e.Name is "onmousewheel" or "onwheel" => new WheelEventArgs {
				DeltaY = -mouse.WheelDelta * 100f,
				ClientX = mouse.ScreenPosition.X,
				ClientY = mouse.ScreenPosition.Y,
				Type = "wheel"
			},
			MousePanelEvent mouse => new MouseEventArgs {
				Type = eventType,
				ClientX = mouse.ScreenPosition.X,
				ClientY = mouse.ScreenPosition.Y,
				ScreenX = mouse.ScreenPosition.X,
				ScreenY = mouse.ScreenPosition.Y,
				OffsetX = mouse.LocalPosition.X,
				OffsetY = mouse.LocalPosition.Y,
				Button = mouse.Button switch { MouseButton.Left => 0, MouseButton.Middle => 1, MouseButton.Right => 2, MouseButton.Back => 3, _ => 4 },
				Detail = 1,
			},
			KeyPanelEvent key => new KeyboardEventArgs {
				Type = eventType,
				Key = key.Char == 0 ? KeyName(key.Key) : key.Char.ToString(),
				Code = key.Key.ToString(),
				Repeat = key.Repeat,
				ShiftKey = (key.Modifiers & KeyModifiers.Shift) != 0,
				CtrlKey = (key.Modifiers & KeyModifiers.Ctrl) != 0,
				AltKey = (key.Modifiers & KeyModifiers.Alt) != 0,
			},
			_ => e.Name switch {
				"onfocus" or "onblur" or "onfocusin" or "onfocusout" => new FocusEventArgs { Type = eventType },
				"onchange" or "oninput" => new ChangeEventArgs { Value = e.Value },
				_ => EventArgs.Empty,
			},
		};
	}

	/// <summary>DOM-style key names for ported keyboard-event consumers.</summary>
	public static string KeyName(UiKey key) => key switch {
		UiKey.Escape => "Escape",
		UiKey.Enter => "Enter",
		UiKey.Tab => "Tab",
		UiKey.Backspace => "Backspace",
		UiKey.Delete => "Delete",
		UiKey.Left => "ArrowLeft",
		UiKey.Right => "ArrowRight",
		UiKey.Up => "ArrowUp",
		UiKey.Down => "ArrowDown",
		UiKey.Space => " ",
		>= UiKey.D0 and <= UiKey.D9 => ((char)('0' + (key - UiKey.D0))).ToString(),
		>= UiKey.A and <= UiKey.Z => ((char)('a' + (key - UiKey.A))).ToString(),
		_ => key.ToString(),
	};

	/// <summary>
	/// Exposes MarkDirty to other types in the assembly.
	/// </summary>
	internal void MarkDirtyNode(RenderNode node) => MarkDirty(node);

	void MarkDirty(RenderNode node) {
		// A node with its own non-alias panel is its own container; otherwise the nearest such
		// ancestor is used, so text in a panel-less component inside element E marks E.
		RenderNode? container = node.Panel != null && !node.IsRootAlias ? node : ContainerOf(node);
		if (container != null)
			_dirtyContainers.Add(container);
	}

	static RenderNode? ContainerOf(RenderNode node) {
		for (RenderNode? current = node.Parent; current != null; current = current.Parent)
			if (current.Panel != null && !current.IsRootAlias)
				return current;
		// Returns null when no ancestor owns a panel, and MarkDirty then records nothing.
		return null;
	}

	void RemoveNode(RenderNode node) {
		// Style sheets were added to the enclosing container in SyncStyle, so they are removed
		// from that same container.
		if (node.Kind == RenderNodeKind.Style && node.Sheet != null) {
			ContainerOf(node)?.Panel?.RemoveStyleSheet(node.Sheet);
			node.Sheet = null;
		}
		// A node that owns its panel is removed by deleting the panel, without walking its child
		// nodes.
		if (node.Panel != null && !node.IsRootAlias) {
			RemoveRunLabels(node);
			RemoveElementRefs(node.Panel);
			node.Panel.Delete(false);
		} else {
			// Panel-less and root-alias nodes are recursed, and a root alias drops only its run
			// Labels, since its panel belongs to the component.
			foreach (RenderNode child in node.Children)
				RemoveNode(child);
			if (node.Panel != null && node.IsRootAlias)
				RemoveRunLabels(node);
		}
	}

	void RemoveElementRefs(Panel panel) {
		if (_elementRefs.Count == 0) return;
		// Keys are copied to a list first because the dictionary cannot be modified while it is
		// being enumerated.
		foreach (string id in _elementRefs.Where(kv => kv.Value.IsAncestor(panel)).Select(kv => kv.Key).ToList())
			_elementRefs.Remove(id);
	}

	void RemoveRunLabels(RenderNode container) {
		if (!_runLabels.Remove(container, out List<Label>? runs)) return;
		foreach (Label run in runs)
			run.Delete(true);
	}

	/// <summary>
	/// Coalesce each container's <see cref="RenderNode"/> children into the
	/// container Panel's child list: runs of adjacent Text children
	/// become one generated Label per run (recycled across syncs, text-
	/// compared); every other Panel becomes a child at its index.  Styles
	/// become sub-sheets of their container.
	/// </summary>
	void SyncContainer(RenderNode container) {
		Panel? panel = container.Panel;
		// A container whose panel is gone or deleted is skipped.
		if (panel == null || panel.IsDeleted) return;

		_items.Clear();
		CollectItems(container, _items);

		// A Label with authored text is a leaf: its Razor text children
		// become its content instead of generated run Labels.
		if (panel is Label label && !label.IsGeneratedText) {
			_run.Clear();
			foreach (object item in _items)
				if (item is RenderNode n && n.Kind == RenderNodeKind.Text)
					_run.Append(n.Text);
			// If there is no Razor text but other items exist and the label has text, the text is
			// cleared; with no items at all the authored text is kept.
			if (_run.Length > 0 || (label.Text.Length > 0 && _items.Count > 0))
				label.Text = _run.ToString();
		}

		_desired.Clear();
		// Run Labels are reused by position: the first text run this time takes the first Label
		// created on earlier syncs.
		_runLabels.TryGetValue(container, out List<Label>? runs);
		int runIndex = 0;

		void Flush() {
			if (_run.Length == 0) return;
			string text = _run.ToString();
			_run.Clear();
			if (text.Length == 0) return;
			// The run list is created lazily, so containers without text keep no entry.
			if (runs == null) _runLabels[container] = runs = new List<Label>();
			Label run;
			if (runIndex < runs.Count) {
				run = runs[runIndex];
			} else {
				run = new Label { IsGeneratedText = true };
				runs.Add(run);
			}
			runIndex++;
			run.Text = text;
			_desired.Add(run);
		}

		_run.Clear();
		// A leaf label already took its text above, so text items are not turned into run Labels.
		bool leaf = panel is Label l && !l.IsGeneratedText;
		foreach (object item in _items) {
			switch (item) {
				case RenderNode { Kind: RenderNodeKind.Text } n:
					if (!leaf) _run.Append(n.Text);
					break;
				case RenderNode { Kind: RenderNodeKind.Style } n:
					// Styles are applied as sheets and never added to the desired child list.
					SyncStyle(n, panel);
					break;
				case Panel p:
					// Each Panel ends the text run before it, so text on either side of a panel
					// becomes two Labels.
					Flush();
					_desired.Add(p);
					break;
			}
		}
		Flush();

		if (runs != null) {
			// Leftover Labels are deleted from the end; three runs before and two now deletes
			// runs[2].
			for (int i = runs.Count - 1; i >= runIndex; i--) {
				runs[i].Delete(true);
				runs.RemoveAt(i);
			}
		}

		// Reconcile the panel's child list to the desired order.
		int previousIndex = -1;
		// Each desired child should sit after the previous one; a child already further along is
		// left where it is.
		foreach (Panel child in _desired) {
			// A child not yet under this panel is inserted right after the previous desired child.
			if (child.Parent != panel)
				panel.AddChild(child, previousIndex + 1);
			else if (child.SiblingIndex <= previousIndex)
				panel.SetChildIndex(child, previousIndex);
			// Tracks where the last desired child ended up, for the next comparison.
			previousIndex = child.SiblingIndex;
		}
	}

	/// <summary>
	/// Gather a container's direct-child items in document order, descending
	/// through panel-less and root-alias RenderNodes and returning
	/// their Panels, Text nodes and Styles unchanged.
	/// </summary>
	static void CollectItems(RenderNode node, List<object> items) {
		foreach (RenderNode child in node.Children) {
			switch (child.Kind) {
				case RenderNodeKind.Text:
				case RenderNodeKind.Style:
					items.Add(child);
					break;
				default:
					// Only panels owned by a node become items; other nodes are transparent and
					// their children are collected in place.
					if (child.Panel != null && !child.IsRootAlias)
						items.Add(child.Panel);
					else
						CollectItems(child, items);
					break;
			}
		}
	}

	/// <summary>Rebuild a container's style sub-sheet from its <c>&lt;style&gt;</c> children.</summary>
	static void SyncStyle(RenderNode styleNode, Panel container) {
		var css = new StringBuilder();
		foreach (RenderNode child in styleNode.Children)
			if (child.Kind == RenderNodeKind.Text)
				css.Append(child.Text);
		if (styleNode.Text != null)
			css.Append(styleNode.Text);

		string cssText = css.ToString();
		// The sheet's FileName holds the hash of its CSS text, so an unchanged style skips
		// reparsing.
		if (styleNode.Sheet?.FileName == cssText.GetHashCode().ToString(CultureInfo.InvariantCulture))
			return;

		// The old sheet is detached before the new one is added, so the container keeps one sheet
		// per style node.
		if (styleNode.Sheet != null)
			container.RemoveStyleSheet(styleNode.Sheet);
		var sheet = StyleSheet.Parse(cssText, "razor-style", null, true);
		sheet.FileName = cssText.GetHashCode().ToString(CultureInfo.InvariantCulture);
		styleNode.Sheet = sheet;
		container.AddStyleSheet(sheet);
	}
}
