namespace Vallavan.Prism
{
    using System;
    using System.Threading;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Telemetry;
    
    /// <summary>
    /// Provides extension methods for IWindowService to simplify Window Type operations.
    /// </summary>
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class IWindowServiceTypeExtensions
    {
        /// <summary>
        /// Opens a window of the specified kind with optional owner and data context.
        /// </summary>
        /// <param name="this">The window service instance</param>
        /// <param name="kind">The kind of window to open</param>
        /// <param name="owner">Optional parent window to set as owner</param>
        /// <param name="dataContext">Optional data context for the window</param>
        [CompilationArgumentCounts(new int[] { 1, 3 })]
        public static void Show(
            this IWindowService @this,
            WindowKind kind,
            [OptionalArgument] FSharpOption<System.Windows.Window>? owner = default,
            [OptionalArgument] FSharpOption<object>? dataContext = default)
        {
            var window = @this.GetWindow(kind);

            // A null option means the caller passed no owner, so the window keeps whatever owner
            // it already has.
            if (owner is not null)
            {
                window.Owner = owner.Value;
            }

            // Likewise, no data context leaves the window's existing one in place.
            if (dataContext is not null)
            {
                window.DataContext = dataContext.Value;
            }

            window.Show();
        }
    }
}

namespace Vallavan.Prism.Telemetry
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Microsoft.FSharp.Core;

#if OTHER_VERSION // another version of Telemetry.Private; the built copy is in Telemetry/OpenTelemetry.cs
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static partial class Private
    {
        /// <summary>
        /// Holds a count of active suspensions; telemetry counts as suspended while the count is
        /// above zero.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Sealed]
        [Serializable]
        internal sealed class SharedSuspendable
        {
            internal int counter;

            /// <summary>
            /// Each call raises the count by one and returns a handle that lowers it again when
            /// disposed, so overlapping holders nest and the count returns to zero only after all
            /// are disposed.
            /// </summary>
            internal System.IDisposable Use()
            {
                // Interlocked keeps the count exact when holders start and end on different
                // threads.
                var _pc = Interlocked.Increment(ref counter);
                return new Suspension(this);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed partial class Suspension : System.IDisposable
        {
            public SharedSuspendable @_;
            void System.IDisposable.Dispose()
            {
                int _pc = Interlocked.Decrement(ref @_.counter);
            }
        }
    }
#endif
}

namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// Stored as a byte; the values are Icon, Name and IconAndName.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public enum ImmediateInsightButtonStyle : byte
    {
        Icon = 0,
        Name = 1,
        IconAndName = 2
    }
}
