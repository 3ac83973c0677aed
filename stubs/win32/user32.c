/* Stand-in for the Windows DLL user32: the functions the parts call, for Mono on Linux.
   The build compiles it with gcc into the output folders as libUSER32.so, libuser32.so and
   libUser32.so (the names the DllImports use).
   Windows are the X windows of Mono's WinForms: a window handle is the X window a Control's
   Handle names (a form's client window, inside the form's outer window). The keyboard is read
   from the X display, a window's process from the X-Resource extension; libX11 and libXRes are
   opened at run time, so no X headers are needed.
   Messages: SendMessage posts the message to the window's process the way Mono's own
   PostMessage does (a ClientMessage of the atom _SWF_PostMessageAtom), so it reaches the
   Control's WndProc there; it does not wait for an answer. WM_COPYDATA's data is copied into a
   block of shared memory that every process loading this library maps at the same address, so
   the pointer in lParam is valid in the receiver. */
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <stddef.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

typedef unsigned long Window;
typedef void *(*XOpenDisplayFn)(const char *);
typedef int (*XQueryKeymapFn)(void *, char[32]);
typedef unsigned char (*XKeysymToKeycodeFn)(void *, unsigned long);
typedef int (*XQueryTreeFn)(void *, Window, Window *, Window *, Window **, unsigned int *);
typedef int (*XFreeFn)(void *);
typedef int (*XFetchNameFn)(void *, Window, char **);
typedef int (*XReparentWindowFn)(void *, Window, Window, int, int);
typedef int (*XMoveResizeWindowFn)(void *, Window, int, int, unsigned int, unsigned int);
typedef unsigned long (*XInternAtomFn)(void *, const char *, int);
typedef int (*XSendEventFn)(void *, Window, int, long, void *);
typedef int (*XFlushFn)(void *);
typedef Window (*XDefaultRootWindowFn)(void *);
typedef int (*XGetWindowAttributesFn)(void *, Window, void *);
typedef int (*XSetInputFocusFn)(void *, Window, int, unsigned long);
typedef int (*XGetInputFocusFn)(void *, Window *, int *);

static void *display;
static Window root;
static XQueryKeymapFn query_keymap;
static XKeysymToKeycodeFn keysym_to_keycode;
static XQueryTreeFn query_tree;
static XFreeFn x_free;
static XFetchNameFn fetch_name;
static XReparentWindowFn reparent_window;
static XMoveResizeWindowFn move_resize_window;
static XInternAtomFn intern_atom;
static XSendEventFn send_event;
static XFlushFn x_flush;
static XGetWindowAttributesFn get_attributes;
static XSetInputFocusFn set_input_focus;
static XGetInputFocusFn get_input_focus;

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
    query_tree = (XQueryTreeFn)dlsym(x11, "XQueryTree");
    x_free = (XFreeFn)dlsym(x11, "XFree");
    fetch_name = (XFetchNameFn)dlsym(x11, "XFetchName");
    reparent_window = (XReparentWindowFn)dlsym(x11, "XReparentWindow");
    move_resize_window = (XMoveResizeWindowFn)dlsym(x11, "XMoveResizeWindow");
    intern_atom = (XInternAtomFn)dlsym(x11, "XInternAtom");
    send_event = (XSendEventFn)dlsym(x11, "XSendEvent");
    x_flush = (XFlushFn)dlsym(x11, "XFlush");
    get_attributes = (XGetWindowAttributesFn)dlsym(x11, "XGetWindowAttributes");
    set_input_focus = (XSetInputFocusFn)dlsym(x11, "XSetInputFocus");
    get_input_focus = (XGetInputFocusFn)dlsym(x11, "XGetInputFocus");
    XDefaultRootWindowFn default_root = (XDefaultRootWindowFn)dlsym(x11, "XDefaultRootWindow");
    if (open_display && query_keymap && keysym_to_keycode && default_root)
        display = open_display(NULL);
    if (display)
        root = default_root(display);
    return display != NULL;
}

/* The X parent of w, 0 for the root or on error. */
static Window x_parent(Window w)
{
    Window r, parent = 0, *children = NULL;
    unsigned int n;
    if (!w || !open_x() || !query_tree(display, w, &r, &parent, &children, &n))
        return 0;
    if (children)
        x_free(children);
    return parent;
}

