// The WPF app's missing code graph schema of the object page's named declarations, written from its
// caller (TextConstViewModel's search commands in VariableViewModel.cs).
namespace Vallavan.Graph
{
    public static class PropertyGraphSchema
    {
        /// <summary>
        /// The label a searchable named declaration of an object (a text constant, like a variable) has
        /// in the code graph: its usages and inbound flows are searched as a variable node's.
        /// </summary>
        public static NodeLabel Searchable => NodeLabel.VariableNode;
    }
}
