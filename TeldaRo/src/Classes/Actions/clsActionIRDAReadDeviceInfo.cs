/*
 * Reads vendor, device and product-name identification from a device over an FDT IrDA
 * communication channel and stores it in the base class's properties. DoStartAction goes from the
 * project node to its DTM, picks a channel that can communicate and sends a connect request. The
 * rest runs in the IFdtCommunicationEvents callbacks. OnConnectResponse stores the communication
 * reference and sends three reads. OnTransactionResponse matches each answer to its invoke id
 * under a shared lock and completes once none is pending. OnDisconnectResponse sets the final
 * state when the reference is released.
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
    /// <summary>
    /// Connects to the IrDA channel, then reads index 11 (vendor), 12 (device) and 21 (product
    /// name) in parallel, each matched by its own invoke id.
    /// </summary>
    public class clsActionIRDAReadDeviceInfo : clsActionReadDeviceInfo, IFdtCommunicationEvents
    {
        /// <summary>
        /// Vendor and device offsets start at 0 because each comes from its own index response.
        /// </summary>
        private const byte CSUBINDEX_VENDOR_ID1 = 0;
        private const byte CSUBINDEX_VENDOR_ID2 = 1;
        private const byte CSUBINDEX_DEVICE_ID1 = 0;
        private const byte CSUBINDEX_DEVICE_ID2 = 1;
        private const byte CSUBINDEX_DEVICE_ID3 = 2;

        /// <summary>
        /// DTM behind the communication project node, fetched in DoStartAction and dropped on
        /// dispose.
        /// </summary>
        private IDtm m_Dtm = null;
        /// <summary>
        /// Channel interface used for connect, reads and disconnect; a non-empty communication
        /// reference exists only after a connect through it.
        /// </summary>
        private IFdtCommunication m_Comm = null;

        /// <summary>
        /// Starts false, so an action that completes before any read succeeded ends in DONEERROR.
        /// </summary>
        private bool m_VendorDataValid = false;

        /// <summary>
        /// Guards the three invoke ids between OnConnectResponse and OnTransactionResponse.
        /// </summary>
        private object m_LockObject = new object();

        /// <summary>
        /// Reused in turn for the connect request, the index 11 read and the disconnect request;
        /// empty means nothing is pending in this slot.
        /// </summary>
        private string m_CurrentInvokeId = "";
        /// <summary>
        /// Invoke id of the index 12 (device) read; empty once answered or cancelled.
        /// </summary>
        private string m_CurrentInvokeId1 = "";
        /// <summary>
        /// Invoke id of the index 21 (product name) read; empty once answered or cancelled.
        /// </summary>
        private string m_CurrentInvokeId2 = "";

        /// <summary>
        /// Set from the connect response; empty means no connection is held.
        /// </summary>
        private string m_CommunicationReference = "";


        public clsActionIRDAReadDeviceInfo(clsPWBaseAddin addin, IPACTwareProjectNode commprojnode, bool releasecommunicationref)
            : base(addin, commprojnode, releasecommunicationref)
        {
        }

        /// <summary>
        /// Only the DTM reference is dropped here; the base class releases the node's object
        /// pointer.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            m_Dtm = null;

            return base.Dispose(disposing);
        }

        public override void ReleaseCommunicationReference()
        {
            // With an empty reference nothing is sent, so a second call or a call before
            // connecting does nothing.
            if (m_CommunicationReference != "")
            {
                // A fresh id in the first slot lets OnDisconnectResponse recognise the answer.
                m_CurrentInvokeId = clsToolFunctions.GetGuid();

                m_Comm.DisconnectRequest(m_CurrentInvokeId,
                    clsFdtIRDACommHelper.GetDisconnectRequest(m_CommunicationReference));

                // Cleared right after the request so a repeated call does not disconnect again.
                m_CommunicationReference = "";
            }

        }

        /// <summary>
        /// Each missing link from node to DTM to channel sets its own error text and stops; on
        /// success the state is left to the callbacks.
        /// </summary>
        protected override void DoStartAction()
        {
            bool bok = false;

            // A null IAsyncResult leaves m_Dtm null, which leads to the "DTM reference" error
            // below.
            IAsyncResult achld = CommProjNode.BeginGetObjectPointer(System.Guid.NewGuid().ToString(), null, null);

            if (achld != null)
            {
                m_Dtm = CommProjNode.EndGetObjectPointer(achld) as IDtm;
            }

            if (m_Dtm != null)
            {
                // Only a DTM that implements IDtmChannel can list its channels.
                IDtmChannel idtmch = m_Dtm as IDtmChannel;

                if (idtmch != null)
                {
                    IFdtChannelCollection chcoll = clsFdtCall.GetChannels(CommProjNode, idtmch);

                    if (chcoll != null)
                    {
                        // The channel collection is 1-based, as in the IO-Link action.
                        for (int cntch = 1; cntch <= chcoll.Count; cntch++)
                        {
                            IFdtChannel ifdtch = clsFdtCall.get_Item(CommProjNode, chcoll, cntch);

                            if (ifdtch != null)
                            {
                                m_Comm = ifdtch as IFdtCommunication;

                                // The first channel implementing IFdtCommunication is kept; if
                                // none does, m_Comm ends as null from the last cast.
                                if (m_Comm != null)
                                    break;
                            }
                        }

                        if (m_Comm != null)
                        {
                            // The node id is passed as the system tag of the connect request.
                            string systag = CommProjNode.id;

                            // Set before the request so OnConnectResponse can match the answer.
                            m_CurrentInvokeId = clsToolFunctions.GetGuid();

                            // Passing this object registers it as the receiver of the
                            // communication callbacks.
                            bok = m_Comm.ConnectRequest(this, m_CurrentInvokeId,
                                clsFdtIRDACommHelper.CPROTID, clsFdtIRDACommHelper.GetConnectRequest(systag));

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
        /// Ends the action in error unless it is already disposed; ids and reference are left as
        /// they are.
        /// </summary>
        void IFdtCommunicationEvents.OnAbort(string communicationReference)
        {
            if (!IsDisposed)
            {
                SetErrorText("Abort received");

                SetState(enumActionState.DONEERROR);
            }
        }

        void IFdtCommunicationEvents.OnConnectResponse(string invokeId, string response)
        {
            // Connect responses with any other id are ignored.
            if (invokeId == m_CurrentInvokeId)
            {
                string errortext = "";

                // An empty reference skips the reads, and any error text then ends the action.
                m_CommunicationReference = clsFdtIRDACommHelper.InterpretConnectResponse(response, out errortext);

                if (m_CommunicationReference != "")
                {
                    lock (m_LockObject)
                    {
                        // All three ids are assigned under the lock before any request is sent, so
                        // early responses can be matched.
                        m_CurrentInvokeId = clsToolFunctions.GetGuid();
                        m_CurrentInvokeId1 = clsToolFunctions.GetGuid();
                        m_CurrentInvokeId2 = clsToolFunctions.GetGuid();

                        // Reads are sent in the order 11, 12, 21; a failed send stops the chain,
                        // so later reads are never sent.
                        if (!m_Comm.TransactionRequest(m_CurrentInvokeId,
                            clsFdtIRDACommHelper.MakeReadTransaction(m_CommunicationReference, 11, 0)))
                        {
                            // All ids are cleared so answers to reads that were already sent are
                            // ignored.
                            m_CurrentInvokeId = "";
                            m_CurrentInvokeId1 = "";
                            m_CurrentInvokeId2 = "";

                            errortext = "Reading IRDA Index VendorID 11 failed.";
                        }
                        else if (!m_Comm.TransactionRequest(m_CurrentInvokeId1,
                            clsFdtIRDACommHelper.MakeReadTransaction(m_CommunicationReference, 12, 0)))
                        {
                            m_CurrentInvokeId = "";
                            m_CurrentInvokeId1 = "";
                            m_CurrentInvokeId2 = "";

                            errortext = "Reading IRDA Index DeviceID 12 failed.";
                        }
                        else if (!m_Comm.TransactionRequest(m_CurrentInvokeId2,
                            clsFdtIRDACommHelper.MakeReadTransaction(m_CommunicationReference, 21, 0)))
                        {
                            m_CurrentInvokeId = "";
                            m_CurrentInvokeId1 = "";
                            m_CurrentInvokeId2 = "";

                            errortext = "Reading IRDA Index ProductName 21 failed.";
                        }
                    }
                }

                if (errortext != "")
                {
                    SetErrorText(errortext);
                    SetState(enumActionState.DONEERROR);
                    // When no reference was obtained, the release call sends nothing.
                    if (ReleaseCommunicatonReference) ReleaseCommunicationReference();
                }
            }
        }

        void IFdtCommunicationEvents.OnDisconnectResponse(string invokeId, string response)
        {
            if (invokeId == m_CurrentInvokeId)
            {
                m_CurrentInvokeId = "";

                // A state that has already been decided is not overwritten.
                if (State < enumActionState.DONESUCCESS)
                {
                    SetState((m_VendorDataValid) ? enumActionState.DONESUCCESS : enumActionState.DONEERROR);
                }
            }
        }

        void IFdtCommunicationEvents.OnTransactionResponse(string invokeId, string response)
        {
            string errortext = "";
            bool bcomplete = false;

            lock (m_LockObject)
            {
                // At most one branch runs; an id that matches no pending read leaves all state
                // unchanged.
                if (invokeId == m_CurrentInvokeId)
                {
                    byte[] data = clsFdtIRDACommHelper.InterpretReadResponse(response, out errortext);

                    // The vendor response needs at least 2 bytes.
                    if (data != null && data.Length >= 2)
                    {
                        // For a response of bytes 01 02, VendorId1 becomes 01 and VendorId2
                        // becomes 02; any further bytes are ignored.
                        VendorId1 = data[CSUBINDEX_VENDOR_ID1];

                        VendorId2 = data[CSUBINDEX_VENDOR_ID2];


                        m_VendorDataValid = true;

                    }
                    else
                    {
                        // A failed vendor read cancels the other two pending matches, so
                        // completion no longer waits for them.
                        m_CurrentInvokeId1 = "";
                        m_CurrentInvokeId2 = "";
                        m_VendorDataValid = false;

                        if (errortext == "")
                            errortext = "Invalid transaction response Index 11.";
                    }

                    // The own id is cleared in both outcomes so the completion check counts this
                    // read as done.
                    m_CurrentInvokeId = "";
                }
                else if (invokeId == m_CurrentInvokeId1)
                {
                    byte[] data = clsFdtIRDACommHelper.InterpretReadResponse(response, out errortext);

                    // The device response needs at least 3 bytes, for offsets 0 to 2.
                    if (data != null && data.Length >= 3)
                    {
                        // For bytes 0A 0B 0C, DeviceId1 to DeviceId3 become 0A, 0B and 0C.
                        DeviceId1 = data[CSUBINDEX_DEVICE_ID1];

                        DeviceId2 = data[CSUBINDEX_DEVICE_ID2];

                        DeviceId3 = data[CSUBINDEX_DEVICE_ID3];


                        // This flag holds the outcome of the most recent successful or failed
                        // read, so the order of responses decides the final state.
                        m_VendorDataValid = true;

                    }
                    else
                    {
                        // A failed device read cancels the vendor and product-name matches.
                        m_CurrentInvokeId = "";
                        m_CurrentInvokeId2 = "";

                        m_VendorDataValid = false;

                        if (errortext == "")
                            errortext = "Invalid transaction response Index 12.";
                    }

                    m_CurrentInvokeId1 = "";
                }
                else if (invokeId == m_CurrentInvokeId2)
                {
                    byte[] data = clsFdtIRDACommHelper.InterpretReadResponse(response, out errortext);

                    // An empty response is accepted and gives an empty product name.
                    if (data != null)
                    {
                        // TrimEnd without arguments removes trailing white space only.
                        ProductName = Encoding.UTF8.GetString(data).TrimEnd();

                        m_VendorDataValid = true;

                    }
                    else
                    {
                        // A failed product-name read cancels the vendor and device matches.
                        m_CurrentInvokeId = "";
                        m_CurrentInvokeId1 = "";
                        m_VendorDataValid = false;

                        if (errortext == "")
                            errortext = "Invalid transaction response Index 21.";
                    }

                    m_CurrentInvokeId2 = "";
                }
                // Example: answers for 12, then 11, then 21 give false, false, true, so only the
                // third answer completes the action.
                bcomplete = (m_CurrentInvokeId == "" && m_CurrentInvokeId1 == "" && m_CurrentInvokeId2 == "");
            }

            // The error text is set outside the lock; with several failures the last one processed
            // is kept.
            if (errortext != "")
            {
                SetErrorText(errortext);
            }


            // Completion requires all three ids to be empty, whether each was answered or
            // cancelled; it is read under the lock, so only the last response completes.
            if (bcomplete)
            {
                // With release, the final state comes from OnDisconnectResponse; otherwise it is
                // set here.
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
