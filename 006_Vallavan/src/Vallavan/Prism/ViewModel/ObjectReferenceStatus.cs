/*
 * Three states of an object reference: parsed, parse error, or unavailable.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;

    [Serializable]
    public enum ObjectReferenceStatus
    {
        Parsed,
        ParseError,
        Unavailable,
    }
}
