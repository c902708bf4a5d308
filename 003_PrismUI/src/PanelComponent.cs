using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Prism.UI;

/// <summary>
/// Base for panels authored like Blazor components: the tree is built in
/// <see cref="BuildRenderTree"/> and re-rendered only on state changes.
///
/// Call <see cref="StateHasChanged"/> after mutating fields to queue a render. An optional polling
/// hook (<see cref="BuildHash"/>) re-checks a cheap hash of observable state each tick and renders
/// only on change. The class's default stylesheets are attached on construction.
/// </summary>
public abstract class PanelComponent : Panel, IComponent, IHandleEvent, IHandleAfterRender
{
	private readonly RenderFragment _renderFragment;
	private RenderHandle _renderHandle;
	private bool _initialized;
	private bool _hasPendingRender;
	private bool _hasRendered;
	private int _lastHash;
	private bool _hashInitialized;
	private IReadOnlyDictionary<string, object> _appliedAttributes;

	protected PanelComponent()
	{
		_renderFragment = builder =>
		{
			// Cleared before building so that a StateHasChanged call during the build can queue
			// another render.
			_hasPendingRender = false;
			// Taking the hash at render time keeps the next tick from rendering again for the same
			// state.
			_lastHash = BuildHash();
			_hashInitialized = true;
			BuildRenderTree(builder);
		};
		foreach (StyleSheet sheet in ComponentStyleSheets.ForType(GetType()))
			AddStyleSheet(sheet);
	}

	/// <summary>The renderer this component belongs to.</summary>
	public UiRenderer Renderer { get; internal set; }

	/// <summary>Unmatched attributes captured from an element tag. They follow the same contract as
	/// named attributes: each is applied through SetProperty.</summary>
	[Parameter(CaptureUnmatchedValues = true)]
	public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

	/// <summary>Razor `&lt;Type&gt;children ...&lt;/Type&gt;`, parsed as panel content.</summary>
	[Parameter] public RenderFragment ChildContent { get; set; }

	/// <summary>Build the component's tree; renders <see cref="ChildContent"/> by default.</summary>
	protected virtual void BuildRenderTree(RenderTreeBuilder builder) => ChildContent?.Invoke(builder);

	/// <summary>Cheap digest of observable state (0 = never auto-rebuild); compared per tick.</summary>
	protected virtual int BuildHash() => 0;

	protected virtual void OnInitialized() { }
	protected virtual void OnParametersSet() { }
	protected virtual void OnAfterRender(bool firstRender) { }
	protected virtual bool ShouldRender()
	{
		return true;
	}

	/// <summary>Queue a render (coalesced while one is pending; marshalled to the dispatcher).</summary>
	public void StateHasChanged()
	{
		// Renders before Attach are dropped; SetParametersAsync renders once the handle exists.
		if (_hasPendingRender || !_renderHandle.IsInitialized)
			return;
		if (!_renderHandle.Dispatcher.CheckAccess())
		{
			_ = _renderHandle.Dispatcher.InvokeAsync(StateHasChanged);
			return;
		}
		// ShouldRender is not consulted for the first render.
		if (_hasRendered && !ShouldRender())
			return;

		_hasPendingRender = true;
		try
		{
			_renderHandle.Render(_renderFragment);
		}
		catch
		{
			// Clears the pending flag so that a failed render doesn't block every later
			// StateHasChanged.
			_hasPendingRender = false;
			throw;
		}
	}

	internal override void TickInternal()
	{
		base.TickInternal();
		int hash = BuildHash();
		// The first tick only records a baseline, so a component that never rendered is not
		// rendered for it.
		if (!_hashInitialized)
		{
			_hashInitialized = true;
			_lastHash = hash;
		}
		else if (hash != _lastHash)
		{
			_lastHash = hash;
			StateHasChanged();
		}
	}

	void IComponent.Attach(RenderHandle renderHandle)
	{
		if (_renderHandle.IsInitialized)
			throw new InvalidOperationException("The render handle is already set.");

		_renderHandle = renderHandle;
	}

	Task IComponent.SetParametersAsync(ParameterView parameters)
	{
		parameters.SetParameterProperties(this);
		ApplyAdditionalAttributes();
		if (!_initialized)
		{
			_initialized = true;
			OnInitialized();
		}
		OnParametersSet();
		StateHasChanged();
		return Task.CompletedTask;
	}

	/// <summary>Keep captured attributes visible through the same SetProperty contract as explicit ones.
	/// An unchanged dictionary instance is skipped; attributes that disappear are set to null.</summary>
	private void ApplyAdditionalAttributes()
	{
		// Compares by reference: a dictionary mutated in place is not applied again.
		if (ReferenceEquals(_appliedAttributes, AdditionalAttributes))
			return;

		if (_appliedAttributes != null)
		{
			foreach (string name in _appliedAttributes.Keys)
			{
				if (AdditionalAttributes is null || !AdditionalAttributes.ContainsKey(name))
					SetProperty(name, null);
			}
		}
		if (AdditionalAttributes != null)
		{
			foreach ((string name, object value) in AdditionalAttributes)
				SetProperty(name, value);
		}
		_appliedAttributes = AdditionalAttributes;
	}

	Task IHandleEvent.HandleEventAsync(EventCallbackWorkItem callback, object arg)
	{
		Task task = callback.InvokeAsync(arg);
		StateHasChanged();
		// A render follows the synchronous part of the handler, and another follows when an async
		// handler finishes.
		return task.IsCompleted ? task : ContinueAfterEvent(task);
	}

	private async Task ContinueAfterEvent(Task task)
	{
		await task;
		StateHasChanged();
	}

	Task IHandleAfterRender.OnAfterRenderAsync()
	{
		bool firstRender = !_hasRendered;
		_hasRendered = true;
		OnAfterRender(firstRender);
		return Task.CompletedTask;
	}
}
