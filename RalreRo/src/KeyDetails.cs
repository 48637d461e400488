/*
 * Holds seven values as plain read/write properties backed by private fields, with no validation
 * or other logic: the Expires, IsValid and Manipulation flags, the DateValidThrough and DateLast
 * dates, and the DeKey and MacId strings.
 */
using System;

namespace Ralrero
{
    internal class KeyDetails
    {
        private bool m_blnExpires;
        private bool m_blnIsValid;
        private DateTime m_dteDateValidThroug;
        private DateTime m_dteDateLast;
        private string m_dekey;
        private string m_MacId;
        private bool m_Manipulation;


        public bool Expires
        {
            get => m_blnExpires;
            set => m_blnExpires = value;
        }

        public bool IsValid
        {
            get => m_blnIsValid;
            set => m_blnIsValid = value;
        }

        /// <summary>
        /// Nothing initialises the fields, so an unset date reads as DateTime.MinValue and an unset
        /// string as null.
        /// </summary>
        public DateTime DateValidThrough
        {
            get => m_dteDateValidThroug;
            set => m_dteDateValidThroug = value;
        }

        public DateTime DateLast
        {
            get => m_dteDateLast;
            set => m_dteDateLast = value;
        }
        public string DeKey
        {
            get => m_dekey;
            set => m_dekey = value;
        }
        public string MacId
        {
            get => m_MacId;
            set => m_MacId = value;
        }

        public bool Manipulation
        {
            get => m_Manipulation;
            set => m_Manipulation = value;
        }
    }
}
