// SIMCA_*: Soft Independent Modelling of Class Analogy with one PCA (or PLS) model per class
// (SIMCAClassify). Order: SIMCA_Init, SIMCA_AddModel once per class model, SIMCA_Build,
// SIMCA_Predict, the getters, SIMCA_Terminate.
//
// Each class model is rebuilt from its calibration data: Xc = (X - mean) .* weights (no mean when
// uncentered) is projected on the first A components (bilinear.h), which leaves the residuals E.
// With c = 1 for a centered model and 0 otherwise:
//   S0 (model residual standard deviation) = sqrt(sum E^2 / ((n - A - c)(p - A)))
//   Si (distance of a sample to the model)  = sqrt(sum_j e_j^2 / (p - A))
//   Hi (leverage)                           = c/n + sum_a t_a^2 / (t_a' t_a)cal
// A sample belongs to a class at significance alpha when Si/S0 <= sqrt(F(1-alpha; p-A,
// (n-A-c)(p-A))) and Hi <= 3 (A + c)/n (three times the mean calibration leverage). The critical
// "F" values reported are those limits on Si/S0 (the viewer multiplies them by S0 for Si plots).
// Model distance (Wold): d_qr = sqrt((s2(r on q) + s2(q on r)) / (s2(q on q) + s2(r on r))),
// s2(r on q) the residual variance of class r's calibration samples fitted to model q (1 on the
// diagonal). Modelling power of variable j: 1 - residual sd / total sd of the class data;
// discrimination power of variable j between models q and r: the model distance above, per
// variable.
#include <boost/math/distributions/fisher_f.hpp>

#include "bilinear.h"

namespace {

using cn::Mat;
using cn::Vec;
namespace bl = cn::bl;

const double kAlpha[6] = {0.001, 0.005, 0.01, 0.05, 0.10, 0.25};

struct ClassModel {
    Mat raw, W, P;   // calibration data, projection directions and loadings (A x p)
    Vec mean, wt;
    int A = 0, c = 1;
    Mat Tcal;        // calibration scores on the A components
    double s0 = 0, levcrit = 0;
    double fcrit[6] = {0, 0, 0, 0, 0, 0};
    Mat fit(const Mat& X, Mat* T) const {  // residuals of X fitted to this model
        std::vector<Mat> E;
        Mat t = bl::project(bl::preprocess(X, mean, wt), W, P, A, &E);
        if (T) *T = t;
        return E[A];
    }
    double si(const Mat& E, Eigen::Index i) const { return std::sqrt(E.row(i).squaredNorm() / (E.cols() - A)); }
};

struct Session {
    std::vector<ClassModel> models;
    bool built = false, predicted = false;
    std::vector<Mat> sampleDist;  // per model: predicted samples x (Si, Si/S0, Hi)
};

Session g;
cn::OwnedStore g_store;

// Residual variance of the rows of X fitted to model q, per variable.
Vec variable_var(const ClassModel& q, const Mat& X) {
    Mat E = q.fit(X, nullptr);
    return E.colwise().squaredNorm().transpose() / double(X.rows());
}

}  // namespace

CN_EXPORT int SIMCA_Init() {
    g = Session();
    g_store.release();
    return 0;
}

CN_EXPORT void SIMCA_Terminate() {
    g = Session();
    g_store.release();
}

