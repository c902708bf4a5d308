using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>The coloring, navigation and module line of a declaration reference's run and tooltip.</summary>
    public static partial class DeclarationReferenceExtensions
    {
        /// <summary>The kind of code a reference names, which picks its run's look (a reference into another object is colored as what it names there).</summary>
        public static CodeKind CodeKindOf(DeclarationReference declRef) => declRef.Localize switch
        {
            DeclarationReference.UnresolvableReference => CodeKind.Unresolved,
            DeclarationReference.ObjectReference => CodeKind.ObjectReference,
            DeclarationReference.NamespaceReference => CodeKind.Namespace,
            DeclarationReference.DataTypeDeclarationReference => CodeKind.TypeName,
            DeclarationReference.FieldDeclarationReference or DeclarationReference.SystemFieldDeclarationReference
                or DeclarationReference.FieldModificationDeclarationReference => CodeKind.Field,
            DeclarationReference.VariableDeclarationReference or DeclarationReference.ParameterDeclarationReference
                or DeclarationReference.ReturnDeclarationReference => CodeKind.Identifier,
            _ => CodeKind.Member,
        };

        /// <summary>Colors the run as the kind of code the reference names.</summary>
        internal static void Colorize(DeclarationReference declRef, Run run) =>
            SkinExtensions.ApplySkin(run, CodeKindOf(declRef));

        /// <summary>Goes to the declaration, from the link the run was shown at.</summary>
        internal static void navigateDeclarationRef(DeclarationReference declRef, FSharpOption<Link> sourceLink, IMemorySafeWorkspaceService context, MouseButtonEventArgs args)
        {
            args.Handled = true;
            context.NavigateToLink(new LinkNavigationOptions(declRef.Link, sourceLink, null));
        }

        /// <summary>The module a declaration is in, as its tooltip names it: name, version and publisher; None when the module is not in the workspace.</summary>
        internal static FSharpOption<string> tryModuleDescriptor(System.Guid moduleId, WorkspaceSymbolIndex symbols) =>
            symbols.TryGetModule(moduleId) is { } module
                ? FSharpOption<string>.Some($"{module.Value.Name} {module.Value.Version} by {module.Value.Publisher}")
                : null;
    }
}
