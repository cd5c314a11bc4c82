// createsegment: cross-validation segment table for the MLR/PCA/PCR/PLS wrappers.
#include "tmatrix.h"

#include <algorithm>
#include <numeric>
#include <random>

namespace {
enum SegType { LeaveOneOut = 1, Random = 2, Systematic123123 = 3, Systematic112233 = 4 };
}

// values: segment rows, pre-sized by the caller to at least ceil(totalSample / segment) columns.
// Row s lists the 1-based sample numbers in segment s in ascending order; unused cells are 0.
// Types 1 and 4 give contiguous blocks (1,1,2,2,3,3), 3 deals samples round-robin (1,2,3,1,2,3)
// and 2 shuffles the samples before cutting blocks. When totalSample is not a multiple of
// segment, the first totalSample % segment segments get one sample more.
CN_EXPORT int createsegment(uint32_t SegType, uint32_t segment, uint32_t sample, uint32_t totalSample,
                            TMatrix* values) {
    (void)sample;  // segment sizes follow from totalSample and segment
    if (segment == 0 || totalSample == 0 || segment > totalSample || cn::empty(values)) return -1;
    if (SegType < LeaveOneOut || SegType > Systematic112233) return -1;

    std::vector<std::vector<int>> segs(segment);
    std::vector<int> order(totalSample);
    std::iota(order.begin(), order.end(), 1);
    if (SegType == Random) {
        std::mt19937 rng(std::random_device{}());
        std::shuffle(order.begin(), order.end(), rng);
    }
    if (SegType == Systematic123123) {
        for (uint32_t i = 0; i < totalSample; ++i) segs[i % segment].push_back(order[i]);
    } else {
        const uint32_t base = totalSample / segment, extra = totalSample % segment;
        uint32_t next = 0;
        for (uint32_t s = 0; s < segment; ++s) {
            const uint32_t n = base + (s < extra ? 1 : 0);
            for (uint32_t k = 0; k < n; ++k) segs[s].push_back(order[next++]);
        }
    }

    cn::prepare(values, values->NumRows, values->NumColumns, cn::planes(values), nullptr);
    int rc = 0;
    for (uint32_t s = 0; s < segment; ++s) {
        std::sort(segs[s].begin(), segs[s].end());
        if ((int)s >= values->NumRows || (int)segs[s].size() > values->NumColumns) rc = -1;
        for (size_t k = 0; k < segs[s].size(); ++k)
            if ((int)s < values->NumRows && (int)k < values->NumColumns) cn::at(values, s, k) = (float)segs[s][k];
    }
    return rc;
}
