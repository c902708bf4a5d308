/*
 * Maps identifier kinds to text element Style resources, which are looked up by key through
 * SkinResources. Each method chooses one key from its flags and returns the lookup result.
 */
using System;
using System.Windows;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    [Serializable]
    public sealed class KnownStyles
    {
        /// <summary>
        /// A local scope selects a local key and any other scope a global key. isTemporary then
        /// selects the temporary variant, so a non-local temporary variable gets the global
        /// temporary style.
        /// </summary>
        public static Style GetVariableStyle(VariableScope scope, bool isTemporary)
        {
            if (scope.IsLocal && !isTemporary) return SkinResources.lookupAs<Style>("CodeLocalVariableIdentifierTextElementStyle");
            if (scope.IsLocal && isTemporary)  return SkinResources.lookupAs<Style>("CodeLocalVariableTemporaryIdentifierTextElementStyle");
            if (isTemporary)                   return SkinResources.lookupAs<Style>("CodeGlobalVariableTemporaryIdentifierTextElementStyle");
            return SkinResources.lookupAs<Style>("CodeGlobalVariableIdentifierTextElementStyle");
        }

        /// <summary>A parameter's name: a temporary record parameter in the temporary style.</summary>
        public static Style GetParameterStyle(bool isTemporary) =>
            SkinResources.lookupAs<Style>(isTemporary ? "CodeParameterTemporaryIdentifierTextElementStyle" : "CodeParameterIdentifierTextElementStyle");

        /// <summary>A named return value's name: one of a record type in the record style.</summary>
        public static Style GetReturnVariableStyle(bool isRecord) =>
            SkinResources.lookupAs<Style>(isRecord ? "CodeReturnVariableRecordIdentifierTextElementStyle" : "CodeReturnVariableIdentifierTextElementStyle");
    }
}
