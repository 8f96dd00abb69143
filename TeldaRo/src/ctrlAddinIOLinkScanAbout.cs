/*
 * Fills the add-in's About window. The designer code lays out a bold title line and two labelled,
 * read-only text boxes. OnControlInitialise then puts the add-in's language texts into the labels,
 * and the version and build-date constants into the boxes.
 */
using System;
using System.Windows.Forms;

namespace TeldaRo
{
	/// <summary>
	/// The add-in's About window: name, version and build date.
	/// </summary>
	public class ctrlAddinIOLinkScanAbout : PWBaseAddin.BaseControls.ctrlPWBaseAddinControl
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.TextBox txtVersion;
		private System.Windows.Forms.Label lblBuilddate;
		private System.Windows.Forms.TextBox txtBuilddate;

		public ctrlAddinIOLinkScanAbout()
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
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.txtVersion = new System.Windows.Forms.TextBox();
			this.lblBuilddate = new System.Windows.Forms.Label();
			this.txtBuilddate = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			// lblTitle
			//
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(12, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(400, 24);
			this.lblTitle.TabIndex = 0;
			//
			// lblVersion
			//
			this.lblVersion.Location = new System.Drawing.Point(12, 38);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(90, 16);
			this.lblVersion.TabIndex = 1;
			//
			// txtVersion
			//
			this.txtVersion.BackColor = System.Drawing.SystemColors.Control;
			this.txtVersion.Location = new System.Drawing.Point(112, 36);
			this.txtVersion.Name = "txtVersion";
			this.txtVersion.ReadOnly = true;
			this.txtVersion.Size = new System.Drawing.Size(120, 20);
			this.txtVersion.TabIndex = 2;
			//
			// lblBuilddate
			//
			this.lblBuilddate.Location = new System.Drawing.Point(12, 64);
			this.lblBuilddate.Name = "lblBuilddate";
			this.lblBuilddate.Size = new System.Drawing.Size(90, 16);
			this.lblBuilddate.TabIndex = 3;
			//
			// txtBuilddate
			//
			this.txtBuilddate.BackColor = System.Drawing.SystemColors.Control;
			this.txtBuilddate.Location = new System.Drawing.Point(112, 62);
			this.txtBuilddate.Name = "txtBuilddate";
			this.txtBuilddate.ReadOnly = true;
			this.txtBuilddate.Size = new System.Drawing.Size(120, 20);
			this.txtBuilddate.TabIndex = 4;
			//
			// ctrlAddinIOLinkScanAbout
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.txtVersion);
			this.Controls.Add(this.lblBuilddate);
			this.Controls.Add(this.txtBuilddate);
			this.Name = "ctrlAddinIOLinkScanAbout";
			this.Size = new System.Drawing.Size(424, 94);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region PWBaseAddin.BaseControls.ctrlPWBaseAddinControl overrides

		protected override bool OnControlInitialise()
		{
			// SourceObject must be a clsPWAddin here, or the cast throws InvalidCastException.
			clsPWAddin addin = (clsPWAddin)this.SourceObject;

			// The labels go through GetLangText, so they follow the add-in's current language
			// number. The version and date boxes do not.
			lblTitle.Text = addin.GetLangText(enumLangId.LabelAddinName);
			lblVersion.Text = addin.GetLangText(enumLangId.LabelVersion);
			txtVersion.Text = Consts.CADDINVERSION;
			lblBuilddate.Text = addin.GetLangText(enumLangId.LabelBuilddate);
			// ToShortDateString formats with the current culture, so the shown text differs
			// between machines.
			txtBuilddate.Text = Consts.CADDINBUILDDATE.ToShortDateString();
			return true;
		}
		#endregion
	}
}
