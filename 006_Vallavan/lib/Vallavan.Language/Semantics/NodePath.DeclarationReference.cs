using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;

namespace Vallavan.Semantics
{
    public abstract partial class NodePath
    {
        /// <summary>
        /// The declaration the path ends at, as a reference from outside its object (the object
        /// itself for an object step); None for steps that are no declaration (code, properties...).
        /// </summary>
        public FSharpOption<DeclarationReference> TryDeclarationReference(WorkspaceSymbolIndex symbols)
        {
            if (this is ObjectStep)
                return QualifiedObjectRef is { } self ? FSharpOption<DeclarationReference>.Some(DeclarationReference.NewObjectReference(self)) : null;
            var local = TryLocalDeclarationReference();
            if (local is null)
                return null;
            var objectRef = ObjectSymbol >= 0 ? symbols.Object(ObjectSymbol).QualifiedNameReference : QualifiedObjectRef;
            return objectRef is null ? FSharpOption<DeclarationReference>.Some(local) : FSharpOption<DeclarationReference>.Some(DeclarationReference.NewExternalReference(objectRef, local));
        }

        /// <summary>The declaration the last step stands for, as its object names it; null when it is none.</summary>
        internal DeclarationReference TryLocalDeclarationReference() => this switch
        {
            FieldStep x => DeclarationReference.NewFieldDeclarationReference(new TypedIdentifier(x.Item.Node.Item3, x.Item.Node.Item4)),
            KeyStep { Item.Node: Key.KeyDefinition k } => DeclarationReference.NewKeyDeclarationReference(k.Item2),
            EnumValueStep { Item.Node: EnumValue.EnumValueDefinition v } => DeclarationReference.NewEnumValueDeclarationReference(v.Item2),
            ProcedureStep { Item.Node: ProcedureDeclaration.Procedure p } => DeclarationReference.NewProcedureDeclarationReference(p.Item1),
            TriggerStep x => DeclarationReference.NewTriggerDeclarationReference(x.Item.Node.Identifier),
            ParameterStep { Item.Node: ParameterDeclaration.Parameter p } =>
                DeclarationReference.NewParameterDeclarationReference(new TypedIdentifier(p.Item2, p.Item3), p.Item1),
            // A variable of the object is global; one under a procedure or trigger is local.
            VariableStep x => DeclarationReference.NewVariableDeclarationReference(
                new TypedIdentifier(x.Item.Node.Identifier, x.Item.Node.TypeDefinition),
                x.Item.Parent is ObjectStep ? VariableScope.NewGlobal(null) : VariableScope.Local),
            _ => null,
        };
    }
}
