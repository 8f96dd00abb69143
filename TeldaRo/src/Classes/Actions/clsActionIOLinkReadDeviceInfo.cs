/*
 * Reads IO-Link identification data from a device through the FDT communication channel of a
 * project node's DTM. DoStartAction fetches the DTM, picks the first channel that supports
 * communication and sends a connect request with this object as the event sink. The connect
 * response yields a communication reference, and two read transactions follow: index 0 and index
 * 0x12. OnTransactionResponse stores the vendor and device ids and the product name. When no read
 * is pending, the action either disconnects, so that OnDisconnectResponse sets the final state, or
 * sets that state itself. Responses are matched against whichever invoke id the two id fields
 * currently hold.
 */
using System;
using System.Text;
using Jigfdt.Fdt100;
using System.Windows.Forms;
using PWBaseAddin.BaseClasses;
using PWID;
using TeldaRo.Classes.General;


namespace TeldaRo.Classes.Actions
{
    public class clsActionIOLinkReadDeviceInfo : clsActionReadDeviceInfo, IFdtCommunicationEvents
    {
        /// <summary>
        /// Byte offsets into the index 0 read data; the response must hold at least 12 bytes so
        /// that offset 11 is in range.
        /// </summary>
        private const byte CSUBINDEX_VENDOR_ID1 = 7;
        private const byte CSUBINDEX_VENDOR_ID2 = 8;
        private const byte CSUBINDEX_DEVICE_ID1 = 9;
        private const byte CSUBINDEX_DEVICE_ID2 = 10;
        private const byte CSUBINDEX_DEVICE_ID3 = 11;

        /// <summary>
        /// Set in DoStartAction from the node's object pointer; cleared on Dispose.
        /// </summary>
        private IDtm m_Dtm = null;
        /// <summary>
        /// The channel used for connect, read and disconnect requests; it is set before any
        /// communication reference can exist, so ReleaseCommunicationReference can use it.
        /// </summary>
        private IFdtCommunication m_Comm = null;

        /// <summary>
        /// Each successful read sets this and each failed one clears it; it ends true only if both
        /// reads succeed, because a failed read clears the other pending id and that read's later
        /// response is ignored.
        /// </summary>
        private bool m_VendorDataValid = false;

        /// <summary>
        /// Guards the two invoke ids shared by OnConnectResponse and OnTransactionResponse; a
        /// transaction response waits until both read ids have been assigned and sent.
        /// </summary>
        private object m_LockObject = new object();

        /// <summary>
        /// Invoke id of the pending connect, index 0 read or disconnect, in that order of use;
        /// empty means none of these is pending.
        /// </summary>
        private string m_CurrentInvokeId = "";
        /// <summary>
        /// Invoke id of the pending index 0x12 read; empty means it is not pending.
        /// </summary>
        private string m_CurrentInvokeId1 = "";

        /// <summary>
        /// Reference returned by the connect response; empty means there is no open connection.
        /// </summary>
        private string m_CommunicationReference = "";


        /// <summary>
        /// releasecommunicationref decides whether a disconnect follows the reads.
        /// </summary>
        public clsActionIOLinkReadDeviceInfo(clsPWBaseAddin addin, IPACTwareProjectNode commprojnode, bool releasecommunicationref)
            : base(addin, commprojnode, releasecommunicationref)
        {
        }

