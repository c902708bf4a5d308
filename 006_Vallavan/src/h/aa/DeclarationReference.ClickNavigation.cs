/*
 * Makes a text Run navigate to a declaration when it is clicked. NavigateToDeclaration resolves
 * the captured declaration reference against the workspace's symbols and hands the resulting link,
 * together with the optional source link, to the workspace navigator. MouseButtonHandlerFactory
 * turns a curried F# callback into a MouseButtonEventHandler through MouseButtonEventForwarder.
 * MouseUpAddHandler and MouseUpRemoveHandler attach and detach such a handler on the Run's
 * left-button-up event. NavigateClickHandler holds the declaration UI and source link, so that a
 * click needs only its event arguments to reach NavigateToDeclaration.
 */
#nullable disable warnings
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
namespace h.aa
{
    static class DeclarationReference
    {
        internal static void NavigateToDeclaration(DeclarationReferenceUI declarationUI, FSharpOption<Link> sourceLink, RoutedEventArgs eventArgs)
        {
            // ToLink converts declRef into a Link using the workspace symbol table, and the
            // options pair it with the link the click came from (which may be None); the last
            // option is left null.
            declarationUI.workspace.Navigator.GoTo(new LinkNavigationOptions(DeclarationReferenceLinkExtensions.ToLink(declarationUI.declRef, declarationUI.workspace.Symbols), sourceLink, null));
        }
        /// <summary>
        /// Subscribes a handler to the Run's MouseLeftButtonUp event. Under .NET event rules,
        /// MouseUpRemoveHandler removes it only if it is given an equal delegate, so keep the
        /// delegate that was added.
        /// </summary>
        [Serializable]
        internal sealed class MouseUpAddHandler : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            public Run run;
            [System.Diagnostics.DebuggerNonUserCode]
            internal MouseUpAddHandler(Run run)
            {
                this.run = run;
            }
            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                run.MouseLeftButtonUp += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Unsubscribes a handler from the same Run event; removing a delegate that was never added
        /// leaves the event unchanged.
        /// </summary>
        [Serializable]
        internal sealed class MouseUpRemoveHandler : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            public Run run;
            [System.Diagnostics.DebuggerNonUserCode]
            internal MouseUpRemoveHandler(Run run)
            {
                this.run = run;
            }
            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                run.MouseLeftButtonUp -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Holds a curried callback (sender, then event args) and exposes an Invoke method with the
        /// two-parameter shape that MouseButtonEventHandler requires.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class MouseButtonEventForwarder
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;
            public MouseButtonEventForwarder(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, MouseButtonEventArgs eventArgs)
            {
                // InvokeFast applies both curried arguments in one call instead of first building
                // a partial function for the sender and then applying it to the event args.
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(callback, sender, eventArgs);
            }
        }
        [Serializable]
        internal sealed class MouseButtonHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
        {
            /// <summary>
            /// The factory holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly MouseButtonHandlerFactory Instance = new MouseButtonHandlerFactory();
            [System.Diagnostics.DebuggerNonUserCode]
            internal MouseButtonHandlerFactory()
            {
            }
            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                // Each call creates a new forwarder, so two calls with the same callback give
                // delegates with different targets that do not compare equal; detaching therefore
                // needs the exact delegate this call returned.
                return new MouseButtonEventHandler(new MouseButtonEventForwarder(callback).Invoke);
            }
        }
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class NavigateClickHandler
        {
            /// <summary>
            /// The declaration UI supplies both the declaration reference and the workspace whose
            /// navigator and symbols are used.
            /// </summary>
            public DeclarationReferenceUI declarationUI;
            public FSharpOption<Link> sourceLink;
            public NavigateClickHandler(DeclarationReferenceUI declarationUI, FSharpOption<Link> sourceLink)
            {
                this.declarationUI = declarationUI;
                this.sourceLink = sourceLink;
            }
            /// <summary>
            /// Only the event arguments are received; the stored declaration UI and source link
            /// supply everything else the navigation needs.
            /// </summary>
            internal void Invoke(MouseButtonEventArgs eventArgs)
            {
                DeclarationReference.NavigateToDeclaration(declarationUI, sourceLink, eventArgs);
            }
        }
    }
}
