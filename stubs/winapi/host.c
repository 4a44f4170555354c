/*
 * Stand-in for the Windows functions that the bands of 002 reach when examples/BandHost loads them
 * under Mono (see winstub.c for the rules every stand-in here keeps). Mono's window handles are no
 * Windows windows, and there is no shell namespace to act on.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/syscall.h>

/* user32: the handle names no Windows window: 0 (ERROR_INVALID_WINDOW_HANDLE). */
intptr_t GetWindowLongPtrW(void *hWnd, int nIndex) { return 0; }
int32_t GetWindowLongW(void *hWnd, int nIndex) { return 0; }

/* shell32: no shell namespace holds the known folder. */
int32_t SHGetKnownFolderIDList(const void *rfid, uint32_t dwFlags, void *hToken, void **ppidl) {
    if(ppidl != 0) *ppidl = 0;
    return (int32_t)0x80004005; /* E_FAIL */
}

/* user32: a window that is no Windows window gets no default handling. */
intptr_t DefWindowProcW(void *hWnd, int Msg, intptr_t wParam, intptr_t lParam) { return 0; }
intptr_t DefWindowProc(void *hWnd, int Msg, intptr_t wParam, intptr_t lParam) { return 0; }

/* user32: each name gets its own message from 0xC000 up, the same one each time it is asked for. */
static uint16_t *registeredNames[0x4000];
static int registeredCount;
int RegisterWindowMessageW(const uint16_t *lpString) {
    int i, n = 0;
    if(lpString == 0 || lpString[0] == 0) return 0;
    while(lpString[n] != 0) n++;
    for(i = 0; i < registeredCount; i++) {
        int k = 0;
        while(registeredNames[i][k] != 0 && registeredNames[i][k] == lpString[k]) k++;
        if(k == n && registeredNames[i][k] == 0) return 0xC000 + i;
    }
    if(registeredCount == 0x4000) return 0;
    registeredNames[registeredCount] = malloc((n + 1) * sizeof(uint16_t));
    for(i = 0; i <= n; i++) registeredNames[registeredCount][i] = lpString[i];
    return 0xC000 + registeredCount++;
}

/* kernel32: the calling thread's id. */
uint32_t GetCurrentThreadId(void) { return (uint32_t)syscall(SYS_gettid); }

/* kernel32: the calling process's id. */
uint32_t GetCurrentProcessId(void) { return (uint32_t)getpid(); }

/* user32: no Windows window to find, measure or move. */
void *FindWindowExW(void *hWndParent, void *hWndChildAfter, const void *lpszClass, const void *lpszWindow) { return 0; }
void *FindWindowEx(void *hWndParent, void *hWndChildAfter, const void *lpszClass, const void *lpszWindow) { return 0; }
int GetWindowRect(void *hWnd, void *lpRect) { return 0; }
int IsWindow(void *hWnd) { return 0; }
int SetWindowPos(void *hWnd, void *hWndInsertAfter, int X, int Y, int cx, int cy, uint32_t uFlags) { return 0; }

/* user32: the thread has no Windows message queue to hook: NULL. */
void *SetWindowsHookExW(int idHook, void *lpfn, void *hmod, uint32_t dwThreadId) { return 0; }
void *SetWindowsHookEx(int idHook, void *lpfn, void *hmod, uint32_t dwThreadId) { return 0; }

/* shell32: no shell namespace to parse a name or a path in, bind to or take the desktop folder of. */
int32_t SHParseDisplayName(const void *pszName, void *pbc, void **ppidl, uint32_t sfgaoIn, uint32_t *psfgaoOut) {
    if(ppidl != 0) *ppidl = 0;
    return (int32_t)0x80070002; /* HRESULT_FROM_WIN32(ERROR_FILE_NOT_FOUND) */
}
void *SHSimpleIDListFromPath(const void *pszPath) { return 0; }
int32_t SHGetDesktopFolder(void **ppshf) {
    if(ppshf != 0) *ppshf = 0;
    return (int32_t)0x80004005; /* E_FAIL */
}
int32_t SHBindToParent(const void *pidl, const void *riid, void **ppv, const void **ppidlLast) {
    if(ppv != 0) *ppv = 0;
    return (int32_t)0x80070057; /* E_INVALIDARG */
}

/* shell32: ID list arithmetic, pure computation over the SHITEMID sizes (closing zero included). */
uint32_t ILGetSize(const uint8_t *pidl) {
    uint32_t size = 0;
    if(pidl == 0) return 0;
    while(pidl[size] | pidl[size + 1]) size += pidl[size] | (pidl[size + 1] << 8);
    return size + 2;
}
void *ILClone(const uint8_t *pidl) {
    uint32_t size = ILGetSize(pidl);
    void *copy = size == 0 ? 0 : malloc(size);
    if(copy != 0) memcpy(copy, pidl, size);
    return copy;
}
