// Stand-ins for the DTMs that the frame program drives: a USB master's communication DTM whose one
// channel answers the FDT communication requests from the attached device (read from the device
// file), and a plain device DTM.
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Xml;
using Jigfdt.Fdt100;

namespace PWHost
{
	public class DeviceDtm : IDtm
	{
	}

	public class MasterDtm : IDtm, IDtmChannel, IFdtChannelCollection
	{
		private readonly CommChannel m_Channel;

		public MasterDtm(Kernel kernel, string protocol)
		{
			m_Channel = new CommChannel(kernel, protocol);
		}

		public IFdtChannelCollection GetChannels() { return this; }
		public int Count { get { return 1; } }

		/// <summary>1-based, as FDT collections are.</summary>
		public IFdtChannel this[int index]
		{
			get
			{
				if (index != 1)
					throw new ArgumentOutOfRangeException("index");
				return m_Channel;
			}
		}
	}

	public class CommChannel : IFdtChannel, IFdtCommunication
	{
		/// <summary>The IO-Link USB master's protocol; any other is read as the UC-PROG-IR's.</summary>
		public const string CIOLINK_PROTOCOL = "2C4CD8B8-D509-4ECB-94A7-019F12569C8B";

		private readonly Kernel m_Kernel;
		private readonly string m_Protocol;
		private readonly Dictionary<string, IFdtCommunicationEvents> m_Connections = new Dictionary<string, IFdtCommunicationEvents>();

		public CommChannel(Kernel kernel, string protocol)
		{
			m_Kernel = kernel;
			m_Protocol = protocol;
		}

		public string GetChannelPath() { return "USB"; }

		public bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string request)
		{
			XmlElement req = Parse(request);
			if ((protocolId != m_Protocol) || (req == null) || (req.LocalName != "ConnectRequest"))
				return false;
			string commref = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
			m_Connections[commref] = callback;
			m_Kernel.Post(() => callback.OnConnectResponse(invokeId, Answer(req, "<ConnectResponse communicationReference=\"" + commref + "\"/>")));
			return true;
		}

		public bool TransactionRequest(string invokeId, string request)
		{
			XmlElement req = Parse(request);
			IFdtCommunicationEvents callback = Connection(req, "ReadRequest");
			if (callback == null)
				return false;
			int index = int.Parse(req.GetAttribute("index"));
			byte[] data = Read(index);
			string body = data == null
				? Error("No data for index " + index)
				: "<ReadResponse communicationReference=\"" + req.GetAttribute("communicationReference") + "\"><fdt:CommunicationData byteArray=\"" + BitConverter.ToString(data).Replace("-", "") + "\"/></ReadResponse>";
			m_Kernel.Post(() => callback.OnTransactionResponse(invokeId, Answer(req, body)));
			return true;
		}

		public bool DisconnectRequest(string invokeId, string request)
		{
			XmlElement req = Parse(request);
			IFdtCommunicationEvents callback = Connection(req, "DisconnectRequest");
			if (callback == null)
				return false;
			m_Connections.Remove(req.GetAttribute("communicationReference"));
			m_Kernel.Post(() => callback.OnDisconnectResponse(invokeId, Answer(req, "<DisconnectResponse/>")));
			return true;
		}

		private static XmlElement Parse(string request)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(request);
				foreach (XmlNode n in doc.DocumentElement.ChildNodes)
					if (n is XmlElement)
						return (XmlElement)n;
			}
			catch (XmlException)
			{
			}
			return null;
		}

		/// <summary>The caller of the connection that a request of this kind names, or null.</summary>
		private IFdtCommunicationEvents Connection(XmlElement req, string kind)
		{
			IFdtCommunicationEvents callback = null;
			if ((req != null) && (req.LocalName == kind))
				m_Connections.TryGetValue(req.GetAttribute("communicationReference"), out callback);
			return callback;
		}

		private static string Error(string text)
		{
			return "<fdt:CommunicationError communicationError=\"" + SecurityElement.Escape(text) + "\"/>";
		}

		/// <summary>The answer is in the schema of the request.</summary>
		private static string Answer(XmlElement request, string body)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"" + request.OwnerDocument.DocumentElement.NamespaceURI +
				"\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n" + body + "\n</FDT>";
		}

		/// <summary>
		/// The data of an index, or null when the attached device holds none: over IO-Link index 0 is
		/// the direct parameter page (vendor id at bytes 7-8, device id at 9-11) and 18 the product
		/// name; over IR 11 is the vendor id, 12 the device id and 21 the product name.
		/// </summary>
		private byte[] Read(int index)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(m_Kernel.DeviceFile);
			XmlElement dev = doc.DocumentElement.SelectSingleNode("Device") as XmlElement;
			if (dev == null)
				return null;
			byte[] vendor = Number(dev, "vendorId", 2);
			byte[] device = Number(dev, "deviceId", 3);
			byte[] name = dev.HasAttribute("productName") ? Encoding.UTF8.GetBytes(dev.GetAttribute("productName")) : null;
			bool iolink = m_Protocol == CIOLINK_PROTOCOL;
			if (iolink && (index == 0) && (vendor != null) && (device != null))
			{
				byte[] page = new byte[16];
				page[4] = 0x11; // RevisionID
				Array.Copy(vendor, 0, page, 7, 2);
				Array.Copy(device, 0, page, 9, 3);
				return page;
			}
			if (index == (iolink ? 18 : 21))
				return name;
			if (!iolink && (index == 11))
				return vendor;
			if (!iolink && (index == 12))
				return device;
			return null;
		}

		/// <summary>A decimal attribute as big-endian bytes.</summary>
		private static byte[] Number(XmlElement dev, string attr, int length)
		{
			if (!dev.HasAttribute(attr))
				return null;
			long value = long.Parse(dev.GetAttribute(attr));
			byte[] data = new byte[length];
			for (int i = length - 1; i >= 0; i--, value >>= 8)
				data[i] = (byte)value;
			return data;
		}
	}
}
