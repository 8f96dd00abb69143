using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using PWID;
using PWBaseAddin.HelperClasses;

namespace PWBaseAddin.BaseClasses
{
	/// <summary>
	/// Base Addin class,
	///  required: SetPACTwareDescriptor(id, version); or SetPACTwareDescriptor(typ, version) in constructor;
	///  optional: overwrite OnStartApplication
	///  optional: overwrite OnStopApplication
	///  optional: SetPACTwareInformation if you don't use IPACTwareInfomation
	///  optional: overwrite InitializeObject
	///  optional: overwrite UnLoadObject
	///  required: SetMenu if you need a menu
	///  required: overwrite OnLanguage -> to change UI language
	///  optional: overwrite GetUserInterfaceControlName if you use own display UI
	/// </summary>
	public abstract class clsPWBaseAddin : PWBaseAddin.BaseClasses.clsPWBaseClass, PWID.IPACTwareAddinKernel, PWID.IPACTwareControlInformation, PWID.IPACTwareControlInformation1
	{
		/// <summary>
		/// Keeps the enum's default value when the constructor with only an id is used.
		/// </summary>
		private PWID.PACTwareEnumAddinTyp	m_AddinTyp;
		private PWID.IPACTwareUIKernel		m_UIKernel;
		private int							m_Language;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">Is the addin ID string</param>
		public clsPWBaseAddin(string id) : base(id)
		{
            // An empty version makes the first version read fall back to the calling assembly's
            // version.
            SetPACTwareDescriptor(PWID.PACTwareEnumObjectTyp.EnumAddIn, "");
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">Is the addin ID string</param>
		/// <param name="typ">Is the addin type</param>
		public clsPWBaseAddin(string id, PWID.PACTwareEnumAddinTyp typ) : this(id)
		{
			m_AddinTyp = typ;
		}
		
		/// <summary>
		/// Overwrite Dispose to implement your own 'Dispose' methode
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			// The base clean-up runs first, then the kernel is dropped. UIKernel is null after
			// Dispose.
			bool bret = base.Dispose(disposing);
			m_UIKernel = null;
			return bret;
		}

		#region interface method implementation
		string PWID.IPACTwareControlInformation.GetUserInterfaceProgId(PWID.PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			// get control info
			return GetUserInterfaceControlName(typ, typinfo);
		}

		/// <summary>
		/// Unlike the other overload, this one also reports how the host should show the window.
		/// </summary>
		string PWID.IPACTwareControlInformation1.GetUserInterfaceProgId(PWID.PACTwareEnumUserinterfaceType typ, string typinfo, ref PWID.PACTwareEnumWindowDisplayTyp windowdisplaytyp)
		{
			// get control info
			return GetUserInterfaceControlName(typ, typinfo, ref windowdisplaytyp);
		}

		PWID.IPACTwareMenu PWID.IPACTwareAddinKernel.GetMenu(PWID.PACTwareEnumMenuTyp typ, PWID.IPACTwareProjectNode node)
		{
			// get menu from Addin
			clsPWMenu menu = new clsPWMenu();
			// A new menu is built on every call. SetMenu only fills the list it is given.
			SetMenu(menu, typ, node);
			// An empty menu is disposed and null is returned, so the host gets no menu rather than
			// an empty one.
			if (menu.Count == 0)
			{
				menu.Dispose();
				menu = null;
			}
			return menu;
		}

		bool PWID.IPACTwareAddinKernel.Initialise(PWID.IPACTwareUIKernel kernel)
		{
			// save kernel
			m_UIKernel = kernel;

			// initialise this object
			return InitializeObject();
		}

		int PWID.IPACTwareAddinKernel.Language
		{
			get { return m_Language; }
			set 
			{
				// OnLanguage runs on every set, even when the value is unchanged.
				m_Language = value;

				// Controls sprachabhängig anpassen
				OnLanguage();
			}
		}

