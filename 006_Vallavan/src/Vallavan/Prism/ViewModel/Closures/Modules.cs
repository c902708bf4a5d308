/*
 * Builds F# function objects for module definition view models: a shared filter instance,
 * per-definition action closures, and a selection closure. Each closure holds the
 * ModuleDefinitionViewModel it was built for, so invoking it later acts on that definition.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.Closures;

static partial class Modules
{
    /// <summary>
    /// Hands back the one static Filter instance for each T instead of allocating, since Filter
    /// keeps no state.
    /// </summary>
    internal static FSharpFunc<T, bool> filter<T>()
        where T : class =>
        Filter<T>.Instance;

    internal static FSharpFunc<T, Unit> moduleAction<T>(ModuleDefinitionViewModel definition) =>
        new ModuleAction<T>(definition);

    [Serializable]
    internal sealed class SelectModule
        : FSharpFunc<object, Unit>
    {
        public ModuleDefinitionViewModel definition;

        [System.Diagnostics.DebuggerNonUserCode]
        internal SelectModule(ModuleDefinitionViewModel definition)
        {
            this.definition = definition;
        }

        public override Unit Invoke(object _)
        {
            // Selection goes through the definition's context using the module definition Id; the
            // command argument is ignored.
            definition.context.SelectModule(definition.moduleDefinition.Id);
            // F# represents the Unit value as null in C#, so this is the normal return.
            return null;
        }
    }

    [Serializable]
    internal sealed partial class Filter<T>
        : FSharpFunc<T, bool>
        where T : class
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal Filter()
        {
        }

        internal static readonly Filter<T> Instance = new();
    }

    [Serializable]
    internal sealed partial class ModuleAction<T>
        : FSharpFunc<T, Unit>
    {
        public ModuleDefinitionViewModel definition;

        [System.Diagnostics.DebuggerNonUserCode]
        internal ModuleAction(ModuleDefinitionViewModel definition)
        {
            this.definition = definition;
        }
    }
}
