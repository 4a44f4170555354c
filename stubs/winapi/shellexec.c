/*
 * Stand-in for the Windows functions that 002's window and process core (MessageListenerWindow,
 * ExplorerOpener.Restore) reaches under Mono. Like winstub.c: nothing to act on is answered as
 * Windows answers it.
 */
#include <stdint.h>
#include <stddef.h>

typedef int BOOL;

#define ALIAS(name, target) __attribute__((alias(#target))) __typeof__(target) name;

/* shell32: there is no shell to open an item with; the launch fails with SE_ERR_NOASSOC (31) in
   hInstApp, after cbSize, fMask, hwnd, lpVerb, lpFile, lpParameters, lpDirectory and nShow. */
BOOL ShellExecuteEx(void *pExecInfo) {
    if(pExecInfo != NULL) {
        size_t off = 2 * sizeof(uint32_t) + 5 * sizeof(void *) + sizeof(int);
        off = (off + sizeof(void *) - 1) / sizeof(void *) * sizeof(void *);
        *(intptr_t *)((uint8_t *)pExecInfo + off) = 31;
    }
    return 0;
}
ALIAS(ShellExecuteExW, ShellExecuteEx)
