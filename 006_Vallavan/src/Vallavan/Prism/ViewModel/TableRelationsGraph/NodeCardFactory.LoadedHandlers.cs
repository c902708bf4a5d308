/*
 * Keeps a node card's border stroke in step with the card's selection state, and adds a chain of
 * curried wrappers that feed three strings and two ints one at a time into a string-producing
 * function. When the card's root border raises Loaded, SubscribeOnLoaded attaches the
 * PropertyChangedEventHandler held in a shared FSharpRef cell to a notifier and then applies the
 * selection stroke once. When it raises Unloaded, UnsubscribeOnUnloaded detaches the delegate read
 * from that same cell. SelectionChangedHandler has the (sender, PropertyChangedEventArgs) shape of
 * such a handler: it reacts only to an "IsSelected" or all-properties change and applies the
 * stroke on the border's dispatcher thread. Small add, remove and create objects adapt WPF routed
 * events and INotifyPropertyChanged to the form RuntimeHelpers.CreateEvent takes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.FSharp.Core;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph;

public static partial class NodeCardFactory
{
    /// <summary>
    /// Entry point of a five-step curried application of a function from three strings and two ints
    /// to a string. Each Invoke applies one argument and wraps what remains: five-arg becomes
    /// four-arg, then three, two and one. For example,
    /// f.Invoke("a").Invoke("b").Invoke("c").Invoke(1).Invoke(2) returns exactly what clo1 returns
    /// for those five values.
    /// </summary>
    [Serializable]
    internal sealed class PrintfFiveArgClosure : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>
    {
        /// <summary>
        /// The full curried function; every partial application starts from it, and it is hidden
        /// from debugger views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>>> clo1;

        [DebuggerNonUserCode]
        internal PrintfFiveArgClosure(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>>> clo1)
        {
            this.clo1 = clo1;
        }

        /// <summary>
        /// Applies clo1 to the first string and wraps the remaining four-argument function in a new
        /// object, leaving clo1 untouched so this instance can be applied again with a different
        /// first string.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>> Invoke(string arg10)
        {
            global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>> bop = clo1.Invoke(arg10);
            return new PrintfFourArgClosure(bop);
        }
    }

    /// <summary>
    /// Last link of the chain: forwards the final int to clo4 and returns its string unchanged,
    /// adding no behaviour of its own.
    /// </summary>
    [Serializable]
    internal sealed class PrintfOneArgClosure : global::Microsoft.FSharp.Core.FSharpFunc<int, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, string> clo4;

        [DebuggerNonUserCode]
        internal PrintfOneArgClosure(FSharpFunc<int, string> clo4)
        {
            this.clo4 = clo4;
        }

        public override string Invoke(int arg40)
        {
            return clo4.Invoke(arg40);
        }
    }

    /// <summary>
    /// Takes the first of the two ints and hands the remaining one-argument function to
    /// PrintfOneArgClosure.
    /// </summary>
    [Serializable]
    internal sealed class PrintfTwoArgClosure : global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, FSharpFunc<int, string>> clo3;

        [DebuggerNonUserCode]
        internal PrintfTwoArgClosure(FSharpFunc<int, FSharpFunc<int, string>> clo3)
        {
            this.clo3 = clo3;
        }

        public override global::Microsoft.FSharp.Core.FSharpFunc<int, string> Invoke(int arg30)
        {
            global::Microsoft.FSharp.Core.FSharpFunc<int, string> bop = clo3.Invoke(arg30);
            return new PrintfOneArgClosure(bop);
        }
    }

    /// <summary>
    /// Takes the third string; the object it returns expects the two ints.
    /// </summary>
    [Serializable]
    internal sealed class PrintfThreeArgClosure : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>> clo2;

        [DebuggerNonUserCode]
        internal PrintfThreeArgClosure(FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>> clo2)
        {
            this.clo2 = clo2;
        }

        public override global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>> Invoke(string arg20)
        {
            global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>> bop = clo2.Invoke(arg20);
            return new PrintfTwoArgClosure(bop);
        }
    }

    /// <summary>
    /// Takes the second string. It is built by PrintfFiveArgClosure and builds
    /// PrintfThreeArgClosure, so the chain runs five, four, three, two, one regardless of the order
    /// the classes are declared in.
    /// </summary>
    [Serializable]
    internal sealed class PrintfFourArgClosure : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>> clo1;

        [DebuggerNonUserCode]
        internal PrintfFourArgClosure(FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>> clo1)
        {
            this.clo1 = clo1;
        }

        public override global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>> Invoke(string arg10)
        {
            global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>> bop = clo1.Invoke(arg10);
            return new PrintfThreeArgClosure(bop);
        }
    }

    /// <summary>
    /// Captures the card data, the accent and base stroke brushes and the root border, the four
    /// values ApplySelectionStroke is called with. Invoke has the PropertyChangedEventHandler
    /// signature so it can be bound as one.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class SelectionChangedHandler
    {
        public NodeCardData data;

        public Brush accentBr;

        public Brush baseStrokeBr;

        public Border root;

        public SelectionChangedHandler(NodeCardData data, Brush accentBr, Brush baseStrokeBr, Border root)
        {
            this.data = data;
            this.accentBr = accentBr;
            this.baseStrokeBr = baseStrokeBr;
            this.root = root;
        }

        /// <summary>
        /// Filters property changes before touching the border. A null PropertyName passes, since
        /// INotifyPropertyChanged uses it to mean any property may have changed. Otherwise the name
        /// must equal "IsSelected" under ordinal, case-sensitive comparison, so "isSelected" or
        /// "Name" returns at once.
        /// </summary>
        internal void Invoke(object _arg7, PropertyChangedEventArgs args)
        {
            string propertyName = args.PropertyName;
            // num is 1 when a name was given and 0 for null; only a given name other than
            // IsSelected reaches the early return.
            int num;
            if (propertyName != null)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            if (num != 0 && !string.Equals(args.PropertyName, "IsSelected"))
            {
                return;
            }

            // Border is a DispatcherObject and may only be changed on the thread that owns it,
            // while the notifier can raise PropertyChanged on another thread, so the calling
            // thread is checked first.
            if (root.Dispatcher.CheckAccess())
            {
                // On the owning thread the stroke is applied synchronously, before the code that
                // raised the event continues.
                NodeCardFactory.ApplySelectionStroke(data, accentBr, baseStrokeBr, root, null);
                return;
            }

            // From any other thread the work is queued with BeginInvoke and runs later on the UI
            // thread. The stroke therefore reflects the data as it is when the queued action runs,
            // not when the event was raised. The four captured values are passed to a
            // RefreshSelectionAction for the hop.
            root.Dispatcher.BeginInvoke(new Action(new RefreshSelectionAction(data, accentBr, baseStrokeBr, root).Invoke));
        }
    }

    /// <summary>
    /// Carries the same four values across the dispatcher hop so the queued Action can call
    /// ApplySelectionStroke with them.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class RefreshSelectionAction
    {
        public NodeCardData data;

        public Brush accentBr;

        public Brush baseStrokeBr;

        public Border root;

        public RefreshSelectionAction(NodeCardData data, Brush accentBr, Brush baseStrokeBr, Border root)
        {
            this.data = data;
            this.accentBr = accentBr;
            this.baseStrokeBr = baseStrokeBr;
            this.root = root;
        }

        /// <summary>
        /// Runs on the dispatcher thread when the queued operation executes; the property-name
        /// filter is not repeated here because it already passed before queuing.
        /// </summary>
        internal void Invoke()
        {
            NodeCardFactory.ApplySelectionStroke(data, accentBr, baseStrokeBr, root, null);
        }
    }

    /// <summary>
    /// Add function for an event wrapper over root.Loaded; returning null is how the F# unit value
    /// is represented.
    /// </summary>
    [Serializable]
    internal sealed class AddLoadedHandler : global::Microsoft.FSharp.Core.FSharpFunc<RoutedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public Border root;

        [DebuggerNonUserCode]
        internal AddLoadedHandler(Border root)
        {
            this.root = root;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(RoutedEventHandler eventDelegate)
        {
            root.Loaded += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Detaches the given delegate from root.Loaded. Removal matches by delegate equality, so it
    /// needs the same target and method that were added.
    /// </summary>
    [Serializable]
    internal sealed class RemoveLoadedHandler : global::Microsoft.FSharp.Core.FSharpFunc<RoutedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public Border root;

        [DebuggerNonUserCode]
        internal RemoveLoadedHandler(Border root)
        {
            this.root = root;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(RoutedEventHandler eventDelegate)
        {
            root.Loaded -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Adapts a curried F# callback, taking the sender and then the args, to the two-parameter
    /// RoutedEventHandler shape.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class LoadedCallbackInvoker
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback;

        public LoadedCallbackInvoker(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, RoutedEventArgs e)
        {
            // InvokeFast applies both arguments in one call instead of building an intermediate
            // one-argument function.
            FSharpFunc<object, RoutedEventArgs>.InvokeFast(callback, sender, e);
        }
    }

    /// <summary>
    /// Stateless, so one shared Instance serves every card. Each Invoke binds a fresh
    /// LoadedCallbackInvoker, so two calls with the same callback give delegates that do not
    /// compare equal for removal.
    /// </summary>
    [Serializable]
    internal sealed class LoadedHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>>, RoutedEventHandler>
    {
        internal static readonly LoadedHandlerFactory Instance = new LoadedHandlerFactory();

        [DebuggerNonUserCode]
        internal LoadedHandlerFactory()
        {
        }

        public override RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
        {
            return new RoutedEventHandler(new LoadedCallbackInvoker(callback).Invoke);
        }

    }

    /// <summary>
    /// Body of the card's Loaded handling. Holds the same four stroke values as
    /// SelectionChangedHandler plus the notifier and the shared handler cell.
    /// </summary>
    [Serializable]
    internal sealed class SubscribeOnLoaded : global::Microsoft.FSharp.Core.FSharpFunc<RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>
    {
        public NodeCardData data;

        public Brush accentBr;

        public Brush baseStrokeBr;

        public Border root;

        public INotifyPropertyChanged notifier;

        /// <summary>
        /// Mutable cell shared with UnsubscribeOnUnloaded. Both sides read whatever delegate it
        /// holds when they run, so subscribe and unsubscribe act on the same instance as long as
        /// the cell is not reassigned between them.
        /// </summary>
        public FSharpRef<PropertyChangedEventHandler> handler;

        [DebuggerNonUserCode]
        internal SubscribeOnLoaded(NodeCardData data, Brush accentBr, Brush baseStrokeBr, Border root, INotifyPropertyChanged notifier, FSharpRef<PropertyChangedEventHandler> handler)
        {
            this.data = data;
            this.accentBr = accentBr;
            this.baseStrokeBr = baseStrokeBr;
            this.root = root;
            this.notifier = notifier;
            this.handler = handler;
        }

        /// <summary>
        /// Attaches first, then applies the stroke once. The direct call covers a selection that
        /// changed while the card was not subscribed. Attaching first means a change raised in
        /// between is handled too, not lost.
        /// </summary>
        public override global::Microsoft.FSharp.Core.Unit Invoke(RoutedEventArgs _arg8)
        {
            // Builds the event wrapper over notifier.PropertyChanged on each Loaded; AddHandler
            // passes handler.contents to AddPropertyChangedOnLoad, which does the actual +=. Each
            // Loaded adds one subscription and each Unloaded removes one, so there is at most one
            // only while the two events alternate.
            global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(new AddPropertyChangedOnLoad(notifier), new RemovePropertyChangedOnLoad(notifier), PropertyChangedFactoryOnLoad.Instance)
                .AddHandler(handler.contents);
            NodeCardFactory.ApplySelectionStroke(data, accentBr, baseStrokeBr, root, null);
            return null;
        }
    }

    /// <summary>
    /// Add function of the Loaded-time wrapper; the notifier is fixed at construction, so the
    /// subscription goes to the notifier SubscribeOnLoaded was created with.
    /// </summary>
    [Serializable]
    internal sealed class AddPropertyChangedOnLoad : global::Microsoft.FSharp.Core.FSharpFunc<PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public INotifyPropertyChanged notifier;

        [DebuggerNonUserCode]
        internal AddPropertyChangedOnLoad(INotifyPropertyChanged notifier)
        {
            this.notifier = notifier;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            notifier.PropertyChanged += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Remove function paired with AddPropertyChangedOnLoad in the Loaded-time wrapper, completing
    /// the add and remove pair CreateEvent takes.
    /// </summary>
    [Serializable]
    internal sealed class RemovePropertyChangedOnLoad : global::Microsoft.FSharp.Core.FSharpFunc<PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public INotifyPropertyChanged notifier;

        [DebuggerNonUserCode]
        internal RemovePropertyChangedOnLoad(INotifyPropertyChanged notifier)
        {
            this.notifier = notifier;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            notifier.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Adapts a curried F# callback to PropertyChangedEventHandler, applying sender and args
    /// together via InvokeFast.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class PropertyChangedInvokerOnLoad
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

        public PropertyChangedInvokerOnLoad(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, PropertyChangedEventArgs e)
        {
            FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast(callback, sender, e);
        }
    }

    /// <summary>
    /// Shared stateless creator for the Loaded-time wrapper. It converts F# callbacks into
    /// delegates, while AddHandler is given a ready delegate and passes it straight to the add
    /// function.
    /// </summary>
    [Serializable]
    internal sealed class PropertyChangedFactoryOnLoad : global::Microsoft.FSharp.Core.FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        internal static readonly PropertyChangedFactoryOnLoad Instance = new PropertyChangedFactoryOnLoad();

        [DebuggerNonUserCode]
        internal PropertyChangedFactoryOnLoad()
        {
        }

        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            return new PropertyChangedEventHandler(new PropertyChangedInvokerOnLoad(callback).Invoke);
        }

    }

    /// <summary>
    /// Same add, remove and create arrangement as the Loaded objects above, but over root.Unloaded.
    /// </summary>
    [Serializable]
    internal sealed class AddUnloadedHandler : global::Microsoft.FSharp.Core.FSharpFunc<RoutedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public Border root;

        [DebuggerNonUserCode]
        internal AddUnloadedHandler(Border root)
        {
            this.root = root;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(RoutedEventHandler eventDelegate)
        {
            root.Unloaded += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Detaches from root.Unloaded; like every removal here it needs the very delegate that was
    /// added.
    /// </summary>
    [Serializable]
    internal sealed class RemoveUnloadedHandler : global::Microsoft.FSharp.Core.FSharpFunc<RoutedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public Border root;

        [DebuggerNonUserCode]
        internal RemoveUnloadedHandler(Border root)
        {
            this.root = root;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(RoutedEventHandler eventDelegate)
        {
            root.Unloaded -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Adapts a curried F# callback to RoutedEventHandler for the Unloaded event, applying both
    /// arguments at once.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class UnloadedCallbackInvoker
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback;

        public UnloadedCallbackInvoker(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, RoutedEventArgs e)
        {
            FSharpFunc<object, RoutedEventArgs>.InvokeFast(callback, sender, e);
        }
    }

    /// <summary>
    /// One shared instance; each Invoke wraps the callback in a new UnloadedCallbackInvoker.
    /// </summary>
    [Serializable]
    internal sealed class UnloadedHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>>, RoutedEventHandler>
    {
        internal static readonly UnloadedHandlerFactory Instance = new UnloadedHandlerFactory();

        [DebuggerNonUserCode]
        internal UnloadedHandlerFactory()
        {
        }

        public override RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
        {
            return new RoutedEventHandler(new UnloadedCallbackInvoker(callback).Invoke);
        }

    }

    /// <summary>
    /// Unloaded-time counterpart of SubscribeOnLoaded. It needs no brushes or border because it
    /// only detaches, and it leaves the stroke as last applied.
    /// </summary>
    [Serializable]
    internal sealed class UnsubscribeOnUnloaded : global::Microsoft.FSharp.Core.FSharpFunc<RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>
    {
        public INotifyPropertyChanged notifier;

        public FSharpRef<PropertyChangedEventHandler> handler;

        [DebuggerNonUserCode]
        internal UnsubscribeOnUnloaded(INotifyPropertyChanged notifier, FSharpRef<PropertyChangedEventHandler> handler)
        {
            this.notifier = notifier;
            this.handler = handler;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(RoutedEventArgs _arg9)
        {
            // Reads handler.contents at unload time and removes that delegate. The wrapper uses
            // its own OnUnload add, remove and create objects, and RemoveHandler forwards the
            // delegate to RemovePropertyChangedOnUnload for the -=.
            global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(new AddPropertyChangedOnUnload(notifier), new RemovePropertyChangedOnUnload(notifier), PropertyChangedFactoryOnUnload.Instance)
                .RemoveHandler(handler.contents);
            return null;
        }
    }

    /// <summary>
    /// Add function of the Unloaded-time wrapper; it behaves exactly like AddPropertyChangedOnLoad.
    /// </summary>
    [Serializable]
    internal sealed class AddPropertyChangedOnUnload : global::Microsoft.FSharp.Core.FSharpFunc<PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public INotifyPropertyChanged notifier;

        [DebuggerNonUserCode]
        internal AddPropertyChangedOnUnload(INotifyPropertyChanged notifier)
        {
            this.notifier = notifier;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            notifier.PropertyChanged += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Performs the -= on notifier.PropertyChanged on behalf of UnsubscribeOnUnloaded.
    /// </summary>
    [Serializable]
    internal sealed class RemovePropertyChangedOnUnload : global::Microsoft.FSharp.Core.FSharpFunc<PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit>
    {
        public INotifyPropertyChanged notifier;

        [DebuggerNonUserCode]
        internal RemovePropertyChangedOnUnload(INotifyPropertyChanged notifier)
        {
            this.notifier = notifier;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            notifier.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Adapts a curried F# callback to PropertyChangedEventHandler for the Unloaded-time wrapper.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class PropertyChangedInvokerOnUnload
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

        public PropertyChangedInvokerOnUnload(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, PropertyChangedEventArgs e)
        {
            FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast(callback, sender, e);
        }
    }

    /// <summary>
    /// One shared stateless instance; each Invoke wraps the callback in a new
    /// PropertyChangedInvokerOnUnload.
    /// </summary>
    [Serializable]
    internal sealed class PropertyChangedFactoryOnUnload : global::Microsoft.FSharp.Core.FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        internal static readonly PropertyChangedFactoryOnUnload Instance = new PropertyChangedFactoryOnUnload();

        [DebuggerNonUserCode]
        internal PropertyChangedFactoryOnUnload()
        {
        }

        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            return new PropertyChangedEventHandler(new PropertyChangedInvokerOnUnload(callback).Invoke);
        }

    }

    [Serializable]
    internal sealed partial class BackEdgeHighlightHandler : global::Microsoft.FSharp.Core.FSharpFunc<Tuple<string, FSharpOption<string>>, global::Microsoft.FSharp.Core.Unit>
    {
        /// <summary>
        /// Holds the card data and root border together with a list of rows, each a Panel with two
        /// strings, plus a brush and a drop-shadow effect. As a function it takes a string paired
        /// with an optional string and returns unit.
        /// </summary>
        public NodeCardData data;

        public Border root;

        /// <summary>
        /// Kept by reference, so rows added to or removed from the list after construction are
        /// visible to this handler.
        /// </summary>
        public List<Tuple<Panel, string, string>> backEdgeRows;

        public Brush rowFlashBrush;

        /// <summary>
        /// A single DropShadowEffect instance held here rather than created per use.
        /// </summary>
        public DropShadowEffect pulseEffect;

        [DebuggerNonUserCode]
        internal BackEdgeHighlightHandler(NodeCardData data, Border root, List<Tuple<Panel, string, string>> backEdgeRows, Brush rowFlashBrush, DropShadowEffect pulseEffect)
        {
            this.data = data;
            this.root = root;
            this.backEdgeRows = backEdgeRows;
            this.rowFlashBrush = rowFlashBrush;
            this.pulseEffect = pulseEffect;
        }
    }
}
