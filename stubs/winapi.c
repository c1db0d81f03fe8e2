/* Stand-in for the Windows API calls that the program makes (user32, kernel32, advapi32), for
   Mono on Linux; App.config's dllmap sends those DLLs here. FindWindow and ShowWindow look at the
   X server's top-level windows; the shutdown calls only record and print, and shut nothing down. */
#include <X11/Xlib.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define SHUTDOWN_LUID 19

static int shutdown_enabled;

static Display *display(void)
{
    static Display *d;
    if (!d)
        d = XOpenDisplay(NULL);
    return d;
}

/* The title arrives as UTF-16 (CharSet.Unicode); the program's title is ASCII, and any other
   character is compared as '?'. */
static void utf16_to_ascii(const uint16_t *s, char *out, size_t size)
{
    size_t n = 0;
    for (; *s && n + 1 < size; s++)
        out[n++] = *s < 0x80 ? (char)*s : '?';
    out[n] = 0;
}

intptr_t FindWindow(const uint16_t *lpClassName, const uint16_t *lpWindowName)
{
    Display *d = display();
    Window root, parent, *children = NULL, found = 0;
    unsigned int count, i;
    char title[1024];

    if (!d || !lpWindowName)
        return 0;
    utf16_to_ascii(lpWindowName, title, sizeof title);
    if (!XQueryTree(d, DefaultRootWindow(d), &root, &parent, &children, &count))
        return 0;
    for (i = 0; i < count && !found; i++) {
        char *name = NULL;
        if (XFetchName(d, children[i], &name) && name) {
            if (strcmp(name, title) == 0)
                found = children[i];
            XFree(name);
        }
    }
    if (children)
        XFree(children);
    return (intptr_t)found;
}

int ShowWindow(intptr_t hWnd, int nCmdShow)
{
    Display *d = display();
    if (d) {
        XMapRaised(d, (Window)hWnd);
        XFlush(d);
    }
    return 1;
}

intptr_t GetCurrentProcess(void)
{
    return -1;
}

int OpenProcessToken(intptr_t h, int acc, intptr_t *phtok)
{
    *phtok = 4;
    return 1;
}

int LookupPrivilegeValue(const char *host, const char *name, int64_t *pluid)
{
    if (!name || strcmp(name, "SeShutdownPrivilege") != 0)
        return 0;
    *pluid = SHUTDOWN_LUID;
    return 1;
}

#pragma pack(push, 1)
struct TokPriv1Luid {
    int32_t Count;
    int64_t Luid;
    int32_t Attr;
};
#pragma pack(pop)

int AdjustTokenPrivileges(intptr_t htok, int disall, struct TokPriv1Luid *newst, int len,
                          void *prev, void *relen)
{
    shutdown_enabled = !disall && newst->Count == 1 && newst->Luid == SHUTDOWN_LUID
                       && (newst->Attr & 2);
    return 1;
}

int ExitWindowsEx(int flg, int rea)
{
    if (!shutdown_enabled) {
        fprintf(stderr, "winapi stand-in: ExitWindowsEx(0x%x) refused: SeShutdownPrivilege is not enabled\n", flg);
        return 0;
    }
    fprintf(stderr, "winapi stand-in: ExitWindowsEx(0x%x%s): nothing is shut down\n", flg,
            (flg & 8) ? ", power off" : "");
    return 1;
}
