/*
 * A TreeNode that also carries a Map and an integer index, so code that gets the node back from
 * the tree can read the Map and index stored on it; they start as null and 0.
 */
using System.Windows.Forms;

namespace JohtoMap
{
    public class CustomTreeNode : TreeNode
    {
        private int itemIndex = 0;
        private Map assignedMap;

        public CustomTreeNode()
        {
        }
        public CustomTreeNode(string key)
        {
            Text = key;
        }

        public Map AssignedMap
        {
            get
            {
                return assignedMap;
            }
            set
            {
                assignedMap = value;
            }
        }
        public int ItemIndex
        {
            get
            {
                return itemIndex;
            }
            set
            {
                itemIndex = value;
            }
        }
    }
}
