// PRED_ family: predicting Y for new samples from a regression model, for RegPredict.
// Two paths:
//  - from the coefficients (PRED_BPredict): Y = [1 X] B with B's row 0 the intercept, as
//    stored by MLR, PCR and PLS ("beta", one plane per model size); MLR adds the leverage of the
//    new samples (PRED_GetLeverage), the deviation of the predictions (PRED_GetDeviation) and the
//    diagnostics against reference values (PRED_GetExtraVal);
//  - from the full bilinear model (PRED_Predict, PCR and PLS): the new samples are projected on
//    the model's loading weights and loadings one component at a time (bl::project, as in the
//    calibration), giving scores, X residuals, predictions with 1..a components, their deviation,
//    leverages, Hotelling's T², the inlier distance (Mahalanobis distance to the nearest
//    calibration sample in score space), diagnostics when reference Y is given and warnings.
#include "latentreg.h"

#include <algorithm>

namespace {
using namespace cn;

struct PredSession {
    OwnedStore store;
    // Full-model prediction
    bool predicted = false, center = true;
    int A = 0;
    Mat X, Yref, Tcal, T;  // T: new scores, n x A
    Vec ymean, wy;
    std::vector<Mat> Ex, Yhat, Yhatw;  // Ex: 0..A; Yhat, Yhatw: 1..A (raw and weighted)
    std::vector<Mat> ydev;             // 1..A
    Mat lev, hot, maha, inlierLimit;
    // Coefficient path
    Vec newLev;
    std::vector<bl::Warning> warnings;

    void reset() {
        store.release();
        predicted = false;
        Ex.clear(); Yhat.clear(); Yhatw.clear(); ydev.clear();
        newLev.resize(0);
        hot = maha = inlierLimit = Mat();
        warnings.clear();
    }
} S;

Vec row_vec(const Mat& M, Eigen::Index n) {
    if (M.size() == 0) return Vec::Zero(n);
    Vec v = Eigen::Map<const Vec>(M.data(), M.size());
    return v.size() == n ? v : Vec(v.head(std::min<Eigen::Index>(n, v.size())));
}

Vec ones_if_empty(const Mat& M, Eigen::Index n) {
    return M.size() == n ? Vec(Eigen::Map<const Vec>(M.data(), M.size())) : Vec::Ones(n);
}

int out(TMatrix* m, const Mat& v) { return write(m, v, &S.store) ? 0 : -1; }

int out_planes(TMatrix* m, const std::vector<Mat>& planes) {
    return bl::write_planes(m, planes, &S.store) ? 0 : -1;
}

// Mahalanobis distance in the first a score columns, with the variances of the calibration scores.
double maha(const Mat& T1, Eigen::Index i, const Mat& T2, Eigen::Index j, const Vec& var, int a) {
    double s = 0;
    for (int c = 0; c < a; ++c)
        if (var[c] > 0) s += std::pow(T1(i, c) - T2(j, c), 2) / var[c];
    return std::sqrt(s);
}

}  // namespace

CN_EXPORT int PRED_Init() { S.reset(); return 0; }
CN_EXPORT int PRED_Terminate() { S.reset(); return 0; }

// SampX: n x p; B: (p + 1) x ny (x planes); Ypred: n x ny, from plane usecomp - 1 when B has
// planes. With loadings (components x p) and calibration scores, tHotel (n x components)
// receives Hotelling's T² of the new samples' scores (X - mean) L' with 1..a components.
CN_EXPORT int PRED_BPredict(TMatrix* SampX, TMatrix* tB, TMatrix* mean, TMatrix* Ypred, TMatrix* tloads,
                            TMatrix* tScores, TMatrix* tHotel, uint32_t center, uint32_t usecomp) {
    const Mat X = read(SampX);
    if (X.size() == 0 || empty(tB)) return -1;
    const int plane = planes(tB) > 1 && usecomp >= 1 ? std::min<int>((int)usecomp, planes(tB)) - 1 : 0;
    const Mat B = read(tB, plane);
    if (B.rows() != X.cols() + 1) return -1;
    Mat D(X.rows(), X.cols() + 1);
    D.col(0).setOnes();
    D.rightCols(X.cols()) = X;
    if (!write(Ypred, D * B, &S.store)) return -1;
    const Mat L = read(tloads), Tc = read(tScores);
    if (L.size() > 0 && L.cols() == X.cols() && Tc.size() > 0 && !empty(tHotel)) {
        Mat Xc = X;
        if (center) Xc.rowwise() -= row_vec(read(mean), X.cols()).transpose();
        const int a = (int)std::min<Eigen::Index>(L.rows(), Tc.cols());
        const Mat T = Xc * L.topRows(a).transpose();
        write(tHotel, bl::hotelling(T, Tc.leftCols(a)), &S.store);
    }
    return 0;
}

