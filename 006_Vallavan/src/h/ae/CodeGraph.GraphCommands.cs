/*
 * Implements the command handlers and async continuations behind code-graph view models as F#
 * function objects. Navigation commands build an async that calls the workspace navigator's
 * GoToAsync on a link. A continuation is bound to run after that async completes: it either yields
 * unit or selects the Flow page. Progress handlers recompute a view model's Progress from its
 * parts, and cancel handlers signal a view model's cts. The flow commands first check that an
 * origin node is present, then open the flows window with a shortest-path scenario. Each closure
 * keeps the view model it acts on in a public field, so whoever creates one must set that field
 * before invoking it.
 */
using System;
using System.Diagnostics;
using Vallavan.Prism;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Prism.ViewModel;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Basis;
using System.Runtime.CompilerServices;

namespace h.ae
{
	static partial class CodeGraph
	{
		/// <summary>
		/// The innermost step of an async that produces unit: it completes the activation it
		/// receives with a unit result and does no other work.
		/// </summary>
		[Serializable]
		internal sealed class CompleteWithUnit : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
		{
			public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
			{
				// F# represents unit as null at runtime, so casting null to Unit gives the unit
				// value.
				return Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, (Microsoft.FSharp.Core.Unit)(object)null);
			}

			/// <summary>
			/// The class has no state, so a single shared instance serves every caller.
			/// </summary>
			internal static readonly CompleteWithUnit Instance = new CompleteWithUnit();
		}

		/// <summary>
		/// Turns unit into an already-finished async; it is used as the continuation that ends a
		/// Bind.
		/// </summary>
		[Serializable]
		internal sealed class ReturnUnitAsync : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnUnitAsync()
			{
			}

