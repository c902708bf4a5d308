namespace Vallavan.Prism;

using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class MlParsing
{
    // Splits an ML body into uppercased name → raw value pairs.
    public static FSharpList<Tuple<string, string>> parseMlBody(string body) =>
        ListModule.OfArray(
            ArrayModule.Choose(
                FSharpFunc<string, FSharpOption<Tuple<string, string>>>.FromConverter(entry =>
                    entry.IndexOf('=') switch
                    {
                        var i and > 0 => FSharpOption<Tuple<string, string>>.Some(Tuple.Create(entry[..i].Trim().ToUpperInvariant(), entry[(i + 1)..].Trim())),
                        _ => null
                    }),
                trimBrackets(body).Split(';')));

    // An ML body is written in brackets ([ENU=Customer;DEU=Kunde]); the entries are what stands inside them.
    internal static string trimBrackets(string body) => stripEnclosing('[', ']').Invoke((body ?? "").Trim());

    // Removes one enclosing lhs … rhs pair from a string, if present.
    internal static FSharpFunc<string, string> stripEnclosing(char lhs, char rhs) =>
        FSharpFunc<string, string>.FromConverter(s =>
            s.Length >= 2 && s[0] == lhs && s[s.Length - 1] == rhs ? s.Substring(1, s.Length - 2) : s);
}
