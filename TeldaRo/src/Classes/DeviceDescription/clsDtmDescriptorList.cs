using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using TeldaRo.Classes.General;
using System.IO;
using System.Collections.ObjectModel;


namespace TeldaRo.Classes.DeviceDescription
{
	/// <summary>
	/// <see cref="clsDtmDescriptorList"/> -> Sorted object list of DTM description files
	/// </summary>
	[ComVisible(false)]
	public class clsDtmDescriptorList : clsBaseClass
	{
		public const string CDTMLISTFILE = "DTMLIST.XML";

		#region fields
		/// <summary>
		/// Sorted object list of descriptions
		/// </summary>
		private Dictionary<string, clsDtmDescriptor> m_DtmList;
		#endregion

		/// <summary>
		/// Constructor function (loads folder)
		/// </summary>
		/// <param name="devicelistdir"></param>
		public clsDtmDescriptorList(string devicelistdir)
		{
			LoadDeviceList(devicelistdir);
		}

		protected override bool Dispose(bool disposing)
		{
			// On an explicit dispose the list is dropped only when clearing succeeds. Otherwise
			// false keeps the finalizer armed.
			bool rslt = false;

			if (disposing)
			{
				try
				{
					m_DtmList.Clear();
					rslt = true;
				}
				catch
				{
				}
			}
			else
			{
				rslt = true;
			}

			if (rslt)
			{
				m_DtmList = null;
			}

			return rslt;
		}


		/// <summary>
		/// Returns null once the object is disposed. The order of the names follows the dictionary,
		/// not any sorting.
		/// </summary>
		public string[] GetDeviceNameList()
		{
			string[] devlist = null;

			if (!IsDisposed)
			{
				int i = 0;
				devlist = new string[m_DtmList.Count];

				foreach (string key in m_DtmList.Keys)
				{
					devlist[i++] = key;
				}
			}

			return devlist;
		}

		/// <summary>
		/// Search a dtm description by name in the sorted list
		/// </summary>
		/// <param name="devicename"></param>
		/// <returns></returns>
		public clsDtmDescriptor GetDescriptionByName(string devicename)
		{
			clsDtmDescriptor dev = null;

			if (!IsDisposed)
			{
				if (m_DtmList.ContainsKey(devicename)) dev = m_DtmList[devicename];
			}

			return dev;
		}


		/// <summary>
		/// Number of devices in the list
		/// </summary>
		internal int Count
		{
			get
			{
				return IsDisposed ? 0 : m_DtmList.Count;
			}
		}

		/// <summary>
		/// Read only ICollection of the loaded objects 
		/// (may be used by calling code -> template systems that limits direct access and inheritance)
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<clsDtmDescriptor> List
		{
			get
			{
				// A new copy is built on each call. After disposal this throws, because the list
				// is null and no IsDisposed check is made.
				return (new List<clsDtmDescriptor>(m_DtmList.Values)).AsReadOnly();
			}
		}

		/// <summary>
		/// Load a DTM DTMLIST.XML from directory (all found dtms will be loaded)
		/// </summary>
		/// <param name="devicelistdir"></param>
		private void LoadDeviceList(string devicelistdir)
		{
			string listfile = "";

			m_DtmList = new Dictionary<string, clsDtmDescriptor>();

			// A trailing backslash is added so that the file name can be appended. For example
			// "C:\Dtms" becomes "C:\Dtms\DTMLIST.XML". An empty directory leaves just the bare
			// file name.
			if (devicelistdir.Length > 0 && !devicelistdir.EndsWith("\\")) devicelistdir += "\\";

			listfile = devicelistdir + CDTMLISTFILE;

			// A missing or unparseable file leaves an empty list rather than throwing.
			if (File.Exists(listfile))
			{
				XmlDocument xdoc = new XmlDocument();
				XmlElement xdevlist = null;
				clsDtmDescriptor dev = null;

				try
				{
					xdoc.Load(listfile);
				}
				catch
				{
					xdoc = null;
				}

				if (xdoc != null)
				{
					// The "//" query finds the first DTMS element anywhere in the document, not
					// only directly under the root.
					xdevlist = (XmlElement)xdoc.DocumentElement.SelectSingleNode("//DTMS");

					if (xdevlist != null)
					{
						// Only the DTM elements are taken, so comments and text nodes are skipped.
						foreach (XmlElement device in xdevlist.SelectNodes("DTM"))
						{
							if (device.Name == "DTM")
							{
								/// the derived clase may return a deried object calso
								dev = NewDeviceDescriptor(device, devicelistdir);

								/// Ignore DTMs with same ProgId 
								if ((dev.ProgId != "") && (!m_DtmList.ContainsKey(dev.ProgId)))
								{
									m_DtmList.Add(dev.ProgId, dev);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// May be overridden by the derived class to return a derived objects
		/// </summary>
		/// <param name="element"></param>
		/// <param name="devicelistdir"></param>
		/// <returns></returns>
		protected virtual clsDtmDescriptor NewDeviceDescriptor(XmlElement element, string devicelistdir)
		{
			return new clsDtmDescriptor(element, devicelistdir);
		}
	}
}
