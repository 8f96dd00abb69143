// Stand-in for PWID, the interface assembly of the PACTware frame program, which is not here.
// It holds only the types and members that the add-in, the base library and the stand-in host call.
using System;
using System.Collections;

namespace PWID
{
	public enum PACTwareEnumObjectTyp { POT_NULL, EnumAllObject, EnumAddIn, EnumUserinterface }
	public enum PACTwareEnumAddinTyp { }
	public enum PACTwareEnumMenuTyp { device, gateway }
	public enum PACTwareEnumUserinterfaceType { Undefined, MainData, AddinHelpAbout }
	public enum PACTwareEnumWindowDisplayTyp { EnumToolwindow, Undocked }
	public enum PACTwareEnumSaveMode { saveOpenedProject, PSM_ASKFORUSER, PSM_NOTSAVE }
	public enum PACTwareEnumNodeOnlineState { POS_NOCONNECTED, POS_CONNECTING, POS_CONNECTED, POS_NOTSUPPORTED }
	public enum PACTwareEnumMessageReturn { EnumAbort, EnumCancel, EnumIgnore, EnumNo, EnumOk, EnumRetry, EnumYes }

	[Flags]
	public enum PACTwareEnumMessageTypes
	{
		EnumOkCancel = 0x1, EnumAbortRetryIgnore = 0x2, EnumYesNoCancel = 0x4, EnumYesNo = 0x8, EnumRetryCancel = 0x10,
		EnumError = 0x20, EnumUnknown = 0x40, EnumWarning = 0x80, EnumInformation = 0x100,
		EnumSecondButtonDefault = 0x200, EnumThirdButtonDefault = 0x400,
		EnumDesktopOnly = 0x800, EnumRightAlign = 0x1000, EnumRTLRead = 0x2000, EnumServiceMessage = 0x4000
	}

	public interface IPACTwareDescriptor
	{
		string id { get; }
		PACTwareEnumObjectTyp typ { get; }
		string version { get; }
	}

	public interface IPACTwareInfomation
	{
		string Company { get; }
		System.Drawing.Icon CompanyIcon { get; }
		string Description { get; }
		System.Drawing.Icon Icon { get; }
		string Name { get; }
	}

	public interface IPACTwareMenuItem
	{
		string Caption { get; }
		bool Enabled { get; }
		IPACTwareMenuItem Parent { get; }
		PACTwareEnumUserinterfaceType UiTyp { get; }
		string UiTypInfo { get; }
	}

	public interface IPACTwareMenu
	{
		long Count { get; }
		IPACTwareMenuItem Item(object key);
	}

	public interface IPACTwareAddinKernel
	{
		IPACTwareMenu GetMenu(PACTwareEnumMenuTyp typ, IPACTwareProjectNode node);
		bool Initialise(IPACTwareUIKernel kernel);
		int Language { get; set; }
		string StartApplication(PACTwareEnumUserinterfaceType typ, string typinfo);
		bool TerminateApplication(string refid);
		PACTwareEnumAddinTyp Typ { get; }
		bool Unload();
	}

	public interface IPACTwareAddinKernelEvents
	{
		void OnUnload(IPACTwareAddinKernel addin);
	}

	public interface IPACTwareAddinCollection
	{
		object Item(string id);
	}

	public interface IPACTwareControlInformation
	{
		string GetUserInterfaceProgId(PACTwareEnumUserinterfaceType typ, string typinfo);
	}

	public interface IPACTwareControlInformation1
	{
		string GetUserInterfaceProgId(PACTwareEnumUserinterfaceType typ, string typinfo, ref PACTwareEnumWindowDisplayTyp windowdisplaytyp);
	}

	public interface IPACTwareControl
	{
		bool Initialise(IPACTwareControlEvents eventsink, IPACTwareDescriptor srcobj, PACTwareEnumUserinterfaceType typ, string typinfo);
		int Language { get; set; }
		bool Unload();
	}

