/*
 * Builds and parses the XML messages of a connect, read and disconnect exchange. Each request is
 * one element placed between a fixed header and the closing FDT tag. The communication reference
 * taken from a connect response is what the read and disconnect requests carry. Responses are
 * loaded into clsXml and queried by XPath. Parse failures come back through errortext, and
 * exceptions are caught rather than thrown.
 */
using System;
using System.Xml;
using TeldaRo.Classes.General;

namespace TeldaRo.Classes.Actions
{
	public static class clsFdtIRDACommHelper
	{
		private const string CXML_START = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
										  "<FDT xmlns=\"x-schema:FDTUCProgIrCommunicationSchema.xml\" " +
											   "xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
		private const string CXML_END = "</FDT>";

		public const string CPROTID = "B029D3CD-2147-4259-9950-926DB57E9323";

		public static string GetConnectRequest(string systemtag)
		{
			string rslt = CXML_START;
			rslt += "<ConnectRequest systemTag=\"" + systemtag + "\"/>\n";
			rslt += CXML_END;

			return rslt;
		}

		public static string GetDisconnectRequest(string commref)
		{
			string rslt = CXML_START;
			rslt += "<DisconnectRequest communicationReference=\"" + commref + "\"/>\n";
			rslt += CXML_END;

			return rslt;
		}

		/// <summary>
		/// Returns the communication reference, or an empty string when none is found, with
		/// errortext saying why.
		/// </summary>
		public static string InterpretConnectResponse(string response, out string errortext)
		{
			string rslt = "";
			errortext = "";

			try
			{
				clsXml xml = new clsXml();
				XmlNode xnode = null;

				xml.XmlStream = response;

				/// CommRef
				try
				{
					// If the query with the x prefix throws, the catch retries the same path
					// without the prefix.
					xnode = xml.SelectSingleNode("//x:FDT/x:ConnectResponse/@communicationReference");
				}
				catch
				{
					xnode = xml.SelectSingleNode("//FDT/ConnectResponse/@communicationReference");
				}

				if (xnode != null)
				{
					rslt = xnode.Value;
				}
				else
				{
					try
					{
						// With no ConnectResponse, the CommunicationError attribute is used if
						// present, otherwise a fixed message.
						xnode = xml.SelectSingleNode("//x:FDT/fdt:CommunicationError/@communicationError");
					}
					catch
					{
						xnode = xml.SelectSingleNode("//FDT/fdt:CommunicationError/@communicationError");
					}

					if (xnode != null)
					{
						errortext = xnode.Value;
					}
					else
					{
						errortext = "Invalid connect response";
					}

				}
			}
			catch (Exception ex)
			{
				errortext = "Exception: " + ex.Message;
			}

			return rslt;
		}

		public static byte[] InterpretReadResponse(string response, out string errortext)
		{
			byte[] rslt = null;
			errortext = "";

			try
			{
				clsXml xml = new clsXml();
				XmlNode xnode = null;

				xml.XmlStream = response;

				/// Error Text
				xnode = xml.SelectSingleNode("//x:FDT/fdt:CommunicationError/@communicationError");

				// When an error element is present, rslt stays null. So null means an error and an
				// empty array means no data.
				if (xnode != null)
				{
					errortext = xnode.Value;
				}
				else
				{
					xnode = xml.SelectSingleNode("//x:FDT/x:ReadResponse/fdt:CommunicationData/@byteArray");
					if (xnode == null || string.IsNullOrEmpty(xnode.Value))
					{
						rslt = new byte[] {}; /// empty array
					}
					else
					{
						rslt = clsToolFunctions.ConvertStringToByteArray(xnode.Value);
					}					
				}
			}
			catch (Exception ex)
			{
				errortext = "Exception: " + ex.Message;
				// Exceptions also yield null, so callers can tell failure apart from an empty
				// read.
				rslt = null;
			}

			return rslt;
		}

		/// <summary>
		/// Index and subindex are written in decimal.
		/// </summary>
		public static string MakeReadTransaction(string commref, ushort index, byte subindex = 0)
		{
			string rslt = CXML_START;
			// ToString writes decimal, so index 4096 and subindex 2 give index="4096"
			// subIndex="2".
			rslt += "<ReadRequest communicationReference=\"" + commref + "\" index=\"" + index.ToString() + "\" subIndex=\"" + subindex.ToString() + "\"/>\n";
			rslt += CXML_END;

			return rslt;
		}
	}
}
