/*
 * Helpers for the workspace code graph view model, covering three concerns. The first tears down a
 * pending start or stop operation and then disposes the shared cancellation source, so that source
 * lives only as long as one operation. The second runs an F# async computation under a token,
 * always follows it with a compensation step, and routes the combined outcome to exactly one
 * success, error or cancel continuation. The third builds a short error message from an exception,
 * renders or collects a graph node's ancestry from a forest root-first, and builds navigation
 * options that force a reload.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Vallavan.Prism.ViewModel.Internal
{
	internal static class CodeGraph
	{
		/// <summary>
		/// Returns early when no source is held, and nulls the field after disposing, so repeated
		/// calls do nothing and a source is never disposed twice.
		/// </summary>
		internal static void DisposeOperationCts(WorkspaceCodeGraphViewModel @this, Unit unitVar0)
		{
			CancellationTokenSource operationCts = @this.operationCts;
			if (operationCts is null) { return; }
			operationCts.Dispose();
			@this.operationCts = null;
		}

		/// <summary>
		/// When no start operation is pending, this returns before touching the cancellation
		/// source. Otherwise it completes the operation, clears it through the property, and only
		/// then disposes the source.
		/// </summary>
		internal static void CompleteStartOperation(WorkspaceCodeGraphViewModel @this, Unit unitVar0)
		{
			StartCodeGraphServiceOperationViewModel startOperation = @this.startOperation;
			if (startOperation is null) { return; }
			startOperation.Complete();
			@this.StartOperation = null;
			DisposeOperationCts(@this, null);
		}

		/// <summary>
		/// Mirrors CompleteStartOperation for the stop operation, with the same early return and
		/// the same ordering.
		/// </summary>
		internal static void CompleteStopOperation(WorkspaceCodeGraphViewModel @this, Unit unitVar0)
		{
			StopCodeGraphServiceOperationViewModel stopOperation = @this.stopOperation;
			if (stopOperation is null) { return; }
			stopOperation.Complete();
			@this.StopOperation = null;
			DisposeOperationCts(@this, null);
		}

		/// <summary>
		/// Merges the main outcome with the compensation outcome, and each branch invokes one
		/// continuation. A main failure plus a compensation failure becomes an AggregateException
		/// listing the main error first. A cancelled compensation is always reported as an error
		/// wrapping the cancellation. Any other compensation failure takes precedence over a main
		/// cancellation or success. onCancel fires only when the main run was cancelled and the
		/// compensation succeeded, and onSuccess only when both succeeded.
		/// </summary>
		internal static void CombineWithCompensation<TResult, TError, TCancel, TCompensationError, TCompensationCancel>(FSharpChoice<TResult, TError, TCancel> compResult, FSharpChoice<Unit, TCompensationError, TCompensationCancel> compensationResult, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel) where TError : Exception where TCompensationError : Exception where TCompensationCancel : Exception
		{
			if (compResult is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failedResult)
			{
				if (compensationResult is FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice2Of3 failedCompensation)
				{
					onError.Invoke(new AggregateException(new Exception[] { failedResult.Item, failedCompensation.Item }));
				}
				else if (compensationResult is FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice3Of3 cancelledCompensation)
				{
					onError.Invoke(new Exception("Unexpected cancellation.", cancelledCompensation.Item));
				}
				else
				{
					onError.Invoke(failedResult.Item);
				}
			}
			else if (compResult is FSharpChoice<TResult, TError, TCancel>.Choice3Of3 cancelledResult)
			{
				if (compensationResult is FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice2Of3 failedCompensation)
				{
					onError.Invoke(failedCompensation.Item);
				}
				else if (compensationResult is FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice3Of3 cancelledCompensation)
				{
					onError.Invoke(new Exception("Unexpected cancellation.", cancelledCompensation.Item));
				}
				else
				{
					onCancel.Invoke(cancelledResult.Item);
				}
			}
			else
			{
				// The choice has three cases and the first two were ruled out above, so this cast
				// cannot fail for a non-null result.
				var completedResult = (FSharpChoice<TResult, TError, TCancel>.Choice1Of3)compResult;
				if (compensationResult is FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice2Of3 failedCompensation)
				{
					onError.Invoke(failedCompensation.Item);
				}
				else if (compensationResult is FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice3Of3 cancelledCompensation)
				{
					onError.Invoke(new Exception("Unexpected cancellation.", cancelledCompensation.Item));
				}
				else
				{
					onSuccess.Invoke(completedResult.Item);
				}
			}
		}

		/// <summary>
		/// The compensation is started with no cancellation token, so it still runs after the main
		/// computation was cancelled. Each of its three outcomes is wrapped as a choice and
		/// combined with the main result.
		/// </summary>
		internal static void RunCompensation<TResult, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel) where TError : Exception
		{
			FSharpAsync.StartWithContinuations(
				compensation,
				FuncConvert.FromAction<Unit>(_ => CombineWithCompensation(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice1Of3(null), onSuccess, onError, onCancel)),
				FuncConvert.FromAction<Exception>(error => CombineWithCompensation(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice2Of3(error), onSuccess, onError, onCancel)),
				FuncConvert.FromAction<OperationCanceledException>(cancelled => CombineWithCompensation(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(cancelled), onSuccess, onError, onCancel)),
				null);
		}

		/// <summary>
		/// Returns a deferred starter: nothing runs until the returned function is invoked with its
		/// tuple of continuations.
		/// </summary>
		internal static FSharpFunc<Tuple<FSharpFunc<FSharpResult<string, string>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> StartWithCompensation(FSharpAsync<FSharpResult<string, string>> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
		{
			return FuncConvert.FromAction<Tuple<FSharpFunc<FSharpResult<string, string>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>>(continuations =>
			{
				var onSuccess = continuations.Item1;
				var onError = continuations.Item2;
				var onCancel = continuations.Item3;
				// Only the main computation observes ct. Whichever way it ends, its outcome is
				// captured as a choice and handed to RunCompensation, so the compensation always
				// runs before any caller continuation.
				FSharpAsync.StartWithContinuations(
					computation,
					FuncConvert.FromAction<FSharpResult<string, string>>(result => RunCompensation(compensation, FSharpChoice<FSharpResult<string, string>, Exception, OperationCanceledException>.NewChoice1Of3(result), onSuccess, onError, onCancel)),
					FuncConvert.FromAction<Exception>(error => RunCompensation(compensation, FSharpChoice<FSharpResult<string, string>, Exception, OperationCanceledException>.NewChoice2Of3(error), onSuccess, onError, onCancel)),
					FuncConvert.FromAction<OperationCanceledException>(cancelled => RunCompensation(compensation, FSharpChoice<FSharpResult<string, string>, Exception, OperationCanceledException>.NewChoice3Of3(cancelled), onSuccess, onError, onCancel)),
					FSharpOption<CancellationToken>.Some(ct));
			});
		}

		/// <summary>
		/// Builds an Error result whose text starts with at most the first 51 characters of the
		/// message. For a 120-character message, the last index is 119, which is capped to 50,
		/// giving length 51. For a 10-character message, the length stays 10. An empty message
		/// yields just the log hint.
		/// </summary>
		internal static FSharpAsync<FSharpResult<string, string>> ErrorResultFromException(Exception ex, Unit unitVar)
		{
			ReadOnlySpan<char> messageSpan = StringExtensions.Slice(ex.Message, 0);
			string message = messageSpan.ToString();
			int messageLength = message.Length;
			int length;
			if (messageLength == 0)
			{
				length = 0;
			}
			else
			{
				int lastIndex = 0 + (messageLength - 1);
				// The cap of 50 is an index, so the kept prefix is one character longer than the
				// cap.
				int cappedLastIndex = 50 < lastIndex ? 50 : lastIndex;
				if (cappedLastIndex < 0)
				{
					length = 0;
				}
				else
				{
					length = cappedLastIndex - 0 + 1;
				}
			}
			string prefix;
			if (length > 0)
			{
				prefix = message.Substring(0, length);
			}
			else
			{
				prefix = string.Empty;
			}
			string text;
			if (prefix.Length > 0)
			{
				// The three entries are the prefix with an ellipsis appended, an empty string, and
				// the hint. Joining them with newlines puts a blank line between the message and
				// the hint.
				FSharpList<string> lines = FSharpList<string>.Cons(prefix + "…", FSharpList<string>.Cons("", FSharpList<string>.Cons("See log for details.", FSharpList<string>.Empty)));
				IEnumerable<string> values = lines;
				text = string.Join(Environment.NewLine, values);
			}
			else
			{
				text = "See log for details.";
			}
			FSharpResult<string, string> errorResult = FSharpResult<string, string>.NewError(text);
			// Wrapped in an already-completed async so it can stand in wherever the compensated
			// computation's async result is expected.
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(errorResult);
		}

		/// <summary>
		/// IFormattable values are formatted with the default format under the invariant culture,
		/// and other values use ToString. A null string result becomes empty.
		/// </summary>
		private static string FormatInvariant(object value)
		{
			if (value is IFormattable formattable)
			{
				return formattable.ToString(null, CultureInfo.InvariantCulture) ?? "";
			}
			return value.ToString() ?? "";
		}

		/// <summary>
		/// The cast is unchecked, so callers must pass a Generic node. The quoted name segment is
		/// written only when the name option is set.
		/// </summary>
		internal static void AppendGenericNode(StringBuilder sb, GraphNode node, Unit unitVar)
		{
			var genericNode = (GraphNode.Generic)node;
			var localKey = genericNode.localKey;
			var nodeId = genericNode.nodeId;
			var name = genericNode.name;
			var label = genericNode.label;
			var isFlowNode = genericNode.isFlowNode;
			string text;
			if (name.IsSome)
			{
				text = string.Concat(new string[]
				{
					label.ToString(),
					" \"",
					FormatInvariant(name),
					"\" { GraphNodeId = ",
					nodeId.ToString(null, CultureInfo.InvariantCulture),
					"; IsFlowNode = ",
					isFlowNode.ToString(),
					"; Position = ",
					FormatInvariant(localKey),
					" }"
				});
			}
			else
			{
				text = string.Concat(new string[]
				{
					label.ToString(),
					" { GraphNodeId = ",
					nodeId.ToString(null, CultureInfo.InvariantCulture),
					"; IsFlowNode = ",
					isFlowNode.ToString(),
					"; Position = ",
					FormatInvariant(localKey),
					" }"
				});
			}
			StringBuilderOperators.op_PlusDivideEquals<string>(sb, text);
		}

		/// <summary>
		/// Recurses into the parent before appending the current node, so segments come out root
		/// first. The recursion depth equals the node's depth in the forest.
		/// </summary>
		internal static void AppendNodePath(Forest<int, GraphNode> forest, StringBuilder sb, GraphNode node)
		{
			var parent = Forest.tryFindParent<GraphNode, int>(node, forest);
			if (parent.IsSome)
			{
				AppendNodePath(forest, sb, parent.Value);
			}
			int tag = node.Tag;
			switch (tag)
			{
				case GraphNode.Tags.Module:
				{
					var moduleNode = (GraphNode.Module)node;
					int nodeId = moduleNode.nodeId;
					string moduleText = moduleNode.moduleId.ToString(null, CultureInfo.InvariantCulture);
					string text = string.Concat(new string[]
					{
						"Module ",
						moduleText,
						" { GraphNodeId = ",
						nodeId.ToString(null, CultureInfo.InvariantCulture),
						" }"
					});
					StringBuilderOperators.op_PlusDivideEquals<string>(sb, text);
					break;
				}
				case GraphNode.Tags.Object:
				{
					var objectNode = (GraphNode.Object)node;
					var objectType = objectNode.objectType;
					int nodeId = objectNode.nodeId;
					string name = objectNode.name;
					string text = string.Concat(new string[]
					{
						"Object ",
						objectType.ToString(),
						" \"",
						name,
						"\" { GraphNodeId = ",
						nodeId.ToString(null, CultureInfo.InvariantCulture),
						" }"
					});
					StringBuilderOperators.op_PlusDivideEquals<string>(sb, text);
					break;
				}
				case GraphNode.Tags.Generic:
				{
					AppendGenericNode(sb, node, null);
					break;
				}
				case GraphNode.Tags.Runtime:
				{
					var runtimeNode = (GraphNode.Runtime)node;
					int nodeId = runtimeNode.nodeId;
					NodeLabel label = runtimeNode.label;
					StringBuilderOperators.op_PlusDivideEquals<string>(sb, string.Concat(label.ToString(), " { GraphNodeId = ", nodeId.ToString(null, CultureInfo.InvariantCulture), "}"));
					break;
				}
				// Tags not handled above contribute nothing to the path.
				default:
					break;
			}
		}

		/// <summary>
		/// Walks the path root first and overwrites the refs at each step, so the deepest Module,
		/// Object and Generic node along the path wins. The refs are never reset, so kinds absent
		/// from the path keep the caller's initial values.
		/// </summary>
		internal static void CollectNodePath(Forest<int, GraphNode> forest, FSharpRef<FSharpValueOption<Guid>> moduleId, FSharpRef<FSharpValueOption<ObjectType>> objectType, FSharpRef<FSharpValueOption<string>> objectName, FSharpRef<FSharpValueOption<int>> position, GraphNode step)
		{
			var parent = Forest.tryFindParent<GraphNode, int>(step, forest);
			if (parent.IsSome)
			{
				CollectNodePath(forest, moduleId, objectType, objectName, position, parent.Value);
			}
			int tag = step.Tag;
			switch (tag)
			{
				case GraphNode.Tags.Module:
				{
					var moduleNode = (GraphNode.Module)step;
					var stepModuleId = moduleNode.moduleId;
					moduleId.contents = FSharpValueOption<Guid>.NewValueSome(stepModuleId);
					break;
				}
				case GraphNode.Tags.Object:
				{
					var objectNode = (GraphNode.Object)step;
					var stepObjectType = objectNode.objectType;
					var name = objectNode.name;
					objectType.contents = FSharpValueOption<ObjectType>.NewValueSome(stepObjectType);
					objectName.contents = FSharpValueOption<string>.NewValueSome(name);
					break;
				}
				case GraphNode.Tags.Generic:
				{
					var genericNode = (GraphNode.Generic)step;
					var localKey = genericNode.localKey;
					// The local key is already a value option of int, so it is stored as is,
					// including when it is empty.
					position.contents = localKey;
					break;
				}
				case GraphNode.Tags.Runtime:
				{
					// A Runtime node clears the position, so a Runtime node below a Generic node
					// leaves no position.
					position.contents = FSharpValueOption<int>.ValueNone;
					break;
				}
				default:
					break;
			}
		}

		/// <summary>
		/// Copies every default behavior option except the reload policy, which is forced to
		/// Reload.
		/// </summary>
		internal static LinkNavigationOptions NavigationOptionsWithReload(Link link)
		{
			LinkNavigationBehaviorOptions defaults = LinkNavigationBehaviorOptions.Default;
			// A null option is F#'s None, so the second link argument is left unset.
			FSharpOption<Link> noLink = null;
			var navigationOptions = new LinkNavigationOptions(link, noLink, FSharpOption<LinkNavigationBehaviorOptions>.Some(new LinkNavigationBehaviorOptions(defaults.ShowInBaseObject, ReloadPolicy.Reload, defaults.EnsureObjectPageShown, defaults.FocusInObjectIndex, defaults.ErrorPolicy)));
			return navigationOptions;
		}
	}
}
