/* Stand-in for the two INI-file functions of Windows' kernel32 (WritePrivateProfileString,
 * GetPrivateProfileString), so that IniHelper runs under Mono on Linux. Mapped to the name
 * "kernel32" by DrareTra.dll.config. Sections and keys compare without case, as on Windows. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return strdup("");
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *buf = malloc(n + 1);
    n = (long)fread(buf, 1, n, f);
    buf[n] = 0;
    fclose(f);
    return buf;
}

static void trim(char *s)
{
    size_t n = strlen(s);
    while (n && (s[n - 1] == '\r' || s[n - 1] == ' ' || s[n - 1] == '\t')) s[--n] = 0;
}

/* Finds key in section; returns the value's copy or NULL. */
static char *find_value(const char *text, const char *section, const char *key)
{
    char *copy = strdup(text), *save = NULL, *result = NULL;
    int in_section = 0;
    for (char *line = strtok_r(copy, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
        trim(line);
        if (line[0] == '[') {
            char *end = strchr(line, ']');
            if (end) *end = 0;
            in_section = strcasecmp(line + 1, section) == 0;
        } else if (in_section) {
            char *eq = strchr(line, '=');
            if (!eq) continue;
            *eq = 0;
            trim(line);
            if (strcasecmp(line, key) == 0) { result = strdup(eq + 1); break; }
        }
    }
    free(copy);
    return result;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *text = read_all(path), *save = NULL, *copy = strdup(text);
    FILE *f = fopen(path, "wb");
    if (!f) { free(text); free(copy); return 0; }
    int in_section = 0, done = 0;
    for (char *line = strtok_r(copy, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
        trim(line);
        if (line[0] == '[') {
            if (in_section && !done && key && val) { fprintf(f, "%s=%s\r\n", key, val); done = 1; }
            char name[512];
            snprintf(name, sizeof name, "%s", line + 1);
            char *end = strchr(name, ']');
            if (end) *end = 0;
            in_section = strcasecmp(name, section) == 0;
            if (in_section && !key) continue;           /* NULL key deletes the section */
        } else if (in_section) {
            if (!key) continue;
            char *eq = strchr(line, '=');
            if (eq) {
                char name[512];
                snprintf(name, sizeof name, "%.*s", (int)(eq - line), line);
                trim(name);
                if (strcasecmp(name, key) == 0) {
                    if (val && !done) fprintf(f, "%s=%s\r\n", key, val);
                    done = 1;
                    continue;
                }
            }
        }
        fprintf(f, "%s\r\n", line);
    }
    if (key && val && !done) {
        if (!in_section) fprintf(f, "[%s]\r\n", section);
        fprintf(f, "%s=%s\r\n", key, val);
    }
    fclose(f);
    free(text);
    free(copy);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *text = read_all(path);
    char *value = find_value(text, section, key);
    const char *src = value ? value : (def ? def : "");
    snprintf(ret, size, "%s", src);
    free(value);
    free(text);
    return (int)strlen(ret);
}
