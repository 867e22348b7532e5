/* Stand-in for Windows' kernel32.dll: the serial-port calls JaltaRia makes, done on a Unix tty.
 * CreateFile("\\.\COM3") opens $COMPORT_DIR/COM3 (default /dev). A pseudo-terminal has no modem
 * lines: there GetCommModemStatus reads the words CTS DSR RING CD from $COMPORT_DIR/COM3.lines.
 * Returns and errors as Win32's: a BOOL, or -1 for a handle that could not be had, with errno
 * where Win32 would set its last error. */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>
#include <sys/ioctl.h>

typedef unsigned int DWORD;
typedef unsigned short WORD;
typedef unsigned char BYTE;
typedef int BOOL;

typedef struct { DWORD Flags, cbInQue, cbOutQue; } COMSTAT;
typedef struct {
    DWORD DCBlength, BaudRate, Flags;
    WORD wReserved, XonLim, XoffLim;
    BYTE ByteSize, Parity, StopBits, XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
    WORD wReserved1;
} DCB;
typedef struct {
    DWORD ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant;
    DWORD WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant;
} COMMTIMEOUTS;

#define MAX_HANDLES 1024
/* For each open handle, the file its modem lines are read from when the tty has none. */
static char *lines_file[MAX_HANDLES];

int CreateFile(const char *name, DWORD access, DWORD share, void *security, DWORD disposition,
               DWORD flags, int template_file)
{
    const char *dir = getenv("COMPORT_DIR");
    char path[4096];
    int fd, mode = (access & 0x80000000u) ? ((access & 0x40000000u) ? O_RDWR : O_RDONLY) : O_WRONLY;

    if (strncmp(name, "\\\\.\\", 4) == 0)
        name += 4;
    snprintf(path, sizeof path, "%s/%s", dir ? dir : "/dev", name);
    /* Opened without waiting for carrier, then blocking again: SetCommTimeouts decides how reads wait. */
    fd = open(path, mode | O_NOCTTY | O_NONBLOCK);
    if (fd < 0)
        return -1;
    fcntl(fd, F_SETFL, 0);
    if (fd < MAX_HANDLES) {
        free(lines_file[fd]);
        lines_file[fd] = malloc(strlen(path) + 7);
        if (lines_file[fd])
            sprintf(lines_file[fd], "%s.lines", path);
    }
    return fd;
}

BOOL CloseHandle(int fd)
{
    if (fd >= 0 && fd < MAX_HANDLES) {
        free(lines_file[fd]);
        lines_file[fd] = NULL;
    }
    return close(fd) == 0;
}

BOOL ReadFile(int fd, void *buffer, DWORD count, DWORD *read_count, void *overlapped)
{
    ssize_t n = read(fd, buffer, count);

    *read_count = n > 0 ? (DWORD)n : 0;
    return n >= 0;
}

BOOL WriteFile(int fd, const void *buffer, DWORD count, DWORD *written, void *overlapped)
{
    ssize_t n = 0;

    *written = 0;
    while (*written < count && (n = write(fd, (const char *)buffer + *written, count - *written)) > 0)
        *written += n;
    return n >= 0;
}

BOOL ClearCommError(int fd, DWORD *errors, COMSTAT *stat)
{
    int in_queue, out_queue = 0;

    if (ioctl(fd, FIONREAD, &in_queue) < 0)
        return 0;
    ioctl(fd, TIOCOUTQ, &out_queue);
    *errors = 0;
    stat->Flags = 0;
    stat->cbInQue = in_queue;
    stat->cbOutQue = out_queue;
    return 1;
}

/* PURGE_TXCLEAR (4) and PURGE_RXCLEAR (8) flush; the abort flags have no pending I/O to end here. */
BOOL PurgeComm(int fd, DWORD flags)
{
    if (fd == 0)  /* No handle, as Win32's NULL: not standard input. */
        return 0;
    if ((flags & 0x0C) == 0)
        return fcntl(fd, F_GETFD) != -1;
    return tcflush(fd, (flags & 0x0C) == 0x0C ? TCIOFLUSH : (flags & 8) ? TCIFLUSH : TCOFLUSH) == 0;
}