        protected override bool Dispose(bool disposing)
        {
            m_Dtm = null;

            return base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing without an open reference. Otherwise it sends a disconnect under a fresh
        /// invoke id, which OnDisconnectResponse matches, and clears the reference at once, so a
        /// second call sends nothing.
        /// </summary>
        public override void ReleaseCommunicationReference()
        {
            if (m_CommunicationReference != "")
            {
                m_CurrentInvokeId = clsToolFunctions.GetGuid();

                m_Comm.DisconnectRequest(m_CurrentInvokeId,
                    clsFdtIoLinkCommHelper.GetDisconnectRequest(m_CommunicationReference));

                m_CommunicationReference = "";
            }

        }

        /// <summary>
        /// Failures here only record error text; this method sets no state. On success, the outcome
        /// arrives later through OnConnectResponse.
        /// </summary>
        protected override void DoStartAction()
        {
            bool bok = false;

            // The object pointer taken here is released in the base class Dispose.
            IAsyncResult achld = CommProjNode.BeginGetObjectPointer(System.Guid.NewGuid().ToString(), null, null);

            if (achld != null)
            {
                m_Dtm = CommProjNode.EndGetObjectPointer(achld) as IDtm;
            }

            if (m_Dtm != null)
            {
                IDtmChannel idtmch = m_Dtm as IDtmChannel;

                if (idtmch != null)
                {
                    IFdtChannelCollection chcoll = clsFdtCall.GetChannels(CommProjNode, idtmch);

                    if (chcoll != null)
                    {
                        // Channels are indexed from 1 to Count; the loop stops at the first one
                        // that implements IFdtCommunication.
                        for (int cntch = 1; cntch <= chcoll.Count; cntch++)
                        {
                            IFdtChannel ifdtch = clsFdtCall.get_Item(CommProjNode, chcoll, cntch);

                            if (ifdtch != null)
                            {
                                m_Comm = ifdtch as IFdtCommunication;

                                if (m_Comm != null)
                                    break;
                            }
                        }

                        if (m_Comm != null)
                        {
                            // The node id serves as the system tag in the connect request.
                            string systag = CommProjNode.id;

                            m_CurrentInvokeId = clsToolFunctions.GetGuid();

                            // This object is passed as the event sink, and the answer comes back
                            // through OnConnectResponse under m_CurrentInvokeId.
                            bok = m_Comm.ConnectRequest(this, m_CurrentInvokeId,
                                clsFdtIoLinkCommHelper.CPROTID, clsFdtIoLinkCommHelper.GetConnectRequest(systag));

                            if (!bok)
                            {
                                SetErrorText("Error requesting communication reference");
                            }

                        }
                        else
                        {
                            SetErrorText("Error requesting DTM communication reference from channel");
                        }
                    }
                    else
                    {
                        SetErrorText("Error requesting DTM communication reference");
                    }
                }
                else
                {
                    SetErrorText("Error requesting DTM channel reference");
                }
            }
            else
            {
                SetErrorText("Error requesting DTM reference");
            }
        }


        /// <summary>
        /// Any abort ends the action with an error unless it is already disposed; the reference
        /// argument is not checked.
        /// </summary>
        void IFdtCommunicationEvents.OnAbort(string communicationReference)
        {
            if (!IsDisposed)
            {
                SetErrorText("Abort received");

                SetState(enumActionState.DONEERROR);
            }
        }

        /// <summary>
        /// Responses with any other invoke id are ignored.
        /// </summary>
        void IFdtCommunicationEvents.OnConnectResponse(string invokeId, string response)
        {
            if (invokeId == m_CurrentInvokeId)
            {
                string errortext = "";

                m_CommunicationReference = clsFdtIoLinkCommHelper.InterpretConnectResponse(response, out errortext);

                if (m_CommunicationReference != "")
                {
                    lock (m_LockObject)
                    {
                        // Both read ids are assigned before either request is sent, so a fast
                        // first response already sees the second read as pending.
                        m_CurrentInvokeId = clsToolFunctions.GetGuid();
                        m_CurrentInvokeId1 = clsToolFunctions.GetGuid();

                        // Index 0 is requested first; if sending it fails, index 0x12 is not
                        // requested. Either failure clears both ids.
                        if (!m_Comm.TransactionRequest(m_CurrentInvokeId,
                            clsFdtIoLinkCommHelper.MakeReadTransaction(m_CommunicationReference, 0)))
                        {
                            m_CurrentInvokeId = "";
                            m_CurrentInvokeId1 = "";

                            errortext = "Reading IO-Link Standard Index 0 failed.";
                        }
                        else if (!m_Comm.TransactionRequest(m_CurrentInvokeId1,
                            clsFdtIoLinkCommHelper.MakeReadTransaction(m_CommunicationReference, 0x12)))
                        {
                            m_CurrentInvokeId = "";
                            m_CurrentInvokeId1 = "";

                            errortext = "Reading IO-Link Standard Index 18 failed.";
                        }
                    }
                }

                // On error the state is set before the optional disconnect. The disconnect
                // response then leaves it alone, since OnDisconnectResponse only changes a state
                // below DONESUCCESS.
                if (errortext != "")
                {
                    SetErrorText(errortext);

                    SetState(enumActionState.DONEERROR);
                    if (ReleaseCommunicatonReference) ReleaseCommunicationReference();
                }
            }
        }

        /// <summary>
        /// Matches the id set by ReleaseCommunicationReference and takes the final state from
        /// m_VendorDataValid.
        /// </summary>
        void IFdtCommunicationEvents.OnDisconnectResponse(string invokeId, string response)
        {
            if (invokeId == m_CurrentInvokeId)
            {
                m_CurrentInvokeId = "";

                if (State < enumActionState.DONESUCCESS)
                {
                    SetState((m_VendorDataValid) ? enumActionState.DONESUCCESS : enumActionState.DONEERROR);
                }
            }
        }

        /// <summary>
        /// Example: if the index 0 response arrives first, m_CurrentInvokeId becomes empty but
        /// m_CurrentInvokeId1 is still pending, so nothing completes; the index 0x12 response then
        /// empties both ids and completes the action.
        /// </summary>
        void IFdtCommunicationEvents.OnTransactionResponse(string invokeId, string response)
        {
            string errortext = "";
            bool bcomplete = false;

            // Each response updates the pending ids under the lock, and reads there whether any
            // read is still pending, so only the last response completes.
            lock (m_LockObject)
            {
                if (invokeId == m_CurrentInvokeId)
                {
                    byte[] data = clsFdtIoLinkCommHelper.InterpretReadResponse(response, out errortext);

                    // Null data or fewer than 12 bytes counts as a failed index 0 read.
                    if (data != null && data.Length >= 12)
                    {
                        VendorId1 = data[CSUBINDEX_VENDOR_ID1];

                        VendorId2 = data[CSUBINDEX_VENDOR_ID2];

                        DeviceId1 = data[CSUBINDEX_DEVICE_ID1];

                        DeviceId2 = data[CSUBINDEX_DEVICE_ID2];

                        DeviceId3 = data[CSUBINDEX_DEVICE_ID3];


                        m_VendorDataValid = true;

                    }
                    else
                    {
                        // Clearing the other pending id makes the index 0x12 response be ignored
                        // and lets completion happen now.
                        m_CurrentInvokeId1 = "";
                        m_VendorDataValid = false;

                        if (errortext == "")
                            errortext = "Invalid transaction response Index 0.";
                    }

                    m_CurrentInvokeId = "";
                }
                else if (invokeId == m_CurrentInvokeId1)
                {
                    byte[] data = clsFdtIoLinkCommHelper.InterpretReadResponse(response, out errortext);

                    if (data != null)
                    {
                        // The bytes are decoded as UTF-8 with trailing whitespace trimmed; a
                        // response without byte data gives an empty array, which yields an empty
                        // name and still counts as success.
                        ProductName = Encoding.UTF8.GetString(data).TrimEnd();

                        m_VendorDataValid = true;

                    }
                    else
                    {
                        // A failed index 0x12 read likewise drops the pending index 0 read, so its
                        // response is ignored.
                        m_CurrentInvokeId = "";
                        m_VendorDataValid = false;

                        if (errortext == "")
                            errortext = "Invalid transaction response Index 18.";
                    }

                    m_CurrentInvokeId1 = "";
                }
                // Computed inside the lock so that only the response that empties the last id sees
                // true.
                bcomplete = (m_CurrentInvokeId == "" && m_CurrentInvokeId1 == "");
            }

            if (errortext != "")
            {
                SetErrorText(errortext);
            }


            if (bcomplete)
            {
                // When a disconnect follows, OnDisconnectResponse sets the final state instead.
                if (ReleaseCommunicatonReference)
                {
                    ReleaseCommunicationReference();
                }
                else
                {
                    SetState((m_VendorDataValid) ? enumActionState.DONESUCCESS : enumActionState.DONEERROR);
                }
            }

        }


    }
}
