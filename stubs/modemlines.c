/* Part of the stand-in for the vibration device (stubs/device.py), not of the program: a
 * pseudo-terminal has no modem lines, so the ioctl calls TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC
 * fail there with ENOTTY. Put into LD_PRELOAD, this answers success for just those requests when
 * the real call fails so (TIOCMGET reporting no line set); every other call is left as it was. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
