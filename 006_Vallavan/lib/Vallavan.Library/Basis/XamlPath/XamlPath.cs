using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis.XamlPath;

/// <summary>One step of a binding path: a property by its name.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class XamlPathStep : IEquatable<XamlPathStep>
{
    internal readonly string item;

    internal XamlPathStep(string item) => this.item = item;

    public static XamlPathStep NewProperty(string item) => new XamlPathStep(item);

    public string Item => this.item;

    public int Tag => 0;

    public bool Equals(XamlPathStep other) => other is not null && other.item == this.item;

    public override bool Equals(object obj) => obj is XamlPathStep other && this.Equals(other);

    public override int GetHashCode() => this.item?.GetHashCode() ?? 0;

    public override string ToString() => this.item;
}

/// <summary>
/// A binding path built step by step, as sort descriptions and bindings name it: Empty, then a
/// Property for each step, then Build, which joins the steps with dots ("Data.Id").
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class XamlPath
{
    public XamlPath(FSharpList<XamlPathStep> steps) => this.Steps = steps;

    /// <summary>The steps, in order.</summary>
    public FSharpList<XamlPathStep> Steps { get; }

    public static XamlPath Empty { get; } = new XamlPath(FSharpList<XamlPathStep>.Empty);

    /// <summary>The path with one more step: the property the function names for a T.</summary>
    public XamlPath Property<T>(FSharpFunc<T, string> property) =>
        new XamlPath(ListModule.Append(this.Steps, FSharpList<XamlPathStep>.Cons(XamlPathStep.NewProperty(property.Invoke(default)), FSharpList<XamlPathStep>.Empty)));

    public string Build() => string.Join(".", this.Steps.Select(step => step.Item));

    public override string ToString() => this.Build();
}