BOOL SetCommState(int fd, const DCB *dcb)
{
    static const struct { DWORD rate; speed_t speed; } speeds[] = {
        {110, B110}, {300, B300}, {600, B600}, {1200, B1200}, {2400, B2400}, {4800, B4800},
        {9600, B9600}, {19200, B19200}, {38400, B38400}, {57600, B57600}, {115200, B115200}};
    /* NOPARITY, ODDPARITY, EVENPARITY, MARKPARITY, SPACEPARITY */
    static const tcflag_t parity[] = {0, PARENB | PARODD, PARENB, PARENB | CMSPAR | PARODD, PARENB | CMSPAR};
    static const tcflag_t sizes[] = {CS5, CS6, CS7, CS8};
    struct termios t;
    cc_t vmin, vtime;
    size_t i;

    if (tcgetattr(fd, &t) < 0)
        return 0;
    for (i = 0; i < sizeof speeds / sizeof speeds[0] && speeds[i].rate != dcb->BaudRate; i++)
        ;
    if (i == sizeof speeds / sizeof speeds[0] || dcb->ByteSize < 5 || dcb->ByteSize > 8 ||
        dcb->Parity > 4 || dcb->StopBits > 2) {
        errno = EINVAL;
        return 0;
    }
    vmin = t.c_cc[VMIN];
    vtime = t.c_cc[VTIME];
    cfmakeraw(&t);
    t.c_cc[VMIN] = vmin;
    t.c_cc[VTIME] = vtime;
    cfsetspeed(&t, speeds[i].speed);
    t.c_cflag &= ~(CSIZE | PARENB | PARODD | CMSPAR | CSTOPB | CRTSCTS);
    t.c_cflag |= CLOCAL | CREAD | sizes[dcb->ByteSize - 5] | parity[dcb->Parity];
    /* One and a half stop bits: a tty has only one or two. */
    if (dcb->StopBits != 0)
        t.c_cflag |= CSTOPB;
    t.c_iflag &= ~(INPCK | IXON | IXOFF | IXANY);
    if (dcb->Flags & 0x02)                                       /* fParity */
        t.c_iflag |= INPCK;
    if ((dcb->Flags & 0x04) || (dcb->Flags & 0x3000) == 0x2000)  /* fOutxCtsFlow, RTS_CONTROL_HANDSHAKE */
        t.c_cflag |= CRTSCTS;
    if (dcb->Flags & 0x100)                                      /* fOutX */
        t.c_iflag |= IXON;
    if (dcb->Flags & 0x200)                                      /* fInX */
        t.c_iflag |= IXOFF;
    t.c_cc[VSTART] = dcb->XonChar;
    t.c_cc[VSTOP] = dcb->XoffChar;
    return tcsetattr(fd, TCSANOW, &t) == 0;
}

/* MAXDWORD, 0, 0: a read returns at once with what is queued; anything else waits for a byte. */
BOOL SetCommTimeouts(int fd, const COMMTIMEOUTS *timeouts)
{
    struct termios t;
    int at_once = timeouts->ReadIntervalTimeout == 0xFFFFFFFFu &&
                  timeouts->ReadTotalTimeoutMultiplier == 0 && timeouts->ReadTotalTimeoutConstant == 0;

    if (tcgetattr(fd, &t) < 0)
        return 0;
    t.c_cc[VMIN] = at_once ? 0 : 1;
    t.c_cc[VTIME] = 0;
    return tcsetattr(fd, TCSANOW, &t) == 0;
}

/* A tty's queues have sizes of their own: there is nothing to set. */
BOOL SetupComm(int fd, DWORD in_queue, DWORD out_queue)
{
    return isatty(fd);
}

BOOL GetCommModemStatus(int fd, DWORD *status)
{
    char word[8];
    FILE *f;
    int bits;

    if (ioctl(fd, TIOCMGET, &bits) == 0) {
        *status = (bits & TIOCM_CTS ? 0x10 : 0) | (bits & TIOCM_DSR ? 0x20 : 0) |
                  (bits & TIOCM_RNG ? 0x40 : 0) | (bits & TIOCM_CAR ? 0x80 : 0);
        return 1;
    }
    if ((errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= MAX_HANDLES || !lines_file[fd])
        return 0;
    /* No modem lines: the far end raises them in the .lines file; no file, no line raised. */
    *status = 0;
    f = fopen(lines_file[fd], "r");
    if (f) {
        while (fscanf(f, "%7s", word) == 1)
            *status |= !strcmp(word, "CTS") ? 0x10 : !strcmp(word, "DSR") ? 0x20 :
                       !strcmp(word, "RING") ? 0x40 : !strcmp(word, "CD") ? 0x80 : 0;
        fclose(f);
    }
    return 1;
}

void Sleep(DWORD milliseconds)
{
    struct timespec ts = {milliseconds / 1000, (long)(milliseconds % 1000) * 1000000L};

    nanosleep(&ts, NULL);
}
