using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.Controls
{
	/// <summary>
	/// Zusammenfassung für ctrlPWAddinAboutBox.
	/// </summary>
	public class ctrlPWAddinAboutBox :  PWBaseAddin.BaseControls.ctrlPWBaseAddinControl
	{

		/// <summary>
		/// The ToolTip is created with this container, so disposing components also disposes the
		/// tooltip.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label		lblCopyright;
		private System.Windows.Forms.TextBox	txtPath;
		private System.Windows.Forms.Label		lblPath;
		private System.Windows.Forms.TextBox	txtVersion;
		private System.Windows.Forms.Label		lblVersion;
		private System.Windows.Forms.Button		btOK;
		private System.Windows.Forms.Label		lblTitle;
		private System.Windows.Forms.PictureBox	Image1;
		private System.Windows.Forms.ToolTip	ToolTip;

		/// <summary>
		/// The version and path boxes stay empty until the host calls Initialise with an addin.
		/// </summary>
		public ctrlPWAddinAboutBox()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base Dispose then drops the host references held by ctrlPWBaseAddinControl.
			base.Dispose( disposing );
		}
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlPWAddinAboutBox));
			this.lblCopyright = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.lblPath = new System.Windows.Forms.Label();
			this.txtVersion = new System.Windows.Forms.TextBox();
			this.lblVersion = new System.Windows.Forms.Label();
			this.btOK = new System.Windows.Forms.Button();
			this.lblTitle = new System.Windows.Forms.Label();
			this.Image1 = new System.Windows.Forms.PictureBox();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.Image1)).BeginInit();
			this.SuspendLayout();
			//
			// lblCopyright
			//
			this.lblCopyright.Location = new System.Drawing.Point(52, 88);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(294, 18);
			this.lblCopyright.TabIndex = 36;
			this.lblCopyright.Tag = "NOLANG";
			this.lblCopyright.Text = "© Example Association 2003-2009";
			//
			// txtPath
			//
			this.txtPath.BackColor = System.Drawing.SystemColors.Control;
			this.txtPath.Location = new System.Drawing.Point(112, 60);
			this.txtPath.Name = "txtPath";
			this.txtPath.ReadOnly = true;
			this.txtPath.Size = new System.Drawing.Size(328, 20);
			this.txtPath.TabIndex = 33;
			//
			// lblPath
			//
			this.lblPath.Location = new System.Drawing.Point(52, 62);
			this.lblPath.Name = "lblPath";
			this.lblPath.Size = new System.Drawing.Size(50, 16);
			this.lblPath.TabIndex = 32;
			this.lblPath.Text = "Pfad";
			//
			// txtVersion
			//
			this.txtVersion.BackColor = System.Drawing.SystemColors.Control;
			this.txtVersion.Location = new System.Drawing.Point(112, 36);
			this.txtVersion.Name = "txtVersion";
			this.txtVersion.ReadOnly = true;
			this.txtVersion.Size = new System.Drawing.Size(82, 20);
			this.txtVersion.TabIndex = 31;
			//
			// lblVersion
			//
			this.lblVersion.Location = new System.Drawing.Point(52, 38);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(50, 16);
			this.lblVersion.TabIndex = 30;
			this.lblVersion.Text = "Version";
			//
			// btOK
			//
			this.btOK.BackColor = System.Drawing.SystemColors.Control;
			this.btOK.CausesValidation = false;
			this.btOK.Cursor = System.Windows.Forms.Cursors.Default;
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btOK.Location = new System.Drawing.Point(360, 112);
			this.btOK.Name = "btOK";
			this.btOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btOK.Size = new System.Drawing.Size(80, 22);
			this.btOK.TabIndex = 27;
			this.btOK.Text = "&OK";
			this.btOK.UseVisualStyleBackColor = false;
			//
			// lblTitle
			//
			this.lblTitle.BackColor = System.Drawing.SystemColors.Control;
			this.lblTitle.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitle.Location = new System.Drawing.Point(52, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.lblTitle.Size = new System.Drawing.Size(200, 24);
			this.lblTitle.TabIndex = 28;
			this.lblTitle.Tag = "NOLANG";
			this.lblTitle.Text = "Addin";
			//
			// Image1
			//
			this.Image1.Cursor = System.Windows.Forms.Cursors.Default;
			this.Image1.Image = ((System.Drawing.Image)(resources.GetObject("Image1.Image")));
			this.Image1.Location = new System.Drawing.Point(8, 6);
			this.Image1.Name = "Image1";
			this.Image1.Size = new System.Drawing.Size(32, 32);
			this.Image1.TabIndex = 29;
			this.Image1.TabStop = false;
			//
			// ctrlPWAddinAboutBox
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.txtPath);
			this.Controls.Add(this.lblPath);
			this.Controls.Add(this.txtVersion);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.Image1);
			this.Name = "ctrlPWAddinAboutBox";
			this.Size = new System.Drawing.Size(446, 143);
			((System.ComponentModel.ISupportInitialize)(this.Image1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Control base overrides

		/// <summary>
		/// ParentForm is null when the control is not inside a form. Then Enter and Esc are not
		/// bound.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Accept und Cancel mit OK Button belegen
            if (this.ParentForm != null)
			{
                this.ParentForm.AcceptButton = btOK;
                // Both Accept and Cancel map to OK, so Enter and Esc both close the dialog with
                // DialogResult.OK.
                this.ParentForm.CancelButton = btOK;
			}
			base.OnLoad (e);
		}
		#endregion
		#region PWBaseAddin.BaseControls.ctrlPWBaseAddinControl overrides

		protected override bool OnControlInitialise()
		{
			// SourceObject is never null here, because the base Initialise only calls this
			// override after a clsPWBaseAddin was supplied.
			txtVersion.Text = ((PWID.IPACTwareDescriptor) this.SourceObject).version;
			// The path shown is the file of the addin's concrete type, which may differ from this
			// library's file.
			Assembly assembly = Assembly.GetAssembly(SourceObject.GetType());
			txtPath.Text = assembly.Location;
			// The tooltip shows the whole path when it is wider than the read-only box.
			ToolTip.SetToolTip(txtPath, assembly.Location);
			// The base Initialise returns this value to the host as its result.
			return true;
		}
		#endregion
	}
}
