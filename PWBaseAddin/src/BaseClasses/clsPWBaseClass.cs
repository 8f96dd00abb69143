using System;
using System.Drawing;
using System.Reflection;
using PWID;

namespace PWBaseAddin.BaseClasses
{
	/// <summary>
	/// Basic Class helps to build your objects that supports library 'PWID'.
	/// </summary>
	public abstract class clsPWBaseClass : clsBaseClass, PWID.IPACTwareDescriptor, PWID.IPACTwareInfomation
	{
		/// <summary>
		/// An empty id means a GUID is created on the first read of the descriptor id.
		/// </summary>
		private string									m_Id = "";
		private PWID.PACTwareEnumObjectTyp				m_ObjectTyp;
		private string									m_Version = "";
		private string									m_Company = "";
		private System.Drawing.Icon						m_CompanyIcon;
		private string									m_Description = "";
		private System.Drawing.Icon						m_Icon;
		private string									m_Name = "";

		/// <summary>
		/// Constructor.
		/// You can create your own id with this constructor.
		/// </summary>
		public clsPWBaseClass()
		{
		}

		/// <summary>
		/// Constructor
		/// You can create your own id with this constructor.
		/// </summary>
		/// <param name="id">Is the string ID</param>
		public clsPWBaseClass(string id) : this()
		{
			// An empty id here behaves the same as the parameterless constructor: a GUID is
			// created on first read.
			m_Id = id;
		}

		#region PACTware Infomations
		string PWID.IPACTwareDescriptor.id
		{
			get 
			{
				// create a new Id
				if (m_Id == "")	m_Id = "{" + System.Guid.NewGuid().ToString().ToUpper() + "}";
				return m_Id;
			}
		}

		PWID.PACTwareEnumObjectTyp PWID.IPACTwareDescriptor.typ
		{
			// Holds the enum's default value until a SetPACTwareDescriptor overload sets it.
			get { return m_ObjectTyp; }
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

		#region internal await methodes
		/// <summary>
		/// Use SetPACTwareDescriptor if you the constructor with the id parameter and version parameter doesn't use.
		/// </summary>
		/// <param name="id">Is the descriptor ID string</param>
		/// <param name="objecttyp">Is the Objecttyp from the PACTwareEnumObjectTyp enumeration</param>
		/// <param name="version">Is the version string as three spaced decimals, example 2.1.0</param>
		protected void SetPACTwareDescriptor(string id, PWID.PACTwareEnumObjectTyp objecttyp, string version)
		{
			// The id is replaced first, and the other overload then sets type and version, so both
			// paths store them the same way.
			m_Id = id;
			SetPACTwareDescriptor(objecttyp, version);
		}

		/// <summary>
		/// Use SetPACTwareDescriptor if you the constructor with the id parameter and version parameter doesn't use.
		/// </summary>
		/// <param name="objecttyp">Is the Objecttyp from the PACTwareEnumObjectTyp enumeration</param>
		/// <param name="version">Is the version string as three spaced decimals, example 2.1.0</param>
		protected void SetPACTwareDescriptor(PWID.PACTwareEnumObjectTyp objecttyp, string version)
		{
			m_ObjectTyp = objecttyp;
			m_Version = version;
		}

		/// <summary>
		/// Use SetPACTwareInformation if your object supports the PWID.IPACTwareInfomation interface.
		/// </summary>
		/// <param name="name">Is the name of the colleciton</param>
		/// <param name="description">Is the description of the colleciton</param>
		/// <param name="icon">Is the icon for the object to display in treeview controls</param>
		/// <param name="company">Is the company string</param>
		/// <param name="companyicon">Is the icon of your company</param>
		protected void SetPACTwareInformation(string name, string description, System.Drawing.Icon icon, string company, System.Drawing.Icon companyicon)
		{
			m_Name = name;
			m_Description = description;
			// Icons are kept by reference. Dispose only drops the references and never disposes
			// the icons, so the caller still owns them.
			m_Icon = icon;
			m_Company = company;
			m_CompanyIcon = companyicon;
		}
		#endregion

		/// <summary>
		/// Overwrite Dispose to implement your own 'Dispose' methode
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			// bret is true on every branch, so the icon references are always cleared and the base
			// Dispose always runs.
			bool bret = true;
			if (disposing)
			{
				try	// dispose objects that were allocated in  constructor if disposing is true
				{
					// release your allocation memory
					bret = true;
				}
				catch(Exception)
				{
				}
			}
			else
			{
				bret = true;
			}

			// destroy context
			if (bret)
			{
				m_CompanyIcon = null;
				m_Icon = null;
				bret = base.Dispose(disposing);
			}
			return bret;
		}

	}
}
