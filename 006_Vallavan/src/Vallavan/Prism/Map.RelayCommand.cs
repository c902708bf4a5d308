/*
 * Gives command code a test for whether an argument is CommonCommandArgument.ItemSelected; any
 * other object, including null, yields false.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Services.FeatureTelemetry;
using static Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.Unit>;
using static System.StringComparison;

namespace Vallavan.Prism;

public static class CommandArgs {
    public static Boolean isItemSelected(Object arg) =>
        arg is CommonCommandArgument.ItemSelected;
}
