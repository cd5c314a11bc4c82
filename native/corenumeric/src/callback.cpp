// init_callback: Oblevex's StatusMessageListener registers a delegate and a 256-byte ANSI buffer; the
// library reports progress (> 0), status text (0) and warnings (-1) through it.
#include "tmatrix.h"

#include <cstdarg>
#include <cstdio>
#include <mutex>

namespace {

// Layout of StatusMessageListener.MessageInfo, passed by value.
struct MessageInfo {
    float fProgress;
    char* szText;
};
typedef void (*CallBackMethod)(MessageInfo);

constexpr size_t kTextSize = 256;  // 255 chars + NUL, as StatusMessageListener.Start allocates
char* g_text = nullptr;
CallBackMethod g_callback = nullptr;
std::mutex g_mutex;

}  // namespace

// Passing NULLs unregisters the callback.
CN_EXPORT void init_callback(char* memory, CallBackMethod del) {
    std::lock_guard<std::mutex> lock(g_mutex);
    g_text = memory;
    g_callback = del;
}

namespace cn {

void report(float progress, const char* fmt, ...) {
    std::lock_guard<std::mutex> lock(g_mutex);
    if (!g_callback || !g_text) return;
    va_list args;
    va_start(args, fmt);
    std::vsnprintf(g_text, kTextSize, fmt, args);
    va_end(args);
    // Callers give a percentage; the listener takes a fraction (MainApplication.SetStatusProgress shows value x 100).
    MessageInfo info{progress > 0 ? progress / 100 : progress, g_text};
    g_callback(info);
}

}  // namespace cn
