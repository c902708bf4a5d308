using System;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace Vallavan.Prism;
#nullable disable

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class SplashViewModel : WindowViewModel
{
    internal string title;

    internal IPrismService application;

    internal int initState;

    public ICommand HomePageLinkCommand
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // A new command is built on every read, wrapping a handler that holds this view model.
            return FuncCommand.New((FSharpFunc<object, Unit>)new HomePageLinkHandler(this));
        }
    }

    public string CopyrightMessage
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // The year of BuildDateTime fills %i, so the message follows the build, not the
            // current clock.
            return PrintfModule.PrintFormatToStringThen(new PrintfFormat<string, Unit, string, string, int>("Copyright © %i%P() Vallavan ApS", new object[]{BuildMetadata.BuildDateTime.Year
                }, null));
        }
    }

    public string BuildTimestamp
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            return BuildMetadata.BuildDateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    public string BuildExpirationTimestamp
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // Only the date part of the hard expiration is shown, unlike BuildTimestamp, which
            // includes the time.
            return BuildMetadata.HardBuildExpirationDateTime.ToString("yyyy-MM-dd");
        }
    }
}
