// PCA_*: principal component analysis for PCAWrapper.princomp. One model at a time:
// PCA_Init, optional PCA_SetWeights, PCA_BuildModel, the getters, PCA_DoValidation or
// PCA_DoTestValidation, the validation getters, warnings, PCA_Terminate.
//
// The model is fitted to Xc = (X - mean) .* weights. Algorithms (the PCA_Algorithm codes):
// 0 power iteration on Xc'Xc, 1 and 2 SVD (Eigen), 3 NIPALS (the only one that takes missing
// values). Rotations (PCA_Rotation): 0 none, 1 varimax, 2 quartimax, 3 equimax, 4 parsimax, of
// the loadings with Kaiser normalization (each variable's loadings scaled to unit length while the
// rotation is found). The loadings and scores handed out are then rotated (R'P and T R: still
// orthonormal loadings whose product with the scores rebuilds Xc, so projection works the same),
// while residuals, T², leverages and validation follow the nested unrotated components. Loadings have unit length; each loading's largest
// element is made positive. Residual variances are mean squares, so explained variance with k
// components is the share of the sum of squares of Xc the first k components take.
#include "bilinear.h"

namespace {

using cn::Mat;
using cn::Vec;
namespace bl = cn::bl;

enum Algorithm { Power = 0, SVD = 1, LAPACK = 2, NIPALS = 3 };
enum Validation { Leverage = 0, CrossValidation = 1, TestSet = 2 };

struct Model {
    bool built = false;
    Mat X, Xc;          // calibration data, raw and preprocessed
    Vec mean, w;        // centering (zeros when uncentered) and weights
    bool center = true;
    int A = 0, method = NIPALS, rotation = 0, maxiter = 100;
    Mat P, T;           // unrotated loadings (A x p) and scores (n x A)
    Mat R;              // rotation (A x A), identity without rotation
    std::vector<Mat> Ecal;
    // validation
    bool validated = false;
    int validation = -1;
    std::vector<Mat> Eval;
    int suggested = -1;
    // jack-knife (cross validation with the uncertainty test)
    bool jk = false;
    std::vector<Mat> jkT, jkP;  // rotated segment scores (n x J) and loadings (J x p)
    Mat jkVarT, jkVarP, jkPval;
    std::vector<bl::Warning> warnings;
};

Model g;
Vec g_weights;  // from PCA_SetWeights; empty = all ones
cn::OwnedStore g_store;

bool has_missing(const Mat& X) { return !X.allFinite(); }

// Fits A components to Xc; P receives the loadings (A x p). NIPALS accepts missing values.
bool fit(const Mat& Xc, int A, int method, int maxiter, Mat& P) {
    const Eigen::Index n = Xc.rows(), p = Xc.cols();
    if (A < 1 || A > std::min(n, p)) return false;
    P = Mat::Zero(A, p);
    if (method == NIPALS) {
        Mat E = Xc;
        for (int a = 0; a < A; ++a) {
            // start from the column with the largest sum of squares
            Eigen::Index best = 0;
            double bestss = -1;
            for (Eigen::Index j = 0; j < p; ++j) {
                const double ss = bl::mean_sq(E.col(j));
                if (ss > bestss) { bestss = ss; best = j; }
            }
            Vec t = E.col(best).unaryExpr([](double v) { return std::isnan(v) ? 0.0 : v; });
            Vec pa(p);
            for (int it = 0; it < std::max(1, maxiter); ++it) {
                for (Eigen::Index j = 0; j < p; ++j) {
                    double num = 0, den = 0;
                    for (Eigen::Index i = 0; i < n; ++i)
                        if (!std::isnan(E(i, j))) { num += E(i, j) * t[i]; den += t[i] * t[i]; }
                    pa[j] = den > 0 ? num / den : 0;
                }
                const double norm = pa.norm();
                if (!(norm > 0)) return false;
                pa /= norm;
                Vec tn(n);
                for (Eigen::Index i = 0; i < n; ++i) {
                    double num = 0, den = 0;
                    for (Eigen::Index j = 0; j < p; ++j)
                        if (!std::isnan(E(i, j))) { num += E(i, j) * pa[j]; den += pa[j] * pa[j]; }
                    tn[i] = den > 0 ? num / den : 0;
                }
                const double change = (tn - t).squaredNorm();
                t = tn;
                if (change <= 1e-24 + 1e-20 * t.squaredNorm()) break;
            }
            P.row(a) = pa.transpose();
            for (Eigen::Index i = 0; i < n; ++i)
                for (Eigen::Index j = 0; j < p; ++j) E(i, j) -= t[i] * pa[j];
            cn::report(100.0f * (a + 1) / A, "PCA: component %d of %d", a + 1, A);
        }
    } else if (method == SVD || method == LAPACK) {
        if (has_missing(Xc)) return false;
        Eigen::BDCSVD<Mat> svd(Xc, Eigen::ComputeThinV);
        P = svd.matrixV().leftCols(A).transpose();
    } else if (method == Power) {
        if (has_missing(Xc)) return false;
        Mat C = Xc.transpose() * Xc;
        for (int a = 0; a < A; ++a) {
            Eigen::Index best;
            C.diagonal().maxCoeff(&best);
            Vec v = C.col(best);
            if (!(v.norm() > 0)) v = Vec::Unit(p, a);
            v.normalize();
            for (int it = 0; it < std::max(1, maxiter); ++it) {
                Vec vn = C * v;
                const double norm = vn.norm();
                if (!(norm > 0)) break;
                vn /= norm;
                const double change = (vn - v).squaredNorm();
                v = vn;
                if (change <= 1e-24) break;
            }
            const double lambda = v.dot(C * v);
            C -= lambda * v * v.transpose();
            P.row(a) = v.transpose();
        }
    } else {
        return false;
    }
    for (int a = 0; a < A; ++a) {
        Eigen::Index k;
        P.row(a).cwiseAbs().maxCoeff(&k);
        if (P(a, k) < 0) P.row(a) *= -1;
    }
    return P.allFinite();
}

double orthomax_gamma(int rotation, int A, int p) {
    switch (rotation) {
    case 1: return 1.0;                                  // varimax
    case 2: return 0.0;                                  // quartimax
    case 3: return A / 2.0;                              // equimax
    case 4: return p * (A - 1.0) / (p + A - 2.0);        // parsimax
    default: return -1;
    }
}

Mat reported_scores() { return g.T * g.R; }
Mat reported_loadings() { return g.R.transpose() * g.P; }

void reset() {
    g = Model();
    g_weights.resize(0);
    g_store.release();
}

// A sub-model of cross validation: mean and loadings fitted without one segment.
struct SubModel {
    std::vector<int> out;
    Vec mean;
    Mat P;
};

std::vector<std::vector<int>> read_segments(const TMatrix* segs, int n) {
    std::vector<std::vector<int>> s;
    const Mat S = cn::read(segs);
    for (Eigen::Index r = 0; r < S.rows(); ++r) {
        std::vector<int> seg;
        for (Eigen::Index c = 0; c < S.cols(); ++c) {
            const double v = S(r, c);
            if (v >= 1 && v <= n) seg.push_back((int)v - 1);
        }
        if (!seg.empty()) s.push_back(seg);
    }
    return s;
}

void finish_validation(int method) {
    g.validation = method;
    g.validated = true;
    g.suggested = bl::suggest_components(bl::total_residuals(g.Eval));
}

}  // namespace

