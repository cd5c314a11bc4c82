// LPLS_ family: L-shaped PLS regression of three blocks for LPLSWrapper. X (N x K) and Y
// (N x J) share their samples; Z, passed transposed as Zt (J x L), shares Y's variables. With
// centring, X and Zt are column-centred and Y is double-centred (doublecenter). Each component
// takes the first singular vectors w (K) and v (L) of X_a' Y Zt_a; the scores are t = X_a w and
// u = Zt_a v, the loadings p = X_a' t / t't and pz = Zt_a' u / u'u, and X and Zt are deflated.
// Y is modelled through both score sets, Y ≈ T D U' with D = (T'T)^-1 T' Y U (U'U)^-1 (the XZ
// interaction model of Y). Weights (one per column of X, Y and Zt) scale the centred blocks.
// Missing values count as 0 after centring.
#include "tmatrix.h"

#include <algorithm>

CN_EXPORT int doublecenter(TMatrix* mat);

namespace {
using namespace cn;

struct LplsSession {
    OwnedStore store;
    Vec wx, wy, wz;
    bool built = false;
    int A = 0;
    Mat X0, Y0, Z0, Yraw;           // preprocessed blocks and the raw Y
    Vec xmean, ymean, zmean;
    Mat T, U, W, V, P, Pz, D;       // T N x A, U J x A, W/P K x A, V/Pz L x A, D A x A
    std::vector<Mat> Ex, Ey, Ez;    // residuals with 0..A components

    void reset() {
        store.release();
        wx.resize(0); wy.resize(0); wz.resize(0);
        built = false;
        Ex.clear(); Ey.clear(); Ez.clear();
    }
} S;

Vec weights(const TMatrix* m) {
    const Mat W = read(m);
    return W.size() ? Vec(Eigen::Map<const Vec>(W.data(), W.size())) : Vec();
}

// Column-centres (when asked), weights and zero-fills the missing values.
Mat prepare_block(const Mat& M, bool center, const Vec& w, Vec& mean) {
    mean = Vec::Zero(M.cols());
    Mat out = M;
    for (Eigen::Index j = 0; j < M.cols(); ++j) {
        if (center) mean[j] = mean_of(finite_values(M.col(j)));
        if (std::isnan(mean[j])) mean[j] = 0;
        const double wj = j < w.size() ? w[j] : 1.0;
        for (Eigen::Index i = 0; i < M.rows(); ++i)
            out(i, j) = std::isnan(M(i, j)) ? 0.0 : (M(i, j) - mean[j]) * wj;
    }
    return out;
}

double ss(const Mat& M) { return M.squaredNorm(); }

double corr(const Vec& a, const Vec& b) {
    const Vec da = a.array() - a.mean(), db = b.array() - b.mean();
    const double d = std::sqrt(da.squaredNorm() * db.squaredNorm());
    return d > 0 ? da.dot(db) / d : 0.0;
}

// Correlation of each column of M with each column of Sc (M.cols() x Sc.cols()).
Mat corr_cols(const Mat& M, const Mat& Sc) {
    Mat C(M.cols(), Sc.cols());
    for (Eigen::Index j = 0; j < M.cols(); ++j)
        for (Eigen::Index a = 0; a < Sc.cols(); ++a) C(j, a) = corr(M.col(j), Sc.col(a));
    return C;
}

// Y model with the first a components: T_a D_a U_a'.
Mat y_fit(int a) {
    if (a == 0) return Mat::Zero(S.Y0.rows(), S.Y0.cols());
    return S.T.leftCols(a) * S.D.topLeftCorner(a, a) * S.U.leftCols(a).transpose();
}

int out(TMatrix* m, const Mat& v) { return write(m, v, &S.store) ? 0 : -1; }

int out_planes(TMatrix* m, const std::vector<Mat>& E) {
    if (E.empty() || !prepare(m, (int)E[0].rows(), (int)E[0].cols(), (int)E.size(), &S.store)) return -1;
    for (size_t k = 0; k < E.size(); ++k) write_plane(m, E[k], (int)k);
    return 0;
}

// 1 x (A + 1): f(E_a) for a = 0..A.
template <class F>
Mat per_size(const std::vector<Mat>& E, F f) {
    Mat r(1, E.size());
    for (size_t a = 0; a < E.size(); ++a) r(0, a) = f(E[a]);
    return r;
}

Mat explained(const std::vector<Mat>& E) {
    const double s0 = ss(E[0]);
    return per_size(E, [&](const Mat& e) { return s0 > 0 ? 100 * (1 - ss(e) / s0) : 0.0; });
}

Mat rms(const std::vector<Mat>& E) {
    return per_size(E, [](const Mat& e) { return e.size() ? std::sqrt(ss(e) / e.size()) : 0.0; });
}

}  // namespace

