/*
 * Stand-in for the camera device SDK libValdeRen-pc-wrapper (and, built from kjuni_wrapper.c,
 * its older name libKJuni-pc-wrapper), which can't be had. It holds no network code: it keeps
 * the state the calls imply (an initialised SDK, handles for live streams, PTZ controls, SD cards
 * and voice talks, started/paused/stopped players, recorded PTZ commands and presets) and calls
 * the caller's delegate and event callback with the caller's own data. Pictures come from a
 * recording, read with FFmpeg's libraries (media_source.h).
 *
 * Protocol kept from the callers: a start asks the user delegate for sign-in data with
 * what = -3 (requesting) and arg = 1 (require signal server) or 100001 (websocket mode, 8);
 * an empty answer fails the request (event what = -1, arg1 = 401). Events: -2 request
 * succeeded, -4 idle, 0 player error (arg1 = FFmpeg-style code), 1 state changed (arg1 = old,
 * arg2 = new state), 3 seek completed, 4 record start, 5 snapshot, 9 first frame.
 * Player states: 0 idle, 3 prepared, 4 started, 5 paused, 7 stopped.
 *
 * The device's SD card is the folder $SDCARD_STUB_DIR/<deviceUid>/ holding recordings named
 * <yyyyMMddHHmmss>_<seconds>.<ext>; its live source is the recording live.<ext> there. A live
 * stream or SD-card playback starts (first frame event) once a frame of its source is read, else
 * reports event 0 with the FFmpeg error. A snapshot writes the frame at the player's position as
 * an image (format by extension), a recording the source's video from start_record to
 * stop_record; with no source or when writing fails, event 0 comes instead (arg1 = the FFmpeg
 * error for a snapshot, -420 for a recording). Strings returned to the caller stay owned by the
 * handle.
 *
 * Built by Directory.Build.targets as libvalderen_wrapper.so, mapped for Mono by TalraLio.dll.config.
 */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "media_source.h"

#ifdef KJUNI
#define FN(name) KJuni_##name
#else
#define FN(name) ValdeRen_##name
#endif
#define API __attribute__((visibility("default")))

typedef void (*event_cb)(void *h, void *ud, int what, long long a1, long long a2, const char *s1, const char *s2);
typedef char *(*user_cb)(void *h, void *ud, int what, int arg, const char *s);

enum { ST_IDLE = 0, ST_PREPARED = 3, ST_STARTED = 4, ST_PAUSED = 5, ST_STOPPED = 7 };

typedef struct {
    int defaultNum, maxNum, perNum;
    const char *logPath;
} sdk_config;

typedef struct handle {
    char uid[128];
    int mode, decode, definition, scaling, width, height;
    void *window;
    user_cb user; void *user_data;
    event_cb event; void *event_data;
    int state;
    long long pos_ms, started_at_ms;
    float volume, speed;
    char session[512];          /* sign-in answer of the user delegate */
    char record[512];           /* recording file now played from the SD card */
    long long record_start;     /* its start, seconds since the epoch (UTC) */
    int record_seconds;
    char record_path[512];
    long long record_from;      /* player position when the recording started, ms */
    char source[1200];          /* file the picture comes from: live.<ext> or the SD-card recording */
    int ptz_control, ptz_speed, ptz_step, ptz_count;
    char presets[16][64];
    int voice_device;
    char *reply;                /* last string handed back to the caller */
} handle;

static char g_log_path[512];   /* from Init; the SDK logs its sessions there */

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

static void sdk_log(handle *h, const char *what)
{
    char path[600];
    if (!g_log_path[0]) return;
#ifdef KJUNI
    snprintf(path, sizeof path, "%s/KJuni.log", g_log_path);
#else
    snprintf(path, sizeof path, "%s/ValdeRen.log", g_log_path);
#endif
    FILE *f = fopen(path, "a");
    if (!f) return;
    fprintf(f, "%s %s\n", h->uid, what);
    fclose(f);
}

