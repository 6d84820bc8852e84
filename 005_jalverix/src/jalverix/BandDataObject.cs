/*
 * Holds one ChannelGroupResult as a data object created with DataObjectType.Create; the Band
 * setter only stores the value, and BandLimitingSink reads it when computing band levels.
 */
using BRASATRA.ObjectModel.Interfaces;
using s4ob;

namespace jalverix
{
    internal class BandDataObject : DataObjectBase
    {
        #region Private Members

        private ChannelGroupResult band;

        #endregion
        #region Public Constructors

        public BandDataObject()
            : base(DataObjectType.Create)
        {
        }
        #endregion

        #region Public Properties

        public ChannelGroupResult Band
        {
            get
            {
                return band;
            }
            set
            {
                band = value;
            }
        }
        #endregion
    }
}
