using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
//Addin specific SRCREFS:
using SELBERO.Language;
using PWBaseAddin.BaseClasses;
using PWBaseAddin.HelperClasses;
using PWID;
using TeldaRo.Classes.General;

namespace TeldaRo
{
    /// <summary>
    /// Addin for IoLink scan.
    /// IO-Link Proto DTM for IODD generation
    /// </summary>
    public class clsPWAddin : clsPWBaseAddin
    {

#region Constructor & Addin stuff

        /// <summary>
        /// Identity passed to the base add-in class; the host tells add-ins apart by this value, so
        /// it must stay the same across releases.
        /// </summary>
        private const string CADDIN_ID = "{2CF1B8C6-58F1-4D96-B091-7E3BD5457471}"; //Addin (GUID)-ID

        /// <summary>
        /// Created in the constructor, so GetLangText relies on the constructor having run first.
        /// </summary>
        private DianavLoc m_DianavLoc; //variable for multilinguage-object declaration

        /// <summary>
        /// Constructor; sets addins PACTware specific paramters
        /// </summary>
        public clsPWAddin():
            base(CADDIN_ID)
            {
            //PACT-Manager Form (Context Menu)
                SetPACTwareInformation("TeldaRo", //Addin-(package)name
                    "IO-Link Connection Wizard", //Addin-Context-Menutext
                    null, //Icon
                    "Dordevel+Quadalio", //Autorenname
                    null);
            
            //initialise Language for next coming  request
                m_DianavLoc = new DianavLoc(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));

        }//public clsPWAddin():base

        /// <summary>
        /// Set additional ad-on Context Menu entry during creation time.
        /// Called once.
        /// </summary>
        protected override void SetMenu(clsPWMenu menu, PACTwareEnumMenuTyp typ, IPACTwareProjectNode node)
        {
            // Only device and gateway nodes get the entry; every other menu type leaves the list
            // untouched.
            switch (typ)
            {
                case PACTwareEnumMenuTyp.device:
                case PACTwareEnumMenuTyp.gateway:
                    // Its interface type is Undefined, which GetUserInterfaceControlName maps to
                    // the wizard control.
                    menu.AddMenuItem(new clsPWMenuItem(GetLangText(enumLangId.LabelAddinName), false, true, null, null, PACTwareEnumUserinterfaceType.Undefined, ""));
                    break;
            }

        }

        /// <summary>
        /// Called for general creation user control.
        /// Provides addin defined user control during creation.
        /// Called once for every Typ and Typinfopair.
        /// </summary>
        protected override string GetUserInterfaceControlName(PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            string ui = null;
            if (typ==PACTwareEnumUserinterfaceType.Undefined)
            {
                // The control is looked up by its full type name, so renaming the class or
                // namespace breaks this string.
                ui = Assembly.GetExecutingAssembly().Location + "|TeldaRo.ctrlAddinIOLinkScan";
            }
            else if (typ==PACTwareEnumUserinterfaceType.AddinHelpAbout)
            {
                ui = Assembly.GetExecutingAssembly().Location + "|TeldaRo.ctrlAddinIOLinkScanAbout";
            }
            else
            {
                // Any other interface type is left to the base class, which may return "".
                ui=base.GetUserInterfaceControlName(typ,typinfo);
            }
            return ui;
        }//protected override string GetUserInterfaceControlName(PWID.PACTwareEnumUserinterfaceType typ, string typinfo) 

        /// <summary>
        /// The wizard and the About window are shown undocked; other types keep the base class's display type.
        /// </summary>
        protected override string GetUserInterfaceControlName(PACTwareEnumUserinterfaceType typ, string typinfo, ref PACTwareEnumWindowDisplayTyp windowdisplaytyp)
        {
            string ui = base.GetUserInterfaceControlName(typ, typinfo, ref windowdisplaytyp);
            if ((typ==PACTwareEnumUserinterfaceType.Undefined) || (typ==PACTwareEnumUserinterfaceType.AddinHelpAbout))
                windowdisplaytyp = PACTwareEnumWindowDisplayTyp.Undocked;
            return ui;
        }

#endregion Constructor & Addin stuff 

#region Language-Stuff

/// <summary>
/// Function intended to return language-depending string content out of Language Files
/// </summary>
        public string GetLangText(enumLangId langid, params string[] items)
        {
            // The description of the enum value serves as fallback text when the language file has
            // no label for the key.
            string s = clsToolFunctions.GetDescription(langid);
            s = m_DianavLoc.GetLabel(langid.ToString(), Language, s, "GLOBAL");
            // Language files store line breaks as the two characters backslash and n; this turns
            // them into real newlines.
            s = s.Replace("\\n", "\n");
            if (items != null)
                for (int i = 0; i < items.Length; i++)
                    s = s.Replace("%s" + (i + 1), items[i]);
            return s;
        }//	public string GetLangText(enumLangId langid, params string[] items)

#endregion Language-Stuff
 
    }//public class clsPWAddin : clsPWBaseAddin
}
