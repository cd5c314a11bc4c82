// PROJ_*: projection of new samples onto a PCA or PLS model (ProjectionWrapper). Order:
// PROJ_Init, PROJ_SetLoadings, PROJ_Project, PROJ_ComputeResiduals, the getters, PROJ_Terminate.
//
// New samples are preprocessed like the calibration data, Xc = (X - mean) .* weights (no mean
// when the model is uncentered), and projected one component at a time on the loading weights
// with the loadings deflating: t_a = x.w_a / w_a.w_a, x -= t_a p_a (for PCA the two are the
// same loadings; missing values are skipped). Residual variances are mean squares as in PCA_.
#include "bilinear.h"

namespace {

using cn::Mat;
using cn::Vec;
namespace bl = cn::bl;

struct Projection {
    Mat W, P;          // loading weights and loadings from PROJ_SetLoadings (A x p)
    bool projected = false;
    bool center = true;
    int A = 0;
    Mat Xc, T, Tcal;   // new preprocessed data, their scores, the model's calibration scores
    std::vector<Mat> E;
};

Projection g;
cn::OwnedStore g_store;

}  // namespace

CN_EXPORT int PROJ_Init() {
    g = Projection();
    g_store.release();
    return 0;
}

CN_EXPORT int PROJ_Terminate() {
    g = Projection();
    g_store.release();
    return 0;
}

CN_EXPORT int PROJ_SetLoadings(TMatrix* loadWts, TMatrix* loads) {
    g.W = cn::read(loadWts);
    g.P = cn::read(loads);
    if (g.W.size() == 0 || g.P.rows() != g.W.rows() || g.P.cols() != g.W.cols()) {
        g.W.resize(0, 0);
        g.P.resize(0, 0);
        return -1;
    }
    return 0;
}

// X: new samples x variables; wgts, XMean: 1 x variables; Loadings: the projection directions
// (loading weights for PLS), used as both when PROJ_SetLoadings gave none of the same size;
// Scores: the model's calibration scores; usepcs: components to use.
CN_EXPORT int PROJ_Project(TMatrix* X, TMatrix* wgts, TMatrix* XMean, TMatrix* Loadings, TMatrix* Scores,
                           int32_t usepcs, int32_t center) {
    g.projected = false;
    const Mat x = cn::read(X), w = cn::read(wgts), m = cn::read(XMean), L = cn::read(Loadings);
    g.Tcal = cn::read(Scores);
    const Eigen::Index p = x.cols();
    const int A = usepcs;
    if (x.size() == 0 || A < 1 || L.rows() < A || L.cols() != p || g.Tcal.cols() < A) return -1;
    if (g.W.rows() != L.rows() || g.W.cols() != p) {
        g.W = L;
        g.P = L;
    }
    g.W = L.topRows(A).eval();
    g.P = g.P.topRows(A).eval();
    g.Tcal = g.Tcal.leftCols(A).eval();
    g.A = A;
    g.center = center != 0;
    Vec mean = Vec::Zero(p), wt = Vec::Ones(p);
    if (g.center && m.size() == p) mean = Eigen::Map<const Vec>(m.data(), p);
    if (w.size() == p) wt = Eigen::Map<const Vec>(w.data(), p);
    g.Xc = bl::preprocess(x, mean, wt);
    g.T = bl::project(g.Xc, g.W, g.P, A, &g.E);
    g.projected = true;
    return 0;
}

CN_EXPORT int PROJ_ComputeResiduals() {
    if (!g.projected) return -1;
    bl::project(g.Xc, g.W, g.P, g.A, &g.E);
    return 0;
}

CN_EXPORT int PROJ_GetScores(TMatrix* scores) {
    if (!g.projected) return -1;
    return cn::write(scores, g.T, &g_store) ? 0 : -1;
}

// samples x variables x (A+1): residuals after 0..A components.
CN_EXPORT int PROJ_GetResiduals(TMatrix* res) {
    if (!g.projected) return -1;
    return bl::write_planes(res, g.E, &g_store) ? 0 : -1;
}

CN_EXPORT int PROJ_GetCalibrationSampleResiduals(TMatrix* res) {
    if (!g.projected) return -1;
    return cn::write(res, bl::sample_residuals(g.E), &g_store) ? 0 : -1;
}

CN_EXPORT int PROJ_GetCalibrationVariableResiduals(TMatrix* res) {
    if (!g.projected) return -1;
    return cn::write(res, bl::variable_residuals(g.E), &g_store) ? 0 : -1;
}

CN_EXPORT int PROJ_GetTotalResiduals(TMatrix* res) {
    if (!g.projected) return -1;
    return cn::write(res, bl::total_residuals(g.E), &g_store) ? 0 : -1;
}

// Hotelling's T² of the new samples with 1..A components against the calibration scores.
CN_EXPORT int PROJ_GetHotellingTSquare(TMatrix* Hotellings) {
    if (!g.projected) return -1;
    return cn::write(Hotellings, bl::hotelling(g.T, g.Tcal), &g_store) ? 0 : -1;
}

// Sample leverage of the new samples (samples x A) and variable leverage (A x variables).
CN_EXPORT int PROJ_GetLeverages(TMatrix* SLev, TMatrix* VLev) {
    if (!g.projected) return -1;
    const bool a = cn::write(SLev, bl::sample_leverage(g.T, g.Tcal, g.center), &g_store);
    const bool b = cn::write(VLev, bl::variable_leverage(g.P), &g_store);
    return a && b ? 0 : -1;
}

// Correlation of each new variable with each projected score (A x variables).
CN_EXPORT int PROJ_GetCorrelationLoadings(TMatrix* Corr) {
    if (!g.projected) return -1;
    return cn::write(Corr, bl::correlation_loadings(g.Xc, g.T), &g_store) ? 0 : -1;
}
