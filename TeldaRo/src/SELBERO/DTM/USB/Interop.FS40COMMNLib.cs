/*
 * Declares share-mode flags, callback delegate types and device access modes for USB HID access.
 */
namespace SELBERO.DTM.USB {
 using System;
 using System.Management;
 using System.Windows.Forms;
 using System.Threading;
 using System.Runtime.InteropServices.ComTypes;
 [Flags]
 public enum ShareMode : int
 {
  /// <summary>
  /// Because this is zero, HasFlag(Exclusive) is true for every value, so test it with equality
  /// instead.
  /// </summary>
  Exclusive = 0,
  ShareRead = 1,
  ShareWrite = 2
 }
 public delegate void ReadCallback(HidDeviceData data);
 public delegate void WriteCallback(bool success);
 public delegate void ReadReportCallback(HidReport report);
 public enum DeviceMode {
  NonOverlapped,
  Overlapped,
  NonOverlappedTimeout,
 } 
}
