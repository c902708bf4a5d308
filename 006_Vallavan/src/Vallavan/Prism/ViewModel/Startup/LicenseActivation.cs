/*
 * Sets up the activation view model's trace and holds the F# function objects the view model uses
 * as predicates and command bodies. The static constructor runs once, before the class is first
 * used, assigning the trace and then setting init. Each command class keeps an FSharpRef to the
 * view model and reads its contents only when invoked, so the reference may be filled in after the
 * command object is built.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Threading;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel.Startup;

internal static class LicenseActivation
{
    static LicenseActivation()
    {
        ActivationViewModel.trace = new Trace<ActivationViewModel>(PrismActivitySources.activitySource);
        // The volatile write keeps the trace assignment ordered before init becomes 5 as seen by
        // other threads.
        Volatile.Write(ref LicenseActivation.init, 5);
    }

    [Serializable]
    internal sealed class NotWhiteSpaceChar : FSharpFunc<char, bool>
    {
        [DebuggerNonUserCode]
        internal NotWhiteSpaceChar()
        {
        }

        public override bool Invoke(
            char x
        )
        {
            return !Char.IsWhiteSpace(x);
        }

        internal static readonly NotWhiteSpaceChar Instance = new();
    }

    [Serializable]
    internal sealed class TryActivateCommand : FSharpFunc<object, Unit>
    {
        public FSharpRef<ActivationViewModel> @this;

        public override Unit Invoke(
            object parameter
        )
        {
            @this.contents.TryActivate();
            // Unit's value is null in compiled F#, so returning null completes the command.
            return null;
        }
    }

    [Serializable]
    internal sealed class CanActivateCommand : FSharpFunc<object, bool>
    {
        public FSharpRef<ActivationViewModel> @this;

        public override bool Invoke(
            object parameter
        )
        {
            // This is evaluated on every query, so the result follows the view model's current
            // CanActivate.
            return @this.contents.CanActivate;
        }
    }

    [Serializable]
    internal sealed class RemoveLicenseCommand : FSharpFunc<object, Unit>
    {
        public FSharpRef<ActivationViewModel> @this;

        public override Unit Invoke(
            object parameter
        )
        {
            @this.contents.RemoveLicense();
            return null;
        }
    }

    [Serializable]
    internal sealed class RestorePreviousLicenseCommand : FSharpFunc<object, Unit>
    {
        public FSharpRef<ActivationViewModel> @this;

        public override Unit Invoke(
            object parameter
        )
        {
            @this.contents.RestorePreviousLicense();
            return null;
        }
    }

    [Serializable]
    internal sealed class NotBlankString : FSharpFunc<string, bool>
    {
        [DebuggerNonUserCode]
        internal NotBlankString()
        {
        }

        public override bool Invoke(
            string x
        )
        {
            // Null, empty and all-whitespace strings count as blank.
            return !String.IsNullOrWhiteSpace(x);
        }

        internal static readonly NotBlankString Instance = new();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static Int32 init;
}
