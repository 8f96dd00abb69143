/*
 * Creates a new PACTware project asynchronously through the kernel's IPACTwareAction interface.
 * DoStartAction gets that interface from the UI kernel and begins the new project with a braced
 * upper-case GUID and the chosen save mode. The Action_NewProject callback ends the call and sets
 * the final state, and m_PWAction carries the interface between the two calls.
 */
using System;
using PWBaseAddin.BaseClasses;
using PWID;
using TeldaRo.Classes.General;

namespace TeldaRo.Classes.Actions
{
    public class clsActionNewProject : clsBaseAction
    {
        private PWID.IPACTwareAction m_PWAction = null;

        /// <summary>
        /// Default used by the one-argument constructor; the other constructor replaces it.
        /// </summary>
        private PACTwareEnumSaveMode m_SaveMode = PACTwareEnumSaveMode.saveOpenedProject;


        public clsActionNewProject(clsPWBaseAddin addin)
            : base(addin)
        {
        }

        public clsActionNewProject(clsPWBaseAddin addin, PACTwareEnumSaveMode savemode)
            : this(addin)
        {
            m_SaveMode = savemode;
        }

        protected override bool Dispose(bool disposing)
        {
            m_PWAction = null;

            return base.Dispose(disposing);
        }

        /// <summary>
        /// Fails immediately with DONEERROR when the UI kernel or its IPACTwareAction interface is
        /// missing.
        /// </summary>
        protected override void DoStartAction()
        {
            // Allow to call this action on every node
            //
            bool bok = true;

            if (bok)
            {
                if (Addin.UIKernel != null)
                {
                    m_PWAction = Addin.UIKernel.PACTwareKernel() as PWID.IPACTwareAction;
                }

                if (m_PWAction == null)
                {
                    SetErrorText("PACTwareAction interface not found");
                    SetState(enumActionState.DONEERROR);
                    bok = false;
                }
            }

            if (bok)
            {
                // A null IAsyncResult counts as failure. Otherwise Action_NewProject receives the
                // result when the call finishes.
                if (m_PWAction.BeginNewProject(
                    "{" + System.Guid.NewGuid().ToString().ToUpper() + "}",
                    "", m_SaveMode, Action_NewProject, null) == null)
                {
                    SetErrorText("NewProject returned false");
                    SetState(enumActionState.DONEERROR);
                    bok = false;
                }
            }

        }


        private void Action_NewProject(IAsyncResult result)
        {
            // The field is copied and cleared first, so the interface is dropped and a repeated
            // callback finds null and does nothing.
            PWID.IPACTwareAction pwaction = m_PWAction;

            m_PWAction = null;

            if (pwaction != null)
            {
                // Any exception from EndNewProject becomes the error text and ends the action with
                // DONEERROR.
                try
                {
                    bool bok = pwaction.EndNewProject(result);

                    if (bok)
                    {
                        SetState(enumActionState.DONESUCCESS);
                    }
                    else
                    {
                        SetErrorText("OnNewProject returned false");
                        SetState(enumActionState.DONEERROR);
                    }
                }
                catch (Exception ex)
                {
                    SetErrorText(ex.Message);
                    SetState(enumActionState.DONEERROR);
                }
            }
        }

    }
}
