/*
 * Builds and parses the XML strings exchanged over an FDT IO-Link communication channel. Each
 * request places one element between CXML_START and CXML_END. Responses are loaded into clsXml and
 * queried with XPath. On failure, the parsers return an empty reference or null data together with
 * error text, so callers check the return value and the out text instead of catching exceptions.
 */
using System;
using TeldaRo.Classes.General;
using System.Xml;

namespace TeldaRo.Classes.Actions
{
    public static class clsFdtIoLinkCommHelper
    {
        private const string CXML_START = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + 
            "<FDT xmlns=\"x-schema:FDTIOLinkCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";

        private const string CXML_END = "</FDT>";

        /// <summary>
        /// Protocol id passed together with the connect request.
        /// </summary>
        public const string CPROTID = "2C4CD8B8-D509-4ECB-94A7-019F12569C8B";


        /// <summary>
        /// Wraps one ConnectRequest element carrying the given system tag.
        /// </summary>
        public static string GetConnectRequest(string systemtag)
        {
            string connectrequest = CXML_START;
            connectrequest += "<ConnectRequest systemTag=\"" + systemtag + "\"/>\n";
            connectrequest += CXML_END;

            return (connectrequest);

        }

        public static string GetDisconnectRequest(string commref)
        {
            string disconnectreq = CXML_START;

            disconnectreq += "<DisconnectRequest communicationReference=\"" +
                commref + "\"/>\n";

            disconnectreq += CXML_END;

            return (disconnectreq);
        }

        /// <summary>
        /// Returns the communication reference, or empty text. The error text comes from a
        /// CommunicationError element if one is present, else "Invalid connect response"; any
        /// exception instead gives "Exception: " plus its message.
        /// </summary>
        public static string InterpretConnectResponse(string response, out string errortext)
        {
            string commref = "";

            errortext = "";
            try
            {
                clsXml doc = new clsXml();

                XmlNode attrval;

                doc.XmlStream = response;

                // If the prefixed query throws, the same path is tried without the x prefix.
                try
                {
                    attrval = doc.SelectSingleNode("//x:FDT/x:ConnectResponse/@communicationReference");
                }
                catch
                {
                    attrval = doc.SelectSingleNode("//FDT/ConnectResponse/@communicationReference");
                }

                if (attrval != null)
                {
                    commref = attrval.Value;

                }
                else
                {
                    // The error lookup uses the same fallback without the x prefix, but keeps the
                    // fdt prefix.
                    try
                    {
                        attrval = doc.SelectSingleNode("//x:FDT/fdt:CommunicationError/@communicationError");
                    }
                    catch
                    {
                        attrval = doc.SelectSingleNode("//FDT/fdt:CommunicationError/@communicationError");
                    }
                    if (attrval != null)
                    {
                        errortext = attrval.Value;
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

            return (commref);
        }

        /// <summary>
        /// Returns null with error text on a CommunicationError or an exception. It returns an
        /// empty array when the ReadResponse has no byteArray or an empty one, and otherwise the
        /// converted bytes.
        /// </summary>
        public static byte[] InterpretReadResponse(string response, out string errortext)
        {
            byte[] data = null;

            errortext = "";

            try
            {
                clsXml doc = new clsXml();

                XmlNode attrval;

                doc.XmlStream = response;

                // The error element is checked before the read data, so a response carrying both
                // counts as an error.
                attrval = doc.SelectSingleNode("//x:FDT/fdt:CommunicationError/@communicationError");

                if (attrval != null)
                {
                    errortext = attrval.Value;
                }
                else
                {
                    attrval = doc.SelectSingleNode("//x:FDT/x:ReadResponse/fdt:CommunicationData/@byteArray");

                    if (attrval == null || string.IsNullOrEmpty(attrval.Value))
                    {
                        data = new byte[0];

                    }
                    else
                    {
                        data = clsToolFunctions.ConvertStringToByteArray(attrval.Value);
                    }

                }
            }
            catch (Exception ex)
            {
                errortext = "Exception: " + ex.Message;
                data = null;
            }

            return (data);
        }


        /// <summary>
        /// Index and subindex are written as decimal text; for example, index 0x12 gives index="18"
        /// subIndex="0".
        /// </summary>
        public static string MakeReadTransaction(string commref, ushort index, byte subindex = 0)
        {
            string request = CXML_START;

            request += "<ReadRequest communicationReference=\"" + commref +
                "\" index=\"" + index.ToString() + "\" subIndex=\"" + subindex.ToString() + "\"/>\n";

            request += CXML_END;

            return (request);

        }
    }
}
