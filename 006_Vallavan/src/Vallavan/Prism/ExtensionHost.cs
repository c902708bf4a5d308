using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Vallavan.Prism
{
    /// <summary>
    /// The code graph's extension: the solution view it shows. The program that hosts the app's
    /// extensions hands an implementation in; the app holds none of its own.
    /// </summary>
    public interface ICodeGraphExtension
    {
        void ShowSolutionView();
    }

    /// <summary>
    /// The extensions loaded into the application, by the contract type they implement. Asking for
    /// a contract that no loaded extension provides is refused with InvalidOperationException.
    /// </summary>
    public sealed class ExtensionHost
    {
        readonly ConcurrentDictionary<Type, object> instances = new ConcurrentDictionary<Type, object>();

        public T GetInstance<T>() where T : class =>
            this.instances.TryGetValue(typeof(T), out object instance)
                ? (T)instance
                : throw new InvalidOperationException("No loaded extension provides " + typeof(T).Name + ".");
    }

    /// <summary>The extension host of an application service (one for each service).</summary>
    public static class PrismServiceExtensionHost
    {
        static readonly ConditionalWeakTable<IPrismService, ExtensionHost> hosts = new ConditionalWeakTable<IPrismService, ExtensionHost>();

        extension(IPrismService application)
        {
            public ExtensionHost ExtensionHost => hosts.GetValue(application, _ => new ExtensionHost());
        }
    }
}
