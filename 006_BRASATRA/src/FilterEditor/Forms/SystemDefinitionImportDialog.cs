/*
 * Fixed topmost dialog without a control box that reports import progress through its bar's
 * maximum and value. Callers close it through IProgressDialog.CloseDialog.
 */
using System;
using System.Windows.Forms;

namespace FilterEditor.Forms
{
    public partial class SystemDefinitionImportDialog : Form, IProgressDialog
    {
        public SystemDefinitionImportDialog()
        {
            InitializeComponent();
        }

        public Int32 ProgressMaximum
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        /// <summary>
        /// ProgressBar rejects values outside its range, so set ProgressMaximum before moving
        /// ProgressValue past the old maximum.
        /// </summary>
        public Int32 ProgressValue
        {
            get
            {
                return progressBar.Value;
            }
            set
            {
                progressBar.Value = value;
            }
        }

        void IProgressDialog.CloseDialog()
        {
            Close();
        }

        /// <summary>
        /// ShowDialog blocks the caller until the dialog closes.
        /// </summary>
        public void ShowImportDialog()
        {
            this.ShowDialog();
        }
    }
}
