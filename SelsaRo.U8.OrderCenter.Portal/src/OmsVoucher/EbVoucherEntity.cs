/*
 * Holds one voucher field's settings as a plain serializable object. Each public property reads
 * and writes only its own private field, so there is no validation, defaulting or shared state
 * between members. Values are whatever a caller assigns: an unassigned string is null, an
 * unassigned bool is false, an unassigned int is 0 and an unassigned Nullable<int> is null. So the
 * Nullable<int> members can tell "not given" apart from 0, while the bool and int members cannot.
 */
using Newtonsoft.Json;
using System;


namespace SelsaRo.U8.OrderCenter.Portal.OmsVoucher
{
    /// <summary>
    /// Because the class is marked [Serializable], formatters that rely on that attribute store the
    /// private fields by their names, so renaming or retyping a field changes the serialized form
    /// even when the property names stay the same.
    /// </summary>
    [Serializable()]
    public class EbVoucherEntity
    {

        /// <summary>
        /// vt_id is a plain int, so a missing value reads as 0 rather than null, unlike the string
        /// vt_id in EbvoucherHeadSummary.
        /// </summary>
        private string _cardnum;

        private int _vt_id;

        private string _cardsection;

        private string _fieldname;

        private string _carditemname;

        private string _cardformula1;

        /// <summary>
        /// tabindex, cox and coy are Nullable&lt;int&gt;: null means no value was set, so code that
        /// reads them must handle null before using them as numbers.
        /// </summary>
        private System.Nullable<int> _tabindex;

        private System.Nullable<int> _cox;

        private System.Nullable<int> _coy;

        private bool _showit;

        private System.Nullable<int> _fieldtype;

        private System.Nullable<int> _refertype;

        /// <summary>
        /// canmodify is a bool but candelete is a Nullable&lt;int&gt;, so code reading the pair
        /// must test one as true or false and the other for null and then for an int value.
        /// </summary>
        private bool _canmodify;
        
        /// <summary>
        /// maxlength, maxshowlen and numpoint are stored exactly as given; nothing here checks
        /// their sign or range, so a negative or zero value passes through unchanged.
        /// </summary>
        private System.Nullable<int> _maxlength;

        private System.Nullable<int> _maxshowlen;

        private System.Nullable<int> _numpoint;

        private bool _isnull;

        private System.Nullable<int> _candelete;

        private string _formatchar;

        private System.Nullable<int> _width;

        private bool _isenum;

        private string _enumtypestring;

        private string _enumtype;

        /// <summary>
        /// needsum is a Nullable&lt;int&gt; rather than a bool, so it can be null, 0 or any other
        /// int, and callers decide which values count.
        /// </summary>
        private System.Nullable<int> _needsum;

        private string _refid;

        /// <summary>
        /// groupid is a plain int, unlike the nullable numbers around it, so an unset group reads
        /// as 0 and can't be told apart from a real group 0.
        /// </summary>
        private int _groupid;

        private string _formatdata;

        private bool _cannotselect;

        private int _colWidth;

        private int _order;

        private string _groupName;

        /// <summary>
        /// _cRefretId backs cRefretId, whose spelling differs in letter case from the cRefRetId
        /// property of ControlsItem and FieldsItem.
        /// </summary>
        private string _cRefretId;

        private bool _bSelfDefine;

        private string _realControlType;

        /// <summary>
        /// refReturn is the only auto-property here, so it has no field in the list above; it is
        /// not checked or tied to cRefretId in any way.
        /// </summary>
        public string refReturn
        {
            get;
            set;
        }
        //实际控件类型
        public string realControlType
        {
            get
            {
                return _realControlType;
            }
            set
            {
                this._realControlType = value;
            }
        }

        public bool bSelfDefine
        {
            get
            {
                return _bSelfDefine;
            }
            set
            {
                this._bSelfDefine = value;
            }
        }

        public string GroupName
        {
            get
            {
                return _groupName;
            }
            set
            {
                this._groupName = value;
            }
        }

        /// <summary>
        /// Order is a plain int with no bounds, so an ascending sort by it puts unset entries,
        /// which read 0, before any entry with a positive order.
        /// </summary>
        public int Order
        {
            get
            {
                return this._order;
            }
            set
            {
                this._order = value;
            }
        }

        public int colWidth
        {
            get
            {
                return this._colWidth;
            }
            set
            {
                this._colWidth = value;
            }
        }

