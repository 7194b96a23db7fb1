/*
 * Hands out stream items one at a time from a source list, in list order, using a cursor that
 * InitSource and ResetIndex move back to the start. GetNext returns null once the cursor passes
 * the end or when no list is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// ServerPickupMechanism
    /// </summary>
    public class RipServerPickupMechanism
    {
        protected List<RTStreamItem> _sourceList;        
        protected int currentIndex;


        /// <summary>
        /// default constructor
        /// </summary>
        public RipServerPickupMechanism()
        {
            _sourceList = new List<RTStreamItem>();
        }

        public List<RTStreamItem> SourceList
        {
            set
            {
                // Only the list reference is stored, so later changes to the caller's list are
                // seen by GetNext. Unlike InitSource, this setter does not reset the cursor.
                _sourceList = value;
            }
        }

        /// <summary>
        /// InitSource
        /// </summary>
        /// <param name="src"></param>
        public void InitSource(List<RTStreamItem> src)
        {
            SourceList = src;
            currentIndex = 0;
        }

        public void ResetIndex()
        {
            currentIndex = 0;
        }

        /// <summary>
        /// GetNext
        /// </summary>
        /// <returns></returns>
        public RTStreamItem GetNext()
        {
            RTStreamItem ret = null;
            if (_sourceList != null && currentIndex < _sourceList.Count)
            {
                ret = _sourceList[currentIndex];
                currentIndex = currentIndex + 1;
            }

            return ret;
        }
    }
}
