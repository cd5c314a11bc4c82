/*
 * Runs one of several univariate and multivariate statistical tests that the user picks in a
 * dialog, and packages the outcome as a result tree. Analyze shows the dialog, converts the chosen
 * matrices to the native TMatrix form, and times a call into an external numeric library. It then
 * builds a node tree holding read-only copies of the input data and a statistics matrix, and fills
 * result metadata with a text report. Analyze passes the dialog the host reference that Initialize
 * stored, so Initialize should run first. A cancelled dialog yields a null result.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices; // for external calls

using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{  

	/// <summary>
	/// Serves as both an analysis and a plugin. The getters below supply menu text, tooltips and
	/// icon to the host, and all computation lives in Analyze, which branches on the dialog's test
	/// index.
	/// </summary>
	public class UnivariateTests : IAnalysis, IPlugin
	{
		/// <summary>
		/// Native entry points in the numeric library. Each takes converted TMatrix inputs and
		/// writes outputs through ref doubles or an output matrix. Analyze treats a return value of
		/// -1 from the F, Bartlett, Levene, t and KS functions as failure, and otherwise uses the
		/// float return as the test statistic.
		/// </summary>
		[DllImport("corenumeric.dll")]
		static extern float STAT_FTest(TMatrix X, TMatrix Y, float alpha, ref double tableF, ref double pval);
		[DllImport("corenumeric.dll")]
		static extern float STAT_BartlettsTest(TMatrix X, TMatrix Y, float alpha, ref double tableChi, ref double pval);
		[DllImport("corenumeric.dll")]
		static extern float STAT_LevenesTest(TMatrix X, TMatrix Y, float alpha, ref double tableF, ref double pval);
		[DllImport("corenumeric.dll")]
		static extern float STAT_PairedTTest(TMatrix X, TMatrix Y, ref double tableT, ref double pval, float alpha, bool twosided);
		[DllImport("corenumeric.dll")]
		static extern float STAT_TTest(TMatrix X, TMatrix Y, ref double tableT, ref double pval, float alpha, bool twosided, bool equalvars);
		[DllImport("corenumeric.dll")]
		static extern int STAT_KSTest(TMatrix X, TMatrix cdf, int tail, float alpha, ref double crit, ref double critlc, ref double pvalue, ref double kstat);
		[DllImport("corenumeric.dll")]
		static extern int STAT_Mardia(TMatrix X, float alpha, TMatrix results);

		/// <summary>
		/// Host application reference, set only by Initialize and handed to the dialog in Analyze.
		/// </summary>
		IApplication app;

		/// <summary>
		/// Executes analysis of data
		/// </summary>
		/// <param name="parameter">Optional parameters for the analysis</param>
		/// <returns>An result object</returns>
		public IResult Analyze(Dictionary<string, string> parameter)
		{
			// Stays null unless the dialog closes with OK, so callers must handle a null result.
			IResult analysis = null;

			// Encapsulated form with using statement
			using (frmUnivariateTests f = new frmUnivariateTests(app))
			{
				// Report text is built up per branch and stored as the result's "origin" metadata.
				string report = "";

				// Any dialog result other than OK skips all branches and leaves analysis null.
				if (f.ShowDialog() == DialogResult.OK)
				{
					// The result is created before the test is known; each branch then renames it
					// and adds its own metadata.
					analysis = new Result("Statistical test");
					analysis.SetMetadata("modeltype", "teststat");
					analysis.SetMetadata("creator", this.GetType().FullName);

					/////////////////////////////////////////
					// Kolmogorov-Smirnov normality test
					/////////////////////////////////////////
					if (f.test == 0)
					{
						// Test index 0 is the Kolmogorov-Smirnov normality test, which uses only
						// the X selection.
						analysis.SetName("Kolmogorov-Smirnov normality test");
						analysis.SetMetadata("test", "KS");

						TMatrix X, Z;
						int i, returnValue;
						// All four outputs are set by reference in the native call; they are
						// zeroed so they hold defined values if the call leaves them untouched.
						double critical = 0, criticallc = 0, pvalue = 0, kstat = 0;

						// Initializations
						X = Matrix.ConvertIMatrixToTMatrix(f.selectedX);
						// Only NaNs in the first column are counted, so the output width fits a
						// single-variable selection with missing values dropped.
						i = GetMissingValueCount(f.selectedX);
						// The output holds five rows, one per label below, and one column per
						// non-missing sample. For example, 10 rows with 2 NaNs in column 0 give a
						// 5 by 8 matrix.
						Z = Matrix.AllocateTMatrix(5, (long)(X.NumRows - i));
						// The tail argument sent to the native call is 0 here, while the dialog's
						// tail value is only recorded as metadata.
						int tail = 0;
						critical = 0;
						criticallc = 0;
						pvalue = 0;
						kstat = 0;

						// Compute the test
						DateTime d = DateTime.Now;							
						// The two timestamps around each native call give the computation time
						// written at the end of the report.
						returnValue = STAT_KSTest(X, Z, tail, f.alpha, ref critical, ref criticallc, ref pvalue, ref kstat);
						DateTime d2 = DateTime.Now;

						// Test statistic valid
						if (returnValue != -1)
						{
							// The statistics matrix is built only when the native call did not
							// return -1; otherwise no data or CDF nodes are added.
							IMatrix Zmatrix = Matrix.ConvertTMatrixToIMatrix(Z);
							Zmatrix.SetInternalName("Stats");
							Zmatrix.SetName("Normality test");
							// Numbers are written with the invariant culture, so the stored
							// metadata always uses a period as the decimal separator whatever the
							// user's locale.
							Zmatrix.SetMetadata("alpha", f.alpha.ToString(CultureInfo.InvariantCulture));
							Zmatrix.SetMetadata("tail", f.tail.ToString(CultureInfo.InvariantCulture));
							Zmatrix.SetMetadata("KS", kstat.ToString(CultureInfo.InvariantCulture));
							Zmatrix.SetMetadata("pvalue", pvalue.ToString(CultureInfo.InvariantCulture));
							Zmatrix.SetMetadata("Critical", critical.ToString(CultureInfo.InvariantCulture));
							Zmatrix.SetMetadata("CriticalLC", criticallc.ToString(CultureInfo.InvariantCulture));
							
							Zmatrix.SetMetadata("testname", "Kolmogorov-Smirnov test");
							
							// These five labels name the rows of Z in the order the native routine
							// fills them; row 4, the sample index, is read back below to relabel
							// columns.
							string[] colLabels = { "sorted x", "empirical cdf", "z scores", "normal cdf", "sample index" };
							// One level of headers on dimension 0 holds the five row labels.
							Zmatrix.SetHeaderCount(0, 1);
							Zmatrix.SetHeaders(0, 0, colLabels);
							Zmatrix.SetMetadata("numformat", "0.0000");

							// Create result
							Node root = new Node(analysis);
							Node dataNode = new Node("Data");
							root.AddChildNode(dataNode);

							// Create input data
							IMatrix Xmatrix = f.selectedX.Clone();
							// The clone keeps the dialog's matrix separate from the copy shown in
							// the result tree, and locking it prevents edits there.
							Xmatrix.SetName("X", "x");
							// Origin text records the copy's name, its row by column size and the
							// local creation time.
							Xmatrix.SetMetadata("origin", "Name : " + Xmatrix.GetName() + Environment.NewLine +
								"Size : " + Xmatrix.GetSize(0) + " X " + Xmatrix.GetSize(1) + Environment.NewLine + "Created : " + DateTime.Now.ToString());
							Xmatrix.SetEditable(false);
							Node valuesNode = new Node(Xmatrix);

							// Column headers for Z are added only when the input has row headers
							// to draw names from.
							if (Xmatrix.GetHeaderCount(0) > 0)
							{
								Zmatrix.SetHeaderCount(1, 1);
								Object[] varLabels = Xmatrix.GetHeaders(0, 0);
								// One label per column of Z, meaning one per non-missing sample.
								string[] varLabelsTmp = new string[Zmatrix.GetSize(1)];
								string lbl;
								for( i = 0; i < varLabelsTmp.Length; i++)
								{
									// Row 4 stores the zero-based original row of each sorted
									// value, which maps each sorted column back to its sample's
									// header.
									int sampleIndex = Convert.ToInt32(Zmatrix.GetElement(4, i));
									if (varLabels[sampleIndex] != null)
									{
										lbl = (string)varLabels[sampleIndex];
										lbl = lbl.Trim();
										// Blank or whitespace-only headers fall back to a
										// positional name, so sample index 3 becomes "R4".
										if (lbl.Length == 0)
											lbl = "R" + Convert.ToString((sampleIndex + 1));
									}
									else
									{
										// A null header takes the same fallback as a blank one.
										lbl = "R" + Convert.ToString((sampleIndex + 1));
									}
									varLabelsTmp[i] = lbl;
								}
								// These labels go on dimension 1, which the five row labels leave
								// free.
								Zmatrix.SetHeaders(1, 0, varLabelsTmp);
							}
							Zmatrix.SetEditable(false);
							dataNode.AddChildNode(valuesNode);

							// Create results
							Node statNode = new Node("CDF");
							Node ZZ = new Node(Zmatrix);
							statNode.AddChildNode(ZZ);
							root.AddChildNode(statNode);
							// The root node wraps the result itself, with "Data" and "CDF"
							// children beneath it.
							analysis.AddRootNode(root);
							analysis.SetMetadata("viewer", "statviewer");
						}

						// Set common metadata
						// Description first
						analysis.SetMetadata("testname", "Kolmogorov-Smirnov test");
						// This assignment replaces anything in report; the conclusion lines are
						// added only if the test ran.
						report = "Kolmogorov-Smirnov test of normality";
						if (returnValue != -1)
						{
							report += Environment.NewLine + "Test conclusion: ";
							// Rejection compares the KS statistic with the criticallc output, not
							// with critical.
							if (kstat > criticallc)
							{
								report += "Assumption of normality is rejected";
							} else {
								report += "Assumption of normality cannot be rejected";
							}
							report += Environment.NewLine + "Note: Critical value approximation is better for large samples";
						}

						string sampleRange, variableRange, dataType, dataName;
						// If no row range was recorded, the full range is shown; 25 rows gives
						// "1-25".
						if (f.selectedX.GetMetadata("rowrange") == null)
						{
							sampleRange = string.Format("1-{0}", f.selectedX.GetSize(0).ToString());
						}
						else
						{
							sampleRange = f.selectedX.GetMetadata("rowrange");
						}
						if (f.selectedX.GetMetadata("colrange") == null)
						{
							variableRange = string.Format("1-{0}", f.selectedX.GetSize(1).ToString());
						}
						else
						{
							variableRange = f.selectedX.GetMetadata("colrange");
						}
						dataType = f.selectedX.GetMetadata("datatype");
						// Only the exact value "spectra" is reported as spectral; a missing or
						// other value reads as non-spectral.
						if (dataType != null && dataType == "spectra")
						{
							dataType = "Spectra";
						}
						else
						{
							dataType = "Non-spectra";
						}
						dataName = string.Empty;
						// For a sub-selection the parent matrix's name is reported, so the report
						// names the source dataset and not the selection.
						if (f.selectedX.GetParentMatrix() != null)
						{
							dataName = f.selectedX.GetParentMatrix().GetName();
						}
						else
						{
							dataName = f.selectedX.GetName();
						}

						report += Environment.NewLine + "Raw data used: ";
						report += Environment.NewLine + "       Name: " + dataName;
						report += Environment.NewLine + "       Type: " + dataType + " data";
						report += Environment.NewLine + "       Size: " + f.selectedX.GetSize(0) + " samples, " + f.selectedX.GetSize(1) + " variables";
						report += Environment.NewLine + "       Sample set: " + sampleRange;
						report += Environment.NewLine + "       Variable set: " + variableRange;
						// Missing keep-out metadata is null, and string concatenation turns it
						// into an empty field.
						report += Environment.NewLine + "       Samples kept out: " + f.selectedX.GetMetadata("rowkeepout");
						report += Environment.NewLine + "       Variables kept out: " + f.selectedX.GetMetadata("columnkeepout") + Environment.NewLine;
						TimeSpan ts = d2 - d;
						report += Environment.NewLine + "Created: " + System.DateTime.Now;
						report += Environment.NewLine + "Computation time: " + ts.ToString();

						analysis.SetMetadata("origin", report);
					}

					/////////////////////////////////////////
					// T-test
					/////////////////////////////////////////
					if (f.test == 3 | f.test == 2 | f.test == 1)
					{
						// Test indices 1, 2 and 3 share this t-test branch; the following else-if
						// chain hangs off this if, so index 0 also checks it and simply matches
						// nothing.
						analysis.SetMetadata("test", "t");
						// Two-sided is the default; a dialog tail of 1 makes it one-sided.
						bool mytail = true;
						// Equal variances is the default; index 2 chooses the unequal-variance
						// form, which is passed as the equalvars argument.
						bool mystestOrDiff = true;

						if (f.test == 2)
						{
							mystestOrDiff = false;
						}

						if (f.tail == 1)
						{
							mytail = false;
						}

						// Both X and Y selections are converted for every t-test variant.
						TMatrix X = Matrix.ConvertIMatrixToTMatrix(f.selectedX);
						TMatrix Y = Matrix.ConvertIMatrixToTMatrix(f.selectedY);

						double tableT = 0;
						double returnValueT = 0;
						double pval = 0;

						DateTime d = DateTime.Now;
						// Index 3 takes the paired routine, which has no equal-variance flag;
						// indices 1 and 2 take the two-sample routine.
						if (f.test == 3)
						{
							returnValueT = STAT_PairedTTest(X, Y, ref tableT, ref pval, f.alpha, mytail);
						}
						else
						{
							returnValueT = STAT_TTest(X, Y, ref tableT, ref pval, f.alpha, mytail, mystestOrDiff);
						}
						DateTime d2 = DateTime.Now;

						if (f.test == 3)
						{
							analysis.SetName("Student's t test (pairwise)");
						}
						else
						{
							analysis.SetName("Student's t test");
						}

						//if our t is real, set parameters on the analysis
						if (returnValueT != -1)
						{
							// A 4 by 1 column holding the t statistic, table t, p-value and alpha
							// in that order, matching the row labels set below.
							IMatrix DM = new Matrix("Student's t", DataType.DataTypeDouble, 4, 1);
							DM.SetInternalName("Stats");

							DM.SetElement(returnValueT, 0, 0);
							DM.SetElement(tableT, 1, 0);
							DM.SetElement(pval, 2, 0);
							DM.SetElement(f.alpha, 3, 0);
							// Format "0.####" shows at most four decimals and drops trailing
							// zeros.
							DM.SetMetadata("numformat", "0.####");

							string[] rowlabels = new string[4] { "t statistic", "Table t", "p-value", "alpha" };
							DM.SetHeaderCount(0, 1);
							DM.SetHeaders(0, 0, rowlabels);
							DM.SetMetadata("alpha", f.alpha.ToString(CultureInfo.InvariantCulture));
							// The tail stored here is the dialog value, where 1 means one-tailed.
							DM.SetMetadata("tail", Convert.ToString(f.tail));

							DM.SetEditable(false);

							// Both inputs are cloned and locked so the result tree holds read-only
							// copies independent of the dialog's selections.
							IMatrix Xmatrix = f.selectedX.Clone();
							Xmatrix.SetName("X", "x");
							Xmatrix.SetEditable(false);
							IMatrix Ymatrix = f.selectedY.Clone();
							Ymatrix.SetName("Y", "y");
							Ymatrix.SetEditable(false);

							Node valuesXNode = new Node(Xmatrix);
							Node valuesYNode = new Node(Ymatrix);

							// The root node wraps the result, with a "Data" node holding X and Y
							// and a "Test statistics" node holding the statistics matrix.
							Node analysisFtestNode = new Node(analysis);
							Node dataFtestNode = new Node("Data");
							analysisFtestNode.AddChildNode(dataFtestNode);
							dataFtestNode.AddChildNode(valuesXNode);
							dataFtestNode.AddChildNode(valuesYNode);

							Node FtestNode = new Node("Test statistics");

							Node DMn = new Node(DM);
							FtestNode.AddChildNode(DMn);

							analysisFtestNode.AddChildNode(FtestNode);
							analysis.AddRootNode(analysisFtestNode);
						}

						// Set common metadata
						// Description first
						if (f.test == 3)
						{
							// The heading set here is stored as "testname" before the conclusion
							// is added, so that metadata carries only the variant's name.
							report = "Student's t test (paired samples)";
						}
						else if (f.test == 2)
						{
							report = "Student's t test (unequal variances)";
						}
						else if (f.test == 1)
						{
							report = "Student's t test (equal variances)";
						}

						analysis.SetMetadata("testname", report);
						analysis.SetMetadata("statistic", "Student's t");

						// Report specific stuff
						if (returnValueT != -1)
						{
							analysis.SetMetadata("viewer", "statviewer");
							report += Environment.NewLine + "Test conclusion: ";
							// The absolute t is compared with table t, so a large negative
							// statistic also counts as significant.
							if (Math.Abs(returnValueT) > tableT)
							{
								report += "The variable means differ significantly";
							}
							else
							{
								report += "The variable means are not significantly different";
							}
							report += Environment.NewLine + "Alpha ";

							// The tail wording uses the same rule as the mytail flag, where 1
							// means one-tailed.
							if (f.tail == 1)
							{
								report += " (one-tailed): ";
							}
							else
							{
								report += " (two-tailed): ";
							}
							report += Convert.ToString(f.alpha);
						}

						// Range metadata is printed as is and becomes empty text when a selection
						// lacks it.
						report += Environment.NewLine + "Raw data used: " + Environment.NewLine;
						report += Environment.NewLine + "  X: " + f.selectedX.GetSize(0) + " Samples, " + f.selectedX.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedX.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedX.GetMetadata("colrange") + Environment.NewLine;
						report += Environment.NewLine + "  Y: " + f.selectedY.GetSize(0) + " Samples, " + f.selectedY.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedY.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedY.GetMetadata("colrange") + Environment.NewLine;
						// The computation time covers only the native call, not the tree building.
						TimeSpan ts3 = d2 - d;
						report += Environment.NewLine + "Created: " + System.DateTime.Now;
						report += Environment.NewLine + "Computation time: " + ts3.ToString();

						analysis.SetMetadata("origin", report);
					}
					///////////////////////////////////
					// Levenes Test for Equal Variances
					///////////////////////////////////
					else if (f.test == 4)
					{

						// Test index 4, Levene's test on the X and Y selections.
						TMatrix DMX = Matrix.ConvertIMatrixToTMatrix(f.selectedX);
						TMatrix DMY = Matrix.ConvertIMatrixToTMatrix(f.selectedY);
						double tableF = 0;
						double returnValueF = 0;
						double pval = 0;

						analysis.SetName("Levene's test");
						analysis.SetMetadata("test", "levene");

						DateTime d = DateTime.Now;
						returnValueF = STAT_LevenesTest(DMX, DMY, f.alpha, ref tableF, ref pval);
						DateTime d2 = DateTime.Now;

						// This matrix is built even when the native call fails, but it enters the
						// tree only on success.
						IMatrix DM = new Matrix("Levene's test", DataType.DataTypeDouble, 4, 1);
						DM.SetElement(returnValueF, 0, 0);
						DM.SetElement(tableF, 1, 0);
						DM.SetElement(pval, 2, 0);
						DM.SetElement(f.alpha, 3, 0);
						DM.SetMetadata("alpha", Convert.ToString(f.alpha, CultureInfo.InvariantCulture));
						DM.SetInternalName("Stats");
						DM.SetMetadata("test", "levene");
						DM.SetEditable(false);

						DM.SetMetadata("numformat", "0.####");
						string[] rowlabels = new string[4] { "Levene's W", "Table F", "p-value", "alpha" };
						DM.SetHeaderCount(0, 1);
						DM.SetHeaders(0, 0, rowlabels);

						//if our F is real, set parameters on the analysis
						if (returnValueF != -1)
						{
							// Input copies and the node tree are added only when the statistic is
							// not -1, leaving the result without root nodes on failure.
							IMatrix Xmatrix = f.selectedX.Clone();
							Xmatrix.SetName("X", "x");
							Xmatrix.SetEditable(false);
							IMatrix Ymatrix = f.selectedY.Clone();
							Ymatrix.SetName("Y", "y");
							Ymatrix.SetEditable(false);

							Node valuesXNode = new Node(Xmatrix);
							Node valuesYNode = new Node(Ymatrix);

							Node analysisFtestNode = new Node(analysis);
							Node dataFtestNode = new Node("Data");
							analysisFtestNode.AddChildNode(dataFtestNode);
							dataFtestNode.AddChildNode(valuesXNode);
							dataFtestNode.AddChildNode(valuesYNode);

							Node FtestNode = new Node("Test statistics");

							Node DMn = new Node(DM);
							FtestNode.AddChildNode(DMn);

							analysisFtestNode.AddChildNode(FtestNode);
							analysis.AddRootNode(analysisFtestNode);

							analysis.SetMetadata("viewer", "statviewer");
						}

						// Only this branch and the following two put their name in metadata and
						// not in report.
						analysis.SetMetadata("testname", "Levene's test");

						// Report
						if (returnValueF != -1)
						{
							// Report has no heading in this branch, so the text begins with this
							// newline.
							report += Environment.NewLine + "Test conclusion: ";
							// The statistic is rejected when it exceeds the table F value from the
							// native call.
							if (returnValueF > tableF)
							{
								report += "The variable variances differ significantly";
							}
							else
							{
								report += "The variable variances are not significantly different";
							}
							report += Environment.NewLine + "Alpha: " + Convert.ToString(f.alpha);
						}

						report += Environment.NewLine + "Raw data used: " + Environment.NewLine;
						report += Environment.NewLine + "  X: " + f.selectedX.GetSize(0) + " Samples, " + f.selectedX.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedX.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedX.GetMetadata("colrange") + Environment.NewLine;
						report += Environment.NewLine + "  Y: " + f.selectedY.GetSize(0) + " Samples, " + f.selectedY.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedY.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedY.GetMetadata("colrange") + Environment.NewLine;
						TimeSpan ts3 = d2 - d;
						report += Environment.NewLine + "Created: " + System.DateTime.Now;
						report += Environment.NewLine + "Computation time: " + ts3.ToString();

						analysis.SetMetadata("origin", report);
					}

					////////////////////////
					// Bartlett's Test
					////////////////////////
					else if (f.test == 5)
					{

						// Test index 5, Bartlett's test, built like the Levene branch with a
						// chi-square critical value instead of table F.
						TMatrix DMX = Matrix.ConvertIMatrixToTMatrix(f.selectedX);
						TMatrix DMY = Matrix.ConvertIMatrixToTMatrix(f.selectedY);
						double tableChi = 0;
						double returnValueChi = 0;
						double pval = 0;

						analysis.SetName("Bartlett's test");
						analysis.SetMetadata("test", "bartlett");

						DateTime d = DateTime.Now;
						returnValueChi = STAT_BartlettsTest(DMX, DMY, f.alpha, ref tableChi, ref pval);
						DateTime d2 = DateTime.Now;

						// As in Levene's branch, the matrix is built before the success check and
						// discarded on failure.
						IMatrix DM = new Matrix("Bartlett's test", DataType.DataTypeDouble, 4, 1);
						DM.SetElement(returnValueChi, 0, 0);
						DM.SetElement(tableChi, 1, 0);
						DM.SetElement(pval, 2, 0);
						DM.SetElement(f.alpha, 3, 0);
						DM.SetMetadata("alpha", Convert.ToString(f.alpha, CultureInfo.InvariantCulture));
						DM.SetInternalName("Stats");
						DM.SetMetadata("test", "bartlett");
						DM.SetEditable(false);

						DM.SetMetadata("numformat", "0.####");

						string[] rowlabels = new string[4] { "Bartlett's test statistic", "Table Chi-square", "p-value", "alpha" };
						DM.SetHeaderCount(0, 1);
						DM.SetHeaders(0, 0, rowlabels);

						//if our statistic is real, set parameters on the analysis
						if (returnValueChi != -1)
						{
							IMatrix Xmatrix = f.selectedX.Clone();
							Xmatrix.SetName("X", "x");
							Xmatrix.SetEditable(false);
							IMatrix Ymatrix = f.selectedY.Clone();
							Ymatrix.SetName("Y", "y");
							Ymatrix.SetEditable(false);

							Node valuesXNode = new Node(Xmatrix);
							Node valuesYNode = new Node(Ymatrix);

							Node analysisFtestNode = new Node(analysis);
							Node dataFtestNode = new Node("Data");
							analysisFtestNode.AddChildNode(dataFtestNode);
							dataFtestNode.AddChildNode(valuesXNode);
							dataFtestNode.AddChildNode(valuesYNode);

							Node FtestNode = new Node("Test statistics");

							Node DMn = new Node(DM);
							FtestNode.AddChildNode(DMn);

							analysisFtestNode.AddChildNode(FtestNode);
							analysis.AddRootNode(analysisFtestNode);

							analysis.SetMetadata("viewer", "statviewer");
						}

						analysis.SetMetadata("testname", "Bartlett's test");

						// Report stuff
						if (returnValueChi != -1)
						{
							report += Environment.NewLine + "Test conclusion: ";
							// Variances are reported as differing when the statistic exceeds the
							// chi-square table value.
							if (returnValueChi > tableChi)
							{
								report += "The variable variances differ significantly";
							} else {
								report += "The variable variances are not significantly different";
							}
							report += Environment.NewLine + "Alpha: " + Convert.ToString(f.alpha);
						}

						report += Environment.NewLine + "Raw data used: " + Environment.NewLine;
						report += Environment.NewLine + "  X: " + f.selectedX.GetSize(0) + " Samples, " + f.selectedX.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedX.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedX.GetMetadata("colrange") + Environment.NewLine;
						report += Environment.NewLine + "  Y: " + f.selectedY.GetSize(0) + " Samples, " + f.selectedY.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedY.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedY.GetMetadata("colrange") + Environment.NewLine;
						TimeSpan ts3 = d2 - d;
						report += Environment.NewLine + "Created: " + System.DateTime.Now;
						report += Environment.NewLine + "Computation time: " + ts3.ToString();
						analysis.SetMetadata("origin", report);
					}
					///////////////////////
					// F-test for variances
					///////////////////////
					else if (f.test == 6)
					{

						// Test index 6, the F test for equal variances on X and Y.
						TMatrix DMX = Matrix.ConvertIMatrixToTMatrix(f.selectedX);
						TMatrix DMY = Matrix.ConvertIMatrixToTMatrix(f.selectedY);
						double tableF = 0;
						double returnValueF = 0;
						double pval = 0;

						analysis.SetName("F test");
						analysis.SetMetadata("test", "F");

						DateTime d = DateTime.Now;
						returnValueF = STAT_FTest(DMX, DMY, f.alpha, ref tableF, ref pval);
						DateTime d2 = DateTime.Now;

						//if our F is real, set parameters on the analysis
						if (returnValueF != -1)
						{
							// Unlike the Levene and Bartlett branches, this matrix is built only
							// after the success check.
							IMatrix DM = new Matrix("F test", DataType.DataTypeDouble, 4, 1);
							DM.SetElement(returnValueF, 0, 0);
							DM.SetElement(tableF, 1, 0);
							DM.SetElement(pval, 2, 0);
							DM.SetElement(f.alpha, 3, 0);
							DM.SetMetadata("alpha", Convert.ToString(f.alpha, CultureInfo.InvariantCulture));
							DM.SetInternalName("Stats");
							DM.SetMetadata("test", "F");
							DM.SetEditable(false);
							DM.SetMetadata("numformat", "0.####");

							string[] rowlabels = new string[4] { "F ratio", "Table F", "p-value", "alpha" };
							DM.SetHeaderCount(0, 1);
							DM.SetHeaders(0, 0, rowlabels);

							IMatrix Xmatrix = f.selectedX.Clone();
							Xmatrix.SetName("X", "x");
							Xmatrix.SetEditable(false);
							IMatrix Ymatrix = f.selectedY.Clone();
							Ymatrix.SetName("Y", "y");
							Ymatrix.SetEditable(false);

							Node valuesXNode = new Node(Xmatrix);
							Node valuesYNode = new Node(Ymatrix);

							Node analysisFtestNode = new Node(analysis);
							Node dataFtestNode = new Node("Data");
							analysisFtestNode.AddChildNode(dataFtestNode);
							dataFtestNode.AddChildNode(valuesXNode);
							dataFtestNode.AddChildNode(valuesYNode);

							Node FtestNode = new Node("Test statistics");

							Node DMn = new Node(DM);
							FtestNode.AddChildNode(DMn);

							analysisFtestNode.AddChildNode(FtestNode);
							analysis.AddRootNode(analysisFtestNode);

							analysis.SetMetadata("viewer", "statviewer");
						}
						analysis.SetMetadata("testname", "F test");

						if (returnValueF != -1)
						{
							report += Environment.NewLine + "Test conclusion: ";
							// A ratio above the table F value is reported as a significant
							// difference.
							if (returnValueF > tableF)
							{
								report += "The variable variances differ significantly";
							}
							else
							{
								report += "The variable variances are not significantly different";
							}
							report += Environment.NewLine + "Alpha: " + Convert.ToString(f.alpha);
						}
						report += Environment.NewLine + "Raw data used: " + Environment.NewLine;
						report += Environment.NewLine + "  X: " + f.selectedX.GetSize(0) + " Samples, " + f.selectedX.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedX.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedX.GetMetadata("colrange") + Environment.NewLine;
						report += Environment.NewLine + "  Y: " + f.selectedY.GetSize(0) + " Samples, " + f.selectedY.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedY.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedY.GetMetadata("colrange") + Environment.NewLine;
						TimeSpan ts3 = d2 - d;
						report += Environment.NewLine + "Created: " + System.DateTime.Now;
						report += Environment.NewLine + "Computation time: " + ts3.ToString();
						analysis.SetMetadata("origin", report);
					}
					////////////////////////////////////
					// Mardia's multivariate normality test
					////////////////////////////////////
					else if (f.test == 7)
					{
						// Test index 7, Mardia's multivariate normality test on the X selection
						// only.
						analysis.SetName("Mardia's test");

						TMatrix X = Matrix.ConvertIMatrixToTMatrix(f.selectedX);
						// The native routine fills this 11 by 1 matrix in place, one row per label
						// listed below.
						TMatrix Results = Matrix.AllocateTMatrix(11, 1);

						DateTime d = DateTime.Now;
						// Its int return value is not read, so this branch always builds the tree
						// and report.
						STAT_Mardia(X, f.alpha, Results);
						DateTime d2 = DateTime.Now;

						// The filled native matrix is turned back into a host matrix for display.
						IMatrix res = Matrix.ConvertTMatrixToIMatrix(Results);
						res.SetName("Mardia's test");
						res.SetMetadata("alpha", Convert.ToString(f.alpha));
						res.SetInternalName("Stats");
						res.SetMetadata("test", "Mardia");
						res.SetEditable(false);
						res.SetMetadata("numformat", "0.####");

						// Row order must match the native routine's layout; rows 0, 4 and 7 are
						// the hypothesis flags read by the report.
						string[] rowlabels = new string[11] { "Normal Skewness hypothesis",
													"Skewness p value",
													"Mardia statistic (skewness)",
													"Critical value (skewness)",
													"Skewness hypothesis (with small sample correction)",
													"Skewness p value (with small sample correction)",
													"Mardia statistic (skewness with small sample correction)",
													"Normal kurtosis hypothesis",
													"Kurtosis p value",
													"Mardia statistic (kurtosis)",
													"Critical value (kurtosis)",
													};
						res.SetHeaderCount(0, 1);
						res.SetHeaders(0, 0, rowlabels);

						// Create input data
						IMatrix Xmatrix = f.selectedX.Clone();
						Xmatrix.SetName("X", "x");
						Xmatrix.SetEditable(false);
						Node valuesNode = new Node(Xmatrix);

						// Create result part
						Node root = new Node(analysis);
						Node dataNode = new Node("Data");
						root.AddChildNode(dataNode);
						dataNode.AddChildNode(valuesNode);
						Node statNode = new Node("Test statistics");
						Node rn = new Node(res);
						statNode.AddChildNode(rn);
						root.AddChildNode(statNode);
						// This branch sets "Testtype" and never sets "viewer" or "testname".
						analysis.AddRootNode(root);
						analysis.SetMetadata("Testtype", "Mardia's test");

						report = "Mardia's test of multivariate normality";
						report += Environment.NewLine + "Test conclusions";
						// A flag above zero is reported as a significant departure from normality;
						// zero or below as none.
						if ((float)Convert.ToDouble(res.GetElement(0, 0)) > 0) {
							report += Environment.NewLine + "* Skewness (large sample size) differs significantly from normal";
						} else {
							report += Environment.NewLine + "* Skewness (large sample size) not differing significantly from normal";
						}

						// Row 4 is the flag with the small-sample correction.
						if ((float)Convert.ToDouble(res.GetElement(4, 0)) > 0) {
							report += Environment.NewLine + "* Skewness (small sample size) differs significantly from normal";
						} else {
							report += Environment.NewLine + "* Skewness (small sample size) not differing significantly from normal";
						}

						// Row 7 is the kurtosis flag.
						if ((float)Convert.ToDouble(res.GetElement(7, 0)) > 0) {
							report += Environment.NewLine + "* Kurtosis differs significantly from normal";
						} else {
							report += Environment.NewLine + "* Kurtosis not differing significantly from normal";
						}

						report += Environment.NewLine + "Alpha: " + Convert.ToString(f.alpha);

						// Only X is listed, since this test takes no Y selection.
						report += Environment.NewLine + "Raw data used: " + Environment.NewLine;
						report += Environment.NewLine + "  X: " + f.selectedX.GetSize(0) + " Samples, " + f.selectedX.GetSize(1) + " Variables";
						report += Environment.NewLine + "    Selected sample range: " + f.selectedX.GetMetadata("rowrange");
						report += Environment.NewLine + "    Selected variable range: " + f.selectedX.GetMetadata("colrange") + Environment.NewLine;

						TimeSpan ts3 = d2 - d;
						report += Environment.NewLine + "Created: " + System.DateTime.Now;
						report += Environment.NewLine + "Computation time: " + ts3.ToString();

						analysis.SetMetadata("origin", report);
					}
				}
			}
			// Null if the dialog was cancelled; an index outside 0 to 7 returns a result with only
			// its base metadata.
			return analysis;
		}
		
		/// <summary>
		/// Counts rows whose first-column value converts to NaN, and ignores every other column.
		/// </summary>
		private int GetMissingValueCount(IMatrix X)
		{
			int n = 0;
			// For a column of 1, NaN, 3, NaN the loop returns 2.
			for (long i = 0; i < X.GetSize(0); i++)
			{
				float value = float.NaN;
				// Each element is converted through double to float before the NaN check.
				value = (float)Convert.ToDouble(X.GetElement(i, 0));
				if (float.IsNaN(value))
				{
					n++;
				}
			}
			return n;
		}

		/// <summary>
		/// Return analysis plugin description
		/// </summary>
		/// <returns></returns>
		public string GetDescription()
		{
			// Description string shown by the host for this plugin.
			return "Test statistical hypothesis";
		}

		/// <summary>
		/// Return analysis plugin icon
		/// </summary>
		/// <returns></returns>
		public Image GetIcon()
		{
			// Icon taken from the project's embedded resources.
			return ELROTIA.Plugins.Analysis.Properties.Resources.statistical_test_16;
		}

		/// <summary>
		/// Returns menutext including hotkeys and perhaps icon
		/// For example: return "&File..."
		/// </summary>
		/// <returns></returns>
		public string GetMenuText()
		{
			// The ampersand marks S as the menu's access key.
			return "&Statistical Tests...";
		}

		/// <summary>
		/// Using short name since it has to fit into the GUI
		/// </summary>
		/// <returns></returns>
		public string GetShortName()
		{
			// Short name kept brief to fit the host GUI.
			return "Statistical tests";
		}

		/// <summary>
		/// Hint text (Tooltip text)
		/// </summary>
		/// <returns></returns>
		public string GetHintText()
		{
			// Tooltip text shown on hover.
			return "Perform basic statistical tests on selected data";
		}

		/// <summary>
		/// Version
		/// </summary>
		/// <returns></returns>
		public string GetVersion()
		{
			// Fixed version string reported to the host.
			return "1.0";
		}

		/// <summary>
		/// Initializing plugin
		/// </summary>
		/// <param name="appRef">Reference to main application</param>
		/// <returns></returns>
		public bool Initialize(IApplication appRef)
		{
			// Stores the host reference for later dialogs; success is always reported.
			app = appRef;
			return true;
		}

		/// <summary>
		/// Refreshing GUI, including enabling and disabling buttons, menus, et.c
		/// Called from child forms to update main form
		/// </summary>
		/// <param name="type">Type of action calling for refresh, optional</param>
		public void Refresh(Dictionary<string, string> type)
		{
		}

		/// <summary>
		/// Activate function, perform actions before performing analysis
		/// Pre-processing, for example allocating unmanaged code, etc.
		/// </summary>
		/// <param name="parameter">Optional parameters</param>
		/// <returns>True if sucecssfull</returns>
		public bool Activate(Dictionary<string, string> parameter)
		{
			// No preparation is needed, so activation always succeeds.
			return true;
		}

		/// <summary>
		/// Terminate function, perform actions after performing analysis
		/// Post-processing, for example freeing unmanaged code, etc.
		/// </summary>
		public void Terminate()
		{

		}
	}
}
