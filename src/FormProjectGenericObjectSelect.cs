/*
 * Shows a project's generic objects as a sorted, fully expanded tree built from parent ids, and
 * lets the user pick one node or, with check boxes, check several. OnLoad fills the tree and
 * reselects the object last accepted for that project, kept in a static map that OKAsync writes.
 * When a class id is given, folders and objects of other classes are greyed and OKAsync refuses
 * them, leaving the dialog open. Middle-click and left double-click toggle a check when check
 * boxes are shown and otherwise accept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Base;

namespace Dravidor.Cooperative.WindowsUI
{
	public class FormProjectGenericObjectSelect : FormBaseDialog
	{
		#region Constructors
		protected FormProjectGenericObjectSelect()
		{
			InitializeComponent();
			// Image order matters: index 0 is the folder icon and index 1 the object icon,
			// matching the index chosen in NewTreeNode.
			imageList.Images.Add(Properties.Resources.Folder16);
			imageList.Images.Add(Properties.Resources.GenericObject16);
		}
		public FormProjectGenericObjectSelect(Guid projectId, bool allowMultiSelect):this()
		{
			this.m_projectId = projectId;
			if (allowMultiSelect)
			{
				// The class-id constructor passes false here, so these constructors never combine
				// a class filter with check boxes.
				tree.CheckBoxes = true;
				this.Text = StringsScw.SelectProjectGenericObjectsCaption;
			}
		}
		public FormProjectGenericObjectSelect(Guid projectId, Guid genericClassId)
			: this(projectId, false)
		{
			this.m_genericClassId = genericClassId;
		}
		#endregion
		#region Properties
		public GenericObjectInfo Selected
		{
			get
			{
				TreeNode node = this.tree.SelectedNode;
				if (node == null) return null;
				return (GenericObjectInfo)node.Tag;
			}
		}
		public GenericObjectInfo[] MultiSelected
		{
			get
			{
				// Returns every checked node at any depth, with children listed before their
				// parent.
				return this.GetMultiSelected(tree.Nodes).ToArray();
			}
		}
		#endregion
		#region Overrides
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				GenericObjectList list = GenericObjectList.GetListByProject(this.m_projectId);
				foreach (GenericObjectInfo genericInfo in list)
				{
					// Only roots, those with an empty parent id, are added here; NewTreeNode adds
					// descendants recursively.
					if (genericInfo.ParentGenericObjectId.IsNotEmpty()) continue;
					this.tree.Nodes.Add(this.NewTreeNode(genericInfo, list));
				}
				// The tree is sorted before a node is selected, so Nodes[0] below is the first
				// root in sorted order.
				tree.TreeViewNodeSorter = new StringNumberTreeNodeSorter();
				tree.Sorted = true;
				this.tree.ExpandAll();
				Guid genericId = Guid.Empty;
				// For a project with no entry, genericId stays Guid.Empty, so the first root is
				// selected unless some object's id is empty.
				s_projectGenericObjectMap.TryGetValue(m_projectId, out genericId);
				if (!this.SelectId(genericId, tree.Nodes))
				{
					if (tree.Nodes.Count > 0) tree.SelectedNode = tree.Nodes[0];
				}
			}
			catch (Exception ex)
			{
				FormMessage.ShowError(ex);
				// A failed load shows the error and closes the dialog.
				Close();
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Control Events
		private void OnTreeMouseDown(object sender, MouseEventArgs e)
		{
			// A middle press selects the node under the pointer, and the matching release in
			// OnTreeMouseUp then acts on that node.
			if (e.Button != System.Windows.Forms.MouseButtons.Middle) return;
			tree.SelectedNode = tree.GetNodeAt(e.X, e.Y);
		}
		private void OnTreeMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != System.Windows.Forms.MouseButtons.Middle) return;
			TreeNode node = this.tree.SelectedNode;
			if (node == null) return;
			if (this.tree.CheckBoxes)
			{
				node.Checked = !node.Checked;
			}
			else this.OKAsync();
		}
		private void OnTreeMouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button != System.Windows.Forms.MouseButtons.Left) return;
			TreeNode node = this.tree.SelectedNode;
			if (node == null) return;
			// Without check boxes only a leaf is accepted; double-clicking a node that has
			// children does not close the dialog.
			if (this.tree.CheckBoxes)
			{
				node.Checked = !node.Checked;
			}
			else if (node.Nodes.Count == 0) this.OKAsync();
		}
		/// <summary>
		/// This function toggles all the subitems and sets the check state to the
		/// value specified.
		/// </summary>
		private void ToggleAllSubitems(TreeNodeCollection nodes, bool value)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = value;
				ToggleAllSubitems(node.Nodes, value);
			}
		}
		private void OnTreeAfterCheck(object sender, TreeViewEventArgs e)
		{
		
			TreeNode node = e.Node;
			GenericObjectInfo genericObjectInfo = (GenericObjectInfo)node.Tag;
			// Checking a folder pushes its state to every descendant, so its whole subtree
			// follows.
			if (genericObjectInfo.IsFolder) ToggleAllSubitems(node.Nodes, node.Checked);
		}
		#endregion
		#region Base Dialog Implementation
		protected override Task OKAsync()
		{
			// With a class required, a greyed folder or object of another class is no choice: the
			// dialog stays open.
			GenericObjectInfo selected = Selected;
			if (m_genericClassId.IsNotEmpty() && selected != null && (selected.IsFolder || selected.GenericClassId != m_genericClassId))
				return Task.CompletedTask;
			// The base OK step runs first, then the result is set and the choice is remembered for
			// this project.
			Task task = base.OKAsync();
			this.DialogResult = DialogResult.OK;
			if (selected != null) s_projectGenericObjectMap[m_projectId] = selected.Id;
			return task;
		}
		#endregion
		#region Helper Functions
		private TreeNode NewTreeNode(GenericObjectInfo genericObjectInfo, GenericObjectList list)
		{
			int imageIndex = (genericObjectInfo.IsFolder ? 0 : 1);
			Guid id = genericObjectInfo.Id;

			TreeNode treeNode = new TreeNode(genericObjectInfo.ToString(), imageIndex, imageIndex);
			treeNode.Tag = genericObjectInfo;
			if (m_genericClassId.IsNotEmpty())
			{
				// When a class is required, folders and objects of other classes are greyed; they
				// can still be selected, but OK does not take them.
				if (genericObjectInfo.IsFolder || genericObjectInfo.GenericClassId != m_genericClassId) treeNode.ForeColor = SystemColors.GrayText;
			}
			foreach (GenericObjectInfo subNodeInfo in list)
			{
				// Each node scans the whole list for its children, so 100 objects cost about
				// 10,000 comparisons.
				if (subNodeInfo.ParentGenericObjectId != id) continue;
				treeNode.Nodes.Add(this.NewTreeNode(subNodeInfo, list));
			}
			return treeNode;
		}
		private bool SelectId(Guid id, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				GenericObjectInfo genericObjectInfo = (GenericObjectInfo)node.Tag;
				// The search is depth-first and the first node whose id matches wins.
				if (genericObjectInfo.Id == id)
				{
					tree.SelectedNode = node;
					return true;
				}
				if (SelectId(id, node.Nodes)) return true;
			}
			return false;
		}
		private List<GenericObjectInfo> GetMultiSelected(TreeNodeCollection nodes)
		{
			List<GenericObjectInfo> result = new List<GenericObjectInfo>();
			foreach (TreeNode node in nodes)
			{
				// Children are gathered before the node's own check is tested, so a checked folder
				// comes after its checked children.
				result.AddRange(GetMultiSelected(node.Nodes));
				if (!node.Checked) continue;
				result.Add((GenericObjectInfo)node.Tag);
			}
			return result;
		}
		#endregion
		#region Fields
		private Guid m_projectId;
		private Guid m_genericClassId;
		/// <summary>
		/// Static, so all instances share it and the last accepted object per project lasts as long
		/// as the application.
		/// </summary>
		private static Dictionary<Guid, Guid> s_projectGenericObjectMap = new Dictionary<Guid, Guid>();
		#endregion
		#region Windows Form Designer support
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tree = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.tree);
			this.pnlMain.Padding = new System.Windows.Forms.Padding(12, 12, 12, 6);
			this.pnlMain.Size = new System.Drawing.Size(964, 646);
			// 
			// pnlBottomBaseDialog
			// 
			this.pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 646);
			this.pnlBottomBaseDialog.Size = new System.Drawing.Size(964, 35);
			// 
			// tree
			// 
			this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tree.HideSelection = false;
			this.tree.ImageIndex = 0;
			this.tree.ImageList = this.imageList;
			this.tree.Location = new System.Drawing.Point(12, 12);
			this.tree.Name = "tree";
			this.tree.SelectedImageIndex = 0;
			this.tree.ShowLines = false;
			this.tree.Size = new System.Drawing.Size(940, 628);
			this.tree.TabIndex = 0;
			this.tree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeAfterCheck);
			this.tree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnTreeMouseDoubleClick);
			this.tree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeMouseDown);
			this.tree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTreeMouseUp);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormProjectGenericObjectSelect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(964, 681);
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "FormProjectGenericObjectSelect";
			this.Text = "Select Project Generic Object";
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private TreeView tree;
		private ImageList imageList;
		private System.ComponentModel.IContainer components = null;
		#endregion
	}
}
