/*
 * Pairs a compilation unit and an integer object reference with one CodeFormatter.CodeFragment,
 * fixing all three in the constructor and exposing them through getter-only properties. ToString
 * renders the record with F# structured printing.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    /// <summary>
    /// NoEquality and NoComparison bar F# equality and ordering on this record; without overrides
    /// of Equals or GetHashCode, two instances holding the same values are still unequal.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SourceCodeBlockInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CompilationUnitInfo compilationUnit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int objectRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CodeFormatter.CodeFragment source;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public CompilationUnitInfo CompilationUnit { [DebuggerNonUserCode] get => compilationUnit; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int ObjectRef { [DebuggerNonUserCode] get => objectRef; }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public CodeFormatter.CodeFragment Source { [DebuggerNonUserCode] get => source; }

        /// <summary>
        /// The constructor stores its arguments as given, without null checks; DynamicDependency
        /// keeps the fields and properties available to reflection after trimming.
        /// </summary>
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(SourceCodeBlockInfo))]
        public SourceCodeBlockInfo(CompilationUnitInfo compilationUnit, int objectRef, CodeFormatter.CodeFragment source) { this.compilationUnit = compilationUnit; this.objectRef = objectRef; this.source = source; }

        /// <summary>
        /// The %+A format lists each field by name, so any change to the record's fields shows up
        /// directly in this text.
        /// </summary>
        public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SourceCodeBlockInfo,string>>((Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<SourceCodeBlockInfo,string>,Microsoft.FSharp.Core.Unit,string,string,SourceCodeBlockInfo>)new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<SourceCodeBlockInfo,string>,Microsoft.FSharp.Core.Unit,string,string,SourceCodeBlockInfo>("%+A")).Invoke(this); }
    }
}
