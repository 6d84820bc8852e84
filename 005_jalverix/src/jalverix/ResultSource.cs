/*
 * Holds the receiver groups computed for a session. Open marks the data invalid, and Close marks
 * it valid again and notifies listeners of the update.
 */
using s4ob;
using BRASATRA.ObjectModel.Interfaces;
using System.Collections.Generic;

namespace jalverix
{
    internal class ResultSource : DataObjectBase, IOptimizationSession, IComputeNode
    {
        private readonly object itemsLock;
        private IList<ReceiverGroup> items = new List<ReceiverGroup>();

        internal ResultSource() : base(DataObjectType.Data)
        {
            itemsLock = new object();
            // Starts valid, so the data counts as usable before any Open call.
            SetValid();
        }

        public IList<ReceiverGroup> Items
        {
            get { return items; }
            set
            {
                lock (itemsLock)
                {
                    items = value;
                }
            }
        }

        public void Open()
        {
            SetInvalid();
        }

        public void Close()
        {
            SetValid();
            NotifyUpdate();
        }
    }
}
