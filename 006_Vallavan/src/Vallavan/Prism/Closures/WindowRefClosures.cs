/*
 * A stateless F# function, used through one shared Instance, that maps a WeakWindowRef to its
 * Resource, an optional Window.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Vallavan.Prism.Closures
{
  [CompilerGenerated]
  internal static class WindowRefClosures
  {
    [CompilerGenerated]
    [Serializable]
		internal sealed class WindowOfRef : FSharpFunc<WeakWindowRef, FSharpOption<Window>>
    {
			[DebuggerNonUserCode]
			internal WindowOfRef() { }

			public override FSharpOption<Window> Invoke(WeakWindowRef wwr)
			{
				// Resource is returned as it is, with no check and no copy.
				return wwr.Resource;
			}

      internal static readonly WindowRefClosures.WindowOfRef Instance = new WindowRefClosures.WindowOfRef();
    }
  }
}
