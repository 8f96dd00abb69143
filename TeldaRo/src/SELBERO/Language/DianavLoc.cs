using System.IO;
using System.Text;

namespace SELBERO.Language
{
	/// <summary>
	/// Texts of the add-in in other languages, read from one INI-style file a language in the given
	/// folder: TeldaRo.&lt;language number&gt;.lng, UTF-8, with [section] lines and key=value lines.
	/// </summary>
	public class DianavLoc
	{
		public const string CFILEFORMAT = "TeldaRo.{0}.lng";

		private string m_Folder;

		public DianavLoc(string folder)
		{
			m_Folder = folder;
		}

		/// <summary>
		/// The key's text in the section of the language's file, or defval when the file, section or
		/// key is missing.
		/// </summary>
		public string GetLabel(string key, int language, string defval, string section)
		{
			string file = Path.Combine(m_Folder, string.Format(CFILEFORMAT, language));
			if (!File.Exists(file))
				return defval;
			string current = "";
			foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.StartsWith("[") && line.EndsWith("]"))
					current = line.Substring(1, line.Length - 2).Trim();
				else if ((eq > 0) && (current == section) && (line.Substring(0, eq).Trim() == key))
					return line.Substring(eq + 1).Trim();
			}
			return defval;
		}
	}
}