		string PWID.IPACTwareAddinKernel.StartApplication(PWID.PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			return OnStartApplication(typ, typinfo);
		}

		bool PWID.IPACTwareAddinKernel.TerminateApplication(string refid)
		{
			return OnTerminateApplication(refid);
		}

		PWID.PACTwareEnumAddinTyp PWID.IPACTwareAddinKernel.Typ
		{
			get { return m_AddinTyp; }
		}

		bool PWID.IPACTwareAddinKernel.Unload()
		{
			bool bret = false;

			// After Dispose this returns false without calling UnloadObject. Unload itself never
			// disposes this object.
			if (!IsDisposed)
			{
				bret = UnloadObject();
				if (bret)
				{
					// The host is told only after UnloadObject succeeds, and only if the kernel
					// implements IPACTwareAddinKernelEvents.
					if (m_UIKernel is IPACTwareAddinKernelEvents)
					{
						((IPACTwareAddinKernelEvents) m_UIKernel).OnUnload(this);
					}
				}
			}
			return bret;
		}
		#endregion

		#region protected methodes
		/// <summary>
		/// Use SetPACTwareDescriptor if you set the ID in the constructor.
		/// </summary>
		/// <param name="version"> Is the version string as three spaced decimals, example 2.1.0</param>
		protected void SetPACTwareDescriptor(string version)
		{
			// The object type is always EnumAddIn on this path. Only the version can be chosen.
			SetPACTwareDescriptor(PWID.PACTwareEnumObjectTyp.EnumAddIn, version);
		}

		/// <summary>
		/// Call this methode before your object is used
		/// </summary>
		/// <returns>true: success, false: canceled</returns>
		protected virtual bool InitializeObject()
		{
			return true;
		}

		/// <summary>
		/// Call this methode before after the PACTware host calls Addin.Unload()
		/// </summary>
		/// <returns>true: success, false: canceled</returns>
		protected virtual bool UnloadObject()
		{
			return true;
		}
		
		/// <summary>
		/// Called when Language was changed
		/// </summary>
		protected virtual void OnLanguage()
		{
		}

		/// <summary>
		/// Called when the PACTware host calls StartApplication
		/// </summary>
		/// <param name="typ">Is the user interface type</param>
		/// <param name="typinfo">Is the user interface type information</param>
		/// <returns>A string empty menu refernce id string </returns>
		protected virtual string OnStartApplication(PWID.PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			return "";
		}

		/// <summary>
		/// Called when the PACTware host calls TerminateApplication
		/// </summary>
		/// <param name="refid">Is the referencd ID that get returned from OnStartApplication</param>
		/// <returns>false: you can't terminate your application</returns>
		protected virtual bool OnTerminateApplication(string refid)
		{
			// By default termination is refused.
			return false;
		}
		
		/// <summary>
		/// Called when the PACTware host calls GetMenu
		/// </summary>
		/// <param name="menu">Menu that has to be filled in this methode</param>
		/// <param name="typ">Type of the menu</param>
		/// <param name="node">Node that has the focus</param>
		protected virtual void SetMenu(PWBaseAddin.HelperClasses.clsPWMenu menu, PWID.PACTwareEnumMenuTyp typ, PWID.IPACTwareProjectNode node)
		{
		}
		
		/// <summary>
		/// This methode is called if user interface is required
		/// </summary>
		/// <param name="typ">Is the user interface type</param>
		/// <param name="typinfo">Is the user interface type information</param>
		/// <returns>strret = ProgId.AssemblyName|PackageName.ClassName</returns>
		protected virtual string GetUserInterfaceControlName(PWID.PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			string strret = "";

			switch(typ)
			{
				case PWID.PACTwareEnumUserinterfaceType.AddinHelpAbout: // This function return the string for the 'About' menu item
					{
						// Initialize Control info
						Assembly assembly = Assembly.GetAssembly(typeof(PWBaseAddin.Controls.ctrlPWAddinAboutBox));
						// AssemblyFilename + | + PackageName.ClassName
						strret = assembly.Location + "|" + "PWBaseAddin.Controls.ctrlPWAddinAboutBox";
					}
					break;
				default:
					break;
			}
			return strret;
		}
		
