using System;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class CompilationUnitViewModel
    {
        /// <summary>Whether the file did not parse (it has no compilation unit, only the parser's error).</summary>
        public bool HasParseException => this.compilationUnitFile.CompilationUnit.IsError;
    }
}
