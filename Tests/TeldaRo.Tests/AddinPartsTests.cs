/*
 * Unit tests for add-in parts that need no host window: the DTM list reader, language-text lookup,
 * the registry helper and the FDT call wrappers. Each test makes its own input: a unique temporary
 * folder, a language file beside the add-in assembly, or a unique key under the current user. The
 * language and registry tests delete what they wrote.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PWID;
using TeldaRo.Classes;
using TeldaRo.Classes.DeviceDescription;
using TeldaRo.Classes.General;
using Xunit;

namespace TeldaRo.Tests
{
	public class AddinPartsTests
	{
		[Fact]
		public void DtmListSkipsEntriesWithoutOrWithRepeatedProgId()
		{
			// A fresh folder per run keeps the list file from being shared with other runs.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			// The list has one entry without a ProgId, a plain one, and A.Dtm twice with different
			// Generic values.
			File.WriteAllText(Path.Combine(dir, clsDtmDescriptorList.CDTMLISTFILE),
				"<LIST><DTMS>\n <!-- entries -->\n <DTM Generic=\"1\"/><DTM ProgId=\"A.Dtm\" Generic=\"1\"/><DTM ProgId=\"B.Dtm\"/><DTM ProgId=\"A.Dtm\" Generic=\"0\"/></DTMS></LIST>");

			clsDtmDescriptorList list = new clsDtmDescriptorList(dir);

			// The entry without a ProgId is dropped and the repeated A.Dtm is kept once, in
			// first-seen order.
			Assert.Equal(new[] { "A.Dtm", "B.Dtm" }, list.List.Select(d => d.ProgId));
			// The first A.Dtm (Generic="1") wins, so the later Generic="0" does not override it.
			Assert.True(list.GetDescriptionByName("A.Dtm").IsGeneric);
			Assert.False(list.GetDescriptionByName("B.Dtm").IsGeneric);
			// A folder that does not exist yields an empty list rather than an exception.
			Assert.Empty(new clsDtmDescriptorList(Path.Combine(dir, "missing")).List);
		}

		[Fact]
		public void LangTextComesFromTheLanguageFileOrTheGermanDescription()
		{
			clsPWAddin addin = new clsPWAddin();
			// The file is named after the language number set below, so language 4242 reads
			// exactly this file.
			string file = Path.Combine(Path.GetDirectoryName(typeof(clsPWAddin).Assembly.Location), "TeldaRo.4242.lng");
			// Only the GLOBAL section counts. Spaces around '=' are trimmed, the literal \n
			// becomes a newline, and %s1 takes the argument.
			File.WriteAllText(file, "[OTHER]\nLabelError=wrong section\n[GLOBAL]\nLabelError = An error occurred.\\nError: %s1\n");
			try
			{
				((IPACTwareAddinKernel)addin).Language = 4242;
				Assert.Equal("An error occurred.\nError: lost", addin.GetLangText(enumLangId.LabelError, "lost"));
				// A key missing from the file falls back to the built-in text.
				Assert.Equal("Version", addin.GetLangText(enumLangId.LabelVersion));

				((IPACTwareAddinKernel)addin).Language = 4243;
				// Language 4243 has no file, so the built-in German text is used with the same
				// argument substitution.
				Assert.Equal("Bei der Verarbeitung ist ein Fehler aufgetreten.\nFehler: lost", addin.GetLangText(enumLangId.LabelError, "lost"));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void RegistryValueIsSetReadEnumeratedAndDeleted()
		{
			string key = @"Software\TeldaRoTests\" + Guid.NewGuid().ToString("N");
			Assert.True(clsRegistry.SetRegValue(Registry.CurrentUser, key, "sub", "Count", 7));
			Assert.True(clsRegistry.SetRegValue(Registry.CurrentUser, key, "", "Name", (object)"abc"));
			Assert.Equal(7, clsRegistry.GetRegValue(Registry.CurrentUser, key, "sub", "Count", 0));
			// A null or empty section both address the key itself.
			Assert.Equal("abc", clsRegistry.GetRegValue(Registry.CurrentUser, key, null, "Name", ""));
			// Only subkeys are listed as sections, not values.
			Assert.Equal(new[] { "sub" }, clsRegistry.EnumerateSections(Registry.CurrentUser, key));

			Assert.True(clsRegistry.DeleteRegValue(Registry.CurrentUser, key, "sub", "Count"));
			// A second delete of the same value reports false.
			Assert.False(clsRegistry.DeleteRegValue(Registry.CurrentUser, key, "sub", "Count"));
			// A missing value returns the given default.
			Assert.Equal(-1, clsRegistry.GetRegValue(Registry.CurrentUser, key, "sub", "Count", -1));
			Assert.True(clsRegistry.DeleteRegKey(Registry.CurrentUser, key + @"\sub"));
			Assert.Empty(clsRegistry.EnumerateSections(Registry.CurrentUser, key));
			// An existing key without subkeys gives an empty list; a missing key gives null.
			Assert.Null(clsRegistry.EnumerateSections(Registry.CurrentUser, key + @"\sub"));
			// The nested section a\b checks that DeleteRegKey also removes a key that has subkeys.
			Assert.True(clsRegistry.SetRegValue(Registry.CurrentUser, key, @"a\b", "Count", 1));
			Assert.True(clsRegistry.DeleteRegKey(Registry.CurrentUser, key));
			Assert.Null(clsRegistry.EnumerateSections(Registry.CurrentUser, key));
		}

		[Fact]
		public void FdtCallOnAChannelWithoutTheInterfaceFails()
		{
			// A plain object implements none of the FDT interfaces, so every wrapper returns false
			// or null instead of throwing.
			object channel = new object();
			Assert.False(clsFdtCall.ScanRequest(null, channel, "{1}", "<FDT/>"));
			Assert.False(clsFdtCall.CancelAction(null, channel, "{1}"));
			Assert.False(clsFdtCall.ScanHardwareRequest(null, channel, "{1}", "<FDT/>"));
			Assert.Null(clsFdtCall.GetChannels(null, channel as Jigfdt.Fdt100.IDtmChannel));
			Assert.Null(clsFdtCall.GetChannelPath(null, channel as Jigfdt.Fdt100.IFdtChannel));
		}
	}
}
