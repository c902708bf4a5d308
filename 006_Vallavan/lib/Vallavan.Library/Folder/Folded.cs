using Microsoft.FSharp.Core;

namespace Vallavan.Folder;

/// <summary>
/// What a fold over the syntax gave for one node: the node folded and the result of folding it.
/// The combiners of a fold receive the folded children as Folded values and read their Result.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class Folded<TSource, TResult>
{
    public Folded(TSource source, TResult result)
    {
        this.Source = source;
        this.Result = result;
    }

    public TSource Source { get; }

    public TResult Result { get; }

    public override string ToString() => $"{this.Source} => {this.Result}";
}
