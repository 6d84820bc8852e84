/*
 * Holds a ColorVector model as a data object of type TransferFunction, exposed through the Model
 * property.
 */
using BRASATRA.ObjectModel.Interfaces;
using s4co;
using s4ob;

namespace jalverix
{
    internal class ModelDataObject : DataObjectBase
    {
        #region Public Constructors

        public ModelDataObject()
            : base(DataObjectType.TransferFunction)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public ColorVector Model
        {
            get
            {
                return model;
            }
            set
            {
                // Unlike the other data objects' setters, assigning Model also calls the base
                // EndUpdate right after the value is stored.
                model = value;
                EndUpdate();
            }
        }
        #endregion Public Properties

        #region Private Members

        private ColorVector model;

        #endregion Private Members
    }
}