// Diagnostics (1 x 9 x ny) of predictions YPred against references Y.
CN_EXPORT int PRED_GetExtraVal(TMatrix* tY, TMatrix* tYPred, TMatrix* extraval) {
    const Mat Y = read(tY), P = read(tYPred);
    if (Y.size() == 0 || P.rows() != Y.rows() || !prepare(extraval, 1, 9, (int)Y.cols(), &S.store)) return -1;
    double d[9];
    for (int k = 0; k < Y.cols() && k < P.cols() && k < planes(extraval); ++k) {
        lr::prediction_diagnostics(Y.col(k), P.col(k), d);
        for (int c = 0; c < 9 && c < extraval->NumColumns; ++c) at(extraval, 0, c, k) = (float)d[c];
    }
    return 0;
}

// Leverage of the new samples XNew relative to the model's samples X (with an intercept):
// h = 1/n + (x - mean)' (Xc' Xc)^-1 (x - mean). n x 1.
CN_EXPORT int PRED_GetLeverage(TMatrix* tX, TMatrix* tXNew, TMatrix* mat) {
    const Mat X = read(tX), Xn = read(tXNew);
    if (X.size() == 0 || Xn.size() == 0 || X.cols() != Xn.cols()) return -1;
    const Vec m = bl::col_means(X);
    const Mat Xc = X.rowwise() - m.transpose();
    const Mat C = (Xc.transpose() * Xc).completeOrthogonalDecomposition().pseudoInverse();
    S.newLev.resize(Xn.rows());
    for (Eigen::Index i = 0; i < Xn.rows(); ++i) {
        const Vec d = Xn.row(i).transpose() - m;
        S.newLev[i] = 1.0 / X.rows() + d.dot(C * d);
    }
    return out(mat, Mat(S.newLev));
}

// Deviation of the coefficient predictions: sqrt(r_k (1 + h_i)) with the model's Y residual
// variance r_k (ycaltot, 1 x ny) and the leverages of PRED_GetLeverage.
CN_EXPORT int PRED_GetDeviation(TMatrix* ycaltot, TMatrix* ydev) {
    const Mat r = read(ycaltot);
    if (r.size() == 0 || S.newLev.size() == 0) return -1;
    Mat D(S.newLev.size(), r.size());
    for (Eigen::Index i = 0; i < D.rows(); ++i)
        for (Eigen::Index k = 0; k < D.cols(); ++k) D(i, k) = std::sqrt(r.data()[k] * (1 + S.newLev[i]));
    return out(ydev, D);
}

