using System;

namespace Vallavan.Prism.ViewModel
{
    // How the object index's module and object nodes match a search text: as its type nodes do,
    // on any part of their name.

    public sealed partial class ModuleNodeObjectIndexViewModel
    {
        public override bool NodeMatches(string searchText, StringComparison stringComparison) =>
            this.Name.AsSpan().Contains(searchText.AsSpan(), stringComparison);
    }

    public sealed partial class ObjectNodeObjectIndexViewModel
    {
        public override bool NodeMatches(string searchText, StringComparison stringComparison) =>
            this.Name.AsSpan().Contains(searchText.AsSpan(), stringComparison);
    }

    public sealed partial class CompilationUnitViewModel
    {
        /// <summary>Whether the file did not parse (it has no compilation unit, only the parser's error).</summary>
        public bool HasParseException => this.cuf.CompilationUnit.IsError;
    }
}
