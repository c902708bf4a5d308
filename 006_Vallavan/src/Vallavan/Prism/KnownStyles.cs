using System;
using System.Windows;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    [Serializable]
    public sealed class KnownStyles
    {
        public static Style GetVariableStyle(VariableScope scope, bool isTemporary)
        {
            // Order matters: local scope is checked first, then temporary status picks between the
            // two global styles.
            if (scope.IsLocal && !isTemporary) return SkinResources.lookupAs<Style>("CodeLocalVariableIdentifierTextElementStyle");
            if (scope.IsLocal && isTemporary)  return SkinResources.lookupAs<Style>("CodeLocalVariableTemporaryIdentifierTextElementStyle");
            if (isTemporary)                   return SkinResources.lookupAs<Style>("CodeGlobalVariableTemporaryIdentifierTextElementStyle");
            return SkinResources.lookupAs<Style>("CodeGlobalVariableIdentifierTextElementStyle");
        }
    }
}
