/*
 * Tests the base add-in library through the host kernel. They check that every action completes,
 * that failures end in DONEERROR with their text, and how menu ids, unloading, the About box and
 * captions behave. TestAddin takes a fresh id per instance, lets a test veto unloading, and maps
 * the Undefined UI type to CaptionControl. Run starts an action and pumps the window queue until
 * the action reaches a final state. The assembly version attribute is what the About-box test
 * expects to see.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PWBaseAddin.ActionClasses;
using PWBaseAddin.BaseClasses;
using PWBaseAddin.BaseControls;
using PWBaseAddin.Controls;
using PWBaseAddin.HelperClasses;
using PWHost;
using PWID;
using Xunit;

[assembly: AssemblyVersion("2.3.4.5")]

namespace TeldaRo.Tests
{
	public class TestAddin : clsPWBaseAddin
	{
		/// <summary>
		/// UnloadObject returns this, so a test can make Unload fail.
		/// </summary>
		public bool AllowUnload = true;

		/// <summary>
		/// A fresh GUID per instance lets several test add-ins register with one kernel without
		/// sharing an id.
		/// </summary>
		public TestAddin() : base("{" + Guid.NewGuid().ToString().ToUpper() + "}")
		{
		}

		protected override bool UnloadObject()
		{
			return AllowUnload;
		}

		protected override string GetUserInterfaceControlName(PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			// The control is named as assembly path and full type name joined by '|'. Every other
			// UI type goes to the base mapping.
			if (typ == PACTwareEnumUserinterfaceType.Undefined)
				return GetType().Assembly.Location + "|" + typeof(CaptionControl).FullName;
			return base.GetUserInterfaceControlName(typ, typinfo);
		}
	}

	public class CaptionControl : ctrlPWBaseAddinControl
	{
		protected override bool OnControlInitialise()
		{
			// This caption becomes the host window's title, as
			// AboutBoxAndCaptionReachTheHostWindow checks.
			Caption = "Caption from control";
			return true;
		}
	}

	public class LibraryTests
	{
		private static clsBaseAction Run(clsBaseAction action)
		{
			Assert.True(action.StartAction());
			// DONEERROR ranks at or above DONESUCCESS, since failing actions also finish through
			// this same wait.
			Host.Pump(() => action.State >= enumActionState.DONESUCCESS);
			return action;
		}

		[Fact]
		public void EachActionSucceedsThroughTheKernel()
		{
			Kernel kernel = Host.Start();
			TestAddin addin = new TestAddin();
			kernel.Register(addin);
			// An existing node lets the test show that NewProject empties the project.
			kernel.AddProjectNode("", "old", kernel.CatalogueNodes[0].id, "{R}");
			string project = Path.GetTempFileName();

			Assert.Equal(enumActionState.DONESUCCESS, Run(new clsActionNewProject(addin)).State);
			Assert.Empty(kernel.Nodes);
			clsActionAddDevice add = new clsActionAddDevice(addin, null, kernel.CatalogueNodes[1]);
			Assert.True(add.StartAction());
			// A second start while the action is running is refused.
			Assert.False(add.StartAction());
			Host.Pump(() => add.State >= enumActionState.DONESUCCESS);
			Assert.Equal(enumActionState.DONESUCCESS, add.State);
			IPACTwareProjectNode node = add.NewDevice;
			Assert.Same(kernel.Nodes.Single(), node);
			// Passing node as parent puts the new device beneath it.
			clsActionAddDevice child = (clsActionAddDevice)Run(new clsActionAddDevice(addin, node, kernel.CatalogueNodes[3]));
			Assert.Same(node, kernel.Nodes.Single(n => n == child.NewDevice).Parent);

			Assert.Equal(enumActionState.DONESUCCESS, Run(new clsActionConnectNode(addin, node)).State);
			Assert.Equal(PACTwareEnumNodeOnlineState.POS_CONNECTED, node.OnlineState);
			Assert.Equal(enumActionState.DONESUCCESS, Run(new clsActionUploadNode(addin, node)).State);
			Assert.Equal(enumActionState.DONESUCCESS, Run(new clsActionOpenProjectNodeUI(addin, node, PACTwareEnumUserinterfaceType.MainData, "", false)).State);
			// The opened window's title is the node name plus " - MainData".
			Assert.Equal(node.Name + " - MainData", kernel.Windows.Single().Text);
			Assert.Equal(enumActionState.DONESUCCESS, Run(new clsActionLoadProject(addin, project)).State);
			Assert.Equal(enumActionState.DONESUCCESS, Run(new clsActionOpenAddinUI(addin, ((IPACTwareDescriptor)addin).id, PACTwareEnumUserinterfaceType.AddinHelpAbout, "", false)).State);
			Assert.IsType<ctrlPWAddinAboutBox>(kernel.Windows.Last().Controls[0]);
			// The loop walks a copy, so closing windows cannot alter the list being enumerated.
			foreach (Form w in kernel.Windows.ToList())
				w.Close();
		}

		[Fact]
		public void ActionErrorsEndInDoneErrorWithTheirText()
		{
			Kernel kernel = Host.Start();
			TestAddin addin = new TestAddin();
			kernel.Register(addin);
			kernel.AddProjectNode("", "", kernel.CatalogueNodes[0].id, "{R}");

			// Each failing action is paired with the exact ErrorText it must end with.
			var failing = new (clsBaseAction action, string text)[]
			{
				(new clsActionLoadProject(addin, Path.Combine(Host.Dir, "missing.project")), "Project does not exist!"),
				(new clsActionUploadNode(addin, kernel.Nodes[0]), "No Connection"),
				(new clsActionOpenAddinUI(addin, "{UNKNOWN}", PACTwareEnumUserinterfaceType.AddinHelpAbout, "", false), "No addin defined"),
			};
			foreach (var f in failing)
			{
				Assert.Equal(enumActionState.DONEERROR, Run(f.action).State);
				Assert.Equal(f.text, f.action.ErrorText);
			}

			TestAddin opener = new TestAddin();
			// This kernel reports the failed open through the sink before OpenProject returns
			// false.
			new KernelOpeningAtOnce().Register(opener);
			clsBaseAction load = Run(new clsActionLoadProject(opener, Path.GetTempFileName()));
			Assert.Equal(enumActionState.DONEERROR, load.State);
			Assert.Equal("OnOpenProject returned false", load.ErrorText);

			TestAddin lonely = new TestAddin();
			((IPACTwareAddinKernel)lonely).Initialise(new KernelWithoutInvoker());
			clsActionNewProject action = new clsActionNewProject(lonely);
			Assert.False(action.StartAction());
			Assert.Equal("IPACTwareGUIThreadInvoker not available!", action.ErrorText);
			Assert.Equal(enumActionState.INITIALIZED, action.State);
		}

		/// <summary>Raises the failed open during OpenProject, which then returns false.</summary>
		private class KernelOpeningAtOnce : Kernel, IPACTwareAction
		{
			/// <summary>
			/// Holds one sink; a later AddEventSink replaces it.
			/// </summary>
			private IPACTwareActionEvents m_Sink;

			public KernelOpeningAtOnce() : base(Path.Combine(Host.Dir, "Catalogue.xml"), Path.Combine(Host.Dir, "Device.xml")) { }
			/// <summary>
			/// These 'new' members hide Kernel's. Re-listing IPACTwareAction on the class makes
			/// interface calls reach them.
			/// </summary>
			public new void AddEventSink(IPACTwareActionEvents sink) { m_Sink = sink; }
			public new void RemoveEventSink(IPACTwareActionEvents sink) { m_Sink = null; }
			public new bool OpenProject(string filename, PACTwareEnumSaveMode savemode)
			{
				m_Sink.OnOpenProject(false);
				return false;
			}
		}

		/// <summary>
		/// Implements IPACTwareUIKernel only, so the library cannot find a thread invoker.
		/// </summary>
		private class KernelWithoutInvoker : IPACTwareUIKernel
		{
			public IPACTwareKernel PACTwareKernel() { return null; }
			public string ShowWindow(object obj, PACTwareEnumUserinterfaceType typ, string typinfo) { return ""; }
			public string ShowModalWindow(object obj, PACTwareEnumUserinterfaceType typ, string typinfo) { return ""; }
			public PACTwareEnumMessageReturn ShowMessageBox(object sender, string message, string title, PACTwareEnumMessageTypes typ) { return PACTwareEnumMessageReturn.EnumOk; }
		}

		[Fact]
		public void MenuKeepsIdsUniqueAndFindsItemsByIdAndPosition()
		{
			clsPWMenu menu = new clsPWMenu();
			clsPWMenuItem a = new clsPWMenuItem("A", false, true, null, null, PACTwareEnumUserinterfaceType.Undefined, "");
			clsPWMenuItem b = new clsPWMenuItem("B", false, true, null, a, PACTwareEnumUserinterfaceType.MainData, "info");
			IPACTwareMenu pwmenu = menu;

			Assert.True(menu.AddMenuItem(a));
			// Adding an item that is already present returns false.
			Assert.False(menu.AddMenuItem(a));
			Assert.True(menu.AddMenuItem(b));
			Assert.Same(b, pwmenu.Item(b.Id));
			// Item by number is one-based: 1 gives a, 2 gives b, 3 gives null.
			Assert.Same(a, pwmenu.Item(1));
			Assert.Same(b, pwmenu.Item(2));
			Assert.Null(pwmenu.Item(3));
			Assert.Null(pwmenu.Item("{NONE}"));

			Assert.True(menu.RemoveMenuItem(a));
			Assert.False(menu.RemoveMenuItem(a));
			Assert.Equal(1, menu.Count);
			// After a is removed, b moves up to position 1.
			Assert.Same(b, pwmenu.Item(1));

			// The base add-in offers no device menu.
			Assert.Null(((IPACTwareAddinKernel)new TestAddin()).GetMenu(PACTwareEnumMenuTyp.device, null));
		}

		[Fact]
		public void UnloadTellsTheKernelOnlyWhenUnloadObjectSucceeds()
		{
			Kernel kernel = Host.Start();
			TestAddin addin = new TestAddin { AllowUnload = false };
			string id = ((IPACTwareDescriptor)kernel.Register(addin)).id;

			// When UnloadObject refuses, Unload returns false and the kernel still holds the
			// add-in.
			Assert.False(((IPACTwareAddinKernel)addin).Unload());
			Assert.Same(addin, kernel.Item(id));
			addin.AllowUnload = true;
			Assert.True(((IPACTwareAddinKernel)addin).Unload());
			Assert.Null(kernel.Item(id));
		}

		[Fact]
		public void AboutBoxAndCaptionReachTheHostWindow()
		{
			Kernel kernel = Host.Start();
			TestAddin addin = new TestAddin();
			kernel.Register(addin);

			kernel.ShowWindow(addin, PACTwareEnumUserinterfaceType.AddinHelpAbout, "");
			Form about = kernel.Windows.Single();
			// The base About box opens as a tool window.
			Assert.Equal(PACTwareEnumWindowDisplayTyp.EnumToolwindow, ((HostWindow)about).Display);
			string[] texts = about.Controls[0].Controls.OfType<TextBox>().Select(t => t.Text).ToArray();
			Assert.Contains(((IPACTwareDescriptor)addin).version, texts);
			// One box shows the assembly version set at the top of this file.
			Assert.Contains("2.3.4.5", texts);
			Assert.Contains(typeof(TestAddin).Assembly.Location, texts);
			about.Close();

			kernel.ShowWindow(addin, PACTwareEnumUserinterfaceType.Undefined, "");
			Assert.Equal("Caption from control", kernel.Windows.Single().Text);
			kernel.Windows.Single().Close();
		}
	}
}
