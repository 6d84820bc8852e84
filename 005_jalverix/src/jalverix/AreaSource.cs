/*
 * Stores the per-area receiver points that ReceiverAreaSink writes and CoherenceSink reads, and
 * reports totals over them. Replacing the list under a lock raises a property-changed notification
 * and then the Progress event. The two counts sum points over all areas or over active areas only.
 * IsActive is true exactly when no active area holds any point.
 */
using s4co;
using s4ob;
using BRASATRA.ObjectModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalverix
{
    internal class AreaSource : DataObjectBase, IStageModel, IComputeNode, IProgressNotifier
    {
        private readonly object stagesLock;
        private IList<AreaReceivers> stages = new List<AreaReceivers>();

        public AreaSource() : base(DataObjectType.Properties)
        {
            stagesLock = new object();
        }

        public event Action Progress;

        public IList<AreaReceivers> Stages
        {
            get { return stages; }
            set
            {
                lock (stagesLock)
                {
                    stages = value;
                }

                OnPropertyChanged("ReceiversInAreas");
                EventRaiser.Raise(Progress);
            }
        }

        public int MinCount
        {
            get
            {
                int count = 0;
                lock (stagesLock)
                {
                    foreach (AreaReceivers area in stages)
                    {
                        count += area.Points.Count;
                    }
                }

                return count;
            }
        }

        public int MaxCount
        {
            get
            {
                int count = 0;
                lock (stagesLock)
                {
                    // An area adds to this sum only when its IsActive flag is set, and an empty
                    // list gives 0.
                    count += stages.Where(area => area.IsActive).Sum(area => area.Points.Count);
                }

                return count;
            }
        }

        public bool IsActive
        {
            get { return MaxCount == 0; }
        }
    }
}
