/*
 * Stand-in for ECVLogEx.dll, the native library of the Synway call recorder that
 * Obtelix.CallCenter.Synway.AudioFileServer calls to fetch recordings. The recorder's file protocol
 * belongs to its maker and is not known here, so this library keeps the settings it is given,
 * checks the free disk space asked for at init, and copies no file: every copy or path lookup
 * answers failure (0), as the real library does when the recorder cannot be reached.
 * Built by ECVLogEx.targets into libECVLogEx.so beside the assemblies.
 */
#include <string.h>
#include <sys/statvfs.h>

static char host[256];
static int host_port;
static int initialised;

void rdmSetHostAndPort(const char *ip, int port)
{
    strncpy(host, ip ? ip : "", sizeof(host) - 1);
    host[sizeof(host) - 1] = '\0';
    host_port = port;
}

/* 1 when at least min_disk_space MB are free where recordings would be written, else 0. */
int rdmInit(const char *root, int min_disk_space, int max_channel)
{
    struct statvfs fs;
    (void)root;
    (void)max_channel;
    if (statvfs(".", &fs) != 0)
    {
        return 0;
    }
    initialised = (unsigned long long)fs.f_bavail * fs.f_frsize / (1024 * 1024) >= (unsigned long long)(min_disk_space < 0 ? 0 : min_disk_space);
    return initialised;
}

void rdmUnInit(void)
{
    initialised = 0;
}

void rdmClose(void)
{
}

/* No recording can be fetched without the recorder's protocol: 0. */
int rdmCopyServerFile(const char *record_id, char *path)
{
    (void)record_id;
    (void)path;
    return 0;
}

/* No recording path is known without the recorder: 0, and an empty path. */
int rdmGetPathEx(int port, const char *record_id, char *path, int buffer_size)
{
    (void)port;
    (void)record_id;
    if (path != 0 && buffer_size > 0)
    {
        path[0] = '\0';
    }
    return 0;
}
