/*
 * Stand-in (Mono only) for the Windows functions that the images, icons and dialogs of 002
 * reach. As in winstub.c, each answers as Windows does when there is
 * nothing to act on.
 */
#include <stdint.h>
#include <stddef.h>

typedef int32_t HRESULT;
#define E_FAIL ((HRESULT)0x80004005)

/* shell32: no icon file can be opened, so no icon is extracted. */
HRESULT SHDefExtractIconW(const void *pszIconFile, int iIndex, unsigned int uFlags, void **phiconLarge, void **phiconSmall, unsigned int nIconSize) {
    if(phiconLarge != NULL) *phiconLarge = NULL;
    if(phiconSmall != NULL) *phiconSmall = NULL;
    return E_FAIL;
}

/* shell32: the folder browser can't be shown; it returns as cancelled (no ID list). */
void *SHBrowseForFolderW(void *lpbi) { return NULL; }

/* user32: no display device to enumerate. */
int EnumDisplayDevices(const void *lpDevice, uint32_t iDevNum, void *lpDisplayDevice, uint32_t dwFlags) { return 0; }
int EnumDisplayDevicesW(const void *lpDevice, uint32_t iDevNum, void *lpDisplayDevice, uint32_t dwFlags) { return 0; }
