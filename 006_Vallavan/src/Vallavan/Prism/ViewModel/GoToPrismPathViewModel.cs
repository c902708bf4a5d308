/*
 * Holds a path typed as text, parses it on demand through Result, and sets IsChanged when the text
 * parses to a path that differs from initialPath. Parse failures become an Error result instead of
 * an exception, so setting Path does not fail on bad input.
 */
#pragma warning disable 3390

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Windows;
using static Microsoft.FSharp.Core.ByRefKinds;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static Microsoft.FSharp.Core.OptimizedClosures;
using static Microsoft.FSharp.Core.Operators;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using System;
using Microsoft.FSharp.Core;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.Json;
using System.Collections.Immutable;
using Vallavan.Syntax;
using Vallavan.Basis;
using System.Text.Json.Serialization;
using System.Collections.Concurrent;

[System.Serializable]
public sealed partial class GoToPrismPathViewModel : WindowViewModel
{
    public string Path
    {
        get => pathString;
        set
        {
            // The change flag is refreshed only when SetAndThen returns true; text that does not
            // parse leaves IsChanged false, so unparsable input never counts as a change.
            if (SetAndThen(ref pathString, value, nameof(
                Path)))
            {
                bool changed;

                try
                {
                    var parsed = Result;

                    // The generic equality comparer compares the two paths by value, not by
                    // reference, so a freshly parsed path equal to the initial one is not a
                    // change.
                    changed = parsed.IsOk
                              && !parsed.ResultValue.Equals(initialPath, LanguagePrimitives.GenericEqualityComparer);
                }
                catch (Exception)
                {
                    changed = false;
                }

                IsChanged = changed;
            }
        }

    }

    public FSharpResult<Vallavan.Syntax.PrismPath.PrismPath,
        Exception> Result
    {
        get
        {
            // Parses on every read with nothing cached, so each call costs one parse of
            // pathString.
            try
            {
                return FSharpResult<
                    Vallavan.Syntax.PrismPath.PrismPath,
                    Exception>.NewOk(
                    Vallavan.Syntax.PrismPath.PrismPathModule.ParseUriString(pathString, true));
            }
            catch (Exception /*!*/ e)
            {
                return FSharpResult<
                    Vallavan.Syntax.PrismPath.PrismPath,
                    Exception>.NewError(e);
            }
        }
    }

    internal Vallavan.Syntax.PrismPath.PrismPath initialPath;

    public bool IsChanged
    {
        get => isChanged;
        set => Set(ref isChanged, value, nameof(
            IsChanged));
    }

    internal bool isChanged;
    internal Vallavan.Syntax.PrismPath.PrismPath result;

    internal string pathString;
}

}
