using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    /// <summary>The usage search's view of declarations (the F# module FindUsages): which
    /// declarations it searches for, and a declaration made global to the object it is read in.</summary>
    public static partial class FindUsages
    {
        /// <summary>Whether usages of the declaration can be searched for: it resolves to a
        /// declaration in the workspace (not a built-in function or a data type).</summary>
        public static bool isSupported(DeclarationReference declaration) => declaration.IsResolvable;

        /// <summary>The declaration as seen from outside: a local declaration of the origin object
        /// becomes a reference into that object (looked up in any module); a declaration already in
        /// an object stays as it is.</summary>
        public static DeclarationReference resolveReference(DeclarationReference declaration, ObjectReference origin) =>
            declaration.IsExternalReference || declaration.IsObjectReference || !declaration.IsResolvable
                ? declaration
                : DeclarationReference.NewExternalReference(new QualifiedObjectReference(Guid.Empty, origin), declaration);

        /// <summary>The declaration in the context of the object it is shown in (its link goes
        /// there).</summary>
        public static DeclarationReference computeObjectLinkToInContext(DeclarationReference declaration, ObjectReference context) =>
            resolveReference(declaration, context);
    }
}
