/*
 * Turns a table of warning records into a single-column string matrix of readable outlier and
 * model-quality messages. GetOutlierWarnings reads the integer in column 1 of every row and keeps
 * each distinct value once, in first-seen order. Each value goes to GetOutlierWarningIDs, and the
 * code that call returns picks a fixed message text. Recognized messages are written to
 * consecutive rows from the top, and codes with no message are skipped. The finished matrix
 * carries the metadata pair type = warnings.
 */
using System;
using System.Timers;

using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    //Specialized 
    using LogL = global::ELROTIA.Interfaces.LogLevel;

	public partial class Matrix : IMatrix
	{
        /// <summary>
        /// Expects rows that are warning records with the identifier in column 1; no other column
        /// is read. With zero input rows it asks for a 0-by-1 matrix, which still gets the metadata
        /// tag.
        /// </summary>
        public static IMatrix GetOutlierWarnings(IMatrix warnings)
        {
            // Holds the message chosen by the switch. Every case that reaches SetElement assigns
            // it first, so text from an earlier identifier is never written again for a later one.
            string tempStr = string.Empty;

            // Distinct identifiers in first-seen order. List.Contains is a linear scan, so an
            // identifier repeated across rows produces at most one entry and one output row.
            List<int> ids = new List<int>();
            for (int t = 0; t < warnings.GetSize(0); t++)
            {
                // Convert.ToInt32 accepts the boxed numeric or string value the element holds. A
                // floating value is rounded to the nearest integer, with halves going to the even
                // neighbor, and a non-numeric string throws.
                int id = Convert.ToInt32(warnings.GetElement(new long[] { t, 1 }));
                if (!ids.Contains(id))
                    ids.Add(id);
            }

            // Sized for one row per distinct identifier before it is known how many of them map to
            // a message, so rows beyond the last message written are left untouched by this
            // method.
            IMatrix mat = new ELROTIA.Interfaces.Matrix("Outlier Warnings", DataType.TString, new long[] { ids.Count, 1 });

            // i walks the identifiers while t is the next free output row. t advances only when a
            // message is written, which packs results upward: identifiers whose codes are 100, an
            // unrecognized value, then 130 fill rows 0 and 1 and leave row 2 unwritten.
            for (int i = 0, t = 0; i < ids.Count; i++)
            {
                // The switch is on the returned code, not on the identifier, so two different
                // identifiers that map to the same code produce the same message twice.
                int msg = GetOutlierWarningIDs(ids[i]);

                switch (msg)
                {
                    case 100:
                        tempStr = "Some outlying samples have been detected in X";
                        break;
                    case 101:
                        tempStr = "Some outlying samples have been detected in Y";
                        break;
                    case 110:
                        tempStr = "Some badly described X-variables have been detected.\r\n\rThis may indicate low correlation among groups of variables. Total explained variance can possibly be improved if some variables are discarded";
                        break;
                    // Shares its first sentence with 110; the second paragraph points at weak
                    // correlation between Y and X rather than among the X-variables.
                    case 111:
                        tempStr = "Some badly described X-variables have been detected.\r\n\r\nThis indicates that some of the Y-variables are weakly correlated with X.";
                        break;
                    case 120:
                        tempStr = "Some samples are badly described for some of the X-variables.\r\n\r\nIndividual outliers.";
                        break;
                    case 121:
                        tempStr = "Some samples are badly described for some of the Y-variables.\r\n\r\nIndividual outliers.";
                        break;
                    case 130:
                        tempStr = "Some influential samples have been detected.";
                        break;
                    case 131:
                        tempStr = "Some extreme samples have been detected. These may have had a large influence on the model";
                        break;
                    case 140:
                        tempStr = "Residual Calibration variance is very low compared to the Validation variance (X).\r\nThe Validation samples do not span the same region as the Calibration set, or there are some very unique Validation samples.";
                        break;
                    case 141:
                        tempStr = "Residual Calibration variance is very low compared to the Validation variance (Y).\r\nThe Validation samples do not span the same region as the Calibration set, or there are some very unique Validation samples.";
                        break;
                    case 150:
                        tempStr = "Residual Validation variance is very low compared to the Calibration variance (X).\r\nThe Validation and Calibration sets may be very different from each other, or there may be a few very unique Calibration samples.";
                        break;
                    case 151:
                        tempStr = "Residual Calibration variance is small compared to the Calibration variance (Y).\r\nThe Validation and Calibration sets may be very different from each other, or there may be a few very unique Calibration samples.";
                        break;
                    case 160:
                        tempStr = "Error in X increases in early components.\r\n\r\nThis may indicate either: Lack of representativity, Outliers or Small number of significant components";
                        break;
                    case 161:
                        tempStr = "Error in Y increases in early components.\r\n\r\nThis may indicate either: Lack of representativity, Outliers or Small number of significant components";
                        break;
                    case 170:
                        tempStr = "Total explained X-variance is very small (Calibration or Validation).\r\nThis may indicate that the relationship between X-variables is very low. Outliers is also a possibility. The model may be improved by using only a subset of the X-variables.";
                        break;
                    case 171:
                        tempStr = "Total explained Y-variance is very small (Calibration or Validation).\r\nThis may indicate that the relationship between Y-variables is very low. Outliers is also a possibility. The model may be improved by using only a subset of the Y-variables.";
                        break;
                    case 180:
                        tempStr = "Multiple Correlation for Validation is much smaller than Multiple Correlation for Calibration.\r\n\r\nThis may indicate lack of representativity for the Calibration set or very unique samples.";
                        break;
                    case 181:
                        tempStr = "Multiple Correlation for Calibration is much smaller than Multiple Correlation for Validation.\r\n\r\nThis may indicate lack of representativity for the Validation set or very unique samples.";
                        break;
                    case 300:
                        tempStr = "The PCA performed on the Y-variables may not be valid.\r\n\r\nRun a separate PCA analysis on the same Y-variables for interpretation and validation.";
                        break;
                    case 350:
                        tempStr = "Some design samples were removed from the design prior to the analysis.\r\n\r\nThis may cause significances to appear higher than they should be.";
                        break;
                    case 400:
                        tempStr = "The first two components do not describe the model properly.";
                        break;
                    case 500:
                        tempStr = "Some eigenvalues of the X-matrix for the Linear model are close to zero.\r\n\r\nThe Linear model may be unstable. Steepest Ascent results must be interpreted with care.";
                        break;
                    case 501:
                        tempStr = "Some eigenvalues of the X-matrix for the Quadratic model are close to zero.\r\nThe Quadratic model may be unstable. Max/Min/Saddle points, Canonical Directions and Steepest Ascent results must be interpreted with care. Try a Linear model instead.";
                        break;
                    case 502:
                        tempStr = "Some eigenvalues of the b-coefficient matrix Theta are close to zero for at least one of the Y-variables.\r\n\r\nThis may indicate that the response surface is quite flat in directions with the smallest eigenvalues.";
                        break;
                    case 505:
                        tempStr = "Some eigenvalues in the X-matrix for the model are close to zero.\r\n\r\nThe model may be unstable.";
                        break;
                    case 510:
                        tempStr = "The X-matrix does not have full rank, ie. there are linearly dependent X-variables in the data table.\r\n\r\nThe b-coefficients and related results are not properly defined.";
                        break;
                    case 520:
                        tempStr = "There are only sufficient samples to fit the model exactly to the data. The residuals are therefore zero, and the residual-related results have no meaning.";
                        break;
                    case 530:
                        tempStr = "The rank of the X-matrix changes from segment to segment in Full Cross Validation, or is different between Calibration and Validation.\r\nThis may cause interpretation problems for the Validation results.";
                        break;
                    case 600:
                        tempStr = "The calculation is performed using more components than suggested for the model or models.";
                        break;
                    default://Unknown outlier ID
                        // Skips SetElement without advancing t, so an unrecognized code leaves no
                        // gap between written rows.
                        continue;
                }
                // The post-increment writes at row t and then moves the cursor; column 0 is the
                // only column.
                mat.SetElement(tempStr, new long[] { t++, 0 });
            }
            // Set after the loop, so the tag is applied whether or not any message was written.
            mat.SetMetadata("type", "warnings");
            return mat;
        }
	}
}
