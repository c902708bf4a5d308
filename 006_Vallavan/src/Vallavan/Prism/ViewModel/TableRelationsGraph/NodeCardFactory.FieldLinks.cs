using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph {
  public static partial class NodeCardFactory {
    public sealed partial class NodeCardData {
      /// <summary>
      /// Keeps all public and non-public fields and properties of this type from being trimmed,
      /// because ToString formats the record through reflection with "%+A".
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.NodeCardData) )]
      public NodeCardData(string id, string name, string kindLabel, string subtitle, global::System.Windows.Media.Color kindAccent, int inUnexplored, int outUnexplored, bool isOrigin, bool isContext, bool isHistoric, bool showCounters, bool showKindChip, FSharpFunc<global::Vallavan.Prism.ViewModel.GraphControl.DirectionChoice, Unit> onExplore, FSharpFunc<Unit, bool> isSelected, FSharpFunc<bool, Unit> toggleSelection, FSharpOption<global::System.ComponentModel.INotifyPropertyChanged> selectionNotifier, FSharpList<global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.RelatedFieldRow> relatedFields, FSharpFunc<global::System.Tuple<string, string, FSharpOption<string>>, Unit> onNavigateToNode, FSharpOption<global::Microsoft.FSharp.Control.IEvent<global::Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<string, FSharpOption<string>>>, global::System.Tuple<string, FSharpOption<string>>>> highlightBackEdgesNotifier, bool isCollapsed, FSharpFunc<Unit, Unit> onToggleCollapsed) {
        this.id = id;
        this.name = name;
        this.kindLabel = kindLabel;
        this.subtitle = subtitle;
        this.kindAccent = kindAccent;
        this.inUnexplored = inUnexplored;
        this.outUnexplored = outUnexplored;
        this.isOrigin = isOrigin;
        this.isContext = isContext;
        this.isHistoric = isHistoric;
        this.showCounters = showCounters;
        this.showKindChip = showKindChip;
        this.onExplore = onExplore;
        this.isSelected = isSelected;
        this.toggleSelection = toggleSelection;
        this.selectionNotifier = selectionNotifier;
        this.relatedFields = relatedFields;
        this.onNavigateToNode = onNavigateToNode;
        this.highlightBackEdgesNotifier = highlightBackEdgesNotifier;
        this.isCollapsed = isCollapsed;
        this.onToggleCollapsed = onToggleCollapsed;
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13 )]
      public FSharpFunc<Unit, bool> IsSelected {
        get {
          return isSelected;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14 )]
      public FSharpFunc<bool, Unit> ToggleSelection {
        get {
          return toggleSelection;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15 )]
      public FSharpOption<global::System.ComponentModel.INotifyPropertyChanged> SelectionNotifier {
        get {
          return selectionNotifier;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 16 )]
      public FSharpList<global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.RelatedFieldRow> RelatedFields {
        get {
          return relatedFields;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 17 )]
      public FSharpFunc<global::System.Tuple<string, string, FSharpOption<string>>, Unit> OnNavigateToNode {
        get {
          return onNavigateToNode;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 18 )]
      public FSharpOption<global::Microsoft.FSharp.Control.IEvent<global::Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<string, FSharpOption<string>>>, global::System.Tuple<string, FSharpOption<string>>>> HighlightBackEdgesNotifier {
        get {
          return highlightBackEdgesNotifier;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 19 )]
      public bool IsCollapsed { 
        get {
          return isCollapsed;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCode, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 20 )]
      public FSharpFunc<Unit, Unit> OnToggleCollapsed {
        get {
          return onToggleCollapsed;
        }
      }
      public override string ToString() {
        // "%+A" prints every field by reflection, including the function values and the related
        // field list, so the output can be long and is meant for debugging rather than display.
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NodeCardData, string>>((global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.NodeCardData, string>, Unit, string, string>) new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.NodeCardData, string>, Unit, string, string, global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.NodeCardData>("%+A" )).Invoke(this);
      }
    }

    [global::System.Serializable]
    internal sealed class FormatArgClosureA : FSharpFunc<string, string> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, string> rest;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatArgClosureA(FSharpFunc<string, string> rest) {
        this.rest = rest;
      }
      /// <summary>
      /// Forwards the second string to the function already applied to the first, so the
      /// two-argument formatter runs only once both strings are given.
      /// </summary>
      public override string Invoke(string second) {
        return this.rest.Invoke(second);
      }
    }
    
    [global::System.Serializable]
    internal sealed class FormatClosureA : FSharpFunc<string, FSharpFunc<string, string>> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, FSharpFunc<string, string>> format;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatClosureA(FSharpFunc<string, FSharpFunc<string, string>> format) {
        this.format = format;
      }
      /// <summary>
      /// Applies the first string now and wraps the remaining one-argument function, keeping the
      /// curried shape FSharpFunc&lt;string, FSharpFunc&lt;string, string&gt;&gt;.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string first) {
        FSharpFunc<string, string> rest = this.format.Invoke(first);
        return new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.FormatArgClosureA(rest);
      }
    }
    
    [global::System.Serializable]
    internal sealed class FormatArgClosureB : FSharpFunc<string, string> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, string> rest;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatArgClosureB(FSharpFunc<string, string> rest) {
        this.rest = rest;
      }
      public override string Invoke(string second) {
        return this.rest.Invoke(second);
      }
    }
    
    [global::System.Serializable]
    internal sealed class FormatClosureB : FSharpFunc<string, FSharpFunc<string, string>> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, FSharpFunc<string, string>> format;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatClosureB(FSharpFunc<string, FSharpFunc<string, string>> format) {
        this.format = format;
      }
      /// <summary>
      /// Same two-step currying as FormatClosureA: the first string is applied here and the second
      /// through FormatArgClosureB.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string first) {
        FSharpFunc<string, string> rest = this.format.Invoke(first);
        return new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.FormatArgClosureB(rest);
      }
    }
    
    [global::System.Serializable]
    internal sealed class FormatArgClosureC : FSharpFunc<string, string> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, string> rest;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatArgClosureC(FSharpFunc<string, string> rest) {
        this.rest = rest;
      }
      public override string Invoke(string second) {
        return this.rest.Invoke(second);
      }
    }
    
    [global::System.Serializable]
    internal sealed class FormatClosureC : FSharpFunc<string, FSharpFunc<string, string>> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, FSharpFunc<string, string>> format;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatClosureC(FSharpFunc<string, FSharpFunc<string, string>> format) {
        this.format = format;
      }
      /// <summary>
      /// Same two-step currying: the first string is applied here and FormatArgClosureC takes the
      /// second.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string first) {
        FSharpFunc<string, string> rest = this.format.Invoke(first);
        return new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.FormatArgClosureC(rest);
      }
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkAddMouseDown : FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkAddMouseDown(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate) {
        // Adds the given delegate to MouseLeftButtonDown; it is paired with
        // FieldLinkRemoveMouseDown, which needs the same delegate instance to detach it.
        this.tb.MouseLeftButtonDown += eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkRemoveMouseDown : FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkRemoveMouseDown(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate) {
        // Removal from a WPF event only succeeds for the same delegate instance that was added, so
        // the handler built by MouseButtonHandlerFactory has to be kept and passed here unchanged.
        this.tb.MouseLeftButtonDown -= eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName, global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto ), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure )]
    internal sealed class MouseButtonCallbackInvoker {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Unit>> callback;
      public MouseButtonCallbackInvoker(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.Windows.Input.MouseButtonEventArgs e) {
        // InvokeFast applies both curried arguments at once, calling callback(sender)(e) without
        // allocating the partial function for sender.
        FSharpFunc<object, global::System.Windows.Input.MouseButtonEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    
#if OTHER_VERSION // another version of MouseButtonHandlerFactory; the built copy is in NodeCardFactory.ButtonHandlers.cs
    [global::System.Serializable]
    internal sealed class MouseButtonHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Unit>>, global::System.Windows.Input.MouseButtonEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal MouseButtonHandlerFactory() {
      }
      public override global::System.Windows.Input.MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Unit>> callback) {
        // Each call wraps the curried callback in a new invoker, so two calls with the same
        // callback give delegates that are not equal; keep the returned delegate if it must be
        // removed later.
        return new global::System.Windows.Input.MouseButtonEventHandler(new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseButtonCallbackInvoker(callback).Invoke);
      }
      /// <summary>
      /// One shared stateless instance is enough, because each Invoke creates a new invoker for its
      /// callback.
      /// </summary>
      internal static readonly global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseButtonHandlerFactory Instance = new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseButtonHandlerFactory();
    }
