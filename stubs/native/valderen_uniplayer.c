/*
 * Stand-in for the player library UniPCMediaPlayer.dll that the camera SDK ships with, which
 * can't be had. It draws nothing: it keeps the player state the calls imply (data source,
 * prepared/started/paused/stopped, position, volume, speed, options) and reports it through the
 * caller's event callback (what: 0 error with arg1 = FFmpeg error or -420 for a recording,
 * 1 state changed with arg1 = old and arg2 = new state, 3 seek completed, 4 record start,
 * 5 snapshot, 9 first frame). States: 0 idle, 1 initialized, 2 preparing, 3 prepared, 4 started,
 * 5 paused, 7 stopped.
 * The data source (URL or file) is read with FFmpeg's libraries (media_source.h): prepare opens
 * it and takes its length, the first start reads a frame before the first frame event, a
 * snapshot writes the frame at the position as an image (format by extension), a recording the
 * source's video from UMPStartRecord to UMPStopRecord. When the source can't be read or there is
 * none, or a file can't be written, an error event comes instead.
 * Players run in the calling process, so the "child processes" are slots counted here and every
 * child pid is the caller's own pid. Only the entry points the TalraLio wrapper methods call are
 * here.
 *
 * Built by Directory.Build.targets as libvalderen_uniplayer.so, mapped for Mono by TalraLio.dll.config.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include "media_source.h"

#define API __attribute__((visibility("default")))
#define MAX_CHILDREN 8

typedef void (*log_cb)(int level, const char *msg);
typedef void (*terminated_cb)(long long pid, int reason);
typedef void (*event_cb)(void *p, void *ud, int what, long long a1, long long a2, const char *s1, const char *s2, void *extra);

enum { ST_IDLE, ST_INITIALIZED, ST_PREPARING, ST_PREPARED, ST_STARTED, ST_PAUSED, ST_COMPLETED, ST_STOPPED };

typedef struct { char decode[16]; int count; } create_opts;

typedef struct {
    int core, state, rendered, last_err, start_on_prepared, scaling, width, height;
    void *window;
    char url[1024], decode[16], record[512];
    long long pos_ms, started_at_ms, duration_ms, record_from;
    float volume, speed;
    event_cb event; void *event_data;
} player;

static int g_children;
static log_cb g_log;
static terminated_cb g_terminated;   /* kept; a child of the stand-in never ends on its own */

static void say(const char *fmt, const char *arg)
{
    char line[1200];
    if (!g_log) return;
    snprintf(line, sizeof line, fmt, arg);
    g_log(32, line);
}

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

static void emit(player *p, int what, long long a1, long long a2, const char *s1)
{
    if (p->event)
        p->event(p, p->event_data, what, a1, a2, s1, NULL, NULL);
}

static void set_state(player *p, int state)
{
    if (p->state == ST_STARTED) p->pos_ms += now_ms() - p->started_at_ms;
    if (state == ST_STARTED) p->started_at_ms = now_ms();
    int old = p->state;
    p->state = state;
    emit(p, 1, old, state, p->url);
}

static int refuse(player *p) { p->last_err = -1; return -1; }

static int fail(player *p, int err, const char *s1)
{
    emit(p, 0, err, 0, s1);
    return p->last_err = err;
}

/* ---- process pool ---- */

API long long UMPGetCurrentProcess(void) { return getpid(); }
API int UMPGetChildProcessCount(void) { return g_children; }
API int UMPGetMaxChildProcessCount(void) { return MAX_CHILDREN; }
API int UMPAddChildProcess(int count)
{
    int added = 0;
    while (added < count && g_children < MAX_CHILDREN) { g_children++; added++; }
    say("child process slots: %s", added ? "added" : "full");
    return added;
}
API int UMPListChildProcesses(long long *pids, int size)
{
    int n = 0;
    for (; n < g_children && n < size; n++) pids[n] = getpid();
    return n;
}
API void UMPSetLogCallback(log_cb cb) { g_log = cb; }
API void UMPAddChildTerminatedCallback(terminated_cb cb) { g_terminated = cb; }

/* ---- create options ---- */

API create_opts *UMPAllocCreateOptions(void) { return calloc(1, sizeof(create_opts)); }
API int UMPAddCreateOpt(create_opts *o, const char *key, const char *value)
{
    if (!o || !key || !value) return -1;
    if (!strcmp(key, "fp/create/decode_type")) snprintf(o->decode, sizeof o->decode, "%s", value);
    o->count++;
    return 0;
}
API void *UMPReleaseCreateOptions(create_opts *o) { free(o); return NULL; }

/* ---- player ---- */

