using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using PWHost;
using PWID;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeldaRo.Tests
{
	/// <summary>
	/// The stand-in host with the samples beside it, or variants of them written to a temporary folder.
	/// </summary>
	public static class Host
	{
		public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

		public static Kernel Start(Action<XmlDocument> catalogue = null, string device = null)
		{
			string cat = Path.Combine(Dir, "Catalogue.xml");
			string dev = Path.Combine(Dir, "Device.xml");
			if (catalogue != null)
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(cat);
				catalogue(doc);
				cat = Path.GetTempFileName();
				doc.Save(cat);
			}
			if (device != null)
			{
				dev = Path.GetTempFileName();
				File.WriteAllText(dev, "<Devices>" + device + "</Devices>");
			}
			return new Kernel(cat, dev);
		}

		/// <summary>Removes the catalogue entries with these ProgIds.</summary>
		public static Action<XmlDocument> Without(params string[] progids)
		{
			return doc =>
			{
				foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Entry").Cast<XmlElement>().ToList())
					if (progids.Contains(e.GetAttribute("ProgId")))
						e.ParentNode.RemoveChild(e);
			};
		}

		/// <summary>Runs the window thread's queue until done, ten seconds at most.</summary>
		public static void Pump(Func<bool> done)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!done() && (sw.ElapsedMilliseconds < 10000))
			{
				Application.DoEvents();
				Thread.Sleep(2);
			}
			Application.DoEvents();
		}

		public static T Find<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				T found = c as T ?? Find<T>(c);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
