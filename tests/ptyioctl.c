/* Test helper, preloaded into the tests' mono: Debian's Mono 6.8 opens a serial port only when TIOCMGET
 * works or fails with EINVAL, and on a pseudo-tty Linux 5.13 and later fail it with ENOTTY, so the socat
 * pty that stands for the barcode reader would not open. Here a pty answers TIOCMGET with no modem lines
 * set, as later Mono takes it. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && request == TIOCMGET) {
        *(int *)arg = 0;
        return 0;
    }
    return result;
}