	public interface IPACTwareControlEvents
	{
		void OnUnload();
	}

	public interface IPACTwareWindow
	{
		string Caption { get; set; }
	}

	public interface IPACTwareGUIThreadInvoker
	{
		void BeginInvoke(Delegate method);
	}

	public interface IPACTwareUIKernel
	{
		IPACTwareKernel PACTwareKernel();
		string ShowWindow(object obj, PACTwareEnumUserinterfaceType typ, string typinfo);
		string ShowModalWindow(object obj, PACTwareEnumUserinterfaceType typ, string typinfo);
		PACTwareEnumMessageReturn ShowMessageBox(object sender, string message, string title, PACTwareEnumMessageTypes typ);
	}

	public interface IPACTwareKernel
	{
		IPACTwareCatalogueNodeCollection Catalogue();
		IPACTwareProject Project();
	}

	public interface IPACTwareCatalogueNode
	{
		string id { get; }
		string ProgId { get; }
		string Name { get; }
		string DeviceTypeId { get; }
	}

	public interface IPACTwareCatalogueNodeCollection : IEnumerable
	{
	}

	public interface IPACTwareProjectNode
	{
		string id { get; }
		string Name { get; }
		PACTwareEnumNodeOnlineState OnlineState { get; }
		IAsyncResult BeginGetObjectPointer(string clientid, AsyncCallback callback, object state);
		object EndGetObjectPointer(IAsyncResult result);
		IAsyncResult BeginReleaseObjectPointer(string clientid, AsyncCallback callback, object state);
		void EndReleaseObjectPointer(IAsyncResult result);
	}

	public interface IPACTwareProjectNodeCollection : IEnumerable
	{
		int Count { get; }
	}

	public interface IPACTwareProject
	{
		IPACTwareProjectNodeCollection Collection { get; }
	}

	public interface IPACTwareProject3 : IPACTwareProject
	{
		void AddEventSink3(IPACTwareProjectEvents3 sink);
		void RemoveEventSink3(IPACTwareProjectEvents3 sink);
		bool AddProjectNode(string parentid, string name, string catalogueid, string refid);
		IPACTwareProjectNode GetProjectNode(string id);
		bool UploadNode(string id, bool verbose);
	}

	public interface IPACTwareProject4 : IPACTwareProject3
	{
		bool ConnectNode(string id, bool withchildren, bool verbose);
	}

	public interface IPACTwareProjectEvents3
	{
		bool AddProjectNodeValid(string refid, string parentid, string catalogueid);
		bool DisconnectNodeValid(string id);
		bool RemoveProjectNodeValid(string refid, string id);
		void OnAddProjectNode(string refid, string id, bool success);
		void OnChanged(bool changed);
		void OnConnectNode(string id, bool success);
		void OnDisconnectNode(string id, bool success);
		void OnDownloadNode(string id, bool success);
		void OnMoveProjectNode(string id, string newparentid, string oldparentid, bool success);
		void OnProjectNameChanged(string name);
		void OnRemoveProjectNode(string refid, string id, bool success);
		void OnSaveProjectNode(string id, bool success);
		void OnUploadNode(string id, bool success);
	}

	public interface IPACTwareAction
	{
		void AddEventSink(IPACTwareActionEvents sink);
		void RemoveEventSink(IPACTwareActionEvents sink);
		bool NewProject(string name, PACTwareEnumSaveMode savemode);
		IAsyncResult BeginNewProject(string id, string name, PACTwareEnumSaveMode savemode, AsyncCallback callback, object state);
		bool EndNewProject(IAsyncResult result);
		bool OpenProject(string filename, PACTwareEnumSaveMode savemode);
	}

	public interface IPACTwareActionEvents
	{
		void OnNewProject(bool success);
		void OnOpenProject(bool success);
		void OnChangeState(string id, bool state);
		void OnSaveProject();
		void OnScanDeviceCatalgue(bool success);
		bool ScanDeviceCatalogueValid();
	}
}
