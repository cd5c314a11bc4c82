// Latent-variable regression shared by the PLS_ and PCR_ families: a session holding one
// calibrated model (X and Y centering and weights, loading weights W, loadings P, Y loadings Q),
// its validation (leverage correction, cross validation with the jack-knife uncertainty test,
// test set) and the getters the C# wrappers call (PLSWrapper, PCRWrapper).
//
// Conventions (see also bilinear.h): Xc = (X - xmean) .* wx, Yc = (Y - ymean) .* wy; W, P are
// components x X variables, Q is components x Y variables, scores T are samples x components,
// found one component at a time by bl::project. The regression coefficients in the weighted
// space with a components are Bw = R_a' Q_a, R = (W' (P W')^-1)'; raw coefficients are
// B = wx .* Bw ./ wy with the intercept B0 = ymean - xmean' B. X residuals and all residual
// variances are in the weighted space; Y residuals, predictions and RMSE are in Y's own units.
#pragma once

#include "bilinear.h"

#include <functional>

namespace cn {
namespace lr {

// Fits up to A components to complete or incomplete (NaN) preprocessed data; returns W and P
// (fewer rows when the data hold fewer components).
struct Factors {
    Mat W, P;
};
using Fitter = std::function<Factors(const Mat& Xc, const Mat& Yc, int A, int method)>;

struct Model {
    Vec xmean, ymean, wx, wy;
    Factors F;
    Mat Q;  // Aeff x ny
    int A = 0, Aeff = 0;
};

// Scores, X residual planes (weighted, 0..A) and raw Y predictions (0..A) for raw rows X.
struct Pred {
    Mat T;
    std::vector<Mat> Ex, Yhat;
};

struct Session {
    explicit Session(Fitter f) : fit(std::move(f)) {}
    Fitter fit;
    OwnedStore store;
    Vec wx, wy;  // weights set before the build (empty: all 1)
    bool built = false, validated = false, center = true;
    int method = 0;
    Model m;
    Mat X, Y, Xc, Yc;
    Pred cal;
    std::vector<Mat> Eyw, Eyr;  // calibration Y residuals, weighted and raw (0..A)
    Mat lev;                    // sample leverage, samples x A
    // Validation
    int valMethod = 0;
    Mat Yref;                               // references of the validation samples
    std::vector<Mat> Exv, Yhatv, Eyvw, Eyvr;  // 0..A
    int suggested = 0;
    // Uncertainty test
    int jkA = 0, segUsed = 0;
    std::vector<Mat> jkT, jkP, jkW, jkQ, jkB;
    std::vector<bl::Warning> warnings;

    void reset();
};

int set_weights(Session& s, const TMatrix* w, bool y);
int build(Session& s, const TMatrix* X, const TMatrix* Y, uint32_t center, uint32_t maxpcs, uint32_t method);
int validate(Session& s, int method, const TMatrix* segments, int jk, uint32_t nPCs);
int validate_test(Session& s, const TMatrix* Xt, const TMatrix* Yt);
int compute_warnings(Session& s, const TMatrix* limits);

// Getters; which = 0 X loadings, 1 loading weights, 2 Y loadings, 3 rotation R.
int means(Session& s, TMatrix* out, bool y);
int factors(Session& s, TMatrix* out, int which);
int scores(Session& s, TMatrix* out, bool y);
int beta(Session& s, TMatrix* out, bool weighted);
int leverages(Session& s, TMatrix* sl, TMatrix* vl);
int corr_loadings(Session& s, TMatrix* x, TMatrix* y);
int hotelling(Session& s, TMatrix* out);
int qres_limits(Session& s, TMatrix* out, bool withZero);
int square_sums(Session& s, TMatrix* out);
int q_residuals(Session& s, TMatrix* out);
int reconstructed(Session& s, TMatrix* x, TMatrix* y, bool test);
int sample_residuals(Session& s, TMatrix* cal, TMatrix* val, bool y);
int variable_residuals(Session& s, TMatrix* cal, TMatrix* val, bool y);
int total_residuals(Session& s, TMatrix* x, TMatrix* y);
int rmse(Session& s, TMatrix* cal, TMatrix* val);
int predicted(Session& s, TMatrix* cal, TMatrix* val);
int extra_validation(Session& s, TMatrix* out, bool cal);
int studentized(Session& s, TMatrix* out);
int pred_std_error(Session& s, TMatrix* out);
int multiple_correlation(Session& s, TMatrix* cal, TMatrix* val);
// what: 0 scores, 1 loadings, 2 loading weights, 3 Y loadings, 4 B; kind: 0 segment values,
// 1 variance, 2 p-values.
int jackknife(Session& s, TMatrix* out, int what, int kind);
int get_warnings(Session& s, TMatrix* out);

// Shared with the MLR_ and PRED_ families: the nine prediction diagnostics of the "extraval"
// layout (RMSEP, SEP, Bias, Slope, Offset, Correlation, SEPCorr, ICM_Slope, ICM_Offset) of
// predictions p against references r, and the correlation of a and b over the values present.
void prediction_diagnostics(const Vec& r, const Vec& p, double* out);
double correlation(const Vec& a, const Vec& b);

}  // namespace lr
}  // namespace cn

