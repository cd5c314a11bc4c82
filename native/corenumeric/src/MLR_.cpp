// MLR_ family: multiple linear regression by least squares for MLRWrapper.regress. One
// session holds the model of Y (n x ny) on X (n x p), with or without an intercept: the
// coefficients B ((p + 1) x ny, row 0 the intercept, 0 when the model goes through the origin),
// their standard errors, confidence intervals, t, F and p values, the ANOVA tables, leverages,
// residuals and the validation: a test set (MLR_TestValidation) or else leverage correction,
// y_i - e_i / (1 - h_i), which for least squares is exactly full (leave-one-out) cross validation.
// Samples with a missing value in X or Y are left out of the fit. Scaling the X columns does not
// change a least-squares fit, so X weights leave the model as it is; Y weights scale the Y
// residual variances as in the other regression families.
#include "latentreg.h"

#include <algorithm>
#include <boost/math/distributions/fisher_f.hpp>
#include <boost/math/distributions/students_t.hpp>

namespace {
using namespace cn;

struct MlrSession {
    OwnedStore store;
    Vec wx, wy;
    bool built = false, intercept = true, test = false;
    double alpha = 0.05;
    int n = 0, p = 0, ny = 0, q = 0, dfE = 0;
    Mat X, Y, B, C;     // C = (D'D)^-1 over the q fitted coefficients
    Mat Yhat, E, Yref, Yv, Ev;
    Vec lev, mse;
    std::vector<bl::Warning> warnings;

    void reset() {
        store.release();
        wx.resize(0);
        wy.resize(0);
        built = test = false;
        warnings.clear();
    }
} S;

bool complete(const Mat& M, Eigen::Index i) {
    for (Eigen::Index j = 0; j < M.cols(); ++j)
        if (std::isnan(M(i, j))) return false;
    return true;
}

// Design rows [1 x] (with intercept) or [x].
Mat design(const Mat& X, bool intercept) {
    Mat D(X.rows(), X.cols() + (intercept ? 1 : 0));
    if (intercept) D.col(0).setOnes();
    D.rightCols(X.cols()) = X;
    return D;
}

Mat predict(const Mat& X) {
    return design(X, true) * S.B;  // row 0 of B is 0 without an intercept
}

// Full-length coefficient index (0 intercept, 1..p variables) of fitted coefficient c.
int coef_row(int c) { return S.intercept ? c : c + 1; }

double y_weight(int k) { return k < S.wy.size() ? S.wy[k] : 1.0; }

Mat weighted(const Mat& E) {
    Mat W = E;
    for (int k = 0; k < W.cols(); ++k) W.col(k) *= y_weight(k);
    return W;
}

double t_pvalue(double t, int df) {
    if (df < 1 || std::isnan(t)) return NaN;
    return 2 * boost::math::cdf(boost::math::complement(boost::math::students_t(df), std::fabs(t)));
}

double f_pvalue(double f, int df1, int df2) {
    if (df1 < 1 || df2 < 1 || std::isnan(f) || f < 0) return NaN;
    return boost::math::cdf(boost::math::complement(boost::math::fisher_f(df1, df2), f));
}

// Percentile by linear interpolation between order statistics (0 = min, 1 = max).
double percentile(std::vector<double> v, double f) {
    if (v.empty()) return NaN;
    std::sort(v.begin(), v.end());
    const double pos = f * (v.size() - 1);
    const size_t lo = (size_t)std::floor(pos), hi = std::min(v.size() - 1, lo + 1);
    return v[lo] + (pos - lo) * (v[hi] - v[lo]);
}

// Sum of squares about the mean (with intercept) or about zero.
double total_ss(const Vec& y, bool centred) {
    const std::vector<double> v = finite_values(y);
    const double m = centred ? mean_of(v) : 0.0;
    double s = 0;
    for (double x : v) s += (x - m) * (x - m);
    return s;
}

double sum_sq(const Vec& e) {
    double s = 0;
    for (Eigen::Index i = 0; i < e.size(); ++i)
        if (!std::isnan(e[i])) s += e[i] * e[i];
    return s;
}

int write_to(TMatrix* out, const Mat& m) { return write(out, m, &S.store) ? 0 : -1; }

// (p + 1) x ny matrix from per-coefficient values f(c, k); rows of coefficients not fitted get
// `none`.
template <class F>
Mat coef_table(F f, double none) {
    Mat M = Mat::Constant(S.p + 1, S.ny, none);
    for (int c = 0; c < S.q; ++c)
        for (int k = 0; k < S.ny; ++k) M(coef_row(c), k) = f(c, k);
    return M;
}

double std_error(int c, int k) { return std::sqrt(S.mse[k] * S.C(c, c)); }

}  // namespace

