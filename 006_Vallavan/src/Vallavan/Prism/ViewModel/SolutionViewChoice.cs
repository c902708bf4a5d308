/*
 * Defines the three solution view choices as an int-backed enum with explicit values 0, 1 and 2,
 * so stored or cast numbers map to General, Discovery and CodeGraph in that order.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Nito.AsyncEx.Synchronous;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using op_BarBarBar = Microsoft.FSharp.Collections.ListModule;

namespace Vallavan.Prism.ViewModel
{
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public enum SolutionViewChoice : int
  {
    General = 0,
    Discovery = 1,
    CodeGraph = 2,
  }
}
