using System;
using System.Windows.Forms;
using PWID;
using TeldaRo.Classes;
using TeldaRo.Classes.General;

namespace TeldaRo
{
	/// <summary>
	/// The connection wizard's window: runs clsStateMachine for the USB master found in the catalogue
	/// and shows its progress texts.
	/// </summary>
	public class ctrlAddinIOLinkScan : PWBaseAddin.BaseControls.ctrlPWBaseAddinControl
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label lblState1;
		private System.Windows.Forms.Label lblState2;
		private clsStateMachine m_StateMachine;

		public ctrlAddinIOLinkScan()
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
			this.lblState1 = new System.Windows.Forms.Label();
			this.lblState2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// lblState1
			//
			this.lblState1.Location = new System.Drawing.Point(12, 12);
			this.lblState1.Name = "lblState1";
			this.lblState1.Size = new System.Drawing.Size(400, 36);
			this.lblState1.TabIndex = 0;
			//
			// lblState2
			//
			this.lblState2.Location = new System.Drawing.Point(12, 52);
			this.lblState2.Name = "lblState2";
			this.lblState2.Size = new System.Drawing.Size(400, 36);
			this.lblState2.TabIndex = 1;
			//
			// ctrlAddinIOLinkScan
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.lblState1);
			this.Controls.Add(this.lblState2);
			this.Name = "ctrlAddinIOLinkScan";
			this.Size = new System.Drawing.Size(424, 100);
			this.ResumeLayout(false);

		}
		#endregion

		#region PWBaseAddin.BaseControls.ctrlPWBaseAddinControl overrides

		/// <summary>
		/// The IO-Link USB Master 2.0 is used when the catalogue holds it, the UC-PROG-IR-USB otherwise.
		/// </summary>
		protected override bool OnControlInitialise()
		{
			clsPWAddin addin = (clsPWAddin)this.SourceObject;
			string dtmclass = clsStateMachine.CIRDA_DTMCLASS;
			string dtmname = clsStateMachine.CIRDA_DTMNAME;

			this.Caption = addin.GetLangText(enumLangId.LabelProgressTitle);
			foreach (IPACTwareCatalogueNode node in addin.GetDeviceCatalogueCollection())
			{
				if ((node.ProgId == clsStateMachine.CIOLINK_DTMCLASS) && (node.Name == clsStateMachine.CIOLINK_DTMNAME))
				{
					dtmclass = clsStateMachine.CIOLINK_DTMCLASS;
					dtmname = clsStateMachine.CIOLINK_DTMNAME;
					break;
				}
			}
			m_StateMachine = new clsStateMachine(addin, dtmclass, dtmname, true);
			m_StateMachine.StateTextChanged += StateMachine_StateTextChanged;
			m_StateMachine.StateMachineFinished += StateMachine_StateMachineFinished;
			m_StateMachine.Start();
			return true;
		}
		#endregion

		private void StateMachine_StateTextChanged(object sender, clsEventArgs<string, string> e)
		{
			lblState1.Text = e.Parameter1;
			lblState2.Text = e.Parameter2;
		}

		/// <summary>
		/// An error text is shown in a message box; then the window closes.
		/// </summary>
		private void StateMachine_StateMachineFinished(object sender, clsEventArgs<string> e)
		{
			clsPWAddin addin = (clsPWAddin)this.SourceObject;

			if (e.Parameter != null)
			{
				addin.MessageBox(e.Parameter, addin.GetLangText(enumLangId.LabelProgressTitle), PACTwareEnumMessageTypes.EnumError);
			}
			((IPACTwareControl)this).Unload();
		}
	}
}