CN_EXPORT int MLR_Init() { S.reset(); return 0; }
CN_EXPORT void MLR_Terminate() { S.reset(); }

CN_EXPORT int MLR_SetXWeights(TMatrix* w) {
    const Mat W = read(w);
    if (W.size() == 0) return -1;
    S.wx = Eigen::Map<const Vec>(W.data(), W.size());
    return 0;
}

CN_EXPORT int MLR_SetYWeights(TMatrix* w) {
    const Mat W = read(w);
    if (W.size() == 0) return -1;
    S.wy = Eigen::Map<const Vec>(W.data(), W.size());
    return 0;
}

// withLapack chose the LAPACK solver of the original library; the complete orthogonal
// decomposition used here serves both (rank-deficient X gets the minimum-norm solution).
CN_EXPORT int MLR_BuildModel(TMatrix* tX, TMatrix* tY, uint32_t withIntercept, uint32_t /*withLapack*/, float alpha) {
    S.built = S.test = false;
    S.X = read(tX);
    S.Y = read(tY);
    if (S.X.size() == 0 || S.Y.size() == 0 || S.X.rows() != S.Y.rows()) return -2;
    S.intercept = withIntercept != 0;
    S.alpha = (alpha > 0 && alpha < 1) ? alpha : 0.05;
    S.n = (int)S.X.rows();
    S.p = (int)S.X.cols();
    S.ny = (int)S.Y.cols();
    S.q = S.p + (S.intercept ? 1 : 0);
    std::vector<int> rows;
    for (int i = 0; i < S.n; ++i)
        if (complete(S.X, i) && complete(S.Y, i)) rows.push_back(i);
    S.dfE = (int)rows.size() - S.q;
    if (S.dfE < 1) {
        report(-1, "MLR needs more samples than coefficients (%d samples, %d coefficients)", (int)rows.size(), S.q);
        return -3;
    }
    Mat D(rows.size(), S.q), Yc(rows.size(), S.ny);
    const Mat Dall = design(S.X, S.intercept);
    for (size_t r = 0; r < rows.size(); ++r) {
        D.row(r) = Dall.row(rows[r]);
        Yc.row(r) = S.Y.row(rows[r]);
    }
    S.C = (D.transpose() * D).completeOrthogonalDecomposition().pseudoInverse();
    const Mat b = S.C * D.transpose() * Yc;
    S.B = Mat::Zero(S.p + 1, S.ny);
    for (int c = 0; c < S.q; ++c) S.B.row(coef_row(c)) = b.row(c);
    S.Yhat = predict(S.X);
    S.E = S.Y - S.Yhat;
    S.lev = Vec::Constant(S.n, NaN);
    for (int i = 0; i < S.n; ++i)
        if (complete(S.X, i)) S.lev[i] = Dall.row(i) * S.C * Dall.row(i).transpose();
    S.mse.resize(S.ny);
    for (int k = 0; k < S.ny; ++k) S.mse[k] = sum_sq(S.E.col(k)) / S.dfE;
    // Leverage-corrected (leave-one-out) validation until a test set replaces it.
    S.Yref = S.Y;
    S.Yv = S.Yhat;
    for (int i = 0; i < S.n; ++i)
        S.Yv.row(i) = S.Y.row(i) - S.E.row(i) / (S.lev[i] < 1 ? 1 - S.lev[i] : NaN);
    S.Ev = S.Yref - S.Yv;
    S.built = true;
    report(100, "MLR model built on %d samples", (int)rows.size());
    return 0;
}

