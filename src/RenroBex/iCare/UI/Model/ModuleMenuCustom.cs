/*
 * List of tree nodes that sets each added node's Parent to the list's owning node.
 */
using System.Collections.Generic;
using MireTec.Models;

namespace RenroBex.iCare.UI.Model
{
    public class SimpleTree : SimpleTreeNode
    {
    }

    public class SimpleTreeNodeList : List<SimpleTreeNode>
    {
        public SimpleTreeNode Parent;

        public SimpleTreeNodeList(SimpleTreeNode Parent)
        {
            this.Parent = Parent;
        }

        /// <summary>
        /// Parent is assigned after insertion. Only these Add overloads do this, so inserting by
        /// another route leaves Parent unset.
        /// </summary>
        public SimpleTreeNode Add(SimpleTreeNode Node)
        {
            base.Add(Node);
            Node.Parent = Parent;
            return Node;
        } 

        /// <summary>
        /// Wraps the menu entry in a new node built with the owner, then reuses the overload above.
        /// </summary>
        public SimpleTreeNode Add(ModuleMenuNode m)
        {
            return Add(new SimpleTreeNode(Parent) { ModuleMenu = m });
        }

        public override string ToString()
        {
            return "Count=" + Count.ToString();
        }
    }
}