static void emit(handle *h, int what, long long a1, long long a2, const char *s1, const char *s2)
{
    if (h->event)
        h->event(h, h->event_data, what, a1, a2, s1, s2);
}

static void set_state(handle *h, int state)
{
    if (h->state == ST_STARTED)
        h->pos_ms += now_ms() - h->started_at_ms;
    if (state == ST_STARTED)
        h->started_at_ms = now_ms();
    int old = h->state;
    h->state = state;
    emit(h, 1, old, state, h->uid, NULL);
}

/* Asks the caller for sign-in data; returns 0 and emits the failure when none comes. */
static int sign_in(handle *h)
{
    h->session[0] = 0;
    if (h->user) {
        char *answer = h->user(h, h->user_data, -3, h->mode == 8 ? 100001 : 1, h->uid);
        if (answer) {
            snprintf(h->session, sizeof h->session, "%s", answer);
            free(answer);       /* marshalled return strings belong to the callee */
        }
    }
    if (!h->session[0]) {
        emit(h, -1, 401, 0, h->uid, NULL);
        return 0;
    }
    return 1;
}

static const char *reply(handle *h, char *text)
{
    free(h->reply);
    h->reply = text;
    return text;
}

static handle *create(const char *uid, int mode, void *window, int decode)
{
    handle *h = calloc(1, sizeof *h);
    snprintf(h->uid, sizeof h->uid, "%s", uid ? uid : "");
    h->mode = mode; h->window = window; h->decode = decode;
    h->volume = 1.0f; h->speed = 1.0f; h->voice_device = -1;
    return h;
}

static void destroy(handle *h)
{
    if (!h) return;
    free(h->reply);
    free(h);
}

/* ---- SD card: recordings in $SDCARD_STUB_DIR/<uid>/ ---- */

static int card_dir(handle *h, char *out, size_t n)
{
    const char *root = getenv("SDCARD_STUB_DIR");
    snprintf(out, n, "%s/%s", root ? root : "sdcard", h->uid);
    DIR *d = opendir(out);
    if (!d) return 0;
    closedir(d);
    return 1;
}

static int parse_name(const char *name, struct tm *tm, int *seconds)
{
    memset(tm, 0, sizeof *tm);
    if (sscanf(name, "%4d%2d%2d%2d%2d%2d_%d", &tm->tm_year, &tm->tm_mon, &tm->tm_mday,
               &tm->tm_hour, &tm->tm_min, &tm->tm_sec, seconds) != 7)
        return 0;
    tm->tm_year -= 1900; tm->tm_mon -= 1;
    return 1;
}

static int parse_time(const char *text, struct tm *tm)
{
    memset(tm, 0, sizeof *tm);
    if (!text || sscanf(text, "%d-%d-%d %d:%d:%d", &tm->tm_year, &tm->tm_mon, &tm->tm_mday,
                        &tm->tm_hour, &tm->tm_min, &tm->tm_sec) < 3)
        return 0;
    tm->tm_year -= 1900; tm->tm_mon -= 1;
    return 1;
}

