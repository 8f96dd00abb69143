// Stand-in for the PACTware frame program's kernel: what the add-in and the base library call of it.
// The project, its events and the DTMs' answers are computed from the calls and the input files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using PWID;

namespace PWHost
{
	public class Kernel : IPACTwareUIKernel, IPACTwareGUIThreadInvoker, IPACTwareAddinCollection, IPACTwareAddinKernelEvents,
		IPACTwareKernel, IPACTwareProject4, IPACTwareAction
	{
		private readonly Control m_Sync = new Control();
		private readonly List<IPACTwareProjectEvents3> m_ProjectSinks = new List<IPACTwareProjectEvents3>();
		private readonly List<IPACTwareActionEvents> m_ActionSinks = new List<IPACTwareActionEvents>();

		public readonly CatalogueList CatalogueNodes = new CatalogueList();
		public readonly ProjectNodeList Nodes = new ProjectNodeList();
		public readonly Dictionary<string, IPACTwareAddinKernel> Addins = new Dictionary<string, IPACTwareAddinKernel>();
		public readonly List<Form> Windows = new List<Form>();
		/// <summary>Texts of the message boxes answered while no main window is set.</summary>
		public readonly List<string> Messages = new List<string>();
		public readonly string DeviceFile;
		public int Language = 1031;
		public Form MainWindow;
		public event EventHandler Changed;

		public Kernel(string cataloguefile, string devicefile)
		{
			// The handle ties the queue of BeginInvoke to this thread.
			IntPtr handle = m_Sync.Handle;
			DeviceFile = devicefile;
			XmlDocument doc = new XmlDocument();
			doc.Load(cataloguefile);
			foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Entry"))
				CatalogueNodes.Add(new CatalogueNode(e));
		}

		/// <summary>
		/// Creates every public non-abstract add-in type of the assembly, sets its language and
		/// initialises it with this kernel.
		/// </summary>
		public List<IPACTwareAddinKernel> LoadAddins(string assemblyfile)
		{
			List<IPACTwareAddinKernel> loaded = new List<IPACTwareAddinKernel>();
			foreach (Type t in Assembly.LoadFrom(assemblyfile).GetExportedTypes())
				if (!t.IsAbstract && typeof(IPACTwareAddinKernel).IsAssignableFrom(t))
					loaded.Add(Register((IPACTwareAddinKernel)Activator.CreateInstance(t)));
			return loaded;
		}

		public IPACTwareAddinKernel Register(IPACTwareAddinKernel addin)
		{
			addin.Language = Language;
			addin.Initialise(this);
			Addins[((IPACTwareDescriptor)addin).id] = addin;
			return addin;
		}

		/// <summary>Runs the work later on the window's thread, as the frame's events come.</summary>
		public void Post(Action work)
		{
			BeginInvoke(work);
		}

		private void RaiseProject(Action<IPACTwareProjectEvents3> raise)
		{
			Post(() =>
			{
				foreach (IPACTwareProjectEvents3 sink in m_ProjectSinks.ToArray())
					raise(sink);
				Changed?.Invoke(this, EventArgs.Empty);
			});
		}

		private void RaiseAction(Action<IPACTwareActionEvents> raise)
		{
			Post(() =>
			{
				foreach (IPACTwareActionEvents sink in m_ActionSinks.ToArray())
					raise(sink);
				Changed?.Invoke(this, EventArgs.Empty);
			});
		}

		#region IPACTwareUIKernel
		public IPACTwareKernel PACTwareKernel() { return this; }

		public string ShowWindow(object obj, PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			return Show(obj, typ, typinfo, false);
		}

		public string ShowModalWindow(object obj, PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			return Show(obj, typ, typinfo, true);
		}

		/// <summary>
		/// A window whose control unloaded itself while it was initialised is not shown.
		/// </summary>
		private string Show(object obj, PACTwareEnumUserinterfaceType typ, string typinfo, bool modal)
		{
			HostWindow w = CreateWindow(obj, typ, typinfo);
			if ((w != null) && !w.Unloaded)
			{
				if (modal)
					w.ShowDialog();
				else
					w.Show();
			}
			return w == null ? "" : w.Id;
		}

		/// <summary>
		/// An add-in's window holds the control that the add-in names as "assembly file|class"; a
		/// project node's window stands for its DTM's user interface.
		/// </summary>
		private HostWindow CreateWindow(object obj, PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			HostWindow w = new HostWindow(this);
			ProjectNode node = obj as ProjectNode;
			if (node != null)
			{
				w.Text = node.Name + " - " + typ;
				w.Controls.Add(new Label { Text = node.Name + "\n" + typ, Dock = DockStyle.Fill });
			}
			else
			{
				PACTwareEnumWindowDisplayTyp display = PACTwareEnumWindowDisplayTyp.EnumToolwindow;
				string progid = ((IPACTwareControlInformation1)obj).GetUserInterfaceProgId(typ, typinfo, ref display);
				if (string.IsNullOrEmpty(progid))
					return null;
				string[] parts = progid.Split('|');
				Control ctrl = (Control)Assembly.LoadFrom(parts[0]).CreateInstance(parts[1]);
				w.Display = display;
				w.ClientSize = ctrl.Size;
				ctrl.Dock = DockStyle.Fill;
				w.Controls.Add(ctrl);
				Windows.Add(w);
				((IPACTwareControl)ctrl).Initialise(w, (IPACTwareDescriptor)obj, typ, typinfo);
				((IPACTwareControl)ctrl).Language = Language;
				return w;
			}
			Windows.Add(w);
			return w;
		}

		/// <summary>
		/// The button, default-button and placement flags of typ are not applied here: the box
		/// always has only an OK button and takes the error icon for EnumError alone. So EnumYes,
		/// EnumNo, EnumRetry, EnumIgnore and EnumAbort never come back, unlike a box that offers
		/// the buttons typ names.
		/// </summary>
		public PACTwareEnumMessageReturn ShowMessageBox(object sender, string message, string title, PACTwareEnumMessageTypes typ)
		{
			if (MainWindow == null)
			{
				Messages.Add(message);
				return PACTwareEnumMessageReturn.EnumOk;
			}
			MessageBoxIcon icon = ((typ & PACTwareEnumMessageTypes.EnumError) != 0) ? MessageBoxIcon.Error : MessageBoxIcon.None;
			switch (MessageBox.Show(MainWindow, message, title, MessageBoxButtons.OK, icon))
			{
				case DialogResult.OK: return PACTwareEnumMessageReturn.EnumOk;
				default: return PACTwareEnumMessageReturn.EnumCancel;
			}
		}
		#endregion

		public void BeginInvoke(Delegate method)
		{
			m_Sync.BeginInvoke(method);
		}

		public object Item(string id)
		{
			IPACTwareAddinKernel addin;
			return Addins.TryGetValue(id, out addin) ? addin : null;
		}

		public void OnUnload(IPACTwareAddinKernel addin)
		{
			Addins.Remove(((IPACTwareDescriptor)addin).id);
		}

		#region Kernel, catalogue and project
		public IPACTwareCatalogueNodeCollection Catalogue() { return CatalogueNodes; }
		public IPACTwareProject Project() { return this; }
		public IPACTwareProjectNodeCollection Collection { get { return Nodes; } }

		public void AddEventSink3(IPACTwareProjectEvents3 sink) { m_ProjectSinks.Add(sink); }
		public void RemoveEventSink3(IPACTwareProjectEvents3 sink) { m_ProjectSinks.Remove(sink); }

		public bool AddProjectNode(string parentid, string name, string catalogueid, string refid)
		{
			CatalogueNode entry = CatalogueNodes.FirstOrDefault(c => c.id == catalogueid);
			ProjectNode parent = (ProjectNode)GetProjectNode(parentid);
			if ((entry == null) || ((parentid != "") && (parent == null)))
				return false;
			ProjectNode node = new ProjectNode(this, entry, parent, string.IsNullOrEmpty(name) ? entry.Name : name);
			Nodes.Add(node);
			RaiseProject(s => s.OnAddProjectNode(refid, node.id, true));
			return true;
		}

		public IPACTwareProjectNode GetProjectNode(string id)
		{
			return Nodes.FirstOrDefault(n => n.id == id);
		}

		/// <summary>
		/// No DTM is asked to go online here, and withchildren and verbose are ignored, where the
		/// frame program has the DTMs set up the connection. A node that exists is set to
		/// POS_CONNECTING, then to POS_CONNECTED as each project sink is told the connect
		/// succeeded.
		/// </summary>
		public bool ConnectNode(string id, bool withchildren, bool verbose)
		{
			ProjectNode node = (ProjectNode)GetProjectNode(id);
			if (node == null)
				return false;
			node.OnlineState = PACTwareEnumNodeOnlineState.POS_CONNECTING;
			RaiseProject(s => { node.OnlineState = PACTwareEnumNodeOnlineState.POS_CONNECTED; s.OnConnectNode(id, true); });
			return true;
		}

		/// <summary>
		/// No parameters are read from any DTM here. The posted OnUploadNode reports success only
		/// when the node is POS_CONNECTED at the time the event runs.
		/// </summary>
		public bool UploadNode(string id, bool verbose)
		{
			ProjectNode node = (ProjectNode)GetProjectNode(id);
			if (node == null)
				return false;
			RaiseProject(s => s.OnUploadNode(id, node.OnlineState == PACTwareEnumNodeOnlineState.POS_CONNECTED));
			return true;
		}
		#endregion

		#region IPACTwareAction
		public void AddEventSink(IPACTwareActionEvents sink) { m_ActionSinks.Add(sink); }
		public void RemoveEventSink(IPACTwareActionEvents sink) { m_ActionSinks.Remove(sink); }

		/// <summary>
		/// name and savemode are ignored here: the nodes are dropped without saving or asking, and
		/// success is always reported.
		/// </summary>
		public bool NewProject(string name, PACTwareEnumSaveMode savemode)
		{
			Nodes.Clear();
			RaiseAction(s => s.OnNewProject(true));
			return true;
		}

		public IAsyncResult BeginNewProject(string id, string name, PACTwareEnumSaveMode savemode, AsyncCallback callback, object state)
		{
			Nodes.Clear();
			Completed result = new Completed(true, state);
			Post(() => callback?.Invoke(result));
			RaiseAction(s => s.OnNewProject(true));
			return result;
		}

		public bool EndNewProject(IAsyncResult result)
		{
			return (bool)((Completed)result).Value;
		}

		/// <summary>The stand-in does not read the file; it answers for a file that exists.</summary>
		public bool OpenProject(string filename, PACTwareEnumSaveMode savemode)
		{
			if (!File.Exists(filename))
				return false;
			Nodes.Clear();
			RaiseAction(s => s.OnOpenProject(true));
			return true;
		}
		#endregion
	}
}