// The exports both families share, under their prefix (PLS_ or PCR_), for a Session named S.
#define CN_LR_EXPORTS(PFX, S)                                                                                     \
    CN_EXPORT int PFX##_Init() { S.reset(); return 0; }                                                           \
    CN_EXPORT void PFX##_Terminate() { S.reset(); }                                                               \
    CN_EXPORT int PFX##_SetXWeights(TMatrix* w) { return cn::lr::set_weights(S, w, false); }                      \
    CN_EXPORT int PFX##_SetYWeights(TMatrix* w) { return cn::lr::set_weights(S, w, true); }                       \
    CN_EXPORT int PFX##_GetXMeans(TMatrix* m) { return cn::lr::means(S, m, false); }                              \
    CN_EXPORT int PFX##_GetYMeans(TMatrix* m) { return cn::lr::means(S, m, true); }                               \
    CN_EXPORT int PFX##_GetYLoadings(TMatrix* m) { return cn::lr::factors(S, m, 2); }                             \
    CN_EXPORT int PFX##_GetBeta(TMatrix* m) { return cn::lr::beta(S, m, false); }                                 \
    CN_EXPORT int PFX##_GetWBeta(TMatrix* m) { return cn::lr::beta(S, m, true); }                                 \
    CN_EXPORT int PFX##_GetLeverages(TMatrix* s, TMatrix* v) { return cn::lr::leverages(S, s, v); }               \
    CN_EXPORT int PFX##_GetCorrelationLoadings(TMatrix* x, TMatrix* y) { return cn::lr::corr_loadings(S, x, y); } \
    CN_EXPORT int PFX##_GetHotellingTSquare(TMatrix* m) { return cn::lr::hotelling(S, m); }                       \
    CN_EXPORT int PFX##_GetSquSum(TMatrix* m) { return cn::lr::square_sums(S, m); }                               \
    CN_EXPORT int PFX##_GetQResiduals(TMatrix* m) { return cn::lr::q_residuals(S, m); }                           \
    CN_EXPORT int PFX##_DoValidation(int v, TMatrix* seg, int jk, uint32_t n) { return cn::lr::validate(S, v, seg, jk, n); } \
    CN_EXPORT int PFX##_DoTestValidation(TMatrix* x, TMatrix* y) { return cn::lr::validate_test(S, x, y); }      \
    CN_EXPORT int PFX##_GetReconstructed(TMatrix* x, TMatrix* y) { return cn::lr::reconstructed(S, x, y, false); } \
    CN_EXPORT int PFX##_GetTestReconstructed(TMatrix* x, TMatrix* y) { return cn::lr::reconstructed(S, x, y, true); } \
    CN_EXPORT int PFX##_GetSampleResiduals(TMatrix* c, TMatrix* v) { return cn::lr::sample_residuals(S, c, v, false); } \
    CN_EXPORT int PFX##_GetVariableResiduals(TMatrix* c, TMatrix* v) { return cn::lr::variable_residuals(S, c, v, false); } \
    CN_EXPORT int PFX##_GetYSampleResiduals(TMatrix* c, TMatrix* v) { return cn::lr::sample_residuals(S, c, v, true); } \
    CN_EXPORT int PFX##_GetYVariableResiduals(TMatrix* c, TMatrix* v) { return cn::lr::variable_residuals(S, c, v, true); } \
    CN_EXPORT int PFX##_GetTotalResiduals(TMatrix* x, TMatrix* y) { return cn::lr::total_residuals(S, x, y); }   \
    CN_EXPORT int PFX##_GetRMSE(TMatrix* c, TMatrix* v) { return cn::lr::rmse(S, c, v); }                         \
    CN_EXPORT int PFX##_GetYPredicted(TMatrix* c, TMatrix* v) { return cn::lr::predicted(S, c, v); }              \
    CN_EXPORT int PFX##_GetSuggestedPC() { return S.suggested; }                                                  \
    CN_EXPORT int PFX##_GetExtraValidation(TMatrix* m) { return cn::lr::extra_validation(S, m, false); }          \
    CN_EXPORT int PFX##_GetExtraValidationCal(TMatrix* m) { return cn::lr::extra_validation(S, m, true); }        \
    CN_EXPORT int PFX##_GetStudentizedResiduals(TMatrix* m) { return cn::lr::studentized(S, m); }                 \
    CN_EXPORT int PFX##_GetYPredictedStandardError(TMatrix* m) { return cn::lr::pred_std_error(S, m); }           \
    CN_EXPORT int PFX##_GetMultipleCorrelation(TMatrix* c, TMatrix* v) { return cn::lr::multiple_correlation(S, c, v); } \
    CN_EXPORT int PFX##_GetJKScores(TMatrix* m) { return cn::lr::jackknife(S, m, 0, 0); }                         \
    CN_EXPORT int PFX##_GetJKLoadings(TMatrix* m) { return cn::lr::jackknife(S, m, 1, 0); }                       \
    CN_EXPORT int PFX##_GetJKLoadingWeights(TMatrix* m) { return cn::lr::jackknife(S, m, 2, 0); }                 \
    CN_EXPORT int PFX##_GetJKYLoadings(TMatrix* m) { return cn::lr::jackknife(S, m, 3, 0); }                      \
    CN_EXPORT int PFX##_GetJKBetaCoefficients(TMatrix* m) { return cn::lr::jackknife(S, m, 4, 0); }               \
    CN_EXPORT int PFX##_GetJKVarScores(TMatrix* m) { return cn::lr::jackknife(S, m, 0, 1); }                      \
    CN_EXPORT int PFX##_GetJKVarLoadings(TMatrix* m) { return cn::lr::jackknife(S, m, 1, 1); }                    \
    CN_EXPORT int PFX##_GetJKVarLoadingWts(TMatrix* m) { return cn::lr::jackknife(S, m, 2, 1); }                  \
    CN_EXPORT int PFX##_GetJKVarYLoadings(TMatrix* m) { return cn::lr::jackknife(S, m, 3, 1); }                   \
    CN_EXPORT int PFX##_GetJKVarB(TMatrix* m) { return cn::lr::jackknife(S, m, 4, 1); }                           \
    CN_EXPORT int PFX##_GetJKSigniLoadings(TMatrix* m) { return cn::lr::jackknife(S, m, 1, 2); }                  \
    CN_EXPORT int PFX##_GetJKSigniLoadingWts(TMatrix* m) { return cn::lr::jackknife(S, m, 2, 2); }                \
    CN_EXPORT int PFX##_GetJKSigniYLoadings(TMatrix* m) { return cn::lr::jackknife(S, m, 3, 2); }                 \
    CN_EXPORT int PFX##_GetJackSigniB(TMatrix* m) { return cn::lr::jackknife(S, m, 4, 2); }                       \
    CN_EXPORT int PFX##_ComputeWarnings(TMatrix* l) { return cn::lr::compute_warnings(S, l); }                    \
    CN_EXPORT int PFX##_NumWarnings() { return (int)S.warnings.size(); }                                          \
    CN_EXPORT int PFX##_GetWarnings(TMatrix* m) { return cn::lr::get_warnings(S, m); }
