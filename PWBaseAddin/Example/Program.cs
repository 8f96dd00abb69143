using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PWBaseAddin.ActionClasses;
using PWBaseAddin.BaseClasses;
using PWID;

namespace PWBaseAddin.Example
{
	/// <summary>
	/// The smallest add-in: an id, nothing else.
	/// </summary>
	public class clsExampleAddin : clsPWBaseAddin
	{
		public clsExampleAddin() : base("{0B7E4C61-3D2A-4F0E-9A57-6C1D2E3F4A5B}")
		{
		}
	}

	/// <summary>
	/// Runs each action of the library in turn against the stand-in host's kernel and its sample
	/// catalogue, and prints each one's final state and error text and the project's nodes.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: PWBaseAddinExample.exe <project file>");
				return 2;
			}
			string here = AppDomain.CurrentDomain.BaseDirectory;
			PWHost.Kernel kernel = new PWHost.Kernel(Path.Combine(here, "Catalogue.xml"), Path.Combine(here, "Device.xml"));
			clsExampleAddin addin = new clsExampleAddin();
			kernel.Register(addin);

			Run(kernel, new clsActionNewProject(addin));
			IPACTwareCatalogueNode master = addin.GetDeviceCatalogueCollection().Cast<IPACTwareCatalogueNode>().First();
			IPACTwareProjectNode node = ((clsActionAddDevice)Run(kernel, new clsActionAddDevice(addin, null, master))).NewDevice;
			Run(kernel, new clsActionConnectNode(addin, node));
			Run(kernel, new clsActionUploadNode(addin, node));
			Run(kernel, new clsActionOpenProjectNodeUI(addin, node, PACTwareEnumUserinterfaceType.MainData, "", false));
			Run(kernel, new clsActionLoadProject(addin, args[0]));
			Run(kernel, new clsActionOpenAddinUI(addin, ((IPACTwareDescriptor)addin).id, PACTwareEnumUserinterfaceType.AddinHelpAbout, "", false));
			return 0;
		}

		/// <summary>
		/// Starts the action and runs the window thread's queue until the action is done, ten seconds at most.
		/// </summary>
		private static clsBaseAction Run(PWHost.Kernel kernel, clsBaseAction action)
		{
			Stopwatch sw = Stopwatch.StartNew();
			action.StartAction();
			while ((action.State < enumActionState.DONESUCCESS) && (sw.ElapsedMilliseconds < 10000))
				Application.DoEvents();
			Console.WriteLine("{0}: {1} {2}", action.GetType().Name, action.State, action.ErrorText);
			foreach (PWHost.ProjectNode n in kernel.Nodes)
				Console.WriteLine("  node {0} ({1})", n.Name, n.OnlineState);
			return action;
		}
	}
}
