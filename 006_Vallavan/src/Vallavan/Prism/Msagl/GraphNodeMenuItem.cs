/*
 * Pairs a display name with a no-argument VoidDelegate for a graph node menu. The factory methods
 * wrap F# functions, F# async workflows or an ICommand into that delegate.
 */
using System;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;

namespace Vallavan.Prism.Msagl
{
    [Serializable]
    [NoEquality]
    [NoComparison]
    public sealed class GraphNodeMenuItem
    {
        internal string name;
        internal VoidDelegate action;

        public GraphNodeMenuItem(string name, VoidDelegate action)
        {
            this.name = name;
            this.action = action;
        }

        public string Name => name;

        public VoidDelegate Action => action;

        public override string ToString()
        {
            return "GraphNodeMenuItem { Name = " + Name
                + "; Action = " + Action + " }";
        }

        public static GraphNodeMenuItem Of(string name, FSharpFunc<Unit, Unit> action)
        {
            // F# unit is passed as null.
            return new GraphNodeMenuItem(name, new VoidDelegate(() => action.Invoke(null)));
        }

        public static GraphNodeMenuItem Of(string name, FSharpAsync<Unit> asyncAction)
        {
            // StartImmediate runs the workflow on the clicking thread until its first asynchronous
            // wait, with no cancellation token.
            return new GraphNodeMenuItem(name, new VoidDelegate(() => FSharpAsync.StartImmediate(asyncAction, null)));
        }

        /// A menu item that runs the command, or none when the command is missing or cannot run.
        public static FSharpOption<GraphNodeMenuItem> TryEnabled(string name, ICommand command)
        {
            // CanExecute is checked only once, here, so later changes to the command's state do
            // not affect an item already built.
            if (command != null && command.CanExecute(null))
            {
                return FSharpOption<GraphNodeMenuItem>.Some(
                    new GraphNodeMenuItem(name, new VoidDelegate(() => command.Execute(null))));
            }
            // null is F# None.
            return null;
        }
    }
}
