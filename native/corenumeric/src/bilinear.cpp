// Shared pieces of the bilinear model families; see bilinear.h.
#include "bilinear.h"

#include <boost/math/distributions/normal.hpp>
#include <boost/math/distributions/students_t.hpp>

namespace cn {
namespace bl {

namespace {
bool present(double v) { return !std::isnan(v); }
}

Vec col_means(const Mat& X) {
    Vec m = Vec::Zero(X.cols());
    for (Eigen::Index j = 0; j < X.cols(); ++j) {
        const double v = mean_of(finite_values(X.col(j)));
        m[j] = std::isnan(v) ? 0.0 : v;
    }
    return m;
}

Mat preprocess(const Mat& X, const Vec& mean, const Vec& w) {
    Mat Xc(X.rows(), X.cols());
    for (Eigen::Index i = 0; i < X.rows(); ++i)
        for (Eigen::Index j = 0; j < X.cols(); ++j) Xc(i, j) = (X(i, j) - mean[j]) * w[j];
    return Xc;
}

Mat project(const Mat& Xc, const Mat& W, const Mat& P, int A, std::vector<Mat>* E) {
    Mat R = Xc, T = Mat::Zero(Xc.rows(), A);
    if (E) E->assign(1, R);
    for (int a = 0; a < A; ++a) {
        for (Eigen::Index i = 0; i < R.rows(); ++i) {
            double num = 0, den = 0;
            for (Eigen::Index j = 0; j < R.cols(); ++j)
                if (present(R(i, j))) {
                    num += R(i, j) * W(a, j);
                    den += W(a, j) * W(a, j);
                }
            const double t = den > 0 ? num / den : NaN;
            T(i, a) = t;
            for (Eigen::Index j = 0; j < R.cols(); ++j) R(i, j) -= t * P(a, j);
        }
        if (E) E->push_back(R);
    }
    return T;
}

double mean_sq(const Mat& E) {
    double s = 0;
    long n = 0;
    for (Eigen::Index i = 0; i < E.size(); ++i)
        if (present(E.data()[i])) {
            s += E.data()[i] * E.data()[i];
            ++n;
        }
    return n ? s / n : NaN;
}

Mat total_residuals(const std::vector<Mat>& E) {
    Mat r(E.size(), 1);
    for (size_t k = 0; k < E.size(); ++k) r(k, 0) = mean_sq(E[k]);
    return r;
}

Mat variable_residuals(const std::vector<Mat>& E) {
    const Eigen::Index p = E.empty() ? 0 : E[0].cols();
    Mat r(E.size(), p);
    for (size_t k = 0; k < E.size(); ++k)
        for (Eigen::Index j = 0; j < p; ++j) r(k, j) = mean_sq(E[k].col(j));
    return r;
}

Mat sample_residuals(const std::vector<Mat>& E) {
    const Eigen::Index n = E.empty() ? 0 : E[0].rows();
    Mat r(n, E.size());
    for (size_t k = 0; k < E.size(); ++k)
        for (Eigen::Index i = 0; i < n; ++i) r(i, k) = mean_sq(E[k].row(i));
    return r;
}

Mat q_residuals(const std::vector<Mat>& E) {
    const Eigen::Index n = E.empty() ? 0 : E[0].rows();
    Mat q = Mat::Zero(n, E.size());
    for (size_t k = 0; k < E.size(); ++k)
        for (Eigen::Index i = 0; i < n; ++i)
            for (Eigen::Index j = 0; j < E[k].cols(); ++j)
                if (present(E[k](i, j))) q(i, k) += E[k](i, j) * E[k](i, j);
    return q;
}

namespace {
// Sum of squares and variance (n - 1) of each calibration score column.
void score_stats(const Mat& Tcal, Vec& ss, Vec& var) {
    ss.resize(Tcal.cols());
    var.resize(Tcal.cols());
    for (Eigen::Index a = 0; a < Tcal.cols(); ++a) {
        const std::vector<double> v = finite_values(Tcal.col(a));
        double s = 0;
        for (double x : v) s += x * x;
        ss[a] = s;
        var[a] = var_of(v);
    }
}
}  // namespace

Mat hotelling(const Mat& T, const Mat& Tcal) {
    Vec ss, var;
    score_stats(Tcal, ss, var);
    Mat H(T.rows(), T.cols());
    for (Eigen::Index i = 0; i < T.rows(); ++i) {
        double s = 0;
        for (Eigen::Index a = 0; a < T.cols(); ++a) {
            if (var[a] > 0) s += T(i, a) * T(i, a) / var[a];
            H(i, a) = s;
        }
    }
    return H;
}

Mat sample_leverage(const Mat& T, const Mat& Tcal, bool center) {
    Vec ss, var;
    score_stats(Tcal, ss, var);
    Mat H(T.rows(), T.cols());
    const double h0 = center && Tcal.rows() > 0 ? 1.0 / Tcal.rows() : 0.0;
    for (Eigen::Index i = 0; i < T.rows(); ++i) {
        double s = h0;
        for (Eigen::Index a = 0; a < T.cols(); ++a) {
            if (ss[a] > 0) s += T(i, a) * T(i, a) / ss[a];
            H(i, a) = s;
        }
    }
    return H;
}

Mat variable_leverage(const Mat& P) {
    Mat V(P.rows(), P.cols());
    for (Eigen::Index j = 0; j < P.cols(); ++j) {
        double s = 0;
        for (Eigen::Index a = 0; a < P.rows(); ++a) {
            s += P(a, j) * P(a, j);
            V(a, j) = s;
        }
    }
    return V;
}

Mat correlation_loadings(const Mat& Xc, const Mat& T) {
    Mat C(T.cols(), Xc.cols());
    for (Eigen::Index a = 0; a < T.cols(); ++a)
        for (Eigen::Index j = 0; j < Xc.cols(); ++j) {
            double sx = 0, st = 0, n = 0;
            for (Eigen::Index i = 0; i < Xc.rows(); ++i)
                if (present(Xc(i, j)) && present(T(i, a))) { sx += Xc(i, j); st += T(i, a); ++n; }
            double sxx = 0, stt = 0, sxt = 0;
            for (Eigen::Index i = 0; i < Xc.rows(); ++i)
                if (present(Xc(i, j)) && present(T(i, a))) {
                    const double dx = Xc(i, j) - sx / n, dt = T(i, a) - st / n;
                    sxx += dx * dx; stt += dt * dt; sxt += dx * dt;
                }
            C(a, j) = (n > 1 && sxx > 0 && stt > 0) ? sxt / std::sqrt(sxx * stt) : NaN;
        }
    return C;
}

double q_limit(const Mat& E, double alpha) {
    const Eigen::Index n = E.rows();
    if (n < 2) return 0;
    Mat Z = E;
    for (Eigen::Index i = 0; i < Z.size(); ++i)
        if (!present(Z.data()[i])) Z.data()[i] = 0;
    Eigen::BDCSVD<Mat> svd(Z);
    double th[3] = {0, 0, 0};
    for (Eigen::Index k = 0; k < svd.singularValues().size(); ++k) {
        const double l = svd.singularValues()[k] * svd.singularValues()[k] / (n - 1);
        th[0] += l; th[1] += l * l; th[2] += l * l * l;
    }
    if (th[0] <= 1e-12 * (1 + Z.squaredNorm()) || th[1] <= 0) return 0;
    double h0 = 1 - 2 * th[0] * th[2] / (3 * th[1] * th[1]);
    if (h0 < 1e-3) h0 = 1e-3;
    const double z = boost::math::quantile(boost::math::normal(), 1 - alpha);
    const double base = z * std::sqrt(2 * th[1] * h0 * h0) / th[0] + 1 + th[1] * h0 * (h0 - 1) / (th[0] * th[0]);
    return base > 0 ? th[0] * std::pow(base, 1 / h0) : 0;
}

int suggest_components(const Mat& totalVal) {
    const Eigen::Index K = totalVal.rows();
    if (K == 0 || std::isnan(totalVal(0, 0))) return 0;
    double rmin = totalVal(0, 0);
    for (Eigen::Index k = 1; k < K; ++k)
        if (present(totalVal(k, 0))) rmin = std::min(rmin, totalVal(k, 0));
    const double tol = 0.02 * totalVal(0, 0);
    for (Eigen::Index k = 0; k < K; ++k)
        if (present(totalVal(k, 0)) && totalVal(k, 0) <= rmin + tol) return (int)k;
    return 0;
}

Mat procrustes(const Mat& Lm, const Mat& L) {
    Eigen::JacobiSVD<Mat> svd(Lm.transpose() * L, Eigen::ComputeFullU | Eigen::ComputeFullV);
    return svd.matrixU() * svd.matrixV().transpose();
}

Mat jk_variance(const std::vector<Mat>& est, const Mat& ref) {
    Mat v = Mat::Zero(ref.rows(), ref.cols());
    const double M = est.size();
    if (M < 2) return v;
    for (const Mat& e : est) v += (e - ref).array().square().matrix();
    return v * ((M - 1) / M);
}

Mat jk_pvalues(const Mat& ref, const Mat& var, int df) {
    Mat p(ref.rows(), ref.cols());
    if (df < 1) return Mat::Constant(ref.rows(), ref.cols(), NaN);
    boost::math::students_t dist(df);
    for (Eigen::Index i = 0; i < ref.size(); ++i) {
        const double sd = std::sqrt(var.data()[i]);
        if (!(sd > 0)) {
            p.data()[i] = ref.data()[i] == 0 ? 1.0 : 0.0;
            continue;
        }
        const double t = std::fabs(ref.data()[i]) / sd;
        p.data()[i] = 2 * boost::math::cdf(boost::math::complement(dist, t));
    }
    return p;
}

Mat orthomax(const Mat& L, double gamma, int maxiter) {
    const Eigen::Index p = L.rows(), k = L.cols();
    Mat R = Mat::Identity(k, k);
    if (k < 2) return R;
    double d = 0;
    for (int it = 0; it < maxiter; ++it) {
        const Mat Lr = L * R;
        const Vec colss = Lr.array().square().colwise().sum().transpose();
        const Mat G = Lr.array().cube().matrix() - (gamma / p) * Lr * colss.asDiagonal();
        Eigen::JacobiSVD<Mat> svd(L.transpose() * G, Eigen::ComputeFullU | Eigen::ComputeFullV);
        R = svd.matrixU() * svd.matrixV().transpose();
        const double dn = svd.singularValues().sum();
        if (dn < d * (1 + 1e-10)) break;
        d = dn;
    }
    return R;
}

std::vector<Warning> x_warnings(const Mat& limits, int a, const std::vector<Mat>& Ecal,
                                const std::vector<Mat>& Eval, const Mat& lev) {
    std::vector<Warning> w;
    auto lim = [&](int r) { return r < limits.rows() ? limits(r, 0) : -1.0; };
    const int A = (int)Ecal.size() - 1;
    if (A < 1 || a < 1) return w;
    a = std::min(a, A);
    const bool haveVal = (int)Eval.size() == A + 1;

    if (lim(0) > 0 && a <= lev.cols()) {
        const double hbar = mean_of(finite_values(lev.col(a - 1)));
        for (Eigen::Index i = 0; i < lev.rows(); ++i)
            if (lev(i, a - 1) > lim(0) * hbar) w.push_back({100, a, (int)i + 1, 0, lim(0) * hbar, lev(i, a - 1)});
    }
    // Samples and variables whose residual variance exceeds limit x the average one.
    auto samples = [&](const std::vector<Mat>& E, double L, int code) {
        if (!(L > 0)) return;
        const Mat s = sample_residuals(E);
        const double m = mean_of(finite_values(s.col(a)));
        for (Eigen::Index i = 0; i < s.rows(); ++i)
            if (s(i, a) > L * m) w.push_back({code, a, (int)i + 1, 0, L * m, s(i, a)});
    };
    auto variables = [&](const std::vector<Mat>& E, double L, int code) {
        if (!(L > 0)) return;
        const Mat v = variable_residuals(E);
        const double m = mean_of(finite_values(v.row(a).transpose()));
        for (Eigen::Index j = 0; j < v.cols(); ++j)
            if (v(a, j) > L * m) w.push_back({code, a, 0, (int)j + 1, L * m, v(a, j)});
    };
    // Single residuals larger than limit x the residual standard deviation.
    auto values = [&](const std::vector<Mat>& E, double L, int code) {
        if (!(L > 0)) return;
        const double s = std::sqrt(mean_sq(E[a]));
        for (Eigen::Index i = 0; i < E[a].rows(); ++i)
            for (Eigen::Index j = 0; j < E[a].cols(); ++j)
                if (std::fabs(E[a](i, j)) > L * s)
                    w.push_back({code, a, (int)i + 1, (int)j + 1, L * s, std::fabs(E[a](i, j))});
    };
    samples(Ecal, lim(7), 121);
    values(Ecal, lim(12), 130);
    variables(Ecal, lim(9), 150);
    const Mat rc = total_residuals(Ecal);
    const double explCal = 100 * (1 - rc(a, 0) / rc(0, 0));
    if (lim(5) > 0 && explCal < lim(5)) w.push_back({152, a, 0, 0, lim(5), explCal});
    if (haveVal) {
        samples(Eval, lim(8), 122);
        values(Eval, lim(13), 131);
        variables(Eval, lim(10), 151);
        const Mat rv = total_residuals(Eval);
        const double explVal = 100 * (1 - rv(a, 0) / rv(0, 0));
        if (lim(5) > 0 && explVal < lim(5)) w.push_back({153, a, 0, 0, lim(5), explVal});
        if (lim(4) > 0 && rv(a, 0) > 0 && rc(a, 0) / rv(a, 0) < lim(4))
            w.push_back({170, a, 0, 0, lim(4), rc(a, 0) / rv(a, 0)});
        if (lim(11) > 0 && rc(a, 0) > 0 && rv(a, 0) / rc(a, 0) < lim(11))
            w.push_back({172, a, 0, 0, lim(11), rv(a, 0) / rc(a, 0)});
        if (lim(1) > 0)
            for (int k = 0; k < std::min(3, A); ++k)
                if (rv(k + 1, 0) > rv(k, 0) * (1 + lim(1) / 100)) {
                    w.push_back({180, k + 1, 0, 0, lim(1), 100 * (rv(k + 1, 0) / rv(k, 0) - 1)});
                    break;
                }
    }
    return w;
}

bool write_planes(TMatrix* out, const std::vector<Mat>& E, OwnedStore* store) {
    if (E.empty() || !prepare(out, (int)E[0].rows(), (int)E[0].cols(), (int)E.size(), store)) return false;
    for (size_t k = 0; k < E.size(); ++k) write_plane(out, E[k], (int)k);
    return true;
}

bool write_warnings(TMatrix* out, const std::vector<Warning>& w, OwnedStore* store) {
    Mat m(w.size(), 6);
    for (size_t r = 0; r < w.size(); ++r)
        m.row(r) << w[r].code, w[r].component, w[r].sample, w[r].variable, w[r].limit, w[r].actual;
    return write(out, m, store);
}

}  // namespace bl
}  // namespace cn
