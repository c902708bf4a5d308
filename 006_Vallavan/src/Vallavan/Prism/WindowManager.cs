/*
 * Lists the windows that are still alive among the weak references it keeps in refs.
 */
namespace Vallavan.Prism;

using global::Vallavan.Basis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Windows;

[Serializable]
public class WindowManager
{
    internal FSharpList<WeakWindowRef> refs;

    /// <summary>
    /// Recomputed on each read by mapping every reference to its Resource option and passing those
    /// options through Seq.require.
    /// </summary>
    public FSharpList<Window> WindowsAlive =>
        SeqModule.ToList(
            Seq.require<Window>(
                (IEnumerable<FSharpOption<Window>>)ListModule.Map(
                    FSharpFunc<WeakWindowRef, FSharpOption<Window>>.FromConverter(r => r.Resource),
                    refs)));
}
