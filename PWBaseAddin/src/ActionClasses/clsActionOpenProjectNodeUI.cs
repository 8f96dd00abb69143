/*
 * Opens a window for a project node through the UI kernel and finishes within DoStartAction. The
 * constructor stores the node, the interface type, the type info and the modal flag. DoStartAction
 * fails on a missing node, then calls ShowModalWindow or ShowWindow. It sets DONESUCCESS when the
 * returned window id is non-empty and DONEERROR when it is empty. No event sink is used, so
 * Dispose only drops the node reference.
 */
using PWID;
using PWBaseAddin;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.ActionClasses
{
    /// <summary>
    /// Opens a window for a project node, either modal or modeless, and finishes synchronously.
    /// </summary>
    public class clsActionOpenProjectNodeUI : clsBaseAction
    {
        /// <summary>
        /// Node whose window is shown; null makes the start fail with "No project node defined".
        /// </summary>
        private PWID.IPACTwareProjectNode m_Node;
        private PWID.PACTwareEnumUserinterfaceType m_Typ;
        private bool m_Modal;
        /// <summary>
        /// Passed unchanged as the third argument of ShowWindow or ShowModalWindow.
        /// </summary>
        private string m_TypInfo = "";
        public clsActionOpenProjectNodeUI(clsPWBaseAddin addin,
                                    PWID.IPACTwareProjectNode node,
                                    PWID.PACTwareEnumUserinterfaceType typ,
                                    string typinfo,
                                    bool modal)
                                    : base(addin)
        {
            m_Node = node;
            m_Typ = typ;
            m_TypInfo = typinfo;
            m_Modal = modal;
        }

        protected override bool Dispose(bool disposing)
        {
            m_Node = null;
            return base.Dispose(disposing);
        }
        protected override void DoStartAction()
        {
            bool ret = true;
            if (m_Node == null)
            {
                SetErrorText("No project node defined");
                SetState(enumActionState.DONEERROR);
                ret = false;
            }
            if (ret == true)
            {
                // With no UIKernel the state is never changed here.
                if (Addin.UIKernel != null)
                {
                    string winid = "";
                    // Both calls get the same three arguments; only m_Modal decides which one is
                    // used.
                    if (m_Modal == true)
                    {
                        winid = Addin.UIKernel.ShowModalWindow(m_Node, m_Typ, m_TypInfo);
                    }
                    else
                    {
                        winid = Addin.UIKernel.ShowWindow(m_Node, m_Typ, m_TypInfo);
                    }
                    // An empty window id is taken to mean the window was not created.
                    if (winid != "")
                    {
                        SetState(enumActionState.DONESUCCESS);
                        return;
                    }
                    else
                    {
                        SetErrorText("Window Creation failed");
                        SetState(enumActionState.DONEERROR);
                        ret = false;
                    }
                }
                    
            }
        }
    }
}