/* A form's outer window carries its title; its client window (the form's Handle) does not. */
static int is_outer(Window w)
{
    char *name = NULL;
    if (!w || w == root || !fetch_name(display, w, &name) || !name)
        return 0;
    x_free(name);
    return 1;
}

/* The window that frames hwnd: a form's outer window, or hwnd itself. */
static Window frame_of(Window hwnd)
{
    Window parent = x_parent(hwnd);
    return is_outer(parent) ? parent : hwnd;
}

#define WM_COPYDATA 0x4a
#define SHARED_ADDR ((void *)0x3e000000)
#define SHARED_SIZE 65536

static char *shared;

__attribute__((constructor)) static void map_shared(void)
{
    int fd = open("/dev/shm/win32_stub_copydata", O_RDWR | O_CREAT, 0666);
    if (fd < 0)
        return;
    if (ftruncate(fd, SHARED_SIZE) == 0) {
        void *p = mmap(SHARED_ADDR, SHARED_SIZE, PROT_READ | PROT_WRITE, MAP_SHARED | MAP_FIXED_NOREPLACE, fd, 0);
        /* EEXIST: another copy of this library in the process mapped it already. */
        shared = p == SHARED_ADDR ? (char *)p : (p == MAP_FAILED && errno == EEXIST ? SHARED_ADDR : NULL);
        if (p != MAP_FAILED && p != SHARED_ADDR)
            munmap(p, SHARED_SIZE);
    }
    close(fd);
}

/* COPYDATASTRUCT as the DllImports marshal it: dwData, cbData, then a pointer to the data. */
struct copydata {
    void *dwData;
    int cbData;
    char *lpData;
};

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

long SendMessage(Window hwnd, unsigned int msg, unsigned long wparam, unsigned long lparam)
{
    if (!open_x() || !hwnd)
        return 0;
    if (msg == WM_COPYDATA && lparam && shared) {
        struct copydata *in = (struct copydata *)lparam, *out = (struct copydata *)shared;
        size_t len = in->lpData ? strlen(in->lpData) + 1 : 0;
        if (len > SHARED_SIZE - sizeof *out)
            len = SHARED_SIZE - sizeof *out;
        out->dwData = in->dwData;
        out->cbData = in->cbData;
        out->lpData = len ? shared + sizeof *out : NULL;
        if (len)
            memcpy(out->lpData, in->lpData, len);
        lparam = (unsigned long)out;
    }
    /* XClientMessageEvent, in the 24 longs of an XEvent */
    struct {
        int type;
        unsigned long serial;
        int send_event;
        void *display;
        Window window;
        unsigned long message_type;
        int format;
        long l[5];
        long pad[12];
    } ev;
    memset(&ev, 0, sizeof ev);
    ev.type = 33; /* ClientMessage */
    ev.window = hwnd;
    ev.message_type = intern_atom(display, "_SWF_PostMessageAtom", 0);
    ev.format = 32;
    ev.l[0] = (long)hwnd;
    ev.l[1] = (long)msg;
    ev.l[2] = (long)wparam;
    ev.l[3] = (long)lparam;
    send_event(display, hwnd, 0, 0, &ev);
    x_flush(display);
    return 0;
}

/* Puts the window (with its frame) inside the new parent, mapped only if it was; returns the old
   parent. */
Window SetParent(Window child, Window parent)
{
    Window frame = frame_of(child);
    Window old = x_parent(frame);
    if (!old)
        return 0;
    reparent_window(display, frame, parent ? parent : root, 0, 0);
    x_flush(display);
    return old == root ? 0 : old;
}

Window GetParent(Window hwnd)
{
    Window parent = x_parent(hwnd);
    if (is_outer(parent))
        parent = x_parent(parent);
    return parent == root ? 0 : parent;
}

int MoveWindow(Window hwnd, int x, int y, int width, int height, int repaint)
{
    if (!hwnd || !open_x() || width <= 0 || height <= 0)
        return 0;
    move_resize_window(display, frame_of(hwnd), x, y, width, height);
    x_flush(display);
    return 1;
}