// Full-model prediction with usepcs components. Loadingwts and Loadings: components x p (PCR
// passes its loadings for both); YLoadings: components x ny; Scores: the calibration scores;
// ResYValVar: the model's Y validation residual variance per model size ((A + 1) x ny, weighted);
// ResYValTot: the model's X total residual variance ((A + 1) x 1 or 2, calibration first).
CN_EXPORT int PRED_Predict(TMatrix* tX, TMatrix* tY, int center, int usepcs, TMatrix* XWgts, TMatrix* YWgts,
                           TMatrix* XMean, TMatrix* YMean, TMatrix* Loadingwts, TMatrix* Loadings,
                           TMatrix* YLoadings, TMatrix* Scores, TMatrix* ResYValVar, TMatrix* ResYValTot) {
    S.reset();
    S.X = read(tX);
    S.Yref = read(tY);
    const Mat W = read(Loadingwts), P = read(Loadings), Q = read(YLoadings);
    S.Tcal = read(Scores);
    const int p = (int)S.X.cols();
    if (S.X.size() == 0 || W.cols() != p || P.cols() != p || Q.size() == 0 || usepcs < 1) return -1;
    const int ny = (int)Q.cols();
    S.A = std::min<int>(usepcs, (int)std::min({W.rows(), P.rows(), Q.rows()}));
    if (S.Tcal.cols() > S.A) S.Tcal.conservativeResize(Eigen::NoChange, S.A);
    S.center = center != 0;
    const Vec wx = ones_if_empty(read(XWgts), p);
    S.wy = ones_if_empty(read(YWgts), ny);
    const Vec xm = S.center ? row_vec(read(XMean), p) : Vec::Zero(p);
    S.ymean = S.center ? row_vec(read(YMean), ny) : Vec::Zero(ny);
    const Mat Xc = bl::preprocess(S.X, xm, wx);
    S.T = bl::project(Xc, W, P, S.A, &S.Ex);
    for (Eigen::Index i = 0; i < S.T.size(); ++i)
        if (std::isnan(S.T.data()[i])) S.T.data()[i] = 0;
    Mat yw = Mat::Zero(S.X.rows(), ny);
    for (int a = 0; a < S.A; ++a) {
        yw += S.T.col(a) * Q.row(a);
        Mat y = yw;
        for (int k = 0; k < ny; ++k) y.col(k) = (yw.col(k) / (S.wy[k] != 0 ? S.wy[k] : 1.0)).array() + S.ymean[k];
        S.Yhatw.push_back(yw.rowwise() + S.ymean.cwiseProduct(S.wy).transpose());
        S.Yhat.push_back(y);
    }
    const Mat& Tref = S.Tcal.size() ? S.Tcal : S.T;
    S.lev = bl::sample_leverage(S.T, Tref, S.center);
    S.hot = bl::hotelling(S.T, Tref);
    // Deviation: sqrt(r_a (1 + h + e_x / e_x,cal)), r_a the model's Y validation residual variance
    // in Y's own units, e_x the sample's X residual variance, e_x,cal the model's total one.
    const Mat rv = read(ResYValVar), rt = read(ResYValTot), xs = bl::sample_residuals(S.Ex);
    for (int a = 1; a <= S.A; ++a) {
        Mat D(S.X.rows(), ny);
        for (int k = 0; k < ny; ++k) {
            const double w = S.wy[k] != 0 ? S.wy[k] : 1.0;
            const double r = (a < rv.rows() && k < rv.cols()) ? rv(a, k) / (w * w) : NaN;
            const double xt = a < rt.rows() ? rt(a, 0) : 0;
            for (Eigen::Index i = 0; i < D.rows(); ++i)
                D(i, k) = std::sqrt(r * (1 + S.lev(i, a - 1) + (xt > 0 ? xs(i, a) / xt : 0)));
        }
        S.ydev.push_back(D);
    }
    S.predicted = true;
    return 0;
}

CN_EXPORT int PRED_GetYPredicted(TMatrix* m) { return S.predicted ? out_planes(m, S.Yhat) : -1; }
CN_EXPORT int PRED_GetYPredictedWgts(TMatrix* m) { return S.predicted ? out_planes(m, S.Yhatw) : -1; }
CN_EXPORT int PRED_GetYDeviation(TMatrix* m) { return S.predicted ? out_planes(m, S.ydev) : -1; }
CN_EXPORT int PRED_GetScores(TMatrix* m) { return S.predicted ? out(m, S.T) : -1; }
CN_EXPORT int PRED_GetSampleLeverage(TMatrix* m) { return S.predicted ? out(m, S.lev) : -1; }
// X residuals of the new samples with 0..A components (n x p x (A + 1), weighted space).
CN_EXPORT int PRED_Residuals(TMatrix* m) { return S.predicted ? out_planes(m, S.Ex) : -1; }
CN_EXPORT int PRED_GetValidationSampleResiduals(TMatrix* m) {
    return S.predicted ? out(m, bl::sample_residuals(S.Ex)) : -1;
}
CN_EXPORT int PRED_GetTotalResiduals(TMatrix* m) { return S.predicted ? out(m, bl::total_residuals(S.Ex)) : -1; }

