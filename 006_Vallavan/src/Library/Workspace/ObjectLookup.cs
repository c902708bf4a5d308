// The WPF app's own library: the object lookups the object views run off the UI thread, from the
// workspace's symbol index: the object of a symbol with its module and the file that holds
// it, and that file.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;

namespace Vallavan.Workspace
{
    public static class ObjectLookup
    {
        /// <summary>
        /// The object of a symbol: its module, its parsed object and the source file that holds it
        /// (none when the object was not read from a file).
        /// </summary>
        public static FSharpAsync<ObjectLookupResult> LookupObjectAsync(WorkspaceSymbolIndex index, int symbol) =>
            FSharpAsync.AwaitTask(Task.Run(() =>
            {
                ObjectSymbolIndexNode node = index.Object(symbol);
                return new ObjectLookupResult(node.ModuleId, FSharpValueOption<AlObject>.NewValueSome(node.Object), TrySourceFileOf(node));
            }));

        /// <summary>The parsed object of a symbol with the module it is in.</summary>
        public static FSharpAsync<ModuleItem<AlObject>> LookupModuleObjectAsync(WorkspaceSymbolIndex index, int symbol) =>
            FSharpAsync.AwaitTask(Task.Run(() =>
            {
                ObjectSymbolIndexNode node = index.Object(symbol);
                return new ModuleItem<AlObject>(node.ModuleId, node.Object);
            }));

        /// <summary>The file that holds a symbol's object, read through a provider of its folder.</summary>
        public static FSharpAsync<SourceFileInfo> SourceFileInfoAsync(WorkspaceSymbolIndex index, int symbol) =>
            FSharpAsync.AwaitTask(Task.Run(() => SourceFileOf(index.Object(symbol))));

        static SourceFileInfo SourceFileOf(ObjectSymbolIndexNode node)
        {
            string fullPath = Path.GetFullPath(node.CompilationUnit.Filestamp.Path.Value);
            var options = PhysicalFileProviderOptions.Create(FilePath.New(Path.GetDirectoryName(fullPath)), null, ListModule.OfArray(new[] { AccessControl.Read }));
            return new SourceFileInfo(new SourceFile(new PhysicalFileProvider(options), FileName.FromFileName(Path.GetFileName(fullPath))));
        }

        static FSharpValueOption<SourceFileInfo> TrySourceFileOf(ObjectSymbolIndexNode node) =>
            string.IsNullOrEmpty(node.CompilationUnit.Filestamp.Path.Value)
                ? FSharpValueOption<SourceFileInfo>.ValueNone
                : FSharpValueOption<SourceFileInfo>.NewValueSome(SourceFileOf(node));
    }
}
