// MAT_*: the operations of the matrix calculator (frmMatrixCalculator). Every output is
// pre-sized by the caller; 0 = success, -1 = sizes that do not fit the operation.
#include "tmatrix.h"

namespace {

// Moore-Penrose pseudo-inverse; singular values below max(m,n) * eps * smax count as zero.
cn::Mat pinv(const cn::Mat& A) {
    Eigen::BDCSVD<cn::Mat> svd(A, Eigen::ComputeThinU | Eigen::ComputeThinV);
    const cn::Vec& s = svd.singularValues();
    const double tol = std::max(A.rows(), A.cols()) * std::numeric_limits<double>::epsilon() *
                       (s.size() ? s[0] : 0.0);
    cn::Vec sinv = s;
    for (Eigen::Index i = 0; i < s.size(); ++i) sinv[i] = s[i] > tol ? 1.0 / s[i] : 0.0;
    return svd.matrixV() * sinv.asDiagonal() * svd.matrixU().transpose();
}

bool fits(const TMatrix* out, Eigen::Index r, Eigen::Index c) {
    return !cn::empty(out) && cn::rows(out) == r && cn::cols(out) == c;
}

bool same_size(const cn::Mat& A, const cn::Mat& B) {
    return A.size() > 0 && A.rows() == B.rows() && A.cols() == B.cols();
}

}  // namespace

CN_EXPORT int MAT_Multiply(TMatrix* A, TMatrix* B, TMatrix* C) {
    const cn::Mat a = cn::read(A), b = cn::read(B);
    if (a.size() == 0 || a.cols() != b.rows() || !fits(C, a.rows(), b.cols())) return -1;
    cn::write(C, a * b);
    return 0;
}

// AI (columns x rows of A) = pseudo-inverse of A; the ordinary inverse for a regular square A.
CN_EXPORT int MAT_Inverse(TMatrix* A, TMatrix* AI) {
    const cn::Mat a = cn::read(A);
    if (a.size() == 0 || !fits(AI, a.cols(), a.rows()) || !a.allFinite()) return -1;
    cn::write(AI, pinv(a));
    return 0;
}

// Economy SVD A = U diag(S) V': U rows x k, S k x 1 (descending), V columns x k, k = min(rows, cols).
CN_EXPORT int MAT_SVD(TMatrix* A, TMatrix* U, TMatrix* S, TMatrix* V) {
    const cn::Mat a = cn::read(A);
    if (a.size() == 0 || !a.allFinite()) return -1;
    const Eigen::Index k = std::min(a.rows(), a.cols());
    if (!fits(U, a.rows(), k) || !fits(S, k, 1) || !fits(V, a.cols(), k)) return -1;
    Eigen::BDCSVD<cn::Mat> svd(a, Eigen::ComputeThinU | Eigen::ComputeThinV);
    cn::write(U, svd.matrixU());
    cn::write(S, cn::Mat(svd.singularValues()));
    cn::write(V, svd.matrixV());
    return 0;
}

CN_EXPORT int MAT_XtX(TMatrix* X, TMatrix* C) {
    const cn::Mat x = cn::read(X);
    if (x.size() == 0 || !fits(C, x.cols(), x.cols())) return -1;
    cn::write(C, x.transpose() * x);
    return 0;
}

// Householder QR, A = Q R with Q rows x cols and R cols x cols upper triangular with a
// non-negative diagonal. With fewer rows than columns only the first `rows` columns of Q and
// rows of R are non-zero.
CN_EXPORT int MAT_QR(TMatrix* A, TMatrix* Q, TMatrix* R) {
    const cn::Mat a = cn::read(A);
    if (a.size() == 0 || !a.allFinite() || !fits(Q, a.rows(), a.cols()) || !fits(R, a.cols(), a.cols()))
        return -1;
    const Eigen::Index m = a.rows(), n = a.cols(), k = std::min(m, n);
    Eigen::HouseholderQR<cn::Mat> qr(a);
    cn::Mat q = qr.householderQ() * cn::Mat::Identity(m, k);
    cn::Mat r = qr.matrixQR().topRows(k).triangularView<Eigen::Upper>();
    for (Eigen::Index i = 0; i < k; ++i)
        if (r(i, i) < 0) { r.row(i) *= -1; q.col(i) *= -1; }
    cn::write(Q, q);
    cn::write(R, r);
    return 0;
}

// The calculator sizes C like A and labels the result "Hadamard product": element-wise A .* B.
// If C is sized rows(A)*rows(B) x cols(A)*cols(B) instead, the Kronecker product is written.
CN_EXPORT int MAT_Kronecker(TMatrix* A, TMatrix* B, TMatrix* C) {
    const cn::Mat a = cn::read(A), b = cn::read(B);
    if (a.size() == 0 || b.size() == 0) return -1;
    if (same_size(a, b) && fits(C, a.rows(), a.cols())) {
        cn::write(C, a.cwiseProduct(b));
        return 0;
    }
    if (!fits(C, a.rows() * b.rows(), a.cols() * b.cols())) return -1;
    cn::Mat c(a.rows() * b.rows(), a.cols() * b.cols());
    for (Eigen::Index i = 0; i < a.rows(); ++i)
        for (Eigen::Index j = 0; j < a.cols(); ++j)
            c.block(i * b.rows(), j * b.cols(), b.rows(), b.cols()) = a(i, j) * b;
    cn::write(C, c);
    return 0;
}

CN_EXPORT int MAT_Add(TMatrix* A, TMatrix* B, TMatrix* C) {
    const cn::Mat a = cn::read(A), b = cn::read(B);
    if (!same_size(a, b) || !fits(C, a.rows(), a.cols())) return -1;
    cn::write(C, a + b);
    return 0;
}

CN_EXPORT int MAT_Subtract(TMatrix* A, TMatrix* B, TMatrix* C) {
    const cn::Mat a = cn::read(A), b = cn::read(B);
    if (!same_size(a, b) || !fits(C, a.rows(), a.cols())) return -1;
    cn::write(C, a - b);
    return 0;
}

// Element-wise A ./ B (x / 0 follows IEEE: inf or NaN).
CN_EXPORT int MAT_DotDivide(TMatrix* A, TMatrix* B, TMatrix* C) {
    const cn::Mat a = cn::read(A), b = cn::read(B);
    if (!same_size(a, b) || !fits(C, a.rows(), a.cols())) return -1;
    cn::write(C, a.cwiseQuotient(b));
    return 0;
}

// Right division A / B = A * pinv(B): A m x n, B p x n, C m x p (the least-squares Z of Z B = A).
CN_EXPORT int MAT_Divide(TMatrix* A, TMatrix* B, TMatrix* C) {
    const cn::Mat a = cn::read(A), b = cn::read(B);
    if (a.size() == 0 || b.size() == 0 || a.cols() != b.cols() || !b.allFinite() || !fits(C, a.rows(), b.rows()))
        return -1;
    cn::write(C, a * pinv(b));
    return 0;
}
