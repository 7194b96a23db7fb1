/*
 * Shared bindable holder of the PPQ visibility flag and counters; the static constructor creates
 * Instance before first use.
 */
using ManagedInterfaces;

namespace IxroVex
{
    public class PPQCountersAndStatus : BindableObject
    {
        private bool isPPQVisible = false;
        public bool IsPPQVisible
        {
            get { return isPPQVisible; }
            set { SetAndNotify(ref isPPQVisible, value, "IsPPQVisible"); }
        }

        private int processingCounter = 0;
        /// <summary>
        /// PPQDataModel sets this to the count of ProcessingItems after each add or remove batch,
        /// on the UI thread.
        /// </summary>
        public int ProcessingCounter
        {
            get { return processingCounter; }            
            set { SetAndNotify(ref processingCounter, value, "ProcessingCounter"); }
        }

        private int filteredCounter = 0;
        public int FilteredCounter
        {
            get { return filteredCounter; }            
            set { SetAndNotify(ref filteredCounter, value, "FilteredCounter"); }
        }

        static PPQCountersAndStatus()
        {
            Instance = new PPQCountersAndStatus();
        }

        public static PPQCountersAndStatus Instance { get; private set; }

        /// <summary>
        /// Public, so other instances can exist, but PPQDataModel updates only Instance.
        /// </summary>
        public PPQCountersAndStatus()
        {
        }
    }
}
