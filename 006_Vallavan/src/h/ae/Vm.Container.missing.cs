namespace h.ae;
using System.Collections.Generic;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;

internal static partial class Container
{
    // The .NET type definition header sequence's constructor, from its fields in their order
    // (Vm.Container.cs builds it with the inputs and state 0).
    internal sealed partial class DotNetQualifiedNameSequence
    {
        internal DotNetQualifiedNameSequence(TypeDefinitionViewModel @this, QualifiedName qn, Identifier unqualifiedId, DeclarationReference declRef, QualifiedName nsQname, IEnumerator<Identifier> @enum, int pc, TextContent current)
        {
            this.@this = @this;
            this.qn = qn;
            this.unqualifiedId = unqualifiedId;
            this.declRef = declRef;
            this.nsQname = nsQname;
            this.@enum = @enum;
            this.pc = pc;
            this.current = current;
        }
    }
}