        public string cardnum
        {
            get
            {
                return this._cardnum;
            }
            set
            {
                this._cardnum = value;
            }
        }

        public int vt_id
        {
            get
            {
                return this._vt_id;
            }
            set
            {
                this._vt_id = value;
            }
        }

        public string cardsection
        {
            get
            {
                return this._cardsection;
            }
            set
            {
                this._cardsection = value;
            }
        }

        public string fieldname
        {
            get
            {
                return this._fieldname;
            }
            set
            {
                this._fieldname = value;
            }
        }

        public string carditemname
        {
            get
            {
                return this._carditemname;
            }
            set
            {
                this._carditemname = value;
            }
        }

        public string cardformula1
        {
            get
            {
                return this._cardformula1;
            }
            set
            {
                this._cardformula1 = value;
            }
        }

        public Nullable<int> tabindex
        {
            get
            {
                return this._tabindex;
            }
            set
            {
                this._tabindex = value;
            }
        }

        public Nullable<int> cox
        {
            get
            {
                return this._cox;
            }
            set
            {
                this._cox = value;
            }
        }

        public Nullable<int> coy
        {
            get
            {
                return this._coy;
            }
            set
            {
                this._coy = value;
            }
        }

        public bool showit
        {
            get
            {
                return this._showit;
            }
            set
            {
                this._showit = value;
            }
        }

        public Nullable<int> fieldtype
        {
            get
            {
                return this._fieldtype;
            }
            set
            {
                this._fieldtype = value;
            }
        }

        public Nullable<int> refertype
        {
            get
            {
                return this._refertype;
            }
            set
            {
                this._refertype = value;
            }
        }

        public bool canmodify
        {
            get
            {
                return this._canmodify;
            }
            set
            {
                this._canmodify = value;
            }
        }

        public Nullable<int> maxlength
        {
            get
            {
                return this._maxlength;
            }
            set
            {
                this._maxlength = value;
            }
        }

        public Nullable<int> maxshowlen
        {
            get
            {
                return this._maxshowlen;
            }
            set
            {
                this._maxshowlen = value;
            }
        }

        public Nullable<int> numpoint
        {
            get
            {
                return this._numpoint;
            }
            set
            {
                this._numpoint = value;
            }
        }

        public bool isnull
        {
            get
            {
                return this._isnull;
            }
            set
            {
                this._isnull = value;
            }
        }

        public Nullable<int> candelete
        {
            get
            {
                return this._candelete;
            }
            set
            {
                this._candelete = value;
            }
        }

        public string formatchar
        {
            get
            {
                return this._formatchar;
            }
            set
            {
                this._formatchar = value;
            }
        }

        /// <summary>
        /// width is nullable while colWidth is a plain int, so the two can disagree: width may be
        /// null while colWidth reads 0.
        /// </summary>
        public Nullable<int> width
        {
            get
            {
                return this._width;
            }
            set
            {
                this._width = value;
            }
        }

        public bool isenum
        {
            get
            {
                return this._isenum;
            }
            set
            {
                this._isenum = value;
            }
        }

        /// <summary>
        /// enumtypestring, enumtype and isenum are independent; setting one leaves the others as
        /// they were.
        /// </summary>
        public string enumtypestring
        {
            get
            {
                return this._enumtypestring;
            }
            set
            {
                this._enumtypestring = value;
            }
        }

        public string enumtype
        {
            get
            {
                return this._enumtype;
            }
            set
            {
                this._enumtype = value;
            }
        }

        public Nullable<int> needsum
        {
            get
            {
                return this._needsum;
            }
            set
            {
                this._needsum = value;
            }
        }

        public string refid
        {
            get
            {
                return this._refid;
            }
            set
            {
                this._refid = value;
            }
        }

        public int groupid
        {
            get
            {
                return this._groupid;
            }
            set
            {
                this._groupid = value;
            }
        }

        public string formatdata
        {
            get
            {
                return this._formatdata;
            }
            set
            {
                this._formatdata = value;
            }
        }

        public bool cannotselect
        {
            get
            {
                return this._cannotselect;
            }
            set
            {
                this._cannotselect = value;
            }
        }

        public string cRefretId
        {
            get
            {
                return this._cRefretId;
            }
            set
            {
                this._cRefretId = value;
            }
        }

    }
}
