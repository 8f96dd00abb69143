using System.Xml;
using System.Runtime.InteropServices;
using TeldaRo.Classes.General;


namespace TeldaRo.Classes.DeviceDescription
{
	/// <summary>
	/// <see cref="clsDtmDescriptor"/> -> Descirptor of the DTM properties
	/// </summary>
	[ComVisible(false)]
	public class clsDtmDescriptor : clsBaseClass
	{
		#region fields
		/// <summary>
		/// DTM ProgId
		/// </summary>
		private string m_ProgId = "";
		/// <summary>
		/// Generic DTM flag
		/// </summary>
		private bool m_IsGeneric;
		#endregion

		/// <summary>
		/// DTM descriptor from XML element
		/// </summary>
		/// <param name="deviceelement"></param>
		/// <param name="datapath"></param>
		public clsDtmDescriptor(XmlElement deviceelement, string datapath)
		{
			// A missing ProgId leaves an empty string, and the list loader then skips the
			// descriptor.
			if (deviceelement.HasAttribute("ProgId"))
			{
				m_ProgId = deviceelement.GetAttribute("ProgId");
			}
			if (deviceelement.HasAttribute("Generic"))
			{
				// Generic is read as an integer with 0 as the fallback, so any nonzero value makes
				// the DTM generic.
				m_IsGeneric = clsToolFunctions.ToInt(deviceelement.GetAttribute("Generic"), 0) != 0;
			}
		}

		/// <summary>
		/// There is nothing to release, so success is reported and the finalizer is suppressed.
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			return true;
		}


		/// <summary>
		/// DTM ProgId
		/// </summary>
		public string ProgId
		{
			get { return m_ProgId; }
		}

		/// <summary>
		/// Generic DTM flag
		/// </summary>
		public bool IsGeneric
		{
			get { return m_IsGeneric; }
		}
	}

}
