using Prism.Layout;

namespace Prism.UI;

/// <summary>
/// How an attribute <c>[...]</c> condition on a selector operand matches.
/// </summary>
public enum AttributeMatch : byte
{
    /// <summary>
    /// Exists checks only that the attribute is present. The other members compare its value.
    /// </summary>
    Exists, Equals, Word, DashPrefix, Prefix, Suffix, Contains,
}
