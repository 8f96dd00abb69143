/*
 * Shows an add-in's window through the UI kernel as a one-step action that finishes inside
 * DoStartAction. The add-in is passed either directly or by id, in which case the second
 * constructor looks it up in the UI kernel's add-in collection. DoStartAction then calls
 * ShowModalWindow or ShowWindow and treats a non-empty window id as success.
 */
using PWID;
using PWBaseAddin;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.ActionClasses
{
    public class clsActionOpenAddinUI : clsBaseAction
    {
        private PWID.IPACTwareAddinKernel m_UiAddin;
        private PWID.PACTwareEnumUserinterfaceType m_Typ;
        private bool m_Modal;
        private string m_TypInfo = "";
        public clsActionOpenAddinUI(clsPWBaseAddin addin,
                                    PWID.IPACTwareAddinKernel uiaddin,
                                    PWID.PACTwareEnumUserinterfaceType typ,
                                    string typinfo,
                                    bool modal)
                                    : base(addin)
        {
            m_UiAddin = uiaddin;
            m_Typ = typ;
            m_TypInfo = typinfo;
            m_Modal = modal;
        }

        public clsActionOpenAddinUI(clsPWBaseAddin addin,
                                    string addinid,
                                    PWID.PACTwareEnumUserinterfaceType typ,
                                    string typinfo,
                                    bool modal)
                                    : base(addin)
        {
            // If the UI kernel is not an add-in collection, or the item found is not an add-in
            // kernel, m_UiAddin stays null and DoStartAction later fails with "No addin defined".
            IPACTwareAddinCollection col=Addin.UIKernel as IPACTwareAddinCollection;
            if (col != null)
            {
                m_UiAddin = col.Item(addinid) as PWID.IPACTwareAddinKernel;
            }
            m_Typ = typ;
            m_TypInfo = typinfo;
            m_Modal = modal;
        }

        protected override bool Dispose(bool disposing)
        {
            m_UiAddin = null;
            return base.Dispose(disposing);
        }
        protected override void DoStartAction()
        {
            bool ret = true;
            if (m_UiAddin == null)
            {
                SetErrorText("No addin defined");
                SetState(enumActionState.DONEERROR);
                ret = false;
            }

            if (ret == true)
            {
                if (Addin.UIKernel != null)
                {
                    string winid = "";
                    // The modal flag chosen at construction decides which kernel call opens the
                    // window.
                    if (m_Modal == true)
                    {
                        winid = Addin.UIKernel.ShowModalWindow(m_UiAddin, m_Typ, m_TypInfo);
                    }
                    else
                    {
                        winid = Addin.UIKernel.ShowWindow(m_UiAddin, m_Typ, m_TypInfo);
                    }
                    // An empty id counts as failure; no event sink is involved, so the state is
                    // final when this method returns.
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
