/*
 * Two small data types for job choices. JobItemType pairs a display text with a JobLimit.eJobType.
 * JobItemData holds a text, an integer value and an IsCurrent flag; each setter calls
 * BindableObject's Notify with the property name, but only when the value actually changes.
 */
using System.Xml.Serialization;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext
{
    public class JobItemType
    {
        public JobItemType(string str, JobLimit.eJobType typ)
        {
            this.JobText = str;
            this.JobType = typ;
        }
        public string JobText { get; set; }
        public JobLimit.eJobType JobType { get; set; }
    }
    public class JobItemData : BindableObject 
    {
        public JobItemData()
        {
        }

        /// <summary>
        /// Assigns through the setters, so Notify fires for each value that differs from its
        /// default: an empty text fires ItemText because the field starts as null, but a value of 0
        /// does not fire ItemValue.
        /// </summary>
        public JobItemData(string itmTxt, int val) 
        {
            ItemText = itmTxt;
            ItemValue = val; 
        }

        private string _itemText;
        public string ItemText
        {
            get
            {
                return _itemText;
            }
            set
            {
                if (value != _itemText)
                {
                    _itemText = value;
                    Notify("ItemText");
                }
            }
        }

        private int _itemValue;
        public int ItemValue
        {
            get
            {
                return _itemValue;
            }
            set
            {
                if (value != _itemValue)
                {
                    _itemValue = value;
                    Notify("ItemValue");
                }
            }
        }

        private bool _isCurrent;
        public bool IsCurrent
        {
            get
            {
                return _isCurrent;
            }
            set
            {
                if (_isCurrent != value)
                {
                    _isCurrent = value;
                    Notify("IsCurrent");
                }
            }
        }
    }
}
