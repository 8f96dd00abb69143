using System;
using System.Collections.Generic;
using Microsoft.Win32;


namespace TeldaRo.Classes.General
{
    /// <summary>
    /// Thin wrappers over Microsoft.Win32 registry access. Most of them report failure through
    /// their return value instead of throwing.
    /// </summary>
    public static class clsRegistry
    {
        public const short REG_READ_ALLOWED = 0;
        public const short REG_WRITE_ALLOWED = 1;

        //-------------------------------------------------------------------
        // This method delets a complete registry section independent of
        // what have been memorized in the section. (File entries, subsubsections..)
        public static bool DeleteRegKey(RegistryKey hKey, string section)
        {
            bool            ret     = false;

            try
            {
                // With throwOnMissingSubKey set to false, a missing section still returns true.
                // Subsections are deleted with it; any exception, such as denied access, returns false.
                hKey.DeleteSubKeyTree(section, false);
                ret = true;
            }catch
            {
                ret = false;
            }
            return ret;
        }

        //-------------------------------------------------------------------
        public static bool DeleteSettingExt(string regpath, string Section, string Key)
        {
            // Always operates under HKEY_CURRENT_USER.
            return DeleteRegValue(Registry.CurrentUser, regpath, Section, Key); 
        }

        //---------------------------------------------------------------------------
        public static List<string> EnumerateSections(RegistryKey hKey, string Section)
        {
            // Returns null when the section is missing or cannot be read, and an empty list when
            // the section exists but has no subkeys.
            List<string> list = null;
            RegistryKey key = null;
            int iPos = 0;
            string[] SaSubKeys = null;

            try
            {
                key = hKey.OpenSubKey(Section, false);
                if (key != null)
                {
                    list = new List<string>();
                    SaSubKeys = key.GetSubKeyNames();
                    for (iPos = 0; iPos < SaSubKeys.Length; iPos++)
                    {
                        list.Add(SaSubKeys[iPos]);
                    }
                }
            }
            catch
            {
                //silence
            }
            finally
            {
                if (key != null) key.Close();
            }
            return list;
        }
 
        //-------------------------------------------------------------------
        public static object GetRegValue(RegistryKey hKey,
                                 string mainsection,
                                 string subsection,
                                 string key,
                                 object defval)
        {
            object          lpszReturn  = defval;     
            RegistryKey     rKey        = null;
            
            try
            {
                if (!String.IsNullOrEmpty(subsection))
                {
                    // The subsection is appended as a child path. A null or empty subsection
                    // leaves the main section unchanged.
                    mainsection +=@"\" + subsection;
                }
                rKey = hKey.OpenSubKey(mainsection, false);

                // defval is returned when the key or value is missing, and also when any exception
                // occurs.
                if (rKey != null)
                    lpszReturn = rKey.GetValue(key, defval);

                // ==> <Attention>
                // in the original implementation it was necessary to get a paramter to the
                // default return value. It was not possible to get an empty string directly by
                // return ""; Apperently the empty string was converted to a string terminator. 
            }
            catch (Exception)
            {
            } 
            finally
            {
                if (rKey != null) rKey.Close();
            }
            return lpszReturn;        
        }

        //-------------------------------------------------------------------
        public static bool SetRegValue(RegistryKey hKey,
                                 string mainsection,
                                 string subsection,
                                 string Key,
                                 int value)
        {
            bool            bResult     = false;
            RegistryKey     rKey        = null;

            try
            {
                if (!String.IsNullOrEmpty(subsection))
                {
                    mainsection +=@"\" + subsection;
                }
                // The key is opened writable. When it does not exist it is created, including any
                // missing parent keys.
                rKey = hKey.OpenSubKey(mainsection, true);
                if (rKey == null)
                    rKey = hKey.CreateSubKey(mainsection);

                // The value is always written as a DWORD.
                rKey.SetValue(Key, value, RegistryValueKind.DWord);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (rKey != null) rKey.Close();
            }
            return bResult;
        }

        //-------------------------------------------------------------------
        public static bool SetRegValue(RegistryKey hKey,
                                            string mainsection,
                                            string subsection,
                                            string Key,
                                            object value)
        {
            bool            bResult     = false;
            RegistryKey     rKey        = null;
            
            try
            {
                if (!String.IsNullOrEmpty(subsection))
                {
                    mainsection +=@"\" + subsection;
                }
                rKey = hKey.OpenSubKey(mainsection, true);
                if (rKey == null)
                    rKey = hKey.CreateSubKey(mainsection);

                // Without an explicit kind, the registry infers the value type from the runtime
                // type of value.
                rKey.SetValue(Key, value);
                bResult = true;
            }catch
            {
                bResult = false;
            }
            finally
            {
                if (rKey != null) rKey.Close();
            }
            return bResult;
        }
         
        //-------------------------------------------------------------------
        public static bool DeleteRegValue(RegistryKey hKey,
                                          string mainsection,
                                          string subsection,
                                          string Key)
        {
            bool        bResult     = false;
            RegistryKey rKey        = null;
            
            try
            {
                // <Attention>
                // In fact the original implementation didn't handle the case that the subsection
                // is empty. This  function would throw an null reference exception in this case.
                // REMEMBER: This exception may only appear during the debugging phase!!!
                if (!String.IsNullOrEmpty(subsection))
                {
                    mainsection +=@"\" + subsection;
                }
                rKey = hKey.OpenSubKey(mainsection, true);
                // A missing key returns false without throwing.
                if (rKey == null)
                    return bResult;

                // This call throws when the value does not exist, so a missing value also yields
                // false.
                rKey.DeleteValue(Key);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (rKey != null) rKey.Close();
            }
            return bResult;
        }

        //-------------------------------------------------------------------
        public static string[] GetRegSubKeyNames(RegistryKey hKey, string key)
        {
            // Not wrapped in try/catch, so security and IO exceptions reach the caller. Returns
            // null when the key is missing.
            RegistryKey rKey = hKey.OpenSubKey(key, false);
            if (rKey != null)
            {
                using (rKey) return rKey.GetSubKeyNames();		// for enumerating all subkey names of the opened subkey.
            }
            return null;
        }

        //-------------------------------------------------------------------      
        public static bool RegActionAllowed(RegistryKey hKey,               // Base key
                                            string lpszSubKey,              // Subkey
                                            short action)                   // Wanted action (REG_...)
        {
            bool bRet = false;
            try
            {
                // The opened key is closed at once. The result only reflects whether opening threw,
                // so a missing key still counts as allowed.
                hKey.OpenSubKey(lpszSubKey, (action == REG_WRITE_ALLOWED))?.Close();
                bRet = true;            // <Attention> In the original implementation it is not clear if the return
                                        // value should depend on test of read or write accesses. Since OpenSubKeys
                                        // does not throw Security or IO exeptions if the key is not existing,
                                        // no exeptions are thrown after calling this function.    
            }catch
            {
            }
            
            return bRet;
        }
    }
}
//<End of file "clsRegistry.cs">
