/*
 * Plain property classes with no logic. ExternalData holds four strings and External holds a list
 * of them; GetPlatType pairs a code string with a flag; TradeOrderOperation carries strings, a
 * DateTime and the integer fields id and parentid.
 */
using System;
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model
{
    public class ExternalData
    {
        public string schemeCode
        {
            get;
            set;
        }
        public string schemeName
        {
            get;
            set;
        }
        public string unpickType
        {
            get;
            set;
        }
        public string unpickBasic
        {
            get;
            set;
        }
    }

    public class External
    {
        /// <summary>
        /// Has no initializer, so it stays null until a list is assigned.
        /// </summary>
        public List<ExternalData> ExternalData
        {
            get;
            set;
        }
    }

    public class GetPlatType
    {
        public string platTypeCode { get; set; }

        public bool hasSid { get; set; }
    }

    public class TradeOrderOperation
    {
        public string cuser
        {
            get;
            set;
        }

        public DateTime dtime
        {
            get;
            set;
        }

        public string action
        {
            get;
            set;
        }

        public int id
        {
            get;
            set;
        }

        public string cmemo
        {
            get;
            set;
        }

        /// <summary>
        /// Holds 0 unless it is set.
        /// </summary>
        public int parentid
        {
            get;
            set;
        }
    }
}
