/*
 * A view model for one VisualFlowNodeKind, holding its total and visible counts. Both counts are
 * write-only and are stored through the base class's Set helper.
 */
using System;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism.ViewModel;

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class VisualFlowNodeKindViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    internal VisualFlowNodeKind kind;

    internal int totalCount;
    public int TotalCount
    {
        // There is no getter; the value can be read back only through the internal field.
        set => Set(ref totalCount, value);
    }

    internal int visibleCount;
    public int VisibleCount
    {
        set => Set(ref visibleCount, value);
    }
}
