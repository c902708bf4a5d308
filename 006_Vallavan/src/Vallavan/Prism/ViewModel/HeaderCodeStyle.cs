/*
 * Holds a brush and font weight pair for each header punctuation mark and for hint names, with no
 * logic of its own.
 */
using static Vallavan.Semantics.SemanticAnalysis;
using Microsoft.FSharp.Core;
using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using op_BarBarBar = Microsoft.FSharp.Collections.ListModule;

namespace Vallavan.Prism.ViewModel
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed class HeaderCodeStyle
  {
    /// <summary>
    /// InlineCollectionExtensions.ApplyStyle reads each pair through CodeStyle.headerStyles for the
    /// matching Header_ key, setting Foreground and FontWeight together.
    /// </summary>
    internal SolidColorBrush separatorForeground;
    internal FontWeight separatorFontWeight;
    internal SolidColorBrush semicolonForeground;
    internal FontWeight semicolonFontWeight;
    internal SolidColorBrush colonForeground;
    internal FontWeight colonFontWeight;
    internal SolidColorBrush commaForeground;
    internal FontWeight commaFontWeight;
    internal SolidColorBrush hintNameForeground;
    internal FontWeight hintNameFontWeight;
  }
}
