using System;
using System.Runtime.CompilerServices;
using PWID;

namespace PWBaseAddin.BaseClasses
{
	/// <summary>
	/// Base Action class is the basic class to build own page view action in PACTware
	/// if your PWBaseAddin.BaseClasses.clsPWBaseAddin.Unload() method is called, it's required to call
	/// CancelAction(). Use SetState to set the right action state. Use SetErrorText to display the last occurs error.
	/// </summary>
	public abstract class clsBaseAction : clsPWBaseClass
	{
		private enumActionState m_State;
		private string			m_ErrorStr = "";
		private object			m_LockObject = new object();
		private clsPWBaseAddin	m_Addin;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="addin">Is the Addin class object</param>
		public clsBaseAction(PWBaseAddin.BaseClasses.clsPWBaseAddin addin)
		{
			m_Addin = addin;
		}

		/// <summary>
		/// Overwrite Dispose to implement your own 'Dispose' methode
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			// Clearing StateChanged lets subscribers go, so they are not kept alive by this
			// action.
			m_Addin = null;
			StateChanged = null;
			return base.Dispose(disposing);
		}

		/// <summary>
		/// Start the action
		/// </summary>
		/// <returns>true = Action has been started</returns>
		public bool StartAction()
		{
			bool bret = false;
			
			// The state moves to ACTIVE when the run is queued, so a second call queues nothing.
			if (m_State == enumActionState.INITIALIZED)
			{
				// m_Addin is null after Dispose, so this needs an undisposed action.
				IPACTwareGUIThreadInvoker ThreadInvoke = m_Addin.UIKernel as IPACTwareGUIThreadInvoker;
				if (ThreadInvoke != null)
				{
					bret = true;
					SetState(enumActionState.ACTIVE);
					// BeginInvoke only queues the work, so true means the action is queued on the
					// host's interface thread, not finished.
					ThreadInvoke.BeginInvoke(new InvokeDelegate(DoStartAction));
				}
				else
				{
					// Without an invoker, false is returned and ErrorText is set. State is left as
					// it was.
					SetErrorText("IPACTwareGUIThreadInvoker not available!");
				}
			}
			return bret;
		}

		/// <summary>
		/// Cancel the actual action
		/// This methode is required if the PWBaseAddin.BaseClasses.clsPWBaseAddin.Unload() methode is called.
		/// If your process uses threads you have to end this threads immediately!
		/// </summary>
		/// <returns>true Action was interrupted</returns>
		public virtual bool CancelAction()
		{
			return false;
		}

		/// <summary>
		/// Gets the Addin object
		/// </summary>
		public clsPWBaseAddin Addin
		{
			get { return m_Addin;  }
		}

		/// <summary>
		/// Gets the actual action state
		/// </summary>
		public enumActionState State
		{
			get { return m_State; }
		}

		/// <summary>
		/// Gets the actual error text
		/// </summary>
		public string ErrorText
		{
			get { return m_ErrorStr; }
		}

		/// <summary>
		/// Call this methode if you have to set the state of the action
		/// </summary>
		/// <param name="state">Is the new state of the action</param>
		protected void SetState(enumActionState state)
		{
			lock(m_LockObject)
			{
				m_State = state;
			}
			// raise event
			if (StateChanged != null)
			{
				StateChanged(this, m_State);
			}
		}

		/// <summary>
		/// Call this methode before the page is ended or a given error rises.
		/// </summary>
		/// <param name="errorstr"></param>
		protected void SetErrorText(string errorstr)
		{
			m_ErrorStr = errorstr;
		}

		private delegate void InvokeDelegate();

		/// <summary>
		/// Template of the doing methode
		/// </summary>
		protected abstract void DoStartAction();

		/// <summary>
		/// Template for the event delegate
		/// </summary>
		/// <param name="sender">Is the sender object</param>
		/// <param name="newstate">Is the new state</param>
		public delegate void DelgateStateChangedEvent(object sender, enumActionState newstate);

		/// <summary>
		/// Event handler for the state changed event
		/// </summary>
		public event DelgateStateChangedEvent StateChanged;
	}
}
