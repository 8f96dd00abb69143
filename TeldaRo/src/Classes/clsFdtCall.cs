/*
 * Static wrappers that let callers such as the read-device-info actions use FDT channel scanning,
 * hardware identification, channel lists, sub-topology and DTM parameters without handling
 * exceptions themselves. Callers test the returned value: false for the boolean calls, null for
 * collections and channels, and "" or null for the string calls. The error text is one static
 * field, so any wrapper call overwrites the text left by the previous one, whichever caller made
 * it.
 */
using System;
using PWID;
using Jigfdt.Fdt100;
using System.Windows.Forms;

namespace TeldaRo.Classes
{
    /// <summary>
    /// Wrappers for FDT calls. Each wrapper catches exceptions, returns a failure value and records
    /// the message in a shared static last-error field; a successful call clears that field.
    /// </summary>
    public class clsFdtCall
    {
        /// <summary>
        /// Shared by every wrapper and every caller; it holds the outcome of the most recent call
        /// only.
        /// </summary>
        private static string m_LastError = "";

        /// <summary>
        /// Takes the channel as object and casts it; the other overload takes an already typed
        /// hardware identification interface.
        /// </summary>
        public static bool CancelAction(IPACTwareProjectNode node, object channel,
            string invokeid)
        {
            bool bok = false;
            try
            {
                // This cast throws if the channel lacks IFdtChannelScan, and the catch turns that
                // into false.
                bok = ((IFdtChannelScan)channel).CancelAction(invokeid);
                // Cleared only after the call returns, so a throwing call leaves its own message
                // instead.
                m_LastError = "";
            }
            catch (Exception ex)
            {
                m_LastError = "Error in IFdtChannelScan->CancelAction(" + ex.Message + ")";
                bok = false;
            }

            return (bok);
        }

        /// <summary>
        /// Channel scan with request text; the sub-topology overload below takes only an invoke id.
        /// </summary>
        public static bool ScanRequest(IPACTwareProjectNode node, object channel,
            string invokeid, string request)
        {
            bool bok = false;
            try
            {
                bok = ((IFdtChannelScan)channel).ScanRequest(invokeid, request);
                m_LastError = "";

            }
            catch (Exception ex)
            {
                m_LastError = "Error in IFdtChannelScan->ScanRequest(" + ex.Message + ")";
                bok = false;

            }
            return (bok);
        }

        /// <summary>
        /// A DTM without IDtmHardwareIdentification makes the cast throw, which gives false.
        /// </summary>
        public static bool ScanHardwareRequest(IPACTwareProjectNode node, object dtm,
            string invokeid, string request)
        {
            bool bok = false;
            try
            {
                bok = ((IDtmHardwareIdentification)dtm).ScanHardwareRequest(invokeid, request);
                m_LastError = "";

            }
            catch (Exception ex)
            {
                m_LastError = "Error in IDtmHardwareIdentification->ScanHardwareRequest(" + ex.Message + ")";
                bok = false;

            }
            return (bok);

        }

        /// <summary>
        /// A null interface throws NullReferenceException inside the try and gives false.
        /// </summary>
        public static bool CancelAction(IPACTwareProjectNode node, IDtmHardwareIdentification hardident,
            string invokeid)
        {
            bool bok = false;
            try
            {
                bok = hardident.CancelAction(invokeid);
                m_LastError = "";
            }
            catch (Exception ex)
            {
                m_LastError = "Error in IDtmHardwareIdentification->CancelAction(" + ex.Message + ")";
                bok = false;
            }

            return (bok);
        }

        /// <summary>
        /// Returns null on any exception, including a null channel interface.
        /// </summary>
        public static IFdtChannelCollection GetChannels(IPACTwareProjectNode node, IDtmChannel ch)
        {
            IFdtChannelCollection chcoll = null;

            try
            {
                chcoll = ch.GetChannels();
                m_LastError = "";

            }
            catch (Exception ex)
            {
                m_LastError = "Error in IDtmChannel->GetChannels(" + ex.Message + ")";
                chcoll = null;

            }

            return (chcoll);
        }

        /// <summary>
        /// The index is 1-based, as the callers loop from 1 to Count.
        /// </summary>
        public static IFdtChannel get_Item(IPACTwareProjectNode node, IFdtChannelCollection chcoll, int index)
        {
            IFdtChannel ch = null;

            try
            {
                // Any exception from the indexer, such as an index outside the collection, gives
                // null.
                ch = chcoll[index];
                m_LastError = "";
            }
            catch (Exception ex)
            {
                m_LastError = "Error in IFdtChannelCollection->Item(" + ex.Message + ")";
                ch = null;
            }

            return (ch);
        }

        public static string GetChannelPath(IPACTwareProjectNode node, IFdtChannel chobj)
        {
            string fname = "";

            try
            {
                fname = chobj.GetChannelPath();
                m_LastError = "";

            }
            catch (Exception ex)
            {
                m_LastError = "Error in IFdtChannel->GetChannelPath(" + ex.Message + ")";
                // On failure this returns null, unlike the other string wrappers, which return "".
                fname = null;
            }

            return (fname);
        }


        /// <summary>
        /// Scans the sub-topology of a channel; the result is only the acceptance of the request.
        /// </summary>
        public static bool ScanRequest(IPACTwareProjectNode node, IFdtChannelSubTopology topology,
            string invokeid)
        {
            bool bok = false;

            try
            {
                bok = topology.ScanRequest(invokeid);
                m_LastError = "";
            }
            catch (Exception ex)
            {
                m_LastError = "Error in IFdtChannelSubTopology->ScanRequest(" + ex.Message + ")";
                bok = false;

            }

            return (bok);

        }

        public static string SetChildrenAddresses(IPACTwareProjectNode node, IFdtChannelSubTopology2 topology,
            string devicelist)
        {
            string addrxml = "";

            try
            {
                addrxml = topology.SetChildrenAdresses(devicelist);
                m_LastError = "";

                // A null result is normalised to "" so callers need only check for empty.
                if (addrxml == null)
                    addrxml = "";
            }
            catch (Exception ex)
            {
                m_LastError = "Error in IFdtChannelSubTopology2->SetChildrenAddresses(" + ex.Message + ")";
                addrxml = "";

            }

            return (addrxml);
        }

        /// <summary>
        /// Returns "" on an exception, but a null returned by the interface is passed on unchanged.
        /// </summary>
        public static string GetParameters(IPACTwareProjectNode node, IDtmParameter pars,
            string parameterpath)
        {
            string xmldoc = "";
            try
            {
                xmldoc = pars.GetParameters(parameterpath);
                m_LastError = "";

            }
            catch (Exception ex)
            {
                m_LastError = "Error in IDtmParameter->GetParameters(" + ex.Message + ")";
                xmldoc = "";
            }
            return (xmldoc);
        }

        /// <summary>
        /// Returns the interface's own result, or false if the call throws.
        /// </summary>
        public static bool SetParameters(IPACTwareProjectNode node, IDtmParameter pars, string parameterpath,
            string xmldoc)
        {
            bool bok = false;

            try
            {
                bok = pars.SetParameters(parameterpath, xmldoc);
                m_LastError = "";

            }
            catch (Exception ex)
            {
                m_LastError = "Error in IDtmParameter->SetParameters(" + ex.Message + ")";
                bok = false;

            }

            return (bok);
        }

    }
}
