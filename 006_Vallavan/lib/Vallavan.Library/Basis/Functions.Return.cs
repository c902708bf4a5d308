using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Small function values the app's code passes where a continuation is asked for.</summary>
public static class Functions
{
    /// <summary>A function that returns the value, as a completed task, whatever it is given.</summary>
    public static FSharpFunc<Unit, Task<T>> @return<T>(T value) =>
        FSharpFunc<Unit, Task<T>>.FromConverter(_ => Task.FromResult(value));
}