/* Calls back with each top-level window (a form's client window) until the callback says 0. */
int EnumWindows(int (*callback)(int, int), int lparam)
{
    Window r, parent, *children = NULL;
    unsigned int n;
    if (!open_x() || !query_tree(display, root, &r, &parent, &children, &n))
        return 0;
    int go = 1;
    for (unsigned int i = 0; i < n && go; i++) {
        Window top = children[i], *inner = NULL;
        unsigned int m = 0;
        if (is_outer(top) && query_tree(display, top, &r, &parent, &inner, &m) && m > 0)
            go = callback((int)inner[0], lparam);
        if (inner)
            x_free(inner);
    }
    if (children)
        x_free(children);
    return 1;
}

int GetWindowText(int hwnd, char *text, int max)
{
    char *name = NULL;
    if (max <= 0 || !open_x())
        return 0;
    text[0] = 0;
    Window frame = frame_of((Window)hwnd);
    if (!fetch_name(display, frame, &name) || !name)
        return 0;
    strncpy(text, name, max - 1);
    text[max - 1] = 0;
    x_free(name);
    return (int)strlen(text);
}

/* The process that made the window, from the X-Resource extension; returns it as the thread too. */
int GetWindowThreadProcessId(Window hwnd, int *pid)
{
    struct spec { unsigned long client; unsigned int mask; } spec = { hwnd, 2 /* XRES_CLIENT_ID_PID_MASK */ };
    struct value { struct spec spec; long length; void *value; } *ids = NULL;
    long n = 0;
    int found = -1;
    static void *xres;
    if (pid)
        *pid = -1;
    if (!open_x() || (!xres && !(xres = dlopen("libXRes.so.1", RTLD_NOW))))
        return 0;
    int (*query)(void *, long, struct spec *, long *, struct value **) = dlsym(xres, "XResQueryClientIds");
    int (*client_pid)(struct value *) = dlsym(xres, "XResGetClientPid");
    void (*destroy)(long, struct value *) = dlsym(xres, "XResClientIdsDestroy");
    if (query && client_pid && destroy && query(display, 1, &spec, &n, &ids) == 0) {
        for (long i = 0; i < n && found < 0; i++)
            found = client_pid(&ids[i]);
        destroy(n, ids);
    }
    if (pid)
        *pid = found;
    return found < 0 ? 0 : found;
}

/* True when the window (with its frame) is mapped and so can be seen. */
int IsWindowVisible(Window hwnd)
{
    long attributes[32]; /* XWindowAttributes; map_state is the int at byte 92 on LP64 */
    if (!open_x() || !get_attributes(display, frame_of(hwnd), attributes))
        return 0;
    return *(int *)((char *)attributes + 92) == 2; /* IsViewable */
}

/* Posts the message: the same as SendMessage here. */
int PostMessage(Window hwnd, unsigned int msg, unsigned long wparam, unsigned long lparam)
{
    SendMessage(hwnd, msg, wparam, lparam);
    return hwnd != 0;
}

/* Gives the keyboard focus to the window when it can be seen; returns the window that had it. */
Window SetFocus(Window hwnd)
{
    Window old = 0;
    int revert;
    if (!hwnd || !IsWindowVisible(hwnd))
        return 0;
    get_input_focus(display, &old, &revert);
    set_input_focus(display, hwnd, 2 /* RevertToParent */, 0 /* CurrentTime */);
    x_flush(display);
    return old;
}

/* Window styles are Windows' own: each window's GWL_STYLE is kept here, and changing it changes
   nothing on the X side. A window starts as a visible overlapped window. */
#define GWL_STYLE (-16)
#define WS_VISIBLE_OVERLAPPEDWINDOW 0x10CF0000
static struct { Window hwnd; int style; } styles[64];

int GetWindowLong(Window hwnd, int index)
{
    for (int i = 0; i < 64; i++)
        if (hwnd && styles[i].hwnd == hwnd)
            return index == GWL_STYLE ? styles[i].style : 0;
    return index == GWL_STYLE && hwnd ? WS_VISIBLE_OVERLAPPEDWINDOW : 0;
}

int SetWindowLong(Window hwnd, int index, int value)
{
    int old = GetWindowLong(hwnd, index);
    for (int i = 0; i < 64 && hwnd && index == GWL_STYLE; i++)
        if (styles[i].hwnd == hwnd || !styles[i].hwnd) {
            styles[i].hwnd = hwnd;
            styles[i].style = value;
            break;
        }
    return old;
}
