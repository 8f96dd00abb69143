// Stand-in for the PACTware frame program's catalogue and project nodes.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using PWID;

namespace PWHost
{
	public class CatalogueList : List<CatalogueNode>, IPACTwareCatalogueNodeCollection
	{
	}

	public class ProjectNodeList : List<ProjectNode>, IPACTwareProjectNodeCollection
	{
	}

	/// <summary>One Entry of the catalogue file.</summary>
	public class CatalogueNode : IPACTwareCatalogueNode
	{
		public CatalogueNode(XmlElement entry)
		{
			id = entry.GetAttribute("id");
			ProgId = entry.GetAttribute("ProgId");
			Name = entry.GetAttribute("Name");
			Protocol = entry.GetAttribute("Protocol");
			DeviceTypeId = entry.InnerXml;
		}

		public string id { get; }
		public string ProgId { get; }
		public string Name { get; }
		public string DeviceTypeId { get; }
		/// <summary>The protocol id of a communication DTM's channel; empty for a device DTM.</summary>
		public string Protocol { get; }
	}

	/// <summary>An asynchronous call that has already completed with its value.</summary>
	public class Completed : IAsyncResult
	{
		public Completed(object value, object state)
		{
			Value = value;
			AsyncState = state;
		}

		public object Value { get; }
		public object AsyncState { get; }
		public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
		public bool CompletedSynchronously { get { return true; } }
		public bool IsCompleted { get { return true; } }
	}

	public class ProjectNode : IPACTwareProjectNode
	{
		public ProjectNode(Kernel kernel, CatalogueNode entry, ProjectNode parent, string name)
		{
			id = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
			Catalogue = entry;
			Parent = parent;
			Name = name;
			Dtm = entry.Protocol != "" ? new MasterDtm(kernel, entry.Protocol) : (object)new DeviceDtm();
		}

		public string id { get; }
		public string Name { get; }
		public CatalogueNode Catalogue { get; }
		public ProjectNode Parent { get; }
		public object Dtm { get; }
		public PACTwareEnumNodeOnlineState OnlineState { get; set; }
		/// <summary>How many object pointers are handed out and not released.</summary>
		public int PointerCount { get; private set; }

		/// <summary>
		/// Neither this nor BeginReleaseObjectPointer invokes the callback, though the .NET
		/// Begin/End pattern calls it on completion. The result is already complete, so a caller
		/// must call the End method itself rather than wait for the callback.
		/// </summary>
		public IAsyncResult BeginGetObjectPointer(string clientid, AsyncCallback callback, object state)
		{
			PointerCount++;
			return new Completed(Dtm, state);
		}

		public object EndGetObjectPointer(IAsyncResult result)
		{
			return ((Completed)result).Value;
		}

		public IAsyncResult BeginReleaseObjectPointer(string clientid, AsyncCallback callback, object state)
		{
			PointerCount--;
			return new Completed(null, state);
		}

		public void EndReleaseObjectPointer(IAsyncResult result)
		{
		}
	}
}