// Hotelling's T² of the predicted scores against the calibration scores, 1..usepcs components.
CN_EXPORT int PRED_GetHotellingTSquare(TMatrix* /*X*/, TMatrix* /*Loadings*/, TMatrix* tScores, TMatrix* /*XMean*/,
                                       int /*center*/, int usepcs, TMatrix* predScores, TMatrix* tSquare) {
    const Mat Tc = read(tScores), T = read(predScores);
    if (Tc.size() == 0 || T.size() == 0 || usepcs < 1) return -1;
    const int a = std::min<int>(usepcs, (int)std::min(Tc.cols(), T.cols()));
    return out(tSquare, bl::hotelling(T.leftCols(a), Tc.leftCols(a)));
}

// Inlier statistics with 1..comps components: each new sample's Mahalanobis distance to its
// nearest calibration sample in score space, and as limit the largest such distance between a
// calibration sample and its nearest other calibration sample. Hotelling's T² of the new samples
// comes along. reslev and modHT2lim (the model's leverages and T²) are not needed for these.
CN_EXPORT int PRED_ComputeInliers(TMatrix* modScores, TMatrix* /*reslev*/, TMatrix* /*modHT2lim*/, int comps, int /*inlier*/) {
    if (!S.predicted) return -1;
    const Mat Tc = read(modScores);
    if (Tc.size() == 0) return -1;
    const int A = std::min<int>(std::max(comps, 1), (int)std::min<Eigen::Index>(Tc.cols(), S.T.cols()));
    Vec var(A);
    for (int c = 0; c < A; ++c) var[c] = var_of(finite_values(Tc.col(c)));
    const Eigen::Index n = S.T.rows(), m = Tc.rows();
    S.maha = Mat::Zero(n, A);
    S.inlierLimit = Mat::Zero(1, A);
    for (int a = 1; a <= A; ++a) {
        for (Eigen::Index i = 0; i < n; ++i) {
            double best = std::numeric_limits<double>::infinity();
            for (Eigen::Index j = 0; j < m; ++j) best = std::min(best, maha(S.T, i, Tc, j, var, a));
            S.maha(i, a - 1) = best;
        }
        double lim = 0;
        for (Eigen::Index i = 0; i < m; ++i) {
            double best = std::numeric_limits<double>::infinity();
            for (Eigen::Index j = 0; j < m; ++j)
                if (j != i) best = std::min(best, maha(Tc, i, Tc, j, var, a));
            if (std::isfinite(best)) lim = std::max(lim, best);
        }
        S.inlierLimit(0, a - 1) = lim;
    }
    S.hot = bl::hotelling(S.T.leftCols(A), Tc.leftCols(A));
    return 0;
}

CN_EXPORT int PRED_GetMahaDist(TMatrix* m) { return S.maha.size() ? out(m, S.maha) : -1; }
CN_EXPORT int PRED_GetInlierLimit(TMatrix* m) { return S.inlierLimit.size() ? out(m, S.inlierLimit) : -1; }
CN_EXPORT int PRED_GetHotellingT2(TMatrix* m) { return S.predicted ? out(m, S.hot) : -1; }

