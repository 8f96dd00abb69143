/*
 * Runs a fixed chain of asynchronous add-in actions that set up a project, add a communication
 * DTM, read the connected device's identity, choose a matching device DTM from the catalogue, add
 * it, connect it and open its user interface. Each step starts an action, subscribes one of the
 * handlers below, and waits. On success the handler copies any result into fields and calls
 * SetNextState, which moves to the next enumState value and runs that step. An error or cancel, or
 * a step that finds nothing, ends the run through OnStateMachineFinished. Start must be called
 * once to begin.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using TeldaRo.Classes.Actions;
using TeldaRo.Classes.DeviceDescription;
using TeldaRo.Classes.General;
using PWBaseAddin.ActionClasses;
using PWBaseAddin.BaseClasses;
using PWID;
using clsActionNewProject = TeldaRo.Classes.Actions.clsActionNewProject;


namespace TeldaRo.Classes
{
    internal class clsStateMachine
    {
        //----- Constants ----------------------------------------------------
        public const string CIOLINK_DTMCLASS = "IOLUSBCOMDTM2.DTMCore";
        /// <summary>
        /// The class and name constants form pairs. Only CIOLINK_DTMCLASS is read in this class, to
        /// choose which device-info reader to use.
        /// </summary>
        public const string CIOLINK_DTMNAME = "IO-Link USB Master 2.0";
        public const string CIRDA_DTMCLASS = "PFUCPROGIrUsbDtm.DtmMain";
        public const string CIRDA_DTMNAME = "UC-PROG-IR-USB";
        //----- Variables ----------------------------------------------------
        private clsPWAddin m_Addin;
        /// <summary>
        /// Node of the communication DTM. It is set when AddCommunication succeeds and is used
        /// later to go online, to read the device info and as the parent for the added device.
        /// </summary>
        private IPACTwareProjectNode m_CommNode;
        /// <summary>
        /// Never set directly. SetNextState only adds one to it, so the step order follows the
        /// declared order of the enumState values.
        /// </summary>
        private enumState m_State;
        private string m_DtmClass = "";
        private string m_DtmName = "";
        /// <summary>
        /// The five identity bytes below and m_ProductName are filled from the device-info action
        /// on success. FindDevice reads them.
        /// </summary>
        private byte m_VendorId1;
        private byte m_VendorId2;
        private byte m_DeviceId1;
        private byte m_DeviceId2;
        private byte m_DeviceId3;
        private string m_ProductName = "";
        /// <summary>
        /// Set in FindDevice to the best matching catalogue entry. AddDevice and DeviceOnline use
        /// it for the node to add and for its display name.
        /// </summary>
        private IPACTwareCatalogueNode m_CatalogueNode;
        private IPACTwareProjectNode m_DeviceNode;
        /// <summary>
        /// Kept after its step ends, unlike the other actions, so OnStateMachineFinished can
        /// release its communication reference when the whole run ends.
        /// </summary>
        private clsActionReadDeviceInfo m_ActionReadDevInfo;
        /// <summary>
        /// Chooses between asking the user and not saving when NewProject replaces an existing
        /// project.
        /// </summary>
        private bool m_AskSave;
        //----- Eventdefinitions ---------------------------------------------
        public event EventHandler<clsEventArgs<string>> StateMachineFinished;
        public event EventHandler<clsEventArgs<string, string>> StateTextChanged;


        //==========================================================================
        public clsStateMachine( clsPWAddin addin, String dtmclass, String dtmname, bool asksave )
        {
            // The constructor only stores settings. No action runs until Start is called.
            m_Addin = addin;
            m_DtmClass = dtmclass;
            m_DtmName = dtmname;

            m_AskSave = asksave;
        }
        #region State machine management

        //--------------------------------------------------------------------------
        private void SetNextState( clsBaseAction action )
        {
            // Disposes the action that has just finished before the next step creates its own.
            if (action != null)
            {
                action.Dispose();
                action = null;
            }
            // The switch covers each working step. A value it does not list, such as the one after
            // OpenDeviceUI, falls to default and ends the run with no error text.
            m_State  = m_State + 1;
            switch (m_State)
            {
                case enumState.NewProject:
                    ExecuteStateNewProject();
                    break;
                case enumState.AddCommunication:
                    ExecuteStateAddCommunication();
                    break;
                case enumState.CommunicationOnline:
                    ExecuteStateCommunicationOnline();
                    break;
                case enumState.ReadIOLinkDeviceInfo:
                    ExecuteStateReadIOLinkDeviceInfo();
                    break;
                case enumState.FindDevice:
                    ExecuteStateFindDevice();
                    break;
                case enumState.AddDevice:
                    ExecuteStateAddDevice();
                    break;
                case enumState.DeviceOnline:
                    ExecuteStateDeviceOnline();
                    break;
                case enumState.OpenDeviceUI:
                    ExecuteStateOpenDeviceUI();
                    break;
                default:
                    OnStateMachineFinished(null);
                    break;
            }
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateNewProject()
        {
            OnStateTextChanged( enumLangId.LabelInitializeProject );
            // A new-project action is only needed when the current project already holds nodes.
            // Otherwise the step is skipped at once.
            if (m_Addin.GetProjectNodeCollection().Count > 0)
            {
                clsActionNewProject action = new clsActionNewProject(m_Addin, (m_AskSave) ? PACTwareEnumSaveMode.PSM_ASKFORUSER : PACTwareEnumSaveMode.PSM_NOTSAVE);
                // This step shares the go-online handler, so an error here ends the run without
                // error text, the same as a cancel.
                action.StateChanged += ActionGoOnline_StateChanged;
                action.StartAction();
            }else
                SetNextState(null);
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateAddCommunication()
        {
            clsActionAddDevice action       = null;

            OnStateTextChanged( m_Addin.GetLangText( enumLangId.LabelAddCommunication, m_DtmName ) );

            // The first catalogue node whose ProgId and Name both equal the configured pair is
            // used. Both must match, so a node with the right class under a different name is
            // passed over.
            foreach (IPACTwareCatalogueNode node in m_Addin.GetDeviceCatalogueCollection())
            {
                if ((node.ProgId == m_DtmClass) && (node.Name == m_DtmName))
                {
                    action = new clsActionAddDevice(m_Addin, null, node);
                    break;
                }
            }
            if (action == null)
            {
                // No matching catalogue entry ends the run with an error text naming the DTM. No
                // later step runs.
                OnStateMachineFinished( null, m_Addin.GetLangText( enumLangId.LabelError, m_Addin.GetLangText( enumLangId.LabelCommunicationNotFound, m_DtmName ) ) );
            }else
            {
                action.StateChanged += ActionAddCommunication_StateChanged;
                action.StartAction();
            }
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateCommunicationOnline( )
        {
            clsActionConnectNode action = null;

            OnStateTextChanged( m_Addin.GetLangText( enumLangId.LabelCommunicationGoOnline, m_DtmName ) );

            // Connects the communication node created in the previous step. Its handler stores
            // nothing, so on success the machine simply moves on.
            action = new clsActionConnectNode(m_Addin, m_CommNode, false);
            action.StateChanged += ActionGoOnline_StateChanged;
            action.StartAction();
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateReadIOLinkDeviceInfo()
        {
            OnStateTextChanged( enumLangId.LabelReadDeviceInfo );
            // The configured DTM class picks the reader. The IO-Link class gets the IO-Link
            // reader, and any other class gets the IrDA reader.
            if (m_DtmClass == CIOLINK_DTMCLASS)
            {
                m_ActionReadDevInfo = new clsActionIOLinkReadDeviceInfo(m_Addin, m_CommNode, true);
            }else
            {
                m_ActionReadDevInfo = new clsActionIRDAReadDeviceInfo(m_Addin, m_CommNode, true);
            }
            m_ActionReadDevInfo.StateChanged += ActionReadDeviceInfo_StateChanged;
            m_ActionReadDevInfo.StartAction();
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateFindDevice()
        {
            OnStateTextChanged( enumLangId.LabelSearchDevice );
            // DTM descriptors are loaded from the folder that holds this add-in's assembly.
            string                  strpath         = Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location);
            clsDtmDescriptorList    desclist        = new clsDtmDescriptorList(strpath);
            IPACTwareCatalogueNode  devicenode      = null;
            IPACTwareCatalogueNode  genericnode     = null;
            // The device type id is built from a zero byte and the three device id bytes, joined
            // as two words into one double word. The manufacturer id is one word made from the two
            // vendor bytes.
            int                     manufacturerId  = clsToolFunctions.MakeWord(m_VendorId1, m_VendorId2);
            long                    deviceTypeId    = clsToolFunctions.MakeDWord(clsToolFunctions.MakeWord(0, m_DeviceId1),
                                                                                 clsToolFunctions.MakeWord(m_DeviceId2, m_DeviceId3));
            foreach (IPACTwareCatalogueNode node in m_Addin.GetDeviceCatalogueCollection())
            {
                // Catalogue nodes with an empty ProgId are skipped.
                if (!String.IsNullOrEmpty(node.ProgId))
                {
                    String catalogueNodeProgId = node.ProgId;
 
                    foreach (clsDtmDescriptor desc in desclist.List)
                    {
                        //<Attention!>
                        // The editing elements of the given FDT Version defines the ProgId of the DTM. In latter releases 
                        // of FDT these elements are not present in the the generic IolinkMaster DTM. The application sets the
                        // property ProgId to an empty string. The comparison below tries to handle that problem.
                        String localisedDescriptionProgId = catalogueNodeProgId;
                        // When the catalogue ProgId is longer, it is cut to the descriptor's
                        // length, so a prefix match counts. For example, a descriptor ProgId "A.B"
                        // matches a catalogue ProgId "A.B.2". A shorter catalogue ProgId is
                        // compared whole.
                        if (localisedDescriptionProgId.Length > desc.ProgId.Length)
                        {
                            localisedDescriptionProgId = localisedDescriptionProgId.Substring(0, desc.ProgId.Length);
                        }
                        //</Attention!>

                        if (localisedDescriptionProgId == desc.ProgId)
                        {
                            //<Attention!>
                            // Due to an I/O-Link DTM issue it is not possible to correctly assign the device type
                            // by comparing vendor ids and device ids. The I/O-Link DTM may only contain the basic device or
                            // an hardware version entry in its information part, inspite of both are present. Because of this
                            // the device description must be examined to find out the right device DTM entry.
                            clsXml deviceTypeXml = new clsXml();
                            // Stays null when the XML cannot be built or holds no DtmDeviceType
                            // element. The descriptor is then skipped for this node.
                            XmlElement deviceType = null;
                            try
                            {
                                // The node's DeviceTypeId fragment is wrapped in a minimal DTM
                                // information document with the FDT namespaces, so that it can be
                                // queried with namespace prefixes. Only the first DtmDeviceType
                                // element is used.
                                deviceTypeXml.XmlStream = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>\n" + 
                                                          "<FDT xmlns=\"x-schema:DTMInformationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:fdtappid=\"x-schema:FDTApplicationIdSchema.xml\">\n" +
                                                          "<DtmInfo>\n" +
                                                          "<FDTVersion major=\"1\" minor=\"2\"/>\n" +
                                                          "<fdt:VersionInformation name=\"\" vendor=\"\" version=\"\" date=\"\" descriptor=\"\"/>\n" +
                                                          "<DtmDeviceTypes>\n" + node.DeviceTypeId + "</DtmDeviceTypes>\n" +
                                                          "</DtmInfo>\n</FDT>\n";
                                deviceType = deviceTypeXml.SelectSingleNode("//x:FDT/x:DtmInfo/x:DtmDeviceTypes/fdt:DtmDeviceType") as XmlElement;
                            }catch 
                            {
                                // silence
                            }

                            if (deviceType != null)
                            {
                                // Missing manufacturerId or deviceTypeId attributes default to
                                // "0", and a missing subDeviceType defaults to empty.
                                int       descManufacturerId = clsToolFunctions.ToInt( clsToolFunctions.GetAttribute(deviceType, "manufacturerId", "0") );
                                long      descDeviceTypeId   = clsToolFunctions.ToLong(clsToolFunctions.GetAttribute(deviceType, "deviceTypeId", "0") );
                                String descSubDeviceType   = clsToolFunctions.GetAttribute(deviceType, "subDeviceType", "");

                                // Both ids must be equal. The sub-device type then passes when it
                                // is empty, when no product name was read, or when the product
                                // name starts with it. For example, subDeviceType "AB" matches
                                // product name "AB-100" but not "XAB".
                                if ((descManufacturerId == manufacturerId) && (descDeviceTypeId == deviceTypeId))
                                    if (( descSubDeviceType == "" ) || ( m_ProductName == "" ) || (( m_ProductName != "") && m_ProductName.StartsWith(descSubDeviceType) ))
                                //</Attention!>
                        
                                        if (desc.IsGeneric)
                                        {
                                            // A generic match is only remembered and the search
                                            // goes on. A later generic match replaces an earlier
                                            // one.
                                            genericnode = node;
                                        }else
                                        {
                                            // A specific match wins at once. The break leaves the
                                            // descriptor loop, and the check below leaves the
                                            // catalogue loop.
                                            devicenode = node;
                                            break;
                                        }
                            }
                        }
                    }
                }
                if (devicenode != null)
                    break;
            }
            // A specific device DTM is preferred. The generic one is used only when no specific
            // match was found.
            if (devicenode != null)
            {
                m_CatalogueNode = devicenode;
            }else
                if (genericnode != null)
                {
                    m_CatalogueNode = genericnode;
                }
            if (m_CatalogueNode != null)
            {
                // FindDevice runs no action of its own, so it moves straight to the next step.
                SetNextState(null);
            }else
            {
                // When neither a specific nor a generic entry was chosen, the run ends with an
                // error text.
                OnStateMachineFinished( null, m_Addin.GetLangText( enumLangId.LabelError, m_Addin.GetLangText( enumLangId.LabelNoCatalogueEntryFound ) ) );
            }
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateAddDevice( )
        {
            OnStateTextChanged( m_Addin.GetLangText( enumLangId.LabelAddDevice, m_CatalogueNode.Name ) );

            // The chosen catalogue node is added under the communication node. The handler stores
            // the created device node for the remaining steps.
            clsActionAddDevice action = new clsActionAddDevice(m_Addin, m_CommNode, m_CatalogueNode);
            action.StateChanged += ActionAddDevice_StateChanged;
            action.StartAction();
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateDeviceOnline()
        {
            clsActionConnectNode action = null;

            OnStateTextChanged( m_Addin.GetLangText( enumLangId.LabelDeviceGoOnline, m_CatalogueNode.Name ) );
            // Connects the device node created in AddDevice.
            action = new clsActionConnectNode(m_Addin, m_DeviceNode, false);
            action.StateChanged += ActionGoOnline_StateChanged;
            action.StartAction();
        }

        //--------------------------------------------------------------------------
        private void ExecuteStateOpenDeviceUI( )
        {
            clsActionOpenProjectNodeUI  action = null;

            OnStateTextChanged(m_Addin.GetLangText( enumLangId.LabelOpenDeviceUI ) );
            // Opens the main-data view of the added device. Its handler is the generic one, so an
            // error text from this action is reported.
            action = new clsActionOpenProjectNodeUI(m_Addin, m_DeviceNode, PACTwareEnumUserinterfaceType.MainData, "", false);
            action.StateChanged += Action_StateChanged;
            action.StartAction();
        }

        #endregion

        //--------------------------------------------------------------------------
        protected void OnStateMachineFinished(clsBaseAction action, string errortext = null)
        {
            // Disposes the action that ended the run, if one is given. Callers without an action
            // pass null.
            if (action != null)
            {
                action.Dispose();
                action = null;
            }
        
            // The handler is copied to a local before the null check. A subscriber removed between
            // the check and the call then cannot cause a null invocation.
            EventHandler<clsEventArgs<string>> handler = StateMachineFinished;
            if (m_ActionReadDevInfo != null)
            {
                // Releases the device-info reader's communication reference on every ending:
                // success, error, cancel or not found.
                m_ActionReadDevInfo.ReleaseCommunicationReference();
                m_ActionReadDevInfo = null;
            }
            if (handler != null)
            {
                // The error text is null for a normal finish and for a cancel. It is non-null only
                // for failures, so subscribers can tell them apart by that value.
                clsEventArgs<string> e = new clsEventArgs<string>(errortext);
                handler(this, e);
            }
        }

        //--------------------------------------------------------------------------
        protected void OnStateTextChanged(enumLangId state1, enumLangId? state2 = null)
        {
            string text1 = m_Addin.GetLangText( state1 );
            // The second text is null when no second id is given, so subscribers receive one or
            // two lines.
            string text2 = state2 == null ? null : m_Addin.GetLangText( state2.Value );

            OnStateTextChanged(text1, text2);
        }

        //--------------------------------------------------------------------------
        protected void OnStateTextChanged(string state1, string state2 = null)
        {
            EventHandler<clsEventArgs<string, string>> handler = StateTextChanged;
            if (handler != null)
            {
                clsEventArgs<string, string> e = new clsEventArgs<string, string>(state1, state2);
                handler(this, e);
            }
        }

        //--------------------------------------------------------------------------
        public void Start()
        {
            // Runs only while the state is still Initial, so calling this again once the machine has
            // advanced does nothing.
            if (m_State == enumState.Initial)
            {
                // Shows the start-up texts, then runs the first step by incrementing from Initial.
                OnStateTextChanged( enumLangId.LabelInitializeAddin, enumLangId.LabelOneMoment );
                SetNextState( null );
            }
        }
        //==========================================================================
        /*                  S t a t e   M a c h i n e */
        //==========================================================================

        //--------------------------------------------------------------------------
        private void Action_StateChanged(object sender, enumActionState newstate)
        {
            // Used for the last step. Action states other than the three DONE values fall through
            // the switch and are ignored.
            clsBaseAction action = sender as clsBaseAction;
            if (action != null)
            {
                switch (newstate)
                {
                    case enumActionState.DONESUCCESS:
                        SetNextState( action );
                        break;
                    case enumActionState.DONEERROR:
                        // The action's own error text is wrapped in the localised error label
                        // before it is passed to subscribers.
                        OnStateMachineFinished( action, m_Addin.GetLangText( enumLangId.LabelError, action.ErrorText ) );
                        break;
                    case enumActionState.DONECANCEL:
                        OnStateMachineFinished( action );
                        break;
                }
            }
        }

        //--------------------------------------------------------------------------
        private void ActionGoOnline_StateChanged(object sender, enumActionState newstate)
        {
            // Shared by NewProject, CommunicationOnline and DeviceOnline. An error and a cancel
            // both end the run with a null error text.
            clsBaseAction action = sender as clsBaseAction;
            if (action != null)
            {
                switch (newstate)
                {
                    case enumActionState.DONESUCCESS:
                        SetNextState( action );
                        break;
                    case enumActionState.DONEERROR:
                    case enumActionState.DONECANCEL:
                        OnStateMachineFinished( action );
                        break;
                }
            }
        }

        //--------------------------------------------------------------------------
        private void ActionAddCommunication_StateChanged(object sender, enumActionState newstate)
        {
            // The cast means that only add-device actions are handled here. Any other sender is
            // ignored.
            clsActionAddDevice  action = sender as clsActionAddDevice;
            
            if (action != null)
            {
                switch (newstate)
                {
                    case enumActionState.DONESUCCESS:
                        // The new node is stored before SetNextState, because the next step
                        // connects it straight away.
                        m_CommNode = action.NewDevice;
                        SetNextState( action );
                        break;
                    case enumActionState.DONEERROR:
                        OnStateMachineFinished( action, m_Addin.GetLangText( enumLangId.LabelError, action.ErrorText ) );
                        break;
                    case enumActionState.DONECANCEL:
                        OnStateMachineFinished( action );
                        break;
                }
            }
        }

        //--------------------------------------------------------------------------
        private void ActionReadDeviceInfo_StateChanged(object sender, enumActionState newstate)
        {
            // When the cast fails, nothing happens and the machine does not advance.
            clsActionReadDeviceInfo  action = sender as clsActionReadDeviceInfo;
            
            if (action != null)
            {
                switch (newstate)
                {
                    case enumActionState.DONESUCCESS:
                        // The identity bytes and product name must be copied before SetNextState
                        // runs FindDevice, which reads them.
                        m_DeviceId1     = action.DeviceId1;
                        m_DeviceId2     = action.DeviceId2;
                        m_DeviceId3     = action.DeviceId3;
                        m_VendorId1     = action.VendorId1;
                        m_VendorId2     = action.VendorId2;
                        m_ProductName   = action.ProductName;
                        SetNextState( action );
                        break;
                    case enumActionState.DONEERROR:
                        OnStateMachineFinished( action, m_Addin.GetLangText( enumLangId.LabelError, action.ErrorText ) );
                        break;
                    case enumActionState.DONECANCEL:
                        OnStateMachineFinished( action );
                        break;
                }
            }
        }

        //--------------------------------------------------------------------------
        private void ActionAddDevice_StateChanged(object sender, enumActionState newstate)
        {
            // Handles the device add. This mirrors the communication handler but stores the result
            // as the device node.
            clsActionAddDevice action = sender as clsActionAddDevice;
            
            if (action != null)
            {
                switch (newstate)
                {
                    case enumActionState.DONESUCCESS:
                        // Stored before advancing, because DeviceOnline and OpenDeviceUI both act
                        // on this node.
                        m_DeviceNode = action.NewDevice;
                        SetNextState( action );
                        break;
                    case enumActionState.DONEERROR:
                        OnStateMachineFinished( action, m_Addin.GetLangText( enumLangId.LabelError, action.ErrorText ) );
                        break;
                    case enumActionState.DONECANCEL:
                        OnStateMachineFinished( action );
                        break;
                }
            }
        }
    }
}
