namespace Vallavan.Graph
{
    public abstract partial class CodeGraphDetail
    {
        /// <summary>Whether a graph of this detail holds what one of <paramref name="other"/>'s detail holds: a full graph holds the procedural one.</summary>
        public bool Contains(CodeGraphDetail other) => IsFull || other.IsProcedural;
    }
}