CN_EXPORT int MLR_TestValidation(TMatrix* tX, TMatrix* tY) {
    if (!S.built) return -1;
    const Mat X = read(tX), Y = read(tY);
    if (X.size() == 0 || Y.size() == 0 || X.rows() != Y.rows() || X.cols() != S.p || Y.cols() != S.ny) return -1;
    S.Yref = Y;
    S.Yv = predict(X);
    S.Ev = S.Yref - S.Yv;
    S.test = true;
    return 0;
}

CN_EXPORT int MLR_GetBeta(TMatrix* out) { return S.built ? write_to(out, S.B) : -1; }

CN_EXPORT int MLR_GetLeverage(TMatrix* out) { return S.built ? write_to(out, Mat(S.lev)) : -1; }

CN_EXPORT int MLR_GetPredicted(TMatrix* cal, TMatrix* val) {
    if (!S.built) return -1;
    return write_to(cal, S.Yhat) | write_to(val, S.Yv);
}

CN_EXPORT int MLR_GetBetaStdError(TMatrix* out) {
    if (!S.built) return -1;
    return write_to(out, coef_table([](int c, int k) { return std_error(c, k); }, NaN));
}

// (p + 1) x 2 x ny: lower and upper limit of the 1 - alpha confidence interval of each coefficient.
CN_EXPORT int MLR_GetBetaInterval(TMatrix* out) {
    if (!S.built || !prepare(out, S.p + 1, 2, S.ny, &S.store)) return -1;
    const double tc = boost::math::quantile(boost::math::complement(boost::math::students_t(S.dfE), S.alpha / 2));
    for (int k = 0; k < S.ny; ++k)
        for (int r = 0; r <= S.p && r < out->NumRows; ++r) {
            const int c = S.intercept ? r : r - 1;
            const bool fitted = c >= 0;
            at(out, r, 0, k) = (float)(fitted ? S.B(r, k) - tc * std_error(c, k) : NaN);
            if (out->NumColumns > 1) at(out, r, 1, k) = (float)(fitted ? S.B(r, k) + tc * std_error(c, k) : NaN);
        }
    return 0;
}

CN_EXPORT int MLR_GetTFPValues(TMatrix* t, TMatrix* f, TMatrix* p) {
    if (!S.built) return -1;
    const Mat T = coef_table([](int c, int k) { return S.B(coef_row(c), k) / std_error(c, k); }, NaN);
    const Mat F = T.cwiseProduct(T);
    Mat P(T.rows(), T.cols());
    for (Eigen::Index i = 0; i < T.size(); ++i) P.data()[i] = t_pvalue(T.data()[i], S.dfE);
    return write_to(t, T) | write_to(f, F) | write_to(p, P);
}

