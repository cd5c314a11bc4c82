// Spectroscopic unit conversions of the Spectroscopic transform (SpectroscopicWrapper), in place, cell by
// cell. Reflectance is a fraction (0..1]; values a conversion is not defined for become missing.
//   spectraabstoref: R = 10^(-A)
//   spectrareftoabs: A = log10(1/R)           (R <= 0 -> missing)
//   spectrareftokm:  KM = (1 - R)^2 / (2 R)   (R <= 0 -> missing)
#include "tmatrix.h"

namespace {
template <class F>
int convert(TMatrix* data, F f) {
    if (cn::empty(data)) return -1;
    for (long n = 0; n < cn::count(data); ++n) {
        const double x = data->aData[n];
        data->aData[n] = std::isnan(x) ? (float)x : (float)f(x);
    }
    return 0;
}
}

CN_EXPORT int spectraabstoref(TMatrix* data) {
    return convert(data, [](double a) { return std::pow(10.0, -a); });
}
CN_EXPORT int spectrareftoabs(TMatrix* data) {
    return convert(data, [](double r) { return r > 0 ? -std::log10(r) : cn::NaN; });
}
CN_EXPORT int spectrareftokm(TMatrix* data) {
    return convert(data, [](double r) { return r > 0 ? (1 - r) * (1 - r) / (2 * r) : cn::NaN; });
}
