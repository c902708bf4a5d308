/*
 * Several partial types are joined here: a factory for a session-log link, a WPF value converter
 * for name formats, a holder of three formatting functions, a small test exception, the history
 * navigator and the remoting request handlers. The navigator keeps a back/forward history list
 * with a current index, plus a separate recent list holding one entry per place. Each change to
 * either list is announced through the workspace messenger. AddHistoryItem resolves the link,
 * drops forward entries, appends, caps the length and moves the index, then updates the recent
 * list. Each remoting handler runs a local async function that validates the request, calls the
 * app service, times and logs the call, and returns a failure status instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Index.Snapshot;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Remoting.Interface.Models;
using Vallavan.Remoting.Interface.Models.Rpc;
using Vallavan.Remoting.Interface.Services;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism
{
    public partial class OpenSessionLogLink : TextBlock
    {
        /// <summary>
        /// The message becomes a single Run inside a new TextBlock, and that block is passed as the
        /// link's content. linkCaption defaults to null, which is how F# represents None for an
        /// option.
        /// </summary>
        public static OpenSessionLogLink WithMessage(IPrismService prismService, string message, FSharpOption<string> linkCaption = null)
        {
            var textBlock = new TextBlock(new Run(message));
            // The style is looked up by its resource key name; the call's outcome is not checked,
            // so the block is passed on either way.
            FrameworkElementExtensions.TrySetStyle(textBlock, "BodyTextBlockStyle");
            return new OpenSessionLogLink(prismService, FSharpOption<TextBlock>.Some(textBlock), linkCaption);
        }
    }
}

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class QualifiedNameFormatToDisplayNameConverter : IValueConverter
    {
        /// <summary>
        /// Only strings are converted. A string that parses to a QualifiedNameFormat member becomes
        /// that member's display name, so "Qualified" gives "Qualified". Any other value, including
        /// null, comes back unchanged.
        /// </summary>
        object IValueConverter.Convert(
            object value,
            Type _arg1,
            object _arg2,
            System.Globalization.CultureInfo _arg3)
        {
            if (value is string str)
            {
                var raw = str;

                // Enum.TryParse is case-sensitive in this overload, so "qualified" fails here and
                // the original value is returned.
                if (!Enum.TryParse<QualifiedNameFormat>(raw, out var format))
                {
                    return value;
                }

                // The default arm is reached only when parsing succeeds with a value outside the
                // three named members. Enum.TryParse also accepts numeric strings, so such a
                // string reaches this arm and throws MatchFailureException.
                return format switch
                {
                    QualifiedNameFormat.Source => "Source",
                    QualifiedNameFormat.Qualified => "Qualified",
                    QualifiedNameFormat.Unqualified => "Unqualified",
                    _ => throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\QualifiedNameFormatConverter.fs", 19, 26)
                };
            }

            // Non-string input, null included, passes through untouched.
            return value;
        }

        /// <summary>
        /// Each display name is its format's name, so a display name goes back unchanged.
        /// </summary>
        object IValueConverter.ConvertBack(
            object value,
            Type _arg1,
            object _arg2,
            System.Globalization.CultureInfo _arg3) => value;
    }

    /// <summary>
    /// Holds three formatting functions fixed at construction. They are read through public
    /// properties, and two of them also through internal aliases.
    /// </summary>
    public sealed class TypeDefinitionFormatContext
    {
        /// <summary>
        /// Maps a flag, a string, existing text contents and a type definition to formatted
        /// contents. It is also read through the formatObjectReference alias.
        /// </summary>
        internal readonly FSharpFunc<Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>, IEnumerable<TextContent>> formatObjectReferenceType;

        /// <summary>
        /// Formats a whole type-definition index node keyed by NodePath. It is also read through
        /// the formatNode alias.
        /// </summary>
        internal readonly FSharpFunc<TypeDefinitionIndexNode<NodePath>, IEnumerable<TextContent>> formatDotNet;

        /// <summary>
        /// Turns a label's text and its optional attributes into one TextContent.
        /// </summary>
        internal readonly FSharpFunc<Tuple<string, FSharpOption<LabelAttributes>>, TextContent> formatLabel;

        public FSharpFunc<Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>, IEnumerable<TextContent>> FormatObjectReferenceType
        {
            get { return formatObjectReferenceType; }
        }

        public FSharpFunc<TypeDefinitionIndexNode<NodePath>, IEnumerable<TextContent>> FormatDotNet
        {
            get { return formatDotNet; }
        }

        public FSharpFunc<Tuple<string, FSharpOption<LabelAttributes>>, TextContent> FormatLabel
        {
            get { return formatLabel; }
        }

        /// <summary>The object reference formatter under the name the type formatter reads.</summary>
        internal FSharpFunc<Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>, IEnumerable<TextContent>> formatObjectReference => formatObjectReferenceType;

        /// <summary>The .NET type formatter, which formats a type definition's whole index node.</summary>
        internal FSharpFunc<TypeDefinitionIndexNode<NodePath>, IEnumerable<TextContent>> formatNode => formatDotNet;

        /// <summary>
        /// The functions are stored as given, with no null checks, and none of them is called here.
        /// </summary>
        public TypeDefinitionFormatContext(FSharpFunc<Tuple<bool, string, IEnumerable<TextContent>, TypeDefinition>, IEnumerable<TextContent>> formatObjectReferenceType, FSharpFunc<TypeDefinitionIndexNode<NodePath>, IEnumerable<TextContent>> formatDotNet, FSharpFunc<Tuple<string, FSharpOption<LabelAttributes>>, TextContent> formatLabel)
        {
            this.formatObjectReferenceType = formatObjectReferenceType;
            this.formatDotNet = formatDotNet;
            this.formatLabel = formatLabel;
        }

        /// <summary>
        /// String concatenation calls each function object's own ToString, so the output shows the
        /// function objects, not any formatted text.
        /// </summary>
        public override string ToString()
        {
            // Lists the fields by name.
            return "TypeDefinitionFormatContext { formatObjectReferenceType = " + formatObjectReferenceType
                + "; formatDotNet = " + formatDotNet
                + "; formatLabel = " + formatLabel + " }";
        }
    }

    /// <summary>
    /// Carries only a message, plus a function property that yields fixed text.
    /// </summary>
    public class ExceptionHandlingTestException : Exception
    {
        /// <summary>
        /// The message goes straight to Exception, with no inner exception.
        /// </summary>
        public ExceptionHandlingTestException(string message) : base(message)
        {
        }

        /// <summary>The text the exception's function gives for a value (the value is not read).</summary>
        public string torvalio<a>(a value) => Torvalio.Invoke(value);

        /// <summary>
        /// Each read builds a new function that ignores its argument and returns the same fixed
        /// string.
        /// </summary>
        public FSharpFunc<object, string> Torvalio
        {
            get { return FuncConvert.FromFunc((object _) => "a message from the C# logger."); }
        }
    }
}

namespace Vallavan.Prism
{
    public sealed partial class Navigator : Mvvm.ViewModels.ViewModel, INavigator, INotifyCollectionChanged
    {
        /// <summary>
        /// Gives access to the messenger used for every history message, the symbols used for link
        /// equivalence, and the current object reference used to resolve relative links.
        /// </summary>
        internal readonly IMemorySafeWorkspaceService workspace;

        /// <summary>
        /// Upper bound on history entries. When an append pushes the count past it, the oldest
        /// entry is dropped.
        /// </summary>
        internal readonly int maximumHistoryLength;

        internal readonly FSharpEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs> collectionChanged;

        /// <summary>
        /// Back/forward history in visit order; index points into it.
        /// </summary>
        internal readonly List<HistoryItem> history;

        /// <summary>
        /// Stamped into every new HistoryItem and increased on each AddHistoryItem call, even when
        /// the item is not appended. For example, counter 5 gives an item with 5 and leaves counter
        /// at 6, so ids within one navigator are not reused.
        /// </summary>
        internal int counter;

        /// <summary>
        /// Position of the current entry in history. AddHistoryItem sets it to the last position,
        /// and GoToId sets it through the INavigator.Index property.
        /// </summary>
        internal int index;

        /// <summary>
        /// Ordered with the most recently shown place last. Only UpdateRecent changes it.
        /// </summary>
        internal readonly List<HistoryItem> recentHistory;

        internal void UpdateRecent(HistoryItem newHistoryItem)
        {
            // The recent list holds one entry per place (equivalent links), so revisiting a place
            // moves it to the end instead of adding a duplicate.
            var isEquivalent = new NavigatorClosures.IsEquivalentHistoryItem(this, newHistoryItem);
            // FirstOrDefault yields null when no stored entry is equivalent, which the next lines
            // turn into None.
            HistoryItem historyItem = recentHistory.FirstOrDefault(item => isEquivalent.Invoke(item));
            FSharpOption<HistoryItem> existing;
            if (historyItem == null)
            {
                existing = null;
            }
            else
            {
                existing = FSharpOption<HistoryItem>.Some(historyItem);
            }

            // The old entry is matched by place but may differ in other fields, so the stored item
            // is removed and the new item is the one appended.
            if (existing != null)
            {
                historyItem = existing.Value;
                // When the match is already the last entry under F# structural equality, nothing
                // is removed or added and no message is sent. Last cannot throw here, because a
                // match means the list is not empty.
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(historyItem, recentHistory.Last()))
                {
                    return;
                }

                // Remove takes out the first entry equal to the match, and the message below names
                // that stored entry, not the new one.
                recentHistory.Remove(historyItem);
                workspace.Messenger.Send<RecentHistoryChangedMessage>(new RecentHistoryChangedMessage(historyItem, HistoryChangeKind.Removed));
            }

            recentHistory.Add(newHistoryItem);
            // Removed is always sent before Added, so listeners see the place leave and then
            // reappear at the end.
            workspace.Messenger.Send<RecentHistoryChangedMessage>(new RecentHistoryChangedMessage(newHistoryItem, HistoryChangeKind.Added));
        }

        /// <summary>
        /// Searches only the back/forward history, not the recent list, and gives false when
        /// history is empty.
        /// </summary>
        bool INavigator.IsHistoricObject(int symbol)
        {
            List<HistoryItem> source = history;
            return SeqModule.Exists(new NavigatorClosures.HasObjectSymbol(this, symbol), source);
        }

        /// <summary>
        /// An entry matches only when both the id's For part and its Counter agree.
        /// </summary>
        void INavigator.GoToId(HistoryId id)
        {
            var func = (HistoryItem item) => item.Id.For.Equals(id.For) && item.Id.Counter == id.Counter;
            // The history is copied into an F# list for the search. The index of the first match
            // is returned, or None.
            FSharpOption<int> foundIndex = ListModule.TryFindIndex(FuncConvert.FromFunc(func), ListModule.OfSeq(history));
            // An unknown id changes nothing: the index stays and the recent list is not touched.
            if (foundIndex != null)
            {
                (this as INavigator).Index = foundIndex.Value;
                // The recent list is updated after the index moves, with the entry now current.
                UpdateRecent(history[foundIndex.Value]);
            }
        }

        /// <summary>
        /// Resolves the link, updates history and the recent list, and returns the absolute link so
        /// callers work with the resolved form.
        /// </summary>
        Link INavigator.AddHistoryItem(Link link)
        {
            Link absoluteLink;
            // An absolute link is used as it is. A relative one is resolved against the current
            // object reference with an empty declaration array. With neither, the method throws
            // before either list changes.
            if (link.IsAbsolute)
            {
                absoluteLink = link;
            }
            else if (workspace.CurrentObjectReference != null)
            {
                absoluteLink = link.Globalize(workspace.CurrentObjectReference.Value, FSharpOption<ImmutableArray<DeclarationReference>>.Some(ImmutableArray<DeclarationReference>.Empty), null, null);
            }
            else
            {
                throw new Exception("Navigator.GoTo requires absolute links");
            }

            bool isAtEnd;
            // An empty history counts as being at the end, so nothing is truncated.
            if (history.Count == 0)
            {
                isAtEnd = true;
            }
            else
            {
                // With 5 entries, index 4 is at the end; index 2 is not.
                isAtEnd = index == history.Count - 1;
            }

            FSharpOption<HistoryItem> current = (this as INavigator).Current;
            bool isSameAsCurrent;
            if (current == null)
            {
                isSameAsCurrent = false;
            }
            else
            {
                HistoryItem currentItem = current.Value;
                // A link counts as the current one only if it is equivalent under the workspace
                // symbols, has the same show-in-base flag and has an equal LinkView. Both views
                // are wrapped as Some, so the comparison comes down to the views under generic
                // equality.
                if (currentItem.Link.IsEquivalentTo(absoluteLink, workspace.Symbols) && currentItem.Link.IsShowInBaseObject == absoluteLink.IsShowInBaseObject)
                {
                    FSharpValueOption<LinkView> currentView = FSharpValueOption<LinkView>.Some(currentItem.Link.LinkView);
                    FSharpValueOption<LinkView> newView = FSharpValueOption<LinkView>.Some(absoluteLink.LinkView);
                    isSameAsCurrent = currentView.Equals(newView, LanguagePrimitives.GenericEqualityComparer);
                }
                else
                {
                    isSameAsCurrent = false;
                }
            }

            if (!isAtEnd)
            {
                // Forward entries are dropped even when the new link is not appended below. With 5
                // entries and index 2, count is 2, and the entries at 3 and 4 are removed one by
                // one, each with a Removed message. GetRange copies them, so removing from history
                // inside the loop is fine.
                int count = history.Count - index - 1;
                List<HistoryItem> range = history.GetRange(index + 1, count);
                foreach (HistoryItem forwardItem in range)
                {
                    history.Remove(forwardItem);
                    workspace.Messenger.Send<HistoryChangedMessage>(new HistoryChangedMessage(HistoryChangeKind.Removed, forwardItem));
                }
            }

            // The item is built and the counter advanced before the append decision, so a skipped
            // item still uses up an id.
            HistoryItem newHistoryItem = new HistoryItem(absoluteLink, counter);
            counter = counter + 1;
            // Only a link that differs from the current entry and takes part in history is
            // appended. Otherwise history keeps its truncated form, and index still points at the
            // old current entry, which is now last.
            if (!isSameAsCurrent && absoluteLink.ParticipatesInHistory)
            {
                history.Add(newHistoryItem);
                workspace.Messenger.Send<HistoryChangedMessage>(new HistoryChangedMessage(HistoryChangeKind.Added, newHistoryItem));
                // With a maximum of 50, the 51st append removes entry 0 and leaves 50 entries. The
                // index is set afterwards, so it still lands on the new item.
                if (history.Count > maximumHistoryLength)
                {
                    HistoryItem oldestItem = history[0];
                    history.RemoveAt(0);
                    workspace.Messenger.Send<HistoryChangedMessage>(new HistoryChangedMessage(HistoryChangeKind.Removed, oldestItem));
                }

                index = history.Count - 1;
            }

            // The recent list is updated in every case, including a link equal to the current one
            // and a link that stays out of history.
            UpdateRecent(newHistoryItem);
            return absoluteLink;
        }

        /// <summary>
        /// Delay means the navigation closure runs only when the returned async is started, not
        /// when this method is called.
        /// </summary>
        FSharpAsync<Unit> INavigator.GoToAsync(LinkNavigationOptions options)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigatorClosures.NavigateToLink(this, options));
        }

        /// <summary>
        /// As with GoToAsync, nothing runs until the returned async is started.
        /// </summary>
        FSharpAsync<Unit> INavigator.GoToCurrentAsync(LinkNavigationBehaviorOptions behavior)
        {
            // Goes to the current item in the current view, without a new history entry; the
            // item moves to the end of the recent list once it is shown.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigatorClosures.GoToCurrent(this, behavior));
        }

        FSharpAsync<Unit> INavigator.GoToCurrentAsync(ReloadPolicy policy)
        {
            // The default behaviour with the given reload policy.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigatorClosures.ReloadCurrent(this, policy));
        }

        /// <summary>
        /// Uses the same match as GoToId and returns the first matching entry, or None. It neither
        /// moves the index nor touches the recent list.
        /// </summary>
        FSharpOption<HistoryItem> INavigator.GetById(HistoryId id)
        {
            var func = (HistoryItem item) => item.Id.For.Equals(id.For) && item.Id.Counter == id.Counter;
            List<HistoryItem> source = history;
            return ListModule.TryFind(FuncConvert.FromFunc(func), SeqModule.ToList(source));
        }
    }

    public sealed partial class RemotingServer : IPrismForALServer
    {
        /// <summary>
        /// The application service that every handler calls to do the actual work.
        /// </summary>
        internal readonly IPrismService app;

        /// <summary>
        /// Serilog logger. The {@...} placeholders log the request or status as structured objects,
        /// not as text.
        /// </summary>
        internal readonly ILogger logger;

        /// <summary>
        /// Every handler follows the same outline: a local async function carries the logic, and
        /// the interface method wraps it in an F# async started as a task with the caller's token.
        /// </summary>
        Task<PrismForALStatus> IPrismForALServer.CloseWorkspaceAsync(string workspaceUri, CancellationToken cancellationToken)
        {
            async Task<PrismForALStatus> CloseWorkspace()
            {
                RemotingServer server = this;
                string uri = workspaceUri;
                // Elapsed time is measured from the start of the local function and logged in
                // milliseconds with three decimals.
                Stopwatch sw = Stopwatch.StartNew();
                // A null or empty URI skips the service call and falls through to the failure
                // status below.
                if (uri != null && !uri.Equals(""))
                {
                    try
                    {
                        // The URI is percent-decoded before a Uri is built, so %20 becomes a
                        // space. A malformed URI throws in the Uri constructor and lands in the
                        // catch. ConfigureAwait(false) lets the rest run without returning to a
                        // captured context.
                        await FSharpAsync.StartAsTask(app.CloseWorkspaceAsync(new Uri(Uri.UnescapeDataString(uri))), null, FSharpOption<CancellationToken>.Some(cancellationToken)).ConfigureAwait(continueOnCapturedContext: false);
                        PrismForALStatus status = PrismForALStatus.OK;
                        server.logger.Information("Received remote procedure call to close workspace \"{WorkspaceUri}\" with result {@Status} [{ElapsedMs:0.000} ms]", uri, status, sw.Elapsed.TotalMilliseconds);
                        return status;
                    }
                    catch (Exception exception)
                    {
                        // Failures are returned as a status that holds a message and the
                        // exception, so the caller's task completes rather than faults.
                        PrismForALStatus status = PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("A fatal error occurred while closing the workspace."), FSharpOption<Exception>.Some(exception)));
                        server.logger.Error(exception, "Error closing workspace \"{WorkspaceUri}\" with result {@Status} [{ElapsedMs:0.000} ms]", uri, status, sw.Elapsed.TotalMilliseconds);
                        return status;
                    }
                }

                // Reached only when the URI was null or empty.
                server.logger.Information("Received remote procedure call to close workspace is missing workspace URI.");
                return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Failed to close workspace from empty URI."), FSharpOption<Exception>.None));
            }

            // Delay makes the local function run only once the started async runs. The null
            // argument leaves the task creation options at their default, and the token is passed
            // through so cancellation reaches the async.
            return FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<PrismForALStatus>(FuncConvert.FromFunc((Unit _) => FSharpAsync.AwaitTask(CloseWorkspace()))),
                null,
                FSharpOption<CancellationToken>.Some(cancellationToken));
        }

        /// <summary>
        /// The request and its DataspaceObjectIdentifier must both be non-null, or the request is
        /// rejected without calling the service.
        /// </summary>
        Task<PrismForALStatus> IPrismForALServer.GotoDefinitionAsync(RpcObjectDefinition rpcObjectDefinition, CancellationToken cancellationToken)
        {
            async Task<PrismForALStatus> GotoDefinition()
            {
                RemotingServer server = this;
                RpcObjectDefinition request = rpcObjectDefinition;
                Stopwatch sw = Stopwatch.StartNew();
                if (request != null && request.DataspaceObjectIdentifier != null)
                {
                    try
                    {
                        // A word that names nothing of the open workspace is answered, not thrown.
                        ObjectDefinition definition = new ObjectDefinition(request);
                        // Building the ObjectDefinition happens inside the try, so a conversion
                        // failure becomes an error status.
                        bool found = await FSharpAsync.StartAsTask(app.TryNavigateToAsync(definition.WorkspaceUri, definition.FileUri, definition.WordOffset), null, FSharpOption<CancellationToken>.Some(cancellationToken)).ConfigureAwait(continueOnCapturedContext: false);
                        // A false result from the service becomes ELEMENT_NOT_IN_WORKSPACE, not an
                        // error.
                        PrismForALStatus status = found ? PrismForALStatus.OK : PrismForALStatus.ELEMENT_NOT_IN_WORKSPACE;
                        server.logger.Information("Received remote procedure call for go to definition request {@Request} with status {@Status} [{ElapsedMs:0.000} ms]", request, status, sw.Elapsed.TotalMilliseconds);
                        return status;
                    }
                    catch (Exception exception)
                    {
                        PrismForALStatus status = PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("A fatal error occurred during rename operation."), FSharpOption<Exception>.Some(exception)));
                        server.logger.Error(exception, "Error performing goto definition with request {@Request} and result {@Status}.", request, status);
                        return status;
                    }
                }

                // Reached when the request or its identifier is null.
                server.logger.Warning("received an invalid request for go to definition and ignored it {@Request}.", request);
                return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Goto definition request was empty or otherwise invalid."), FSharpOption<Exception>.None));
            }

            return FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<PrismForALStatus>(FuncConvert.FromFunc((Unit _) => FSharpAsync.AwaitTask(GotoDefinition()))),
                null,
                FSharpOption<CancellationToken>.Some(cancellationToken));
        }

        /// <summary>
        /// A null request is logged as an error, while a request without an identifier is logged as
        /// a warning; both return a failure status.
        /// </summary>
        Task<PrismForALStatus> IPrismForALServer.FindObjectUsagesAsync(RpcFindObjectUsagesRequest findObjectUsagesRequest, CancellationToken cancellationToken)
        {
            async Task<PrismForALStatus> FindObjectUsages()
            {
                RemotingServer server = this;
                RpcFindObjectUsagesRequest request = findObjectUsagesRequest;
                CancellationToken token = cancellationToken;
                Stopwatch sw = Stopwatch.StartNew();
                if (request == null)
                {
                    server.logger.Error("Received request for FindObjectUsagesAsync without a find-object-usages-request message and ignored it.");
                    return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Received invalid request for finding object usages."), FSharpOption<Exception>.None));
                }

                DataspaceObjectIdentifier dataspaceObjectIdentifier = request.DataspaceObjectIdentifier;
                if (dataspaceObjectIdentifier != null)
                {
                    DataspaceObjectIdentifier id = dataspaceObjectIdentifier;
                    try
                    {
                        // The token is also handed to the report, so cancellation can reach the
                        // search itself.
                        FindObjectUsagesRequest usages = new FindObjectUsagesRequest(request);
                        // This handler awaits a plain Task from the service, unlike close and
                        // go-to-definition, which start F# asyncs.
                        await app.ExportFindUsagesReportAsync(usages.WorkspaceUri, usages.FileUri, usages.ModuleId, ObjectTypeOf(usages.ObjectTypeName), usages.ObjectName, token).ConfigureAwait(continueOnCapturedContext: false);
                        PrismForALStatus status = PrismForALStatus.OK;
                        server.logger.Information("Received remote procedure call for find-object-usages request {@Request} with status {@Status} [{ElapsedMs:0.000} ms]", request, status, sw.Elapsed.TotalMilliseconds);
                        return status;
                    }
                    catch (Exception exception)
                    {
                        PrismForALStatus status = PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("A fatal error occurred during find-object-usages operation."), FSharpOption<Exception>.Some(exception)));
                        server.logger.Error(exception, "Error performing find-object-usages with request {@Request} and result {@Status}.", request, status);
                        return status;
                    }
                }

                // Reached only when the request's identifier is null.
                server.logger.Warning("received an invalid request for find-object-usages and ignored it {@Request}.", request);
                return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("FindObjectUsages request was empty or otherwise invalid."), FSharpOption<Exception>.None));
            }

            return FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<PrismForALStatus>(FuncConvert.FromFunc((Unit _) => FSharpAsync.AwaitTask(FindObjectUsages()))),
                null,
                FSharpOption<CancellationToken>.Some(cancellationToken));
        }

        /// <summary>
        /// Only a null request is rejected up front. Every other check rests on building the
        /// ImmediateInsightsRequest inside the try.
        /// </summary>
        Task<PrismForALStatus> IPrismForALServer.ImmediateInsightsAsync(RpcImmediateInsightsRequest immediateInsightsRequest, CancellationToken cancellationToken)
        {
            async Task<PrismForALStatus> ImmediateInsights()
            {
                RemotingServer server = this;
                RpcImmediateInsightsRequest request = immediateInsightsRequest;
                Stopwatch sw = Stopwatch.StartNew();
                if (request == null)
                {
                    server.logger.Error("Received request for ImmediateInsights without an immediateInsights-request message and ignored it.");
                    return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Received invalid request for immediate insights."), FSharpOption<Exception>.None));
                }

                try
                {
                    // Range is not checked here; a request without one fails in the catch below.
                    ImmediateInsightsRequest insights = new ImmediateInsightsRequest(request);
                    await app.ExportImmediateInsightsReportAsync(insights.WorkspaceUri, insights.FileUri, insights.ModuleId, ObjectTypeOf(insights.ObjectTypeName), insights.ObjectName, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                    PrismForALStatus status = PrismForALStatus.OK;
                    server.logger.Information("Received remote procedure call for immediate insights request {@Request} with status {@Status} [{ElapsedMs:0.000} ms]", request, status, sw.Elapsed.TotalMilliseconds);
                    return status;
                }
                catch (Exception exception)
                {
                    PrismForALStatus status = PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("A fatal error occurred during immediate insights operation."), FSharpOption<Exception>.Some(exception)));
                    server.logger.Error(exception, "Error performing immediate insights with request {@Request} and result {@Status}.", request, status);
                    return status;
                }
            }

            return FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<PrismForALStatus>(FuncConvert.FromFunc((Unit _) => FSharpAsync.AwaitTask(ImmediateInsights()))),
                null,
                FSharpOption<CancellationToken>.Some(cancellationToken));
        }

        /// <summary>
        /// The request must be non-null and must carry a ProjectDefinition value, or it is
        /// rejected.
        /// </summary>
        Task<PrismForALStatus> IPrismForALServer.WorkspaceDiagnosticsAsync(RpcWorkspaceDiagnosticsRequest workspaceDiagnosticsRequest, CancellationToken cancellationToken)
        {
            async Task<PrismForALStatus> WorkspaceDiagnostics()
            {
                RemotingServer server = this;
                RpcWorkspaceDiagnosticsRequest request = workspaceDiagnosticsRequest;
                Stopwatch sw = Stopwatch.StartNew();
                if (request == null)
                {
                    server.logger.Error("Received request for WorkspaceDiagnostics without a workspace-diagnostics-request message and ignored it.");
                    return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Received invalid request for workspace diagnostics."), FSharpOption<Exception>.None));
                }

                DataspaceWorkspacePaths? dataspaceWorkspacePaths = request.ProjectDefinition;
                if (dataspaceWorkspacePaths.HasValue)
                {
                    // GetValueOrDefault is safe here because HasValue was just checked.
                    DataspaceWorkspacePaths dwp = dataspaceWorkspacePaths.GetValueOrDefault();
                    try
                    {
                        WorkspaceDiagnosticsRequest diagnostics = new WorkspaceDiagnosticsRequest(request);
                        await app.ExportWorkspaceDiagnosticsReportAsync(diagnostics.WorkspaceUri, diagnostics.FileUri, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                        PrismForALStatus status = PrismForALStatus.OK;
                        // The log records the paths rather than the raw request.
                        server.logger.Information("Received remote procedure call for workspace-diagnostics request {@Request} with status {@Status} [{ElapsedMs:0.000} ms]", dwp, status, sw.Elapsed.TotalMilliseconds);
                        return status;
                    }
                    catch (Exception exception)
                    {
                        PrismForALStatus status = PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("A fatal error occurred during workspace diagnostics operation."), FSharpOption<Exception>.Some(exception)));
                        // On failure, the full request is logged, not just the paths.
                        server.logger.Error(exception, "Error performing workspace diagnostics with request {@Request} and result {@Status}.", request, status);
                        return status;
                    }
                }

                server.logger.Warning("received an invalid request for workspace diagnostics and ignored it {@Request}.", request);
                return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Workspace diagnostics request was empty or otherwise invalid."), FSharpOption<Exception>.None));
            }

            return FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<PrismForALStatus>(FuncConvert.FromFunc((Unit _) => FSharpAsync.AwaitTask(WorkspaceDiagnostics()))),
                null,
                FSharpOption<CancellationToken>.Some(cancellationToken));
        }

        /// <summary>
        /// Requires a non-null request and a non-null, non-empty Path. The Workspace field is
        /// checked only by what happens inside the try.
        /// </summary>
        Task<PrismForALStatus> IPrismForALServer.NavigateToPrismPathAsync(RpcNavigateToPrismPathRequest request, CancellationToken cancellationToken)
        {
            async Task<PrismForALStatus> NavigateToPrismPath()
            {
                RemotingServer server = this;
                RpcNavigateToPrismPathRequest request2 = request;
                Stopwatch sw = Stopwatch.StartNew();
                if (request2 == null)
                {
                    server.logger.Error("Received request for NavigateToPrismPath without a navigate-to-prism-path-request message and ignored it.");
                    return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Received invalid request for navigate to prism path."), FSharpOption<Exception>.None));
                }

                string prismPath = request2.Path;
                if (prismPath != null)
                {
                    string prism = prismPath;
                    if (!prism.Equals(""))
                    {
                        try
                        {
                            // The path is read before navigating, so a malformed path fails without
                            // touching the workspace.
                            var path = PrismPathModule.parseUriString(prism, true);
                            // A null Workspace makes Uri.UnescapeDataString throw
                            // ArgumentNullException, which the catch turns into an error status.
                            await FSharpAsync.StartAsTask(app.NavigateToPrismPathAsync(new Uri(Uri.UnescapeDataString(request2.Workspace)), path), null, FSharpOption<CancellationToken>.Some(cancellationToken)).ConfigureAwait(continueOnCapturedContext: false);
                            PrismForALStatus status = PrismForALStatus.OK;
                            server.logger.Information("Received remote procedure call for navigate-to-prism-path request {@Request} with status {@Status} [{ElapsedMs:0.000} ms]", request2, status, sw.Elapsed.TotalMilliseconds);
                            return status;
                        }
                        catch (Exception exception)
                        {
                            PrismForALStatus status = PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("A fatal error occurred during navigate to prism path operation."), FSharpOption<Exception>.Some(exception)));
                            server.logger.Error(exception, "Error performing navigate to prism path with request {@Request} and result {@Status}.", request2, status);
                            return status;
                        }
                    }
                }

                // Reached when Path is null or empty.
                server.logger.Warning("received an invalid request for navigate to prism path and ignored it {@Request}.", request2);
                return PrismForALStatus.NewStatus(new ForALError(FSharpOption<string>.Some("Navigate to prism path request was empty or otherwise invalid."), FSharpOption<Exception>.None));
            }

            return FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<PrismForALStatus>(FuncConvert.FromFunc((Unit _) => FSharpAsync.AwaitTask(NavigateToPrismPath()))),
                null,
                FSharpOption<CancellationToken>.Some(cancellationToken));
        }

        /// <summary>
        /// Returns an endpoint record instead of a status. Failures carry a null first argument,
        /// with the exception and message in the option fields.
        /// </summary>
        Task<RpcMcpEndpoint> IPrismForALServer.GetMcpEndpointAsync(string workspaceUri, CancellationToken cancellationToken)
        {
            async Task<RpcMcpEndpoint> GetMcpEndpoint()
            {
                RemotingServer server = this;
                string uri = workspaceUri;
                Stopwatch sw = Stopwatch.StartNew();
                if (uri != null)
                {
                    string diagramUri = uri;
                    if (diagramUri != "" && !diagramUri.Equals(""))
                    {
                        try
                        {
                            // The host lookup is synchronous. Its result, found or not, is
                            // converted by McpEndpointOf and logged as the status.
                            RpcMcpEndpoint result = McpEndpointOf(app.TryGetMcpHost(new Uri(Uri.UnescapeDataString(diagramUri))));
                            server.logger.Information("Received remote procedure call for get-mcp-endpoint with status {@Result} [{ElapsedMs:0.000} ms]", result, sw.Elapsed.TotalMilliseconds);
                            return result;
                        }
                        catch (Exception exception)
                        {
                            RpcMcpEndpoint result = new RpcMcpEndpoint(null, FSharpOption<Exception>.Some(exception), FSharpOption<string>.Some("Fatal exception occurred getting MCP endpoint."));
                            server.logger.Error(exception, "Error executing get-mcp-endpoint with result {@Status}.", result);
                            return result;
                        }
                    }
                }

                // Reached when the workspace URI is null or empty.
                RpcMcpEndpoint result2 = new RpcMcpEndpoint(null, FSharpOption<Exception>.None, FSharpOption<string>.Some("Prism not configured to serve diagrams over remoting."));
                server.logger.Warning("Received invalid request for get-mcp-endpoint {@Status}.", result2);
                return result2;
            }

            // The same Delay-and-start wrapper as the other handlers, typed for the endpoint
            // result.
            return FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<RpcMcpEndpoint>(FuncConvert.FromFunc((Unit _) => FSharpAsync.AwaitTask(GetMcpEndpoint()))),
                null,
                FSharpOption<CancellationToken>.Some(cancellationToken));
        }
    }
}
