// LDA_*: classification of new samples with a discriminant analysis model (LDAClassify; the
// model is built by ELROTIA.Plugins.Analysis.LDA). Order: LDA_Init, LDA_SetPooledCovInv, LDA_LoadModel, LDA_PredictEx,
// LDA_Terminate.
//
// With mu_k the class means, d2_k(x) = (x - mu_k)' Sinv (x - mu_k) and method
//   0 linear:      Sinv the pooled inverse covariance; score_k = log prior_k - d2_k / 2
//   1 quadratic:   Sinv the class's inverse covariance; score_k = log prior_k - log|S_k| / 2 - d2_k / 2,
//                  log|S_k| = sum of the logs of the squared Cholesky diagonal ("Diagonal Rsqs")
//   2 Mahalanobis: Sinv the pooled inverse covariance; the sample goes to the nearest class mean
// the output has one column per class (posterior probabilities for 0 and 1, the squared
// distances d2_k for 2) and a last column with the label of the class assigned.
#include "tmatrix.h"

namespace {

using cn::Mat;
using cn::Vec;

struct Model {
    Mat pooledInv;             // p x p
    std::vector<Mat> covInv;   // per class, p x p
    Mat means;                 // classes x p
    Vec prior, logDet, labels; // per class
    bool loaded = false;
};

Model g;

}  // namespace

CN_EXPORT int LDA_Init() {
    g = Model();
    return 0;
}

CN_EXPORT void LDA_Terminate() {
    g = Model();
}

CN_EXPORT int LDA_SetPooledCovInv(TMatrix* rinv) {
    g.pooledInv = cn::read(rinv);
    return g.pooledInv.rows() > 0 && g.pooledInv.rows() == g.pooledInv.cols() ? 0 : -1;
}

// rinv: p x p x classes inverse covariances; mean: classes x p; prior, labels: 1 x classes;
// rsq: classes x p squared Cholesky diagonals of the class covariances.
CN_EXPORT int LDA_LoadModel(TMatrix* rinv, TMatrix* mean, TMatrix* prior, TMatrix* rsq, TMatrix* labels) {
    g.loaded = false;
    g.means = cn::read(mean);
    const Eigen::Index G = g.means.rows(), p = g.means.cols();
    const Mat pr = cn::read(prior), r = cn::read(rsq), lb = cn::read(labels);
    if (G == 0 || pr.size() != G || lb.size() != G || r.rows() != G || r.cols() != p) return -1;
    if (cn::rows(rinv) != p || cn::cols(rinv) != p || cn::planes(rinv) != G) return -1;
    g.covInv.assign(G, Mat(p, p));
    for (Eigen::Index k = 0; k < G; ++k) g.covInv[k] = cn::read(rinv, int(k));
    g.prior = Eigen::Map<const Vec>(pr.data(), G);
    g.labels = Eigen::Map<const Vec>(lb.data(), G);
    g.logDet = r.array().log().rowwise().sum().matrix();
    g.loaded = true;
    return 0;
}

// X: samples x p; Y: samples x (classes + 1).
CN_EXPORT int LDA_PredictEx(TMatrix* X, TMatrix* Y, uint32_t method) {
    if (!g.loaded || method > 2) return -1;
    const Mat x = cn::read(X);
    const Eigen::Index n = x.rows(), G = g.means.rows(), p = g.means.cols();
    if (x.cols() != p || (method != 1 && g.pooledInv.rows() != p)) return -1;
    if (!cn::prepare(Y, int(n), int(G + 1), 1, nullptr)) return -1;
    for (Eigen::Index i = 0; i < n; ++i) {
        Vec d2(G), score(G);
        for (Eigen::Index k = 0; k < G; ++k) {
            const Vec e = (x.row(i) - g.means.row(k)).transpose();
            d2(k) = e.dot((method == 1 ? g.covInv[k] : g.pooledInv) * e);
            score(k) = method == 2 ? -d2(k) : std::log(g.prior(k)) - 0.5 * d2(k) - (method == 1 ? 0.5 * g.logDet(k) : 0.0);
        }
        Eigen::Index best = 0;
        score.maxCoeff(&best);
        if (method == 2) {
            for (Eigen::Index k = 0; k < G; ++k) cn::at(Y, int(i), int(k)) = float(d2(k));
        } else {
            const Vec post = (score.array() - score(best)).exp().matrix();
            for (Eigen::Index k = 0; k < G; ++k) cn::at(Y, int(i), int(k)) = float(post(k) / post.sum());
        }
        cn::at(Y, int(i), int(G)) = float(g.labels(best));
    }
    return 0;
}
