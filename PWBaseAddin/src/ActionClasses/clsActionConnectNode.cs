/*
 * Connects one project node and finishes when the project reports the connection result.
 * DoStartAction fails on a missing node and succeeds at once if the node is already connected or
 * connecting. Otherwise it fetches the IPACTwareProject3 project, subscribes this object as an
 * event sink and calls ConnectNode with the node id, false and the verbose flag. OnConnectNode
 * reacts only to this node's id, unsubscribes, sets the final state and nulls m_Project. Dispose
 * therefore unsubscribes only while a connection is still pending.
 */
using PWID;
using PWBaseAddin;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.ActionClasses
{
    /// <summary>
    /// Connects a project node. It finishes immediately if the node is already connected or
    /// connecting, and otherwise waits for OnConnectNode.
    /// </summary>
    public class clsActionConnectNode : clsBaseAction,
                                        IPACTwareProjectEvents3
    {
        /// <summary>
        /// Node to connect. Its OnlineState decides the early success, and its id is matched in
        /// OnConnectNode.
        /// </summary>
        private PWID.IPACTwareProjectNode m_Node;
        /// <summary>
        /// Held only while waiting for OnConnectNode; nulled by the callback, by a failed start or
        /// by Dispose.
        /// </summary>
        private PWID.IPACTwareProject3 m_Project;
        /// <summary>
        /// Passed through to ConnectNode. The two-argument constructor sets it to true.
        /// </summary>
        private bool m_Verbose = true;
        /// <summary>
        /// verbose is forwarded as the third argument of ConnectNode.
        /// </summary>
        public clsActionConnectNode(clsPWBaseAddin addin,
                                    PWID.IPACTwareProjectNode node, bool verbose)
                                   : base(addin)
        {
            m_Node = node;
            m_Verbose = verbose;
        }

        public clsActionConnectNode(clsPWBaseAddin addin,
                                    PWID.IPACTwareProjectNode node)
                                    : this(addin, node, true)
        {
        }

        protected override bool Dispose(bool disposing)
        {
            // The sink is removed only on explicit disposal, but the references are dropped either
            // way.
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
            // With no node there is nothing to connect, so the action fails before the kernel is
            // queried.
            if (m_Node == null)
            {
                SetErrorText("No project node defined");
                SetState(enumActionState.DONEERROR);
                ret = false;
            }

            if (ret == true)
            {
                // A node that is already connected or connecting counts as success, and no request
                // is issued.
                if ((m_Node.OnlineState == PWID.PACTwareEnumNodeOnlineState.POS_CONNECTED) ||
                    (m_Node.OnlineState == PWID.PACTwareEnumNodeOnlineState.POS_CONNECTING))
                {
                    SetState(enumActionState.DONESUCCESS);
                    ret = false;
                }
            }
            if (ret == true)
            {
                // Both kernels are checked before Project() is called. A project without
                // IPACTwareProject3 becomes null through the cast and gives the same error.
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
                // The sink is subscribed before ConnectNode so that a completion raised during the
                // call is still received.
                m_Project.AddEventSink3(this);
                // ConnectNode is reached through IPACTwareProject4, so the cast throws if the
                // project only implements the earlier interface.
                if (((PWID.IPACTwareProject4)m_Project).ConnectNode(m_Node.id, false, m_Verbose) == false)
                {
                    // OnConnectNode may already have unsubscribed and nulled m_Project during the
                    // call. Nulling it here as well keeps Dispose from removing the sink again.
                    if (m_Project != null)
                    {
                        m_Project.RemoveEventSink3(this);
                        m_Project = null;
                    }
                    // An error already reported by a callback during the call is kept rather than
                    // overwritten.
                    if (this.State != enumActionState.DONEERROR)
                    {
                        SetErrorText("ConnectNode returned false");
                        SetState(enumActionState.DONEERROR);
                    }
                    ret = false;
                }
            }
        }
        #region IPACTwareProjectEvents3 Member

        /// <summary>
        /// Only the event for this action's node completes it. Events for other nodes are ignored.
        /// </summary>
        void PWID.IPACTwareProjectEvents3.OnConnectNode(string id, bool success)
        {
            if (m_Node.id == id)
            {
                // The sink is removed before the state changes, so later connect events cannot
                // complete this action twice.
                m_Project.RemoveEventSink3(this);
                if (success == true)
                {
                    SetState(enumActionState.DONESUCCESS);
                }
                else
                {
                    SetErrorText("OnConnectNode returned false");
                    SetState(enumActionState.DONEERROR);
                }
                // Nulling the project marks that no subscription is left for Dispose to remove.
                m_Project = null;
            }
        }

        void PWID.IPACTwareProjectEvents3.OnAddProjectNode(string refid, string id, bool success)
        {
        }

        /// <summary>
        /// Every validation callback returns true, and the other events are left empty.
        /// </summary>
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

        void PWID.IPACTwareProjectEvents3.OnUploadNode(string id, bool success)
        {
        }

        bool PWID.IPACTwareProjectEvents3.RemoveProjectNodeValid(string refid, string id)
        {
            return true;
        }

        #endregion
    }
}
