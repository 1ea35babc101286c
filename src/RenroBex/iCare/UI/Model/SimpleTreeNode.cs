using System.Collections.Generic;
using System.Linq;
using MireTec.Models;

namespace RenroBex.iCare.UI.Model
{
    public enum TreeTraversalType
    {
        DepthFirst,
        BreadthFirst
    }

    /// <summary>
    /// TopDown yields a parent before its children, BottomUp the children before their parent.
    /// </summary>
    public enum TreeTraversalDirection
    {
        TopDown,
        BottomUp
    }

    public class SimpleTreeNode
    {
        public SimpleTreeNode Parent;
        public ModuleMenuNode ModuleMenu { get; set; }
        public SimpleTreeNodeList Children { get; private set; }

        public SimpleTreeNode()
        {
            Children = new SimpleTreeNodeList(this);
        }

        public SimpleTreeNode(SimpleTreeNode parent)
            : this()
        {
            Parent = parent;
        }

        /// <summary>
        /// Number of ancestors: 0 for the root, 1 for its children.
        /// </summary>
        public int Depth
        {
            get
            {
                int depth = 0;
                for (var node = Parent; node != null; node = node.Parent)
                {
                    depth++;
                }
                return depth;
            }
        }

        public IEnumerable<SimpleTreeNode> GetEnumerable(TreeTraversalType type, TreeTraversalDirection direction)
        {
            var nodes = new List<SimpleTreeNode>();
            if (type == TreeTraversalType.BreadthFirst)
            {
                var queue = new Queue<SimpleTreeNode>();
                queue.Enqueue(this);
                while (queue.Count > 0)
                {
                    var node = queue.Dequeue();
                    nodes.Add(node);
                    foreach (var child in node.Children)
                    {
                        queue.Enqueue(child);
                    }
                }
            }
            else
            {
                AddDepthFirst(this, nodes);
            }
            if (direction == TreeTraversalDirection.BottomUp)
            {
                nodes.Reverse();
            }
            return nodes;
        }

        private static void AddDepthFirst(SimpleTreeNode node, List<SimpleTreeNode> nodes)
        {
            nodes.Add(node);
            foreach (var child in node.Children.ToList())
            {
                AddDepthFirst(child, nodes);
            }
        }
    }
}
