using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Vallavan.Graph.Rdf;
using Vallavan.Graph.Services;
using Vallavan.Graph.Sparql;

namespace Vallavan.Prism.ViewModel;

// The parameters a known query declares, from which the code graph view model makes the argument
// rows the user fills in (ActiveCodeGraphServiceViewModel.SetQueryCommand).
public sealed partial class KnownQueryViewModel
{
    static readonly Regex parameterLine =
        new(@"^[ \t]*#[ \t]*param[ \t]+[?$]([\p{L}\p{N}_]+)(?:[ \t]+(\S+))?[ \t]*\r?$", RegexOptions.Multiline);

    /// <summary>
    /// The query's parameters, one for each comment line "# param ?name type": a type of a namespace
    /// prefix (al:, aln:) takes a term of that namespace, an XML Schema datatype (xsd:integer) a literal
    /// of that type, and no type a plain text literal.
    /// </summary>
    public IEnumerable<SparqlVariableTemplate> VariableBindings
    {
        get
        {
            foreach (Match match in parameterLine.Matches(query ?? ""))
            {
                string name = match.Groups[1].Value;
                string type = match.Groups[2].Success ? match.Groups[2].Value : null;
                if (type != null && type.EndsWith(':') && RdfNamespaces.prefixNamespaceMap.ContainsKey(type.TrimEnd(':')))
                    yield return new SparqlVariableTemplate(name, null, type.TrimEnd(':'));
                else
                {
                    FSharpResult<XsType, string>? xsType = type == null ? null : SparqlXsdUtil.parseTypeIri(type);
                    yield return new SparqlVariableTemplate(name, xsType is { IsOk: true } ok ? FSharpOption<XsType>.Some(ok.ResultValue) : null, null);
                }
            }
        }
    }
}

/// <summary>
/// One parameter of a query template: its variable's name, and either the XML Schema type of the
/// literal it takes (none for plain text) or the namespace prefix of the term it takes.
/// </summary>
public sealed class SparqlVariableTemplate(string name, FSharpOption<XsType> xsType, string prefix)
{
    public string Name { get; } = name;

    public FSharpOption<XsType> XsType { get; } = xsType;

    public string Prefix { get; } = prefix;

    /// <summary>A fresh argument row for this parameter, with an empty value.</summary>
    public T ViewModel<T>() where T : SparqlTemplateArgumentViewModel
    {
        SparqlTemplateArgumentViewModel row = this.Prefix != null
            ? new SparqlUriTemplateParameterViewModel { name = this.Name, prefix = this.Prefix, value = "" }
            : new SparqlLiteralTemplateParameterViewModel { name = this.Name, xsType = this.XsType, value = "" };
        row.name = this.Name;
        return (T)row;
    }
}
