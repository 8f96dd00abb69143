/*
 * Creates a project device from a catalogue node and finishes when the project reports the
 * addition. DoStartAction checks the catalogue node and fetches the IPACTwareProject3 project from
 * the kernel. It subscribes this object as an event sink and calls AddProjectNode with a fresh
 * reference id. OnAddProjectNode matches that id, unsubscribes, looks up the created node and sets
 * the final state. m_Project is shared by the start and the callback, and the callback nulls it,
 * so Dispose unsubscribes only while an addition is still pending. The other event members are
 * empty or return true.
 */
using System;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.ActionClasses
{
    /// <summary>
    /// Adds a device from a catalogue node under an optional parent. On success the created node is
    /// exposed through NewDevice.
    /// </summary>
    public class clsActionAddDevice : clsBaseAction,
                                      PWID.IPACTwareProjectEvents3
    {
        /// <summary>
        /// Parent under which the device is added; null adds it with an empty parent id.
        /// </summary>
        private PWID.IPACTwareProjectNode m_Parent;
        /// <summary>
        /// Reference id of the pending request, set in DoStartAction and compared in
        /// OnAddProjectNode.
        /// </summary>
        private string m_RefId = "";
        /// <summary>
        /// Backing field of NewDevice, set only in OnAddProjectNode.
        /// </summary>
        private PWID.IPACTwareProjectNode m_NewDevice;
        private PWID.IPACTwareCatalogueNode m_CatalogueNode;
        /// <summary>
        /// Non-null only while the sink may still be subscribed; nulled by OnAddProjectNode or
        /// Dispose.
        /// </summary>
        private PWID.IPACTwareProject3 m_Project;
        public clsActionAddDevice(clsPWBaseAddin addin,
                                  PWID.IPACTwareProjectNode parent,
                                  PWID.IPACTwareCatalogueNode cataloguenode)
                                  : base(addin)
        {
            m_Parent = parent;
            m_CatalogueNode = cataloguenode;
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
            m_Parent = null;
            m_CatalogueNode = null;
            m_NewDevice = null;
            return base.Dispose(disposing);
        }

        /// <summary>
        /// Null until the add completes successfully.
        /// </summary>
        public PWID.IPACTwareProjectNode NewDevice
        {
            get
            {
                return m_NewDevice;
            }
        }

        protected override void DoStartAction()
        {
            bool ret = true;
            if (m_CatalogueNode == null)
            {
                SetErrorText("No catalogue node defined");
                SetState(enumActionState.DONEERROR);
                ret = false;
            }
            if (ret == true)
            {
                // Both the UI kernel and the PACTware kernel are checked before Project() is
                // called. A project that lacks IPACTwareProject3 becomes null through the cast and
                // gives the same error.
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
                string parentid = "";
                // A null parent gives an empty parent id.
                if (m_Parent != null)
                {
                    parentid = m_Parent.id;
                }
                // A fresh reference id lets OnAddProjectNode pick out the completion of this
                // request among other additions, for example
                // "{3F2504E0-4F89-11D3-9A0C-0305E82C3301}".
                m_RefId = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
                // The sink is subscribed before AddProjectNode so that a completion raised during
                // the call is still received.
                m_Project.AddEventSink3(this);
                if (m_Project.AddProjectNode(parentid, "", m_CatalogueNode.id, m_RefId) == false)
                {
                    // The callback may already have nulled m_Project during the call.
                    if (m_Project != null)
                    {
                        m_Project.RemoveEventSink3(this);
                    }
                    // The error is set only while still ACTIVE, so a final state already set by
                    // the callback is not overwritten.
                    if (this.State == enumActionState.ACTIVE)
                    {
                        SetErrorText("AddProjectNode returned false");
                        SetState(enumActionState.DONEERROR);
                    }
                }
            }
        }
        #region IPACTwareProjectEvents3 Member

        void PWID.IPACTwareProjectEvents3.OnAddProjectNode(string refid, string id, bool success)
        {
            // Completions of other additions carry a different reference id and are ignored.
            if (m_RefId == refid)
            {
                // The sink is removed first so that no further addition events reach this action
                // once it finishes.
                m_Project.RemoveEventSink3(this);
                if (success == true)
                {
                    // The event only supplies an id, so the node object is looked up. A failed
                    // lookup is still reported as an error.
                    m_NewDevice = m_Project.GetProjectNode(id);
                    if (m_NewDevice == null)
                    {
                        SetErrorText("New device not found");
                        SetState(enumActionState.DONEERROR);
                    }
                    else
                    {
                        SetState(enumActionState.DONESUCCESS);
                    }
                }
                else
                {
                    SetErrorText("OnAddProjectNode returned false");
                    SetState(enumActionState.DONEERROR);
                }

                // Nulling the project here keeps Dispose and DoStartAction from removing the sink
                // a second time.
                m_Project = null;
            }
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

        void PWID.IPACTwareProjectEvents3.OnConnectNode(string id, bool success)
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