CN_EXPORT int PCA_Init() {
    reset();
    return 0;
}

CN_EXPORT void PCA_Terminate() { reset(); }

CN_EXPORT int PCA_SetWeights(TMatrix* XWeights) {
    const Mat w = cn::read(XWeights);
    if (w.size() == 0 || !w.allFinite()) return -1;
    g_weights = Eigen::Map<const Vec>(w.data(), w.size());
    return 0;
}

CN_EXPORT int PCA_BuildModel(TMatrix* X, uint32_t maxpcs, uint32_t center, uint32_t maxiter, uint32_t method,
                             uint32_t rotation) {
    const Vec weights = g_weights;
    reset();
    g_weights = weights;
    g.X = cn::read(X);
    const Eigen::Index n = g.X.rows(), p = g.X.cols();
    if (n < 2 || p < 1 || maxpcs < 1 || (Eigen::Index)maxpcs > std::min(n, p) || rotation > 4) return -1;
    g.center = center != 0;
    g.A = (int)maxpcs;
    g.method = (int)method;
    g.rotation = (int)rotation;
    g.maxiter = (int)maxiter;
    g.w = g_weights.size() == p ? g_weights : Vec::Ones(p);
    g.mean = g.center ? bl::col_means(g.X) : Vec::Zero(p);
    g.Xc = bl::preprocess(g.X, g.mean, g.w);
    cn::report(0, "PCA: building the model");
    if (!fit(g.Xc, g.A, g.method, g.maxiter, g.P)) return -1;
    g.T = bl::project(g.Xc, g.P, g.P, g.A, &g.Ecal);
    g.R = Mat::Identity(g.A, g.A);
    if (g.rotation > 0) {
        if (has_missing(g.Xc)) return -1;
        Mat L = g.P.transpose();
        for (Eigen::Index j = 0; j < p; ++j)
            if (L.row(j).norm() > 0) L.row(j) /= L.row(j).norm();
        g.R = bl::orthomax(L, orthomax_gamma(g.rotation, g.A, (int)p));
    }
    g.built = true;
    return 0;
}

