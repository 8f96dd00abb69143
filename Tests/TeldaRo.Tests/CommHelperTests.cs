/*
 * Tests the two FDT communication helpers, one for IO-Link and one for the IR adapter. Both parse
 * connect and read responses and build read requests. Responses runs one shared set of cases
 * against either helper, because the two differ in the default namespace they expect.
 */
using System;
using TeldaRo.Classes.Actions;
using Xunit;

namespace TeldaRo.Tests
{
	public class CommHelperTests
	{
		private const string CIOLINK = "x-schema:FDTIOLinkCommunicationSchema.xml";
		private const string CIRDA = "x-schema:FDTUCProgIrCommunicationSchema.xml";

		/// <summary>
		/// The answer puts ns on the root as default namespace and binds fdt, as real FDT responses
		/// do.
		/// </summary>
		private static string Answer(string ns, string body)
		{
			return "<?xml version=\"1.0\"?><FDT xmlns=\"" + ns + "\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">" + body + "</FDT>";
		}

		/// <summary>
		/// These delegates match the helpers' signatures, so their method groups can be passed to
		/// Responses.
		/// </summary>
		public delegate string Connect(string response, out string errortext);
		public delegate byte[] Read(string response, out string errortext);

		private static void Responses(string ns, Connect connect, Read read)
		{
			string err;
			Assert.Equal("{REF}", connect(Answer(ns, "<ConnectResponse communicationReference=\"{REF}\"/>"), out err));
			Assert.Equal("", err);
			// without a default namespace the helpers retry without prefixes
			Assert.Equal("R2", connect("<FDT><ConnectResponse communicationReference=\"R2\"/></FDT>", out err));

			// A CommunicationError gives an empty reference and its attribute text as the error.
			Assert.Equal("", connect(Answer(ns, "<fdt:CommunicationError communicationError=\"Device lost\"/>"), out err));
			Assert.Equal("Device lost", err);
			// An element that is neither response nor error yields the fixed text.
			Assert.Equal("", connect(Answer(ns, "<Other/>"), out err));
			Assert.Equal("Invalid connect response", err);

			// byteArray takes two hex digits a byte: "004DFF" becomes 0x00, 0x4D, 0xFF.
			Assert.Equal(new byte[] { 0x00, 0x4D, 0xFF }, read(Answer(ns, "<ReadResponse><fdt:CommunicationData byteArray=\"004DFF\"/></ReadResponse>"), out err));
			Assert.Equal("", err);
			// A response without data is an empty array; only errors give null.
			Assert.Empty(read(Answer(ns, "<ReadResponse/>"), out err));
			Assert.Null(read(Answer(ns, "<fdt:CommunicationError communicationError=\"Timeout\"/>"), out err));
			Assert.Equal("Timeout", err);
			// Odd-length hex cannot be split into bytes, so the helper reports the caught
			// exception behind the "Exception: " prefix.
			Assert.Null(read(Answer(ns, "<ReadResponse><fdt:CommunicationData byteArray=\"4DF\"/></ReadResponse>"), out err));
			Assert.StartsWith("Exception: ", err);
		}

		[Fact]
		public void IOLinkHelperReadsResponsesAndBuildsRequests()
		{
			Responses(CIOLINK, clsFdtIoLinkCommHelper.InterpretConnectResponse, clsFdtIoLinkCommHelper.InterpretReadResponse);
			string req = clsFdtIoLinkCommHelper.MakeReadTransaction("{REF}", 0x12, 3);
			Assert.Contains("xmlns=\"" + CIOLINK + "\"", req);
			// The index 0x12 is written in decimal, as 18.
			Assert.Contains("<ReadRequest communicationReference=\"{REF}\" index=\"18\" subIndex=\"3\"/>", req);
		}

		[Fact]
		public void IrdaHelperReadsResponsesAndBuildsRequests()
		{
			Responses(CIRDA, clsFdtIRDACommHelper.InterpretConnectResponse, clsFdtIRDACommHelper.InterpretReadResponse);
			string req = clsFdtIRDACommHelper.MakeReadTransaction("{REF}", 21, 3);
			Assert.Contains("xmlns=\"" + CIRDA + "\"", req);
			Assert.Contains("<ReadRequest communicationReference=\"{REF}\" index=\"21\" subIndex=\"3\"/>", req);
		}
	}
}
