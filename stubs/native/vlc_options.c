/* Mono-side adapter for TELNERIO.VLC (not a stand-in: the player is Debian's real libvlc).
 * The players start libVLC with options of the Windows build of libVLC: --high-priority is
 * defined only in Windows builds, and --rtsp-tcp belongs to the live555 module, which Debian
 * builds without (--disable-live555). Debian's libvlc_new refuses to start on an option it does
 * not know, so TELNERIO.VLC.dll.config maps libvlc_new to the entry below: it leaves out those
 * Windows-only options and hands every other argument, in order, to libvlc.so.5's libvlc_new.
 * Built by Directory.Build.targets as libvlc_options.so. */
#include <dlfcn.h>
#include <stddef.h>
#include <string.h>

typedef void *(*libvlc_new_fn)(int argc, const char *const *argv);

static const char *const windows_only[] = { "--high-priority", "--rtsp-tcp" };

static int is_windows_only(const char *arg)
{
    size_t i;
    for (i = 0; i < sizeof windows_only / sizeof windows_only[0]; i++)
        if (arg && strcmp(arg, windows_only[i]) == 0)
            return 1;
    return 0;
}

__attribute__((visibility("default")))
void *vlc_options_libvlc_new(int argc, const char *const *argv)
{
    static libvlc_new_fn real;
    const char *kept[argc > 0 ? argc : 1];
    int i, n = 0;

    if (!real) {
        void *lib = dlopen("libvlc.so.5", RTLD_NOW | RTLD_GLOBAL);
        if (!lib)
            return NULL;
        real = (libvlc_new_fn)dlsym(lib, "libvlc_new");
        if (!real)
            return NULL;
    }
    for (i = 0; i < argc; i++)
        if (!is_windows_only(argv[i]))
            kept[n++] = argv[i];
    return real(n, kept);
}
