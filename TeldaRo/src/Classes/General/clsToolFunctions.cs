using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace TeldaRo.Classes.General
{
	/// <summary>
	/// Small conversion helpers shared by the add-in's classes.
	/// </summary>
	public static class clsToolFunctions
	{
		/// <summary>
		/// The [Description] text of an enum value, or the value's name when it has none.
		/// </summary>
		public static string GetDescription(Enum value)
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			DescriptionAttribute attr = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return attr != null ? attr.Description : value.ToString();
		}

		public static int ToInt(string value)
		{
			return ToInt(value, 0);
		}

		/// <summary>
		/// A decimal text as int; defval when the text is no number.
		/// </summary>
		public static int ToInt(string value, int defval)
		{
			int rslt;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out rslt) ? rslt : defval;
		}

		public static long ToLong(string value)
		{
			long rslt;
			return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out rslt) ? rslt : 0;
		}

		public static string GetAttribute(XmlElement element, string name, string defval)
		{
			return element.HasAttribute(name) ? element.GetAttribute(name) : defval;
		}

		public static int MakeWord(byte high, byte low)
		{
			return (high << 8) | low;
		}

		public static long MakeDWord(int high, int low)
		{
			return ((long)(high & 0xFFFF) << 16) | (low & 0xFFFF);
		}

		/// <summary>
		/// A new GUID as braced upper-case text, used as invoke id.
		/// </summary>
		public static string GetGuid()
		{
			return "{" + Guid.NewGuid().ToString().ToUpper() + "}";
		}

		/// <summary>
		/// The hex text of an FDT byteArray attribute (two digits a byte) as bytes.
		/// </summary>
		public static byte[] ConvertStringToByteArray(string hex)
		{
			if (hex.Length % 2 != 0)
				throw new FormatException("Odd length of byteArray");
			byte[] data = new byte[hex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return data;
		}
	}
}