		/// <summary>
		/// This methode is called if user interface is required
		/// </summary>
		/// <param name="typ">Is the user interface type</param>
		/// <param name="typinfo">Is the user interface type information</param>
		/// <param name="windowdisplaytyp">Is the windows display type</param>
		/// <returns>strret = ProgId.AssemblyName|PackageName.ClassName</returns>
		protected virtual string GetUserInterfaceControlName(PWID.PACTwareEnumUserinterfaceType typ, string typinfo, ref PWID.PACTwareEnumWindowDisplayTyp windowdisplaytyp)
		{
			// set Display Typ
			windowdisplaytyp = PWID.PACTwareEnumWindowDisplayTyp.EnumToolwindow;
			return GetUserInterfaceControlName(typ, typinfo);
		}

		/// <summary>
		/// Shows a PACTware message box
		/// </summary>
		public PWID.PACTwareEnumMessageReturn MessageBox(string message, string title, PWID.PACTwareEnumMessageTypes typ)
		{
			// EnumAbort is also what comes back when the local dialog gives a result the switch
			// does not list, such as DialogResult.None.
			PWID.PACTwareEnumMessageReturn bret = PWID.PACTwareEnumMessageReturn.EnumAbort;

			// The host's message box is used whenever a kernel is present. The local dialog is
			// only a fallback for running without a host.
			if (m_UIKernel != null)
			{
				// call message box of PACTware host
				bret = m_UIKernel.ShowMessageBox(this , message, title, typ);
			}
			else
			{
				// handle messagebox locally
				System.Windows.Forms.MessageBoxButtons btns = System.Windows.Forms.MessageBoxButtons.OK;
				System.Windows.Forms.MessageBoxOptions options = 0;
				System.Windows.Forms.MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.None;
				System.Windows.Forms.MessageBoxDefaultButton defbtn = System.Windows.Forms.MessageBoxDefaultButton.Button1;
			
				// Options
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumRTLRead) == PWID.PACTwareEnumMessageTypes.EnumRTLRead)
					options |= System.Windows.Forms.MessageBoxOptions.RtlReading;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumRightAlign) == PWID.PACTwareEnumMessageTypes.EnumRightAlign)
					options |= System.Windows.Forms.MessageBoxOptions.RightAlign;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumDesktopOnly) == PWID.PACTwareEnumMessageTypes.EnumDesktopOnly)
					options |= System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumServiceMessage) == PWID.PACTwareEnumMessageTypes.EnumServiceMessage)
					options |= System.Windows.Forms.MessageBoxOptions.ServiceNotification;
				// Default Button
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumThirdButtonDefault) == PWID.PACTwareEnumMessageTypes.EnumThirdButtonDefault)
					defbtn = System.Windows.Forms.MessageBoxDefaultButton.Button3;
				// Tested after the third-button flag, so if both are set, Button2 wins.
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumSecondButtonDefault) == PWID.PACTwareEnumMessageTypes.EnumSecondButtonDefault)
					defbtn = System.Windows.Forms.MessageBoxDefaultButton.Button2;
				// Button icon
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumInformation) == PWID.PACTwareEnumMessageTypes.EnumInformation)
					icon |= System.Windows.Forms.MessageBoxIcon.Asterisk;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumWarning) == PWID.PACTwareEnumMessageTypes.EnumWarning)
					icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumUnknown) == PWID.PACTwareEnumMessageTypes.EnumUnknown)
					icon = System.Windows.Forms.MessageBoxIcon.Question;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumError) == PWID.PACTwareEnumMessageTypes.EnumError)
					icon = System.Windows.Forms.MessageBoxIcon.Hand;
				// Buttons
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumRetryCancel) == PWID.PACTwareEnumMessageTypes.EnumRetryCancel)
					btns |= System.Windows.Forms.MessageBoxButtons.RetryCancel;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumYesNo) == PWID.PACTwareEnumMessageTypes.EnumYesNo)
					btns |= System.Windows.Forms.MessageBoxButtons.YesNo;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumYesNoCancel) == PWID.PACTwareEnumMessageTypes.EnumYesNoCancel)
					btns |= System.Windows.Forms.MessageBoxButtons.YesNoCancel;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumAbortRetryIgnore) == PWID.PACTwareEnumMessageTypes.EnumAbortRetryIgnore)
					btns |= System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore;
				if ((typ & PWID.PACTwareEnumMessageTypes.EnumOkCancel) == PWID.PACTwareEnumMessageTypes.EnumOkCancel)
					btns |= System.Windows.Forms.MessageBoxButtons.OKCancel;

				// Shown without an owner window. The call blocks until the user closes the box.
				System.Windows.Forms.DialogResult ret = System.Windows.Forms.MessageBox.Show(message, title, btns, icon, defbtn, options);
				switch(ret)
				{
					case System.Windows.Forms.DialogResult.Abort:
						bret = PWID.PACTwareEnumMessageReturn.EnumAbort;
						break;
					case System.Windows.Forms.DialogResult.Cancel:
						bret = PWID.PACTwareEnumMessageReturn.EnumCancel;
						break;
					case System.Windows.Forms.DialogResult.Ignore:
						bret = PWID.PACTwareEnumMessageReturn.EnumIgnore;
						break;
					case System.Windows.Forms.DialogResult.No:
						bret = PWID.PACTwareEnumMessageReturn.EnumNo;
						break;
					case System.Windows.Forms.DialogResult.OK:
						bret = PWID.PACTwareEnumMessageReturn.EnumOk;
						break;
					case System.Windows.Forms.DialogResult.Retry:
						bret = PWID.PACTwareEnumMessageReturn.EnumRetry;
						break;
					case System.Windows.Forms.DialogResult.Yes:
						bret = PWID.PACTwareEnumMessageReturn.EnumYes;
						break;
				}
			}
			return bret;
		}

		/// <summary>
		/// Gets a reference to the potential device catalogue
		/// </summary>
		/// <returns>A collection of the catalogue nodes</returns>
		public PWID.IPACTwareCatalogueNodeCollection GetDeviceCatalogueCollection()
		{
			PWID.IPACTwareCatalogueNodeCollection colret = null;
			// Null is returned after Dispose, without a kernel, or when the kernel gives no
			// PACTware kernel.
			if (!IsDisposed)
			{
				if (m_UIKernel != null)
				{
					if (m_UIKernel.PACTwareKernel() != null)
					{
						colret = m_UIKernel.PACTwareKernel().Catalogue();
					}
				}
			}
			return colret;
		}

		/// <summary>
		/// Gets a reference to the project
		/// </summary>
		/// <returns>A collection of all project nodes</returns>
		public PWID.IPACTwareProjectNodeCollection GetProjectNodeCollection()
		{
			PWID.IPACTwareProjectNodeCollection colret = null;
			// Null is returned under the same conditions as GetDeviceCatalogueCollection.
			if (!IsDisposed)
			{
				if (m_UIKernel != null)
				{
					if (m_UIKernel.PACTwareKernel() != null)
					{
						colret = m_UIKernel.PACTwareKernel().Project().Collection;
					}
				}
			}
			return colret;
		}

		/// <summary>
		/// Gets the UI kernel
		/// </summary>
		public PWID.IPACTwareUIKernel UIKernel
		{
			get { return m_UIKernel; }
		}

		/// <summary>
		/// Gets the language set from the system
		/// </summary>
		public int Language
		{
			get { return m_Language; }
		}
    #endregion

    #region private methodes
    private void SetPACTwareDescriptor(string id, PWID.PACTwareEnumObjectTyp objecttyp, string version)
    {
      base.SetPACTwareDescriptor(id, objecttyp, version);
    }

    private void SetPACTwareDescriptor(PWID.PACTwareEnumObjectTyp objecttyp, string version)
    {
      base.SetPACTwareDescriptor(objecttyp, version);
    }
    #endregion
  }
}