// Diagnostics against the reference Y given to PRED_Predict: numpc x 9 x ny.
CN_EXPORT int PRED_GetExtraValidation(TMatrix* m) {
    if (!S.predicted || S.Yref.size() == 0) return -1;
    const int ny = (int)S.Yref.cols();
    if (!prepare(m, S.A, 9, ny, &S.store)) return -1;
    double d[9];
    for (int a = 1; a <= S.A && a <= m->NumRows; ++a)
        for (int k = 0; k < ny && k < planes(m) && k < S.Yhat[a - 1].cols(); ++k) {
            lr::prediction_diagnostics(S.Yref.col(k), S.Yhat[a - 1].col(k), d);
            for (int c = 0; c < 9 && c < m->NumColumns; ++c) at(m, a - 1, c, k) = (float)d[c];
        }
    return 0;
}

// R² of the predictions against the reference Y: ny x numpc.
CN_EXPORT int PRED_GetRSquare(TMatrix* m) {
    if (!S.predicted || S.Yref.size() == 0) return -1;
    const int ny = (int)S.Yref.cols();
    Mat R = Mat::Constant(ny, S.A, NaN);
    for (int a = 1; a <= S.A; ++a)
        for (int k = 0; k < ny && k < S.Yhat[a - 1].cols(); ++k) {
            double sse = 0, sst = 0;
            const std::vector<double> v = finite_values(S.Yref.col(k));
            const double mean = mean_of(v);
            for (Eigen::Index i = 0; i < S.Yref.rows(); ++i) {
                const double r = S.Yref(i, k), p = S.Yhat[a - 1](i, k);
                if (std::isnan(r) || std::isnan(p)) continue;
                sse += (r - p) * (r - p);
                sst += (r - mean) * (r - mean);
            }
            if (sst > 0) R(k, a - 1) = 1 - sse / sst;
        }
    return out(m, R);
}

// Outlier warnings of the new samples with the model size used, against the analysis dialog's
// limits (14 x 1): leverage (slot 0) over limit x the calibration average, sample X residual
// variance (slot 8) over limit x the model's average validation variance (resxvalvar, (A + 1) x p),
// single X residuals (slot 13) over limit x the model's residual standard deviation.
CN_EXPORT int PRED_ComputeWarnings(TMatrix* limits, TMatrix* resxvalvar) {
    S.warnings.clear();
    if (!S.predicted) return -1;
    Mat L = read(limits);
    if (L.rows() == 1) L.transposeInPlace();
    auto lim = [&](int r) { return r < L.rows() ? L(r, 0) : -1.0; };
    const int a = S.A;
    const Mat rv = read(resxvalvar);
    if (lim(0) > 0 && S.Tcal.size()) {
        const Mat hc = bl::sample_leverage(S.Tcal, S.Tcal, S.center);
        const double hbar = mean_of(finite_values(hc.col(a - 1)));
        for (Eigen::Index i = 0; i < S.lev.rows(); ++i)
            if (S.lev(i, a - 1) > lim(0) * hbar) S.warnings.push_back({100, a, (int)i + 1, 0, lim(0) * hbar, S.lev(i, a - 1)});
    }
    if (a < rv.rows()) {
        const double m = mean_of(finite_values(rv.row(a).transpose()));
        const Mat xs = bl::sample_residuals(S.Ex);
        if (lim(8) > 0 && m > 0)
            for (Eigen::Index i = 0; i < xs.rows(); ++i)
                if (xs(i, a) > lim(8) * m) S.warnings.push_back({122, a, (int)i + 1, 0, lim(8) * m, xs(i, a)});
        if (lim(13) > 0 && m > 0)
            for (Eigen::Index i = 0; i < S.Ex[a].rows(); ++i)
                for (Eigen::Index j = 0; j < S.Ex[a].cols(); ++j)
                    if (std::fabs(S.Ex[a](i, j)) > lim(13) * std::sqrt(m))
                        S.warnings.push_back({131, a, (int)i + 1, (int)j + 1, lim(13) * std::sqrt(m), std::fabs(S.Ex[a](i, j))});
    }
    return 0;
}

CN_EXPORT int PRED_NumWarnings() { return (int)S.warnings.size(); }
CN_EXPORT int PRED_GetWarnings(TMatrix* m) { return bl::write_warnings(m, S.warnings, &S.store) ? 0 : -1; }
