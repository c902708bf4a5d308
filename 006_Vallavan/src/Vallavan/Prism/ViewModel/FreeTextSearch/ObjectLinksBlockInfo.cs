/*
 * Groups a compilation unit, an integer object reference, an optional AlObject and a list of Link
 * values into one immutable record. The constructor sets all four once, and they are read through
 * getter-only properties. ToString renders all four fields with F# structured printing.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    /// <summary>
    /// As an F# record marked NoEquality and NoComparison, it cannot be compared with = or compare
    /// in F#, and C# Equals falls back to reference identity.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ObjectLinksBlockInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CompilationUnitInfo compilationUnit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int objectRef;

        /// <summary>
        /// FSharpOption represents None as null, so code reading Object must test for null, or use
        /// the option helpers, before touching Value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<AlObject> alObject;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<Link> links;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public CompilationUnitInfo CompilationUnit { [DebuggerNonUserCode] get => compilationUnit; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int ObjectRef { [DebuggerNonUserCode] get => objectRef; }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<AlObject> Object { [DebuggerNonUserCode] get => alObject; }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpList<Link> Links { [DebuggerNonUserCode] get => links; }

        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(ObjectLinksBlockInfo))]
        public ObjectLinksBlockInfo(CompilationUnitInfo compilationUnit,
                                    int objectRef,
                                    FSharpOption<AlObject> @object,
                                    FSharpList<Link> links) { this.compilationUnit = compilationUnit; this.objectRef = objectRef; alObject = @object; this.links = links; }

        /// <summary>
        /// %+A prints field names and nested values, including the option as Some or None and each
        /// link in the list.
        /// </summary>
        public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectLinksBlockInfo,string>>((Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ObjectLinksBlockInfo,string>,Microsoft.FSharp.Core.Unit,string,string,ObjectLinksBlockInfo>)new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ObjectLinksBlockInfo,string>,Microsoft.FSharp.Core.Unit,string,string,ObjectLinksBlockInfo>("%+A")).Invoke(this); }
    }
}
