/*
 * Stand-in for the Windows functions that PritaNix reaches under Mono (see winstub.c for the
 * rules every stand-in here keeps). The functions here are pure computation and do it as
 * Windows does.
 */
#include <stdint.h>
#include <stdlib.h>

typedef uint16_t WCHAR;

/* kernel32: length of a UTF-16 string in characters, without the terminator. */
int lstrlenW(const WCHAR *lpString) {
    int n = 0;
    if(lpString == 0) return 0;
    while(lpString[n] != 0) n++;
    return n;
}
int lstrlen(const WCHAR *lpString) { return lstrlenW(lpString); }

static WCHAR fold(WCHAR c) {
    return (c >= 'A' && c <= 'Z') ? (WCHAR)(c - 'A' + 'a') : c;
}

static int isdigitw(WCHAR c) { return c >= '0' && c <= '9'; }

/*
 * shlwapi: compares as Explorer sorts names: letters without regard to case, and each run of
 * digits by its number, so "file2" comes before "file10".
 */
int StrCmpLogicalW(const WCHAR *psz1, const WCHAR *psz2) {
    if(psz1 == 0 || psz2 == 0) return psz1 == psz2 ? 0 : (psz1 == 0 ? -1 : 1);
    while(*psz1 != 0 && *psz2 != 0) {
        if(isdigitw(*psz1) && isdigitw(*psz2)) {
            while(*psz1 == '0') psz1++;
            while(*psz2 == '0') psz2++;
            const WCHAR *e1 = psz1, *e2 = psz2;
            while(isdigitw(*e1)) e1++;
            while(isdigitw(*e2)) e2++;
            /* Without leading zeros, the longer run is the larger number. */
            if(e1 - psz1 != e2 - psz2) return (e1 - psz1) < (e2 - psz2) ? -1 : 1;
            for(; psz1 < e1; psz1++, psz2++) {
                if(*psz1 != *psz2) return *psz1 < *psz2 ? -1 : 1;
            }
            continue;
        }
        WCHAR c1 = fold(*psz1), c2 = fold(*psz2);
        if(c1 != c2) return c1 < c2 ? -1 : 1;
        psz1++;
        psz2++;
    }
    return *psz1 == 0 ? (*psz2 == 0 ? 0 : -1) : 1;
}

/* ole32: memory from CoTaskMemAlloc (Mono's Marshal.AllocCoTaskMem allocates with malloc). */
void CoTaskMemFree(void *pv) { free(pv); }

/*
 * shlwapi: a string that is not an indirect one ("@file,-id") is copied as it is; an indirect
 * one names a resource of a module, and there are none here.
 */
int32_t SHLoadIndirectString(const WCHAR *pszSource, WCHAR *pszOutBuf, uint32_t cchOutBuf, void **ppvReserved) {
    uint32_t i = 0;
    if(pszSource == 0 || pszOutBuf == 0 || cchOutBuf == 0) return (int32_t)0x80070057; /* E_INVALIDARG */
    if(pszSource[0] == '@') { pszOutBuf[0] = 0; return (int32_t)0x80004005; } /* E_FAIL */
    for(; i + 1 < cchOutBuf && pszSource[i] != 0; i++) pszOutBuf[i] = pszSource[i];
    pszOutBuf[i] = 0;
    return 0;
}

/* shell32: there is no system icon to hand out. */
int32_t SHGetStockIconInfo(int siid, uint32_t uFlags, void *psii) { return (int32_t)0x80004005; }

/* ole32: the handle names no Windows window, so none takes part in OLE drag and drop. */
int32_t RegisterDragDrop(void *hwnd, void *pDropTarget) { return (int32_t)0x80040102; } /* DRAGDROP_E_INVALIDHWND */
int32_t RevokeDragDrop(void *hwnd) { return (int32_t)0x80040102; }