// Summary 3 x 5 x ny: rows Model, Error, (adjusted) Total; columns SS, df, MS, F ratio, p value.
// Table (p + 1) x 5 x ny: the partial sum of squares of each coefficient, b^2 / C_cc, on 1 df.
CN_EXPORT int MLR_GetAnova(TMatrix* sum, TMatrix* table) {
    if (!S.built || !prepare(sum, 3, 5, S.ny, &S.store) || !prepare(table, S.p + 1, 5, S.ny, &S.store)) return -1;
    const int dfM = S.intercept ? S.q - 1 : S.q, dfT = dfM + S.dfE;
    for (int k = 0; k < S.ny; ++k) {
        const double sse = sum_sq(S.E.col(k)), sst = total_ss(S.Y.col(k), S.intercept), ssm = sst - sse;
        const double msm = dfM > 0 ? ssm / dfM : NaN, F = msm / S.mse[k];
        const double rows[3][5] = {{ssm, (double)dfM, msm, F, f_pvalue(F, dfM, S.dfE)},
                                   {sse, (double)S.dfE, S.mse[k], NaN, NaN},
                                   {sst, (double)dfT, sst / dfT, NaN, NaN}};
        for (int r = 0; r < 3; ++r)
            for (int c = 0; c < 5; ++c) at(sum, r, c, k) = (float)rows[r][c];
        for (int r = 0; r <= S.p; ++r)
            for (int c = 0; c < 5; ++c) at(table, r, c, k) = (float)NaN;
        for (int c = 0; c < S.q; ++c) {
            const double ss = S.B(coef_row(c), k) * S.B(coef_row(c), k) / S.C(c, c), Fc = ss / S.mse[k];
            const double row[5] = {ss, 1, ss, Fc, f_pvalue(Fc, 1, S.dfE)};
            for (int j = 0; j < 5; ++j) at(table, coef_row(c), j, k) = (float)row[j];
        }
    }
    return 0;
}

// Residuals and internally studentized residuals e / (s sqrt(1 - h)).
CN_EXPORT int MLR_GetResiduals(TMatrix* res, TMatrix* stud) {
    if (!S.built) return -1;
    Mat St(S.n, S.ny);
    for (int i = 0; i < S.n; ++i)
        for (int k = 0; k < S.ny; ++k) St(i, k) = S.E(i, k) / std::sqrt(S.mse[k] * std::max(1e-12, 1 - S.lev[i]));
    return write_to(res, S.E) | write_to(stud, St);
}

CN_EXPORT int MLR_GetTestResiduals(TMatrix* out) { return S.test ? write_to(out, S.Ev) : -1; }

// Y residual variances (weighted): per sample (n x 1), per variable (1 x ny), in total (2 x 1:
// calibration, validation).
CN_EXPORT int MLR_GetYSampleResiduals(TMatrix* cal, TMatrix* val) {
    if (!S.built) return -1;
    const Mat c = bl::sample_residuals({weighted(S.E)}), v = bl::sample_residuals({weighted(S.Ev)});
    return write_to(cal, c) | write_to(val, v);
}

CN_EXPORT int MLR_GetYVariableResiduals(TMatrix* cal, TMatrix* val) {
    if (!S.built) return -1;
    return write_to(cal, bl::variable_residuals({weighted(S.E)})) | write_to(val, bl::variable_residuals({weighted(S.Ev)}));
}

CN_EXPORT int MLR_GetTotalResiduals(TMatrix* out) {
    if (!S.built) return -1;
    Mat T(2, 1);
    T << bl::mean_sq(weighted(S.E)), bl::mean_sq(weighted(S.Ev));
    return write_to(out, T);
}

// Root mean square error of calibration and validation, one row per response (ny x 1).
CN_EXPORT int MLR_GetRMSE(TMatrix* cal, TMatrix* val) {
    if (!S.built) return -1;
    Mat C(S.ny, 1), V(S.ny, 1);
    for (int k = 0; k < S.ny; ++k) {
        C(k, 0) = std::sqrt(bl::mean_sq(S.E.col(k)));
        V(k, 0) = std::sqrt(bl::mean_sq(S.Ev.col(k)));
    }
    return write_to(cal, C) | write_to(val, V);
}

// 5 x ny: minimum, 25%, median, 75%, maximum of the references and of the fitted values.
CN_EXPORT int MLR_GetPercentiles(TMatrix* measured, TMatrix* predicted) {
    if (!S.built) return -1;
    const double f[5] = {0, 0.25, 0.5, 0.75, 1};
    Mat M(5, S.ny), P(5, S.ny);
    for (int k = 0; k < S.ny; ++k)
        for (int r = 0; r < 5; ++r) {
            M(r, k) = percentile(finite_values(S.Y.col(k)), f[r]);
            P(r, k) = percentile(finite_values(S.Yhat.col(k)), f[r]);
        }
    return write_to(measured, M) | write_to(predicted, P);
}

