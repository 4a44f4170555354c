/*
 * Stand-in for the Windows API under Mono (not Windows itself, which is the host these
 * programs run on). Only Mono loads it, through the dllmap in dllmap.config (os="!windows").
 * Each function answers as Windows does when there is nothing to act on: no window is found,
 * nothing is sent, no class is registered. A function whose work is pure computation does it.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef void *HWND;
typedef intptr_t LRESULT;
typedef int BOOL;
typedef int32_t HRESULT;
typedef uint16_t WCHAR;

#define ALIAS(name, target) __attribute__((alias(#target))) __typeof__(target) name;

#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define E_FAIL ((HRESULT)0x80004005)

/* user32: there are no top-level windows to enumerate, find or talk to. */
BOOL EnumWindows(void *lpEnumFunc, intptr_t lParam) { return 1; }
int GetWindowText(HWND hWnd, WCHAR *lpString, int nMaxCount) {
    if(lpString != NULL && nMaxCount > 0) lpString[0] = 0;
    return 0;
}
ALIAS(GetWindowTextW, GetWindowText)
HWND FindWindow(const void *lpClassName, const void *lpWindowName) { return NULL; }
ALIAS(FindWindowW, FindWindow)
LRESULT SendMessage(HWND hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }
ALIAS(SendMessageW, SendMessage)
LRESULT SendMessageTimeout(HWND hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam,
                           uint32_t fuFlags, uint32_t uTimeout, intptr_t *lpdwResult) {
    if(lpdwResult != NULL) *lpdwResult = 0;
    return 0;
}
ALIAS(SendMessageTimeoutW, SendMessageTimeout)
BOOL PostMessage(HWND hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }
ALIAS(PostMessageW, PostMessage)
BOOL ShowWindow(HWND hWnd, int nCmdShow) { return 0; }
BOOL SetForegroundWindow(HWND hWnd) { return 0; }
BOOL AllowSetForegroundWindow(uint32_t dwProcessId) { return 0; }
BOOL DestroyIcon(void *hIcon) { return 1; }

/* ole32: no COM class is registered. */
HRESULT CoCreateInstance(const void *rclsid, void *pUnkOuter, uint32_t dwClsContext,
                         const void *riid, void **ppv) {
    if(ppv != NULL) *ppv = NULL;
    return REGDB_E_CLASSNOTREG;
}

/* shell32 and comctl32: no shell namespace, no system image list. */
uintptr_t SHGetFileInfo(const void *pszPath, uint32_t dwFileAttributes, void *psfi,
                        uint32_t cbFileInfo, uint32_t uFlags) {
    if(psfi != NULL && cbFileInfo > 0) memset(psfi, 0, cbFileInfo);
    return 0;
}
ALIAS(SHGetFileInfoW, SHGetFileInfo)
HRESULT SHGetImageList(int iImageList, const void *riid, void **ppv) {
    if(ppv != NULL) *ppv = NULL;
    return E_FAIL;
}
void *ImageList_GetIcon(void *himl, int i, uint32_t flags) { return NULL; }

/* shlwapi: formats a byte count as Windows does ("1.20 KB", "532 bytes"). */
char *StrFormatByteSize64A(int64_t qdw, char *pszBuf, uint32_t cchBuf) {
    static const char *units[] = { "KB", "MB", "GB", "TB", "PB", "EB" };
    if(pszBuf == NULL || cchBuf == 0) return pszBuf;
    if(qdw < 1024) {
        snprintf(pszBuf, cchBuf, "%lld bytes", (long long)qdw);
        return pszBuf;
    }
    double v = (double)qdw / 1024.0;
    int u = 0;
    while(v >= 1000.0 && u < 5) { v /= 1024.0; u++; }
    /* Three significant digits, truncated as Windows does. */
    if(v < 10.0) snprintf(pszBuf, cchBuf, "%.2f %s", (double)(int64_t)(v * 100) / 100, units[u]);
    else if(v < 100.0) snprintf(pszBuf, cchBuf, "%.1f %s", (double)(int64_t)(v * 10) / 10, units[u]);
    else snprintf(pszBuf, cchBuf, "%lld %s", (long long)(int64_t)v, units[u]);
    return pszBuf;
}
