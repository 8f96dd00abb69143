// Stand-in for the two data types of the USB HID library that SELBERO/DTM/USB/Interop.FS40COMMNLib.cs
// names in its delegates; that library is not served, and no member of these types is called.
namespace SELBERO.DTM.USB
{
	public class HidDeviceData
	{
	}

	public class HidReport
	{
	}
}