// raw: calibration samples x variables; loadings: components x variables; means, weights: 1 x
// variables; scores: the model's calibration scores; loadWeight: PLS loading weights (type 1).
// optpcs: components to use; centered: 1 if the model is mean centered. The residual matrices,
// rotation, number of test samples and validation method are accepted as the model holds them;
// the distances are computed from the calibration data.
CN_EXPORT int SIMCA_AddModel(TMatrix* raw, TMatrix* loadings, TMatrix* means, TMatrix* scores, TMatrix* weights,
                             TMatrix* rotation, TMatrix* valSamp, TMatrix* valVar, TMatrix* calSam, TMatrix* calVar,
                             TMatrix* loadWeight, uint32_t numtest, uint32_t optpcs, uint32_t valmeth,
                             uint32_t centered, uint32_t type) {
    ClassModel m;
    m.raw = cn::read(raw);
    m.P = cn::read(loadings);
    const Eigen::Index n = m.raw.rows(), p = m.raw.cols();
    m.A = int(optpcs);
    m.c = centered ? 1 : 0;
    if (n == 0 || m.A < 1 || m.P.cols() != p || m.P.rows() < m.A || m.A >= p || n - m.A - m.c < 1) return -1;
    m.P = m.P.topRows(m.A).eval();
    m.W = m.P;
    const Mat lw = cn::read(loadWeight);
    if (type == 1 && lw.rows() >= m.A && lw.cols() == p) m.W = lw.topRows(m.A);
    const Mat mu = cn::read(means), w = cn::read(weights);
    m.mean = (m.c && mu.size() == p) ? Vec(Eigen::Map<const Vec>(mu.data(), p)) : Vec(Vec::Zero(p));
    m.wt = w.size() == p ? Vec(Eigen::Map<const Vec>(w.data(), p)) : Vec(Vec::Ones(p));
    g.models.push_back(m);
    g.built = false;
    return 0;
}

CN_EXPORT int SIMCA_Build() {
    if (g.models.empty()) return -1;
    const Eigen::Index p = g.models[0].raw.cols();
    for (ClassModel& m : g.models) {
        if (m.raw.cols() != p) return -1;
        const double n = double(m.raw.rows());
        const Mat E = m.fit(m.raw, &m.Tcal);
        const double df1 = double(p - m.A), df2 = (n - m.A - m.c) * (p - m.A);
        m.s0 = std::sqrt(E.squaredNorm() / df2);
        m.levcrit = 3.0 * (m.A + m.c) / n;
        boost::math::fisher_f_distribution<double> F(df1, df2);
        for (int k = 0; k < 6; ++k) m.fcrit[k] = std::sqrt(boost::math::quantile(boost::math::complement(F, kAlpha[k])));
    }
    g.built = true;
    return 0;
}

// data: samples x variables; pred (samples x models x 6): 1 where the sample belongs to the
// model's class at the significance level of the plane, else 0.
CN_EXPORT int SIMCA_Predict(TMatrix* data, TMatrix* pred) {
    if (!g.built) return -1;
    const Mat X = cn::read(data);
    const int M = int(g.models.size());
    if (X.rows() == 0 || X.cols() != g.models[0].raw.cols()) return -1;
    if (!cn::prepare(pred, int(X.rows()), M, 6, &g_store)) return -1;
    g.sampleDist.assign(M, Mat());
    for (int q = 0; q < M; ++q) {
        const ClassModel& m = g.models[q];
        Mat T;
        const Mat E = m.fit(X, &T);
        const Mat lev = bl::sample_leverage(T, m.Tcal, m.c == 1);
        Mat d(X.rows(), 3);
        for (Eigen::Index i = 0; i < X.rows(); ++i) {
            d(i, 0) = m.si(E, i);
            d(i, 1) = d(i, 0) / m.s0;
            d(i, 2) = lev(i, m.A - 1);
            for (int k = 0; k < 6; ++k)
                cn::at(pred, int(i), q, k) = (d(i, 1) <= m.fcrit[k] && d(i, 2) <= m.levcrit) ? 1.f : 0.f;
        }
        g.sampleDist[q] = d;
    }
    g.predicted = true;
    return 0;
}

// Predicted samples x 3 (Si, Si/S0, leverage) x models.
CN_EXPORT int SIMCA_GetDistances(TMatrix* out) {
    if (!g.predicted) return -1;
    const int M = int(g.models.size()), n = int(g.sampleDist[0].rows());
    if (!cn::prepare(out, n, 3, M, &g_store)) return -1;
    for (int q = 0; q < M; ++q)
        for (int i = 0; i < n; ++i)
            for (int k = 0; k < 3; ++k) cn::at(out, i, k, q) = float(g.sampleDist[q](i, k));
    return 0;
}

