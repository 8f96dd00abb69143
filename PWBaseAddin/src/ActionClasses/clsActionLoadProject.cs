/*
 * Opens a PACTware project file as an asynchronous action and turns the kernel's callback into the
 * action's final state. DoStartAction checks that the file exists, gets the action interface from
 * the UI kernel, registers itself as event sink and calls OpenProject. The result of a started
 * open arrives through OnOpenProject, which unregisters the sink, clears m_PWAction and sets the
 * state. Failures before or during the call unregister at once, and Dispose removes a sink that is
 * still registered.
 */
using PWID;
using PWBaseAddin;
using PWBaseAddin.BaseClasses;
using System.IO;
namespace PWBaseAddin.ActionClasses
{
    public class clsActionLoadProject : clsBaseAction,
                                       IPACTwareActionEvents
    {
        /// <summary>
        /// Kernel action interface, held only while this object is registered as its event sink, so
        /// later code reads null as already finished or never started.
        /// </summary>
        private PWID.IPACTwareAction m_PWAction;
        private string m_ProjectName = "";
        public clsActionLoadProject(clsPWBaseAddin addin, string projectname)
                                   : base(addin)
        {
            m_ProjectName = projectname;
        }

        protected override bool Dispose(bool disposing)
        {
            if ((disposing == true) && (m_PWAction != null))
            {
                m_PWAction.RemoveEventSink(this);
            }

            m_PWAction = null;
            return base.Dispose(disposing);
        }
        protected override void DoStartAction()
        {
            bool ret = true;
            // A missing file ends the action here with DONEERROR, before any kernel interface is
            // touched.
            if (File.Exists(m_ProjectName) == false)
            {
                SetErrorText("Project does not exist!");
                SetState(enumActionState.DONEERROR);
                ret = false;
            }
            if (ret == true)
            {
                if (Addin.UIKernel != null)
                {
                    m_PWAction = Addin.UIKernel.PACTwareKernel() as PWID.IPACTwareAction;
                }
                if (m_PWAction == null)
                {
                    SetErrorText("PACTwareAction interface not found");
                    SetState(enumActionState.DONEERROR);
                    ret = false;
                }
            }
            if (ret == true)
            {
                m_PWAction.AddEventSink(this);
                if (m_PWAction.OpenProject(m_ProjectName,
                                           PWID.PACTwareEnumSaveMode.PSM_NOTSAVE) == false)
                {
                    // If OnOpenProject already ran during the call, it has nulled m_PWAction and
                    // set the final state, so the failure is not reported a second time.
                    if (m_PWAction != null)
                    {
                        SetErrorText("OpenProject returned false");
                        SetState(enumActionState.DONEERROR);
                    }
                    ret = false;
                }
                // Only a failed call unregisters here, because on success the sink must stay
                // registered until OnOpenProject delivers the result; a null m_PWAction means the
                // callback already unregistered it.
                if ((ret == false) && (m_PWAction != null))
                {
                    m_PWAction.RemoveEventSink(this);
                }
            }
        }

        #region IPACTwareActionEvents Member

        void PWID.IPACTwareActionEvents.OnOpenProject(bool success)
        {
            // Unregistering and clearing m_PWAction before setting the state makes Dispose skip a
            // second RemoveEventSink and tells DoStartAction that the result is already reported.
            m_PWAction.RemoveEventSink(this);
            m_PWAction = null;

            if (success == true)
            {
                SetState(enumActionState.DONESUCCESS);
            }
            else
            {
                SetErrorText("OnOpenProject returned false");
                SetState(enumActionState.DONEERROR);
            }
        }

        void PWID.IPACTwareActionEvents.OnChangeState(string id, bool state)
        {
        }

        void PWID.IPACTwareActionEvents.OnNewProject(bool success)
        {
        }

        void PWID.IPACTwareActionEvents.OnSaveProject()
        {
        }

        void PWID.IPACTwareActionEvents.OnScanDeviceCatalgue(bool success)
        {
        }

        bool PWID.IPACTwareActionEvents.ScanDeviceCatalogueValid()
        {
            return true;
        }

        #endregion
    }
}
