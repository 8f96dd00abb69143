/*
 * Declares two enums for a German-language IO-Link connection wizard. enumLangId keys each UI text
 * through its Description attribute, and several texts carry a %s1 placeholder for one inserted
 * value. enumState names the wizard's steps, from a new project through the communication and
 * device DTMs going online to opening the device UI.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jigfdt;
using PWID;
using TeldaRo;
using TeldaRo.Classes;
namespace TeldaRo
{
 public enum enumLangId
 {
  [Description("Northwind Sensors IO-Link/UC-PROG-IR Verbindungs-Wizard")]
  LabelAddinName,
  [Description("IO-Link/UC-PROG-IR Verbindungs-Wizard")]
  LabelProgressTitle,
  /// <summary>
  /// The %s1 placeholder marks where the error text goes, and "\n" splits the message onto two
  /// lines.
  /// </summary>
  [Description("Bei der Verarbeitung ist ein Fehler aufgetreten.\nFehler: %s1")]
  LabelError,
  [Description("Einen Moment bitte")]
  LabelOneMoment,
  [Description("Initialisiere Addin")]
  LabelInitializeAddin,
  [Description("Projekt initialisieren")]
  LabelInitializeProject,
  [Description("Kommunikations-DTM <%s1> initialisieren")]
  LabelAddCommunication,
  [Description("Geräte-DTM <%s1> initialisieren")]
  LabelAddDevice,
  [Description("Der Kommunikations-DTM <%s1> konnte nicht im Geräte-Katalog gefunden werden.")]
  LabelCommunicationNotFound,
  /// <summary>
  /// This text matches LabelDeviceGoOnline, so both steps show the same message with a different
  /// name in %s1.
  /// </summary>
  [Description("Verbindung zu <%s1> aufbauen")]
  LabelCommunicationGoOnline,
  [Description("Verbindung zu <%s1> aufbauen")]
  LabelDeviceGoOnline,
  [Description("Geräte Information auslesen")]
  LabelReadDeviceInfo,
  [Description("Gerät im PACTware-Katalog suchen")]
  LabelSearchDevice,
  [Description("Parameter-Fenster öffnen")]
  LabelOpenDeviceUI,
  [Description("Kein gültiges Gerät in den installieten Gerätelisten gefunden.")]
  LabelNoValidDeviceFound,
  [Description("Der passende DTM konnte nicht im Gerätekatalog gefunden werden.")]
  LabelNoCatalogueEntryFound,
  [Description("Version")]
  LabelVersion,
  [Description("Erstelldatum")]
  LabelBuilddate,
  [Description("Kein kompatibles USB-Gerät gefunden.")]
  LabelNoCompatibleUSBDeviceFound
 }
}
namespace TeldaRo.Classes
{
 public enum enumState
 {
  /// <summary>
  /// Members take implicit values 0 to 8, so Initial is the default of an unassigned enumState.
  /// </summary>
  Initial,
  NewProject,
  AddCommunication,
  CommunicationOnline,
  ReadIOLinkDeviceInfo,
  FindDevice,
  AddDevice,
  DeviceOnline,
  OpenDeviceUI
 }
}
