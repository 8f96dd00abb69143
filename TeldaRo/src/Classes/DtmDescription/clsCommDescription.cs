
namespace TeldaRo.Classes.DtmDescription
{
    /// <summary>
    /// Gerätedtm parameters as used by the scanner addin
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    class clsCommDescription
    {
        /// <summary>
        /// Holds the class name and DTM name of a device DTM. Both values are fixed once the object
        /// is constructed.
        /// </summary>
        public clsCommDescription(string classname, string dtmname)
        {
            ClassName = classname;
            DtmName = dtmname;
        }

        public string ClassName { get; private set; }
        public string DtmName { get; private set; }
    }
}