API player *UMPCreatePlayer(int core, long long *affinity_pid, create_opts *o)
{
    player *p = calloc(1, sizeof *p);
    p->core = core; p->volume = 1.0f; p->speed = 1.0f;
    if (o) memcpy(p->decode, o->decode, sizeof p->decode);
    say("player created, decode %s", p->decode[0] ? p->decode : "default");
    return p;
}
API void UMPReleasePlayer(player *p) { say("player released%s", ""); free(p); }
API int UMPGetPlayerCore(player *p) { return p->core; }
API void UMPSetRenderTarget(player *p, void *window) { p->window = window; }
API void UMPSetWindowSize(player *p, int width, int height) { p->width = width; p->height = height; }
API int UMPSetDataSource(player *p, const char *url)
{
    if (!url || (p->state != ST_IDLE && p->state != ST_STOPPED)) return refuse(p);
    snprintf(p->url, sizeof p->url, "%s", url);
    set_state(p, ST_INITIALIZED);
    return 0;
}
API void UMPSetOption(player *p, const char *key, const char *value) { }
API void UMPSetIntOption(player *p, const char *key, long long value)
{
    if (key && !strcmp(key, "fp/player/start-on-prepared")) p->start_on_prepared = value != 0;
}
API int UMPSetScalingMode(player *p, int mode) { p->scaling = mode; return 0; }
API float UMPGetFloatProperty(player *p, int property, float dflt)
{
    if (property == 10003) return p->speed;      /* PLAYBACK_RATE */
    if (property == 10006) return p->volume;     /* PLAYBACK_VOLUME */
    return dflt;
}
API long long UMPGetLongProperty(player *p, int property, long long dflt) { return dflt; }

API int UMPStart(player *p)
{
    if (p->state != ST_PREPARED && p->state != ST_PAUSED && p->state != ST_COMPLETED) return refuse(p);
    int ret = p->rendered ? 0 : frame_at(p->url, p->pos_ms, NULL);
    if (ret < 0) return fail(p, ret, p->url);
    set_state(p, ST_STARTED);
    if (!p->rendered++) emit(p, 9, 0, 0, p->url);
    return 0;
}
API int UMPPrepareAsync(player *p)
{
    if (p->state != ST_INITIALIZED && p->state != ST_STOPPED) return refuse(p);
    AVFormatContext *fmt;
    set_state(p, ST_PREPARING);
    int ret = open_source(p->url, &fmt);
    if (ret < 0) return fail(p, ret, p->url);
    p->duration_ms = fmt->duration == AV_NOPTS_VALUE ? 0 : fmt->duration / 1000;
    avformat_close_input(&fmt);
    set_state(p, ST_PREPARED);
    return p->start_on_prepared ? UMPStart(p) : 0;
}
API int UMPPause(player *p)
{
    if (p->state != ST_STARTED) return refuse(p);
    set_state(p, ST_PAUSED);
    return 0;
}
API int UMPStop(player *p)
{
    if (p->state == ST_IDLE || p->state == ST_INITIALIZED) return refuse(p);
    set_state(p, ST_STOPPED);
    return 0;
}
API int UMPReset(player *p)
{
    p->url[0] = 0; p->pos_ms = 0; p->rendered = 0; p->duration_ms = 0;
    set_state(p, ST_IDLE);
    return 0;
}
API int UMPSeekTo(player *p, long long msec)
{
    if (p->state < ST_PREPARED || p->state == ST_STOPPED) return refuse(p);
    p->pos_ms = msec;
    if (p->state == ST_STARTED) p->started_at_ms = now_ms();
    emit(p, 3, msec, 0, p->url);
    return 0;
}
API void UMPSetVolume(player *p, float volume) { p->volume = volume; }
API float UMPGetVolume(player *p) { return p->volume; }
API void UMPSetSpeed(player *p, float speed) { p->speed = speed; }
API int UMPGetState(player *p) { return p->state; }
API int UMPIsPlaying(player *p) { return p->state == ST_STARTED; }
API long long UMPGetCurrentPosition(player *p)
{
    return p->pos_ms + (p->state == ST_STARTED ? now_ms() - p->started_at_ms : 0);
}
API long long UMPGetDuration(player *p) { return p->duration_ms; }   /* read at prepare */
API int UMPTakeSnapshot(player *p, const char *name)
{
    if ((p->state != ST_STARTED && p->state != ST_PAUSED) || !name) return fail(p, AVERROR_STREAM_NOT_FOUND, name);
    int ret = frame_at(p->url, UMPGetCurrentPosition(p), name);
    if (ret < 0) return fail(p, ret, name);
    emit(p, 5, 0, 0, name);
    return 0;
}
API int UMPStartRecord(player *p, const char *file)
{
    if ((p->state != ST_STARTED && p->state != ST_PAUSED) || !file) return fail(p, RECORD_ERROR, file);
    snprintf(p->record, sizeof p->record, "%s", file);
    p->record_from = UMPGetCurrentPosition(p);
    emit(p, 4, 0, 0, p->record);
    return 0;
}
API int UMPStopRecord(player *p)
{
    int ret = p->record[0] && copy_video(p->url, p->record_from, UMPGetCurrentPosition(p), p->record) < 0
        ? fail(p, RECORD_ERROR, p->record) : 0;
    p->record[0] = 0;
    return ret;
}
API int UMPStepPlay(player *p)
{
    if (p->state != ST_STARTED && p->state != ST_PAUSED) return refuse(p);
    p->pos_ms += 40;            /* one frame at 25 fps */
    if (p->state == ST_PAUSED) set_state(p, ST_STARTED);
    return 0;
}
API void UMPSetEventCallback(player *p, void *ud, event_cb cb) { p->event = cb; p->event_data = ud; }
API int UMPGetLastErr(player *p) { return p->last_err; }
API long long UMPGetChildPid(player *p) { return getpid(); }
