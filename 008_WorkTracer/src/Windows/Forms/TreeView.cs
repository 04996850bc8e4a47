/*
 * Extends the standard WinForms tree control with custom painting, multi-selection, node moving by
 * mouse drag, and lookup of nodes by backslash-separated text paths. For any theme other than
 * Standart, WndProc takes over the paint message. In the XP theme it calls OnPaint and PaintTree,
 * drawing into an offscreen bitmap unless Quality is Low, then copies the update rectangle to the
 * screen. The updateRect field set there is the clip every Paint method tests against.
 * SelectedNodes holds the multi-selection that OnAfterSelect maintains and PaintTree highlights;
 * OnItemDrag, OnMouseMove and OnMouseUp run a drag through the moving-node list, raising the
 * cancellable move events at each stage. AddNode and ReplaceNodeContent queue their work onto the
 * control's thread with BeginInvoke.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The base control still owns the node structure, hit testing, scrolling and expansion. This
    /// class replaces how nodes look and how the selection is tracked.
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.TreeView))]
    public class TreeView : System.Windows.Forms.TreeView, IControlTheme, IControlQuality
    {
        #region Theme

        /// <summary>
        /// XP is the default and the only theme whose paint path reaches OnPaint and PaintTree.
        /// With Standart, all painting is left to the base control.
        /// </summary>
        private ControlThemes theme = ControlThemes.XP;

        public ControlThemes Theme
        {
            get { return theme; }
            set 
            {
                // A value that shares no bit with SupportedThemes is ignored without error: the
                // previous theme stays and no repaint happens.
                if ((value & this.SupportedThemes) == 0)
                {
                    return;
                }
                theme = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// This fixed set is what the Theme setter checks incoming values against.
        /// </summary>
        public ControlThemes SupportedThemes
        {
            get { return ControlThemes.Standart | ControlThemes.Flat | ControlThemes.XP; }
        }

        private Color firstColor = Color.Empty;

        public Color FirstColor
        {
            get
            {
                // An empty field is replaced on first read by the default (144, 160, 192). Setting
                // Color.Empty therefore brings the default back on the next read. This color
                // starts the gradient behind selected nodes and behind moving nodes, and it feeds
                // the FirstColor background mode.
                if (firstColor.IsEmpty)
                {
                    firstColor = Color.FromArgb(144, 160, 192);
                }
                return firstColor;
            }
            set
            {
                firstColor = value;
                this.Refresh();
            }
        }

        public Color SecondColor
        {
            get
            {
                // As with FirstColor, an empty field falls back to DarkGray on read. This color
                // starts the hot-node gradient in PaintHotNode and feeds the SecondColor
                // background mode.
                if (secondColor.IsEmpty)
                {
                    secondColor = Color.DarkGray;
                }
                return secondColor;
            }
            set
            {
                secondColor = value;
                this.Refresh();
            }
        }
        private Color secondColor = Color.Empty;
        #endregion

        /// <summary>
        /// These are virtual-key codes passed to Win32.GetAsyncKeyState in OnAfterSelect. A nonzero
        /// result counts as the key or button being down while a node is selected.
        /// </summary>
        private const int VK_RBUTTON = 0x02;
        private const int VK_CONTROL = 0x11;
        private const int VK_LSHIFT = 0xA0;
        private const int VK_RSHIFT = 0xA1;
        private const int VK_LCONTROL = 0xA2;
        private const int VK_RCONTROL = 0xA3;

        /// <summary>
        /// PaintNode shares this format for node text and sets its LineAlignment on every call.
        /// Dispose releases it and sets the field to null.
        /// </summary>
        private StringFormat stringFormat = new StringFormat();

        /// <summary>
        /// These are extra images looked up by index before ImageList.Images. An index below
        /// Images.Count takes its picture from here, even when the ImageList has an image at that
        /// index too.
        /// </summary>
        private ImageListCollection images = new ImageListCollection();
        /// <summary>
        /// OnAfterSelect reads this flag; when it is off, every selection collapses to a single
        /// node.
        /// </summary>
        private bool enableMultiSelect;
        /// <summary>
        /// OnItemDrag reads this flag; when it is off, dragging a node never starts a move.
        /// </summary>
        private bool enableNodeMoving;
        /// <summary>
        /// PaintTree consults this mode only in the XP theme and only when no BackgroundImage is
        /// set.
        /// </summary>
        private BackGroundClearMode backGroundClear = BackGroundClearMode.BackColor;

        /// <summary>
        /// PaintTree compares against the first three values only, each by equality. Any other
        /// value makes it paint no background at all.
        /// </summary>
        public enum BackGroundClearMode
        {
            BackColor = 0,
            GradientBackColorToFirstColor = 1,
            GradientBackColorToSecondColor = 2,
            // The values the console's and the plugins' trees set: the background is left as it is.
            None,
            Empty,
            Clear,
            Top,
            BinaryTransparency
        }

        /// <summary>
        /// Index 0 is treated as the current node. OnAfterSelect inserts new entries at the front,
        /// so the most recently clicked node sits first. The list is created on first access
        /// through SelectedNodes.
        /// </summary>
        private TreeNodeList selectedNodes;

        /// <summary>
        /// The backing delegates for the four custom events. Each Raise helper, and OnNodesDelete,
        /// invokes one of them directly; a null field means there are no subscribers.
        /// </summary>
        private NodesDeleteHandler nodesDelete;
        private NodeMoveBeginHandler nodeMoveBegin;
        private NodeMoveEndHandler nodeMoveEnd;
        private NodeMoveTestHandler nodeMoveTest;

        /// <summary>
        /// Handlers report their decision through the out parameter. When several handlers are
        /// attached, the multicast call leaves cancel holding the value written by the last one
        /// invoked.
        /// </summary>
        public delegate void NodesDeleteHandler(TreeNodeList nodes, out bool cancel);

        public delegate void NodeMoveBeginHandler(TreeNode node, out bool cancel);

        public delegate void NodeMoveEndHandler(TreeNode node, TreeNode target, out bool cancel);

        public delegate void NodeMoveTestHandler(TreeNode node, TreeNode target, out bool cancel);

        public bool EnableNodeMoving
        {
            get { return enableNodeMoving; }
            set { enableNodeMoving = value; }
        }

        public bool EnableMultiSelect
        {
            get { return enableMultiSelect; }
            set { enableMultiSelect = value; }

        }
        /// <summary>
        /// This flag is false between this class's BeginUpdate and EndUpdate. WndProc still
        /// completes the paint cycle but skips drawing the tree; in buffered mode it copies
        /// whatever the offscreen bitmap already holds.
        /// </summary>
        private bool paintEnabled = true;

        public ImageListCollection Images
        {
            get { return images; }
        }

        /// <summary>
        /// This hides the base property so that assigning an image also repaints. PaintTree draws
        /// the image in place of the themed background.
        /// </summary>
        public new Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Changing the mode repaints at once, so the new background fill shows without waiting for
        /// another invalidation.
        /// </summary>
        public BackGroundClearMode BackGroundClear
        {
            get { return backGroundClear; }
            set
            {
                backGroundClear = value;
                this.Refresh();
            }
        }

        public TreeNodeList SelectedNodes
        {
            get
            {
                // The list is created on first access, so callers never receive null.
                if (selectedNodes == null)
                {
                    selectedNodes = new TreeNodeList();
                }
                return selectedNodes;
            }
        }

        public new TreeNode SelectedNode
        {
            get
            {
                // The loop returns during its first pass, so the getter yields SelectedNodes[0]
                // whenever the list has entries. It falls back to the base selection only when the
                // list is empty.
                if (SelectedNodes.Count > 0)
                {
                    int i = SelectedNodes.Count;
                    TreeNodeList NodesCollection = SelectedNodes;
                    for (int j = 0; j < i; j++)
                    {
                        return NodesCollection[j];
                    }
                }
                return base.SelectedNode;
            }
            set
            {
                // Assigning a node discards the whole multi-selection and leaves the value as the
                // only entry. Only then is the base selection set. OnAfterSelect routes
                // single-node selections back through this setter.
                SelectedNodes.Clear();
                SelectedNodes.Add(value);
                base.SelectedNode = value;
            }
        }

        public event NodesDeleteHandler NodesDelete
        {
            // The add and remove accessors are synchronized on the instance. This guards only
            // subscription changes; raising the event reads the field without a lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                nodesDelete += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                nodesDelete -= value;
            }
        }

        public void OnNodesDelete(TreeNodeList nodes, out bool cancel)
        {
            // cancel starts as true. A null or empty list, or a list with no subscriber attached,
            // therefore reports a cancellation and removes nothing. Deletion happens only when a
            // handler explicitly sets cancel to false.
            cancel = true;
            if (nodes == null || nodes.Count == 0)
            {
                return;
            }
            if (nodesDelete != null)
            {
                nodesDelete(nodes, out cancel);
            }
            if (cancel)
            {
                return;
            }
            TreeNode tn = null;
            // The walk runs backwards so that RemoveAt(i) never shifts entries that have not been
            // visited yet. The node to select afterwards is chosen only at index 0, after all
            // later entries are gone: its previous sibling, else its next sibling, else its
            // parent. For example, with siblings A, B, C and the list [B, C], C goes first, then B
            // picks A.
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                if (i == 0)
                {
                    if (nodes[i].PrevNode != null)
                    {
                        tn = nodes[i].PrevNode;
                    }
                    else if (nodes[i].NextNode != null)
                    {
                        tn = nodes[i].NextNode;
                    }
                    else
                    {
                        tn = nodes[i].Parent;
                    }
                }
                nodes[i].Remove();
                nodes.RemoveAt(i);
            }
            // When OnKeyDown passes SelectedNodes itself, this loop has emptied that list, and the
            // setter then refills it with the chosen neighbour.
            this.SelectedNode = tn;
        }

        public event NodeMoveBeginHandler NodeMoveBegin
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                nodeMoveBegin += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                nodeMoveBegin -= value;
            }
        }

        private void RaiseNodeMoveBegin(TreeNode node, out bool cancel)
        {
            // Unlike deletion, cancel defaults to false here. With no subscriber attached, a move
            // always starts.
            cancel = false;
            if (nodeMoveBegin == null)
            {
                return;
            }
            nodeMoveBegin(node, out cancel);
        }

        public event NodeMoveTestHandler NodeMoveTest
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                nodeMoveTest += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                nodeMoveTest -= value;
            }
        }

        private void RaiseNodeMoveTest(TreeNode node, TreeNode target, out bool cancel)
        {
            // Again cancel defaults to false, so without handlers every target under the pointer
            // is accepted.
            cancel = false;
            if (nodeMoveTest == null)
            {
                return;
            }
            nodeMoveTest(node, target, out cancel);
        }


        /// <summary>
        /// isMoving is set by OnItemDrag. It is cleared by OnMouseUp, by a mouse move without the
        /// left button, and by Escape. While it is set, PaintTree draws the moving nodes under the
        /// pointer.
        /// </summary>
        private bool isMoving;
        private TreeNodeList movingNodes;
        /// <summary>
        /// This is the offset from the pointer to the dragged node's bounds origin, captured when
        /// the drag starts. For example, a node at (40, 100) grabbed with the pointer at (55, 108)
        /// gives (-15, -8), so the ghost keeps the same position relative to the pointer.
        /// </summary>
        private Point moveOffset;
        /// <summary>
        /// When true, WndProc swallows the style-changed message instead of passing it to the base
        /// control.
        /// </summary>
        private bool suppressStyleChanged;

        public event NodeMoveEndHandler NodeMoveEnd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                nodeMoveEnd += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                nodeMoveEnd -= value;
            }
        }

        private void RaiseNodeMoveEnd(TreeNode node, TreeNode target, out bool cancel)
        {
            // cancel defaults to false, so a drop with no NodeMoveEnd subscriber always goes
            // ahead.
            cancel = false;
            if (nodeMoveEnd == null)
            {
                return;
            }
            nodeMoveEnd(node, target, out cancel);
        }


        /// <summary>
        /// The path is split on backslashes. The first segment is matched against root nodes by
        /// exact Text and each later segment against the current node's children. Every node on the
        /// way is expanded, so expansion handlers can fill children before they are searched. The
        /// first segment with no match ends the method without changing the selection. For "A\B",
        /// root A is found and expanded, then child B is found, expanded and selected.
        /// </summary>
        public void SelectNodeByPath(string path)
        {
            if (path == null || path.Length == 0)
            {
                return;
            }
            string[] PathSplitter = path.Split(new char[] { '\\' });
            TreeNode ResultNode = null;
            foreach (string walker in PathSplitter)
            {
                if (ResultNode == null)
                {
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        if (Nodes[i].Text == walker)
                        {
                            ResultNode = Nodes[i];
                            break;
                        }
                    }
                    if (ResultNode != null)
                    {
                        continue;
                    }
                    return;
                }
                // Expanding happens before the children are scanned, which lets lazily loaded
                // children exist by the time they are compared.
                if (!ResultNode.IsExpanded)
                {
                    ResultNode.Expand();
                }
                bool bFindedSomething = false;
                for (int j = 0; j < ResultNode.Nodes.Count; j++)
                {
                    if (ResultNode.Nodes[j].Text == walker)
                    {
                        ResultNode = ResultNode.Nodes[j];
                        if (!ResultNode.IsExpanded)
                        {
                            ResultNode.Expand();
                        }
                        bFindedSomething = true;
                        break;
                    }
                }
                if (!bFindedSomething)
                {
                    return;
                }
            }

            if (ResultNode != null)
            {
                this.SelectedNode = ResultNode;
            }
        }

        /// <summary>
        /// This runs a depth-first, pre-order search from the roots and selects the first
        /// TreeNodeEx whose Value matches. Nodes are neither expanded nor loaded, and the found
        /// flag from the private overload is discarded.
        /// </summary>
        public void SelectNodeByValue(object value)
        {
            SelectNodeByValue(this.Nodes, value);
        }
        private bool SelectNodeByValue(TreeNodeCollection nodes, object value)
        {
            // A null value returns before any node is visited, so it never matches nodes whose
            // Value is null.
            if (value == null) return false;
            foreach (TreeNode tn in nodes)
            {
                if (tn is TreeNodeEx && (tn as TreeNodeEx).Value != null && (tn as TreeNodeEx).Value == value)
                {
                    this.SelectedNode = tn;
                    return true;
                }
                else
                {
                    // Each node's subtree is searched before its next sibling, so a match deep
                    // under an earlier sibling wins over a later root.
                    if (SelectNodeByValue(tn.Nodes, value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// This walks the path the same way as SelectNodeByPath but returns the node instead of
        /// selecting it. Children are loaded by calling OnBeforeExpand directly rather than by
        /// expanding. Drawing is suspended for the whole walk, and the finally block runs EndUpdate
        /// even on the early null returns. Any missing segment yields null.
        /// </summary>
        public TreeNode GetNodeByPath(string path)
        {
            if (path == null || path.Length == 0)
            {
                return null;
            }
            TreeNode ResultNode = null;
            string[] PathSplitter;
            PathSplitter = path.Split(new char[] { '\\' });
            TreeNode Finded = null;
            try
            {
                this.BeginUpdate();
                foreach (string walker in PathSplitter)
                {
                    if (Finded == null)
                    {
                        for (int i = 0; i < Nodes.Count; i++)
                        {
                            if (Nodes[i].Text == walker)
                            {
                                Finded = Nodes[i];
                                break;
                            }
                        }
                        if (Finded != null)
                        {
                            continue;
                        }
                        return null;
                    }
                    if (!Finded.IsExpanded)
                    {
                        // -- Загрузка наследников
                        OnBeforeExpand(new TreeViewCancelEventArgs(Finded, false, TreeViewAction.Expand));
                        // If an expansion handler expanded the node while loading, it is collapsed
                        // again, so looking a node up leaves the tree's visible expansion
                        // unchanged.
                        if (Finded.IsExpanded)
                        {
                            Finded.Collapse();
                        }
                    }
                    bool bFindedSomething = false;
                    for (int j = 0; j < Finded.Nodes.Count; j++)
                    {
                        if (Finded.Nodes[j].Text == walker)
                        {
                            Finded = Finded.Nodes[j];
                            if (!Finded.IsExpanded)
                            {
                                // -- Загрузка наследников
                                OnBeforeExpand(new TreeViewCancelEventArgs(Finded, false, TreeViewAction.Expand));
                                if (Finded.IsExpanded)
                                {
                                    Finded.Collapse();
                                }
                            }
                            bFindedSomething = true;
                            break;
                        }
                    }
                    if (!bFindedSomething)
                    {
                        return null;
                    }
                }
                if (Finded != null)
                {
                    ResultNode = Finded;
                }
            }
            finally
            {
                this.EndUpdate();
            }
            return ResultNode;
        }


        /// <summary>
        /// This is a pure lookup over the children that already exist. It raises no expand events,
        /// so children that are loaded only on expansion are not found, and null is returned at the
        /// first missing segment.
        /// </summary>
        public TreeNode GetNodeByPathWithOutExpand(string path)
        {
            if (path == null || path.Length == 0)
            {
                return null;
            }
            string[] PathSplitter;
            PathSplitter = path.Split(new char[] { '\\' });
            TreeNode ResultNode = null;
            foreach (string walker in PathSplitter)
            {

                if (ResultNode == null)
                {
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        if (Nodes[i].Text == walker)
                        {
                            ResultNode = Nodes[i];
                            break;
                        }
                    }
                    if (ResultNode != null)
                    {
                        continue;
                    }
                    return null;
                }
                bool bFindedSomething = false;
                for (int j = 0; j < ResultNode.Nodes.Count; j++)
                {
                    if (ResultNode.Nodes[j].Text == walker)
                    {
                        ResultNode = ResultNode.Nodes[j];
                        bFindedSomething = true;
                        break;
                    }
                }
                if (!bFindedSomething)
                {
                    return null;
                }
            }
            return ResultNode;
        }

        public void ReplaceNodeContent(TreeNode target, TreeNode source)
        {
            // The delegate is created once and cached in the field for later calls.
            if (this.replaceNodeContentHandle == null)
            {
                replaceNodeContentHandle = new ReplaceNodeContentHandle(ReplaceNodeContentAsynk);
            }
            // Before the window handle exists, the request is dropped silently. Otherwise
            // BeginInvoke queues ReplaceNodeContentAsynk on the control's thread and returns at
            // once, so this can be called from a worker thread.
            if (this.Created)
            {
                this.BeginInvoke(this.replaceNodeContentHandle, new object[] { target, source });
            }

        }
        public void ReplaceNodeContentAsynk(TreeNode target, TreeNode source)
        {
            // A null target is ignored. Everything else runs inside BeginUpdate and EndUpdate, so
            // the tree is redrawn once after the change.
            if (target == null)
            {
                return;
            }

            try
            {
                this.BeginUpdate();
                // The child count is captured before anything changes; the removal loop below
                // relies on this original count.
                int j = target.Nodes.Count;
                // A null source means no content. The target is collapsed and left with exactly
                // one placeholder child, so it still counts as having children and PaintNode keeps
                // drawing its expand glyph. With three children, index 0 is replaced and indices 2
                // then 1 are removed, leaving one.
                if (source == null)
                {
                    target.Collapse();

                    if (target.Nodes.Count == 0)
                    {
                        target.Nodes.Add(Tools.Translate(""));
                    }
                    else // это для того чтобы плюсик от поиска не уходил
                    {
                        target.Nodes[0] = new TreeNodeEx(Tools.Translate("")); ;
                        for (int i = j - 1; i > 0; i--)
                        {
                            target.Nodes.RemoveAt(i);
                        }
                    }
                    return;
                }
                // Otherwise every child of source is moved into the emptied target in order.
                target.Nodes.Clear();
                long Pos = 0;

                foreach (TreeNode tn in source.Nodes)
                {
                    target.Nodes.Add(tn);
                    Pos++;
                }

            }
            finally
            {
                this.EndUpdate();
            }
        }

        private ReplaceNodeContentHandle replaceNodeContentHandle = null;

        public delegate void ReplaceNodeContentHandle(TreeNode target, TreeNode source);



        
        private AddNodeHandle addNodeHandle = null;

        public delegate void AddNodeHandle(TreeNode parent, TreeNode node);



        /// <summary>
        /// Like ReplaceNodeContent, this queues AddNodeAsynk on the control's thread once the
        /// handle exists, and drops the call before then.
        /// </summary>
        public void AddNode(TreeNode parent, TreeNode node)
        {
            if (this.addNodeHandle == null)
            {
                addNodeHandle = new AddNodeHandle(AddNodeAsynk);
            }
            if (this.Created)
            {
                this.BeginInvoke(this.addNodeHandle, new object[] { parent, node });
            }

        }

        public void AddNodeAsynk(TreeNode parent, TreeNode node)
        {
            // A null node is ignored. A null parent means the node is added at root level.
            if (node == null)
            {
                return;
            }



            try
            {
                this.BeginUpdate();
                if (parent == null)
                {
                    this.Nodes.Add(node);
                }
                else
                {
                    parent.Nodes.Add(node);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }





        #region Constructor, destructor

        public TreeView()
        {

            // The DoubleBuffer style is turned off because WndProc does its own buffering in the
            // paint path.
            this.SetStyle(ControlStyles.DoubleBuffer, false);
            InitializeLayout();
            // These three glyphs are used by PaintNode and PaintMovingNode. The collapse glyph is
            // drawn for a node that is not expanded and the expand glyph for an expanded one. The
            // unknown glyph marks leaves without an image and stands in when an image index is
            // beyond both image sources.
            plusMinusCollapse = Tools.GetImage(Tools.Translate(""));
            plusMinusExpand = Tools.GetImage(Tools.Translate(""));
            plusMinusUnknown = Tools.GetImage(Tools.Translate(""));
            this.SetStyle(ControlStyles.DoubleBuffer, false);

        }


        protected override void Dispose(bool disposing)
        {
            // Only the managed-dispose path releases the offscreen bitmap, its Graphics and the
            // shared StringFormat. Exceptions here are swallowed so that base.Dispose still runs.
            if (disposing)
            {
                try
                {

                    if (bufferGraphics != null)
                    {
                        bufferGraphics.Dispose();
                    }
                    bufferGraphics = null;

                    if (bufferBitmap != null)
                    {
                        bufferBitmap.Dispose();
                    }
                    bufferBitmap = null;

                    if (stringFormat != null)
                    {
                        stringFormat.Dispose();
                    }

                    stringFormat = null;
                }
                catch
                {
                }
            }
            base.Dispose(disposing);



        }



        #endregion



        private void InitializeLayout()
        {
        }



        /// <summary>
        /// This records the button held since the last mouse-down. Both mouse-up and any mouse move
        /// reset it, so PaintHotNode highlights a node only between a press and the next movement.
        /// </summary>
        MouseButtons pressedButton = MouseButtons.None;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressedButton = e.Button;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressedButton = MouseButtons.None;
            base.OnMouseUp(e);
            // If a drag is active, releasing the button ends it. NodeMoveEnd is raised for every
            // moving node with the current selection as the target; OnMouseMove keeps that
            // selection on the node under the pointer.
            if (isMoving)
            {
                isMoving = false;

                bool bCancel = false;
                for (int i = 0; i < MovingNodes().Count; i++)
                {
                    RaiseNodeMoveEnd(MovingNodes()[i], this.SelectedNode, out bCancel);
                }
                // On a cancellation or with no target, the nodes stay where they were and only the
                // ghost is cleared.
                if (bCancel || this.SelectedNode == null)
                {
                    MovingNodes().Clear();
                    this.Refresh();
                    return;
                }

                // All nodes are detached in a first pass and then appended to the end of the
                // target's children in list order. WinForms refuses to insert a node that still
                // belongs to a tree, so the detaching has to come first.
                for (int tnc=0;tnc<MovingNodes().Count; tnc++ )
                {
                    MovingNodes()[tnc].Remove();
                }
                for (int tnc = 0; tnc < MovingNodes().Count; tnc++)
                {
                    this.SelectedNode.Nodes.Insert(this.SelectedNode.Nodes.Count, MovingNodes()[tnc]);
                }
                // A single moved node becomes the selection. After a move of several nodes, the
                // selection stays on the target.
                if (MovingNodes().Count == 1)
                {
                    this.SelectedNode = MovingNodes()[0];
                }

                MovingNodes().Clear();
                this.Refresh();
            }
            else
            {
                // Without a drag, and outside the Standart theme, the node's full-width row under
                // the pointer is invalidated. pressedButton was just cleared, so the repaint
                // erases the pressed highlight that PaintHotNode had drawn.
                if (this.Theme != ControlThemes.Standart)
                {
                    // --- Update pressed items
                    TreeNode currentNode = GetNodeAt(e.X, e.Y);
                    if (currentNode != null && currentNode.IsVisible)
                    {
                        Rectangle r = currentNode.Bounds;
                        r.X = 0;
                        r.Width = this.Width;
                        this.Invalidate(r);
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            pressedButton = MouseButtons.None;
            // while nodes move, the control follows the pointer itself
            if (!isMoving)
            {
                base.OnMouseMove(e);
            }
            Point p = this.PointToClient(Cursor.Position);

            if (isMoving)
            {
                // If the left button is no longer down, the drag is abandoned and the ghost
                // cleared. The method does not return, so the scrolling and target checks below
                // still run once.
                if (e.Button != MouseButtons.Left)
                {
                    isMoving = false;
                    MovingNodes().Clear();
                    this.Refresh();
                }

                bool bCancel = false;

                TreeNode knn = GetNodeAt(e.X, e.Y);
                if (knn != null)
                {
                    // A pointer within 10 pixels of the top reveals the previous sibling, or else
                    // the parent. A pointer within 20 pixels of the bottom reveals the next
                    // sibling, or else the parent's next sibling. This scrolls the tree while
                    // dragging near its edges.
                    if (e.Y < 10)
                    {
                        if (knn.PrevNode != null)
                        {
                            knn.PrevNode.EnsureVisible();
                        }
                        else if (knn.Parent != null)
                        {
                            knn.Parent.EnsureVisible();
                        }
                    }
                    else if (p.Y + 20 > this.Height)
                    {
                        if (knn.NextNode != null)
                        {
                            knn.NextNode.EnsureVisible();
                        }
                        else if (knn.Parent != null && knn.Parent.NextNode != null)
                        {
                            knn.Parent.NextNode.EnsureVisible();
                        }
                    }
                }

                // Each moving node is tested against the node under the pointer, which may be
                // null. The first cancellation clears the selection, so a drop at that moment
                // finds no target, and the loop stops.
                for (int i = 0; i < MovingNodes().Count; i++)
                {
                    RaiseNodeMoveTest(MovingNodes()[i], GetNodeAt(e.X, e.Y), out bCancel);
                    if (bCancel)
                    {
                        this.SelectedNode = null;
                        this.Refresh();
                        return;
                    }
                }
                // When every test passes, the node under the pointer becomes the selection and
                // therefore the drop target that OnMouseUp reads.
                this.SelectedNode = GetNodeAt(e.X, e.Y);
                this.Refresh();
            }
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            TreeNode node = e.Item as TreeNode;
            // A move starts only when moving is enabled, the left button drags, and the item is a
            // TreeNode.
            if (!enableNodeMoving || e.Button != MouseButtons.Left || node == null)
            {
                return;
            }
            MovingNodes().Clear();
            // Dragging a node that is part of the multi-selection moves the whole selection;
            // otherwise only the dragged node moves.
            if (SelectedNodes.Contains(node))
            {
                MovingNodes().AddRange(SelectedNodes);
            }
            else
            {
                MovingNodes().Add(node);
            }
            for (int i = 0; i < MovingNodes().Count; i++)
            {
                bool bCancel;
                RaiseNodeMoveBegin(MovingNodes()[i], out bCancel);
                // A single NodeMoveBegin cancellation aborts the whole drag before isMoving is
                // set.
                if (bCancel)
                {
                    MovingNodes().Clear();
                    return;
                }
            }
            Point p = this.PointToClient(Cursor.Position);
            // The offset is taken from the dragged node, so PaintTree draws the first moving node
            // relative to it.
            moveOffset = new Point(node.Bounds.X - p.X, node.Bounds.Y - p.Y);
            isMoving = true;
        }

        private TreeNodeList MovingNodes()
        {
            // The list is created on first use, so the drag code never has to check for null.
            if (movingNodes == null)
            {
                movingNodes = new TreeNodeList();
            }
            return movingNodes;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape abandons a drag and repaints to remove the ghost.
            if (e.KeyCode == Keys.Escape)
            {
                isMoving = false;
                MovingNodes().Clear();
                this.Refresh();
            }
            // Delete passes the live SelectedNodes list, so a confirmed deletion empties it before
            // the neighbouring node is selected. The key still reaches base handling afterwards.
            if (e.KeyCode == Keys.Delete)
            {
                bool bCancel;
                OnNodesDelete(SelectedNodes, out bCancel);
            }
            base.OnKeyDown(e);
        }


        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {

            base.OnBeforeLabelEdit(e);
            // After base handling, the tree repaints so the owner-drawn text gives way to the edit
            // box. PaintNode and PaintSelectedNode skip drawing text for any node whose IsEditing
            // is set.
            if (e.Node != null)
            {
                this.Refresh();
            }
        }

        private ControlQuality quality = ControlQuality.Standart;

        public ControlQuality Quality
        {
            get { return quality; }
            set
            {
                quality = value;
                // Switching to Low releases the offscreen bitmap, and WndProc then draws straight
                // onto the paint DC. Raising the quality again makes WndProc allocate a new bitmap
                // on the next paint, because the field is null.
                if (quality == ControlQuality.Low)
                {
                    if (bufferGraphics != null)
                    {
                        bufferGraphics.Dispose();
                    }
                    if (this.bufferBitmap != null)
                    {
                        this.bufferBitmap.Dispose();
                    }
                    this.bufferBitmap = null;
                }
            }
        }


        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // When suppressStyleChanged is set, this message is consumed with a zero result
                // and never reaches the base control.
                case 0x7d:
                    if (!this.suppressStyleChanged)
                    {
                        goto default;
                    }
                    m.Result = new IntPtr(0);
                    return;
                // Outside the Standart theme this message is dropped, so the background is drawn
                // only in the paint path below, or not at all when BackGroundClear selects no
                // fill.
                case 0x14:
                    if (this.Theme == ControlThemes.Standart)
                    {
                        goto default;
                    }
                    return;
                // This is the paint message, as the BeginPaint and EndPaint calls show; the
                // Standart theme leaves it to the base control. In buffered mode, the bitmap is
                // recreated when it is missing or smaller than the control in either dimension,
                // and it never shrinks. For example, a 300x200 buffer becomes 320x200 when the
                // control widens to 320, but stays 300x200 when the control shrinks to 280x180.
                case 0x0F:
                    {
                        if (this.Theme == ControlThemes.Standart)
                        {
                            goto default;
                        }
                        if (this.Quality != ControlQuality.Low)
                        {
                            bool b22 = false;
                            try
                            {
                                // Reading the size of a disposed bitmap throws, so any failure
                                // here simply forces a new allocation.
                                b22 = bufferBitmap == null || Width > bufferBitmap.Width || Height > bufferBitmap.Height;
                            }
                            catch
                            {
                                b22 = true;
                            }
                            // No bitmap is allocated for a zero-sized control, because Bitmap
                            // rejects zero dimensions.
                            if (b22 && Width != 0 && Height != 0)
                            {
                                try
                                {
                                    if (bufferGraphics != null)
                                    {
                                        bufferGraphics.Dispose();
                                    }
                                    if (this.bufferBitmap != null)
                                    {
                                        this.bufferBitmap.Dispose();
                                    }
                                    bufferGraphics = null;
                                    this.bufferBitmap = null;
                                }
                                catch
                                {
                                }
                                this.bufferBitmap = new Bitmap(Width, Height);
                                bufferGraphics = Graphics.FromImage(bufferBitmap);
                            }
                        }
                        // GetUpdateRect has to run before BeginPaint, which validates the region
                        // and would leave it empty. A zero result means nothing needs painting,
                        // and the base control handles the message. The rectangle is stored in
                        // updateRect for every Paint method to clip against.
                        Win32.RECT rrr = new Win32.RECT();
                        int bbb = Win32.GetUpdateRect(m.HWnd, ref rrr, true);
                        if (bbb == 0)
                        {
                            goto default;
                        }
                        this.updateRect = Rectangle.FromLTRB(rrr.Left, rrr.Top, rrr.Right, rrr.Bottom);
                        Win32.PAINTSTRUCT canvasm_DDisplay = new Win32.PAINTSTRUCT();
                        IntPtr iPS = Win32.BeginPaint(m.HWnd, ref canvasm_DDisplay);
                        // Themes other than XP, which here means Flat, have the base window
                        // procedure render into the DC from BeginPaint. This is skipped while
                        // updates are suspended.
                        if (this.Theme != ControlThemes.XP)
                        {
                            if (this.paintEnabled)
                            {
                                Message msg = Message.Create(this.Handle, 0x318, iPS, IntPtr.Zero);
                                base.DefWndProc(ref msg);
                            }
                        }
                        else
                        {
                            // In Low quality, OnPaint draws straight onto the screen DC. This path
                            // does not check paintEnabled.
                            if (this.Quality == ControlQuality.Low)
                            {
                                Graphics g = Graphics.FromHdc(iPS);
                                try
                                {
                                    OnPaint(new PaintEventArgs(g, this.updateRect));
                                }
                                finally
                                {
                                    if (g != null) ((IDisposable)g).Dispose();
                                }
                            }
                            else
                            {
                                // In buffered mode, the tree is painted into the offscreen bitmap
                                // only while updates are enabled. The update rectangle is then
                                // copied from the bitmap to the screen, so during BeginUpdate the
                                // previous buffer content is shown.
                                Graphics g = Graphics.FromHdc(iPS);
                                try
                                {
                                    if (this.paintEnabled)
                                    {
                                        OnPaint(new PaintEventArgs(this.bufferGraphics, this.updateRect));
                                    }
                                    g.DrawImage(this.bufferBitmap, this.updateRect, this.updateRect, GraphicsUnit.Pixel);
                                }
                                finally
                                {
                                    if (g != null) ((IDisposable)g).Dispose();
                                }
                            }
                        }
                        // EndPaint is paired with the BeginPaint above, after which the message
                        // counts as handled.
                        Win32.EndPaint(m.HWnd, ref canvasm_DDisplay);
                    }
                    return;
                // This message goes to the base control explicitly, in the same way as the default
                // case.
                case 0x085:
                default:
                    base.WndProc(ref m);
                    return;
            }
        }

        /// <summary>
        /// updateRect is set by WndProc on every paint it handles. IsNodeInUpdateRect, the glyph
        /// and icon checks, and the background fills all read it, so any drawing outside that path
        /// sees the rectangle from the last paint.
        /// </summary>
        Rectangle updateRect;
        Bitmap bufferBitmap;
        Graphics bufferGraphics;

        protected override void OnPaint(PaintEventArgs e)
        {
            // The ClipRectangle in the event arguments is not consulted here; clipping relies on
            // the updateRect field instead.
            PaintTree(e.Graphics);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {

            // The multi-selection branch runs only when it is enabled, at least one node is
            // already listed, and a Shift key, a Control key or the right mouse button is down.
            if (EnableMultiSelect && SelectedNodes.Count > 0)
            {
                if ((Win32.GetAsyncKeyState(VK_LSHIFT) != 0 && Win32.GetAsyncKeyState(VK_LSHIFT) != 0)
                    || (Win32.GetAsyncKeyState(VK_RSHIFT) != 0 && Win32.GetAsyncKeyState(VK_RSHIFT) != 0)
                    || (Win32.GetAsyncKeyState(VK_LSHIFT) != 0 && Win32.GetAsyncKeyState(VK_LSHIFT) != 0)
                    || (Win32.GetAsyncKeyState(VK_LCONTROL) != 0 && Win32.GetAsyncKeyState(VK_LCONTROL) != 0)
                    || (Win32.GetAsyncKeyState(VK_RCONTROL) != 0 && Win32.GetAsyncKeyState(VK_RCONTROL) != 0)
                    || (Win32.GetAsyncKeyState(VK_CONTROL) != 0 && Win32.GetAsyncKeyState(VK_CONTROL) != 0)
                    || (Win32.GetAsyncKeyState(VK_RBUTTON) != 0 && Win32.GetAsyncKeyState(VK_RBUTTON) != 0))
                {
                    // -- Shift
                    if ((Win32.GetAsyncKeyState(VK_RSHIFT) != 0 && Win32.GetAsyncKeyState(VK_RSHIFT) != 0)
                        || (Win32.GetAsyncKeyState(VK_LSHIFT) != 0 && Win32.GetAsyncKeyState(VK_LSHIFT) != 0))
                    {
                        // A Shift range starts from SelectedNodes[0] and walks toward e.Node among
                        // siblings that share the same non-null parent, so root-level nodes are
                        // never range-extended. Bounds.Y decides the direction, and the walk stops
                        // before e.Node. For siblings A, B, C, D with the list [A], Shift-clicking
                        // D adds B and then C, and e.Node is added below, giving [D, C, B, A].
                        TreeNode tn = SelectedNodes[0];

                        if (tn != null && SelectedNodes.Count > 0 && tn.Parent != null && e.Node.Parent != null && tn.Parent == e.Node.Parent)
                        {
                            if (tn.Bounds.Y < e.Node.Bounds.Y)
                            {
                                while (tn != null && tn.NextNode != null)
                                {
                                    if ((tn.NextNode == e.Node))
                                    {
                                        break;
                                    }
                                    if (!SelectedNodes.Contains(tn.NextNode))
                                    {
                                        SelectedNodes.Insert(0, tn.NextNode);
                                    }
                                    tn = tn.NextNode;
                                }
                            }
                            else
                            {
                                // Walking upward, the loop condition stops at the node just after
                                // e.Node. Every sibling in between is put at the front of the list
                                // unless it is already there.
                                while (tn != null && tn.PrevNode != null && tn.PrevNode != e.Node)
                                {
                                    if (!SelectedNodes.Contains(tn.PrevNode))
                                    {
                                        SelectedNodes.Insert(0, tn.PrevNode);
                                    }
                                    tn = tn.PrevNode;
                                }
                            }

                        }
                    }

                    // The clicked node goes to the front unless it is already listed. Nothing in
                    // this branch removes entries, so Control-clicking a selected node keeps it
                    // selected.
                    if (!SelectedNodes.Contains(e.Node))
                    {
                        SelectedNodes.Insert(0, e.Node);
                    }
                    // A repaint shows all the highlights. Returning here keeps the list instead of
                    // letting the setter below collapse it.
                    if (SelectedNodes.Count > 1)
                    {
                        this.Refresh();
                    }
                    base.OnAfterSelect(e);
                    return;
                }
            }

            int rr = SelectedNodes.Count;
            // When several nodes were highlighted, the whole control is invalidated so that their
            // highlights disappear once the selection collapses to e.Node.
            if (rr > 1)
            {
                this.Invalidate();
            }

            this.SelectedNode = e.Node;
            base.OnAfterSelect(e);
        }


        /// <summary>
        /// These methods hide the base methods rather than overriding them. A call made through a
        /// base-type reference changes neither paintEnabled nor this class's painting.
        /// </summary>
        public void BeginUpdate()
        {
            this.paintEnabled = false;
            base.BeginUpdate();
        }

        public void EndUpdate()
        {
            base.EndUpdate();
            // The flag is re-enabled only after the base call has resumed updates, so paints
            // triggered inside that call still skip drawing.
            paintEnabled = true;
        }


        private bool IsNodeInUpdateRect(Graphics g, TreeNode node)
        {
            if (node == null)
            {
                return false;
            }
            // The node's whole row, across the full control width, is tested, not just its text
            // bounds. For example, a row spanning 32 to 48 meets an update rectangle spanning 0 to
            // 40 and is painted.
            Rectangle r = Rectangle.FromLTRB(0, node.Bounds.Top, Width, node.Bounds.Bottom);
            if (r.Bottom < updateRect.Top || r.Top > updateRect.Bottom || r.Right < updateRect.Left || r.Left > updateRect.Right)
            {
                return false;
            }
            if (updateRect.IntersectsWith(r))
            {
                return true;
            }
            return false;
        }

        internal void PaintTree(Graphics g)
        {
            Size s = this.Size;
            // A control with no width paints nothing at all, not even its background.
            if (s.Width <= 0)
            {
                return;
            }
            if (this.BackgroundImage != null)
            {
                // --- Draw background image
                g.Clear(BackColor);
                int x = 0;
                int y = 0;
                // Every paint with a background image sets the control's Indent to 0, which also
                // changes where the base control lays out nodes.
                this.Indent = 0;
                if (Nodes != null && Nodes.Count > 0)
                {
                    // The image is anchored to the first root node's row, shifted left by the
                    // indent, 3 pixels and the image column. Node bounds move with scrolling, so
                    // the picture scrolls with the content.
                    x = Nodes[0].Bounds.X - Indent - 3;
                    if (ImageList != null)
                    {
                        x -= ImageList.ImageSize.Width;
                    }
                    y = Nodes[0].Bounds.Y;
                }
                // An image only 1 pixel high is treated as a stripe and tiled over the whole
                // control instead of being drawn once.
                if (BackgroundImage.Height > 1)
                {
                    g.DrawImage(BackgroundImage, x, y, BackgroundImage.Width, BackgroundImage.Height);
                }
                else
                {
                    using (TextureBrush t = new TextureBrush(BackgroundImage))
                    {
                        g.FillRectangle(t, new Rectangle(0, 0, Width, Height));
                    }
                }
            }
            if (BackgroundImage == null)
            {
                // Only the XP theme fills the background here; the Flat theme was already drawn by
                // the base control in WndProc.
                ControlThemes currentTheme = this.Theme;
                switch (currentTheme)
                {
                    case ControlThemes.XP:
                        {
                            if (BackGroundClear == BackGroundClearMode.BackColor)
                            {
                                // A disabled control uses the color that Tools.ColorModif returns
                                // for BackColor with -24. Only the update rectangle is filled.
                                using (Brush b = new SolidBrush(this.Enabled ? BackColor : Tools.ColorModif(BackColor, -24)))
                                {
                                    g.FillRectangle(b, this.updateRect.Left, this.updateRect.Top, this.updateRect.Width, this.updateRect.Height);
                                }
                            }
                            if (BackGroundClear == BackGroundClearMode.GradientBackColorToFirstColor)
                            {
                                // The gradient runs horizontally across the full control width,
                                // from BackColor to FirstColor lightened by 90 per channel. The
                                // default FirstColor (144, 160, 192) becomes (234, 250, 255). The
                                // 1-pixel fallback width keeps the brush valid when the width is
                                // zero.
                                using (LinearGradientBrush backGroundBrush =
                                            new LinearGradientBrush(new Rectangle(0, 0, Size.Width > 0 ? Size.Width : 1, 1), BackColor, AdjustColor(this.FirstColor, 90), LinearGradientMode.Horizontal))
                                {
                                    g.FillRectangle(backGroundBrush, this.updateRect.Left, this.updateRect.Top, this.updateRect.Width, this.updateRect.Height);
                                }
                            }
                            if (BackGroundClear == BackGroundClearMode.GradientBackColorToSecondColor)
                            {
                                using (LinearGradientBrush backGroundBrush =
                                            new LinearGradientBrush(new Rectangle(0, 0, Size.Width > 0 ? Size.Width : 1, 1), BackColor, AdjustColor(this.SecondColor, 90), LinearGradientMode.Horizontal))
                                {
                                    g.FillRectangle(backGroundBrush, this.updateRect.Left, this.updateRect.Top, this.updateRect.Width, this.updateRect.Height);
                                }
                            }
                            break;
                        }
                }
            }
            // Layers are painted in order: background, node subtrees, the pressed hot node,
            // selection highlights, and finally the moving ghosts on top.
            for (int i = 0; i < Nodes.Count; i++)
            {
                PaintNodeTree(g, Nodes[i]);
            }
            PaintHotNode(g);
            for (int i = 0; i < SelectedNodes.Count; i++)
            {
                PaintSelectedNode(g, SelectedNodes[i]);
            }


            if (isMoving)
            {
                Point Movingp = this.PointToClient(Cursor.Position);
                Movingp.X += moveOffset.X;
                Movingp.Y += moveOffset.Y;
                // The first ghost sits at the pointer plus moveOffset. Each further node keeps its
                // original distance from the first node's bounds. For example, if the first node
                // is at Y 100 and the second at 132, a first ghost at Y 200 puts the second at
                // 232.
                for (int i = 0; i < MovingNodes().Count; i++)
                {
                    if (i == 0)
                    {
                        PaintMovingNode(g, MovingNodes()[i], Movingp);

                    }
                    else
                    {
                        PaintMovingNode(g, MovingNodes()[i],
                                new Point(Movingp.X + (MovingNodes()[i].Bounds.X - MovingNodes()[0].Bounds.X),
                                            Movingp.Y + (MovingNodes()[i].Bounds.Y - MovingNodes()[0].Bounds.Y))
                            );
                    }
                }
            }
        }

        private bool PaintNodeTree(Graphics g, TreeNode node)
        {
            // A collapsed node outside the update rectangle is skipped. An expanded one is still
            // descended, because its children may lie inside the rectangle.
            if (node == null || (!node.IsExpanded && !IsNodeInUpdateRect(g, node)))
            {
                return true;
            }
            PaintNode(g, node);
            if (node.Nodes != null && node.IsExpanded)
            {
                // Children are stacked downward. Once one child has fallen inside the update
                // rectangle, the first later child outside it means everything below is outside
                // too. Returning false then ends the walk at every level, including the remaining
                // roots.
                bool bStart = false;
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    if (bStart && !IsNodeInUpdateRect(g, node.Nodes[i]))
                    {
                        return false;
                    }
                    if (!PaintNodeTree(g, node.Nodes[i]))
                    {
                        return false;
                    }
                    if (!bStart && IsNodeInUpdateRect(g, node.Nodes[i]))
                    {
                        bStart = true;
                    }
                }
            }
            return true;
        }

        internal void PaintNode(Graphics g, TreeNode k)
        {
            if (!IsNodeInUpdateRect(g, k))
            {
                return;
            }
            // The selected or normal image index is used depending on the node's state. A negative
            // index falls back to the control's ImageIndex.
            int imageIndex = k.IsSelected ? k.SelectedImageIndex : k.ImageIndex;
            if (imageIndex < 0)
            {
                imageIndex = ImageIndex;
            }
            int ImageWidth = 0;
            if (ImageList != null)
            {
                ImageWidth = ImageList.ImageSize.Width;
            }
            Image Img = null;
            // The extra Images collection wins when it has the index. Otherwise ImageList.Images
            // is used, and an index beyond both draws the unknown glyph in place of an icon.
            if (imageIndex >= 0 && ImageList != null)
            {
                if (Images != null && Images.Count > imageIndex)
                {
                    Img = Images[imageIndex];
                }
                else if (ImageList.Images.Count > imageIndex)
                {
                    Img = ImageList.Images[imageIndex];
                }
                else
                {
                    Img = plusMinusUnknown;
                }
            }
            if (k.Nodes != null && k.Nodes.Count > 0)
            {
                // The glyph sits half an indent to the left of the icon column. For example,
                // Bounds.X 60, a 16-pixel image and an Indent of 19 give 60 - 16 - 1 - 9 - 8 - 1 -
                // 2 = 23. Without an icon, the glyph's own width is used instead, and checkboxes
                // push the glyph another 16 pixels left.
                int x = k.Bounds.X - ImageWidth - 1 - Indent / 2 - ImageWidth / 2 - 1 - 2;
                if (Img == null)
                {
                    x = k.Bounds.X - ImageWidth - 1 - Indent / 2 - plusMinusExpand.Width / 2 - 1;
                }
                if (CheckBoxes)
                {
                    x -= 16;
                }
                // Each piece is drawn only when its own rectangle meets the update rectangle, and
                // the glyph is centered vertically on ItemHeight.
                if (updateRect.IntersectsWith(new Rectangle(x, k.Bounds.Y + ItemHeight / 2 - plusMinusExpand.Height / 2, plusMinusExpand.Width, plusMinusExpand.Height)))
                {
                    g.DrawImage(k.IsExpanded ? plusMinusExpand : plusMinusCollapse,
                                x,
                                k.Bounds.Y + ItemHeight / 2 - plusMinusExpand.Height / 2,
                                plusMinusExpand.Width,
                                plusMinusExpand.Height
                                );
                }
            }
            else if (imageIndex < 0 || ImageList == null)
            {
                // A leaf with no usable image index, or a tree without an ImageList, shows the
                // unknown glyph where the expand glyph would be.
                if (updateRect.IntersectsWith(new Rectangle(k.Bounds.X - ImageWidth - 1 - Indent / 2 - plusMinusUnknown.Width / 2 - 1 - (CheckBoxes ? 16 : 0)
                                                        , k.Bounds.Y + ItemHeight / 2 - plusMinusUnknown.Height / 2, plusMinusUnknown.Width, plusMinusUnknown.Height)))
                {
                    g.DrawImage(plusMinusUnknown,
                            k.Bounds.X - ImageWidth - 1 - Indent / 2 - plusMinusUnknown.Width / 2 - 1 - (CheckBoxes ? 16 : 0),
                            k.Bounds.Y + ItemHeight / 2 - plusMinusUnknown.Height / 2,
                            plusMinusUnknown.Width,
                            plusMinusUnknown.Height
                            );
                }
            }

            if (CheckBoxes)
            {
                // The 14x14 flat checkbox uses the same x as the expand glyph, but without the
                // 16-pixel checkbox shift, so it ends up to the right of the glyph.
                int x2 = k.Bounds.X - ImageWidth - 1 - Indent / 2 - ImageWidth / 2 - 1 - 2;
                if (Img == null)
                {
                    x2 = k.Bounds.X - ImageWidth - 1 - Indent / 2 - plusMinusExpand.Width / 2 - 1;
                }
                if (updateRect.IntersectsWith(new Rectangle(x2, k.Bounds.Y + ItemHeight / 2 - 7, 14, 14)))
                {
                    if (k.Checked)
                    {
                        ControlPaint.DrawCheckBox(g, x2, k.Bounds.Y + ItemHeight / 2 - 7, 14, 14, ButtonState.Checked | ButtonState.Flat);
                    }
                    else
                    {
                        ControlPaint.DrawCheckBox(g, x2, k.Bounds.Y + ItemHeight / 2 - 7, 14, 14, ButtonState.Flat);
                    }
                }
            }
            if (imageIndex >= 0 && ImageList != null && Img != null)
            {
                // The icon is placed 4 pixels left of the text. Its size is capped at the
                // ImageList size, so a larger image is scaled down into that box.
                if (updateRect.IntersectsWith(new Rectangle(k.Bounds.X - ImageList.ImageSize.Width - 1 - 3,
                                                k.Bounds.Y + k.Bounds.Height / 2 - ImageList.ImageSize.Height / 2 + 1,
                                                Img.Width < ImageList.ImageSize.Width
                                                     ? Img.Width
                                                     : ImageList.ImageSize.Width,
                                                Img.Height < ImageList.ImageSize.Height
                                                     ? Img.Height
                                                     : ImageList.ImageSize.Height)))
                {
                    g.DrawImage(Img,
                        k.Bounds.X - ImageList.ImageSize.Width - 1 - 3,
                        k.Bounds.Y + k.Bounds.Height / 2 - ImageList.ImageSize.Height / 2 + 1,
                        Img.Width < ImageList.ImageSize.Width
                             ? Img.Width
                             : ImageList.ImageSize.Width,
                        Img.Height < ImageList.ImageSize.Height
                             ? Img.Height
                             : ImageList.ImageSize.Height
                        );
                }
            }
            // The text rectangle is widened by 100 pixels so that measurement differences between
            // GDI+ and the base control's bounds do not cut off the last characters. The text
            // always uses SystemBrushes.ControlText.
            if (!k.IsEditing)
            {
                stringFormat.LineAlignment = StringAlignment.Center;
                g.DrawString(k.Text, k.NodeFont == null ? Font : k.NodeFont, SystemBrushes.ControlText,
                                new Rectangle(k.Bounds.X, k.Bounds.Y, k.Bounds.Width + 100, k.Bounds.Height), stringFormat);
            }
        }




        internal void PaintSelectedNode(Graphics g, TreeNode k)
        {
            // Nothing is drawn for a null node, a node scrolled out of view, or a node being
            // edited, so the edit box is not covered.
            if (k == null || !k.IsVisible || k.IsEditing)
            {
                return;
            }
            if (!IsNodeInUpdateRect(g, k))
            {
                return;
            }

            SizeF sf = g.MeasureString(k.Text, k.NodeFont == null ? Font : k.NodeFont);
            // The box height is the measured text height plus 6, capped at ItemHeight - 1. For
            // example, text 13 pixels high gives 19, which an ItemHeight of 18 caps to 17. The box
            // is centered on the row, 1 pixel higher, and is as wide as the text plus 1.
            int kkkk = (int)sf.Height + 6;
            if (kkkk > ItemHeight - 1)
            {
                kkkk = ItemHeight - 1;
            }
            Rectangle r = new Rectangle(k.Bounds.X, k.Bounds.Y + k.Bounds.Height / 2 - kkkk / 2 - 1, (int)sf.Width + 1, kkkk);
            // A vertical gradient runs from FirstColor to white. The text is redrawn on top of it
            // because the fill covers what PaintNode drew.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, r.Y, 1, r.Height), this.FirstColor, Color.White, LinearGradientMode.Vertical))
            {
                using (StringFormat sformat = new StringFormat())
                {
                    sformat.LineAlignment = StringAlignment.Center;
                    g.FillRectangle(brush, r);
                    g.DrawString(k.Text, k.NodeFont == null ? Font : k.NodeFont, SystemBrushes.ControlText,
                                    new Rectangle(r.X, r.Y, r.Width + 100, r.Height), sformat);
                    DrawItemBorder(g, r);
                }
            }
        }


        internal void PaintHotNode(Graphics g)
        {
            // The hot node is the one under the pointer, and it is drawn only while pressedButton
            // records a button.
            TreeNode hoveredNode = GetNodeAt(PointToClient(Cursor.Position));

            if (hoveredNode == null || !hoveredNode.IsVisible)
            {
                return;
            }
            if (pressedButton == MouseButtons.None)
            {
                return;
            }

            // The left button must be inside the node's text bounds, while the right button counts
            // anywhere across the full row width.
            if (pressedButton == MouseButtons.Left)
            {
                if (!hoveredNode.Bounds.Contains(this.PointToClient(Cursor.Position)))
                {
                    return;
                }
            }

            if (pressedButton == MouseButtons.Right)
            {
                if (!new Rectangle(0, hoveredNode.Bounds.Y, Size.Width, hoveredNode.Bounds.Height).Contains(this.PointToClient(Cursor.Position)))
                {
                    return;
                }
            }
            TreeNode k = hoveredNode;
            // Only the XP theme draws this highlight, with a gradient from SecondColor to white.
            // It uses the same box size rules as PaintSelectedNode.
            switch (this.Theme)
            {
                case ControlThemes.XP:
                    {
                        SizeF sf = g.MeasureString(k.Text, k.NodeFont == null ? Font : k.NodeFont);
                        int kkkk = (int)sf.Height + 6;
                        if (kkkk > ItemHeight - 1)
                        {
                            kkkk = ItemHeight - 1;
                        }
                        Rectangle r = new Rectangle(k.Bounds.X, k.Bounds.Y + k.Bounds.Height / 2 - kkkk / 2 - 1, (int)sf.Width + 1, kkkk);

                        using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, r.Y, 1, r.Height),
                                                                                            this.SecondColor, Color.White, LinearGradientMode.Vertical))
                        {
                            using (StringFormat sformat = new StringFormat())
                            {
                                g.FillRectangle(brush, r);
                                sformat.LineAlignment = StringAlignment.Center;
                                g.DrawString(k.Text, k.NodeFont == null ? Font : k.NodeFont, SystemBrushes.ControlText,
                                                new Rectangle(k.Bounds.X, k.Bounds.Y, k.Bounds.Width + 100, k.Bounds.Height), sformat);
                                DrawItemBorder(g, r);
                            }
                        }
                        break;
                    }
            }
        }
        internal void PaintMovingNode(Graphics g, TreeNode k, Point p)
        {
            if (k == null)
            {
                return;
            }

            SizeF sf = g.MeasureString(k.Text, k.NodeFont == null ? Font : k.NodeFont);
            int kkkk = (int)sf.Height + 6;
            if (kkkk > ItemHeight - 1)
            {
                kkkk = ItemHeight - 1;
            }
            Rectangle r = new Rectangle(p.X, p.Y + k.Bounds.Height / 2 - kkkk / 2 - 1, (int)sf.Width + 1, kkkk);
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, r.Y, 1, r.Height), this.FirstColor, Color.White, LinearGradientMode.Vertical))
            {
                using (StringFormat sformat = new StringFormat())
                {
                    g.FillRectangle(brush, r);
                    int imageIndex = k.IsSelected ? k.SelectedImageIndex : k.ImageIndex;
                    if (imageIndex < 0)
                    {
                        imageIndex = ImageIndex;
                    }
                    int ImageWidth = 0;
                    if (ImageList != null)
                    {
                        ImageWidth = ImageList.ImageSize.Width;
                    }
                    if (k.Nodes != null && k.Nodes.Count > 0)
                    {
                        int x = p.X - ImageWidth - 1 - Indent / 2 - ImageWidth / 2 - 1 - 2;
                        if (updateRect.IntersectsWith(new Rectangle(x, p.Y + ItemHeight / 2 - plusMinusExpand.Height / 2, plusMinusExpand.Width, plusMinusExpand.Height)))
                        {
                            g.DrawImage(k.IsExpanded ? plusMinusExpand : plusMinusCollapse,
                                        x,
                                        p.Y + ItemHeight / 2 - plusMinusExpand.Height / 2,
                                        plusMinusExpand.Width,
                                        plusMinusExpand.Height
                                        );
                        }
                    }
                    else if (imageIndex < 0 || ImageList == null)
                    {
                        if (updateRect.IntersectsWith(new Rectangle(p.X - ImageWidth - 1 - Indent / 2 - plusMinusUnknown.Width / 2 - 1,
                                                                p.Y + ItemHeight / 2 - plusMinusUnknown.Height / 2, plusMinusUnknown.Width, plusMinusUnknown.Height)))
                        {
                            g.DrawImage(plusMinusUnknown,
                                        p.X - ImageWidth - 1 - Indent / 2 - plusMinusUnknown.Width / 2 - 1,
                                        p.Y + ItemHeight / 2 - plusMinusUnknown.Height / 2,
                                        plusMinusUnknown.Width,
                                        plusMinusUnknown.Height
                                        );
                        }
                    }
                    Image Img = null;
                    // This uses the same lookup order as PaintNode: the Images collection first,
                    // then ImageList.Images.
                    if (imageIndex >= 0 && ImageList != null)
                    {
                        Img = null;
                        if (Images != null && Images.Count > imageIndex)
                        {
                            Img = Images[imageIndex];
                        }
                        else
                        {
                            Img = ImageList.Images[imageIndex];
                        }
                        if (Img != null)
                        {
                            if (updateRect.IntersectsWith(new Rectangle(p.X - ImageList.ImageSize.Width - 1 - 3, p.Y + k.Bounds.Height / 2 - ImageList.ImageSize.Height / 2,
                                                Img.Width < ImageList.ImageSize.Width
                                                        ? Img.Width
                                                        : ImageList.ImageSize.Width,
                                                Img.Height < ImageList.ImageSize.Height
                                                        ? Img.Height
                                                        : ImageList.ImageSize.Height))
                                            )
                            {
                                g.DrawImage(Img, p.X - ImageList.ImageSize.Width - 1 - 3,
                                            p.Y + k.Bounds.Height / 2 - ImageList.ImageSize.Height / 2,
                                                    Img.Width < ImageList.ImageSize.Width
                                                            ? Img.Width
                                                            : ImageList.ImageSize.Width,
                                                    Img.Height < ImageList.ImageSize.Height
                                                            ? Img.Height
                                                            : ImageList.ImageSize.Height
                                            );
                            }
                        }
                    }
                    sformat.LineAlignment = StringAlignment.Center;
                    g.DrawString(k.Text, k.NodeFont == null ? Font : k.NodeFont, SystemBrushes.ControlText,
                                    new Rectangle(p.X, p.Y, k.Bounds.Width + 100, k.Bounds.Height), sformat);
                    DrawItemBorder(g, r);
                }
            }
        }
        /// <summary>
        /// DrawRectangle covers width + 1 by height + 1 pixels, hence the -1 and -3. The outer
        /// frame is ControlDark at alpha 160. The inner frame, inset by 1 pixel, is
        /// ControlLightLight at alpha 150.
        /// </summary>
        internal void DrawItemBorder(Graphics g, Rectangle r)
        {
            using (Pen lightLightPen = new Pen(Color.FromArgb(150, SystemColors.ControlLightLight)))
            {
                using (Pen darkPen = new Pen(Color.FromArgb(160, SystemColors.ControlDark)))
                {
                    g.DrawRectangle(darkPen, r.X, r.Y, r.Width - 1, r.Height - 1);
                    g.DrawRectangle(lightLightPen, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
                }
            }
        }

        /// <summary>
        /// This draws a frame in the current theme's style around r: a single dark line for Flat, a
        /// raised inner 3D border for Standart, and for XP a layered frame.
        /// </summary>
        private void DrawBorder(Graphics g, Rectangle r)
        {
            switch (this.Theme)
            {
                case ControlThemes.Flat:
                    {
                        Rectangle r1 = new Rectangle(r.X, r.Y, r.Width, r.Height);
                        using (Pen pen = new Pen(SystemColors.ControlDarkDark))
                        {
                            g.DrawRectangle(pen, r1);
                        }
                        break;
                    }
                case ControlThemes.Standart:
                    {
                        Rectangle r1 = new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1);
                        ControlPaint.DrawBorder3D(g, r1, Border3DStyle.RaisedInner);
                        break;
                    }
                case ControlThemes.XP:
                    {
                        // The XP frame is inset by 1 pixel. A 3-pixel band in the control color
                        // comes first, then a light shadow offset up and left and a gray shadow
                        // offset down and right. Last is a dark frame in ControlDarkDark lightened
                        // by 35.
                        Rectangle r1 = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
                        using (Pen darkPen = new Pen(AdjustColor(SystemColors.ControlDarkDark, 35)))
                        {
                            using (Pen gradientPen = new Pen(SystemColors.Control, 3))
                            {
                                using (Pen grayShadowPen = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
                                {
                                    using (Pen lightLightShadowPen = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
                                    {
                                        g.DrawRectangle(gradientPen, r1.X, r1.Y, r1.Width, r1.Height);
                                        g.DrawRectangle(lightLightShadowPen, r1.X - 1, r1.Y - 1, r1.Width, r1.Height);
                                        g.DrawRectangle(grayShadowPen, r1.X + 1, r1.Y + 1, r1.Width, r1.Height);
                                        g.DrawRectangle(darkPen, r1);
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }
        Image plusMinusCollapse;
        Image plusMinusExpand;
        Image plusMinusUnknown;


        /// <summary>
        /// Lightens a color by 25 per channel, with the same clamping as AdjustColor.
        /// </summary>
        private Color Lighten(Color color)
        {
            return AdjustColor(color, 25);

        }
        /// <summary>
        /// Darkens a color by 25 per channel, with the same clamping as AdjustColor.
        /// </summary>
        private Color Darken(Color color)
        {
            return AdjustColor(color, -25);
        }

        /// <summary>
        /// The same delta is added to red, green and blue, and each is clamped to 0 through 255.
        /// The result is opaque, so any alpha is dropped. For example, (250, 10, 128) with +25
        /// gives (255, 35, 153).
        /// </summary>
        private Color AdjustColor(Color color, int delta)
        {
            int R = color.R + delta;
            int G = color.G + delta;
            int B = color.B + delta;
            R = R < 0 ? 0 : R;
            G = G < 0 ? 0 : G;
            B = B < 0 ? 0 : B;

            R = R > 255 ? 255 : R;
            G = G > 255 ? 255 : G;
            B = B > 255 ? 255 : B;
            return Color.FromArgb(R, G, B);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // Expanding moves every row below the node, so everything from its row to the bottom
            // is invalidated. This also runs when GetNodeByPath calls the method directly to load
            // children.
            if (this.Theme != ControlThemes.Standart)
            {
                this.Invalidate(new Rectangle(0, e.Node.Bounds.Y, this.Width, this.Height - e.Node.Bounds.Y));
            }
            base.OnBeforeExpand(e);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            if (this.Theme != ControlThemes.Standart)
            {
                // Collapsing likewise shifts the rows below the node, so the same area is
                // invalidated.
                this.Invalidate(new Rectangle(0, e.Node.Bounds.Y, this.Width, this.Height - e.Node.Bounds.Y));
            }
            base.OnBeforeCollapse(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Custom themes repaint everything after a resize, because the gradient spans the
            // whole width and the offscreen bitmap may have to grow.
            if (this.Theme != ControlThemes.Standart)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// An ArrayList with Image-typed Add, AddRange and indexer. The getter casts, so a
        /// non-Image stored through the untyped ArrayList methods makes that read throw
        /// InvalidCastException.
        /// </summary>
        public class ImageListCollection : System.Collections.ArrayList, IDisposable
        {
            public int Add(Image image)
            {
                return base.Add(image);
            }

            public virtual void AddRange(Image[] images)
            {
                base.AddRange(images);
            }

            [System.Runtime.CompilerServices.IndexerName("Item")]
            public new Image this[int index]
            {
                get
                {
                    return (Image)base[index];

                }
                set
                {
                    base[index] = value;
                }
            }

            public void Dispose()
            {
            }
        }


    }
}
