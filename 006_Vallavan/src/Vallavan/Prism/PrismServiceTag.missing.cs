/*
 * Adds the RemotingServer case, numbered 9, to the service tag union as one shared instance.
 */
namespace Vallavan.Prism
{
    // The case the service's cleanup queue also tags (the remoting server), appended after
    // AutomationChannel so every existing number and ordering stays.
    public sealed partial class PrismServiceTag
    {
        /// <summary>
        /// The single instance every read of RemotingServer returns, built with tag 9.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_RemotingServer = new PrismServiceTag(9);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag RemotingServer {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_RemotingServer; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsRemotingServer {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Tests the tag number, not the reference, so any instance carrying tag 9 counts.
                return _tag == 9;
            }
        }
    }
}
