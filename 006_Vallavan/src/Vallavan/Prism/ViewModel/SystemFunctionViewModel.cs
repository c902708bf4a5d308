/*
 * Presents one system function definition in the search list, and derives a group label and a
 * numeric group order from the definition's optional CRUD kind. CrudGroup and GroupSort map tags
 * in parallel: tags 1, 2 and 3 give Read, Update and Delete with keys 1, 2 and 3. Any other tag
 * gives Create with key 0, and a missing kind gives Other with Int32.MaxValue.
 */
using System;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax.SystemFunction;
namespace Vallavan.Prism.ViewModel;
/// <summary>
/// View model for a single system function in the system function search, grouped and sorted by its CRUD kind.
/// </summary>
[Serializable]

public class SystemFunctionViewModel : TreeNodeViewModel
{
    internal SystemFunctionDefinition systemFunction;

    internal SystemFunctionSearchViewModel parent;

    internal SystemFunctionClassifier classifier;

    internal bool chosen;

    public string CrudGroup
    {
        get
        {
            var nC = systemFunction.Crud;
            // A null Crud means there is no CRUD kind. The two properties must keep the same tag
            // mapping so that labels and sort keys agree.
            if (nC != null)
            {
                var v = nC.Value;
                switch (v.Tag)
                {
                    default:
                        return "Create";
                    case 1:
                        return "Read";
                    case 2:
                        return "Update";
                    case 3:
                        return "Delete";
                }
            }

            return "Other";
        }
    }

    public int GroupSort
    {
        get
        {
            var nC = systemFunction.Crud;
            if (nC != null)
            {
                var v = nC.Value;
                switch (v.Tag)
                {
                    default:
                        return 0;
                    case 1:
                        return 1;
                    case 2:
                        return 2;
                    case 3:
                        return 3;
                }
            }

            return Int32.MaxValue;
        }
    }
}