// Si of every calibration sample (the models' samples one after another) to every model.
CN_EXPORT int SIMCA_GetModelDistances(TMatrix* out) {
    if (!g.built) return -1;
    const int M = int(g.models.size());
    int rows = 0;
    for (const ClassModel& m : g.models) rows += int(m.raw.rows());
    if (!cn::prepare(out, rows, M, 1, &g_store)) return -1;
    for (int q = 0; q < M; ++q) {
        int r = 0;
        for (const ClassModel& s : g.models) {
            const Mat E = g.models[q].fit(s.raw, nullptr);
            for (Eigen::Index i = 0; i < E.rows(); ++i) cn::at(out, r++, q) = float(g.models[q].si(E, i));
        }
    }
    return 0;
}

// models x models.
CN_EXPORT int SIMCA_GetModModDist(TMatrix* out) {
    if (!g.built) return -1;
    const int M = int(g.models.size());
    Mat s2(M, M);  // s2(q, r): residual variance of class r fitted to model q
    for (int q = 0; q < M; ++q)
        for (int r = 0; r < M; ++r) s2(q, r) = variable_var(g.models[q], g.models[r].raw).sum() / (g.models[0].raw.cols() - g.models[q].A);
    Mat d(M, M);
    for (int q = 0; q < M; ++q)
        for (int r = 0; r < M; ++r) d(q, r) = std::sqrt((s2(q, r) + s2(r, q)) / (s2(q, q) + s2(r, r)));
    return cn::write(out, d, &g_store) ? 0 : -1;
}

// models x variables.
CN_EXPORT int SIMCA_GetModelPower(TMatrix* out) {
    if (!g.built) return -1;
    const int M = int(g.models.size());
    const Eigen::Index p = g.models[0].raw.cols();
    Mat pw(M, p);
    for (int q = 0; q < M; ++q) {
        const ClassModel& m = g.models[q];
        const double n = double(m.raw.rows());
        const Mat Xc = bl::preprocess(m.raw, m.mean, m.wt);
        const Mat E = m.fit(m.raw, nullptr);
        for (Eigen::Index j = 0; j < p; ++j) {
            const double res = E.col(j).squaredNorm() / (n - m.A - m.c);
            const double tot = Xc.col(j).squaredNorm() / (n - m.c);
            pw(q, j) = tot > 0 ? 1.0 - std::sqrt(res / tot) : 0.0;
        }
    }
    return cn::write(out, pw, &g_store) ? 0 : -1;
}

// models x variables x models: plane r of row q is the discrimination power between q and r.
CN_EXPORT int SIMCA_GetDiscriminationPower(TMatrix* out) {
    if (!g.built) return -1;
    const int M = int(g.models.size());
    const int p = int(g.models[0].raw.cols());
    std::vector<std::vector<Vec>> v(M, std::vector<Vec>(M));  // v[q][r]: class r fitted to model q
    for (int q = 0; q < M; ++q)
        for (int r = 0; r < M; ++r) v[q][r] = variable_var(g.models[q], g.models[r].raw);
    if (!cn::prepare(out, M, p, M, &g_store)) return -1;
    for (int q = 0; q < M; ++q)
        for (int r = 0; r < M; ++r)
            for (int j = 0; j < p; ++j) {
                const double den = v[q][q](j) + v[r][r](j);
                cn::at(out, q, j, r) = float(den > 0 ? std::sqrt((v[q][r](j) + v[r][q](j)) / den) : 1.0);
            }
    return 0;
}

// 1 x models.
CN_EXPORT int SIMCA_GetS0(TMatrix* out) {
    if (!g.built) return -1;
    Mat s(1, g.models.size());
    for (size_t q = 0; q < g.models.size(); ++q) s(0, q) = g.models[q].s0;
    return cn::write(out, s, &g_store) ? 0 : -1;
}

// levcrit: 1 x models; fcrit: 6 x models, one row per significance level (0.1% ... 25%).
CN_EXPORT int SIMCA_GetCriticalValues(TMatrix* levcrit, TMatrix* fcrit) {
    if (!g.built) return -1;
    const int M = int(g.models.size());
    Mat l(1, M), f(6, M);
    for (int q = 0; q < M; ++q) {
        l(0, q) = g.models[q].levcrit;
        for (int k = 0; k < 6; ++k) f(k, q) = g.models[q].fcrit[k];
    }
    return cn::write(levcrit, l, &g_store) && cn::write(fcrit, f, &g_store) ? 0 : -1;
}
