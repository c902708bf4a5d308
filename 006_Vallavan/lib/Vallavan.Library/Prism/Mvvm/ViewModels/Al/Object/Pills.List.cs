using System.Collections.Generic;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;

/// <summary>Building an object's list of pills.</summary>
public static class ObjectPillList
{
    /// <summary>Adds a pill with the text, unless the text is empty (nothing to flag).</summary>
    public static void AddIfNotEmpty(this List<ObjectPillViewModel> pills, string text, string toolTip, PillAccent accent)
    {
        if (!string.IsNullOrEmpty(text))
            pills.Add(new ObjectPillViewModel(text, toolTip, accent));
    }
}