namespace PWBaseAddin.HelperClasses
{
    using PWBaseAddin.BaseClasses;

    /// <summary>
    /// Menu Item Helper Class
    /// </summary>
	  public class clsPWMenuItem : PWBaseAddin.BaseClasses.clsPWBaseClass, PWID.IPACTwareMenuItem
	  {
		  private string					m_Caption="";
		  private bool					m_Checked;
		  private bool					m_Enabled;
		  private System.Drawing.Icon		m_Icon;
		  private clsPWMenuItem			m_Parent;
		  private PWID.PACTwareEnumUserinterfaceType		m_UITyp;
		  private string					m_UiTypInfo="";

		  /// <summary>
		  /// Constructor
		  /// </summary>
		  /// <param name="caption">Is the caption string of the menu item</param>
		  /// <param name="menuchecked">Display menu item checked</param>
		  /// <param name="enabled">Display menu item enabled</param>
		  /// <param name="icon">Is the icon to display</param>
		  /// <param name="parent">Is the parent menu item</param>
		  /// <param name="uityp">Is the type of userinterface</param>
		  /// <param name="uitypinfo">Is the info string of the userinterface</param>
		  public clsPWMenuItem(string caption, bool menuchecked, bool enabled, Icon icon, PWBaseAddin.HelperClasses.clsPWMenuItem parent, PWID.PACTwareEnumUserinterfaceType uityp, string uitypinfo) 
      : base()
		  {
        // pactware descriptor
        SetPACTwareDescriptor("", PWID.PACTwareEnumObjectTyp.EnumAllObject, "");

        // set local variables
        m_Caption = caption;
			  m_Checked = menuchecked;
			  m_Enabled = enabled;
			  m_Icon = icon;
			  m_Parent = parent;
			  m_UITyp = uityp;
			  m_UiTypInfo = uitypinfo;
		  }

