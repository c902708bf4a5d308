/*
 * Carries one immutable result block: a compilation unit, an integer object reference, a list of
 * Link values and an exhausted flag. All four are passed to the constructor and only read back
 * through getter-only properties. ToString formats the whole record, nested values included, with
 * F# structured printing.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    /// <summary>
    /// NoEquality and NoComparison stop F# code from using = or compare on this record; Equals and
    /// GetHashCode are not overridden, so equality here is by reference.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class FlatLinksBlockInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CompilationUnitInfo compilationUnit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int objectRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<Link> links;

        /// <summary>
        /// Stored exactly as passed; nothing here checks it against the links list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool exhausted;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public CompilationUnitInfo CompilationUnit { [DebuggerNonUserCode] get => compilationUnit; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int ObjectRef { [DebuggerNonUserCode] get => objectRef; }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<Link> Links { [DebuggerNonUserCode] get => links; }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool Exhausted { [DebuggerNonUserCode] get => exhausted; }

        /// <summary>
        /// DynamicDependency keeps every field and property of this type through trimming, so
        /// reflection over them, as in the %+A formatting, still finds them.
        /// </summary>
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(FlatLinksBlockInfo))]
        public FlatLinksBlockInfo(CompilationUnitInfo compilationUnit,
                                  int objectRef,
                                  FSharpList<Link> links,
                                  bool exhausted) { this.compilationUnit = compilationUnit; this.objectRef = objectRef; this.links = links; this.exhausted = exhausted; }

        /// <summary>
        /// %+A prints each field by name and walks into nested values, so the output grows with the
        /// links list and is rebuilt on each call.
        /// </summary>
        public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlatLinksBlockInfo,string>>((Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<FlatLinksBlockInfo,string>,Microsoft.FSharp.Core.Unit,string,string,FlatLinksBlockInfo>)new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<FlatLinksBlockInfo,string>,Microsoft.FSharp.Core.Unit,string,string,FlatLinksBlockInfo>("%+A")).Invoke(this); }
    }
}
