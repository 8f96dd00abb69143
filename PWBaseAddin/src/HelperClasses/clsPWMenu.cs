/*
 * Holds menu items in an ordered collection and exposes them through IPACTwareMenu, looked up
 * either by item id or by one-based position. Adding, removing and indexed lookup each hold
 * m_LockObject while they search or change m_Col, and GetIndex does the id search for all three.
 * Ids stay unique because AddMenuItem refuses an item whose id is already stored.
 */
using System;
using System.Collections.Generic;
using PWID;
using PWBaseAddin;
using PWBaseAddin.BaseClasses;

namespace PWBaseAddin.HelperClasses
{
    public class clsPWMenu : clsPWBaseClass, IPACTwareMenu
    {

        #region private functions
        /// <summary>
        /// Linear search returning the position of the first item with the given id, or -1 when
        /// none matches; callers invoke it inside the lock.
        /// </summary>
        private int GetIndex(string id)
        {
            int ret = -1;
            string it = "";
            clsPWMenuItem mnu = null;
            for (int lp = 0; lp < m_Col.Count; lp++)
            {
                mnu = m_Col[lp];

                it = mnu.Id;

                if (it == id)
                {
                    ret = lp;
                    break;
                }
            }

            return ret;

        }
        #endregion

        #region private variables
        private object m_LockObject=new object();
        System.Collections.ObjectModel.Collection<clsPWMenuItem> m_Col;
        #endregion

        #region constructor
         public clsPWMenu():base()
        {
             SetPACTwareDescriptor("", PACTwareEnumObjectTyp.POT_NULL, "");
             m_Col = new System.Collections.ObjectModel.Collection<clsPWMenuItem>();
        }
       #endregion

         #region destructor
         protected override bool Dispose(bool disposing)
         {
             bool ret = base.Dispose(disposing);
             m_Col = null;
             return ret;
         }
         #endregion

        #region IPACTwareMenu Members

        /// <summary>
        /// Read without taking the lock; yields 0 once IsDisposed is true instead of touching
        /// m_Col.
        /// </summary>
        public long Count
        {
            get
            {
                long ret=0;
                if (IsDisposed == false)
                {
                    ret = m_Col.Count;
                }
                return ret ;

            }
        }

        PWID.IPACTwareMenuItem PWID.IPACTwareMenu.Item(object key)
        {
            PWID.IPACTwareMenuItem ret = null;
            lock (m_LockObject)
            {
                if (key is string)
                {
                    int index = GetIndex((string)key);
                    if (index >= 0)
                    {
                        ret = m_Col[index];
                    }
                }
                else
                {
                    // Non-string keys are converted to int and treated as one-based, e.g. key 1
                    // returns m_Col[0]; a key of 0, one of Count plus 1, or one that cannot be
                    // converted throws inside the try and yields null.
                    try
                    {
                        ret = m_Col[System.Convert.ToInt32(key) - 1];
                    }
                    catch
                    {
                    }
                }
            }
            return ret;
        }

        public bool AddMenuItem(clsPWMenuItem item)
        {
            bool ret = false;
            if (item != null)
            {
                lock (m_LockObject)
                {
                    // A duplicate id returns false and leaves the collection unchanged.
                    if (GetIndex(item.Id) < 0)
                    {
                        m_Col.Add(item);
                        ret = true;
                    }
                }
            }

            return ret;
        }

        public bool RemoveMenuItem(clsPWMenuItem item)
        {
            bool ret = false;
            if (item != null)
            {
                int index = -1;
                lock (m_LockObject)
                {
                    index = GetIndex(item.Id);
                    if (index >= 0)
                    {
                        // Removal is by index, so the stored item with this id is removed.
                        m_Col.RemoveAt(index);
                        ret = true;
                    }
                }
            }
            return ret;
        }
        #endregion

    }
}
