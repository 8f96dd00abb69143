// Stand-in for the PACTware frame program's windows: the main window with the project tree and the
// Device and Help menus, and the window that hosts an add-in's control or stands for a DTM's.
using System;
using System.Drawing;
using System.Windows.Forms;
using PWID;

namespace PWHost
{
	public class HostWindow : Form, IPACTwareControlEvents, IPACTwareWindow
	{
		private readonly Kernel m_Kernel;

		public HostWindow(Kernel kernel)
		{
			m_Kernel = kernel;
			Id = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
			FormClosed += (s, e) => m_Kernel.Windows.Remove(this);
		}

		public string Id { get; }
		/// <summary>How the add-in asked for its window to be shown.</summary>
		public PACTwareEnumWindowDisplayTyp Display { get; set; }
		/// <summary>Set when the control has asked to be unloaded.</summary>
		public bool Unloaded { get; private set; }

		public string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		public void OnUnload()
		{
			Unloaded = true;
			m_Kernel.Windows.Remove(this);
			if (Visible)
				Close();
		}
	}

	public class MainWindow : Form
	{
		private readonly Kernel m_Kernel;
		private readonly TreeView m_Tree = new TreeView { Dock = DockStyle.Fill };
		private readonly ToolStripMenuItem m_DeviceMenu = new ToolStripMenuItem("Device");

		public MainWindow(Kernel kernel)
		{
			m_Kernel = kernel;
			m_Kernel.MainWindow = this;
			Text = "PACTware (stand-in host)";
			Size = new Size(640, 480);
			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem help = new ToolStripMenuItem("Help");
			foreach (IPACTwareAddinKernel addin in m_Kernel.Addins.Values)
			{
				IPACTwareAddinKernel a = addin;
				help.DropDownItems.Add("About " + ((IPACTwareInfomation)a).Name, null,
					(s, e) => m_Kernel.ShowWindow(a, PACTwareEnumUserinterfaceType.AddinHelpAbout, ""));
			}
			m_DeviceMenu.DropDownOpening += (s, e) => FillDeviceMenu();
			FillDeviceMenu();
			menu.Items.Add(m_DeviceMenu);
			menu.Items.Add(help);
			Controls.Add(m_Tree);
			Controls.Add(menu);
			MainMenuStrip = menu;
			m_Kernel.Changed += (s, e) => FillTree();
			FormClosing += (s, e) =>
			{
				foreach (IPACTwareAddinKernel addin in new System.Collections.Generic.List<IPACTwareAddinKernel>(m_Kernel.Addins.Values))
					addin.Unload();
			};
		}

		/// <summary>The add-ins' menu items for a device, the selected node or none.</summary>
		private void FillDeviceMenu()
		{
			m_DeviceMenu.DropDownItems.Clear();
			IPACTwareProjectNode node = m_Tree.SelectedNode == null ? null : (IPACTwareProjectNode)m_Tree.SelectedNode.Tag;
			foreach (IPACTwareAddinKernel addin in m_Kernel.Addins.Values)
			{
				IPACTwareMenu menu = addin.GetMenu(PACTwareEnumMenuTyp.device, node);
				for (int i = 1; (menu != null) && (i <= menu.Count); i++)
				{
					IPACTwareMenuItem item = menu.Item(i);
					IPACTwareAddinKernel a = addin;
					ToolStripItem entry = m_DeviceMenu.DropDownItems.Add(item.Caption, null,
						(s, e) => m_Kernel.ShowWindow(a, item.UiTyp, item.UiTypInfo));
					entry.Enabled = item.Enabled;
				}
			}
		}

		private void FillTree()
		{
			m_Tree.Nodes.Clear();
			foreach (ProjectNode node in m_Kernel.Nodes)
			{
				TreeNodeCollection parent = m_Tree.Nodes;
				if (node.Parent != null)
					foreach (TreeNode t in m_Tree.Nodes)
						if (t.Tag == node.Parent)
							parent = t.Nodes;
				parent.Add(new TreeNode(node.Name + " (" + node.OnlineState + ")") { Tag = node });
			}
			m_Tree.ExpandAll();
		}
	}
}
