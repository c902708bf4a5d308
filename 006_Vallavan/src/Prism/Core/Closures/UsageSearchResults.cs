/*
 * Supplies the small function objects behind the usage search results view model: adapters that
 * attach and detach handlers on the filter's change event, predicates and sort keys for the usage
 * tree, clipboard and expansion commands, a CSV row writer, and a sequence holding one key
 * binding. Most closures keep the view model in an @this field and forward to its members, so they
 * see its state when they run, not when they were built. Stateless ones are shared through a
 * static Instance. The tree helpers cast node Data to UsageDataViewModel, or to
 * ModuleUsageDataViewModel for the topological comparer, and fail with a cast error on other data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Input;
using IcedTasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Workspace;
using TreeNode = Vallavan.Prism.ViewModel.TreeNodeView<Vallavan.Prism.ViewModel.UsageDataViewModel>;

namespace Prism.Core.Closures
{
  internal static partial class UsageSearchResults
  {
    /// <summary>
    /// Attaches a handler to the filter view model's filterChanged event; removal matches by
    /// delegate equality, so RemoveFilterChangedHandler must get the same handler that was added
    /// here.
    /// </summary>
    [Serializable]
    internal sealed class AddFilterChangedHandler : FSharpFunc<FSharpHandler<Unit>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public UsagesFilterViewModel eventTarget;
      [DebuggerNonUserCode]
      internal AddFilterChangedHandler(UsagesFilterViewModel eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(FSharpHandler<Unit> eventDelegate)
      {
        this.eventTarget.filterChanged.Event.AddHandler(eventDelegate);
        // Returning null is how a Unit result is represented.
        return null;
      }
    }
    /// <summary>
    /// Counterpart of AddFilterChangedHandler that detaches a handler from the same filterChanged
    /// event.
    /// </summary>
    [Serializable]
    internal sealed class RemoveFilterChangedHandler : FSharpFunc<FSharpHandler<Unit>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public UsagesFilterViewModel eventTarget;
      [DebuggerNonUserCode]
      internal RemoveFilterChangedHandler(UsagesFilterViewModel eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(FSharpHandler<Unit> eventDelegate)
      {
        this.eventTarget.filterChanged.Event.RemoveHandler(eventDelegate);
        return null;
      }
    }
    /// <summary>
    /// Adapts a curried callback, taking the sender and then the args, into the two-argument method
    /// shape that FSharpHandler&lt;Unit&gt; needs.
    /// </summary>
    [Serializable]
    internal sealed class HandlerInvoker
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<Unit, Unit>> callback;
      public HandlerInvoker(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object sender, Unit args)
      {
        // InvokeFast applies both arguments in one call and does not build the partly applied
        // function in between.
        FSharpFunc<object, Unit>.InvokeFast<Unit>(this.callback, sender, args);
      }
    }
    /// <summary>
    /// Turns a curried callback into an FSharpHandler&lt;Unit&gt; by wrapping it in a new
    /// HandlerInvoker, so each call yields a separate delegate.
    /// </summary>
    [Serializable]
    internal sealed class ToHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<Unit, Unit>>, FSharpHandler<Unit>>
    {
      [DebuggerNonUserCode]
      internal ToHandler() { }
      public override FSharpHandler<Unit> Invoke(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback)
      {
        return new FSharpHandler<Unit>(new HandlerInvoker(callback).Invoke);
      }
      internal static readonly ToHandler Instance = new ToHandler();
    }
    /// <summary>
    /// Handler target that refreshes the view model; it reads the reference cell only when called,
    /// so the cell may be filled after this object is created.
    /// </summary>
    [Serializable]
    internal sealed class RefreshResults
    {
      public FSharpRef<UsageSearchResultsViewModel> @this;
      internal void Invoke(Unit obj)
      {
        // CheckThis fails if the cell still holds null, meaning the handler fired before the view
        // model was stored.
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents).Refresh();
      }
    }
    /// <summary>
    /// Label function that ignores its node and gives every node the same empty text.
    /// </summary>
    [Serializable]
    internal sealed class EmptyNodeLabel : FSharpFunc<ObservableTreeNode, string>
    {
      [DebuggerNonUserCode]
      internal EmptyNodeLabel() { }
      public override string Invoke(ObservableTreeNode node)
      {
        return "";
      }
      internal static readonly EmptyNodeLabel Instance = new EmptyNodeLabel();
    }
    /// <summary>
    /// Tree filter predicate that defers to the view model's matches, so its answer follows the
    /// current filter settings.
    /// </summary>
    [Serializable]
    internal sealed class MatchNode : FSharpFunc<UsageDataViewModel, NodeMatch>
    {
      public UsageSearchResultsViewModel @this;
      public override NodeMatch Invoke(UsageDataViewModel node)
      {
        return this.@this.matches(node);
      }
    }
    /// <summary>
    /// True for nodes whose data marks them as a usage, whether or not they are shown.
    /// </summary>
    [Serializable]
    internal sealed class IsUsage : FSharpFunc<TreeNode, bool>
    {
      [DebuggerNonUserCode]
      internal IsUsage() { }
      public override bool Invoke(TreeNode node)
      {
        return node.Data.isUsage;
      }
      internal static readonly IsUsage Instance = new IsUsage();
    }
    /// <summary>
    /// Like IsUsage, but it checks visibility first, so a hidden usage yields false.
    /// </summary>
    [Serializable]
    internal sealed class IsVisibleUsage : FSharpFunc<TreeNode, bool>
    {
      [DebuggerNonUserCode]
      internal IsVisibleUsage() { }
      public override bool Invoke(TreeNode node)
      {
        if (node.node.IsVisible)
        {
          return node.Data.isUsage;
        }
        return false;
      }
      internal static readonly IsVisibleUsage Instance = new IsVisibleUsage();
    }
    /// <summary>
    /// Forwards an expansion command to the view model's SetExpansion.
    /// </summary>
    [Serializable]
    internal sealed class ApplyExpansion : FSharpFunc<ExpansionCommand, Unit>
    {
      public UsageSearchResultsViewModel @this;
      public override Unit Invoke(ExpansionCommand command)
      {
        this.@this.SetExpansion(command);
        return null;
      }
    }
    /// <summary>
    /// Enables the copy command only while the forest shows at least one node; the command
    /// parameter is ignored.
    /// </summary>
    [Serializable]
    internal sealed class CanCopyToClipboard<T> : FSharpFunc<T, bool>
    {
      public UsageSearchResultsViewModel @this;
      public override bool Invoke(T parameter)
      {
        return this.@this.forest.visibleNodeCount > 0;
      }
    }
    [Serializable]
    internal sealed class CopyToClipboard<T> : FSharpFunc<T, Unit>
    {
      public UsageSearchResultsViewModel @this;
      /// <summary>
      /// Steps run in order: record telemetry with the workspace id, render the results as text,
      /// place that text on the clipboard, then show the copied notice through the window's
      /// notifications.
      /// </summary>
      public override Unit Invoke(T parameter)
      {
        FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowCopyToClipboard, FSharpOption<WorkspaceId>.Some(this.@this.workspace.Id), null, null);
        string text = Functions.UsageSearchResults.ToText(this.@this, null);
        Vallavan.Prism.Clipboard.copy(text);
        NotificationViewModel notificationViewModel = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.ShowCopied(((Vallavan.Prism.Mvvm.ViewModels.Windows.WindowViewModel)this.@this).Notifications, null, null);
        return null;
      }
    }
    /// <summary>
    /// Tree visitor that writes one CSV record for each visible usage node and tells the walk
    /// whether to descend; treeSep is handed on to GetCsvFields.
    /// </summary>
    [Serializable]
    internal sealed class WriteCsvRow : FSharpFunc<TreeNode, RecursionChoice>
    {
      public string treeSep;
      public CsvHelper.CsvWriter csvWriter;
      [DebuggerNonUserCode]
      internal WriteCsvRow(string treeSep, CsvHelper.CsvWriter csvWriter)
      {
        this.treeSep = treeSep;
        this.csvWriter = csvWriter;
      }
      public override RecursionChoice Invoke(TreeNode node)
      {
        // Only a node that is both visible and a usage yields a row; a visible node that is not a
        // usage writes nothing, but its children are still visited.
        if ((node.node.IsVisible ? node.Data.isUsage : false))
        {
          // GetCsvFields fills the six column values in place through these ref cells, each of
          // which starts as an empty string.
          FSharpRef<string> sourcePath = new FSharpRef<string>("");
          FSharpRef<string> declarationName = new FSharpRef<string>("");
          FSharpRef<string> fileName = new FSharpRef<string>("");
          FSharpRef<string> startLine = new FSharpRef<string>("");
          FSharpRef<string> kind = new FSharpRef<string>("");
          FSharpRef<string> @params = new FSharpRef<string>("");
          ObservableTreeNode item = node.node;
          string treeSep = this.treeSep;
          Functions.UsageSearchResults.GetCsvFields(treeSep, sourcePath, declarationName, fileName, startLine, kind, @params, item);
          CsvHelper.CsvWriter csvWriter = this.csvWriter;
          csvWriter.WriteRecord<UsageCsvRecord>(new UsageCsvRecord(sourcePath.contents, declarationName.contents, fileName.contents, startLine.contents, kind.contents, @params.contents));
          // NextRecord ends the current row, so the next node's record starts on a new line.
          csvWriter.NextRecord();
        }
        // A hidden node returns Stop rather than Recurse, so the walk does not descend into it and
        // its subtree adds no rows.
        if (node.node.IsVisible)
        {
          return RecursionChoice.Recurse;
        }
        else
        {
          return RecursionChoice.Stop;
        }
      }
    }
    /// <summary>
    /// Key selector for tree nodes that always returns ValueSome of the node's UsageForest key, so
    /// no node is treated as having no key.
    /// </summary>
    [Serializable]
    internal sealed class GetNodeKey : FSharpFunc<ObservableTreeNode, FSharpValueOption<UsageForest.Key>>
    {
      [DebuggerNonUserCode]
      internal GetNodeKey() { }
      public override FSharpValueOption<UsageForest.Key> Invoke(ObservableTreeNode x)
      {
        return FSharpValueOption<UsageForest.Key>.NewValueSome(
          ((UsageDataViewModel)x.Data).Key);
      }
      internal static readonly GetNodeKey Instance = new GetNodeKey();
    }
    /// <summary>
    /// Orders sibling nodes by the LocalSortKey stored in their usage key.
    /// </summary>
    [Serializable]
    internal sealed class GetLocalSortKey : FSharpFunc<ObservableTreeNode, int>
    {
      [DebuggerNonUserCode]
      internal GetLocalSortKey() { }
      public override int Invoke(ObservableTreeNode node)
      {
        return ((UsageDataViewModel)node.Data).Key.LocalSortKey;
      }
      internal static readonly GetLocalSortKey Instance = new GetLocalSortKey();
    }
    /// <summary>
    /// Applies a parent–child relation by appending the child to the parent's children.
    /// </summary>
    [Serializable]
    internal sealed class AttachChild : FSharpFunc<ParentChild<ObservableTreeNode>, Unit>
    {
      [DebuggerNonUserCode]
      internal AttachChild() { }
      public override Unit Invoke(ParentChild<ObservableTreeNode> relation)
      {
        relation.Parent.AddChild(relation.Child);
        return null;
      }
      internal static readonly AttachChild Instance = new AttachChild();
    }
    /// <summary>
    /// Orders module nodes by descending TopologicalSortOrder: it compares b against a and returns
    /// 1, 0 or -1 from two comparisons rather than a subtraction, which cannot overflow. Example:
    /// a=3 and b=5 give 1-0=1, so a sorts after b.
    /// </summary>
    [Serializable]
    internal sealed class CompareTopologicalOrder : OptimizedClosures.FSharpFunc<ObservableTreeNode, ObservableTreeNode, int>
    {
      [DebuggerNonUserCode]
      internal CompareTopologicalOrder() { }
      public override int Invoke(ObservableTreeNode a, ObservableTreeNode b)
      {
        int topologicalSortOrder = ((ModuleUsageDataViewModel)b.Data).TopologicalSortOrder;
        int topologicalSortOrder1 = ((ModuleUsageDataViewModel)a.Data).TopologicalSortOrder;
        int item = ((topologicalSortOrder > topologicalSortOrder1 ? 1 : 0) - (topologicalSortOrder < topologicalSortOrder1 ? 1 : 0));
        return item;
      }
      internal static readonly CompareTopologicalOrder Instance = new CompareTopologicalOrder();
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class KeyBindings : GeneratedSequenceBase<KeyBinding>
    {
      /// <summary>
      /// View model whose filter supplies the command for the single key binding this sequence
      /// yields.
      /// </summary>
      public UsageSearchResultsViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KeyBinding current;
      /// <summary>
      /// The first call (pc 0) builds the binding and returns 1 to report a value. The next call
      /// moves state 1 to 2, and at state 2 every call clears current and returns 0, which ends the
      /// sequence.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<KeyBinding> next)
      {
        switch (pc)
        {
          case 1:
            pc = 2;
            break;
          case 2:
            break;
          default:
            this.pc = 1;
            KeyBindings item = this;
            // Ctrl+O toggles the filter panel; the command parameter is a Binding whose relative
            // source looks up an ancestor Window.
            KeyBinding keyBinding = new KeyBinding((ICommand)this.@this.Filter.ToggleFilterPanelCommand, System.Windows.Input.Key.O, ModifierKeys.Control);
            KeyBinding item1 = keyBinding;
            Binding binding = new Binding();
            Binding item2 = binding;
            RelativeSource relativeSource = new RelativeSource();
            relativeSource.AncestorType = typeof(System.Windows.Window);
            item2.RelativeSource = relativeSource;
            item1.CommandParameter = (object)binding;
            item.current = keyBinding;
            return 1;
        }
        this.current = (KeyBinding)null;
        return 0;
      }
      public override void Close()
      {
        this.pc = 2;
      }
      /// <summary>
      /// Reports false in every state, so stopping the enumeration early leaves nothing to close.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (pc)
          {
            case 0:
            case 2:
              return false;
            case 1:
              break;
          }
          return false;
        }
      }
      [DebuggerNonUserCode]
      public override KeyBinding LastGenerated
      {
        get
        {
          return this.current;
        }
      }
      /// <summary>
      /// Each fresh enumerator is a new instance over the same view model that starts at state 0,
      /// so the sequence can be walked again.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<KeyBinding> GetFreshEnumerator()
      {
        return (IEnumerator<KeyBinding>)new KeyBindings(this.@this, 0, null);
      }
    }
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal partial struct ResumableStateMachine : IAsyncStateMachine, IResumableStateMachine<TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>
    {
      /// <summary>
      /// Holds the method builder and result data for a ValueTask-returning resumable computation
      /// on the view model; ResumptionPoint records where execution picks up after an await.
      /// </summary>
      public TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder> Data;
      public int ResumptionPoint;
      public UsageSearchResultsViewModel @this;
      public ValueTaskAwaiter awaiter;
      public FSharpOption<Exception> savedExn;
      void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine state)
      {
        // Forwards to the method builder, as the IAsyncStateMachine contract requires.
        this.Data.MethodBuilder.SetStateMachine(state);
      }
      int IResumableStateMachine<TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>.ResumptionPoint
      {
        get
        {
          return this.ResumptionPoint;
        }
      }
      /// <summary>
      /// Lets the resumable task machinery read the Data field and replace it as a whole.
      /// </summary>
      TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder> IResumableStateMachine<TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>.Data
      {
        get
        {
          return this.Data;
        }
        set
        {
          this.Data = value;
        }
      }
    }
  }
}
