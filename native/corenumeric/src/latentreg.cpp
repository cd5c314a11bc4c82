// Latent-variable regression sessions shared by PLS_ and PCR_; see latentreg.h.
#include "latentreg.h"

#include <algorithm>

namespace cn {
namespace lr {

namespace {

bool present(double v) { return !std::isnan(v); }

// Zero-padded copy with r rows (components beyond the model's own are 0).
Mat pad_rows(const Mat& M, int r) {
    Mat out = Mat::Zero(r, M.cols());
    out.topRows(std::min<Eigen::Index>(r, M.rows())) = M.topRows(std::min<Eigen::Index>(r, M.rows()));
    return out;
}

// Sequential least squares of Yc on the score columns: q_a = t_a' Y_a / t_a' t_a, Y_a+1 = Y_a - t_a q_a.
Mat y_loadings(const Mat& T, const Mat& Yc) {
    Mat Yd = Yc, Q = Mat::Zero(T.cols(), Yc.cols());
    for (Eigen::Index a = 0; a < T.cols(); ++a) {
        for (Eigen::Index k = 0; k < Yc.cols(); ++k) {
            double num = 0, den = 0;
            for (Eigen::Index i = 0; i < T.rows(); ++i)
                if (present(Yd(i, k)) && present(T(i, a))) { num += T(i, a) * Yd(i, k); den += T(i, a) * T(i, a); }
            Q(a, k) = den > 0 ? num / den : 0;
        }
        for (Eigen::Index i = 0; i < T.rows(); ++i)
            if (present(T(i, a))) Yd.row(i) -= T(i, a) * Q.row(a);
    }
    return Q;
}

Model calibrate(const Session& s, const Mat& X, const Mat& Y, int A) {
    Model m;
    m.A = A;
    m.wx = s.wx.size() == X.cols() ? s.wx : Vec::Ones(X.cols());
    m.wy = s.wy.size() == Y.cols() ? s.wy : Vec::Ones(Y.cols());
    m.xmean = s.center ? bl::col_means(X) : Vec::Zero(X.cols());
    m.ymean = s.center ? bl::col_means(Y) : Vec::Zero(Y.cols());
    const Mat Xc = bl::preprocess(X, m.xmean, m.wx), Yc = bl::preprocess(Y, m.ymean, m.wy);
    m.F = s.fit(Xc, Yc, A, s.method);
    m.Aeff = (int)m.F.W.rows();
    m.Q = y_loadings(bl::project(Xc, m.F.W, m.F.P, m.Aeff), Yc);
    return m;
}

Pred predict(const Model& m, const Mat& X) {
    Pred p;
    const Mat Xc = bl::preprocess(X, m.xmean, m.wx);
    Mat T = bl::project(Xc, m.F.W, m.F.P, m.Aeff, &p.Ex);
    for (Eigen::Index i = 0; i < T.size(); ++i)
        if (!present(T.data()[i])) T.data()[i] = 0;
    p.T = Mat::Zero(X.rows(), m.A);
    p.T.leftCols(m.Aeff) = T;
    Mat yc = Mat::Zero(X.rows(), m.ymean.size());
    auto raw = [&](const Mat& c) {
        Mat y(c.rows(), c.cols());
        for (Eigen::Index k = 0; k < c.cols(); ++k)
            y.col(k) = (c.col(k) / (m.wy[k] != 0 ? m.wy[k] : 1.0)).array() + m.ymean[k];
        return y;
    };
    p.Yhat.push_back(raw(yc));
    for (int a = 0; a < m.Aeff; ++a) {
        yc += T.col(a) * m.Q.row(a);
        p.Yhat.push_back(raw(yc));
    }
    while ((int)p.Yhat.size() < m.A + 1) {  // components the data did not hold repeat the last
        p.Yhat.push_back(p.Yhat.back());
        p.Ex.push_back(p.Ex.back());
    }
    return p;
}

// Weighted coefficients with a components (p x ny).
Mat bw(const Model& m, int a) {
    a = std::min(a, m.Aeff);
    if (a == 0) return Mat::Zero(m.wx.size(), m.ymean.size());
    const Mat Wc = m.F.W.topRows(a).transpose(), Pc = m.F.P.topRows(a).transpose();
    const Mat Rc = Wc * (Pc.transpose() * Wc).completeOrthogonalDecomposition().pseudoInverse();
    return Rc * m.Q.topRows(a);
}

Mat rotation(const Model& m) {
    if (m.Aeff == 0) return Mat::Zero(m.A, m.wx.size());
    const Mat Wc = m.F.W.transpose(), Pc = m.F.P.transpose();
    return pad_rows((Wc * (Pc.transpose() * Wc).completeOrthogonalDecomposition().pseudoInverse()).transpose(), m.A);
}

std::vector<Mat> residuals(const Mat& Yref, const std::vector<Mat>& Yhat, const Vec* w) {
    std::vector<Mat> E;
    for (const Mat& P : Yhat) {
        Mat e = Yref - P;
        if (w)
            for (Eigen::Index k = 0; k < e.cols(); ++k) e.col(k) *= (*w)[k];
        E.push_back(e);
    }
    return E;
}

double col_mean_sq(const Mat& E, int k) { return bl::mean_sq(E.col(k)); }

double corr(const Vec& a, const Vec& b) {
    double sa = 0, sb = 0, n = 0;
    for (Eigen::Index i = 0; i < a.size(); ++i)
        if (present(a[i]) && present(b[i])) { sa += a[i]; sb += b[i]; ++n; }
    double saa = 0, sbb = 0, sab = 0;
    for (Eigen::Index i = 0; i < a.size(); ++i)
        if (present(a[i]) && present(b[i])) {
            const double da = a[i] - sa / n, db = b[i] - sb / n;
            saa += da * da; sbb += db * db; sab += da * db;
        }
    return (n > 1 && saa > 0 && sbb > 0) ? sab / std::sqrt(saa * sbb) : 0;
}

// RMSEP, SEP, Bias, Slope, Offset, Correlation, SEPCorr, ICM_Slope, ICM_Offset of predictions p
// against references r (slope/offset: p = offset + slope r; ICM: r = offset + slope p).
void diagnostics(const Vec& r, const Vec& p, double* out) {
    std::fill(out, out + 9, NaN);
    double n = 0, mr = 0, mp = 0;
    for (Eigen::Index i = 0; i < r.size(); ++i)
        if (present(r[i]) && present(p[i])) { mr += r[i]; mp += p[i]; ++n; }
    if (n < 2) return;
    mr /= n; mp /= n;
    double srr = 0, spp = 0, srp = 0, sd2 = 0;
    for (Eigen::Index i = 0; i < r.size(); ++i)
        if (present(r[i]) && present(p[i])) {
            srr += (r[i] - mr) * (r[i] - mr); spp += (p[i] - mp) * (p[i] - mp);
            srp += (r[i] - mr) * (p[i] - mp); sd2 += (p[i] - r[i]) * (p[i] - r[i]);
        }
    const double bias = mp - mr;
    out[0] = std::sqrt(sd2 / n);
    out[1] = std::sqrt(std::max(0.0, (sd2 - n * bias * bias) / (n - 1)));
    out[2] = bias;
    if (srr > 0) { out[3] = srp / srr; out[4] = mp - out[3] * mr; }
    if (srr > 0 && spp > 0) out[5] = srp / std::sqrt(srr * spp);
    if (spp > 0) {
        out[7] = srp / spp;
        out[8] = mr - out[7] * mp;
        double s = 0;
        for (Eigen::Index i = 0; i < r.size(); ++i)
            if (present(r[i]) && present(p[i])) s += std::pow(out[8] + out[7] * p[i] - r[i], 2);
        out[6] = std::sqrt(s / (n - 1));
    }
}

Mat rows_of(const Mat& M, const std::vector<int>& idx) {
    Mat out(idx.size(), M.cols());
    for (size_t r = 0; r < idx.size(); ++r) out.row(r) = M.row(idx[r]);
    return out;
}

// After any validation: Y validation residuals and the suggested model size.
void finish_validation(Session& s) {
    s.Eyvw = residuals(s.Yref, s.Yhatv, &s.m.wy);
    s.Eyvr = residuals(s.Yref, s.Yhatv, nullptr);
    s.suggested = bl::suggest_components(bl::total_residuals(s.Eyvw));
    s.validated = true;
}

}  // namespace

void prediction_diagnostics(const Vec& r, const Vec& p, double* out) { diagnostics(r, p, out); }
double correlation(const Vec& a, const Vec& b) { return corr(a, b); }

void Session::reset() {
    store.release();
    wx.resize(0);
    wy.resize(0);
    built = validated = false;
    suggested = jkA = segUsed = 0;
    jkT.clear(); jkP.clear(); jkW.clear(); jkQ.clear(); jkB.clear();
    warnings.clear();
}

int set_weights(Session& s, const TMatrix* w, bool y) {
    const Mat W = read(w);
    if (W.size() == 0) return -1;
    (y ? s.wy : s.wx) = Eigen::Map<const Vec>(W.data(), W.size());
    return 0;
}

int build(Session& s, const TMatrix* X, const TMatrix* Y, uint32_t center, uint32_t maxpcs, uint32_t method) {
    s.X = read(X);
    s.Y = read(Y);
    if (s.X.size() == 0 || s.Y.size() == 0 || s.X.rows() != s.Y.rows() || maxpcs < 1) return -2;
    s.center = center != 0;
    s.method = (int)method;
    const int A = std::max(1, std::min<int>((int)maxpcs, (int)std::min<Eigen::Index>(s.X.cols(), s.X.rows() - (s.center ? 1 : 0))));
    s.m = calibrate(s, s.X, s.Y, A);
    s.Xc = bl::preprocess(s.X, s.m.xmean, s.m.wx);
    s.Yc = bl::preprocess(s.Y, s.m.ymean, s.m.wy);
    s.cal = predict(s.m, s.X);
    s.Eyw = residuals(s.Y, s.cal.Yhat, &s.m.wy);
    s.Eyr = residuals(s.Y, s.cal.Yhat, nullptr);
    s.lev = bl::sample_leverage(s.cal.T, s.cal.T, s.center);
    s.built = true;
    s.validated = false;
    report(100, "Model built with %d components", A);
    return 0;
}

int validate(Session& s, int method, const TMatrix* segments, int jk, uint32_t nPCs) {
    if (!s.built) return -1;
    const int n = (int)s.X.rows(), A = s.m.A;
    s.valMethod = method;
    s.Yref = s.Y;
    s.jkT.clear(); s.jkP.clear(); s.jkW.clear(); s.jkQ.clear(); s.jkB.clear();
    s.segUsed = 0;
    if (method == 0) {  // leverage correction: residual / (1 - h)
        s.Exv.clear();
        s.Yhatv.clear();
        for (int a = 0; a <= A; ++a) {
            Mat ex = s.cal.Ex[a], yv = s.cal.Yhat[a];
            for (int i = 0; i < n; ++i) {
                const double h = a == 0 ? (s.center ? 1.0 / n : 0.0) : s.lev(i, a - 1);
                const double f = h < 1 ? 1 / (1 - h) : NaN;
                ex.row(i) *= f;
                yv.row(i) = s.Y.row(i) - (s.Y.row(i) - yv.row(i)) * f;
            }
            s.Exv.push_back(ex);
            s.Yhatv.push_back(yv);
        }
        finish_validation(s);
        return 0;
    }
    if (method != 1) return -1;
    const Mat seg = read(segments);
    if (seg.size() == 0) return -1;
    s.Exv.assign(A + 1, Mat::Constant(n, s.X.cols(), NaN));
    s.Yhatv.assign(A + 1, Mat::Constant(n, s.Y.cols(), NaN));
    std::vector<Model> models;
    for (Eigen::Index r = 0; r < seg.rows(); ++r) {
        std::vector<int> out, in;
        std::vector<bool> left(n, false);
        for (Eigen::Index c = 0; c < seg.cols(); ++c) {
            const int k = (int)std::lround(seg(r, c)) - 1;
            if (k >= 0 && k < n && !left[k]) { left[k] = true; out.push_back(k); }
        }
        for (int i = 0; i < n; ++i)
            if (!left[i]) in.push_back(i);
        if (out.empty() || (int)in.size() < 2) continue;
        report(100.0f * (r + 1) / seg.rows(), "Cross validation segment %d of %d", (int)r + 1, (int)seg.rows());
        const Model mm = calibrate(s, rows_of(s.X, in), rows_of(s.Y, in), A);
        const Pred p = predict(mm, rows_of(s.X, out));
        for (int a = 0; a <= A; ++a)
            for (size_t k = 0; k < out.size(); ++k) {
                s.Exv[a].row(out[k]) = p.Ex[a].row(k);
                s.Yhatv[a].row(out[k]) = p.Yhat[a].row(k);
            }
        if (jk) models.push_back(mm);
    }
    finish_validation(s);
    if (jk && models.size() >= 2) {
        const int a = (nPCs >= 1 && nPCs <= (uint32_t)A) ? (int)nPCs : std::max(1, std::min(A, s.suggested));
        s.jkA = a;
        s.segUsed = (int)models.size();
        const Mat P = pad_rows(s.m.F.P, A).topRows(a);
        for (const Model& mm : models) {
            const Mat Pm = pad_rows(mm.F.P, A).topRows(a);
            const Mat C = bl::procrustes(Pm.transpose(), P.transpose());
            s.jkP.push_back(C.transpose() * Pm);
            s.jkW.push_back(C.transpose() * pad_rows(mm.F.W, A).topRows(a));
            s.jkQ.push_back(C.transpose() * pad_rows(mm.Q, A).topRows(a));
            s.jkT.push_back(predict(mm, s.X).T.leftCols(a) * C);
            s.jkB.push_back(bw(mm, a));
        }
    }
    return 0;
}

int validate_test(Session& s, const TMatrix* Xt, const TMatrix* Yt) {
    if (!s.built) return -1;
    const Mat X = read(Xt), Y = read(Yt);
    if (X.size() == 0 || Y.size() == 0 || X.rows() != Y.rows() || X.cols() != s.X.cols() || Y.cols() != s.Y.cols())
        return -1;
    s.valMethod = 2;
    const Pred p = predict(s.m, X);
    s.Exv = p.Ex;
    s.Yhatv = p.Yhat;
    s.Yref = Y;
    finish_validation(s);
    return 0;
}

int means(Session& s, TMatrix* out, bool y) {
    if (!s.built) return -1;
    const Vec& v = y ? s.m.ymean : s.m.xmean;
    return write(out, Mat(v.transpose()), &s.store) ? 0 : -1;
}

int factors(Session& s, TMatrix* out, int which) {
    if (!s.built) return -1;
    const Mat M = which == 0 ? s.m.F.P : which == 1 ? s.m.F.W : which == 2 ? s.m.Q : rotation(s.m);
    return write(out, pad_rows(M, s.m.A), &s.store) ? 0 : -1;
}

int scores(Session& s, TMatrix* out, bool y) {
    if (!s.built) return -1;
    if (!y) return write(out, s.cal.T, &s.store) ? 0 : -1;
    const Mat Q = pad_rows(s.m.Q, s.m.A);
    Mat U = Mat::Zero(s.Yc.rows(), s.m.A);
    for (int a = 0; a < s.m.A; ++a) {
        const double qq = Q.row(a).squaredNorm();
        if (qq > 0) U.col(a) = s.Yc * Q.row(a).transpose() / qq;
    }
    return write(out, U, &s.store) ? 0 : -1;
}

int beta(Session& s, TMatrix* out, bool weighted) {
    if (!s.built) return -1;
    const Model& m = s.m;
    const int p = (int)m.wx.size(), ny = (int)m.ymean.size();
    std::vector<Mat> planes;
    for (int a = 1; a <= m.A; ++a) {
        Mat B = bw(m, a), full(p + 1, ny);
        if (!weighted)
            for (int j = 0; j < p; ++j)
                for (int k = 0; k < ny; ++k) B(j, k) *= m.wx[j] / (m.wy[k] != 0 ? m.wy[k] : 1.0);
        const Vec xm = weighted ? Vec(m.xmean.cwiseProduct(m.wx)) : m.xmean;
        const Vec ym = weighted ? Vec(m.ymean.cwiseProduct(m.wy)) : m.ymean;
        full.row(0) = ym.transpose() - xm.transpose() * B;
        full.bottomRows(p) = B;
        planes.push_back(full);
    }
    return bl::write_planes(out, planes, &s.store) ? 0 : -1;
}

int leverages(Session& s, TMatrix* sl, TMatrix* vl) {
    if (!s.built) return -1;
    const bool a = write(sl, s.lev, &s.store);
    const bool b = write(vl, bl::variable_leverage(pad_rows(s.m.F.W, s.m.A)), &s.store);
    return a && b ? 0 : -1;
}

int corr_loadings(Session& s, TMatrix* x, TMatrix* y) {
    if (!s.built) return -1;
    const bool a = write(x, bl::correlation_loadings(s.Xc, s.cal.T), &s.store);
    const bool b = write(y, bl::correlation_loadings(s.Yc, s.cal.T), &s.store);
    return a && b ? 0 : -1;
}

int hotelling(Session& s, TMatrix* out) {
    if (!s.built) return -1;
    return write(out, bl::hotelling(s.cal.T, s.cal.T), &s.store) ? 0 : -1;
}

int qres_limits(Session& s, TMatrix* out, bool withZero) {
    if (!s.built) return -1;
    const int first = withZero ? 0 : 1;
    Mat L(1, s.m.A + 1 - first);
    for (int a = first; a <= s.m.A; ++a) L(0, a - first) = bl::q_limit(s.cal.Ex[a]);
    return write(out, L, &s.store) ? 0 : -1;
}

int square_sums(Session& s, TMatrix* out) {
    if (!s.built) return -1;
    const int A = s.m.A;
    const Mat W = pad_rows(s.m.F.W, A), P = pad_rows(s.m.F.P, A), Q = pad_rows(s.m.Q, A);
    Mat S(6, A);
    for (int a = 0; a < A; ++a) {
        const Vec t = s.cal.T.col(a);
        S.col(a) << t.squaredNorm(), P.row(a).squaredNorm(), W.row(a).squaredNorm(), Q.row(a).squaredNorm(),
            t.minCoeff(), t.maxCoeff();
    }
    return write(out, S, &s.store) ? 0 : -1;
}

int q_residuals(Session& s, TMatrix* out) {
    if (!s.built) return -1;
    return write(out, bl::q_residuals(s.cal.Ex), &s.store) ? 0 : -1;
}

int reconstructed(Session& s, TMatrix* x, TMatrix* y, bool test) {
    if (!s.validated || (test && s.valMethod != 2)) return -1;
    const bool a = bl::write_planes(x, test ? s.Exv : s.cal.Ex, &s.store);
    const bool b = bl::write_planes(y, test ? s.Eyvr : s.Eyr, &s.store);
    return a && b ? 0 : -1;
}

int sample_residuals(Session& s, TMatrix* cal, TMatrix* val, bool y) {
    if (!s.validated) return -1;
    const bool a = write(cal, bl::sample_residuals(y ? s.Eyw : s.cal.Ex), &s.store);
    const bool b = write(val, bl::sample_residuals(y ? s.Eyvw : s.Exv), &s.store);
    return a && b ? 0 : -1;
}

int variable_residuals(Session& s, TMatrix* cal, TMatrix* val, bool y) {
    if (!s.validated) return -1;
    const bool a = write(cal, bl::variable_residuals(y ? s.Eyw : s.cal.Ex), &s.store);
    const bool b = write(val, bl::variable_residuals(y ? s.Eyvw : s.Exv), &s.store);
    return a && b ? 0 : -1;
}

int total_residuals(Session& s, TMatrix* x, TMatrix* y) {
    if (!s.validated) return -1;
    Mat X(s.m.A + 1, 2), Y(s.m.A + 1, 2);
    X << bl::total_residuals(s.cal.Ex), bl::total_residuals(s.Exv);
    Y << bl::total_residuals(s.Eyw), bl::total_residuals(s.Eyvw);
    const bool a = write(x, X, &s.store), b = write(y, Y, &s.store);
    return a && b ? 0 : -1;
}

int rmse(Session& s, TMatrix* cal, TMatrix* val) {
    if (!s.validated) return -1;
    const int ny = (int)s.Y.cols();
    Mat C(s.m.A + 1, ny), V(s.m.A + 1, ny);
    for (int a = 0; a <= s.m.A; ++a)
        for (int k = 0; k < ny; ++k) {
            C(a, k) = std::sqrt(col_mean_sq(s.Eyr[a], k));
            V(a, k) = std::sqrt(col_mean_sq(s.Eyvr[a], k));
        }
    const bool a = write(cal, C, &s.store), b = write(val, V, &s.store);
    return a && b ? 0 : -1;
}

int predicted(Session& s, TMatrix* cal, TMatrix* val) {
    if (!s.validated) return -1;
    const std::vector<Mat> c(s.cal.Yhat.begin() + 1, s.cal.Yhat.end()), v(s.Yhatv.begin() + 1, s.Yhatv.end());
    const bool a = bl::write_planes(cal, c, &s.store), b = bl::write_planes(val, v, &s.store);
    return a && b ? 0 : -1;
}

int extra_validation(Session& s, TMatrix* out, bool cal) {
    if (!s.validated) return -1;
    const Mat& ref = cal ? s.Y : s.Yref;
    const std::vector<Mat>& P = cal ? s.cal.Yhat : s.Yhatv;
    const int ny = (int)ref.cols();
    if (!prepare(out, s.m.A, 9, ny, &s.store)) return -1;
    double d[9];
    for (int a = 1; a <= s.m.A && a <= out->NumRows; ++a)
        for (int k = 0; k < ny && k < planes(out); ++k) {
            diagnostics(ref.col(k), P[a].col(k), d);
            for (int c = 0; c < 9 && c < out->NumColumns; ++c) at(out, a - 1, c, k) = (float)d[c];
        }
    return 0;
}

int studentized(Session& s, TMatrix* out) {
    if (!s.validated) return -1;
    const int n = (int)s.Y.rows(), ny = (int)s.Y.cols();
    std::vector<Mat> planes;
    for (int a = 1; a <= s.m.A; ++a) {
        Mat S(n, ny);
        const double df = n - a - (s.center ? 1 : 0);
        for (int k = 0; k < ny; ++k) {
            const double sd = df > 0 ? std::sqrt(col_mean_sq(s.Eyr[a], k) * n / df) : NaN;
            for (int i = 0; i < n; ++i) S(i, k) = s.Eyr[a](i, k) / (sd * std::sqrt(std::max(1e-12, 1 - s.lev(i, a - 1))));
        }
        planes.push_back(S);
    }
    return bl::write_planes(out, planes, &s.store) ? 0 : -1;
}

// Deviation of a prediction: sqrt(RMSEP^2 (1 + h_i + xres_i / xres_total)) with a components.
int pred_std_error(Session& s, TMatrix* out) {
    if (!s.validated) return -1;
    const int n = (int)s.Y.rows(), ny = (int)s.Y.cols();
    const Mat xs = bl::sample_residuals(s.cal.Ex), xt = bl::total_residuals(s.cal.Ex);
    std::vector<Mat> planes;
    for (int a = 1; a <= s.m.A; ++a) {
        Mat S(n, ny);
        for (int k = 0; k < ny; ++k) {
            const double v = col_mean_sq(s.Eyvr[a], k);
            for (int i = 0; i < n; ++i)
                S(i, k) = std::sqrt(v * (1 + s.lev(i, a - 1) + (xt(a, 0) > 0 ? xs(i, a) / xt(a, 0) : 0)));
        }
        planes.push_back(S);
    }
    return bl::write_planes(out, planes, &s.store) ? 0 : -1;
}

int multiple_correlation(Session& s, TMatrix* cal, TMatrix* val) {
    if (!s.validated) return -1;
    const int ny = (int)s.Y.cols();
    Mat C = Mat::Zero(s.m.A + 1, ny), V = Mat::Zero(s.m.A + 1, ny);
    for (int a = 1; a <= s.m.A; ++a)
        for (int k = 0; k < ny; ++k) {
            C(a, k) = corr(s.Y.col(k), s.cal.Yhat[a].col(k));
            V(a, k) = corr(s.Yref.col(k), s.Yhatv[a].col(k));
        }
    const bool a = write(cal, C, &s.store), b = write(val, V, &s.store);
    return a && b ? 0 : -1;
}

int jackknife(Session& s, TMatrix* out, int what, int kind) {
    if (s.segUsed < 2) return -1;
    const int a = s.jkA;
    const std::vector<Mat>& seg = what == 0 ? s.jkT : what == 1 ? s.jkP : what == 2 ? s.jkW : what == 3 ? s.jkQ : s.jkB;
    const Mat ref = what == 0 ? Mat(s.cal.T.leftCols(a))
                  : what == 1 ? pad_rows(s.m.F.P, s.m.A).topRows(a)
                  : what == 2 ? pad_rows(s.m.F.W, s.m.A).topRows(a)
                  : what == 3 ? pad_rows(s.m.Q, s.m.A).topRows(a)
                              : bw(s.m, a);
    if (kind == 0) return bl::write_planes(out, seg, &s.store) ? 0 : -1;
    const Mat var = bl::jk_variance(seg, ref);
    return write(out, kind == 1 ? var : bl::jk_pvalues(ref, var, s.segUsed - 1), &s.store) ? 0 : -1;
}

int compute_warnings(Session& s, const TMatrix* limits) {
    s.warnings.clear();
    if (!s.validated) return -1;
    Mat L = read(limits);
    if (L.rows() == 1) L.transposeInPlace();
    s.warnings = bl::x_warnings(L, std::max(1, s.suggested), s.cal.Ex, s.Exv, s.lev);
    return 0;
}

int get_warnings(Session& s, TMatrix* out) {
    return bl::write_warnings(out, s.warnings, &s.store) ? 0 : -1;
}

}  // namespace lr
}  // namespace cn
