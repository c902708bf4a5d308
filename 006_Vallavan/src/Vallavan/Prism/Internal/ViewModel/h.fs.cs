/*
 * Supplies the function objects that let a declaration reference shown as a text Run react to
 * left-button clicks. A curried sender-then-args function becomes a MouseButtonEventHandler, which
 * is added to or removed from the Run's MouseLeftButtonUp event. A parameterless action can also
 * be run from a mouse event, and one such action sends the workspace navigator to the
 * declaration's link.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;

namespace Vallavan.Prism.Internal
{
  internal static partial class ViewModel {
  internal static class DeclarationReference
  {
    [Serializable]
    internal sealed class NavigateToDeclaration : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// The view supplies both the declaration reference and the workspace whose navigator and
      /// symbols are used at click time.
      /// </summary>
      public DeclarationReferenceUI view;
      public FSharpOption<Link> sourceLink;

      [DebuggerNonUserCode]
      internal NavigateToDeclaration(DeclarationReferenceUI view, FSharpOption<Link> sourceLink)
      {
        this.view = view;
        this.sourceLink = sourceLink;
      }

      public override Unit Invoke(Unit unitVar0)
      {
        // The link is rebuilt from declRef and the current symbol index on every invocation, not
        // cached. sourceLink is passed through unchanged and may be None, and the last option is
        // left null.
        view.workspace.Navigator.GoTo(new LinkNavigationOptions(DeclarationReferenceLinkExtensions.ToLink(view.declRef, view.workspace.Symbols), sourceLink, null));
        return (Unit)null;
      }
    }

    [Serializable]
    internal sealed class AddMouseLeftButtonUp : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public Run run;

      [DebuggerNonUserCode]
      internal AddMouseLeftButtonUp(Run run)
      {
        this.run = run;
      }

      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        // The same Run is captured by the matching remove closure, so adding and removing act on
        // one event.
        this.run.MouseLeftButtonUp += eventDelegate;
        return (Unit)null;
      }
    }

    [Serializable]
    internal sealed class RemoveMouseLeftButtonUp : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public Run run;

      [DebuggerNonUserCode]
      internal RemoveMouseLeftButtonUp(Run run)
      {
        this.run = run;
      }

      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        // Removal only detaches a delegate equal to one that was added, so callers must pass the
        // very handler they added.
        this.run.MouseLeftButtonUp -= eventDelegate;
        return (Unit)null;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class MouseButtonCallback
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;

      public MouseButtonCallback(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, MouseButtonEventArgs e)
      {
        // InvokeFast applies the curried callback to sender and e in one call instead of building
        // a partial application for sender first.
        FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class MouseButtonHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
    {
      /// <summary>
      /// The factory holds no state, so this single shared instance serves every conversion.
      /// </summary>
      internal static readonly DeclarationReference.MouseButtonHandlerFactory Instance = new DeclarationReference.MouseButtonHandlerFactory();

      [DebuggerNonUserCode]
      internal MouseButtonHandlerFactory()
      {
      }

      public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
      {
        // Each call allocates a new MouseButtonCallback, so two handlers built from the same
        // callback are distinct delegates and one cannot remove the other.
        return new MouseButtonEventHandler(new DeclarationReference.MouseButtonCallback(callback).Invoke);
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class InvokeOnMouseButton
    {
      public FSharpFunc<Unit, Unit> go;

      public InvokeOnMouseButton(FSharpFunc<Unit, Unit> go)
      {
        this.go = go;
      }

      internal void Invoke(MouseButtonEventArgs _arg1)
      {
        // The event args are ignored; go receives the unit value, which is represented by null.
        this.go.Invoke((Unit) null);
      }
    }
  }
  }
}
