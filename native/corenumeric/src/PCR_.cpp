// PCR_ family (PCRWrapper): principal component regression, the PCA of the preprocessed X
// (SVD for methods 0-2 on complete data, NIPALS with missing values for method 3 or incomplete
// data) followed by least squares of Y on the scores. Session, validation and getters are shared
// with PLS_ (latentreg.h); the loading weights of a PCR model are its loadings.
#include "latentreg.h"

namespace {
using cn::Mat;
using cn::Vec;

bool present(double v) { return !std::isnan(v); }

cn::lr::Factors nipals_pca(Mat X, int A, double tol) {
    const int n = (int)X.rows(), p = (int)X.cols();
    Mat P = Mat::Zero(A, p);
    int a = 0;
    for (; a < A; ++a) {
        Eigen::Index best = 0;
        Vec ss(p);
        for (int j = 0; j < p; ++j) ss[j] = cn::bl::mean_sq(X.col(j));
        ss.maxCoeff(&best);
        Vec t = X.col(best).unaryExpr([](double v) { return present(v) ? v : 0.0; }), pv(p), told = Vec::Zero(n);
        for (int it = 0; it < 1000; ++it) {
            for (int j = 0; j < p; ++j) {
                double s = 0;
                for (int i = 0; i < n; ++i)
                    if (present(X(i, j))) s += X(i, j) * t[i];
                pv[j] = s;
            }
            if (!(pv.norm() > tol)) break;
            pv.normalize();
            for (int i = 0; i < n; ++i) {
                double s = 0, d = 0;
                for (int j = 0; j < p; ++j)
                    if (present(X(i, j))) { s += X(i, j) * pv[j]; d += pv[j] * pv[j]; }
                t[i] = d > 0 ? s / d : 0;
            }
            if ((t - told).norm() <= 1e-12 * t.norm()) break;
            told = t;
        }
        if (!(pv.norm() > tol) || !(t.norm() > tol)) break;
        P.row(a) = pv.transpose();
        X -= t * pv.transpose();
    }
    P.conservativeResize(a, p);
    return {P, P};
}

cn::lr::Factors fit_pcr(const Mat& Xc, const Mat&, int A, int method) {
    const double tol = 1e-10 * std::max(1.0, std::sqrt(cn::bl::mean_sq(Xc) * Xc.size()));
    if (method == 3 || Xc.hasNaN()) return nipals_pca(Xc, A, tol);
    Eigen::BDCSVD<Mat> svd(Xc, Eigen::ComputeThinV);
    int a = 0;
    while (a < A && a < svd.singularValues().size() && svd.singularValues()[a] > tol) ++a;
    Mat P = svd.matrixV().leftCols(a).transpose();
    for (int k = 0; k < a; ++k) {  // sign: the largest loading of each component is positive
        Eigen::Index j;
        P.row(k).cwiseAbs().maxCoeff(&j);
        if (P(k, j) < 0) P.row(k) *= -1;
    }
    return {P, P};
}

cn::lr::Session S(fit_pcr);
}  // namespace

CN_LR_EXPORTS(PCR, S)

CN_EXPORT int PCR_BuildModel(TMatrix* X, TMatrix* Y, uint32_t center, uint32_t maxpcs, uint32_t method) {
    return cn::lr::build(S, X, Y, center, maxpcs, method);
}
CN_EXPORT int PCR_GetScores(TMatrix* m) { return cn::lr::scores(S, m, false); }
CN_EXPORT int PCR_GetLoadings(TMatrix* m) { return cn::lr::factors(S, m, 0); }
CN_EXPORT int PCR_GetQResLim(TMatrix* m) { return cn::lr::qres_limits(S, m, true); }
