// Stand-in for the PACTware frame program: starts with the add-in assembly, and optionally a
// catalogue file and a device file (the samples beside this program otherwise).
using System;
using System.IO;
using System.Windows.Forms;

namespace PWHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: PWHost.exe <add-in assembly> [catalogue file] [device file]");
				return 2;
			}
			string here = AppDomain.CurrentDomain.BaseDirectory;
			Application.EnableVisualStyles();
			Kernel kernel = new Kernel(args.Length > 1 ? args[1] : Path.Combine(here, "Catalogue.xml"),
			                           args.Length > 2 ? args[2] : Path.Combine(here, "Device.xml"));
			kernel.LoadAddins(Path.GetFullPath(args[0]));
			Application.Run(new MainWindow(kernel));
			return 0;
		}
	}
}
