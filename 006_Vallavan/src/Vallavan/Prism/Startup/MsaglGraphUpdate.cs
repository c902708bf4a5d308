/*
 * Supplies two stateless, shared function objects for F#-style callers: one returns a brand-new
 * empty MSAGL drawing graph on every call, and the other accepts any exception and swallows it.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

using Microsoft.FSharp.Quotations;
namespace Vallavan.Prism.Startup {
  internal static class MsaglGraphUpdate
  {
    [global::System.Serializable]
    internal sealed class CreateEmptyGraph : FSharpFunc<Unit, Microsoft.Msagl.Drawing.Graph>
    {
      [DebuggerNonUserCode]
      internal CreateEmptyGraph()
      {
      }

      public override Microsoft.Msagl.Drawing.Graph Invoke(Unit unitVar0)
      {
        return new Microsoft.Msagl.Drawing.Graph();
      }

      internal static readonly MsaglGraphUpdate.CreateEmptyGraph Instance = new MsaglGraphUpdate.CreateEmptyGraph();
    }

    [global::System.Serializable]
    internal sealed class IgnoreException : FSharpFunc<Exception, Unit>
    {
      [DebuggerNonUserCode]
      internal IgnoreException()
      {
      }

      public override Unit Invoke(Exception _arg1)
      {
        // A null result is the F# unit value here, so the exception is neither rethrown nor
        // recorded.
        return null;
      }

      internal static readonly MsaglGraphUpdate.IgnoreException Instance = new MsaglGraphUpdate.IgnoreException();
    }
  }
}