CN_EXPORT int PCA_GetMean(TMatrix* XMean) {
    if (!g.built) return -1;
    return cn::write(XMean, Mat(g.mean.transpose()), &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetLoadings(TMatrix* L) {
    if (!g.built) return -1;
    return cn::write(L, reported_loadings(), &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetScores(TMatrix* S) {
    if (!g.built) return -1;
    return cn::write(S, reported_scores(), &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetRotationMatrix(TMatrix* XR) {
    if (!g.built) return -1;
    return cn::write(XR, g.R, &g_store) ? 0 : -1;
}

// Eigenvalues of the covariance matrix of Xc for the model's components: t_a't_a / (n - 1).
CN_EXPORT int PCA_GetLatent(TMatrix* Latent) {
    if (!g.built) return -1;
    Mat l(1, g.A);
    for (int a = 0; a < g.A; ++a) l(0, a) = g.T.col(a).squaredNorm() / (g.X.rows() - 1);
    return cn::write(Latent, l, &g_store) ? 0 : -1;
}

// 1 x (A+1): the 95% Q-residual limit with 0..A components.
CN_EXPORT int PCA_GetQResLim(TMatrix* QR) {
    if (!g.built) return -1;
    Mat q(1, g.A + 1);
    for (int k = 0; k <= g.A; ++k) q(0, k) = bl::q_limit(g.Ecal[k]);
    return cn::write(QR, q, &g_store) ? 0 : -1;
}

// n x (A+1): sum of squared calibration residuals of each sample with 0..A components.
CN_EXPORT int PCA_GetQResiduals(TMatrix* qressam) {
    if (!g.built) return -1;
    return cn::write(qressam, bl::q_residuals(g.Ecal), &g_store) ? 0 : -1;
}

// 6 x A, rows: scores' sum of squares, loading weights' and loadings' sums of squares, Y loadings
// (none in PCA: 0), smallest and largest score.
CN_EXPORT int PCA_GetSquSum(TMatrix* sqsum) {
    if (!g.built) return -1;
    const Mat T = reported_scores(), P = reported_loadings();
    Mat s = Mat::Zero(6, g.A);
    for (int a = 0; a < g.A; ++a) {
        s(0, a) = T.col(a).squaredNorm();
        s(1, a) = s(2, a) = P.row(a).squaredNorm();
        s(4, a) = T.col(a).minCoeff();
        s(5, a) = T.col(a).maxCoeff();
    }
    return cn::write(sqsum, s, &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetHotellingTSquare(TMatrix* Hotellings) {
    if (!g.built) return -1;
    return cn::write(Hotellings, bl::hotelling(g.T, g.T), &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetLeverages(TMatrix* SLev, TMatrix* VLev) {
    if (!g.built) return -1;
    const bool a = cn::write(SLev, bl::sample_leverage(g.T, g.T, g.center), &g_store);
    const bool b = cn::write(VLev, bl::variable_leverage(g.P), &g_store);
    return a && b ? 0 : -1;
}

CN_EXPORT int PCA_GetCorrelationLoadings(TMatrix* CorrL) {
    if (!g.built) return -1;
    return cn::write(CorrL, bl::correlation_loadings(g.Xc, reported_scores()), &g_store) ? 0 : -1;
}

// X reconstructed from all A components, in the units of X.
CN_EXPORT int PCA_GetReconstructedX(TMatrix* XP) {
    if (!g.built) return -1;
    Mat Xh = g.T * g.P;
    for (Eigen::Index j = 0; j < Xh.cols(); ++j) {
        const double wj = g.w[j];
        for (Eigen::Index i = 0; i < Xh.rows(); ++i) Xh(i, j) = (wj != 0 ? Xh(i, j) / wj : 0) + g.mean[j];
    }
    return cn::write(XP, Xh, &g_store) ? 0 : -1;
}

// Calibration residual variances: per sample (n x (A+1)) and per variable ((A+1) x p).
CN_EXPORT int PCA_GetResiduals(TMatrix* SRes, TMatrix* VRes) {
    if (!g.built) return -1;
    const bool a = cn::write(SRes, bl::sample_residuals(g.Ecal), &g_store);
    const bool b = cn::write(VRes, bl::variable_residuals(g.Ecal), &g_store);
    return a && b ? 0 : -1;
}

// validationmethod 0: leverage correction, e / (1 - h) with the sample leverage of each model
// size; 1: cross validation over the segment table (one row per segment, 1-based sample numbers,
// 0 = unused). With jk = 1 the uncertainty test runs on nPCs components (the suggested number,
// at least 1, when nPCs is 0 or beyond the model).
CN_EXPORT int PCA_DoValidation(uint32_t validationmethod, TMatrix* segments, uint32_t jk, uint32_t nPCs) {
    if (!g.built) return -1;
    const int n = (int)g.X.rows(), A = g.A;
    g.jk = false;
    if (validationmethod == Leverage) {
        const Mat H = bl::sample_leverage(g.T, g.T, g.center);
        g.Eval = g.Ecal;
        for (int k = 0; k <= A; ++k)
            for (int i = 0; i < n; ++i) {
                const double h = k == 0 ? (g.center ? 1.0 / n : 0.0) : H(i, k - 1);
                g.Eval[k].row(i) *= (1 - h) > 1e-12 ? 1 / (1 - h) : cn::NaN;
            }
        finish_validation(Leverage);
        return 0;
    }
    if (validationmethod != CrossValidation) return -1;
    const std::vector<std::vector<int>> segs = read_segments(segments, n);
    if (segs.size() < 2) return -1;
    g.Eval.assign(A + 1, Mat::Constant(n, g.X.cols(), cn::NaN));
    std::vector<SubModel> subs;
    for (size_t m = 0; m < segs.size(); ++m) {
        cn::report(100.0f * m / segs.size(), "PCA: cross validation segment %d of %d", (int)m + 1, (int)segs.size());
        std::vector<bool> left(n, false);
        for (int i : segs[m]) left[i] = true;
        std::vector<int> keep;
        for (int i = 0; i < n; ++i)
            if (!left[i]) keep.push_back(i);
        Mat Xk(keep.size(), g.X.cols());
        for (size_t r = 0; r < keep.size(); ++r) Xk.row(r) = g.X.row(keep[r]);
        SubModel s;
        s.out = segs[m];
        s.mean = g.center ? bl::col_means(Xk) : Vec::Zero(g.X.cols());
        if (!fit(bl::preprocess(Xk, s.mean, g.w), A, g.method, g.maxiter, s.P)) return -1;
        // align the sub-model's component signs with the full model
        for (int a = 0; a < A; ++a)
            if (s.P.row(a).dot(g.P.row(a)) < 0) s.P.row(a) *= -1;
        Mat Xo(s.out.size(), g.X.cols());
        for (size_t r = 0; r < s.out.size(); ++r) Xo.row(r) = g.X.row(s.out[r]);
        std::vector<Mat> E;
        bl::project(bl::preprocess(Xo, s.mean, g.w), s.P, s.P, A, &E);
        for (int k = 0; k <= A; ++k)
            for (size_t r = 0; r < s.out.size(); ++r) g.Eval[k].row(s.out[r]) = E[k].row(r);
        subs.push_back(s);
    }
    finish_validation(CrossValidation);
    if (jk == 1) {
        int J = (int)nPCs;
        if (J < 1 || J > A) J = std::max(1, std::min(A, g.suggested));
        const Mat Pref = g.P.topRows(J), Tref = g.T.leftCols(J);
        g.jkT.clear();
        g.jkP.clear();
        for (const SubModel& s : subs) {
            const Mat Pm = s.P.topRows(J);
            const Mat C = bl::procrustes(Pm.transpose(), Pref.transpose());
            g.jkP.push_back((Pm.transpose() * C).transpose());
            g.jkT.push_back(bl::project(bl::preprocess(g.X, s.mean, g.w), Pm, Pm, J) * C);
        }
        g.jkVarP = bl::jk_variance(g.jkP, Pref);
        g.jkVarT = bl::jk_variance(g.jkT, Tref);
        g.jkPval = bl::jk_pvalues(Pref, g.jkVarP, (int)subs.size() - 1);
        g.jk = true;
    }
    return 0;
}

CN_EXPORT int PCA_DoTestValidation(TMatrix* XVal) {
    if (!g.built) return -1;
    const Mat Xv = cn::read(XVal);
    if (Xv.rows() < 1 || Xv.cols() != g.X.cols()) return -1;
    bl::project(bl::preprocess(Xv, g.mean, g.w), g.P, g.P, g.A, &g.Eval);
    g.jk = false;
    finish_validation(TestSet);
    return 0;
}

// n x p x (A+1): calibration residuals of Xc after 0..A components.
CN_EXPORT int PCA_GetReconstructed(TMatrix* XRes) {
    if (!g.built) return -1;
    return bl::write_planes(XRes, g.Ecal, &g_store) ? 0 : -1;
}

// Test samples x p x (A+1): residuals of the test set (test set validation only).
CN_EXPORT int PCA_GetTestReconstructed(TMatrix* XRes) {
    if (!g.validated || g.validation != TestSet) return -1;
    return bl::write_planes(XRes, g.Eval, &g_store) ? 0 : -1;
}

// (A+1) x 2: total residual variance with 0..A components, calibration and validation.
CN_EXPORT int PCA_GetTotalResiduals(TMatrix* XTot) {
    if (!g.validated) return -1;
    Mat t(g.A + 1, 2);
    t << bl::total_residuals(g.Ecal), bl::total_residuals(g.Eval);
    return cn::write(XTot, t, &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetVariableResiduals(TMatrix* VResCal, TMatrix* VResVal) {
    if (!g.validated) return -1;
    const bool a = cn::write(VResCal, bl::variable_residuals(g.Ecal), &g_store);
    const bool b = cn::write(VResVal, bl::variable_residuals(g.Eval), &g_store);
    return a && b ? 0 : -1;
}

CN_EXPORT int PCA_GetSampleResiduals(TMatrix* SResCal, TMatrix* SResVal) {
    if (!g.validated) return -1;
    const bool a = cn::write(SResCal, bl::sample_residuals(g.Ecal), &g_store);
    const bool b = cn::write(SResVal, bl::sample_residuals(g.Eval), &g_store);
    return a && b ? 0 : -1;
}

CN_EXPORT int PCA_GetSuggestedPC() { return g.validated ? g.suggested : -1; }

// Jack-knife outputs: segment scores (n x J x segments) and loadings (J x p x segments) rotated
// onto the full model, their variances, and the p-values of the loadings.
CN_EXPORT int PCA_GetJKScores(TMatrix* jkScores) {
    if (!g.jk) return -1;
    return bl::write_planes(jkScores, g.jkT, &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetJKLoadings(TMatrix* jkLoadings) {
    if (!g.jk) return -1;
    return bl::write_planes(jkLoadings, g.jkP, &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetJKVarScores(TMatrix* jkVarScores) {
    if (!g.jk) return -1;
    return cn::write(jkVarScores, g.jkVarT, &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetJKVarLoadings(TMatrix* jkVarLoadings) {
    if (!g.jk) return -1;
    return cn::write(jkVarLoadings, g.jkVarP, &g_store) ? 0 : -1;
}

CN_EXPORT int PCA_GetJKSigniLoadings(TMatrix* jkSigniLoadings) {
    if (!g.jk) return -1;
    return cn::write(jkSigniLoadings, g.jkPval, &g_store) ? 0 : -1;
}

// In PCA the loading weights are the loadings.
CN_EXPORT int PCA_GetJKLoadingWeights(TMatrix* jkLoadingWts) { return PCA_GetJKLoadings(jkLoadingWts); }
CN_EXPORT int PCA_GetJKVarLoadingWts(TMatrix* jkVarLoadingsWts) { return PCA_GetJKVarLoadings(jkVarLoadingsWts); }
CN_EXPORT int PCA_GetJKSigniLoadingWts(TMatrix* jkSigniLoadingWts) { return PCA_GetJKSigniLoadings(jkSigniLoadingWts); }

// Warnlist: the 14 x 1 warning limits of PCADialog. The model size checked is the suggested one
// (at least 1).
CN_EXPORT int PCA_ComputeWarnings(TMatrix* Warnlist) {
    if (!g.validated) return -1;
    const Mat limits = cn::read(Warnlist);
    const int a = std::max(1, std::min(g.A, g.suggested));
    g.warnings = bl::x_warnings(limits, a, g.Ecal, g.Eval, bl::sample_leverage(g.T, g.T, g.center));
    return 0;
}

CN_EXPORT int PCA_NumWarnings() { return (int)g.warnings.size(); }

CN_EXPORT int PCA_GetWarnings(TMatrix* warnings) {
    return bl::write_warnings(warnings, g.warnings, &g_store) ? 0 : -1;
}

// Stand-alone projection: Project (samples x pcs) receives the scores of X on the first pcs rows
// of Loads, Tsquare (samples x pcs) Hotelling's T² against the calibration Scores.
CN_EXPORT int PCA_Project(TMatrix* X, TMatrix* Means, TMatrix* Scores, TMatrix* Loads, TMatrix* Project,
                          TMatrix* Tsquare, uint32_t center, uint32_t pcs) {
    const Mat x = cn::read(X), L = cn::read(Loads), S = cn::read(Scores), m = cn::read(Means);
    const int A = (int)pcs;
    if (x.size() == 0 || A < 1 || L.rows() < A || L.cols() != x.cols() || S.cols() < A) return -1;
    Vec mean = Vec::Zero(x.cols());
    if (center && m.size() == x.cols()) mean = Eigen::Map<const Vec>(m.data(), m.size());
    const Mat T = bl::project(bl::preprocess(x, mean, Vec::Ones(x.cols())), L.topRows(A), L.topRows(A), A);
    cn::write(Project, T, &g_store);
    cn::write(Tsquare, bl::hotelling(T, S.leftCols(A)), &g_store);
    return 0;
}
