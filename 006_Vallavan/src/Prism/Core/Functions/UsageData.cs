/*
 * Builds the command functions for a single usage entry: whether it can navigate and the
 * navigation itself, and whether a reference search is possible and the launch of that search.
 * Navigation is a deferred asynchronous chain that builds link options, runs the workspace
 * navigator, and then switches to the code usages page. Finding usages opens the workspace's
 * usages window for the entry's declaration. Each execute closure reads an option with .Value, so
 * it relies on its can-execute check having returned true first. A module-level command selects
 * the module in the workspace unless the arguments report an item selection.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;

namespace Prism.Core.Functions
{
  internal static class UsageData
  {
    internal static FSharpFunc<T, bool> CanNavigate<T>(UsageDataViewModel @this)
    {
      return new Closures.UsageData.NavigateCanExecute<T>(@this);
    }
    /// <summary>
    /// The returned function only builds a delayed async, and navigation starts when the caller
    /// runs it.
    /// </summary>
    internal static FSharpFunc<T, FSharpAsync<Unit>> Navigate<T>(UsageDataViewModel @this)
    {
      return new Closures.UsageData.NavigateExecute<T>(@this);
    }
    internal static FSharpFunc<T, bool> CanFindUsages<T>(UsageDataViewModel @this)
    {
      return new Closures.UsageData.FindUsagesCanExecute<T>(@this);
    }
    internal static FSharpFunc<T, Unit> FindUsages<T>(UsageDataViewModel @this)
    {
      return new Closures.UsageData.FindUsagesExecute<T>(@this);
    }
  }
}
namespace Prism.Core.Closures
{
  internal static partial class UsageData
  {
    [Serializable]
    internal sealed class FlagsToText : FSharpFunc<CodeUsageFlags, string>
    {
      [DebuggerNonUserCode]
      internal FlagsToText() { }
      /// <summary>
      /// Renders the flags value as text through the enum's ToString.
      /// </summary>
      public override string Invoke(CodeUsageFlags value)
      {
        CodeUsageFlags codeUsageFlags = value;
        string item = ((object)codeUsageFlags).ToString();
        return item;
      }
      internal static readonly FlagsToText Instance = new FlagsToText();
    }
    [Serializable]
    internal sealed class NavigateCanExecute<T> : FSharpFunc<T, bool>
    {
      public UsageDataViewModel @this;
      internal NavigateCanExecute(UsageDataViewModel @this) { this.@this = @this; }
      public override bool Invoke(T parameter)
      {
        // A null option here means None, so navigation is offered only when the entry has a link.
        return this.@this.Link != null;
      }
    }
    [Serializable]
    internal sealed class NavigateExecute<T> : FSharpFunc<T, FSharpAsync<Unit>>
    {
      public UsageDataViewModel @this;
      internal NavigateExecute(UsageDataViewModel @this) { this.@this = @this; }
      public override FSharpAsync<Unit> Invoke(T parameter)
      {
        // Delay defers NavigateBody until the async is started, so Link is read at run time rather
        // than when the command fires.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
          (FSharpFunc<Unit, FSharpAsync<Unit>>)new NavigateBody(this.@this));
      }
    }
    [Serializable]
    internal sealed partial class NavigateBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public UsageDataViewModel @this;
      internal NavigateBody(UsageDataViewModel @this) { this.@this = @this; }
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        // Link.Value throws when Link is None, so this path relies on CanNavigate having allowed
        // the command.
        LinkNavigationOptions options = new LinkNavigationOptions(this.@this.Link.Value, null, null);
        FSharpAsync<Unit> computation = this.@this.workspace.Navigator.GoToAsync(options);
        return AsyncPrimitives.MakeAsync<Unit>(new NavigateBind(this.@this, computation));
      }
    }
    /// <summary>
    /// Runs only after GoToAsync has finished; if navigation throws, the exception passes through
    /// the bind and the page is not switched.
    /// </summary>
    [Serializable]
    internal sealed class AfterNavigate : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public UsageDataViewModel @this;
      internal AfterNavigate(UsageDataViewModel @this) { this.@this = @this; }
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        this.@this.workspace.SelectPage(PrismPageKind.CodeUsages);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    [Serializable]
    internal sealed partial class NavigateBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public UsageDataViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      internal NavigateBind(UsageDataViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind runs the navigator computation first and then continues with AfterNavigate under
        // the same async context.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)new AfterNavigate(this.@this));
      }
    }
    [Serializable]
    internal sealed class FindUsagesCanExecute<T> : FSharpFunc<T, bool>
    {
      public UsageDataViewModel @this;
      internal FindUsagesCanExecute(UsageDataViewModel @this) { this.@this = @this; }
      public override bool Invoke(T parameter)
      {
        FSharpOption<DeclarationReference> fSharpOption = this.@this.DeclarationReference;
        // With no declaration the search is unavailable; otherwise the declaration decides through
        // SupportsReferenceSearch.
        if (fSharpOption != null)
        {
        }
        else
        {
          return false;
        }
        FSharpOption<DeclarationReference> fSharpOption1 = fSharpOption;
        DeclarationReference value = fSharpOption1.Value;
        bool item = value.SupportsReferenceSearch;
        return item;
      }
    }
    [Serializable]
    internal sealed class FindUsagesExecute<T> : FSharpFunc<T, Unit>
    {
      public UsageDataViewModel @this;
      internal FindUsagesExecute(UsageDataViewModel @this) { this.@this = @this; }
      public override Unit Invoke(T parameter)
      {
        DeclarationReferenceSearchOptions options;
        FSharpValueOption<int> visualNodeCutoffLimit = FSharpValueOption<int>.ValueNone;
        SearchObjectFilter sourceFilter = SearchObjectFilter.All;
        // The search targets this one declaration, leaves the visual node cutoff and the optional
        // flag unset, includes every source kind, and accepts every link.
        options = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(this.@this.DeclarationReference.Value), visualNodeCutoffLimit, sourceFilter, FSharpValueOption<bool>.ValueNone, (FSharpFunc<Link, bool>)AcceptAnyLink.Instance);
        this.@this.workspace.WorkspaceDialogService.UsagesWindow(options, null);
        return null;
      }
    }
    /// <summary>
    /// Link filter that accepts every link.
    /// </summary>
    [Serializable]
    internal sealed class AcceptAnyLink : FSharpFunc<Link, bool>
    {
      [DebuggerNonUserCode]
      internal AcceptAnyLink() { }
      public override bool Invoke(Link link)
      {
        return true;
      }
      internal static readonly AcceptAnyLink Instance = new AcceptAnyLink();
    }
    [Serializable]
    internal sealed class SelectModuleCommand : FSharpFunc<object, Unit>
    {
      public ModuleUsageDataViewModel @this;
      public override Unit Invoke(object args)
      {
        // The module is selected only when CommandArgs does not report an item selection;
        // otherwise the command does nothing.
        if (!CommandArgs.isItemSelected(args))
        {
          this.@this.workspace.SelectModule(this.@this.details.Id);
        }
        return null;
      }
    }
  }
}
