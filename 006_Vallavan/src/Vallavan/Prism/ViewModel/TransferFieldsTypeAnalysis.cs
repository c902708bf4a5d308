using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Whether a source field's value can be copied into the target field of the same number (the
    /// TransferFields rule): the types, the extensions the fields come from, and the fields that
    /// are never copied (obsolete-removed, flow fields and flow filters).
    /// </summary>
    public static class TransferFieldsTypeAnalysis
    {
        /// <summary>One side of a pair: the module that declares the field, its type and its flags.</summary>
        [Serializable]
        public sealed class MatchableField
        {
            internal readonly Guid moduleId;
            internal readonly TypeDefinition typeDef;
            internal readonly bool isObsoleteRemoved;
            internal readonly bool isFlowFieldClass;

            public MatchableField(Guid moduleId, TypeDefinition typeDef, bool isObsoleteRemoved, bool isFlowFieldClass)
            {
                this.moduleId = moduleId;
                this.typeDef = typeDef;
                this.isObsoleteRemoved = isObsoleteRemoved;
                this.isFlowFieldClass = isFlowFieldClass;
            }

            public Guid ModuleId => moduleId;
            public TypeDefinition TypeDefinition => typeDef;
            public bool IsObsoleteRemoved => isObsoleteRemoved;
            public bool IsFlowFieldClass => isFlowFieldClass;
        }

        /// <summary>How an accepted type pair fits: the same type, a longer target, or one enum into another.</summary>
        [Serializable]
        public sealed class TypeAccept
        {
            internal readonly int tag;
            TypeAccept(int tag) => this.tag = tag;
            public static TypeAccept Exact { get; } = new TypeAccept(0);
            public static TypeAccept DifferentSize { get; } = new TypeAccept(1);
            public static TypeAccept EnumCoercion { get; } = new TypeAccept(2);
            public bool IsExact => tag == 0;
            public bool IsDifferentSize => tag == 1;
            public bool IsEnumCoercion => tag == 2;
        }

        /// <summary>Why a type pair is refused: a text longer than the target holds, or other types.</summary>
        [Serializable]
        public sealed class TypeError
        {
            internal readonly int tag;
            TypeError(int tag) => this.tag = tag;
            public static TypeError TextOverflow { get; } = new TypeError(0);
            public static TypeError Mismatch { get; } = new TypeError(1);
            public bool IsTextOverflow => tag == 0;
            public bool IsMismatch => tag == 1;
        }

        /// <summary>Whether both fields come from the same module (Match) or not (Mismatch).</summary>
        [Serializable]
        public sealed class ModuleCheckResult : IEquatable<ModuleCheckResult>, IStructuralEquatable
        {
            internal readonly int tag;
            ModuleCheckResult(int tag) => this.tag = tag;
            public static ModuleCheckResult Match { get; } = new ModuleCheckResult(0);
            public static ModuleCheckResult Mismatch { get; } = new ModuleCheckResult(1);
            public bool IsMatch => tag == 0;
            public bool IsMismatch => tag == 1;
            public bool Equals(ModuleCheckResult other) => other is not null && other.tag == tag;
            public override bool Equals(object obj) => Equals(obj as ModuleCheckResult);
            public bool Equals(object other, IEqualityComparer comparer) => Equals(other as ModuleCheckResult);
            public override int GetHashCode() => tag;
            public int GetHashCode(IEqualityComparer comparer) => tag;
        }

        /// <summary>The result of checking one pair: both sides, the module check and the type check.</summary>
        [Serializable]
        public sealed class CheckResult
        {
            internal readonly MatchableField sourceField;
            internal readonly MatchableField targetField;
            internal readonly ModuleCheckResult moduleCheck;
            internal readonly FSharpResult<TypeAccept, TypeError> typeCheck;

            public CheckResult(MatchableField sourceField, MatchableField targetField, ModuleCheckResult moduleCheck, FSharpResult<TypeAccept, TypeError> typeCheck)
            {
                this.sourceField = sourceField;
                this.targetField = targetField;
                this.moduleCheck = moduleCheck;
                this.typeCheck = typeCheck;
            }

            public MatchableField Source => sourceField;
            public MatchableField Target => targetField;
            public ModuleCheckResult ForModule => moduleCheck;
            public FSharpResult<TypeAccept, TypeError> ForType => typeCheck;

            /// <summary>The pair is left out of the copy: a flagged field on either side, or different modules.</summary>
            public bool IsDisqualified =>
                sourceField.isObsoleteRemoved || sourceField.isFlowFieldClass
                || targetField.isObsoleteRemoved || targetField.isFlowFieldClass
                || moduleCheck.IsMismatch;

            /// <summary>The value is copied: the pair is not disqualified and the types fit.</summary>
            public bool IsAssignable => !IsDisqualified && typeCheck.IsOk;
        }

        /// <summary>Checks the pair of fields of one number.</summary>
        public static CheckResult Check(MatchableField source, MatchableField target) =>
            new CheckResult(
                source,
                target,
                source.moduleId == target.moduleId ? ModuleCheckResult.Match : ModuleCheckResult.Mismatch,
                CheckTypes(source.typeDef, target.typeDef));

        /// <summary>
        /// Equal types match; a Text or Code fits a target of the same kind that is as long or
        /// unbounded (a longer source overflows); one enum goes into another by its value.
        /// </summary>
        public static FSharpResult<TypeAccept, TypeError> CheckTypes(TypeDefinition source, TypeDefinition target)
        {
            if (Equals(source, target))
                return FSharpResult<TypeAccept, TypeError>.NewOk(TypeAccept.Exact);
            switch (source, target)
            {
                case (TypeDefinition.TypeText s, TypeDefinition.TypeText t):
                    return Fits(s.Item1 == null ? (int?)null : s.Item1.Value, t.Item1 == null ? (int?)null : t.Item1.Value);
                case (TypeDefinition.TypeCode s, TypeDefinition.TypeCode t):
                    return Fits(s.Item1, t.Item1);
                case (TypeDefinition.TypeEnum, TypeDefinition.TypeEnum):
                    return FSharpResult<TypeAccept, TypeError>.NewOk(TypeAccept.EnumCoercion);
                default:
                    return FSharpResult<TypeAccept, TypeError>.NewError(TypeError.Mismatch);
            }
        }

        /// <summary>A length of null (or 0 for Code) is unbounded.</summary>
        static FSharpResult<TypeAccept, TypeError> Fits(int? source, int? target)
        {
            int? Bound(int? n) => n is null or <= 0 ? null : n;
            var (s, t) = (Bound(source), Bound(target));
            return t is null || (s is not null && s <= t)
                ? FSharpResult<TypeAccept, TypeError>.NewOk(TypeAccept.DifferentSize)
                : FSharpResult<TypeAccept, TypeError>.NewError(TypeError.TextOverflow);
        }
    }
}
