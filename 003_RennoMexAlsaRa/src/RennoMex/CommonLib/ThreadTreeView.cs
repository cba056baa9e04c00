/*
 * TreeView whose ClearNodes and AddNode pass the call to the parent form's thread through Invoke
 * when called from another thread, and whose SelectedIndex gives the selected node's position
 * among the top-level nodes.
 */
using System.Windows.Forms;

namespace RennoMex.CommonLib
{
	public class ThreadTreeView : TreeView
	{
		Form parentform;

		public Form ParentForm
		{
			get { return parentform; }
			set { parentform = value; }
		}

		#region delegate functions
		delegate void AddNodeDelegate(TreeNode treeNode);
		delegate void ClearNodesDelegate();
		#endregion

		public int SelectedIndex 
		{
			get { return GetSelectedIndex();}
		}

		public ThreadTreeView()
		{
		}

		public ThreadTreeView(Form parentForm)
		{
			parentform = parentForm;
		}

		public void ClearNodes()
		{
			// Without a parent form, ClearNodes does nothing.
			if (parentform == null)
			{
				return;
			}

			if (parentform.InvokeRequired)
			{
				// Invoke re-runs this method on the form's thread, where InvokeRequired is false,
				// and waits for it to finish.
				parentform.Invoke(new ClearNodesDelegate(ClearNodes));
			}
			else
			{
				Nodes.Clear();
			}
		}

		public void AddNode(TreeNode treeNode)
		{
			if (parentform.InvokeRequired)
			{
				parentform.Invoke(new AddNodeDelegate(AddNode), new object[] {treeNode});
			}
			else
			{
				Nodes.Add(treeNode);
			}
		}

		/// <summary>
		/// Only top-level nodes are searched, so a selected child node or no selection yields -1.
		/// </summary>
		private int GetSelectedIndex()
		{
			int ret = -1, i;
			
			for (i = 0; i < Nodes.Count; i++) 
			{
				ret++;
				if (SelectedNode == Nodes[i]) 
				{
					return ret;
				}
			}
			return -1;
		}
	}
}
