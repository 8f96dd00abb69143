/*
 * Abstract base for actions that read device identification through a communication project node.
 * It keeps the node, the flag that decides whether to disconnect afterwards, and the
 * identification results, which subclasses fill through protected setters. Dispose releases the
 * node's object pointer.
 */
using System;
using PWBaseAddin.BaseClasses;
using PWID;
using System.Windows.Forms;
using TeldaRo.Classes.General;

namespace TeldaRo.Classes.Actions
{
    public abstract class clsActionReadDeviceInfo : clsBaseAction
    {
        public clsActionReadDeviceInfo(clsPWBaseAddin addin, IPACTwareProjectNode commprojnode, bool releasecommunicationref)
            : base(addin)
        {
            CommProjNode = commprojnode;
            ReleaseCommunicatonReference = releasecommunicationref;
        }


        /// <summary>
        /// With disposing true, the node's object pointer is released; otherwise only the reference
        /// is dropped. The property is cleared first, so a repeated Dispose finds null and releases
        /// nothing.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            if(disposing)
            {
                IPACTwareProjectNode commprojnode = CommProjNode;
                CommProjNode = null;
                if(commprojnode!=null)
                {
                    IAsyncResult achldst = commprojnode.BeginReleaseObjectPointer(Guid.NewGuid().ToString(), null, null);
                    if (achldst != null)
                        commprojnode.EndReleaseObjectPointer(achldst);
                }
            }
            else
                CommProjNode = null;

            return base.Dispose(disposing);
        }


        /// <summary>
        /// Implemented by subclasses to give up the communication reference they opened.
        /// </summary>
        public abstract void ReleaseCommunicationReference();

        /// <summary>
        /// Set by the constructor; when true, a subclass disconnects after reading instead of
        /// setting the final state directly.
        /// </summary>
        protected bool ReleaseCommunicatonReference
        {get; set;}

        public IPACTwareProjectNode CommProjNode
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled by a subclass from the device's read data; stays 0 until then.
        /// </summary>
        public byte VendorId1
        {
            get;
            protected set;
        }

        public byte VendorId2
        {
            get;
            protected set;

        }

        public byte DeviceId1
        {
            get;
            protected set;

        }

        public byte DeviceId2
        {
            get;
            protected set;

        }

        public byte DeviceId3
        {
            get;
            protected set;

        }

        /// <summary>
        /// Stays null until a subclass stores a name.
        /// </summary>
        public string ProductName
        {
            get;
            protected set;

        }


    }
}