CN_EXPORT int LPLS_Init() { S.reset(); return 0; }
CN_EXPORT void LPLS_Terminate() { S.reset(); }

// Empty weight matrices leave the weights at 1.
CN_EXPORT int LPLS_SetWeights(TMatrix* x, TMatrix* y, TMatrix* z) {
    S.wx = weights(x);
    S.wy = weights(y);
    S.wz = weights(z);
    return 0;
}

CN_EXPORT int LPLS_BuildModel(TMatrix* tX, TMatrix* tY, TMatrix* tZ, uint32_t meancenter, uint32_t maxpcs) {
    S.built = false;
    const Mat X = read(tX), Z = read(tZ);
    S.Yraw = read(tY);
    if (X.size() == 0 || S.Yraw.size() == 0 || Z.size() == 0 || X.rows() != S.Yraw.rows() || Z.rows() != S.Yraw.cols() ||
        maxpcs < 1)
        return -1;
    const bool center = meancenter != 0;
    S.X0 = prepare_block(X, center, S.wx, S.xmean);
    S.Z0 = prepare_block(Z, center, S.wz, S.zmean);
    Mat Y = S.Yraw;
    S.ymean = Vec::Zero(Y.cols());
    if (center) {
        for (Eigen::Index j = 0; j < Y.cols(); ++j) S.ymean[j] = mean_of(finite_values(Y.col(j)));
        TMatrix t{0, (int32_t)Y.rows(), (int32_t)Y.cols(), 1, nullptr};
        std::vector<float> buf(Y.size());
        t.aData = buf.data();
        for (Eigen::Index i = 0; i < Y.rows(); ++i)
            for (Eigen::Index j = 0; j < Y.cols(); ++j) buf[i * Y.cols() + j] = (float)Y(i, j);
        doublecenter(&t);
        Y = read(&t);
    }
    Vec unused;
    S.Y0 = prepare_block(Y, false, S.wy, unused);
    S.A = (int)std::min<Eigen::Index>(maxpcs, std::min(X.cols(), Z.cols()));
    const int N = (int)X.rows(), K = (int)X.cols(), J = (int)Z.rows(), L = (int)Z.cols();
    S.T = Mat::Zero(N, S.A); S.U = Mat::Zero(J, S.A);
    S.W = Mat::Zero(K, S.A); S.P = Mat::Zero(K, S.A);
    S.V = Mat::Zero(L, S.A); S.Pz = Mat::Zero(L, S.A);
    Mat Xa = S.X0, Za = S.Z0;
    S.Ex = {Xa};
    S.Ez = {Za};
    for (int a = 0; a < S.A; ++a) {
        const Mat M = Xa.transpose() * S.Y0 * Za;
        Eigen::JacobiSVD<Mat> svd(M, Eigen::ComputeThinU | Eigen::ComputeThinV);
        if (svd.singularValues().size() == 0 || svd.singularValues()[0] <= 1e-12 * std::max(1.0, M.norm())) break;
        Vec w = svd.matrixU().col(0), v = svd.matrixV().col(0);
        Vec t = Xa * w, u = Za * v;
        // Sign: the X score points along the largest loading weight.
        Eigen::Index big;
        w.cwiseAbs().maxCoeff(&big);
        if (w[big] < 0) { w = -w; v = -v; t = -t; u = -u; }
        const double tt = t.squaredNorm(), uu = u.squaredNorm();
        if (tt <= 0 || uu <= 0) break;
        const Vec p = Xa.transpose() * t / tt, pz = Za.transpose() * u / uu;
        Xa -= t * p.transpose();
        Za -= u * pz.transpose();
        S.T.col(a) = t; S.U.col(a) = u; S.W.col(a) = w; S.V.col(a) = v; S.P.col(a) = p; S.Pz.col(a) = pz;
        S.Ex.push_back(Xa);
        S.Ez.push_back(Za);
    }
    while ((int)S.Ex.size() < S.A + 1) {  // components the data did not hold repeat the last
        S.Ex.push_back(S.Ex.back());
        S.Ez.push_back(S.Ez.back());
    }
    const Mat TtT = S.T.transpose() * S.T, UtU = S.U.transpose() * S.U;
    S.D = TtT.completeOrthogonalDecomposition().pseudoInverse() * S.T.transpose() * S.Y0 * S.U *
          UtU.completeOrthogonalDecomposition().pseudoInverse();
    S.Ey.clear();
    for (int a = 0; a <= S.A; ++a) S.Ey.push_back(S.Y0 - y_fit(a));
    S.built = true;
    report(100, "L-PLS model built with %d components", S.A);
    return 0;
}

