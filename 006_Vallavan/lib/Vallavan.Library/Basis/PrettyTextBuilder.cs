using System.Text;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// Builds indented text for the clipboard and reports: each line is written at the current depth,
/// and Scope writes its label (when it has one) and runs its body one level deeper.
/// </summary>
public sealed class PrettyTextBuilder
{
    internal readonly StringBuilder sb = new StringBuilder();
    internal readonly string indentUnit;
    internal int depth;
    internal bool atLineStart = true;

    public PrettyTextBuilder()
        : this("  ")
    {
    }

    public PrettyTextBuilder(string indentUnit) => this.indentUnit = indentUnit;

    internal void indent()
    {
        if (this.atLineStart)
        {
            for (int i = 0; i < this.depth; i++)
                this.sb.Append(this.indentUnit);
            this.atLineStart = false;
        }
    }

    public void Append(string preferredValue)
    {
        this.indent();
        this.sb.Append(preferredValue);
    }

    public void AppendLine(string preferredValue)
    {
        this.indent();
        this.sb.Append(preferredValue).AppendLine();
        this.atLineStart = true;
    }

    /// <summary>Writes the label, if any, then runs doit one level deeper.</summary>
    public void Scope(FSharpFunc<Unit, Unit> doit, FSharpOption<string> label)
    {
        if (label is not null)
            this.AppendLine(label.Value);
        this.depth++;
        try
        {
            doit.Invoke(null);
        }
        finally
        {
            this.depth--;
        }
    }

    public void Scope(string label, FSharpFunc<Unit, Unit> doit) => this.Scope(doit, FSharpOption<string>.Some(label));

    public override string ToString() => this.sb.ToString();
}

/// <summary>The F# operators on StringBuilder: += appends, +/= appends a line.</summary>
public static class StringBuilderOperators
{
    public static void op_AdditionAssignment<T>(StringBuilder sb, T value) => sb.Append(value);

    public static void op_PlusDivideEquals<T>(StringBuilder sb, T value) => sb.Append(value).AppendLine();
}