		  /// <summary>
		  /// Overwrite Dispose to implement your own 'Dispose' methode
		  /// </summary>
		  protected override bool Dispose(bool disposing)
		  {
			  return base.Dispose (disposing);
		  }

        /// <summary>
        /// Gets the caption string
        /// </summary>
        public string Caption
        {
            get { return m_Caption; }
        }
        /// <summary>
        /// Gets the checked flag
        /// </summary>
        public bool Checked
        {
            get { return m_Checked; }
        }
        /// <summary>
        /// Gets the enabled flag
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
        }
        /// <summary>
        /// Gets the icon
        /// </summary>
        public Icon Icon
        {
            get { return m_Icon; }
        }
        
		    PWID.IPACTwareMenuItem PWID.IPACTwareMenuItem.Parent
		    {
            // Null marks a top-level item.
            get { return m_Parent; }
		    }

		  /// <summary>
		  /// Gets the type of userinterface
		  /// </summary>
      public PWID.PACTwareEnumUserinterfaceType UiTyp
		  {
            get { return m_UITyp; }
		  }
        
		  /// <summary>
		  /// Gets the info string of the userinterface
		  /// </summary>
		  public string UiTypInfo
		  {
            get { return m_UiTypInfo; }
		  }
        
		  /// <summary>
		  /// Gets the id string of this element
		  /// </summary>
		  public string Id
		  {
            // The constructor sets an empty id, so the first read creates a new GUID for each item
            // and later reads return the same one.
            get { return ((PWID.IPACTwareDescriptor)this).id; }
		  }

        /// <summary>
        /// Gets the parent of this element
        /// </summary>
        public clsPWMenuItem Parent
        {
            get { return m_Parent; }
        }
    }
}
