using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class GoToPrismPathViewModel
    {
        // How the dialog goes to the path typed: true when it got there (the dialog then closes).
        internal Func<FSharpResult<PrismPath, Exception>, Task<bool>> goTo;

        /// <summary>The dialog starts showing the initial path; going there awaits goTo.</summary>
        public GoToPrismPathViewModel(PrismPath initialPath, Func<PrismPath, Task<bool>> goTo, PrismSettings settings, string title)
            : base(settings, title)
        {
            this.initialPath = initialPath;
            this.pathString = initialPath.UriString;
            // Text that does not parse goes nowhere, so the dialog stays open.
            this.goTo = result => result.IsOk ? goTo(result.ResultValue) : Task.FromResult(false);
        }

        /// <summary>The dialog starts empty; going there hands the parse result (or its error) on.</summary>
        public GoToPrismPathViewModel(Func<FSharpResult<PrismPath, Exception>, bool> goTo, PrismSettings settings, string title)
            : base(settings, title)
        {
            this.initialPath = new PrismPath(Microsoft.FSharp.Collections.FSharpList<PrismPathStep>.Empty);
            this.pathString = "";
            this.goTo = result => Task.FromResult(goTo(result));
        }

        /// <summary>Goes to the path typed; closes the dialog when that succeeded.</summary>
        public IAsyncRelayCommand<object> GoCommand => Command.Async<object>(async (object _) =>
        {
            var result = this.Result;
            if (result.IsOk)
            {
                this.result = result.ResultValue;
            }
            if (await this.goTo(result))
            {
                this.CloseTrigger = true;
            }
        });
    }
}
