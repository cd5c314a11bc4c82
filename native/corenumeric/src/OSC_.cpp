// Orthogonal signal correction of the OSC transform (OSCWrapper): osc builds a model from X and Y and
// corrects X; oscapply corrects new X with a stored model. X and Y are used as given (center
// them first if wanted: the model stores no means).
//
// Per component (Sjoblom/Wold algorithm):
//   t = scores of the first principal component of X
//   repeat up to Iter times:  t* = t - Y (Y'Y)^+ Y' t      (remove what Y explains)
//                             p  = X' t* / (t*' t*);  t_new = X p / (p' p)
//                             stop when |t_new - t| / |t_new| < Tol;  t = t_new
//   t* = t - Y (Y'Y)^+ Y' t;  w = X^+ t* normalised to length 1 (minimum-norm least squares)
//   t = X w;  p = X' t / (t' t);  X = X - t p'
// Weights (variables x nComp) hold w, Loadings (variables x nComp) p, Scores (samples x nComp) t.
#include "tmatrix.h"

namespace {
bool has_missing(const cn::Mat& m) { return m.hasNaN(); }

cn::Mat pinv(const cn::Mat& A) {
    Eigen::JacobiSVD<cn::Mat> svd(A, Eigen::ComputeThinU | Eigen::ComputeThinV);
    const cn::Vec& s = svd.singularValues();
    const double cut = s.size() ? 1e-10 * s[0] * std::max(A.rows(), A.cols()) : 0;
    cn::Vec si = s;
    for (Eigen::Index i = 0; i < s.size(); ++i) si[i] = s[i] > cut ? 1.0 / s[i] : 0.0;
    return svd.matrixV() * si.asDiagonal() * svd.matrixU().transpose();
}
}

CN_EXPORT int osc(TMatrix* X, TMatrix* Y, TMatrix* Weights, TMatrix* Loadings, TMatrix* Scores,
                  uint32_t nComp, uint32_t Iter, float Tol) {
    if (cn::empty(X) || cn::empty(Y) || nComp < 1) return -1;
    cn::Mat x = cn::read(X);
    const cn::Mat y = cn::read(Y);
    const int n = (int)x.rows(), p = (int)x.cols(), a = (int)nComp;
    if (y.rows() != n || a > std::min(n, p) || has_missing(x) || has_missing(y)) return -1;
    const cn::Mat Py = y * pinv(y.transpose() * y) * y.transpose();  // projection onto Y
    cn::Mat W(p, a), P(p, a), T(n, a);
    for (int c = 0; c < a; ++c) {
        Eigen::JacobiSVD<cn::Mat> svd(x, Eigen::ComputeThinU);
        if (svd.singularValues()[0] <= 0) return -1;
        cn::Vec t = svd.matrixU().col(0) * svd.singularValues()[0];
        for (uint32_t it = 0; it < std::max<uint32_t>(Iter, 1); ++it) {
            const cn::Vec ts = t - Py * t;
            if (ts.squaredNorm() == 0) break;
            const cn::Vec pv = x.transpose() * ts / ts.squaredNorm();
            const cn::Vec tn = x * pv / pv.squaredNorm();
            const double dif = (tn - t).norm() / tn.norm();
            t = tn;
            if (dif < Tol) break;
        }
        const cn::Vec ts = t - Py * t;
        cn::Vec w = pinv(x) * ts;
        if (w.norm() == 0) return -1;
        w /= w.norm();
        t = x * w;
        const cn::Vec pv = x.transpose() * t / t.squaredNorm();
        x -= t * pv.transpose();
        W.col(c) = w;
        P.col(c) = pv;
        T.col(c) = t;
    }
    cn::write(X, x);
    cn::write(Weights, W);
    cn::write(Loadings, P);
    cn::write(Scores, T);
    return 0;
}

// X (samples x variables) corrected in place with the model's Weights and Loadings (variables x
// components); Scores (samples x components) receives the scores t = X w of each component.
CN_EXPORT int oscapply(TMatrix* X, TMatrix* Loadings, TMatrix* Weights, TMatrix* Scores) {
    if (cn::empty(X) || cn::empty(Loadings) || cn::empty(Weights)) return -1;
    cn::Mat x = cn::read(X);
    const cn::Mat P = cn::read(Loadings), W = cn::read(Weights);
    if (W.rows() != x.cols() || P.rows() != x.cols() || P.cols() != W.cols()) return -1;
    cn::Mat T(x.rows(), W.cols());
    for (int c = 0; c < W.cols(); ++c) {
        T.col(c) = x * W.col(c);
        x -= T.col(c) * P.col(c).transpose();
    }
    cn::write(X, x);
    if (!cn::empty(Scores)) cn::write(Scores, T);
    return 0;
}
