namespace Vallavan.Syntax
{
    /// <summary>The case tests of an obsolete state, in the form its callers read a union's cases.</summary>
    public static class ObsoleteStateCases
    {
        extension(ObsoleteState s)
        {
            public bool IsNo => s == ObsoleteState.No;
            public bool IsPending => s == ObsoleteState.Pending;
            public bool IsRemoved => s == ObsoleteState.Removed;
            public bool IsMoved => s == ObsoleteState.Moved;
            public bool IsPendingMove => s == ObsoleteState.PendingMove;
        }
    }
}
