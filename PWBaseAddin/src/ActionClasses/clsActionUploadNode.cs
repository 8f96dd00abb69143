/*
 * Uploads one project node as an asynchronous action that completes when the project reports the
 * upload of that node. DoStartAction rejects a missing node or one whose online state is not
 * connected or not supported, fetches the IPACTwareProject3 interface from the kernel's project,
 * registers itself as event sink and calls UploadNode with the node id. OnUploadNode then
 * unregisters the sink, sets the final state and clears m_Project. Dispose unregisters a sink that
 * is still held.
 */
using PWID;
using PWBaseAddin;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.ActionClasses
{
    public class clsActionUploadNode : clsBaseAction,
                                       IPACTwareProjectEvents3
    {
        private PWID.IPACTwareProjectNode m_Node;
        /// <summary>
        /// Project interface kept while this object is registered on it, so the callback and
        /// Dispose can unregister the same sink.
        /// </summary>
        private PWID.IPACTwareProject3 m_Project;
        public clsActionUploadNode(clsPWBaseAddin addin,
                                   PWID.IPACTwareProjectNode node)
                                   : base(addin)
        {
            m_Node = node;
        }

        protected override bool Dispose(bool disposing)
        {
            if ((disposing == true) && (m_Project != null))
            {
                m_Project.RemoveEventSink3(this);
            }

            m_Project = null;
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

            // check connenction

            if (ret == true)
            {
                // Both POS_NOCONNECTED and POS_NOTSUPPORTED end the action with "No Connection";
                // every other online state may attempt the upload.
                if ((m_Node.OnlineState == PWID.PACTwareEnumNodeOnlineState.POS_NOCONNECTED) ||
                    (m_Node.OnlineState == PWID.PACTwareEnumNodeOnlineState.POS_NOTSUPPORTED))
                {
                    SetErrorText("No Connection");
                    SetState(enumActionState.DONEERROR);
                    ret = false;
                }
            }

            if (ret == true)
            {
                // Both the UI kernel and its PACTware kernel must exist; a project that does not
                // implement IPACTwareProject3 also leaves m_Project null and fails.
                if ((Addin.UIKernel != null) &&
                    (Addin.UIKernel.PACTwareKernel() != null))
                {
                    m_Project = Addin.UIKernel.PACTwareKernel().Project() as PWID.IPACTwareProject3;
                }
                if (m_Project == null)
                {
                    SetErrorText("PACTware Project collection not found");
                    SetState(enumActionState.DONEERROR);
                    ret = false;
                }
            }

            if (ret == true)
            {
                // The sink is added before UploadNode so a completion raised during the call is
                // not missed; on a false return it is removed again so no later callback
                // overwrites the error state.
                m_Project.AddEventSink3(this);
                if (m_Project.UploadNode(m_Node.id, false) == false)
                {
                    SetErrorText("UploadNode returned false");
                    SetState(enumActionState.DONEERROR);
                    ret = false;
                }
                if (ret == false)
                {
                    m_Project.RemoveEventSink3(this);
                }
            }
        }
        #region IPACTwareProjectEvents3 Member

        void PWID.IPACTwareProjectEvents3.OnUploadNode(string id, bool success)
        {
            // Events carry a node id; results for other nodes are ignored and the sink stays
            // registered until this node's result arrives.
            if (m_Node.id == id)
            {
                m_Project.RemoveEventSink3(this);
                if (success == true)
                {
                    SetState(enumActionState.DONESUCCESS);
                }
                else
                {
                    SetErrorText("OnUploadNode returned false");
                    SetState(enumActionState.DONEERROR);
                }
                // Clearing m_Project after unregistering keeps Dispose from calling
                // RemoveEventSink3 a second time.
                m_Project = null;
            }
        }

        void PWID.IPACTwareProjectEvents3.OnConnectNode(string id, bool success)
        {
        }

        void PWID.IPACTwareProjectEvents3.OnAddProjectNode(string refid, string id, bool success)
        {
        }

        bool PWID.IPACTwareProjectEvents3.AddProjectNodeValid(string refid, string parentid, string catalogueid)
        {
            return true;
        }

        bool PWID.IPACTwareProjectEvents3.DisconnectNodeValid(string id)
        {
            return true;
        }

        void PWID.IPACTwareProjectEvents3.OnChanged(bool changed)
        {
        }

        void PWID.IPACTwareProjectEvents3.OnDisconnectNode(string id, bool success)
        {
        }

        void PWID.IPACTwareProjectEvents3.OnDownloadNode(string id, bool success)
        {
        }

        void PWID.IPACTwareProjectEvents3.OnMoveProjectNode(string id, string newparentid, string oldparentid, bool success)
        {
        }

        void PWID.IPACTwareProjectEvents3.OnProjectNameChanged(string name)
        {
        }

        void PWID.IPACTwareProjectEvents3.OnRemoveProjectNode(string refid, string id, bool success)
        {
        }

        void PWID.IPACTwareProjectEvents3.OnSaveProjectNode(string id, bool success)
        {
        }

        bool PWID.IPACTwareProjectEvents3.RemoveProjectNodeValid(string refid, string id)
        {
            return true;
        }

        #endregion
    }
}