			/// <summary>
			/// The argument is ignored, because the resulting async does nothing except succeed
			/// with unit.
			/// </summary>
			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitArg)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>)(object)CompleteWithUnit.Instance);
			}

			internal static readonly ReturnUnitAsync Instance = new ReturnUnitAsync();
		}

		/// <summary>
		/// Runs the stored computation and then finishes with unit, so callers await the navigation
		/// without getting any value back.
		/// </summary>
		[Serializable]
		internal sealed class AwaitThenReturnUnit : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Microsoft.FSharp.Control.FSharpAsync<Unit> computation;

			[DebuggerNonUserCode]
			internal AwaitThenReturnUnit(Microsoft.FSharp.Control.FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}

			/// <summary>
			/// Bind starts the computation under the given activation, and ReturnUnitAsync runs
			/// only after the computation succeeds.
			/// </summary>
			public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>)(object)ReturnUnitAsync.Instance);
			}
		}

		[Serializable]
		internal sealed partial class NavigateToActiveLink : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			/// <summary>
			/// The active view model whose workspace Navigator performs the navigation.
			/// </summary>
			public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;

			public Link link;

			/// <summary>
			/// Starts navigating to the stored link, and wraps that navigation so its completion
			/// yields unit.
			/// </summary>
			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitArg)
			{
				// Both extra navigation options are left null, so only the link is given.
				Microsoft.FSharp.Control.FSharpAsync<Unit> navigation = @this.workspace.Navigator.GoToAsync(new LinkNavigationOptions(link, null, null));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>)(object)new AwaitThenReturnUnit(navigation));
			}
		}

		/// <summary>
		/// Runs the stored computation first and navigates to the active link only after it
		/// succeeds, which keeps the two steps in order.
		/// </summary>
		[Serializable]
		internal sealed class AwaitThenNavigateToActiveLink : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
		{
			public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;

			public Link link;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Microsoft.FSharp.Control.FSharpAsync<Unit> computation;

			public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>)(object)new NavigateToActiveLink(@this, link));
			}
		}

		/// <summary>
		/// Progress callback for the start operation; it recomputes the overall Progress from the
		/// syntax and name-resolution parts.
		/// </summary>
		[Serializable]
		internal sealed class UpdateStartProgress : FSharpFunc<Unit, Unit>
		{
			public Vallavan.Prism.ViewModel.StartCodeGraphServiceOperationViewModel @this;

			public override Unit Invoke(Unit unitArg)
			{
				Vallavan.Prism.ViewModel.StartCodeGraphServiceOperationViewModel viewModel = @this;
				ProgressIndex syntax = @this.syntaxProgress;
				ProgressIndex nameResolution = @this.NameResolutionProgress;
				// The total is the sum of the two ProgressIndex values, so a change in either part
				// updates the combined Progress.
				viewModel.Progress = (syntax + nameResolution);
				return null;
			}
		}

		/// <summary>
		/// Same combination as UpdateStartProgress, except that it reads the name-resolution
		/// progress from the field rather than the property.
		/// </summary>
		[Serializable]
		internal sealed class UpdateStartProgressFromFields : FSharpFunc<Unit, Unit>
		{
			public Vallavan.Prism.ViewModel.StartCodeGraphServiceOperationViewModel @this;

			public override Unit Invoke(Unit unitArg)
			{
				Vallavan.Prism.ViewModel.StartCodeGraphServiceOperationViewModel viewModel = @this;
				ProgressIndex syntax = @this.syntaxProgress;
				ProgressIndex nameResolution = @this.nameResolutionProgress;
				viewModel.Progress = (syntax + nameResolution);
				return null;
			}
		}

		/// <summary>
		/// Progress callback for the stop operation; it copies each reported ProgressInfo onto the
		/// view model.
		/// </summary>
		[Serializable]
		internal sealed class UpdateStopProgress : FSharpFunc<ProgressInfo, Unit>
		{
			public Vallavan.Prism.ViewModel.StopCodeGraphServiceOperationViewModel @this;

			/// <summary>
			/// Progress and DetailTitle are both taken from the same report, so the bar and its
			/// caption stay in step.
			/// </summary>
			public override Unit Invoke(ProgressInfo progress)
			{
				@this.Progress = progress.Progress;
				@this.DetailTitle = progress.Title;
				return null;
			}
		}

		/// <summary>
		/// Command body that cancels the RDF graph generation by signalling the view model's cts;
		/// the command parameter is ignored.
		/// </summary>
		[Serializable]
		internal sealed class CancelRdfGraphGeneration : FSharpFunc<object, Unit>
		{
			public Vallavan.Prism.ViewModel.GenerateRdfGraphViewModel @this;

			public override Unit Invoke(object parameter)
			{
				@this.cts.Cancel();
				return null;
			}
		}

		/// <summary>
		/// Command body that cancels the upload through the view model's cts; the parameter is
		/// ignored.
		/// </summary>
		[Serializable]
		internal sealed class CancelAzureUpload : FSharpFunc<object, Unit>
		{
			public Vallavan.Prism.ViewModel.UploadToAzureViewModel _;

			[DebuggerNonUserCode]
			internal CancelAzureUpload(Vallavan.Prism.ViewModel.UploadToAzureViewModel _)
			{
				this._ = _;
			}

			public override Unit Invoke(object parameter)
			{
				_.cts.Cancel();
				return null;
			}
		}

		/// <summary>
		/// Decides whether the show-flow-to-origin command is available and, when it is not,
		/// returns a condition failure carrying a reason.
		/// </summary>
		[Serializable]
		internal sealed class CanShowFlowToOrigin : FSharpFunc<object, Vallavan.Prism.CommandArgumentStatus>
		{
			public Vallavan.Prism.ViewModel.GraphDataViewModel @this;

			public FSharpValueOption<int> originNode;

			public override Vallavan.Prism.CommandArgumentStatus Invoke(object parameter)
			{
				FSharpValueOption<int> origin = originNode;
				// Tag 1 is ValueSome. Without an origin node the result is "Missing flow target
				// node". With an origin but a view model that is not a flow node, the result is
				// "Not a flow node". Otherwise the command is enabled.
				return (origin.Tag == 1?(@this.isFlowNode? Vallavan.Prism.CommandArgumentStatus.Enabled:Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("Not a flow node")):Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("Missing flow target node"));
			}
		}

		/// <summary>
		/// Opens the flows window with a shortest-path search that runs between this view model's
		/// node and the origin node.
		/// </summary>
		[Serializable]
		internal sealed class ShowFlowToOrigin : FSharpFunc<object, Unit>
		{
			public Vallavan.Prism.ViewModel.GraphDataViewModel @this;

			public FSharpValueOption<int> originNode;

			/// <summary>
			/// With no origin node (ValueNone) the method does nothing and returns unit.
			/// </summary>
			public override Unit Invoke(object parameter)
			{
				FSharpValueOption<int> origin = originNode;
				if (origin.Tag == 1)
				{
					int originId = origin.Item;
					NodeDescriptor source = null;
					NodeDescriptor target = null;
					// The direction comes from the current search scenario. It decides which end
					// of the path is the origin.
					FSharpOption<FlowDirection> direction = @this.context.SearchOptions.Scenario.TryDirection;
					bool isForward;
					// A null FSharpOption is None, so a scenario with no direction is handled the
					// same way as a backward search.
					if (object.ReferenceEquals(direction, null))
					{
						isForward = false;
					}
					else
					{
						FSharpOption<FlowDirection> someDirection = direction;
						isForward = (someDirection.Value == FlowDirection.Forward);
					}
					// For example, with Id 7 and origin 3: a forward search gives source 7 and
					// target 3. Any other case gives source 3 and target 7. Only the origin end
					// receives a declaration reference.
					if (isForward)
					{
						// In a forward search the origin is the target, so it takes the scenario's
						// target declaration reference.
						source = new NodeDescriptor(@this.Id, null);
						target = new NodeDescriptor(originId, @this.context.SearchOptions.Scenario.TryTargetDeclarationReference);
					}
					else
					{
						// In any other case the origin is the source and takes the scenario's
						// source declaration reference.
						source = new NodeDescriptor(originId, @this.context.SearchOptions.Scenario.TrySourceDeclarationReference);
						target = new NodeDescriptor(@this.Id, null);
					}
					FlowScenario scenario = FlowScenario.NewShortestPath(source, target);
					IWorkspaceDialogService dialogs = @this.context.Workspace.WorkspaceDialogService;
					FlowOptions searchOptions = @this.context.SearchOptions;
					// The new options keep the current search's notifications but replace the
					// scenario with the shortest path between the two descriptors.
					dialogs.FlowsWindow(new FlowOptions(scenario, searchOptions.Notifications));
				}
				return null;
			}
		}

		/// <summary>
		/// Command body that makes the view model's module the selected module in the workspace.
		/// </summary>
		[Serializable]
		internal sealed class SelectModuleCommand : FSharpFunc<object, Unit>
		{
			public Vallavan.Prism.ViewModel.ModuleGraphDataViewModel _;

			[DebuggerNonUserCode]
			internal SelectModuleCommand(Vallavan.Prism.ViewModel.ModuleGraphDataViewModel _)
			{
				this._ = _;
			}

			public override Unit Invoke(object args)
			{
				// The module is selected only when the command arguments do not report an item as
				// already selected.
				if (!Vallavan.Prism.CommandArgs.isItemSelected(args))
				{
					_.context.Workspace.SelectModule(_.details.Id);
				}
				return null;
			}
		}

		/// <summary>
		/// Wraps the object link navigation in Delay, so no work happens until the returned async
		/// is run.
		/// </summary>
		[Serializable]
		internal sealed class GoToObjectLinkCommand : FSharpFunc<object, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			public Vallavan.Prism.ViewModel.ObjectGraphDataViewModel @this;

			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(object parameter)
			{
				// A fresh GoToObjectLink is created each time the command is invoked, and it
				// captures the current view model.
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>)(object)new GoToObjectLink(@this));
			}
		}

		[Serializable]
		internal sealed partial class GoToObjectLink : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			public Vallavan.Prism.ViewModel.ObjectGraphDataViewModel @this;

			/// <summary>
			/// Navigates to the view model's link and then switches the workspace to the Flow page.
			/// </summary>
			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				LinkNavigationOptions options;
				// The link is read from the GraphDataViewModel base and unwrapped with Value
				// before the options are built.
				FSharpValueOption<Link> link = ((GraphDataViewModel)(@this)).Link;
				options = new LinkNavigationOptions(link.Value, null, null);
				Microsoft.FSharp.Control.FSharpAsync<Unit> navigation = @this.context.Workspace.Navigator.GoToAsync(options);
				// The page switch is bound after the navigation async, so it happens only once
				// navigation succeeds.
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>)(object)new AwaitThenSelectFlowPageForObject(@this, navigation));
			}
		}

		[Serializable]
		internal sealed partial class SelectFlowPageForObject : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			public Vallavan.Prism.ViewModel.ObjectGraphDataViewModel @this;

			/// <summary>
			/// Selects the Flow page and returns the builder's empty async, which completes with
			/// unit.
			/// </summary>
			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitArg)
			{
				@this.context.Workspace.SelectPage(PrismPageKind.Flow);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		[Serializable]
		internal sealed partial class AwaitThenSelectFlowPageForObject : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
		{
			/// <summary>
			/// The view model whose workspace receives the page switch.
			/// </summary>
			public Vallavan.Prism.ViewModel.ObjectGraphDataViewModel @this;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Microsoft.FSharp.Control.FSharpAsync<Unit> computation;

			/// <summary>
			/// Runs the navigation computation first, then SelectFlowPageForObject for the same
			/// view model.
			/// </summary>
			public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>)(object)new SelectFlowPageForObject(@this));
			}
		}

		/// <summary>
		/// Command for generic graph nodes. It delays navigation to the link captured when the
		/// command was built.
		/// </summary>
		[Serializable]
		internal sealed class GoToGenericLinkCommand : FSharpFunc<object, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			public Vallavan.Prism.ViewModel.GenericGraphDataViewModel _;

			public Link link;

			[DebuggerNonUserCode]
			internal GoToGenericLinkCommand(Vallavan.Prism.ViewModel.GenericGraphDataViewModel _, Link link)
			{
				this._ = _;
				this.link = link;
			}

			/// <summary>
			/// The parameter is ignored; the link is always the one that was stored in the
			/// constructor.
			/// </summary>
			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(object parameter)
			{
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>)(object)new GoToGenericLink(_, link));
			}
		}

		/// <summary>
		/// Same sequence as GoToObjectLink, except that it uses the stored link rather than reading
		/// one from the view model.
		/// </summary>
		[Serializable]
		internal sealed class GoToGenericLink : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			public Vallavan.Prism.ViewModel.GenericGraphDataViewModel _;

			public Link link;

			[DebuggerNonUserCode]
			internal GoToGenericLink(Vallavan.Prism.ViewModel.GenericGraphDataViewModel _, Link link)
			{
				this._ = _;
				this.link = link;
			}

			/// <summary>
			/// GoToAsync is called here when the delayed async begins. The Flow page switch waits
			/// until it completes.
			/// </summary>
			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				LinkNavigationOptions options = new LinkNavigationOptions(link, null, null);
				Microsoft.FSharp.Control.FSharpAsync<Unit> navigation = this._.context.Workspace.Navigator.GoToAsync(options);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>)(object)new AwaitThenSelectFlowPageForGeneric(_, navigation));
			}
		}

		/// <summary>
		/// Continuation that switches the workspace to the Flow page after a generic link
		/// navigation.
		/// </summary>
		[Serializable]
		internal sealed class SelectFlowPageForGeneric : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
		{
			public Vallavan.Prism.ViewModel.GenericGraphDataViewModel _;

			[DebuggerNonUserCode]
			internal SelectFlowPageForGeneric(Vallavan.Prism.ViewModel.GenericGraphDataViewModel _)
			{
				this._ = _;
			}

			public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitArg)
			{
				_.context.Workspace.SelectPage(PrismPageKind.Flow);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Binds the navigation computation to SelectFlowPageForGeneric, which keeps navigation
		/// before the page switch.
		/// </summary>
		[Serializable]
		internal sealed class AwaitThenSelectFlowPageForGeneric : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
		{
			public Vallavan.Prism.ViewModel.GenericGraphDataViewModel _;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Microsoft.FSharp.Control.FSharpAsync<Unit> computation;

			[DebuggerNonUserCode]
			internal AwaitThenSelectFlowPageForGeneric(Vallavan.Prism.ViewModel.GenericGraphDataViewModel _, Microsoft.FSharp.Control.FSharpAsync<Unit> computation)
			{
				this._ = _;
				this.computation = computation;
			}

			/// <summary>
			/// If the computation fails or is cancelled, Bind does not run the continuation and the
			/// page is not switched.
			/// </summary>
			public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>)(object)new SelectFlowPageForGeneric(_));
			}
		}
	}
}