CN_EXPORT int LPLS_GetXScores(TMatrix* m) { return S.built ? out(m, S.T) : -1; }
CN_EXPORT int LPLS_GetZScores(TMatrix* m) { return S.built ? out(m, S.U) : -1; }
CN_EXPORT int LPLS_GetXLoadings(TMatrix* m) { return S.built ? out(m, S.P) : -1; }
CN_EXPORT int LPLS_GetZLoadings(TMatrix* m) { return S.built ? out(m, S.Pz) : -1; }
CN_EXPORT int LPLS_GetXLoadingWeights(TMatrix* m) { return S.built ? out(m, S.W) : -1; }
CN_EXPORT int LPLS_GetZLoadingWeights(TMatrix* m) { return S.built ? out(m, S.V) : -1; }
CN_EXPORT int LPLS_GetXMeans(TMatrix* m) { return S.built ? out(m, Mat(S.xmean.transpose())) : -1; }
CN_EXPORT int LPLS_GetYMeans(TMatrix* m) { return S.built ? out(m, Mat(S.ymean.transpose())) : -1; }
CN_EXPORT int LPLS_GetZMeans(TMatrix* m) { return S.built ? out(m, Mat(S.zmean.transpose())) : -1; }
CN_EXPORT int LPLS_GetXZIntModY(TMatrix* m) { return S.built ? out(m, S.D) : -1; }

// Correlation loadings: X variables with the X scores (K x A), Zt columns with the Z scores
// (L x A), Y variables with the X scores (J x A) and Y samples with the Z scores (N x A).
CN_EXPORT int LPLS_GetCorrelations(TMatrix* xc, TMatrix* zc, TMatrix* yx, TMatrix* yz) {
    if (!S.built) return -1;
    return out(xc, corr_cols(S.X0, S.T)) | out(zc, corr_cols(S.Z0, S.U)) | out(yx, corr_cols(S.Y0, S.T)) |
           out(yz, corr_cols(S.Y0.transpose(), S.U));
}

// Each sample's X row correlated with the loading weights (N x A); Y's average row (its column
// means, J values) with the Z scores and Y's average column (its row means, N values) with the X
// scores (1 x A each).
CN_EXPORT int LPLS_GetYCorrelations(TMatrix* ix, TMatrix* yrow, TMatrix* ycol) {
    if (!S.built) return -1;
    const Mat rowAvg = corr_cols(Mat(S.Yraw.colwise().mean().transpose()), S.U);
    const Mat colAvg = corr_cols(Mat(S.Yraw.rowwise().mean()), S.T);
    return out(ix, corr_cols(S.X0.transpose(), S.W)) | out(yrow, rowAvg) | out(ycol, colAvg);
}

CN_EXPORT int LPLS_GetExplainedVariance(TMatrix* x, TMatrix* y, TMatrix* z) {
    if (!S.built) return -1;
    return out(x, explained(S.Ex)) | out(y, explained(S.Ey)) | out(z, explained(S.Ez));
}

// Root mean square residual with 0..A components (the wrapper's "RMSEC" rows).
CN_EXPORT int LPLS_GetMeanSquareError(TMatrix* x, TMatrix* y, TMatrix* z) {
    if (!S.built) return -1;
    return out(x, rms(S.Ex)) | out(y, rms(S.Ey)) | out(z, rms(S.Ez));
}

CN_EXPORT int LPLS_GetRSquare(TMatrix* x, TMatrix* y, TMatrix* z) {
    if (!S.built) return -1;
    return out(x, explained(S.Ex) / 100) | out(y, explained(S.Ey) / 100) | out(z, explained(S.Ez) / 100);
}

CN_EXPORT int LPLS_GetResiduals(TMatrix* x, TMatrix* y, TMatrix* z) {
    if (!S.built) return -1;
    return out_planes(x, S.Ex) | out_planes(y, S.Ey) | out_planes(z, S.Ez);
}