static int extra(TMatrix* out, const Mat& ref, const Mat& pred) {
    if (!S.built || !prepare(out, 1, 9, S.ny, &S.store)) return -1;
    double d[9];
    for (int k = 0; k < S.ny && k < planes(out); ++k) {
        lr::prediction_diagnostics(ref.col(k), pred.col(k), d);
        for (int c = 0; c < 9 && c < out->NumColumns; ++c) at(out, 0, c, k) = (float)d[c];
    }
    return 0;
}

CN_EXPORT int MLR_GetExtraValidation(TMatrix* out) { return extra(out, S.Yref, S.Yv); }
CN_EXPORT int MLR_GetExtraValidationCal(TMatrix* out) { return extra(out, S.Y, S.Yhat); }

// Standard error of each fitted value: s sqrt(h_i).
CN_EXPORT int MLR_GetYPredStdErr(TMatrix* out) {
    if (!S.built) return -1;
    Mat SE(S.n, S.ny);
    for (int i = 0; i < S.n; ++i)
        for (int k = 0; k < S.ny; ++k) SE(i, k) = std::sqrt(S.mse[k] * S.lev[i]);
    return write_to(out, SE);
}

CN_EXPORT int MLR_GetMultipleCorrelation(TMatrix* cal, TMatrix* val) {
    if (!S.built) return -1;
    Mat C(1, S.ny), V(1, S.ny);
    for (int k = 0; k < S.ny; ++k) {
        C(0, k) = lr::correlation(S.Y.col(k), S.Yhat.col(k));
        V(0, k) = lr::correlation(S.Yref.col(k), S.Yv.col(k));
    }
    return write_to(cal, C) | write_to(val, V);
}

// ny x 2: R² of calibration, 1 - SSE / SST, and of validation, 1 - PRESS / SST of the references.
CN_EXPORT int MLR_GetRSquare(TMatrix* out) {
    if (!S.built) return -1;
    Mat R(S.ny, 2);
    for (int k = 0; k < S.ny; ++k) {
        R(k, 0) = 1 - sum_sq(S.E.col(k)) / total_ss(S.Y.col(k), S.intercept);
        R(k, 1) = 1 - sum_sq(S.Ev.col(k)) / total_ss(S.Yref.col(k), true);
    }
    return write_to(out, R);
}

// The outlier checks of the analysis dialogs on the Y residuals of the one-step model (plane 0
// the residuals about the mean, plane 1 the model's); the shared X-side codes are moved to their
// Y-side counterparts.
CN_EXPORT int MLR_ComputeWarnings(TMatrix* limits) {
    S.warnings.clear();
    if (!S.built) return -1;
    Mat L = read(limits);
    if (L.rows() == 1) L.transposeInPlace();
    auto about_mean = [](const Mat& Y) {
        Mat Z = Y;
        for (int k = 0; k < Y.cols(); ++k) {
            const double m = S.intercept ? mean_of(finite_values(Y.col(k))) : 0.0;
            Z.col(k) = Y.col(k).array() - m;
        }
        return weighted(Z);
    };
    const std::vector<Mat> cal = {about_mean(S.Y), weighted(S.E)}, val = {about_mean(S.Yref), weighted(S.Ev)};
    S.warnings = bl::x_warnings(L, 1, cal, val, Mat(S.lev));
    for (bl::Warning& w : S.warnings) {
        switch (w.code) {
        case 121: case 122: w.code += 2; break;                                     // 123, 124
        case 130: case 131: case 150: case 151: case 152: case 153: w.code += 10; break;  // 140.., 160..
        case 170: case 172: case 180: w.code += 1; break;                           // 171, 173, 181
        }
    }
    return 0;
}

CN_EXPORT int MLR_NumWarnings() { return (int)S.warnings.size(); }

CN_EXPORT int MLR_GetWarnings(TMatrix* out) { return bl::write_warnings(out, S.warnings, &S.store) ? 0 : -1; }
