/*
 * End-to-end tests of the connection wizard. Each test loads the add-in from its assembly into a
 * kernel and opens the window behind the device menu's first entry. It then pumps the window queue
 * until that window is gone, and checks the project nodes, messages and windows left behind.
 * Catalogue variants choose the path: the IO-Link master when present, the IR adapter when it is
 * removed, and an error when both are missing. Device variants cover a device without a matching
 * DTM and one without data at index 18.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PWHost;
using PWID;
using Xunit;

namespace TeldaRo.Tests
{
	public class WizardTests
	{
		private static IPACTwareAddinKernel Load(Kernel kernel)
		{
			// The assembly must yield exactly one add-in.
			return kernel.LoadAddins(typeof(clsPWAddin).Assembly.Location).Single();
		}

		/// <summary>Chooses the wizard's Device menu entry and waits until its window is gone.</summary>
		private static void RunWizard(Kernel kernel)
		{
			IPACTwareAddinKernel addin = Load(kernel);
			// Item is one-based, so 1 is the first entry.
			IPACTwareMenuItem item = addin.GetMenu(PACTwareEnumMenuTyp.device, null).Item(1);
			// An empty id means no window opened. The wait below ends when the window with this id
			// has unloaded.
			string id = kernel.ShowWindow(addin, item.UiTyp, item.UiTypInfo);
			Assert.NotEqual("", id);
			Host.Pump(() => !kernel.Windows.OfType<HostWindow>().Any(w => w.Id == id));
		}

		private static void AssertDeviceUnderMaster(Kernel kernel, string masterprogid)
		{
			// No messages means the wizard ended without an error text.
			Assert.Empty(kernel.Messages);
			ProjectNode master = kernel.Nodes.Single(n => n.Parent == null);
			ProjectNode device = kernel.Nodes.Single(n => n.Parent == master);
			Assert.Equal(masterprogid, master.Catalogue.ProgId);
			Assert.Equal("NWSensorsDtm.IOLinkSensor", device.Catalogue.ProgId);
			Assert.Equal(PACTwareEnumNodeOnlineState.POS_CONNECTED, master.OnlineState);
			Assert.Equal(PACTwareEnumNodeOnlineState.POS_CONNECTED, device.OnlineState);
			Assert.Equal(0, master.PointerCount);
			// The only window left open is the device's MainData window.
			Assert.Equal(device.Name + " - " + PACTwareEnumUserinterfaceType.MainData, kernel.Windows.Single().Text);
		}

		[Fact]
		public void WizardOverIOLinkMasterOpensTheSpecificDeviceDtm()
		{
			Kernel kernel = Host.Start();
			RunWizard(kernel);
			AssertDeviceUnderMaster(kernel, "IOLUSBCOMDTM2.DTMCore");
		}

		[Fact]
		public void WizardOverIrAdapterStartsANewProjectAndReadsTheIrIndexes()
		{
			Kernel kernel = Host.Start(Host.Without("IOLUSBCOMDTM2.DTMCore"));
			// This old node must be gone afterwards: the IR path starts a new project, so a single
			// root node remains.
			kernel.AddProjectNode("", "old", kernel.CatalogueNodes[0].id, "{R}");
			RunWizard(kernel);
			AssertDeviceUnderMaster(kernel, "PFUCPROGIrUsbDtm.DtmMain");
		}

		[Fact]
		public void WizardErrorsEndInAMessage()
		{
			// With both masters missing, the message names the IR DTM, because the wizard falls
			// back to it when no IO-Link master is listed.
			Kernel kernel = Host.Start(Host.Without("IOLUSBCOMDTM2.DTMCore", "PFUCPROGIrUsbDtm.DtmMain"));
			RunWizard(kernel);
			Assert.Equal("Bei der Verarbeitung ist ein Fehler aufgetreten.\nFehler: Der Kommunikations-DTM <UC-PROG-IR-USB> konnte nicht im Geräte-Katalog gefunden werden.", kernel.Messages.Single());
			Assert.Empty(kernel.Nodes);

			// No catalogue entry matches this device, so no device window stays open.
			kernel = Host.Start(null, "<Device vendorId=\"1234\" deviceId=\"999\" productName=\"LS-20\"/>");
			RunWizard(kernel);
			Assert.Equal("Bei der Verarbeitung ist ein Fehler aufgetreten.\nFehler: Der passende DTM konnte nicht im Gerätekatalog gefunden werden.", kernel.Messages.Single());
			Assert.Empty(kernel.Windows);

			// The device has no data at index 18; its node stays in the project.
			kernel = Host.Start(null, "<Device vendorId=\"1234\" deviceId=\"74565\"/>");
			RunWizard(kernel);
			Assert.Equal("Bei der Verarbeitung ist ein Fehler aufgetreten.\nFehler: No data for index 18", kernel.Messages.Single());
			Assert.Equal(0, kernel.Nodes.Single().PointerCount);
		}

		[Fact]
		public void MenuEntryIsForDevicesAndGatewaysAndAboutShowsVersion()
		{
			Kernel kernel = Host.Start();
			IPACTwareAddinKernel addin = Load(kernel);
			// The gateway menu offers the same wizard entry as the device menu.
			IPACTwareMenuItem item = addin.GetMenu(PACTwareEnumMenuTyp.gateway, null).Item(1);
			Assert.Equal("Northwind Sensors IO-Link/UC-PROG-IR Verbindungs-Wizard", item.Caption);
			Assert.True(item.Enabled);
			Assert.Equal(1, addin.GetMenu(PACTwareEnumMenuTyp.device, null).Count);
			// An unknown menu type gets no menu.
			Assert.Null(addin.GetMenu((PACTwareEnumMenuTyp)99, null));

			kernel.ShowWindow(addin, PACTwareEnumUserinterfaceType.AddinHelpAbout, "");
			Form about = kernel.Windows.Single();
			Assert.IsType<ctrlAddinIOLinkScanAbout>(about.Controls[0]);
			// The wizard's About window is undocked, unlike the base library's tool window.
			Assert.Equal(PACTwareEnumWindowDisplayTyp.Undocked, ((HostWindow)about).Display);
			string[] texts = about.Controls[0].Controls.Cast<Control>().Select(c => c.Text).ToArray();
			Assert.Contains("1.1.0.0", texts);
			// Formatting with ToShortDateString, as the window does, keeps the comparison
			// independent of culture.
			Assert.Contains(new DateTime(2020, 10, 14).ToShortDateString(), texts);
			about.Close();
		}
	}
}
