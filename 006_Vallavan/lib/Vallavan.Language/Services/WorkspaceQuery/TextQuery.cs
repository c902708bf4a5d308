// The free text search over the workspace's source (FreeTextSearchDataflow's
// query), written from its callers (the search view model's closures, h/ae/FreeTextSearch.cs).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Services.WorkspaceQuery
{
    /// <summary>
    /// Finds the source lines that hold a text: the objects in scope are searched one after another (in
    /// type and name order), each matching line is a code line link into its object. The search stops
    /// when it is cancelled or when it has found maxLineCount lines.
    /// </summary>
    public sealed class TextQuery
    {
        readonly WorkspaceSymbolIndex symbols;
        readonly string linePattern;
        readonly StringComparison comparison;
        readonly FSharpFunc<int, bool> objectScope;
        readonly int maxLineCount;
        readonly CancellationToken cancellationToken;
        readonly ILogger logger;
        readonly ReplayedResults results = new ReplayedResults();
        readonly TaskCompletionSource completion = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        readonly List<Tuple<Link, int, string>> collected = new List<Tuple<Link, int, string>>();
        ImmutableList<int> sortedCandidates = ImmutableList<int>.Empty;
        ImmutableHashSet<CompilationUnitInfo> compilationUnits = ImmutableHashSet<CompilationUnitInfo>.Empty;
        int started;
        int lineCount;
        int searchedObjectCount;
        int droppedLineCount;

        public TextQuery(WorkspaceSymbolIndex symbols, string linePattern, bool isCaseSensitive, FSharpFunc<int, bool> objectScope, int maxLineCount, CancellationToken cancellationToken, ILogger logger)
        {
            this.symbols = symbols;
            this.linePattern = linePattern ?? "";
            this.comparison = isCaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;
            this.objectScope = objectScope;
            this.maxLineCount = maxLineCount;
            this.cancellationToken = cancellationToken;
            this.logger = logger;
        }

        /// <summary>Starts the search on the thread pool; a second call does nothing.</summary>
        public void Start()
        {
            if (Interlocked.Exchange(ref this.started, 1) == 1)
                return;
            Task.Run(this.Run);
        }

        void Run()
        {
            try
            {
                var candidates = this.symbols.ObjectSymbols.Where(symbol => this.objectScope.Invoke(symbol))
                    .OrderBy(symbol => this.symbols.Object(symbol).Object.ObjectType.SortOrder())
                    .ThenBy(symbol => this.symbols.Name(symbol), StringComparer.OrdinalIgnoreCase)
                    .ToImmutableList();
                Volatile.Write(ref this.sortedCandidates, candidates);
                if (this.linePattern.Length > 0)
                {
                    foreach (var symbol in candidates)
                    {
                        if (this.cancellationToken.IsCancellationRequested || Volatile.Read(ref this.lineCount) >= this.maxLineCount)
                            break;
                        this.SearchObject(symbol);
                        Interlocked.Increment(ref this.searchedObjectCount);
                    }
                }
                this.results.OnCompleted();
                this.completion.TrySetResult();
            }
            catch (Exception ex)
            {
                this.logger?.Error(ex, "The free text search for {Pattern} failed.", this.linePattern);
                this.results.OnError(ex);
                this.completion.TrySetException(ex);
            }
        }

        /// <summary>The object's lines that hold the text: the lines of its file from where the object starts to where the next object of the file starts.</summary>
        void SearchObject(int symbol)
        {
            var node = this.symbols.Object(symbol);
            var path = node.CompilationUnit.Filestamp.Path.Value;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;
            string source;
            try { source = File.ReadAllText(path); }
            catch (IOException ex) { this.logger?.Warning(ex, "The free text search could not read {Path}.", path); return; }
            int start = Math.Clamp(node.Object.Position.StartIndex, 0, source.Length);
            int stop = node.CompilationUnit.AlObjects.Length > 1
                ? this.symbols.ObjectSymbols
                    .Where(other => other != symbol && this.symbols.Object(other).CompilationUnit == node.CompilationUnit)
                    .Select(other => this.symbols.Object(other).Object.Position.StartIndex)
                    .Where(otherStart => otherStart > start)
                    .DefaultIfEmpty(source.Length).Min()
                : source.Length;
            var qoref = node.QualifiedNameReference;
            bool found = false;
            int lineNo = 1 + CountLineBreaks(source, 0, start);
            int lineStart = start == 0 ? 0 : source.LastIndexOf('\n', start - 1) + 1;
            while (lineStart < stop)
            {
                int lineEnd = source.IndexOf('\n', lineStart);
                if (lineEnd < 0 || lineEnd > stop) lineEnd = stop;
                var line = source.AsSpan(lineStart, lineEnd - lineStart);
                if (line.IndexOf(this.linePattern.AsSpan(), this.comparison) >= 0)
                {
                    found = true;
                    if (Interlocked.Increment(ref this.lineCount) > this.maxLineCount)
                    {
                        Interlocked.Increment(ref this.droppedLineCount);
                        break;
                    }
                    var link = Link.NewCodeLineLink(lineStart).Globalize(qoref, null, null, FSharpOption<int>.Some(lineNo));
                    lock (this.collected) this.collected.Add(Tuple.Create(link, lineNo, line.ToString().TrimEnd('\r')));
                    this.results.OnNext(link);
                }
                lineStart = lineEnd + 1;
                lineNo++;
                if (this.cancellationToken.IsCancellationRequested)
                    break;
            }
            if (found)
                ImmutableInterlocked.Update(ref this.compilationUnits, units => units.Add(node.CompilationUnit));
        }

        static int CountLineBreaks(string source, int from, int to)
        {
            int count = 0;
            for (int i = from; i < to; i++)
                if (source[i] == '\n') count++;
            return count;
        }

        /// <summary>How many candidate objects were searched, of how many.</summary>
        public ProgressIndex Progress => new ProgressIndex((uint)Volatile.Read(ref this.searchedObjectCount), FSharpValueOption<uint>.NewValueSome((uint)this.SortedCandidateObjects.Count));

        /// <summary>The matching lines found, those beyond the limit included.</summary>
        public int LineCount => Volatile.Read(ref this.lineCount);
        public int SearchedObjectCount => Volatile.Read(ref this.searchedObjectCount);
        /// <summary>Matching lines found beyond the limit (not handed on).</summary>
        public int DroppedLineCount => Volatile.Read(ref this.droppedLineCount);
        /// <summary>The matching lines handed on as links.</summary>
        public int RealizedLineCount { get { lock (this.collected) return this.collected.Count; } }
        public int MaxLineCount => this.maxLineCount;
        public IImmutableSet<int> CandidateObjects => this.SortedCandidateObjects.ToImmutableHashSet();
        public IImmutableList<int> SortedCandidateObjects => Volatile.Read(ref this.sortedCandidates);
        /// <summary>The files that hold a matching line.</summary>
        public IImmutableSet<CompilationUnitInfo> CompilationUnits => Volatile.Read(ref this.compilationUnits);
        public Task Completion => this.completion.Task;
        /// <summary>Each matching line's link, as it is found (replayed to late subscribers).</summary>
        public IObservable<Link> Results => this.results;
        /// <summary>The lines found so far, in the order they were found: each line's link, number (from 1) and text.</summary>
        public IReadOnlyList<Tuple<Link, int, string>> CollectedLines { get { lock (this.collected) return this.collected.ToList(); } }

        /// <summary>The found links as an observable: a new observer is first handed the links found before it came.</summary>
        sealed class ReplayedResults : IObservable<Link>
        {
            readonly List<Link> links = new List<Link>();
            readonly List<IObserver<Link>> observers = new List<IObserver<Link>>();
            Exception error;
            bool completed;

            public IDisposable Subscribe(IObserver<Link> observer)
            {
                Link[] earlier;
                lock (this.links)
                {
                    earlier = this.links.ToArray();
                    if (!this.completed && this.error == null) this.observers.Add(observer);
                }
                foreach (var link in earlier) observer.OnNext(link);
                if (this.error != null) observer.OnError(this.error);
                else if (this.completed) observer.OnCompleted();
                return new Unsubscriber(this, observer);
            }

            IObserver<Link>[] Observers() { lock (this.links) return this.observers.ToArray(); }

            public void OnNext(Link link)
            {
                lock (this.links) this.links.Add(link);
                foreach (var observer in this.Observers()) observer.OnNext(link);
            }

            public void OnCompleted()
            {
                lock (this.links) this.completed = true;
                foreach (var observer in this.Observers()) observer.OnCompleted();
            }

            public void OnError(Exception error)
            {
                lock (this.links) this.error = error;
                foreach (var observer in this.Observers()) observer.OnError(error);
            }

            sealed class Unsubscriber(ReplayedResults results, IObserver<Link> observer) : IDisposable
            {
                public void Dispose() { lock (results.links) results.observers.Remove(observer); }
            }
        }
    }
}
