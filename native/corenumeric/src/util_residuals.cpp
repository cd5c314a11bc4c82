// Residual variance to explained variance, and Hotelling's T² limits, shared by the
// PCA/PCR/PLS/projection/prediction wrappers.
#include "tmatrix.h"

#include <boost/math/distributions/fisher_f.hpp>

namespace {
// Explained variance in percent of the zero-component residual: 100 * (1 - res / res0).
inline float explained(double res, double res0) {
    if (res0 == 0 || std::isnan(res0) || std::isnan(res)) return 0.0f;
    return (float)(100.0 * (1.0 - res / res0));
}
}

// matrix: residual variance with components down the rows (row 0 = zero components) and one
// column per variable (or one column for the total); converted in place, per column and plane.
CN_EXPORT int restoexplvar(TMatrix* matrix) {
    if (cn::empty(matrix)) return -1;
    for (int j = 0; j < matrix->NumColumns; ++j)
        for (int k = 0; k < cn::planes(matrix); ++k) {
            const double res0 = cn::get(matrix, 0, j, k);
            for (int i = 0; i < matrix->NumRows; ++i)
                cn::at(matrix, i, j, k) = explained(cn::get(matrix, i, j, k), res0);
        }
    return 0;
}

// matrix: residual variance with one row per sample and components across the columns
// (column 0 = zero components); converted in place, per row and plane.
CN_EXPORT int restoexplsam(TMatrix* matrix) {
    if (cn::empty(matrix)) return -1;
    for (int i = 0; i < matrix->NumRows; ++i)
        for (int k = 0; k < cn::planes(matrix); ++k) {
            const double res0 = cn::get(matrix, i, 0, k);
            for (int j = 0; j < matrix->NumColumns; ++j)
                cn::at(matrix, i, j, k) = explained(cn::get(matrix, i, j, k), res0);
        }
    return 0;
}

// limits: 6 x numPCs. Row r is the significance level 0.1%, 0.5%, 1%, 5%, 10%, 25%; column a is
// the model with a+1 components: T²lim = A (n-1) / (n-A) * F(1-alpha; A, n-A). Cells where
// n <= A have no limit and are 0.
CN_EXPORT int calculateHotellingT2Limits(uint32_t numSams, uint32_t numPCs, TMatrix* limits) {
    static const double alphas[6] = {0.001, 0.005, 0.01, 0.05, 0.10, 0.25};
    if (cn::empty(limits) || numSams < 2) return -1;
    cn::prepare(limits, limits->NumRows, limits->NumColumns, cn::planes(limits), nullptr);
    const double n = numSams;
    for (int r = 0; r < 6 && r < limits->NumRows; ++r)
        for (uint32_t a = 0; a < numPCs && (int)a < limits->NumColumns; ++a) {
            const double A = a + 1;
            if (n - A < 1) continue;
            boost::math::fisher_f f(A, n - A);
            const double fcrit = boost::math::quantile(boost::math::complement(f, alphas[r]));
            cn::at(limits, r, a) = (float)(A * (n - 1) / (n - A) * fcrit);
        }
    return 0;
}
