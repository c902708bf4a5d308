/*
 * CodeLine describes one line as a slice of a larger shared source string, running from
 * absoluteStartIndex to the end-of-line position that StringTokenization.EndOfLine finds, and it
 * yields its identifiers through a CodeLineIdentifiers sequence. The nested classes are F#
 * function objects. ObjectSymbolLookup maps an object reference to an int through a
 * WorkspaceSymbolIndex, and OpenTransferFieldsHandler answers a routed event by opening the
 * workspace transfer-fields dialog. AddClickHandler and RemoveClickHandler attach and detach a
 * handler on one MenuItem's Click event.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeViewModels
{
    [Serializable]
    public class CodeLine
    {
        /// <summary>
        /// Holds the full text that this line is cut from, not just the line, so every position is
        /// an offset into this string.
        /// </summary>
        internal string source;
        
        internal QualifiedObjectReference owner;
        
        /// <summary>
        /// The context of the code.
        /// </summary>
        internal CodeProjectionContext context;
        
        /// <summary>
        /// The code containers of the line.
        /// </summary>
        internal IEnumerable<Container> containers;
        
        
        internal int absoluteStartIndex;
        
        internal FSharpOption<UIElement> uiCache;

        internal int objectLineNo;
        internal int procedureLineNo;

        public IEnumerable<Identifier> Identifiers
        {
            get
            {
                var owner = this;
                var index3 = 0;
                var identifier = default(Identifier);

                // Each read builds a new CodeLineIdentifiers that starts at index 0 with a default
                // identifier, so separate enumerations share no progress.
                return new CodeLineIdentifiers(owner, null, index3, identifier);
            }
        }

        /// <summary>
        /// The result is an absolute offset into source, not a length within the line.
        /// </summary>
        public int StopPos => StringTokenization.EndOfLine(source, absoluteStartIndex);

        /// <summary>
        /// The length is the end-of-line offset minus the start, so a start of 10 and an end of 25
        /// gives a 15-character substring.
        /// </summary>
        public string Text => source.Substring(absoluteStartIndex, StringTokenization.EndOfLine(source, absoluteStartIndex) - absoluteStartIndex);
        
        
    }
}

public static partial class CodeViewModels 
    
{
    [Serializable]
    internal sealed class ObjectSymbolLookup : FSharpFunc<QualifiedObjectReference, int>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public WorkspaceSymbolIndex objectArg;

        [DebuggerNonUserCode]
        internal ObjectSymbolLookup(WorkspaceSymbolIndex objectArg)
        {
            this.objectArg = objectArg;
        }

        public override int Invoke(QualifiedObjectReference objectRef)
        {
            var objectArgument = objectArg;
            var objRef = objectRef;

            // The lookup ignores any projection context and delegates entirely to the index's
            // ContextFreeObjectSymbol.
            return objectArgument.ContextFreeObjectSymbol(objRef);
        }
    }
    
    [Serializable]
    internal sealed class OpenTransferFieldsHandler : FSharpFunc<RoutedEventArgs, Unit>
    {
        public int rhs;
        public int lhs;
        public QualifiedObjectReference owner;
        public CodeProjectionContext context;

        [DebuggerNonUserCode]
        internal OpenTransferFieldsHandler(CodeProjectionContext context, QualifiedObjectReference owner, int rhs, int lhs)
        {
            this.context = context;
            this.owner = owner;
            this.rhs = rhs;
            this.lhs = lhs;
        }

        public override Unit Invoke(RoutedEventArgs eventArgs)
        {
            var rhs = this.rhs;
            var lhs = this.lhs;
            var owner = this.owner;
            var context = this.context;
            // The captured values are passed with rhs first and lhs second, and the owner's module
            // is wrapped in Some.
            context.workspace.OpenTransferFieldsDialog(rhs, lhs, 
                FSharpOption<Guid>.Some(owner.Module));
            // Returning null stands for F# unit.
            return null;
        }
    }
    
    [Serializable]
    internal sealed class AddClickHandler : FSharpFunc<RoutedEventHandler, Unit>
    {
        public MenuItem menuItem;

        [DebuggerNonUserCode]
        internal AddClickHandler(MenuItem menuItem)
        {
            this.menuItem = menuItem;
        }

        public override Unit Invoke(RoutedEventHandler eventDelegate)
        {
            var eventDelegate2 = eventDelegate;
            var item = this.menuItem;
            // This adds the delegate to Click, and RemoveClickHandler must receive the same
            // delegate instance to undo it.
            item.Click += eventDelegate2;
            return null;
        }
    }
    
    [Serializable]
    internal sealed class RemoveClickHandler : FSharpFunc<RoutedEventHandler, Unit>
    {
        public MenuItem menuItem;

        [DebuggerNonUserCode]
        internal RemoveClickHandler(MenuItem menuItem)
        {
            this.menuItem = menuItem;
        }

        public override Unit Invoke(RoutedEventHandler eventDelegate)
        {
            var eventDelegate2 = eventDelegate;
            var item3 = this.menuItem;
            // Removing a delegate that was never added leaves the Click subscriptions unchanged.
            item3.Click -= eventDelegate2;
            return null;
        }
    }
}
