/*
 * Tracks a position being edited against the position it started from, keeping IsChanged true
 * exactly while the two differ.
 */
#pragma warning disable 3390

namespace Vallavan.Prism.Mvvm.ViewModels.Windows
{

    using Vallavan.Prism.ViewModel;

    using Vallavan.Prism.Mvvm.ViewModels.Windows;
using static Microsoft.FSharp.Core.ByRefKinds;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static Microsoft.FSharp.Core.OptimizedClosures;
using static Microsoft.FSharp.Core.Operators;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using System;
using Microsoft.FSharp.Core;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Collections.Immutable;
using Vallavan.Syntax;
using Vallavan.Basis;
using System.Text.Json.Serialization;
using System.Collections.Concurrent;

[System.Serializable]
public sealed partial class GoToPositionViewModel : WindowViewModel
{
    public int Position
    {
        set
        {
            // IsChanged is recomputed only when SetAndThen returns true; e.g. with initialPosition
            // 10, setting 12 makes it true and setting 10 again makes it false.
            if (SetAndThen(ref position, value, nameof(Position)))
            {
                IsChanged = position != initialPosition;
            }
        }
    }

    /// <summary>
    /// initialPosition is the baseline every new Position is compared to.
    /// </summary>
    internal int initialPosition, position;

    public bool IsChanged
    {
        set => Set(ref isChanged, value, nameof(
            IsChanged));
    }

    internal bool isChanged;
}

}
