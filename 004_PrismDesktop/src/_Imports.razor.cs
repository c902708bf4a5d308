/*
 * Declares a public class whose only member, a protected Execute method, has an empty body.
 */
namespace Prism.Desktop;

public class _Imports
{
    protected void Execute() { }
}