#endif
    
    [global::System.Serializable]
    internal sealed class FieldLinkClick : FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Unit> {
      public global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.NodeCardData data;
      public global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.FieldNavTarget nav;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkClick(global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.NodeCardData data, global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.FieldNavTarget nav) {
        this.data = data;
        this.nav = nav;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseButtonEventArgs e) {
        // Marks the click handled before navigating so the same left-button press does not bubble
        // up to the card's own MouseLeftButtonDown handler on the enclosing Border.
        e.Handled = true;
        // Passes (target node id, this card's name, optional target field) to the navigation
        // callback; the middle item is always the card's own name, so the receiver learns which
        // card the jump started from.
        return this.data.OnNavigateToNode.Invoke(new Tuple<string, string, FSharpOption<string>>(this.nav.TargetTable, this.data.Name, this.nav.RelatedField));
      }
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkAddMouseEnter : FSharpFunc<global::System.Windows.Input.MouseEventHandler, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkAddMouseEnter(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseEventHandler eventDelegate) {
        // Attaches the hover-in handler; to remove it, the same delegate instance must go to
        // FieldLinkRemoveMouseEnter.
        this.tb.MouseEnter += eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkRemoveMouseEnter : FSharpFunc<global::System.Windows.Input.MouseEventHandler, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkRemoveMouseEnter(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseEventHandler eventDelegate) {
        this.tb.MouseEnter -= eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName, global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto ), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure )]
    internal sealed class MouseEnterCallbackInvoker {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>> callback;
      public MouseEnterCallbackInvoker(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.Windows.Input.MouseEventArgs e) {
        FSharpFunc<object, global::System.Windows.Input.MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    
    [global::System.Serializable]
    internal sealed class MouseEnterHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>>, global::System.Windows.Input.MouseEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal MouseEnterHandlerFactory() {
      }
      public override global::System.Windows.Input.MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>> callback) {
        return new global::System.Windows.Input.MouseEventHandler(new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseEnterCallbackInvoker(callback).Invoke);
      }
      internal static readonly global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseEnterHandlerFactory Instance = new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseEnterHandlerFactory();
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkHoverIn : FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkHoverIn(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseEventArgs args) {
        // Dims the field link to 0.8 opacity while the pointer is over it; FieldLinkHoverOut puts
        // it back to 1.0, so those two values must change together.
        this.tb.Opacity = 0.8;
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkAddMouseLeave : FSharpFunc<global::System.Windows.Input.MouseEventHandler, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkAddMouseLeave(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseEventHandler eventDelegate) {
        // Attaches the hover-out handler; to remove it, the same delegate instance must go to
        // FieldLinkRemoveMouseLeave.
        this.tb.MouseLeave += eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkRemoveMouseLeave : FSharpFunc<global::System.Windows.Input.MouseEventHandler, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkRemoveMouseLeave(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseEventHandler eventDelegate) {
        this.tb.MouseLeave -= eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName, global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto ), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure )]
    internal sealed class MouseLeaveCallbackInvoker {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>> callback;
      public MouseLeaveCallbackInvoker(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.Windows.Input.MouseEventArgs e) {
        FSharpFunc<object, global::System.Windows.Input.MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
    
    [global::System.Serializable]
    internal sealed class MouseLeaveHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>>, global::System.Windows.Input.MouseEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal MouseLeaveHandlerFactory() {
      }
      public override global::System.Windows.Input.MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit>> callback) {
        return new global::System.Windows.Input.MouseEventHandler(new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseLeaveCallbackInvoker(callback).Invoke);
      }
      internal static readonly global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseLeaveHandlerFactory Instance = new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.MouseLeaveHandlerFactory();
    }
    
    [global::System.Serializable]
    internal sealed class FieldLinkHoverOut : FSharpFunc<global::System.Windows.Input.MouseEventArgs, Unit> {
      public global::System.Windows.Controls.TextBlock tb;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FieldLinkHoverOut(global::System.Windows.Controls.TextBlock tb) {
        this.tb = tb;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseEventArgs args) {
        // Restores full opacity set down to 0.8 by FieldLinkHoverIn; MouseLeave is not raised if
        // the element is removed while hovered, so the dimmed value can stay on a reused
        // TextBlock.
        this.tb.Opacity = 1.0 ;
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class FormatArgClosureD : FSharpFunc<string, string> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, string> rest;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatArgClosureD(FSharpFunc<string, string> rest) {
        this.rest = rest;
      }
      public override string Invoke(string second) {
        return this.rest.Invoke(second);
      }
    }
    
    [global::System.Serializable]
    internal sealed class FormatClosureD : FSharpFunc<string, FSharpFunc<string, string>> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<string, FSharpFunc<string, string>> format;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FormatClosureD(FSharpFunc<string, FSharpFunc<string, string>> format) {
        this.format = format;
      }
      /// <summary>
      /// Same two-step currying: the first string is applied here and FormatArgClosureD takes the
      /// second.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string first) {
        FSharpFunc<string, string> rest = this.format.Invoke(first);
        return new global::Vallavan.Prism.ViewModel.TableRelationsGraph.NodeCardFactory.FormatArgClosureD(rest);
      }
    }
    
    [global::System.Serializable]
    internal sealed class HostAddMouseDown : FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, Unit> {
      public global::System.Windows.Controls.Border host;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HostAddMouseDown(global::System.Windows.Controls.Border host) {
        this.host = host;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate) {
        // Attaches to the card's Border rather than to a field link; a field link click sets
        // Handled, so it does not reach this handler too.
        this.host.MouseLeftButtonDown += eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable]
    internal sealed class HostRemoveMouseDown : FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, Unit> {
      public global::System.Windows.Controls.Border host;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HostRemoveMouseDown(global::System.Windows.Controls.Border host) {
        this.host = host;
      }
      public override Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate) {
        // Detaching needs the same delegate instance that HostAddMouseDown attached, or the
        // handler stays on the Border.
        this.host.MouseLeftButtonDown -= eventDelegate;
        return null;
      }
    }
    
    [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName, global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto ), global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure )]
    internal sealed class HostMouseButtonCallbackInvoker {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never )]
      public FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Unit>> callback;
      public HostMouseButtonCallbackInvoker(FSharpFunc<object, FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.Windows.Input.MouseButtonEventArgs e) {
        // Same curried call as MouseButtonCallbackInvoker, kept as a separate closure type for the
        // Border handler.
        FSharpFunc<object, global::System.Windows.Input.MouseButtonEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }
  }
}
