/*
 * Creates a new project through the kernel's IPACTwareAction interface and finishes only when the
 * kernel raises OnNewProject. DoStartAction registers this object as event sink before calling
 * NewProject. The event handler then removes the sink, clears m_PWAction and sets the final state.
 * A null m_PWAction after NewProject returns therefore means the event has already ended the
 * action. The interface's other events are ignored.
 */
using PWID;
using PWBaseAddin;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.ActionClasses
{
    /// <summary>
    /// Creates a new project. It completes when OnNewProject is raised.
    /// </summary>
    public class clsActionNewProject : clsBaseAction,
                                       IPACTwareActionEvents
    {
        private PWID.IPACTwareAction m_PWAction;

        public clsActionNewProject(clsPWBaseAddin addin)
                                   : base(addin)
        {
        }

        /// <summary>
        /// The sink is still registered only if OnNewProject never arrived, so disposing detaches
        /// it here.
        /// </summary>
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
            if (ret == true)
            {
                if (Addin.UIKernel != null)
                {
                    // The as cast gives null when the kernel lacks IPACTwareAction. A missing
                    // UIKernel also leaves the field null, and both cases lead to the error branch
                    // below.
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
                // The sink is registered before NewProject, so an OnNewProject raised during the
                // call is still received.
                m_PWAction.AddEventSink(this);
                // PSM_ASKFORUSER lets the user decide whether the current project is saved first.
                if (m_PWAction.NewProject("", PWID.PACTwareEnumSaveMode.PSM_ASKFORUSER) == false)
                {
                    // If OnNewProject already ran during the call, it has nulled m_PWAction and
                    // set the final state, so the failure is not reported a second time.
                    if (m_PWAction != null)
                    {
                        SetErrorText("NewProject returned false");
                        SetState(enumActionState.DONEERROR);
                    }
                    ret = false;
                }
                // After a failed call no event will end the action, so the sink is removed here
                // unless OnNewProject has already removed it.
                if ((ret == false) && (m_PWAction != null))
                {
                    m_PWAction.RemoveEventSink(this);
                }
            }
        }

        #region IPACTwareActionEvents Member

        void PWID.IPACTwareActionEvents.OnNewProject(bool success)
        {
            // Detaching and clearing the field come before SetState, so observers of the final
            // state see the action already detached.
            m_PWAction.RemoveEventSink(this);
            m_PWAction = null;

            if (success == true)
            {
                SetState(enumActionState.DONESUCCESS);
            }
            else
            {
                SetErrorText("OnNewProject returned false");
                SetState(enumActionState.DONEERROR);
            }
        }

        void PWID.IPACTwareActionEvents.OnOpenProject(bool success)
        {
        }

        void PWID.IPACTwareActionEvents.OnChangeState(string id, bool state)
        {
        }

        void PWID.IPACTwareActionEvents.OnSaveProject()
        {
        }

        void PWID.IPACTwareActionEvents.OnScanDeviceCatalgue(bool success)
        {
        }

        /// <summary>
        /// The catalogue scan is always reported as valid.
        /// </summary>
        bool PWID.IPACTwareActionEvents.ScanDeviceCatalogueValid()
        {
            return true;
        }

        #endregion
    }
}
