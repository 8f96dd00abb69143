using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace PWBaseAddin.BaseControls
{
	/// <summary>
	/// Base class for all Addin Windows.
	/// 
	/// The class overwrite the required Windows interface implementation methodes as virtual methodes.
	/// 
	/// If the Icon of the userinterface will user different from the Icon defined from the class clsPWBaseAddin
	/// with the SetPACTwareInformation methode set the variable m_Icon to the new icon.
	/// </summary>
	public class ctrlPWBaseAddinControl : System.Windows.Forms.UserControl, PWID.IPACTwareDescriptor, PWID.IPACTwareInfomation, PWID.IPACTwareControl
	{
		
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Set from the addin in Initialise and then overwritten on every call.
		/// </summary>
		private System.Drawing.Icon		m_CompanyIcon;
		/// <summary>
		/// A value set here before Initialise is kept; only a null icon is replaced by the addin's
		/// icon.
		/// </summary>
		private System.Drawing.Icon		m_Icon;
		private string					m_Id = "";
		private string					m_Version = "";
		private string					m_Company = "";
		private string					m_Description = "";
		private string					m_Name = "";
		private PWID.IPACTwareControlEvents	m_ControlEvents;
		private PWID.IPACTwareWindow	m_ControlParent;
		private PWBaseAddin.BaseClasses.clsPWBaseAddin	m_SourceObject;
		private PWID.PACTwareEnumUserinterfaceType	m_Typ;
		private int m_Language;
		private string				m_Caption;
		private string					m_TypInfo = "";

		/// <summary>
		/// Constructor
		/// </summary>
		public ctrlPWBaseAddinControl()
		{
			// Das erste Windows.Forms-Ereignis des forms ruft InitializeComponent auf.
			InitializeComponent();
		}

		/// <summary> 
		/// Bereinigung der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Host references are dropped on both the Dispose and the finalizer path, so this
			// object holds none of them afterwards.
			m_ControlEvents = null;
			m_SourceObject = null;
			m_ControlParent = null;
			base.Dispose( disposing );
		}

		#region Windows Form
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf
		/// nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			//
			// ctrlPWBaseAddinControl
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

		#region PACTware Infomations
		/// <summary>
		/// Created on first read as a braced, upper-case GUID string and reused on later reads.
		/// SetPACTwareDescriptor can replace it, and an empty id makes the next read create a new
		/// one.
		/// </summary>
		string PWID.IPACTwareDescriptor.id
		{
			get
			{
				if (m_Id == "")	m_Id = "{" + System.Guid.NewGuid().ToString().ToUpper() + "}";
				return m_Id;
			}
		}
		
		PWID.PACTwareEnumObjectTyp PWID.IPACTwareDescriptor.typ
		{
			get { return PWID.PACTwareEnumObjectTyp.EnumUserinterface; }
		}
		
		string PWID.IPACTwareDescriptor.version
		{
			get 
			{
				// version aus Assembly holen
				if (m_Version == "") m_Version = GetType().Assembly.GetName().Version.ToString();
				return m_Version;
			}
		}

		string PWID.IPACTwareInfomation.Company
		{
			get { return m_Company; }
		}

		System.Drawing.Icon PWID.IPACTwareInfomation.CompanyIcon
		{
			get { return m_CompanyIcon;  }
		}

		string PWID.IPACTwareInfomation.Description
		{
			get { return m_Description; }
		}

		System.Drawing.Icon PWID.IPACTwareInfomation.Icon
		{
			get { return m_Icon; }
		}

		string PWID.IPACTwareInfomation.Name
		{
			get { return m_Name; }
		}
		#endregion

		#region IPACTwareControl
		/// <summary>
		/// The event sink and window parent are stored even when srcobj is not a clsPWBaseAddin. In
		/// that case no info is copied, OnControlInitialise is not called, and false is returned.
		/// </summary>
		bool PWID.IPACTwareControl.Initialise(PWID.IPACTwareControlEvents eventsink, PWID.IPACTwareDescriptor srcobj, PWID.PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			bool bret = false;
			
			// save object and set variables
			m_ControlEvents = eventsink;
			// Only window display hosts implement IPACTwareWindow. A Caption set before this call
			// is pushed to the window here.
			m_ControlParent = eventsink as PWID.IPACTwareWindow;
			if (m_ControlParent != null)
			{
				// set form caption
				if (m_Caption != null) m_ControlParent.Caption = m_Caption;
			}
			
			m_SourceObject = srcobj as PWBaseAddin.BaseClasses.clsPWBaseAddin;
			if (m_SourceObject != null)
			{
				PWID.IPACTwareInfomation Infomation = m_SourceObject;
				PWID.IPACTwareDescriptor Descriptor = m_SourceObject;
				// variables
				if (m_Icon == null) m_Icon = Infomation.Icon;
				this.m_CompanyIcon= Infomation.CompanyIcon;
				this.m_Company= Infomation.Company;
				this.m_Description= Infomation.Description;
				this.m_Name= Infomation.Name;
				this.m_Version= Descriptor.version;
				// UiTyp and UiTypInfo are only set on this path, so they keep their defaults when
				// srcobj is not an addin.
				this.m_Typ = typ;
				this.m_TypInfo = typinfo;
				
				// Controls Anzeigen und initialisieren
				bret = OnControlInitialise();
			}
			return bret;
		}

		int PWID.IPACTwareControl.Language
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

		bool PWID.IPACTwareControl.Unload()
		{
			// If OnControlUnload returns false, the host is not told and the control stays loaded.
			bool bret = OnControlUnload();
			if (bret)
			{
				if (m_ControlEvents != null)
				{
					m_ControlEvents.OnUnload();
				}
			}
			return bret;
		}
		#endregion

		#region interne Variablen u.ä.
		/// <summary>
		/// Use SetPACTwareDescriptor if you Overwrite the interface methodes PWID.IPACTwareDescriptor.id and PWID.IPACTwareDescriptor.version
		/// in the basic class.
		/// </summary>
		/// <param name="id">ID string</param>
		/// <param name="version">Version string</param>
		protected void SetPACTwareDescriptor(string id, string version)
		{
			// Passing empty strings restores the generated id and the assembly-derived version on
			// the next read. Initialise still overwrites the version.
			m_Id = id;
			m_Version = version;
		}
		
		/// <summary>
		/// Event will rise when OnControlInitialise() was called from the PACTware host
		/// Overwrite this methode and show your UI or add your memory allocation.
		/// </summary>
		/// <returns>true = sucessfull</returns>
		protected virtual bool OnControlInitialise()
		{
			return true;
		}

		/// <summary>
		/// Event will rise when OnControlUnload() was called from the PACTware host
		/// Overwrite this methode and close your UI or free your memory allocation.
		/// </summary>
		/// <returns>true = sucessfull</returns>
		protected virtual bool OnControlUnload()
		{
			return true;
		}
		
		/// <summary>
		/// Event will rise when Language() was set from the PACTware host.
		/// Overwrite this methode and re-initialize your UI with the new language.
		/// </summary>
		protected virtual void OnLanguage()
		{
		}
		
		/// <summary>
		/// Pointer to the event sink of the PACTware host
		/// </summary>
		protected PWID.IPACTwareControlEvents ControlEvents
		{
			get { return m_ControlEvents; }
		}
		
		/// <summary>
		/// Pointer to the Addin Object
		/// </summary>
		protected PWBaseAddin.BaseClasses.clsPWBaseAddin SourceObject
		{
			get { return m_SourceObject; }
		}

		/// <summary>
		/// Gets the PACTwareEnumUserinterfaceType from ControlInitialise
		/// </summary>
		protected PWID.PACTwareEnumUserinterfaceType UiTyp
		{
			get { return m_Typ; }
		}

		/// <summary>
		/// Gets the UiTypInfo text from ControlInitialise
		/// </summary>
		protected string UiTypInfo
		{
			get { return m_TypInfo; }
		}
		
		/// <summary>
		/// Pointer to the Window Control if the Control is in Windows display type
		/// </summary>
		protected PWID.IPACTwareWindow ControlParent
		{
			get { return m_ControlParent; }
		}
		
		/// <summary>
		/// Caption for the Window if the Control is in Windows display type.
		/// You can use this variable only if OnControlInitialise() is called!.
		/// Set this myclas variable instead the ControlParent.Caption variable.
		/// Example:
		/// this.Caption = "Please select a combitable device driver from the PACTware device catalogue";
		/// </summary>
		protected string Caption
		{
			get {	return m_Caption; }
			set 
			{
				// A null caption is stored but never sent to the window. Before Initialise there
				// is no parent, so the value waits until Initialise applies it.
				m_Caption = value;
				if (m_Caption != null)
				{
					if (m_ControlParent != null)
					{
						m_ControlParent.Caption = m_Caption;
					}
				}
			}
		}
		
		/// <summary>
		/// Use this variable instead the PWID.IPACTwareInfomation.Icon property!
		/// Set's the icon for the Windows. If the Icon of the userinterface will user different from the Icon defined
		/// from the class clsPWBaseAddin set the variable to the icon where you want to display.
		/// </summary>
		protected Icon Icon
		{
			get { return m_Icon; }
			set { m_Icon = value; }
		}
		#endregion
	}
}
