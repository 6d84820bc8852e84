/*
 * Models one band entry with an index and text fixed at construction and a replaceable BoxGain
 * key. When a channel is indexed, FilterChannel fills band keys from the pool, and it reads them
 * back when writing to the pool. Each assignment of Key raises Changed. Cloning copies index and
 * text and gives the clone the result of key.lhmh(). CreateView wraps a given gain and this band
 * in a SourceSelectionEdit.
 */
using System;
using System.Collections.Generic;

namespace s4sogll
{
    public class FilterBand : s4ob.CloneableModel, s4ob.IChangeNotifier, s4sogll.ISegmentItem
    {
        private int index;
        private string text;
        /// <summary>
        /// Starts as a fresh BoxGain rather than null, so a band built by either constructor has a
        /// key before any assignment.
        /// </summary>
        private s3.BoxGain key = new s3.BoxGain();
        private event s4ob.BoxesChangedHandler childrenChanged;
        private event s4ob.BoxesChangedHandler childrenReset;
        private event s4ob.PropertyChangedHandler changed;

        /// <summary>
        /// Used by GetEmptyClone; index and text stay at 0 and null until FillEmptyClone copies
        /// them.
        /// </summary>
        internal FilterBand()
        {
        }

        internal FilterBand(int bandIndex, string bandText)
        {
            index = bandIndex;
            text = bandText;
        }

        /// <summary>
        /// Index and Text have no setter, so after construction they change only through cloning.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
        }
        public string Text
        {
            get
            {
                return text;
            }
        }
        public s3.BoxGain Key
        {
            get
            {
                return key;
            }
            internal set
            {
                // There is no equality check, so assigning the same key again still raises
                // Changed, tagged with ISegmentItem.
                key = value;
                RaisePropertyChanged("FilterBank", typeof(ISegmentItem));
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription loop as the Changed event below.
        /// </summary>
        public event s4ob.BoxesChangedHandler ChildrenChanged
        {
            add
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }
        public event s4ob.BoxesChangedHandler ChildrenReset
        {
            add
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenReset;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenReset, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenReset;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenReset, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }

        /// <summary>
        /// A band has no child notifiers, so each call returns a new empty list.
        /// </summary>
        public IEnumerable<s4ob.IChangeNotifier> GetChildren()
        {
            return new List<s4ob.IChangeNotifier>();
        }

        public event s4ob.PropertyChangedHandler Changed
        {
            add
            {
                s4ob.PropertyChangedHandler oldDelegate;
                s4ob.PropertyChangedHandler currentDelegate = changed;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.PropertyChangedHandler newDelegate = (s4ob.PropertyChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.PropertyChangedHandler>(ref this.changed, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.PropertyChangedHandler oldDelegate;
                s4ob.PropertyChangedHandler currentDelegate = changed;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.PropertyChangedHandler newDelegate = (s4ob.PropertyChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.PropertyChangedHandler>(ref this.changed, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }
        /// <summary>
        /// Reports ISegmentItem, the same type passed with this band's Key change notifications.
        /// </summary>
        public IEnumerable<Type> GetFilterTypes()
        {
            return new List<Type>() { typeof(ISegmentItem) };
        }

        /// <summary>
        /// There is nothing to lock, because a band holds no child models.
        /// </summary>
        protected override void LockForCloneImpl()
        {
        }

        protected override void UnlockAfterCloneImpl()
        {
        }

        protected override object GetEmptyClone()
        {
            return new s4sogll.FilterBand();
        }

        /// <summary>
        /// Index and text are copied as they are, and the clone's key is whatever key.lhmh()
        /// returns. Event subscribers are not copied.
        /// </summary>
        protected override void FillEmptyClone(object target, IDictionary<s4ob.CloneKey, object> clones)
        {
            (target as s4sogll.FilterBand).index = index;
            (target as s4sogll.FilterBand).text = text;
            (target as s4sogll.FilterBand).key = key.lhmh();
        }

        /// <summary>
        /// Reads the event field once into a local, so the null check and the call see the same
        /// delegate.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName, Type type)
        {
            var handler = changed;
            handler?.Invoke(type, this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each call builds a new view for the given gain, which need not be this band's Key.
        /// </summary>
        public s4ob.IBoxView CreateView(s3.BoxGain gain)
        {
            return new s4sogll.SourceSelectionEdit(gain, this);
        }
    }
}
