using System;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A tree node that carries the kind of entry it shows (Type) and the object behind it (Value).
    /// </summary>
    public class TreeNodeEx : TreeNode
    {
        private int type;
        private object value;

        public TreeNodeEx(string text) : base(text)
        {
        }

        public TreeNodeEx(string text, int type) : base(text)
        {
            this.type = type;
        }

        public TreeNodeEx(string text, object value, int imageIndex) : base(text, imageIndex, imageIndex)
        {
            this.value = value;
        }

        /// <summary>The kind of entry (the caller's node type number).</summary>
        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>The object the node stands for.</summary>
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>The node's text as the user reads it.</summary>
        public string LocalizedText
        {
            get { return Tools.Translate(Text); }
        }

        /// <summary>Adds a child node with the given text and returns it.</summary>
        public TreeNodeEx AddToNodes(string text)
        {
            TreeNodeEx node = new TreeNodeEx(text);
            Nodes.Add(node);
            return node;
        }

        /// <summary>Adds a child node with the given text and value and returns it.</summary>
        public TreeNodeEx AddToNodes(string text, object value)
        {
            TreeNodeEx node = AddToNodes(text);
            node.Value = value;
            return node;
        }

        /// <summary>Adds a child node for each text.</summary>
        public void AddToNodes(string[] texts)
        {
            foreach (string text in texts)
            {
                AddToNodes(text);
            }
        }

        /// <summary>Adds a child node with the given text and type and returns it.</summary>
        public TreeNodeEx AddToNodes(string text, int type)
        {
            TreeNodeEx node = new TreeNodeEx(text, type);
            Nodes.Add(node);
            return node;
        }
    }
}
