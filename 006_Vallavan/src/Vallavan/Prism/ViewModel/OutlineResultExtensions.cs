using System.Collections.Generic;
using Serilog;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>Functions on a written outline.</summary>
    public static class OutlineResultExtensions
    {
        /// <summary>
        /// The outline shown with other view settings: every node's data takes them (what it shows of
        /// types, property values, indices...), and the result holds the same forest, kinds and flags.
        /// The outline is changed in place, so callers hand in a copy.
        /// </summary>
        public static OutlineResult withViewSettings(OutlineResult outline, ObjectViewSettingsViewModel settings, ILogger logger)
        {
            int count = 0;
            var pending = new Stack<ObservableTreeNode>();
            foreach (var root in outline.Forest) pending.Push(root.Node);
            while (pending.Count > 0)
            {
                var node = pending.Pop();
                if (node.Data is OutlineDataViewModel data)
                {
                    data.viewSettings = settings;
                    count++;
                }
                foreach (var child in node.Children) pending.Push(child);
            }
            logger.Debug("Outline of {Count} nodes shown with the settings {Settings}", count, settings.instanceLabel);
            return new OutlineResult(outline.Forest, outline.NodeKinds, outline.HasExtensionImports);
        }
    }
}
