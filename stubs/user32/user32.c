/* Stand-in for the three functions of Windows' user32.dll that the settings tool calls, for Mono on
   Linux, where a window handle is an X window id. Built on libX11 and libXext; the program's config
   file maps user32.dll to it. */
#include <stdlib.h>
#include <X11/Xlib.h>
#include <X11/extensions/shape.h>

#define GWL_EXSTYLE (-20)
#define WS_EX_TRANSPARENT 0x20

/* The values stored with SetWindowLongW, by window and index. */
struct entry {
    Window window;
    int index;
    int value;
    struct entry *next;
};

static struct entry *entries;

static struct entry *find(Window window, int index)
{
    struct entry *e;

    for (e = entries; e != NULL; e = e->next) {
        if (e->window == window && e->index == index)
            return e;
    }
    e = calloc(1, sizeof *e);
    e->window = window;
    e->index = index;
    e->next = entries;
    entries = e;
    return e;
}

/* The window's ancestor just below the root: the one the window manager or the X server shows. */
static Window toplevel(Display *display, Window window)
{
    Window root, parent, *children;
    unsigned int count;

    while (XQueryTree(display, window, &root, &parent, &children, &count)) {
        if (children != NULL)
            XFree(children);
        if (parent == root)
            break;
        window = parent;
    }
    return window;
}

int GetWindowLongW(void *hwnd, int index)
{
    return find((Window)hwnd, index)->value;
}

int SetWindowLongW(void *hwnd, int index, int value)
{
    struct entry *e = find((Window)hwnd, index);
    int old = e->value;
    Display *display;

    e->value = value;
    /* A window that turns transparent gets an empty input shape, so that the pointer reaches the
       windows below it. */
    if (index == GWL_EXSTYLE && (value & WS_EX_TRANSPARENT) && !(old & WS_EX_TRANSPARENT)) {
        display = XOpenDisplay(NULL);
        if (display != NULL) {
            XShapeCombineRectangles(display, toplevel(display, (Window)hwnd), ShapeInput, 0, 0, NULL, 0,
                                    ShapeSet, Unsorted);
            XCloseDisplay(display);
        }
    }
    return old;
}

/* Asks the window to close, as its window manager's close button does. */
int DestroyWindow(void *hwnd)
{
    Display *display = XOpenDisplay(NULL);
    XEvent event = { 0 };

    if (display == NULL)
        return 0;
    event.xclient.type = ClientMessage;
    event.xclient.window = (Window)hwnd;
    event.xclient.message_type = XInternAtom(display, "WM_PROTOCOLS", False);
    event.xclient.format = 32;
    event.xclient.data.l[0] = XInternAtom(display, "WM_DELETE_WINDOW", False);
    event.xclient.data.l[1] = CurrentTime;
    XSendEvent(display, (Window)hwnd, False, NoEventMask, &event);
    XCloseDisplay(display);
    return 1;
}
