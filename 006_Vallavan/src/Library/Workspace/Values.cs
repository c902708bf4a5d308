// The WPF app's own library: values of Vallavan.Workspace that carry the language
// model's types (object references, parsed objects), so they stand here beside the app.
using System;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Workspace
{
    /// <summary>
    /// A reference to an object, qualified by the module that declares it when that is known: the
    /// same name can stand for objects of different modules.
    /// </summary>
    [Serializable]
    public sealed record QualifiableObjectReference(FSharpValueOption<Guid> Module, ObjectReference Object)
    {
        public override string ToString() => this.Module.IsSome ? this.Module.Value + "/" + this.Object : this.Object.ToString();

        /// <summary>The reference with its module; None when the module is not known.</summary>
        public FSharpOption<QualifiedObjectReference> TryQualifiedObjectReference() =>
            this.Module.IsSome ? FSharpOption<QualifiedObjectReference>.Some(new QualifiedObjectReference(this.Module.Value, this.Object)) : null;
    }

    // A value of one module (ModuleItem<T>: the module's id with the item) is the language
    // model's record, in this namespace (lib/Vallavan.Language).

    /// <summary>
    /// What looking an object up in the workspace finds: the module it is in, its parsed body and
    /// the source file that holds it (None when the object is known only by its symbols).
    /// </summary>
    [Serializable]
    public sealed record ObjectLookupResult(Guid ModuleId, FSharpValueOption<AlObject> Body, FSharpValueOption<SourceFileInfo> SourceCode);
}