static int by_name(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

/* Sorted names of the recordings on the card; NULL when the device has no card. */
static char **list_records(handle *h, int *count)
{
    char dir[600];
    *count = 0;
    if (!card_dir(h, dir, sizeof dir)) return NULL;
    DIR *d = opendir(dir);
    char **names = NULL;
    struct dirent *e;
    struct tm tm; int secs;
    while ((e = readdir(d)))
        if (parse_name(e->d_name, &tm, &secs)) {
            names = realloc(names, (*count + 1) * sizeof *names);
            names[(*count)++] = strdup(e->d_name);
        }
    closedir(d);
    if (*count) qsort(names, *count, sizeof *names, by_name);
    return names ? names : calloc(1, sizeof *names);
}

static void free_list(char **names, int count)
{
    for (int i = 0; i < count; i++) free(names[i]);
    free(names);
}

/* Finds the recording that holds the given "yyyy-MM-dd HH:mm:ss"; sets offset in seconds. */
static int find_record(handle *h, const char *when, char *name, size_t n, long long *start, int *secs, long long *offset)
{
    struct tm want, tm;
    if (!parse_time(when, &want)) return 0;
    long long t = timegm(&want);
    int count, found = 0;
    char **names = list_records(h, &count);
    for (int i = 0; i < count && !found; i++)
        if (parse_name(names[i], &tm, secs) && t >= timegm(&tm) && t < timegm(&tm) + *secs) {
            snprintf(name, n, "%s", names[i]);
            *start = timegm(&tm);
            *offset = t - *start;
            found = 1;
        }
    if (names) free_list(names, count);
    return found;
}

/* JSON list of the recordings whose name starts with the given digits, at most limit. */
static const char *record_list(handle *h, const char *date, unsigned limit)
{
    char digits[16] = "", *out;
    size_t k = 0, size = 64;
    for (const char *p = date ? date : ""; *p && k < sizeof digits - 1; p++)
        if (*p >= '0' && *p <= '9') digits[k++] = *p;
    digits[k] = 0;
    int count;
    char **names = list_records(h, &count);
    if (!names) return reply(h, strdup("{\"code\":\"404\",\"msg\":\"no sd card\",\"data\":[]}"));
    out = malloc(size + count * 256);
    size_t len = sprintf(out, "{\"code\":\"0\",\"msg\":\"success\",\"data\":[");
    unsigned listed = 0;
    for (int i = 0; i < count && listed < limit; i++) {
        struct tm tm; int secs;
        if (strncmp(names[i], digits, k) || !parse_name(names[i], &tm, &secs)) continue;
        char when[32];
        strftime(when, sizeof when, "%Y-%m-%d %H:%M:%S", &tm);
        len += sprintf(out + len, "%s{\"file_id\":\"%.100s\",\"src_time\":\"%s\",\"duration\":\"%d\"}",
                       listed++ ? "," : "", names[i], when, secs);
    }
    strcpy(out + len, "]}");
    free_list(names, count);
    return reply(h, out);
}

/* ---- SDK ---- */

API void FN(Init)(sdk_config *config)
{
    snprintf(g_log_path, sizeof g_log_path, "%s", config->logPath ? config->logPath : "");
}

/* ---- settings shared by the live stream and the SD card (the module argument is not needed:
 * the handle knows what it is) ---- */

API void FN(set_scaling_mode)(handle *h, int mode, int module) { h->scaling = mode; }
API long long FN(get_current_position)(handle *h, int module);
API void FN(start_record)(handle *h, const char *path, int module)
{
    if (!h->source[0] || !path) { emit(h, 0, RECORD_ERROR, 0, h->uid, path); return; }
    snprintf(h->record_path, sizeof h->record_path, "%s", path);
    h->record_from = FN(get_current_position)(h, module);
    emit(h, 4, 0, 0, h->record_path, NULL);
}
API void FN(stop_record)(handle *h, int module)
{
    if (h->record_path[0] && copy_video(h->source, h->record_from, FN(get_current_position)(h, module), h->record_path) < 0)
        emit(h, 0, RECORD_ERROR, 0, h->uid, h->record_path);
    h->record_path[0] = 0;
}
API void FN(take_snapshot)(handle *h, const char *path, int module)
{
    int ret = !h->source[0] || !path ? AVERROR_STREAM_NOT_FOUND : frame_at(h->source, FN(get_current_position)(h, module), path);
    if (ret < 0) emit(h, 0, ret, 0, h->uid, path);
    else emit(h, 5, 0, 0, path, NULL);
}
API void FN(set_volume)(handle *h, float volume, int module) { h->volume = volume; }
API float FN(get_volume)(handle *h, int module) { return h->volume; }
API int FN(get_player_states)(handle *h, int module) { return h->state; }
API int FN(set_window_size)(handle *h, int width, int height, int module) { h->width = width; h->height = height; return 0; }
API int FN(set_speed)(handle *h, float speed, int module) { h->speed = speed; return 0; }
API int FN(isplaying)(handle *h, int module) { return h->state == ST_STARTED; }
API long long FN(get_current_position)(handle *h, int module)
{
    return h->pos_ms + (h->state == ST_STARTED ? now_ms() - h->started_at_ms : 0);
}
API int FN(start)(handle *h, int module)
{
    if (h->state != ST_PAUSED && h->state != ST_PREPARED) return -1;
    set_state(h, ST_STARTED);
    return 0;
}
API int FN(step_play)(handle *h, int module)
{
    if (h->state != ST_STARTED && h->state != ST_PAUSED) return -1;
    h->pos_ms += 40;            /* one frame at 25 fps */
    if (h->state == ST_PAUSED) set_state(h, ST_STARTED);
    return 0;
}

/* Takes path as the handle's source once a frame of it at ms has been read; else reports the
 * error (no path: not found). */
static int take_source(handle *h, const char *path, long long ms)
{
    int ret = path ? frame_at(path, ms, NULL) : AVERROR_HTTP_NOT_FOUND;
    if (ret < 0) { emit(h, 0, ret, 0, h->uid, path); return 0; }
    snprintf(h->source, sizeof h->source, "%s", path);
    return 1;
}

/* ---- live stream: the recording live.<ext> in the device's folder ---- */

static const char *live_source(handle *h, char *out, size_t n)
{
    char dir[600];
    const char *found = NULL;
    if (!card_dir(h, dir, sizeof dir)) return NULL;
    DIR *d = opendir(dir);
    struct dirent *e;
    while (!found && (e = readdir(d)))
        if (!strncmp(e->d_name, "live.", 5)) {
            snprintf(out, n, "%s/%s", dir, e->d_name);
            found = out;
        }
    closedir(d);
    return found;
}

API handle *FN(create_live_stream)(const char *uid, int mode, void *window, int decode) { return create(uid, mode, window, decode); }
API void FN(live_stream_set_user_delagate)(handle *h, void *ud, user_cb cb) { h->user = cb; h->user_data = ud; }
API void FN(live_stream_set_eventcallback)(handle *h, void *ud, event_cb cb) { h->event = cb; h->event_data = ud; }
API void FN(start_live_stream)(handle *h, int definition)
{
    char path[1200];
    h->definition = definition;
    if (!sign_in(h) || !take_source(h, live_source(h, path, sizeof path), 0)) return;
    h->pos_ms = 0;
    set_state(h, ST_STARTED);
    sdk_log(h, "live stream started");
    emit(h, 9, definition, 0, h->uid, h->session);
}
API void FN(stop_live_stream)(handle *h)
{
    sdk_log(h, "live stream stopped");
    h->source[0] = 0;
    if (h->state != ST_IDLE && h->state != ST_STOPPED) set_state(h, ST_STOPPED);
}
API void FN(destory_live_stream)(handle *h) { destroy(h); }

/* ---- PTZ ---- */

API handle *FN(create_PTZ_control)(const char *uid, int mode) { return create(uid, mode, NULL, 0); }
API void FN(PTZ_control_set_user_delagate)(handle *h, void *ud, user_cb cb) { h->user = cb; h->user_data = ud; }
API void FN(PTZ_control_set_eventcallback)(handle *h, void *ud, event_cb cb) { h->event = cb; h->event_data = ud; }
API void FN(send_PTZ_control_command)(handle *h, int control, int speed, int step)
{
    h->ptz_control = control; h->ptz_speed = speed; h->ptz_step = step; h->ptz_count++;
    emit(h, -2, control, speed, h->uid, NULL);
}
API void FN(preset_position_command)(handle *h, int id, const char *name)
{
    if (id < 0 || id >= 16) { emit(h, -1, id, 0, h->uid, NULL); return; }
    snprintf(h->presets[id], sizeof h->presets[id], "%s", name ? name : "");
    emit(h, -2, id, 0, h->uid, h->presets[id]);
}
API void FN(move_to_preset_pos_command)(handle *h, int id)
{
    if (id < 0 || id >= 16 || !h->presets[id][0]) { emit(h, -1, id, 0, h->uid, NULL); return; }
    emit(h, -2, id, 0, h->uid, h->presets[id]);
}
API void FN(destroy_PTZ_Control)(handle *h) { destroy(h); }

/* ---- SD card ---- */

#ifdef KJUNI
API handle *FN(create_SDCard)(const char *uid, int mode, void *window) { return create(uid, mode, window, 0); }
#else
API handle *FN(create_SDCard)(const char *uid, int mode, void *window, int decode) { return create(uid, mode, window, decode); }
#endif
API void FN(SDCard_set_user_delagate)(handle *h, void *ud, user_cb cb) { h->user = cb; h->user_data = ud; }
API void FN(SDCard_set_eventcallback)(handle *h, void *ud, event_cb cb) { h->event = cb; h->event_data = ud; }

static void play_from(handle *h, const char *begin_time)
{
    char dir[600], path[1200];
    long long offset;
    if (!card_dir(h, dir, sizeof dir)) { emit(h, -1, 404, 0, h->uid, NULL); return; }
    if (!sign_in(h)) return;
    if (!find_record(h, begin_time, h->record, sizeof h->record, &h->record_start, &h->record_seconds, &offset)) {
        emit(h, 0, AVERROR_HTTP_NOT_FOUND, 0, h->uid, begin_time);
        return;
    }
    snprintf(path, sizeof path, "%s/%s", dir, h->record);
    if (!take_source(h, path, offset * 1000)) return;
    h->state = ST_IDLE;
    h->pos_ms = offset * 1000;
    set_state(h, ST_PREPARED);
    set_state(h, ST_STARTED);
    emit(h, 9, 0, 0, h->uid, h->record);
}
API void FN(start_single_SDCard_stream)(handle *h, const char *begin_time) { play_from(h, begin_time); }
API void FN(start_continuous_SDCard_stream)(handle *h, const char *begin_time) { play_from(h, begin_time); }
API void FN(stop_SDCard_stream)(handle *h)
{
    h->record[0] = 0;
    h->source[0] = 0;
    if (h->state != ST_IDLE && h->state != ST_STOPPED) set_state(h, ST_STOPPED);
}
API void FN(send_SDCard_vod_command)(handle *h, int vod, const char *time_pos)
{
    char dir[600];
    long long offset;
    if (vod & 16) {             /* seek */
        if (find_record(h, time_pos, h->record, sizeof h->record, &h->record_start, &h->record_seconds, &offset)) {
            card_dir(h, dir, sizeof dir);
            snprintf(h->source, sizeof h->source, "%s/%s", dir, h->record);
            h->pos_ms = offset * 1000;
            if (h->state == ST_STARTED) h->started_at_ms = now_ms();
            emit(h, 3, h->pos_ms, 0, h->uid, h->record);
        } else {
            emit(h, 0, AVERROR_HTTP_NOT_FOUND, 0, h->uid, time_pos);
        }
    }
    if (vod & 8) {              /* teardown: let go of the recording, decoding goes on */
        h->record[0] = 0;
    }
    if (vod & 2) {              /* replay */
        h->pos_ms = 0;
        if (h->state == ST_STARTED) h->started_at_ms = now_ms();
    }
    if (vod & 1) {
        if (h->state == ST_STARTED) set_state(h, ST_PAUSED);
    } else if (h->state == ST_PAUSED) {
        set_state(h, ST_STARTED);
    }
}
API void FN(destory_SDCard)(handle *h) { destroy(h); }

API const char *FN(request_download_single_SDCard_stream)(handle *h, const char *begin_time)
{
    char name[256], dir[600], *out = malloc(1024);
    long long start, offset;
    int secs;
    if (card_dir(h, dir, sizeof dir) && find_record(h, begin_time, name, sizeof name, &start, &secs, &offset))
        snprintf(out, 1024, "{\"stream\":\"file://%s/%s\"}", dir, name);
    else
        strcpy(out, "{\"stream\":\"\"}");
    return reply(h, out);
}

API const char *FN(request_SDCard_Info)(handle *h)
{
    int count;
    char **names = list_records(h, &count), *out = malloc(128);
    snprintf(out, 128, "{\"code\":\"%s\",\"data\":{\"status\":%d,\"record_count\":%d}}",
             names ? "0" : "404", names ? 1 : 0, count);
    if (names) free_list(names, count);
    return reply(h, out);
}

API void FN(format_SDCard)(handle *h)
{
    int count;
    char dir[600], path[1024];
    char **names = list_records(h, &count);
    if (!names) { emit(h, -1, 404, 0, h->uid, NULL); return; }
    card_dir(h, dir, sizeof dir);
    for (int i = 0; i < count; i++) {
        snprintf(path, sizeof path, "%s/%s", dir, names[i]);
        remove(path);
    }
    free_list(names, count);
    emit(h, -2, 0, 0, h->uid, NULL);
}

/* month "yyyy-MM": the days that have recordings */
API const char *FN(request_SDCard_list)(handle *h, const char *date)
{
    char digits[8] = "";
    size_t k = 0;
    for (const char *p = date ? date : ""; *p && k < 6; p++)
        if (*p >= '0' && *p <= '9') digits[k++] = *p;
    int count;
    char **names = list_records(h, &count);
    if (!names) return reply(h, strdup("{\"code\":\"404\",\"msg\":\"no sd card\",\"data\":[]}"));
    char *out = malloc(64 + count * 16), last[9] = "";
    size_t len = sprintf(out, "{\"code\":\"0\",\"msg\":\"success\",\"data\":[");
    int listed = 0;
    for (int i = 0; i < count; i++) {
        if (strncmp(names[i], digits, k) || !strncmp(names[i], last, 8)) continue;
        memcpy(last, names[i], 8);
        len += sprintf(out + len, "%s\"%.4s-%.2s-%.2s\"", listed++ ? "," : "", last, last + 4, last + 6);
    }
    strcpy(out + len, "]}");
    free_list(names, count);
    return reply(h, out);
}

API const char *FN(request_SDCard_day_list)(handle *h, const char *date) { return record_list(h, date, (unsigned)-1); }
API const char *FN(request_SDCard_video_list)(handle *h, const char *date, unsigned page_size) { return record_list(h, date, page_size); }

/* ---- voice talk ---- */

API handle *FN(create_voice_talk)(const char *uid, int mode) { return create(uid, mode, NULL, 0); }
API void FN(voice_talk_set_user_delagate)(handle *h, void *ud, user_cb cb) { h->user = cb; h->user_data = ud; }
API void FN(voice_talk_set_eventcallback)(handle *h, void *ud, event_cb cb) { h->event = cb; h->event_data = ud; }
API void FN(destroy_voice_talk)(handle *h) { destroy(h); }
API void FN(start_voice_talk)(handle *h)
{
    if (!sign_in(h)) return;
    h->state = ST_STARTED;
    emit(h, -2, 0, 0, h->uid, h->session);
}
API void FN(stop_voice_talk)(handle *h)
{
    h->state = ST_STOPPED;
    emit(h, -4, 0, 0, h->uid, NULL);
}
/* The stand-in has no sound devices: an empty list, and the index chosen by the caller. */
API const char *FN(get_voice_device)(handle *h)
{
    char *out = malloc(64);
    snprintf(out, 64, "{\"devices\":[],\"current\":%d}", h->voice_device);
    return reply(h, out);
}
API void FN(set_voice_Device)(handle *h, int idx) { h->voice_device = idx; }
API void FN(set_voice_default_device)(handle *h) { h->voice_device = -1; }
API float FN(get_voice_volume)(handle *h) { return h->volume; }
API void FN(set_voice_volume)(handle *h, float volume) { h->volume = volume; }
