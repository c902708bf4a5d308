/*
 * Wraps an F# unit function in a small object whose parameterless Invoke applies it and returns
 * its T result, so it can be bound where a no-argument method is expected. FuncThunk and
 * ValueFuncThunk are identical apart from their names.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Vallavan.Prism.Closures
{
    [CompilerGenerated]
    internal static class ThunkClosures
    {
        [CompilerGenerated]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class FuncThunk<T>
        {
            public FSharpFunc<Unit, T> action;

            public FuncThunk(FSharpFunc<Unit, T> action)
            {
                this.action = action;
            }

            internal T Invoke()
            {
                // Compiled F# represents the single unit value as null, so passing null is how a
                // unit function is applied.
                return action.Invoke((Unit) null);
            }
        }

        [CompilerGenerated]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ValueFuncThunk<T>
        {
            public FSharpFunc<Unit, T> action;

            public ValueFuncThunk(FSharpFunc<Unit, T> action)
            {
                this.action = action;
            }

            internal T Invoke()
            {
                return action.Invoke((Unit) null);
            }
        }
    }
}
