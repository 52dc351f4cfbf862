/*
 * Shows one project's generic objects as a folder tree beside a filterable grid, with a breadcrumb
 * bar and search box above and a preview pane on the right. BindUIAsync fetches the list, LoadTree
 * rebuilds the tree nodes keyed by object id in m_nodesById, and the grid binds to m_filterTree
 * through bindList. Selecting a tree node filters that list by the node's id path and rebuilds the
 * breadcrumbs. Toolbar and context-menu actions create, copy, delete, move or convert objects, and
 * most of them finish by reloading through BindUIAsync, which restores the previous selection by
 * tree path. Grid row changes pass through the m_timer debounce before the preview loads project
 * data once and caches it in m_genericObjectDatas, which saves and copies clear.
 */
using Csla;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using Dravidor.Windows.Csla;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// Most handlers depend on state that BindUIAsync sets: m_projectId, GenericObjectList,
    /// m_filterTree and a tree whose first node is the "All" root.
    /// </summary>
    public class CtlGenericObjectList : UserControlBaseOnObjectXyz
    {
        /// <summary>
        /// Set only by BindUIAsync, so it stays null until a first fetch succeeds; OnObjectSaved
        /// and MultipleGenericObjectsEditor return early while it is null.
        /// </summary>
        public GenericObjectList GenericObjectList { get; private set; }

        /// <summary>
        /// Set at the start of each BindUIAsync and reused by every later reload, create, copy and
        /// save check.
        /// </summary>
        private Guid m_projectId;
        /// <summary>
        /// Maps each object id to its tree node. LoadTree rebuilds it, and after a reload it is
        /// used to reselect a created or copied object and to restore expanded nodes.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, TreeNode> m_nodesById = new System.Collections.Generic.Dictionary<Guid, TreeNode>();
        /// <summary>
        /// Filtering wrapper over GenericObjectList that the grid ultimately shows. Tree selection
        /// applies or removes a filter on it, and each reload replaces it.
        /// </summary>
        private FilterableBindingList<GenericObjectInfo> m_filterTree;
        /// <summary>
        /// Preview data for the whole project. Null means it has to be fetched again on the next
        /// debounced row change; saves and copies set it back to null.
        /// </summary>
        private ProjectGenericObjectDatas m_genericObjectDatas = null;
        /// <summary>
        /// Node that SetNodeColours last painted with highlight colours, kept so that the next
        /// selection can repaint it with the tree's normal colours.
        /// </summary>
        private TreeNode m_lastNodeSelected = null;
        /// <summary>
        /// Node painted with the hot-track colour during a drag; its colours are restored when the
        /// pointer leaves it or the drop ends.
        /// </summary>
        private TreeNode m_lastNodeHighlighted = null;
        private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Keeps TryLoadProjectGenericObjectDatas from starting a second fetch while one is still
        /// being awaited.
        /// </summary>
        private bool m_isLoadingProjectGenericObjectDatas = false;

        public CtlGenericObjectList()
        {
            InitializeComponent();
            // InitializeComponent has to run first, because these setup calls read tree, grid, the
            // toolbar buttons and menuMore, which it creates.
            SetUpTreeContextMenu();
            SetUpGridColumns();
            SetUpGridContextMenu();

            SetGrid(grid);

            // The order matters: index 0 is the folder icon and index 1 the object icon, and
            // LoadTree and OnGridCellFormatting choose images by these indices.
            imageList.Images.Add(Properties.Resources.Folder16);
            imageList.Images.Add(Properties.Resources.GenericObject16);

            // Tree rows and grid headers take the grid row height so the two panes line up.
            tree.ItemHeight = grid.RowTemplate.Height;
            grid.ColumnHeadersHeight = grid.RowTemplate.Height;

            // Every change of the current grid row goes through the debounce in
            // OnBindListCurrentChanged before the preview updates.
            bindList.CurrentChanged += new EventHandler(OnBindListCurrentChanged);
        }

        public bool IsLoading { get; private set; }

        /// <summary>
        /// IsLoading is true for the whole call. If the fetch or binding throws, the error is shown
        /// and LoadTree is skipped, so any tree and m_filterTree from an earlier load stay in
        /// place.
        /// </summary>
        public async Task BindUIAsync(Guid projectId)
        {
            m_projectId = projectId;
            this.IsLoading = true;

            string selectedPath = string.Empty;
            // The path is read before LoadTree throws away every node object. Only a non-root
            // selection is remembered; for the root, selectedPath stays empty.
            if (tree.Nodes.Count > 0 && tree.SelectedNode != null)
                if (!object.ReferenceEquals(tree.SelectedNode, tree.Nodes[0]))
                    selectedPath = tree.SelectedNode.FullPath;

            // The top panel holds the toolbar, breadcrumbs and search box, so they cannot start
            // another action while the fetch is awaited.
            pnlTop.Enabled = false;
            grid.IsLoading = true;
            try
            {
                using (new EllipsisAnimator(this.Parent))
                {
                    this.GenericObjectList = await GenericObjectList.GetListByProjectAsync(m_projectId);
                }

                // The footer total counts the whole unfiltered list.
                gridFooter.Total = this.GenericObjectList.Count;
                // LoadTree has to follow the assignment above, because it builds the nodes from
                // GenericObjectList.
                LoadTree();

                m_filterTree = new FilterableBindingList<GenericObjectInfo>(this.GenericObjectList);
                // Layers column auto-filters for class name, name and sort path on top of the tree
                // filter; bindList then adds the search box on top of this.
                var filterAuto = grid.BindAutoFilterColumns(m_filterTree
                    , GenericObjectInfo.GenericClassNameProperty
                    , GenericObjectInfo.NameProperty
                    , GenericObjectInfo.PathSortProperty
                    );

                // Rows are sorted by PathSortProperty, and searchBox input filters what bindList
                // exposes to the grid.
                bindList.BindUI(filterAuto, GenericObjectInfo.PathSortProperty, grid, searchBox, null);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
            grid.IsLoading = false;

            pnlTop.Enabled = true;
            // A failed first load leaves no tree and no filter to select in.
            if (tree.Nodes.Count == 0)
            {
                this.IsLoading = false;
                return;
            }
            // If the old path no longer exists, for example because the selected object was
            // deleted, the root is selected instead.
            if (!tree.SelectNode(selectedPath))
                tree.SelectedNode = tree.Nodes[0];

            // Called directly so the new m_filterTree gets the selected node's filter and the
            // breadcrumbs are rebuilt, whether or not setting SelectedNode raised AfterSelect.
            OnTreeAfterSelect();
            this.IsLoading = false;
        }

        #region Toolbar

        /// <summary>
        /// Null when no row is current or the current item is not a GenericObjectInfo.
        /// </summary>
        public GenericObjectInfo CurrentInfo
        {
            get
            {
                return bindList.Current as GenericObjectInfo;
            }
        }

        /// <summary>
        /// When the root or nothing is selected, parentId is Guid.Empty, which LoadTree places
        /// directly under the root.
        /// </summary>
        private void New(object sender, EventArgs e)
        {
            Guid parentId = GetSelectedNodeId();
            GenericDataUI.Instance.NewGenericObject(GenericObjectType.Project, m_projectId, parentId);
        }

        /// <summary>
        /// Creates a folder-class object with the name typed in the dialog, places it under the
        /// selected node, saves it, reloads, then selects the new node. Errors are caught here
        /// because an async void handler would otherwise let them escape.
        /// </summary>
        private async void AddFolder(object sender, EventArgs e)
        {
            using var form = new FormStringEdit(StringsScw.AddFolderCaption, string.Empty, 255);
            if (form.ShowDialog(this) != DialogResult.OK)
                return;

            try
            {
                Guid parentGenericObjectId = GetSelectedNodeId();
                var genericClass = await GenericClass.GetGenericClassAsync(GenericClass.FOLDER_ID);
                var newInstance = GenericObjectBase.NewGenericObject(GenericObjectType.Project, m_projectId, genericClass, parentGenericObjectId);
                newInstance.GenericObject.Name = form.Value;
                // The saved instance returned here supplies the Id used by the lookup after the
                // reload.
                newInstance = (IGenericObject)await newInstance.SaveAsync();
                await BindUIAsync(m_projectId);

                // The node is looked up only after the reload, because BindUIAsync recreates every
                // node and rebuilds m_nodesById.
                TreeNode node;
                if (m_nodesById.TryGetValue(newInstance.Id, out node))
                    tree.SelectedNode = node;
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        /// <summary>
        /// Does nothing when no grid row is current.
        /// </summary>
        private void Edit()
        {
            var info = CurrentInfo;
            if (info == null)
                return;

            GenericDataUI.Instance.EditGenericObject(info);
        }

        private void Edit(object sender, EventArgs e)
        {
            Edit();
        }

        /// <summary>
        /// Deletes the selected grid rows one at a time. If one delete throws, the loop stops and
        /// earlier deletes stay done, and the list is reloaded in either case.
        /// </summary>
        private async void DeleteGridRows(object sender, EventArgs e)
        {
            var items = grid.GetSelectedDataBoundItems<GenericObjectInfo>();
            if (!items.ShowConfirmDeleteMessageBox())
                return;

            try
            {
                foreach (GenericObjectInfo item in items)
                {
                    await GenericObject.DeleteGenericObjectAsync(item.Id);
                    // Other views are told of the deletion, and any editor open on the object is
                    // closed.
                    ObjectEventHelper.Instance.OnObjectDeleted(this, typeof(GenericObject), item.Id);
                    GenericDataUI.Instance.Close(item.Id);
                }
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }

            // The reload is started without being awaited, so the handler returns while it is
            // still running.
            var ignored = BindUIAsync(m_projectId);
        }

        private async void DeleteTreeNode(object sender, EventArgs e)
        {
            var node = tree.SelectedNode;
            if (node == null)
                return;

            var item = node.Tag as GenericObjectInfo;
            // The root node has no Tag, so it cannot be deleted.
            if (item == null)
                return;

            // Wrapping the single item in an array lets the confirmation helper used for grid rows
            // serve here too.
            if (!new GenericObjectInfo[] { item }.ShowConfirmDeleteMessageBox())
                return;

            try
            {
                await GenericObject.DeleteGenericObjectAsync(item.Id);
                ObjectEventHelper.Instance.OnObjectDeleted(this, typeof(GenericObject), item.Id);
                GenericDataUI.Instance.Close(item.Id);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }

            var ignored = BindUIAsync(m_projectId);
        }

        private async void Reload(object sender, EventArgs e)
        {
            await BindUIAsync(m_projectId);
        }

        /// <summary>
        /// Groups the selected rows by current generic class. For each group the user picks a
        /// target class and confirms a field map, which is applied to every object in the group
        /// before it opens in an editor. For example, three rows of class A and one of class B give
        /// two groups and two rounds of dialogs. Cancelling either dialog skips only that group.
        /// </summary>
        private async void ConvertToAnotherGenericClass(object sender, EventArgs e)
        {
            var items = grid.GetSelectedDataBoundItems<GenericObjectInfo>();
            if (items.Length == 0)
                return;

            try
            {
                var dictionary = new System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<GenericObjectInfo>>();

                foreach(var item in items)
                {
                    System.Collections.Generic.List<GenericObjectInfo> list;
                    if (!dictionary.TryGetValue(item.GenericClassId, out list))
                    {
                        list = new System.Collections.Generic.List<GenericObjectInfo>();
                        dictionary.Add(item.GenericClassId, list);
                    }
                    list.Add(item);
                }

                foreach (var pair in dictionary)
                {
                    // The first item gives the caption, since every item in a group shares its
                    // class.
                    var formCaption = StringsScw.Convert + " " + pair.Value[0].GenericClassName;
                    var convertToGenericClass = CoUIHelper.SelectAndTryLoadGenericClass(formCaption);
                    if (convertToGenericClass == null)
                        continue;

                    var genericClassMap = GenericClassMap.GetGenericClassMap(convertToGenericClass);

                    // pair.Key is the source class id the map converts from.
                    var form = new FormGenericClassMap(genericClassMap, pair.Key);
                    if (form.ShowDialog() != DialogResult.OK)
                        continue;

                    foreach (var item in pair.Value)
                    {
                        IGenericObject genericObjectInstance = await GenericObjectBase.GetGenericObjectAsync(item.Id, item.Type);
                        genericObjectInstance.GenericObject.SetGenericClass(convertToGenericClass, genericClassMap);
                        GenericDataUI.Instance.EditGenericObject(genericObjectInstance);
                    }
                }


            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        private void OnGridCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a left-button double click on a data row opens the editor.
            if (e.IsMouseButtonLeftAndRowIndexData())
                Edit();
        }

        /// <summary>
        /// Fills only the image column, choosing the folder or object icon for each row. Exceptions
        /// are dumped instead of propagated, because this runs while cells are being formatted.
        /// </summary>
        private void OnGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                int rowIndex = e.RowIndex;
                if (rowIndex < 0)
                    return;

                if (e.ColumnIndex != this.colImage.Index)
                    return;

                if (rowIndex >= this.grid.RowCount)
                    return;

                var info = this.grid.Rows[rowIndex].DataBoundItem as GenericObjectInfo;
                if (info == null)
                    return;

                if (info.IsFolder)
                    e.Value = this.imageList.Images[0];
                else
                    e.Value = this.imageList.Images[1];

            }
            catch (Exception ex)
            {
                ex.Dump();
            }
        }

        /// <summary>
        /// Copies the selected node's object and saves the copy. The root or no selection gives an
        /// empty id and does nothing.
        /// </summary>
        private async void CreateNewCopyAndSave(object sender, EventArgs e)
        {
            Guid id = GetSelectedNodeId();
            if (id.IsEmpty())
                return;

            try
            {
                var newCopy = await GenericObjectBase.CreateNewCopyAndSaveAsync(id, GenericObjectType.Project, true, this.GenericObjectList, false);
                // Clearing the cache makes the next preview fetch include the new copy.
                m_genericObjectDatas = null;
                await BindUIAsync(m_projectId);

                TreeNode node;
                if (m_nodesById.TryGetValue(newCopy.Id, out node))
                    tree.SelectedNode = node;
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        /// <summary>
        /// Passes each distinct class in the full, unfiltered list; for example, five objects of
        /// two classes pass two ids. The editor task is not awaited.
        /// </summary>
        private void MultipleGenericObjectsEditor(object sender, EventArgs e)
        {
            if (this.GenericObjectList == null)
                return;

            var genericClassIds = this.GenericObjectList
                .Select(g => g.GenericClassId)
                .Distinct()
                .ToArray()
                ;

            var ignored = GenericDataUI.Instance.ShowMultipleGenericObjectsEditorAsync(this.m_projectId, genericClassIds);
        }

        #endregion Toolbar

        #region Tree

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Panel pnlTop;
        private SpltContainer splitTop;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlFlowBorder;
        private PnlFlow pnlFlow;
        private System.Windows.Forms.Panel pnlButtons;
        private SpltContainer splitTree;
        private SpltContainer splitView;
        private System.Windows.Forms.TreeView tree;
        private Grid grid;
        private System.Windows.Forms.Panel pnlTreeBorder;
        private System.Windows.Forms.BtnLightweight btnReload;
        private System.Windows.Forms.BtnLightweight btnDelete;
        private System.Windows.Forms.BtnLightweight btnEdit;
        private System.Windows.Forms.BtnLightweight btnNew;
        private System.Windows.Forms.BtnLightweight btnAddFolder;
        private System.Windows.Forms.Panel pnlGenericObjectViewBorder;
        private CtlGenericObjectView ctlGenericObjectView;
        private System.Windows.Forms.BtnLightweight btnMultipleGenericObjectsEditor;
        private System.Windows.Forms.BtnLightweight btnCreateNewCopyAndSave;

        /// <summary>
        /// Builds the tree in two passes: first one node per object keyed by id, then each node
        /// attached under its parent, or under the root when the parent id is empty. An object
        /// whose parent id is not in the list is attached nowhere. For example, A with no parent
        /// and B with parent A give All &gt; A &gt; B.
        /// </summary>
        private void LoadTree()
        {
            // Expanded node ids are collected before clearing, so that expansion survives a
            // reload.
            var expanded = new System.Collections.Generic.List<Guid>();
            foreach(var pair in m_nodesById)
            {
                if (pair.Value.IsExpanded)
                    expanded.Add(pair.Key);
            }

            m_nodesById.Clear();
            tree.BeginUpdate();
            tree.Nodes.Clear();

            // The root has no Tag, and other code recognises it as tree.Nodes[0].
            var root = new TreeNode(StringsBiz.All);
            foreach (var info in this.GenericObjectList)
            {
                var node = new TreeNode(info.Name.ToString());
                node.Tag = info;
                if (info.IsFolder)
                {
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 0;
                }
                else
                {
                    node.ImageIndex = 1;
                    node.SelectedImageIndex = 1;
                }

                // Dictionary.Add throws if the list holds the same id twice.
                m_nodesById.Add(info.Id, node);
            }

            foreach (var pair in m_nodesById)
            {
                var node = pair.Value;
                var info = (GenericObjectInfo)node.Tag;
                if (info.ParentGenericObjectId.IsEmpty())
                    root.Nodes.Add(node);
                else
                {
                    TreeNode parentNode;
                    if (m_nodesById.TryGetValue(info.ParentGenericObjectId, out parentNode))
                        parentNode.Nodes.Add(node);
                }
            }

            // The root is expanded so top-level objects show.
            root.Expand();
            tree.Nodes.Add(root);

            foreach (var id in expanded)
            {
                TreeNode node;
                if (m_nodesById.TryGetValue(id, out node))
                    node.Expand();
            }

            tree.EndUpdate();
        }

        private void OnTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            OnTreeAfterSelect();
        }

        /// <summary>
        /// Expects a selected node and a bound m_filterTree, as BindUIAsync leaves them. It applies
        /// the tree filter, restores the colours of the previously painted node, rebuilds the
        /// breadcrumbs, then paints the new selection.
        /// </summary>
        private void OnTreeAfterSelect()
        {
            var node = tree.SelectedNode;
            if (object.ReferenceEquals(node, tree.Nodes[0]))
                m_filterTree.RemoveFilter();
            else
            {
                var info = (GenericObjectInfo)node.Tag;
                // Filters on the FullIdPath property, using the selected object's own path value.
                m_filterTree.ApplyFilter(GenericObjectInfo.FullIdPathProperty.Name, info.FullIdPath);
            }

            if (m_lastNodeSelected != null)
            {
                if (!object.ReferenceEquals(m_lastNodeSelected, node))
                {
                    m_lastNodeSelected.BackColor = tree.BackColor;
                    m_lastNodeSelected.ForeColor = tree.ForeColor;
                }
            }

            pnlFlow.SuspendLayout();
            // SelectNode is unhooked from every Button in the bar before Clear drops the controls.
            foreach (var obj in pnlFlow.Controls)
            {
                var button = obj as Button;
                if (button != null)
                    button.Click -= new EventHandler(SelectNode);
            }
            pnlFlow.Controls.Clear();

            // Each call puts its control first, so walking from the node up to the root leaves the
            // root leftmost: All > A > B.
            AddBreadcrumbToStart(node);
            var parent = node;
            while ((parent = parent.Parent) != null)
                AddBreadcrumbToStart(parent);

            pnlFlow.ResumeLayout();

            SetNodeColours();
        }

        private void OnTreeMouseDown(object sender, MouseEventArgs e)
        {
            // A middle or right click selects the node under the pointer, so the context menu acts
            // on it; over empty space the selection becomes null.
            if (e.Button == MouseButtons.Middle || e.Button == MouseButtons.Right)
                tree.SelectedNode = tree.GetNodeAt(e.X, e.Y);
        }

        /// <summary>
        /// Adds a clickable crumb for the node. When the bar already has content, a "&gt;"
        /// separator is added first. Each BringToFront moves a control to the start of the order,
        /// so the result reads crumb, "&gt;", then the earlier crumbs.
        /// </summary>
        private void AddBreadcrumbToStart(TreeNode node)
        {
            var lblButton = new LblButton();
            // The crumb fills the bar's height inside its padding, and AutoSize lets its width
            // follow the text.
            lblButton.Height = pnlFlow.Height - pnlFlow.Padding.Top - pnlFlow.Padding.Bottom;
            lblButton.Width = 0;
            lblButton.MinimumSize = new Size(0, lblButton.Height);
            lblButton.AutoSize = true;
            lblButton.Margin = new Padding(0);
            lblButton.Padding = new Padding(1, 2, 1, 0);

            lblButton.Text = node.Text;
            lblButton.Tag = node;
            lblButton.Click += new EventHandler(SelectNode);

            if (pnlFlow.Controls.Count > 0)
            {
                var lblGreater = new LblLabel();
                lblGreater.AutoSize = true;
                lblGreater.ForeColor = SystemColors.GrayText;
                lblGreater.Margin = new Padding(0);
                lblGreater.Padding = new Padding(1);
                lblGreater.Text = ">";
                pnlFlow.Controls.Add(lblGreater);
                lblGreater.BringToFront();
            }

            pnlFlow.Controls.Add(lblButton);
            lblButton.BringToFront();
        }

        /// <summary>
        /// A breadcrumb click selects the node stored in its Tag and rebuilds the bar.
        /// </summary>
        private void SelectNode(object sender, EventArgs e)
        {
            var lblButton = (LblButton)sender;
            tree.SelectedNode = (TreeNode)lblButton.Tag;
            OnTreeAfterSelect();
        }

        private void OnTreeValidating(object sender, CancelEventArgs e)
        {
            // Validating runs when focus leaves the tree; repainting keeps the selected node's
            // highlight colours visible.
            SetNodeColours();
        }

        private void SetNodeColours()
        {
            var node = tree.SelectedNode;
            if (node == null)
                return;

            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;
            m_lastNodeSelected = node;
        }

        /// <summary>
        /// Returns Guid.Empty when nothing is selected, when the root is selected, or when the node
        /// carries no GenericObjectInfo.
        /// </summary>
        private Guid GetSelectedNodeId()
        {
            Guid id = Guid.Empty;
            var node = tree.SelectedNode;
            if (node != null)
            {
                if (!object.ReferenceEquals(node, tree.Nodes[0]))
                {
                    GenericObjectInfo info = node.Tag as GenericObjectInfo;
                    if (info != null)
                        id = info.Id;
                }
            }

            return id;
        }

        /// <summary>
        /// In this menu Delete removes the selected tree node, while the toolbar Delete removes
        /// grid rows.
        /// </summary>
        private void SetUpTreeContextMenu()
        {
            var contextMenuStrip = new ContextMenuStrip();
            var items = contextMenuStrip.Items;
            items.Add(btnNew, toolTip, New);
            items.Add(btnAddFolder, toolTip, AddFolder);
            items.Add(btnDelete, toolTip, DeleteTreeNode);
            items.Add("-");
            items.Add(btnReload, toolTip, Reload);
            items.Add("-");
            items.Add(btnCreateNewCopyAndSave, toolTip, CreateNewCopyAndSave);
            items.Add("-");
            items.Add(StringsWin.CollapseAll, CollapseAllNodes);
            items.Add(StringsWin.ExpandAll, ExpandAllNodes);
            tree.ContextMenuStrip = contextMenuStrip;
        }

        private void CollapseAllNodes(object sender, EventArgs e)
        {
            var node = tree.SelectedNode;
            if (node == null)
                return;

            node.Collapse();
            // Collapsing the root would hide everything, so it is expanded again to keep the top
            // level visible.
            if (object.ReferenceEquals(node, tree.Nodes[0]))
                node.Expand();
        }

        private void ExpandAllNodes(object sender, EventArgs e)
        {
            var node = tree.SelectedNode;
            if (node != null)
            {
                node.ExpandAll();
                node.EnsureVisible();
            }
        }

        private void OnTreeItemDrag(object sender, ItemDragEventArgs e)
        {
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void OnTreeDragEnter(object sender, DragEventArgs e)
        {
            // Any drag over the tree shows a move effect; TryMoveToNewParent decides later whether
            // the drop is accepted.
            e.Effect = DragDropEffects.Move;
        }

        private void OnTreeDragOver(object sender, DragEventArgs e)
        {
            // Drag coordinates come in screen space and are converted to tree client space here.
            Point clientPoint = tree.PointToClient(new Point(e.X, e.Y));
            TreeNode nodeUnder = tree.GetNodeAt(clientPoint);
            // The node left behind gets its selection colours back if it is selected, otherwise
            // the tree's normal colours.
            if (m_lastNodeHighlighted != null && !object.ReferenceEquals(m_lastNodeHighlighted, nodeUnder))
                if (object.ReferenceEquals(m_lastNodeHighlighted, tree.SelectedNode))
                {
                    m_lastNodeHighlighted.BackColor = SystemColors.Highlight;
                    m_lastNodeHighlighted.ForeColor = SystemColors.HighlightText;
                }
                else
                {
                    m_lastNodeHighlighted.BackColor = tree.BackColor;
                    m_lastNodeHighlighted.ForeColor = tree.ForeColor;
                }

            if (nodeUnder == null) return;
            m_lastNodeHighlighted = nodeUnder;
            m_lastNodeHighlighted.BackColor = SystemColors.HotTrack;
            m_lastNodeHighlighted.ForeColor = SystemColors.HighlightText;
        }

        private void OnTreeDragDrop(object sender, DragEventArgs e)
        {
            Point clientPoint = tree.PointToClient(new Point(e.X, e.Y));
            TreeNode nodeUnder = tree.GetNodeAt(clientPoint);

            if (m_lastNodeHighlighted != null)
                if (object.ReferenceEquals(m_lastNodeHighlighted, tree.SelectedNode))
                {
                    m_lastNodeHighlighted.BackColor = SystemColors.Highlight;
                    m_lastNodeHighlighted.ForeColor = SystemColors.HighlightText;
                }
                else
                {
                    m_lastNodeHighlighted.BackColor = tree.BackColor;
                    m_lastNodeHighlighted.ForeColor = tree.ForeColor;
                }

            Type nodeType = typeof(TreeNode);
            // Anything other than a dragged TreeNode is ignored, as is the root, which has no
            // object.
            if (!e.Data.GetDataPresent(nodeType)) return;
            TreeNode nodeFrom = (TreeNode)e.Data.GetData(nodeType);

            GenericObjectInfo source = nodeFrom.Tag as GenericObjectInfo;
            if (source == null)
                return;

            TryMoveToNewParent(nodeFrom, nodeUnder);
        }

        /// <summary>
        /// Rejects a drop onto the node itself, onto empty space, or onto one of the node's own
        /// descendants (the target has the source as an ancestor). A drop on the root sets an empty
        /// parent id; any other target's id becomes the new parent.
        /// </summary>
        private void TryMoveToNewParent(TreeNode nodeFrom, TreeNode nodeTo)
        {
            if (object.ReferenceEquals(nodeFrom, nodeTo))
                return;

            if (nodeTo == null)
                return;

            var source = nodeFrom.Tag as GenericObjectInfo;
            if (source == null)
                return;

            var target = nodeTo.Tag as GenericObjectInfo;
            if (target != null)
                if (target.IsAncestor(source.Id))
                    return;

            // Any editor open on the moved object is closed before its parent changes.
            GenericDataUI.Instance.Close(source.Id);

            try
            {
                Guid parentGenericObjectId;

                if (object.ReferenceEquals(nodeTo, tree.Nodes[0]))  // root node
                    parentGenericObjectId = Guid.Empty;
                else
                {
                    if (target == null) return;
                    parentGenericObjectId = target.Id;
                }

                // The store, the in-memory info and the list's cached values are updated first;
                // the node is moved only if none of these throws.
                GenericObject.UpdateParentGenericObjectId(source.Id, parentGenericObjectId);
                source.OnParentGenericObjectIdUpdated(parentGenericObjectId);
                GenericObjectList.InvalidateCachedProperties();

                nodeFrom.Remove();
                nodeTo.Nodes.Add(nodeFrom);
                nodeTo.Expand();
                // Selecting the target refilters the grid and rebuilds the breadcrumbs through
                // AfterSelect.
                tree.SelectedNode = nodeTo;
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        #endregion Tree

        #region Load Grid And Tree

        /// <summary>
        /// Each row change restarts the timer, so only a pause of 475 ms triggers a preview.
        /// Removing the handler before adding it keeps exactly one subscription. For example,
        /// arrowing quickly through five rows loads a single preview, for the last one.
        /// </summary>
        private void OnBindListCurrentChanged(object sender, EventArgs e)
        {
            var info = this.CurrentInfo;
            if (info == null)
                return;

            m_timer.Stop();
            m_timer.Tick -= new EventHandler(OnDelayedCurrentChanged);
            m_timer.Tick += new EventHandler(OnDelayedCurrentChanged);
            m_timer.Interval = 475; 
            m_timer.Start();
        }

        private void OnDelayedCurrentChanged(object sender, EventArgs e)
        {
            var ignored = OnCurrentChangedAsync();
        }

        private async Task OnCurrentChangedAsync()
        {
            // Stopping the timer makes each debounce fire only once.
            m_timer.Stop();

            var current = CurrentInfo;
            if (current == null)
                return;

            if (m_genericObjectDatas == null)
                await TryLoadProjectGenericObjectDatas();

            // The user may have moved to another row during the load; the preview follows it.
            current = CurrentInfo;
            if (m_genericObjectDatas != null && current != null)
            {
                var data = m_genericObjectDatas.GetGenericObjectData(current.Id);
                if (data != null)
                {
                    ctlGenericObjectView.SetGenericObject(data);
                    ctlGenericObjectView.Visible = true;
                    return;
                }
            }

            ctlGenericObjectView.Visible = false;
        }

        /// <summary>
        /// Returns at once if a fetch is already in flight; the caller then still sees a null cache
        /// and hides the preview. After an error the cache stays null, so the next row change tries
        /// again.
        /// </summary>
        private async Task TryLoadProjectGenericObjectDatas()
        {
            if (m_isLoadingProjectGenericObjectDatas)
                return;

            m_isLoadingProjectGenericObjectDatas = true;
            try
            {
                m_genericObjectDatas = await ProjectGenericObjectDatas.GetAsync(m_projectId);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
            finally
            {
                m_isLoadingProjectGenericObjectDatas = false;
            }
        }

        #endregion Load Grid And Tree

        /// <summary>
        /// Handles three cases. An object already in the list has its info updated, the grid
        /// refreshed and its node renamed. A new ProjectGenericObject of this project is added to
        /// the list, the tree is rebuilt and the object selected. A ProjectGenericObjects
        /// collection of this project triggers a full reload. Anything else is ignored.
        /// </summary>
        public override void OnObjectSaved(object obj)
        {
            if (this.GenericObjectList == null)
                return;

            if (m_projectId.IsEmpty())
                return;

            var genericObject = obj as IGenericObject;
            if (genericObject != null)
            {
                if (this.GenericObjectList != null)
                {
                    this.GenericObjectList.InvalidateCachedProperties();
                    m_genericObjectDatas = null;

                    var info = this.GenericObjectList.GetItem(genericObject.Id);
                    if (info != null)
                    {
                        info.OnObjectSaved(genericObject.GenericObject);
                        // Passing false refreshes the row values without rebuilding the column
                        // schema.
                        bindList.ResetBindings(false);

                        TreeNode node;
                        if (m_nodesById.TryGetValue(info.Id, out node))
                            node.Text = info.Name.ToString();
                        return;
                    }

                    var projectGenericObject = obj as ProjectGenericObject;
                    if (projectGenericObject != null)
                    {
                        if (projectGenericObject.ProjectId == m_projectId)
                        {
                            this.GenericObjectList.OnGenericObjectSaved(projectGenericObject.GenericObject);
                            // LoadTree has to run before the lookup, because the new object has no
                            // node until the tree is rebuilt.
                            LoadTree();

                            TreeNode nodeProject;
                            if (m_nodesById.TryGetValue(genericObject.Id, out nodeProject))
                            {
                                nodeProject.EnsureVisible();
                                tree.SelectedNode = nodeProject;
                            }
                            return;
                        }
                    }
                }
            }

            var projectGenericObjects = obj as ProjectGenericObjects;
            if (projectGenericObjects != null)
            {
                if (projectGenericObjects.ProjectId != m_projectId)
                    return;

                m_genericObjectDatas = null;
                var ignored = this.BindUIAsync(m_projectId);
            }
        }

        /// <summary>
        /// Adds the image, sort path, class name and name columns, then a blank fill column.
        /// Turning AutoGenerateColumns off keeps the grid to these columns only.
        /// </summary>
        private void SetUpGridColumns()
        {
            grid.BeginInit();
            this.colImage = grid.AddImageColumn(string.Empty, StringsBiz.Type, "colTypeImage");
            this.colPathSort = grid.AddAutoFilterMultiValueSortItemColumn(GenericObjectInfo.PathSortProperty, true);
            this.colGenericClassName = grid.AddAutoFilterMultiValueSortItemColumn(GenericObjectInfo.GenericClassNameProperty, true);
            this.colName = grid.AddAutoFilterStringColumn(GenericObjectInfo.NameProperty);
            this.colImage.MinimumWidth = 20;
            this.colName.DefaultCellStyle.Font = new Font(grid.Font, FontStyle.Bold);
            this.colPathSort.DefaultCellStyle.ForeColor = SystemColors.GrayText;
            grid.AddBlankFillColumn();

            grid.AutoGenerateColumns = false;
            grid.DataSource = bindList;
            grid.EndInit();
        }

        /// <summary>
        /// AddRangeClone copies the More menu's items, such as convert, into the grid menu, so
        /// menuMore must already exist.
        /// </summary>
        private void SetUpGridContextMenu()
        {
            var contextMenuStrip = new ContextMenuStrip();
            var items = contextMenuStrip.Items;
            items.Add(btnNew, toolTip, New);
            items.Add(btnAddFolder, toolTip, AddFolder);
            items.Add(btnDelete, toolTip, DeleteGridRows);
            items.Add("-");
            items.Add(btnReload, toolTip, Reload);
            items.Add("-");
            items.AddRangeClone(menuMore.Items);
            grid.ContextMenuStrip = contextMenuStrip;
        }

        #region Designer Generated Code

        private System.Windows.Forms.DataGridViewImageColumn colImage;
        private System.Windows.Forms.DataGridViewAutoFilterMultiValueSortItemColumn colPathSort;
        private System.Windows.Forms.DataGridViewAutoFilterMultiValueSortItemColumn colGenericClassName;
        private System.Windows.Forms.DataGridViewAutoFilterStringColumn colName;
        public System.Windows.Forms.BindingSource bindList;
        private GridFooter gridFooter;
        private SearchBox searchBox;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlMainSplit;
        private ContextMenuStrip menuMore;
        private ToolStripMenuItem menuConvertToAnotherGenericClass;
        private System.Windows.Forms.BtnDropDown btnMenuMore;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a top panel (toolbar row, then breadcrumbs beside the search box) above a main
        /// area that splits into tree, grid and preview, with the footer at the bottom. It also
        /// connects the tree, grid and button events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.pnlTop = new System.Windows.Forms.Panel();
            this.splitTop = new System.Windows.Forms.SpltContainer();
            this.pnlFlowBorder = new System.Windows.Forms.Panel();
            this.pnlFlow = new System.Windows.Forms.PnlFlow();
            this.searchBox = new Dravidor.Windows.SearchBox();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlMainSplit = new System.Windows.Forms.Panel();
            this.splitTree = new System.Windows.Forms.SpltContainer();
            this.pnlTreeBorder = new System.Windows.Forms.Panel();
            this.tree = new System.Windows.Forms.TreeView();
            this.splitView = new System.Windows.Forms.SpltContainer();
            this.grid = new Dravidor.Windows.Grid();
            this.pnlGenericObjectViewBorder = new System.Windows.Forms.Panel();
            this.ctlGenericObjectView = new Dravidor.Cooperative.WindowsUI.CtlGenericObjectView();
            this.gridFooter = new Dravidor.Windows.GridFooter();
            this.menuMore = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuConvertToAnotherGenericClass = new System.Windows.Forms.ToolStripMenuItem();
            this.bindList = new System.Windows.Forms.BindingSource(this.components);
            this.btnMenuMore = new System.Windows.Forms.BtnDropDown();
            this.btnCreateNewCopyAndSave = new System.Windows.Forms.BtnLightweight();
            this.btnMultipleGenericObjectsEditor = new System.Windows.Forms.BtnLightweight();
            this.btnAddFolder = new System.Windows.Forms.BtnLightweight();
            this.btnReload = new System.Windows.Forms.BtnLightweight();
            this.btnDelete = new System.Windows.Forms.BtnLightweight();
            this.btnEdit = new System.Windows.Forms.BtnLightweight();
            this.btnNew = new System.Windows.Forms.BtnLightweight();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitTop)).BeginInit();
            this.splitTop.Panel1.SuspendLayout();
            this.splitTop.Panel2.SuspendLayout();
            this.splitTop.SuspendLayout();
            this.pnlFlowBorder.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.pnlMainSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitTree)).BeginInit();
            this.splitTree.Panel1.SuspendLayout();
            this.splitTree.Panel2.SuspendLayout();
            this.splitTree.SuspendLayout();
            this.pnlTreeBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitView)).BeginInit();
            this.splitView.Panel1.SuspendLayout();
            this.splitView.Panel2.SuspendLayout();
            this.splitView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.pnlGenericObjectViewBorder.SuspendLayout();
            this.menuMore.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindList)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.splitTop);
            this.pnlTop.Controls.Add(this.pnlButtons);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(800, 58);
            this.pnlTop.TabIndex = 0;
            // 
            // splitTop
            // 
            this.splitTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitTop.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitTop.Location = new System.Drawing.Point(0, 29);
            this.splitTop.Name = "splitTop";
            // 
            // splitTop.Panel1
            // 
            this.splitTop.Panel1.Controls.Add(this.pnlFlowBorder);
            this.splitTop.Panel1.Padding = new System.Windows.Forms.Padding(6, 3, 0, 3);
            // 
            // splitTop.Panel2
            // 
            this.splitTop.Panel2.Controls.Add(this.searchBox);
            this.splitTop.Panel2.Padding = new System.Windows.Forms.Padding(0, 3, 6, 3);
            this.splitTop.Size = new System.Drawing.Size(800, 29);
            this.splitTop.SplitterDistance = 559;
            this.splitTop.TabIndex = 0;
            // 
            // pnlFlowBorder
            // 
            this.pnlFlowBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlFlowBorder.Controls.Add(this.pnlFlow);
            this.pnlFlowBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFlowBorder.Location = new System.Drawing.Point(6, 3);
            this.pnlFlowBorder.Name = "pnlFlowBorder";
            this.pnlFlowBorder.Padding = new System.Windows.Forms.Padding(1);
            this.pnlFlowBorder.Size = new System.Drawing.Size(553, 23);
            this.pnlFlowBorder.TabIndex = 1;
            // 
            // pnlFlow
            // 
            this.pnlFlow.BackColor = System.Drawing.SystemColors.Window;
            this.pnlFlow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFlow.Location = new System.Drawing.Point(1, 1);
            this.pnlFlow.Name = "pnlFlow";
            this.pnlFlow.Size = new System.Drawing.Size(551, 21);
            this.pnlFlow.TabIndex = 0;
            this.pnlFlow.WrapContents = false;
            // 
            // searchBox
            // 
            this.searchBox.BackColor = System.Drawing.Color.Transparent;
            this.searchBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.searchBox.Location = new System.Drawing.Point(0, 3);
            this.searchBox.MinimumSize = new System.Drawing.Size(100, 23);
            this.searchBox.Name = "searchBox";
            this.searchBox.Size = new System.Drawing.Size(231, 23);
            this.searchBox.TabIndex = 11;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnMenuMore);
            this.pnlButtons.Controls.Add(this.btnCreateNewCopyAndSave);
            this.pnlButtons.Controls.Add(this.btnMultipleGenericObjectsEditor);
            this.pnlButtons.Controls.Add(this.btnAddFolder);
            this.pnlButtons.Controls.Add(this.btnReload);
            this.pnlButtons.Controls.Add(this.btnDelete);
            this.pnlButtons.Controls.Add(this.btnEdit);
            this.pnlButtons.Controls.Add(this.btnNew);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlButtons.Location = new System.Drawing.Point(0, 0);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Padding = new System.Windows.Forms.Padding(6, 6, 6, 0);
            this.pnlButtons.Size = new System.Drawing.Size(800, 29);
            this.pnlButtons.TabIndex = 1;
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlMainSplit);
            this.pnlMain.Controls.Add(this.gridFooter);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 58);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(800, 542);
            this.pnlMain.TabIndex = 1;
            // 
            // pnlMainSplit
            // 
            this.pnlMainSplit.Controls.Add(this.splitTree);
            this.pnlMainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainSplit.Location = new System.Drawing.Point(0, 0);
            this.pnlMainSplit.Name = "pnlMainSplit";
            this.pnlMainSplit.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.pnlMainSplit.Size = new System.Drawing.Size(800, 519);
            this.pnlMainSplit.TabIndex = 0;
            // 
            // splitTree
            // 
            this.splitTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitTree.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitTree.Location = new System.Drawing.Point(6, 0);
            this.splitTree.Name = "splitTree";
            // 
            // splitTree.Panel1
            // 
            this.splitTree.Panel1.Controls.Add(this.pnlTreeBorder);
            // 
            // splitTree.Panel2
            // 
            this.splitTree.Panel2.Controls.Add(this.splitView);
            this.splitTree.Size = new System.Drawing.Size(788, 519);
            this.splitTree.SplitterDistance = 230;
            this.splitTree.TabIndex = 0;
            // 
            // pnlTreeBorder
            // 
            this.pnlTreeBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlTreeBorder.Controls.Add(this.tree);
            this.pnlTreeBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTreeBorder.Location = new System.Drawing.Point(0, 0);
            this.pnlTreeBorder.Name = "pnlTreeBorder";
            this.pnlTreeBorder.Padding = new System.Windows.Forms.Padding(1);
            this.pnlTreeBorder.Size = new System.Drawing.Size(230, 519);
            this.pnlTreeBorder.TabIndex = 0;
            // 
            // tree
            // 
            this.tree.AllowDrop = true;
            this.tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree.FullRowSelect = true;
            this.tree.ImageIndex = 0;
            this.tree.ImageList = this.imageList;
            this.tree.Location = new System.Drawing.Point(1, 1);
            this.tree.Name = "tree";
            this.tree.SelectedImageIndex = 0;
            this.tree.ShowLines = false;
            this.tree.Size = new System.Drawing.Size(228, 517);
            this.tree.TabIndex = 1;
            this.tree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnTreeItemDrag);
            this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeAfterSelect);
            this.tree.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnTreeDragDrop);
            this.tree.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnTreeDragEnter);
            this.tree.DragOver += new System.Windows.Forms.DragEventHandler(this.OnTreeDragOver);
            this.tree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeMouseDown);
            this.tree.Validating += new System.ComponentModel.CancelEventHandler(this.OnTreeValidating);
            // 
            // splitView
            // 
            this.splitView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitView.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitView.Location = new System.Drawing.Point(0, 0);
            this.splitView.Name = "splitView";
            // 
            // splitView.Panel1
            // 
            this.splitView.Panel1.Controls.Add(this.grid);
            // 
            // splitView.Panel2
            // 
            this.splitView.Panel2.Controls.Add(this.pnlGenericObjectViewBorder);
            this.splitView.Size = new System.Drawing.Size(554, 519);
            this.splitView.SplitterDistance = 319;
            this.splitView.TabIndex = 0;
            // 
            // grid
            // 
            this.grid.AllowDrop = true;
            this.grid.ColumnHeadersHeight = 22;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.MultiSelect = true;
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(319, 519);
            this.grid.TabIndex = 0;
            this.grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnGridCellFormatting);
            this.grid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnGridCellMouseDoubleClick);
            // 
            // pnlGenericObjectViewBorder
            // 
            this.pnlGenericObjectViewBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlGenericObjectViewBorder.Controls.Add(this.ctlGenericObjectView);
            this.pnlGenericObjectViewBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGenericObjectViewBorder.Location = new System.Drawing.Point(0, 0);
            this.pnlGenericObjectViewBorder.Name = "pnlGenericObjectViewBorder";
            this.pnlGenericObjectViewBorder.Padding = new System.Windows.Forms.Padding(1);
            this.pnlGenericObjectViewBorder.Size = new System.Drawing.Size(231, 519);
            this.pnlGenericObjectViewBorder.TabIndex = 0;
            // 
            // ctlGenericObjectView
            // 
            this.ctlGenericObjectView.AutoScroll = true;
            this.ctlGenericObjectView.BackColor = System.Drawing.SystemColors.Window;
            this.ctlGenericObjectView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlGenericObjectView.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ctlGenericObjectView.Location = new System.Drawing.Point(1, 1);
            this.ctlGenericObjectView.Name = "ctlGenericObjectView";
            this.ctlGenericObjectView.Size = new System.Drawing.Size(229, 517);
            this.ctlGenericObjectView.TabIndex = 0;
            // 
            // gridFooter
            // 
            this.gridFooter.BindingSource = this.bindList;
            this.gridFooter.DataGridView = this.grid;
            this.gridFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gridFooter.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.gridFooter.Location = new System.Drawing.Point(0, 519);
            this.gridFooter.Name = "gridFooter";
            this.gridFooter.Size = new System.Drawing.Size(800, 23);
            this.gridFooter.TabIndex = 100;
            this.gridFooter.Total = 0;
            // 
            // menuMore
            // 
            this.menuMore.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuConvertToAnotherGenericClass});
            this.menuMore.Name = "menuMoreOptions";
            this.menuMore.Size = new System.Drawing.Size(254, 48);
            // 
            // menuConvertToAnotherGenericClass
            // 
            this.menuConvertToAnotherGenericClass.Name = "menuConvertToAnotherGenericClass";
            this.menuConvertToAnotherGenericClass.Size = new System.Drawing.Size(253, 22);
            this.menuConvertToAnotherGenericClass.Text = "Convert to another generic class...";
            this.menuConvertToAnotherGenericClass.Click += new System.EventHandler(this.ConvertToAnotherGenericClass);
            // 
            // bindList
            // 
            this.bindList.DataSource = typeof(Dravidor.Cooperative.Business.GenericObjectList);
            // 
            // btnMenuMore
            // 
            this.btnMenuMore.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnMenuMore.DropDownMenu = this.menuMore;
            this.btnMenuMore.DropDownMenuAlignRight = true;
            this.btnMenuMore.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Menu16;
            this.btnMenuMore.IsLightweight = true;
            this.btnMenuMore.Location = new System.Drawing.Point(771, 6);
            this.btnMenuMore.Name = "btnMenuMore";
            this.btnMenuMore.Size = new System.Drawing.Size(23, 23);
            this.btnMenuMore.TabIndex = 7;
            this.toolTip.SetToolTip(this.btnMenuMore, "Open menu");
            this.btnMenuMore.UseVisualStyleBackColor = false;
            // 
            // btnCreateNewCopyAndSave
            // 
            this.btnCreateNewCopyAndSave.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.btnCreateNewCopyAndSave.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Copy16;
            this.btnCreateNewCopyAndSave.IsLightweight = true;
            this.btnCreateNewCopyAndSave.Location = new System.Drawing.Point(133, 6);
            this.btnCreateNewCopyAndSave.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.btnCreateNewCopyAndSave.Name = "btnCreateNewCopyAndSave";
            this.btnCreateNewCopyAndSave.Size = new System.Drawing.Size(23, 23);
            this.btnCreateNewCopyAndSave.TabIndex = 5;
            this.toolTip.SetToolTip(this.btnCreateNewCopyAndSave, "Create new copy and save");
            this.btnCreateNewCopyAndSave.UseVisualStyleBackColor = false;
            this.btnCreateNewCopyAndSave.Click += new System.EventHandler(this.CreateNewCopyAndSave);
            // 
            // btnMultipleGenericObjectsEditor
            // 
            this.btnMultipleGenericObjectsEditor.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.btnMultipleGenericObjectsEditor.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.GenericObject16;
            this.btnMultipleGenericObjectsEditor.IsLightweight = true;
            this.btnMultipleGenericObjectsEditor.Location = new System.Drawing.Point(162, 6);
            this.btnMultipleGenericObjectsEditor.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.btnMultipleGenericObjectsEditor.Name = "btnMultipleGenericObjectsEditor";
            this.btnMultipleGenericObjectsEditor.Size = new System.Drawing.Size(23, 23);
            this.btnMultipleGenericObjectsEditor.TabIndex = 6;
            this.toolTip.SetToolTip(this.btnMultipleGenericObjectsEditor, "Multiple Generic Objects Editor");
            this.btnMultipleGenericObjectsEditor.UseVisualStyleBackColor = false;
            this.btnMultipleGenericObjectsEditor.Click += new System.EventHandler(this.MultipleGenericObjectsEditor);
            // 
            // btnAddFolder
            // 
            this.btnAddFolder.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.FolderAdd16;
            this.btnAddFolder.IsLightweight = true;
            this.btnAddFolder.Location = new System.Drawing.Point(29, 6);
            this.btnAddFolder.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new System.Drawing.Size(23, 23);
            this.btnAddFolder.TabIndex = 1;
            this.toolTip.SetToolTip(this.btnAddFolder, "Add folder");
            this.btnAddFolder.UseVisualStyleBackColor = false;
            this.btnAddFolder.Click += new System.EventHandler(this.AddFolder);
            // 
            // btnReload
            // 
            this.btnReload.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Refresh16;
            this.btnReload.IsLightweight = true;
            this.btnReload.Location = new System.Drawing.Point(104, 6);
            this.btnReload.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new System.Drawing.Size(23, 23);
            this.btnReload.TabIndex = 4;
            this.toolTip.SetToolTip(this.btnReload, "Reload from database");
            this.btnReload.UseVisualStyleBackColor = false;
            this.btnReload.Click += new System.EventHandler(this.Reload);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Delete16;
            this.btnDelete.IsLightweight = true;
            this.btnDelete.Location = new System.Drawing.Point(75, 6);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(23, 23);
            this.btnDelete.TabIndex = 3;
            this.toolTip.SetToolTip(this.btnDelete, "Delete");
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.DeleteGridRows);
            // 
            // btnEdit
            // 
            this.btnEdit.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Edit16;
            this.btnEdit.IsLightweight = true;
            this.btnEdit.Location = new System.Drawing.Point(52, 6);
            this.btnEdit.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(23, 23);
            this.btnEdit.TabIndex = 2;
            this.toolTip.SetToolTip(this.btnEdit, "Edit");
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnEdit.Click += new System.EventHandler(this.Edit);
            // 
            // btnNew
            // 
            this.btnNew.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.New16;
            this.btnNew.IsLightweight = true;
            this.btnNew.Location = new System.Drawing.Point(6, 6);
            this.btnNew.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(23, 23);
            this.btnNew.TabIndex = 0;
            this.toolTip.SetToolTip(this.btnNew, "New");
            this.btnNew.UseVisualStyleBackColor = false;
            this.btnNew.Click += new System.EventHandler(this.New);
            // 
            // CtlGenericObjectList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlTop);
            this.Name = "CtlGenericObjectList";
            this.Size = new System.Drawing.Size(800, 600);
            this.pnlTop.ResumeLayout(false);
            this.splitTop.Panel1.ResumeLayout(false);
            this.splitTop.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitTop)).EndInit();
            this.splitTop.ResumeLayout(false);
            this.pnlFlowBorder.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMainSplit.ResumeLayout(false);
            this.splitTree.Panel1.ResumeLayout(false);
            this.splitTree.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitTree)).EndInit();
            this.splitTree.ResumeLayout(false);
            this.pnlTreeBorder.ResumeLayout(false);
            this.splitView.Panel1.ResumeLayout(false);
            this.splitView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitView)).EndInit();
            this.splitView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.pnlGenericObjectViewBorder.ResumeLayout(false);
            this.menuMore.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Designer Generated Code
    }
}
