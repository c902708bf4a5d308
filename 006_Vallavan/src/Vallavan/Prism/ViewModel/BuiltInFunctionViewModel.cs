/*
 * Wraps one built-in function definition as a row of the function catalogue. RimdGroup names the
 * heading the row is grouped under, GroupSort orders the rows, and Chosen records the user's pick.
 * Each row holds its parent search view model, and a change to Chosen calls back into that parent
 * so the parent's selection-dependent bindings refresh.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
public sealed class BuiltInFunctionViewModel : ViewModel
{
    internal BuiltInFunctionDefinition systemFunction;
    internal BuiltInFunctionSearchViewModel parent;
    internal bool chosen;

    /// <summary>The function's name, as the catalogue lists it and the filter text matches it.</summary>
    public string Name => systemFunction.Name;

    /// <summary>
    /// Any Rimd tag other than Read_DeleteFlag, Modify or Delete lands under Insert, and a function
    /// with no Rimd value goes under Other.
    /// </summary>
    public string RimdGroup
    {
        get
        {
            if (systemFunction.Rimd is not null)
            {
                Rimd rimd = systemFunction.Rimd.Value;
                switch (rimd.Tag)
                {
                    case Rimd.Tags.RIMD_Read_DeleteFlag:
                        return "Read";
                    case Rimd.Tags.RIMD_Modify:
                        return "Modify";
                    case Rimd.Tags.RIMD_Delete:
                        return "Delete";
                    default:
                        return "Insert";
                }
            }

            return "Other";
        }
    }

    /// <summary>
    /// Read_DeleteFlag ranks 0, Insert 1, Modify 2 and Delete 3, and any other tag also ranks 0.
    /// </summary>
    public int GroupSort
    {
        get
        {
            if (systemFunction.Rimd is not null)
            {
                Rimd rimd = systemFunction.Rimd.Value;
                switch (rimd.Tag)
                {
                    case Rimd.Tags.RIMD_Insert:
                        return 1;

                    case Rimd.Tags.RIMD_Read_DeleteFlag:
                        return 0;

                    case Rimd.Tags.RIMD_Modify:
                        return 2;

                    case Rimd.Tags.RIMD_Delete:
                        return 3;

                    default:
                        return 0;
                }
            }

            // Functions without a Rimd value get the largest int, so they sort after every ranked
            // row.
            return Int32.MaxValue;
        }
    }

    public bool Chosen
    {
        get => chosen;
        set
        {
            // The parent field must be set before Chosen is changed, and the callback runs only
            // when SetAndThen returns true.
            if (SetAndThen(ref chosen, value, nameof(Chosen)))
                parent.UpdateSelectionDependencies();
        }
    }
}
