using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Output plugin that exports a matrix to a NetCDF file (*.cdf, *.nc): frmNETCDF chooses the
    /// matrix and the global attributes, NetCDFExportWrapper writes the file.
    /// </summary>
    public class NetCDFWriter : IPlugin, IOutput
    {
        private IApplication app = null;

        /// <summary>
        /// Returns false when the "matrix" entry is absent or null, or when the dialog is cancelled
        /// or closed with no matrix selected; a cancelled save still returns true.
        /// </summary>
        public bool WriteData(Dictionary<string, string> parameter)
        {
            if (!parameter.ContainsKey("matrix") || parameter["matrix"] == null)
                return false;

            using (frmNETCDF dlg = new frmNETCDF(app))
            {
                if (dlg.ShowDialog() != DialogResult.OK || dlg.selectedMatrix == null)
                    return false;

                IMatrix mat = dlg.selectedMatrix;
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Title = "Export";
                    sfd.Filter = "NetCDF files (*.cdf;*.nc)|*.cdf;*.nc|All files (*.*)|*.*";
                    sfd.FileName = mat.GetName() + ".cdf";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        // Attribute names of the ANDI (AIA) NetCDF convention for analytical data.
                        string error = NetCDFExportWrapper.Export(sfd.FileName, mat,
                            new string[] { "dataset_origin", "equipment_id", "equipment_manufacturer", "equipment_type",
                                           "operator_name", "experiment_date_time_stamp" },
                            new string[] { dlg.datasetorigin, dlg.equipment_id, dlg.equipment_manufacturer, dlg.equipment_type,
                                           dlg.operator_name, dlg.experiment_datetime });
                        if (error != null)
                        {
                            MessageBox.Show(error, "NetCDF Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return true;
                        }
                        app.Audit("Exported " + mat.GetName() + " of size " + mat.GetSize(0) + "x" + mat.GetSize(1)
                            + " as NetCDF file to " + sfd.FileName);
                    }
                }
            }
            return true;
        }

        public string GetShortName()
        {
            return "NetCDF file writer";
        }

        public string GetDescription()
        {
            return "Writes NetCDF files(*.cdf, *.nc)";
        }

        public string GetMenuText()
        {
            return "&NetCDF...";
        }

        public string GetHintText()
        {
            return "Exports NetCDF files";
        }

        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return null;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
    }
}
