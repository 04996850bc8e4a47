using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A list of tree nodes: the nodes a TreeView has selected or moves.
    /// </summary>
    public class TreeNodeList : List<TreeNode>
    {
    }
}
