/*
 * Holds one ComplexSpectrum as a data object created with DataObjectType.Create;
 * ScaleEstimatingSink assigns Spectrum between its own BeginUpdate and EndUpdate calls, and the
 * setter itself only stores the value.
 */
using BRASATRA.ObjectModel.Interfaces;
using s4ob;
using s4si;

namespace jalverix
{
    internal class SpectrumDataObject : DataObjectBase
    {
        #region Public Constructors

        public SpectrumDataObject()
            : base(DataObjectType.Create)
        {
        }
        #endregion Public Constructors

        #region Public Properties

        public ComplexSpectrum Spectrum
        {
            get
            {
                return spectrum;
            }
            set
            {
                spectrum = value;
            }
        }
        #endregion

        #region Private Members

        private ComplexSpectrum spectrum;

        #endregion
    }
}
