/*
 * Tree node that keeps a BaseObject in its Tag. When built from an object, its text is the last
 * string of that object's ToStringArray; a null object, or a null or empty array, leaves the text
 * empty.
 */
using System;
using System.Windows.Forms;
using CyraTia.DataBase;

namespace Torbetra.Windows.Forms
{
    public class DbTreeNode : TreeNode
    {
        /// <summary>
        /// Reads back through Tag, so anything other than a BaseObject stored in Tag comes back as
        /// null.
        /// </summary>
        public BaseObject Object { get { return Tag as BaseObject; } set { Tag = value; } }

        public DbTreeNode()
            : base()
        {
        }

        public DbTreeNode(BaseObject obj)
            : base()
        {
            Object = obj;
            if (obj == null)
                return;
            string[] texts = obj.ToStringArray();
            if (texts != null && texts.Length > 0)
                Text = texts[texts.Length - 1];
        }
    }
}
