/* Stand-in for the Windows DLL user32: the functions the parts call, for Mono on Linux.
   The build compiles it with gcc into the output folders as libUSER32.so, libuser32.so and
   libUser32.so (the names the DllImports use; see ../shared/NOTES.md). The keyboard is read
   from the X display (libX11 is opened at run time, so no X headers are needed). */
#include <dlfcn.h>
#include <stddef.h>

typedef void *(*XOpenDisplayFn)(const char *);
typedef int (*XQueryKeymapFn)(void *, char[32]);
typedef unsigned char (*XKeysymToKeycodeFn)(void *, unsigned long);

static void *display;
static XQueryKeymapFn query_keymap;
static XKeysymToKeycodeFn keysym_to_keycode;

static int open_x(void)
{
    if (display)
        return 1;
    void *x11 = dlopen("libX11.so.6", RTLD_NOW);
    if (!x11)
        return 0;
    XOpenDisplayFn open_display = (XOpenDisplayFn)dlsym(x11, "XOpenDisplay");
    query_keymap = (XQueryKeymapFn)dlsym(x11, "XQueryKeymap");
    keysym_to_keycode = (XKeysymToKeycodeFn)dlsym(x11, "XKeysymToKeycode");
    if (open_display && query_keymap && keysym_to_keycode)
        display = open_display(NULL);
    return display != NULL;
}

/* The X keysyms of a virtual-key code: up to two (left and right). */
static int keysyms(int vk, unsigned long sym[2])
{
    switch (vk) {
    case 0x10: sym[0] = 0xffe1; sym[1] = 0xffe2; return 2; /* VK_SHIFT: Shift_L, Shift_R */
    case 0x11: sym[0] = 0xffe3; sym[1] = 0xffe4; return 2; /* VK_CONTROL */
    case 0x12: sym[0] = 0xffe9; sym[1] = 0xffea; return 2; /* VK_MENU: Alt */
    case 0x1b: sym[0] = 0xff1b; return 1;                  /* VK_ESCAPE */
    }
    if ((vk >= '0' && vk <= '9') || (vk >= 'A' && vk <= 'Z')) {
        sym[0] = vk >= 'A' ? vk + 32 : vk;
        return 1;
    }
    return 0;
}

/* Bit 15 set while the key is down. */
short GetAsyncKeyState(int vk)
{
    unsigned long sym[2];
    int n = keysyms(vk, sym);
    char keys[32];
    if (n == 0 || !open_x())
        return 0;
    query_keymap(display, keys);
    for (int i = 0; i < n; i++) {
        unsigned char code = keysym_to_keycode(display, sym[i]);
        if (code && (keys[code / 8] & (1 << (code % 8))))
            return (short)0x8000;
    }
    return 0;
}
