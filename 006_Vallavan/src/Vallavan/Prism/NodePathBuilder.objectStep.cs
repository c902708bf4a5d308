using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Syntax;

namespace Vallavan.Prism;

// The node path step of an object that a workspace window's search shows (its result rows). The
// rest of NodePathBuilder.cs builds the steps of the C/AL declarations (forms, sections, dataports),
// which the AL syntax and declaration references do not have; that file stays out of the build.
public static partial class NodePathBuilder
{
    /// <summary>
    /// Builds an object step. The index lookup wins when it finds the object. Otherwise the
    /// reference itself supplies whichever half it carries: a name reference leaves Id null,
    /// and an id reference leaves Name null.
    /// </summary>
    public static ObjectStepViewModel objectStep(ObjectReference oref, WorkspaceSymbolIndex index)
    {
        var item = index.IdAndName(oref);
        var name = (item != null) ? item.Value.Name
            : oref.Reference.IsIdReference ? null
            : ((Reference.NameReference)oref.Reference).Item;
        var id = (item != null) ? item.Value.Id
            : oref.Reference.IsNameReference ? (int?)null
            : ((Reference.IdReference)oref.Reference).Item;
        return new ObjectStepViewModel { SyntaxName = oref.TypeName, Type = oref.ObjectType, Name = name, Id = id };
    }
}
