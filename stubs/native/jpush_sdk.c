/*
 * Stand-in for the push-notification SDK jpush-sdk-win.dll, which can't be had. It keeps what
 * the calls imply: the app key, app name and work folder given to init, the connect addresses,
 * the alias and tags, and the two callbacks. The registration id is made from a hash of the app
 * key, app name and work folder, so one install keeps one id. setAlias/setTags/setAliasAndTags
 * report their result to the tag/alias callback as {int ErrCode; int Seq}. runLoop connects to
 * the last address added and hands every line the server sends to the message callback; it
 * returns when the server closes (0) or when it can't connect (-1).
 * Text arrives as byte arrays and is read up to the first zero byte (at most 255 bytes).
 *
 * Built by Directory.Build.targets as libjpush_sdk.so, mapped for Mono by TELNERIO.Jpush.dll.config.
 */
#include <netdb.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))

typedef int (*data_cb)(const unsigned char *data, int size);

static char g_appkey[256], g_appname[256], g_workdir[256], g_host[256], g_alias[256], g_tags[256];
static int g_port, g_initialized, g_seq;
static data_cb g_msg_cb, g_tag_alias_cb;

static void take(char *dst, const unsigned char *src)
{
    size_t n = src ? strnlen((const char *)src, 255) : 0;
    memcpy(dst, src, n);
    dst[n] = 0;
}

static int report(void)
{
    int result[2] = { 0, ++g_seq };
    if (g_tag_alias_cb) g_tag_alias_cb((const unsigned char *)result, sizeof result);
    return 0;
}

API int init(const unsigned char *appkey, const unsigned char *appname, const unsigned char *workdir)
{
    take(g_appkey, appkey);
    take(g_appname, appname);
    take(g_workdir, workdir);
    g_initialized = 1;
    return 0;
}

API void addConnectAddress(const unsigned char *host, int port)
{
    take(g_host, host);
    g_port = port;
}

API int getRegistrationID(unsigned char *regid)
{
    if (!g_initialized) return -1;
    unsigned long long h = 1469598103934665603ULL;   /* FNV-1a */
    const char *parts[] = { g_appkey, g_appname, g_workdir };
    for (int i = 0; i < 3; i++)
        for (const char *p = parts[i]; *p; p++) h = (h ^ (unsigned char)*p) * 1099511628211ULL;
    snprintf((char *)regid, 17, "%016llx", h);
    return 0;
}

API int setAlias(const unsigned char *alias)
{
    if (!g_initialized) return -1;
    take(g_alias, alias);
    return report();
}

API int setTags(const unsigned char *tags)
{
    if (!g_initialized) return -1;
    take(g_tags, tags);
    return report();
}

API int setAliasAndTags(const unsigned char *alias, const unsigned char *tags)
{
    if (!g_initialized) return -1;
    take(g_alias, alias);
    take(g_tags, tags);
    return report();
}

API int setTagAliasCallback(data_cb f) { g_tag_alias_cb = f; return 0; }
API int setMsgCallback(data_cb f) { g_msg_cb = f; return 0; }

API int runLoop(void)
{
    struct addrinfo hints = { 0 }, *res;
    char port[16], buf[65536];
    int fd = -1, len = 0, n;
    if (!g_initialized || !g_host[0]) return -1;
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    snprintf(port, sizeof port, "%d", g_port);
    if (getaddrinfo(g_host, port, &hints, &res)) return -1;
    for (struct addrinfo *a = res; a && fd < 0; a = a->ai_next) {
        fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (fd >= 0 && connect(fd, a->ai_addr, a->ai_addrlen)) { close(fd); fd = -1; }
    }
    freeaddrinfo(res);
    if (fd < 0) return -1;
    while ((n = read(fd, buf + len, sizeof buf - 1 - len)) > 0) {
        len += n;
        char *start = buf, *nl;
        while ((nl = memchr(start, '\n', buf + len - start))) {
            if (nl > start && g_msg_cb) g_msg_cb((const unsigned char *)start, (int)(nl - start));
            start = nl + 1;
        }
        len -= start - buf;
        memmove(buf, start, len);
        if (len == (int)sizeof buf - 1) len = 0;   /* a line too long for the buffer is dropped */
    }
    close(fd);
    return 0;
}
