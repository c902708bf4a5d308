/*
 * Defines immutable view-model values for a laid-out line. Offered is a two-case union: Fixed
 * carries a PieceOffer and From carries a DependencyObject. Piece pairs a PieceShape with two
 * doubles and an Offered, and LinePieces bundles a Piece array with a width, a laidFor flag and a
 * WPF Drawing. Every field is set by a constructor or factory and never changed afterwards, so
 * data flows one way: an Offered goes into a Piece, and Pieces go into a LinePieces. None of these
 * types allows F# structural equality or comparison, and each prints itself through F#'s %A
 * formatter.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Callers build cases with NewFixed or NewFrom and tell them apart with IsFixed, IsFrom, Tag or a
/// type test on the nested classes. The internal constructor keeps any further derivation inside
/// this assembly.
/// </summary>
[Serializable]
[Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
[Microsoft.FSharp.Core.NoEqualityAttribute()]
[Microsoft.FSharp.Core.NoComparisonAttribute()]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)33))]
internal abstract class Offered {
  /// <summary>
  /// DynamicDependency tells the trimmer to keep the fields, properties and nested types of
  /// Offered. Without it, %A printing, which relies on reflection, could lose sight of the case
  /// classes and their Item values in a trimmed build.
  /// </summary>
  [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Offered))]
  [DebuggerNonUserCode()]
  internal Offered() {
  }
  
  /// <summary>
  /// Each call returns a new Fixed instance. Equality is disabled, so two Fixed values built from
  /// the same offer can only be compared by reference.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)8), 0)]
  [DebuggerNonUserCode()]
  internal static Offered NewFixed(PieceOffer item) { return new Offered.Fixed(item); }
  
  [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode()]
  internal bool IsFixed {
    [DebuggerNonUserCode()]
    get { return this is Offered.Fixed; }
  }
  
  /// <summary>
  /// Stores the given DependencyObject reference itself, not a copy, so the From case and the
  /// caller share one object.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)8), 1)]
  [DebuggerNonUserCode()]
  internal static Offered NewFrom(System.Windows.DependencyObject item) { return new Offered.From(item); }
  
  [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode()]
  internal bool IsFrom {
    [DebuggerNonUserCode()]
    get { return this is Offered.From; }
  }
  
  /// <summary>
  /// Tag is 1 for From. Any other instance, which with the two nested cases means Fixed, reports 0,
  /// matching the case indices 0 and 1 in the factories' CompilationMapping attributes.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode()]
  internal int Tag {
    [DebuggerNonUserCode()]
    get {
      {
        if (this is Offered.From) {
          return 1;
        } else {
          return 0;
        }
      }
    }
  }
  
  /// <summary>
  /// Supplies the text that the DebuggerDisplay attributes on Offered and its cases show. It uses a
  /// %A specifier with width and precision flags, not the plain %+A of ToString.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName(), DebuggerNonUserCode()]
  internal object __DebugDisplay() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Offered,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Offered,string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this); }
  
  /// <summary>
  /// The + flag in %+A makes the printout include non-public members, so the case name and its Item
  /// both appear even though they are internal.
  /// </summary>
  public override string ToString() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Offered,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Offered,string>, Microsoft.FSharp.Core.Unit, string, string, Offered>("%+A")).Invoke(this); }
  
  /// <summary>
  /// Case 0 holds a PieceOffer set once by the constructor. DebuggerTypeProxy makes the debugger
  /// show FixedDebugView in place of the hidden raw field.
  /// </summary>
  [Serializable()]
  [System.Runtime.CompilerServices.SpecialName()]
  [DebuggerTypeProxy(typeof(Offered.FixedDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  internal sealed class Fixed : Offered {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PieceOffer item;
    
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Offered))]
    [DebuggerNonUserCode()]
    internal Fixed(PieceOffer item) {
      this.item = item;
    }
    
    [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 0, 0)]
    [DebuggerNonUserCode()]
    internal PieceOffer Item { [DebuggerNonUserCode()]
      get { return this.item; } }
  }
  
  /// <summary>
  /// Case 1 holds a DependencyObject reference, shown in the debugger through FromDebugView in the
  /// same way Fixed uses its proxy.
  /// </summary>
  [Serializable()]
  [System.Runtime.CompilerServices.SpecialName()]
  [DebuggerTypeProxy(typeof(Offered.FromDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  internal sealed class From : Offered {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly System.Windows.DependencyObject item;
    
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Offered))]
    [DebuggerNonUserCode()]
    internal From(System.Windows.DependencyObject item) {
      this.item = item;
    }
    
    [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 1, 0)]
    [DebuggerNonUserCode()]
    internal System.Windows.DependencyObject Item { [DebuggerNonUserCode()]
      get { return this.item; } }
  }
  
  /// <summary>
  /// Used only by the debugger: it reads the case's field directly so the watch window lists a
  /// single Item row.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal sealed class FixedDebugView {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Offered.Fixed _obj;
    
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Offered))]
    [DebuggerNonUserCode()]
    public FixedDebugView(Offered.Fixed obj) {
      this._obj = obj;
    }
    
    [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 0, 0)]
    [DebuggerNonUserCode()]
    public PieceOffer Item { [DebuggerNonUserCode()]
      get { return this._obj.item; } }
  }
  
  /// <summary>
  /// Mirrors FixedDebugView for the From case, exposing its DependencyObject as Item.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal sealed class FromDebugView {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Offered.From _obj;
    
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Offered))]
    [DebuggerNonUserCode()]
    public FromDebugView(Offered.From obj) {
      this._obj = obj;
    }
    
    [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 1, 0)]
    [DebuggerNonUserCode()]
    public System.Windows.DependencyObject Item { [DebuggerNonUserCode()]
      get { return this._obj.item; } }
  }
}

/// <summary>
/// Four read-only values fixed at construction. No F# equality or comparison exists for it, so F#
/// code cannot use = or compare on two Pieces.
/// </summary>
[Serializable()]
[Microsoft.FSharp.Core.NoEqualityAttribute()]
[Microsoft.FSharp.Core.NoComparisonAttribute()]
[Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)34))]
internal sealed class Piece {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly PieceShape shape;
  
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly double x;
  
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly double width;
  
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly Offered offer;
  
  [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Piece))]
  internal Piece(PieceShape shape, double x, double width, Offered offer) {
    this.shape = shape;
    this.x = x;
    this.width = width;
    this.offer = offer;
  }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 0)]
  internal PieceShape Shape { [DebuggerNonUserCode()]
    get { return this.shape; } }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 1)]
  internal double X { [DebuggerNonUserCode()]
    get { return this.x; } }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 2)]
  internal double Width { [DebuggerNonUserCode()]
    get { return this.width; } }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 3)]
  internal Offered Offer { [DebuggerNonUserCode()]
    get { return this.offer; } }
  
  /// <summary>
  /// %+A prints the four fields in declaration order and nests the structured print of the Offered
  /// case.
  /// </summary>
  public override string ToString() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Piece,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Piece,string>, Microsoft.FSharp.Core.Unit, string, string, Piece>("%+A")).Invoke(this); }
}

/// <summary>
/// Groups a line's pieces with a width, a laidFor flag and a Drawing. The constructor does not
/// compare width with the pieces' widths or the drawing's bounds.
/// </summary>
[Serializable()]
[Microsoft.FSharp.Core.NoEqualityAttribute()]
[Microsoft.FSharp.Core.NoComparisonAttribute()]
[Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)34))]
internal sealed class LinePieces {
  /// <summary>
  /// The field is readonly but the array is not. Pieces hands out this same array, so writing into
  /// it changes what every holder of this LinePieces sees.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly Piece[] pieces;
  
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly double width;
  
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly bool laidFor;
  
  /// <summary>
  /// A WPF Drawing is a Freezable, so an unfrozen one stays bound to the thread that created it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly System.Windows.Media.Drawing drawing;
  
  [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(LinePieces))]
  internal LinePieces(Piece[] pieces, double width, bool laidFor, System.Windows.Media.Drawing drawing) {
    this.pieces = pieces;
    this.width = width;
    this.laidFor = laidFor;
    this.drawing = drawing;
  }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 0)]
  internal Piece[] Pieces { [DebuggerNonUserCode()]
    get { return this.pieces; } }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 1)]
  internal double Width { [DebuggerNonUserCode()]
    get { return this.width; } }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 2)]
  internal bool LaidFor { [DebuggerNonUserCode()]
    get { return this.laidFor; } }
  
  [Microsoft.FSharp.Core.CompilationMappingAttribute(((Microsoft.FSharp.Core.SourceConstructFlags)4), 3)]
  internal System.Windows.Media.Drawing Drawing { [DebuggerNonUserCode()]
    get { return this.drawing; } }
  
  /// <summary>
  /// %+A walks into the Piece array and the Drawing, so the length of the output grows with the
  /// number of pieces.
  /// </summary>
  public override string ToString() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<LinePieces,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<LinePieces,string>, Microsoft.FSharp.Core.Unit, string, string, LinePieces>("%+A")).Invoke(this); }
}
