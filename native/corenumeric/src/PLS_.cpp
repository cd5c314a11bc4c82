// PLS_ family (PLSWrapper, the DOE plugin's PLS-ANOVA): PLS1/PLS2 regression by the kernel algorithm
// (method 0), the wide kernel algorithm (1), orthogonal scores (2, classical NIPALS) or NIPALS
// with missing values (3). The session, validation and getters are shared with PCR_
// (latentreg.h); only the fitting of the loading weights W and loadings P lives here. All four
// algorithms give the same model on complete data; data with missing values always go through
// NIPALS.
#include "latentreg.h"

namespace {
using cn::Mat;
using cn::Vec;

bool present(double v) { return !std::isnan(v); }

// Row a of W and P from a weight vector w on the deflated X: t = X w, p = X' t / t't.
bool add_factor(Mat& X, const Vec& w, int a, cn::lr::Factors& F, Vec* tout = nullptr) {
    Vec t = X * w;
    const double tt = t.squaredNorm();
    if (!(tt > 0)) return false;
    F.W.row(a) = w.transpose();
    F.P.row(a) = (X.transpose() * t / tt).transpose();
    X -= t * F.P.row(a);
    if (tout) *tout = t;
    return true;
}

// NIPALS PLS2 (PLS1 in one pass); sums run over the values present.
cn::lr::Factors nipals(Mat X, Mat Y, int A, double tol) {
    cn::lr::Factors F{Mat::Zero(A, X.cols()), Mat::Zero(A, X.cols())};
    const int n = (int)X.rows(), p = (int)X.cols(), ny = (int)Y.cols();
    int a = 0;
    for (; a < A; ++a) {
        Eigen::Index best = 0;
        Vec ss(ny);
        for (int k = 0; k < ny; ++k) ss[k] = cn::bl::mean_sq(Y.col(k));
        ss.maxCoeff(&best);
        Vec u = Y.col(best).unaryExpr([](double v) { return present(v) ? v : 0.0; });
        Vec w(p), t(n), told = Vec::Zero(n), q(ny);
        for (int it = 0; it < 500; ++it) {
            for (int j = 0; j < p; ++j) {
                double s = 0;
                for (int i = 0; i < n; ++i)
                    if (present(X(i, j))) s += X(i, j) * u[i];
                w[j] = s;
            }
            if (!(w.norm() > tol)) break;
            w.normalize();
            for (int i = 0; i < n; ++i) {
                double s = 0, d = 0;
                for (int j = 0; j < p; ++j)
                    if (present(X(i, j))) { s += X(i, j) * w[j]; d += w[j] * w[j]; }
                t[i] = d > 0 ? s / d : 0;
            }
            for (int k = 0; k < ny; ++k) {
                double s = 0, d = 0;
                for (int i = 0; i < n; ++i)
                    if (present(Y(i, k))) { s += Y(i, k) * t[i]; d += t[i] * t[i]; }
                q[k] = d > 0 ? s / d : 0;
            }
            if (ny == 1 || (t - told).norm() <= 1e-12 * t.norm()) break;
            told = t;
            const double qq = q.squaredNorm();
            for (int i = 0; i < n; ++i) {
                double s = 0;
                for (int k = 0; k < ny; ++k)
                    if (present(Y(i, k))) s += Y(i, k) * q[k];
                u[i] = qq > 0 ? s / qq : 0;
            }
        }
        const double tt = t.squaredNorm();
        if (!(w.norm() > tol) || !(tt > tol * tol)) break;
        F.W.row(a) = w.transpose();
        for (int j = 0; j < p; ++j) {
            double s = 0, d = 0;
            for (int i = 0; i < n; ++i)
                if (present(X(i, j))) { s += X(i, j) * t[i]; d += t[i] * t[i]; }
            F.P(a, j) = d > 0 ? s / d : 0;
        }
        X -= t * F.P.row(a);
        Y -= t * q.transpose();
    }
    F.W.conservativeResize(a, p);
    F.P.conservativeResize(a, p);
    return F;
}

// Dominant eigenvector of M' M for a p x ny cross-product M, mapped back: the PLS weight M c.
Vec dominant_weight(const Mat& M) {
    if (M.cols() == 1) return M.col(0);
    Eigen::SelfAdjointEigenSolver<Mat> es(M.transpose() * M);
    return M * es.eigenvectors().col(M.cols() - 1);
}

// Improved kernel algorithm of Dayal & MacGregor on X'X and X'Y.
cn::lr::Factors kernel(const Mat& X, const Mat& Y, int A, double tol) {
    const int p = (int)X.cols();
    cn::lr::Factors F{Mat::Zero(A, p), Mat::Zero(A, p)};
    const Mat XX = X.transpose() * X;
    Mat XY = X.transpose() * Y, R = Mat::Zero(A, p);
    int a = 0;
    for (; a < A; ++a) {
        Vec w = dominant_weight(XY);
        if (!(w.norm() > tol)) break;
        w.normalize();
        Vec r = w;
        for (int j = 0; j < a; ++j) r -= F.P.row(j).dot(w) * R.row(j).transpose();
        const double tt = r.dot(XX * r);
        if (!(tt > tol * tol)) break;
        const Vec pv = XX * r / tt, q = XY.transpose() * r / tt;
        XY -= pv * q.transpose() * tt;
        F.W.row(a) = w.transpose();
        F.P.row(a) = pv.transpose();
        R.row(a) = r.transpose();
    }
    F.W.conservativeResize(a, p);
    F.P.conservativeResize(a, p);
    return F;
}

// Wide kernel algorithm (Rannar et al.): the score vector is the dominant eigenvector of
// X_a X_a' Y Y'; the weight follows as w ~ X_a' Y Y' t.
cn::lr::Factors wide_kernel(Mat X, const Mat& Y, int A, double tol) {
    const int n = (int)X.rows(), p = (int)X.cols();
    cn::lr::Factors F{Mat::Zero(A, p), Mat::Zero(A, p)};
    const Mat YY = Y * Y.transpose();
    int a = 0;
    for (; a < A; ++a) {
        const Mat XX = X * X.transpose(), K = XX * YY;
        Eigen::Index best = 0;
        YY.diagonal().maxCoeff(&best);
        Vec t = K.col(best), told = Vec::Zero(n);
        for (int it = 0; it < 1000 && t.norm() > 0; ++it) {
            t.normalize();
            if ((t - told).norm() <= 1e-13) break;
            told = t;
            t = K * t;
        }
        Vec w = X.transpose() * (YY * t);
        if (!(w.norm() > tol)) break;
        w.normalize();
        if (!add_factor(X, w, a, F)) break;
    }
    F.W.conservativeResize(a, p);
    F.P.conservativeResize(a, p);
    return F;
}

cn::lr::Factors fit_pls(const Mat& Xc, const Mat& Yc, int A, int method) {
    const double tol = 1e-10 * std::max(1.0, std::sqrt(cn::bl::mean_sq(Xc) * Xc.size()));
    const bool complete = !Xc.hasNaN() && !Yc.hasNaN();
    if (complete && method == 0) return kernel(Xc, Yc, A, tol);
    if (complete && method == 1) return wide_kernel(Xc, Yc, A, tol);
    return nipals(Xc, Yc, A, tol);
}

cn::lr::Session S(fit_pls);
}  // namespace

CN_LR_EXPORTS(PLS, S)

CN_EXPORT int PLS_BuildModel(TMatrix* X, TMatrix* Y, uint32_t meancenter, uint32_t maxpcs, uint32_t method) {
    return cn::lr::build(S, X, Y, meancenter, maxpcs, method);
}
CN_EXPORT int PLS_GetXScores(TMatrix* m) { return cn::lr::scores(S, m, false); }
CN_EXPORT int PLS_GetYScores(TMatrix* m) { return cn::lr::scores(S, m, true); }
CN_EXPORT int PLS_GetXLoadings(TMatrix* m) { return cn::lr::factors(S, m, 0); }
CN_EXPORT int PLS_GetLoadingWeights(TMatrix* m) { return cn::lr::factors(S, m, 1); }
CN_EXPORT int PLS_GetRotationMatrix(TMatrix* m) { return cn::lr::factors(S, m, 3); }
CN_EXPORT int PLS_GetQResLim(TMatrix* m) { return cn::lr::qres_limits(S, m, false); }
