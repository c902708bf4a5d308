namespace Vallavan.Prism
{
    // The cases of WorkflowState that the workspace startup window names by their classes:
    // Running is the Working case, Cancelation the Cancelled case, and Canceling (tag 4) the
    // time between the user's Cancel and the work's end. Equality stays by tag.
    public partial class WorkflowState
    {
        public bool IsCanceling => Tag == 4;

        public sealed class Running : WorkflowState
        {
            public Running() : base(0)
            {
            }
        }

        public sealed class Cancelation : WorkflowState
        {
            public Cancelation() : base(2)
            {
            }
        }

        public sealed class Canceling : WorkflowState
        {
            public Canceling() : base(4)
            {
            }
        }
    }
}
