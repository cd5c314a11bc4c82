// Pieces shared by the bilinear model families (PCA_, PROJ_, PCR_, PLS_): centering and
// weighting, component-wise projection that tolerates missing values (NaN), residual summaries,
// Hotelling's T², leverages, correlation loadings, Q-residual limits, the jack-knife uncertainty
// test and the outlier warnings.
//
// Conventions: Xc is the preprocessed data, (X - mean) .* weights, samples x variables. Loadings
// and loading weights are components x variables; scores are samples x components. Residual
// "planes" are kept as a vector of A + 1 matrices, plane k holding the residual after k components.
// Residual variances are plain mean squares over the values present.
#pragma once

#include "tmatrix.h"

namespace cn {
namespace bl {

// Column means over the values present; 0 for a column with none.
Vec col_means(const Mat& X);

// (X - mean) .* w per column; missing values stay missing.
Mat preprocess(const Mat& X, const Vec& mean, const Vec& w);

// Scores of the rows of Xc on the first A components, one component at a time:
// t_a = sum(x_j w_aj) / sum(w_aj^2) over the variables present, then x -= t_a p_a. With W = P
// this is the NIPALS projection of PCA; with PLS loading weights W it is the PLS one. E, when
// given, receives the A + 1 residual planes.
Mat project(const Mat& Xc, const Mat& W, const Mat& P, int A, std::vector<Mat>* E = nullptr);

double mean_sq(const Mat& E);                        // mean of e^2 over the values present
Mat total_residuals(const std::vector<Mat>& E);      // (A+1) x 1
Mat variable_residuals(const std::vector<Mat>& E);   // (A+1) x variables
Mat sample_residuals(const std::vector<Mat>& E);     // samples x (A+1)
Mat q_residuals(const std::vector<Mat>& E);          // samples x (A+1): sum of e^2 per sample

// Hotelling's T² with 1..A components (samples x A): sum_a t_a^2 / s_a^2, where s_a^2 is the
// variance (n - 1) of the calibration scores Tcal. T may be new samples.
Mat hotelling(const Mat& T, const Mat& Tcal);
// Sample leverage with 1..A components: 1/n (centered models) + sum_a t_a^2 / (t_a' t_a)cal.
Mat sample_leverage(const Mat& T, const Mat& Tcal, bool center);
// Variable leverage with 1..A components: cumulative sum of squared loadings (A x variables).
Mat variable_leverage(const Mat& P);
// Correlation between each variable of Xc and each score column (A x variables).
Mat correlation_loadings(const Mat& Xc, const Mat& T);

// 95% (or 1 - alpha) Q-residual limit of Jackson and Mudholkar for a residual matrix of n
// calibration samples; 0 when nothing is left.
double q_limit(const Mat& E, double alpha = 0.05);

// Suggested number of components from the validation residual variances r_0..r_A: the smallest
// k whose r_k lies within 2% of r_0 above the minimum.
int suggest_components(const Mat& totalVal);

// Orthogonal rotation C (J x J) that brings the columns of Lm closest to L (Procrustes).
Mat procrustes(const Mat& Lm, const Mat& L);
// Jack-knife variance of a reference estimate from M segment estimates: (M-1)/M sum (b_m - b)^2.
Mat jk_variance(const std::vector<Mat>& est, const Mat& ref);
// Two-sided p-values of ref / sqrt(var) against Student's t with df degrees of freedom.
Mat jk_pvalues(const Mat& ref, const Mat& var, int df);

// Orthomax rotation of the loading columns L (variables x A); gamma 1 varimax, 0 quartimax,
// A/2 equimax, p(A-1)/(p+A-2) parsimax. Returns the rotation matrix R (A x A): rotated loadings
// are L R and rotated scores T R.
Mat orthomax(const Mat& L, double gamma, int maxiter = 500);

// Outlier warnings, one row each: code, component, sample (1-based, 0 if none), variable
// (1-based, 0 if none), limit, actual value (the layout Matrix.GetWarningsAsText reads).
struct Warning {
    int code, component, sample, variable;
    double limit, actual;
};
// limits: the 14 x 1 layout of the analysis dialogs (0 leverage, 1 residual variance increase %,
// 4 cal/val ratio, 5 total explained %, 7/8 sample outliers cal/val, 9/10 variable outliers
// cal/val, 11 val/cal ratio, 12/13 individual values cal/val). a: model size checked (>= 1).
// Ecal/Eval: residual planes; lev: sample leverages (samples x A).
std::vector<Warning> x_warnings(const Mat& limits, int a, const std::vector<Mat>& Ecal,
                                const std::vector<Mat>& Eval, const Mat& lev);

// Writes residual planes into a 3-D output (rows x cols x planes).
bool write_planes(TMatrix* out, const std::vector<Mat>& E, OwnedStore* store);
bool write_warnings(TMatrix* out, const std::vector<Warning>& w, OwnedStore* store);

}  // namespace bl
}  // namespace cn
