namespace Vallavan.Basis
{
    /// <summary>
    /// A node and one of its children, as a forest projection hands them to the step that links the
    /// child under the parent.
    /// </summary>
    [System.Serializable]
    public sealed record ParentChild<T>(T Parent, T Child);
}
