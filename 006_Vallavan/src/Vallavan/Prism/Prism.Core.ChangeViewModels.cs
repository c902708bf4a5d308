using System;
using Microsoft.FSharp.Core;

// The change view models of Prism.Core.Contracts.cs (they derive from the object element view models,
// so they build with those; the interfaces of Prism.Core.Contracts.cs do not wait for them).

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class ActionChangeViewModel: DeclarationLinkableViewModel
    {
        [JetBrains.Annotations.NotNull]
        internal Vallavan.Syntax.Identifier identifier;

        /// <summary>Whether the filter accepts the changed element's name.</summary>
        public virtual bool Matches(Vallavan.Syntax.IdNameFilter searchExpression) => searchExpression.Matches(this.identifier);

        /// <summary>The name of the element the change is anchored at (or changes).</summary>
        public string Name => this.identifier.Name;

    }

}

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class AppliedMoveActionChangeViewModel: ObjectElementViewModel
    {
        [JetBrains.Annotations.NotNull]
        internal MoveActionChangeViewModel change;

        public override bool IsHeader => false;

    }

}

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class AppliedMoveControlChangeViewModel: ObjectElementViewModel
    {
        [JetBrains.Annotations.NotNull]
        internal MoveControlChangeViewModel change;

        public override bool IsHeader => false;

    }

}

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class ControlChangeViewModel: DeclarationLinkableViewModel
    {
        [JetBrains.Annotations.NotNull]
        internal Vallavan.Syntax.Identifier identifier;

        /// <summary>Whether the filter accepts the changed element's name.</summary>
        public virtual bool Matches(Vallavan.Syntax.IdNameFilter searchExpression) => searchExpression.Matches(this.identifier);

        /// <summary>The name of the element the change is anchored at (or changes).</summary>
        public string Name => this.identifier.Name;

    }

}
