/*
 * Stand-in for Windows' user32 window messaging (not Windows' code): SendMessageW carrying
 * WM_COPYDATA from one process's window to another's, so the controller and the MPC-HC
 * stand-in can talk here as they do on Windows.
 *
 * Why it works: Mono's WinForms on X11 turns an X ClientMessage of type _SWF_PostMessageAtom
 * (format 32, data.l = hwnd, message, wParam, lParam) into a window message posted to that hwnd,
 * and a Mono hwnd is its X window id. Only 32 bits of each value cross the X connection, so
 * lParam must be a low address that means the same in both processes: every process that loads
 * this library maps one shared file at one fixed address below 2 GiB, and SendMessageW copies the
 * COPYDATASTRUCT and its bytes into the next slot there. The receiving WndProc reads it as on
 * Windows. Unlike Windows, the message is delivered later, in order; SendMessageW returns at once.
 *
 * Loaded with LD_PRELOAD (so the region is mapped before any message can arrive) and found by
 * Mono's DllImport("user32.dll") through LD_LIBRARY_PATH as libuser32.so.
 */
#include <X11/Xlib.h>
#include <fcntl.h>
#include <stdint.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

#define WM_COPYDATA 0x004A
#define REGION_FILE "/dev/shm/user32-copydata"
#define REGION_ADDRESS ((void *)0x40000000)
#define SLOT_SIZE (64 * 1024)
#define SLOT_COUNT 64
#define REGION_SIZE (SLOT_SIZE * (SLOT_COUNT + 1))		/* The first slot holds the header. */

typedef struct {
	uintptr_t dwData;
	uint32_t cbData;
	void *lpData;
} COPYDATASTRUCT;

static char *region;		/* NULL when the region could not be mapped: nothing is sent then. */
static Display *display;	/* A connection of our own, apart from Mono's. */

__attribute__((constructor))
static void map_region(void)
{
	int fd = open(REGION_FILE, O_RDWR | O_CREAT, 0666);
	if (fd < 0)
		return;
	if (lseek(fd, 0, SEEK_END) < REGION_SIZE)
		ftruncate(fd, REGION_SIZE);
	void *at = mmap(REGION_ADDRESS, REGION_SIZE, PROT_READ | PROT_WRITE,
		MAP_SHARED | MAP_FIXED_NOREPLACE, fd, 0);
	close(fd);
	if (at == REGION_ADDRESS)
		region = at;
}

/* A message to a window that is gone is dropped, as Windows drops it, instead of letting
 * Xlib's default handler end the process. */
static int ignore_error(Display *d, XErrorEvent *e)
{
	(void)d;
	(void)e;
	return 0;
}

intptr_t SendMessageW(uintptr_t hwnd, uint32_t msg, uintptr_t wParam, COPYDATASTRUCT *lParam)
{
	if (msg != WM_COPYDATA || region == NULL || lParam == NULL)
		return 0;
	if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
		return 0;

	/* Take the next slot; a message longer than a slot is cut to it. */
	uint32_t n = __atomic_fetch_add((uint32_t *)region, 1, __ATOMIC_SEQ_CST);
	char *slot = region + SLOT_SIZE * (1 + n % SLOT_COUNT);
	COPYDATASTRUCT *copy = (COPYDATASTRUCT *)slot;
	uint32_t size = lParam->cbData;
	if (size > SLOT_SIZE - sizeof *copy)
		size = SLOT_SIZE - sizeof *copy;
	copy->dwData = lParam->dwData;
	copy->cbData = size;
	copy->lpData = slot + sizeof *copy;
	if (size > 0)
		memcpy(copy->lpData, lParam->lpData, size);

	XEvent event;
	memset(&event, 0, sizeof event);
	event.xclient.type = ClientMessage;
	event.xclient.window = hwnd;
	event.xclient.message_type = XInternAtom(display, "_SWF_PostMessageAtom", False);
	event.xclient.format = 32;
	event.xclient.data.l[0] = hwnd;
	event.xclient.data.l[1] = WM_COPYDATA;
	event.xclient.data.l[2] = wParam;
	event.xclient.data.l[3] = (uintptr_t)copy;
	int (*old)(Display *, XErrorEvent *) = XSetErrorHandler(ignore_error);
	XSendEvent(display, hwnd, False, 0, &event);
	XSync(display, False);
	XSetErrorHandler(old);
	return 0;
}
