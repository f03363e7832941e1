/* Stands in for two Windows libraries on a machine without Windows. Built by gcc into
 * libkernel32.so (GetPrivateProfileStringW, LocalFree) and libpowrprof.so (PowerGetActiveScheme,
 * PowerReadFriendlyName, PowerEnumerate, PowerReadACValue). Strings are UTF-16, as with
 * CharSet.Unicode; characters outside the Basic Multilingual Plane are not handled.
 * The power calls answer from the file that POWER_STAND_IN_FILE names, one line each of:
 *   active GUID                   the active scheme
 *   scheme GUID Name
 *   subgroup GUID Name            in the scheme above it
 *   setting GUID ACValue Name     in the subgroup above it */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t WCHAR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ACCESS_INDIVIDUAL_SETTING 18
#define REG_DWORD 4

static void to_utf8(const WCHAR *w, char *out, size_t n)
{
    size_t o = 0;
    for (; w && *w && o + 3 < n; w++) {
        if (*w < 0x80) {
            out[o++] = (char)*w;
        } else if (*w < 0x800) {
            out[o++] = (char)(0xC0 | *w >> 6);
            out[o++] = (char)(0x80 | (*w & 0x3F));
        } else {
            out[o++] = (char)(0xE0 | *w >> 12);
            out[o++] = (char)(0x80 | (*w >> 6 & 0x3F));
            out[o++] = (char)(0x80 | (*w & 0x3F));
        }
    }
    out[o] = 0;
}

/* Copies at most n - 1 characters and a terminator; returns the count copied. */
static uint32_t to_utf16(const char *s, WCHAR *out, uint32_t n)
{
    const unsigned char *u = (const unsigned char *)s;
    uint32_t o = 0;
    while (*u && o + 1 < n) {
        if (*u < 0x80) {
            out[o++] = *u++;
        } else if (*u < 0xE0 && u[1]) {
            out[o++] = (WCHAR)((*u & 0x1F) << 6 | (u[1] & 0x3F));
            u += 2;
        } else if (u[1] && u[2]) {
            out[o++] = (WCHAR)((*u & 0x0F) << 12 | (u[1] & 0x3F) << 6 | (u[2] & 0x3F));
            u += 3;
        } else {
            break;
        }
    }
    if (n)
        out[o] = 0;
    return o;
}

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t')
        s++;
    e = s + strlen(s);
    while (e > s && strchr(" \t\r\n", e[-1]))
        *--e = 0;
    return s;
}

uint32_t GetPrivateProfileStringW(const WCHAR *section, const WCHAR *key, const WCHAR *def,
                                  WCHAR *ret, uint32_t size, const WCHAR *file)
{
    char path[4096], sect[256], name[256], line[4096], value[4096], *s, *p;
    int in_section = 0, found = 0;
    uint32_t n = 0;
    FILE *f;

    to_utf8(file, path, sizeof path);
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    to_utf8(section, sect, sizeof sect);
    to_utf8(key, name, sizeof name);
    f = fopen(path, "r");
    while (f && !found && fgets(line, sizeof line, f)) {
        s = trim(line);
        if (*s == '[' && (p = strchr(s, ']')) != NULL) {
            *p = 0;
            in_section = strcasecmp(trim(s + 1), sect) == 0;
        } else if (in_section && (p = strchr(s, '=')) != NULL) {
            *p = 0;
            if (strcasecmp(trim(s), name) == 0) {
                strcpy(value, trim(p + 1));
                found = 1;
            }
        }
    }
    if (f)
        fclose(f);
    if (found)
        return to_utf16(value, ret, size);
    while (def && def[n] && n + 1 < size) {
        ret[n] = def[n];
        n++;
    }
    if (size)
        ret[n] = 0;
    return n;
}

void *LocalFree(void *mem)
{
    free(mem);
    return NULL;
}

typedef struct { char kind; GUID guid; uint32_t value; char name[128]; } ENTRY;
#define MAX_ENTRIES 128

static int parse_guid(const char *s, GUID *g)
{
    return sscanf(s, "%8x-%4hx-%4hx-%2hhx%2hhx-%2hhx%2hhx%2hhx%2hhx%2hhx%2hhx", &g->d1, &g->d2, &g->d3,
                  &g->d4[0], &g->d4[1], &g->d4[2], &g->d4[3], &g->d4[4], &g->d4[5], &g->d4[6],
                  &g->d4[7]) == 11;
}

/* Reads the power-scheme file into e; returns the count of entries. */
static int load(ENTRY *e)
{
    char line[512], kind[16], guid[64], *rest;
    int n = 0, pos;
    const char *path = getenv("POWER_STAND_IN_FILE");
    FILE *f = path ? fopen(path, "r") : NULL;

    while (f && n < MAX_ENTRIES && fgets(line, sizeof line, f)) {
        pos = 0;
        if (sscanf(line, "%15s %63s %n", kind, guid, &pos) < 2 || !parse_guid(guid, &e[n].guid))
            continue;
        rest = line + pos;
        e[n].kind = !strcmp(kind, "scheme") ? 'c' : !strcmp(kind, "subgroup") ? 'g' : kind[0];
        e[n].value = e[n].kind == 's' ? (uint32_t)strtoul(rest, &rest, 10) : 0;
        snprintf(e[n].name, sizeof e[n].name, "%s", trim(rest));
        n++;
    }
    if (f)
        fclose(f);
    return n;
}

/* The first entry of that kind (and GUID, if one is given) from 'from' on, before an entry of a
 * kind listed in stop; -1 if there is none. */
static int find(const ENTRY *e, int n, int from, const char *stop, char kind, const GUID *g)
{
    for (; from < n && !strchr(stop, e[from].kind); from++)
        if (e[from].kind == kind && (!g || !memcmp(&e[from].guid, g, sizeof *g)))
            return from;
    return -1;
}

/* The scheme, its subgroup or a setting in that subgroup (in any subgroup when none is given). */
static int lookup(const ENTRY *e, int n, const GUID *scheme, const GUID *subgroup, const GUID *setting)
{
    int i = scheme ? find(e, n, 0, "", 'c', scheme) : -1;
    if (i >= 0 && subgroup)
        i = find(e, n, i + 1, "c", 'g', subgroup);
    if (i >= 0 && setting)
        i = find(e, n, i + 1, subgroup ? "cg" : "c", 's', setting);
    return i;
}

/* Copies need bytes when the buffer holds them; a NULL buffer only asks for the size. */
static uint32_t answer(const void *data, uint32_t need, uint8_t *buffer, uint32_t *size)
{
    uint32_t rc = buffer && *size < need ? ERROR_MORE_DATA : ERROR_SUCCESS;
    if (buffer && rc == ERROR_SUCCESS)
        memcpy(buffer, data, need);
    *size = need;
    return rc;
}

uint32_t PowerGetActiveScheme(void *root, GUID **active)
{
    ENTRY e[MAX_ENTRIES];
    int i = find(e, load(e), 0, "", 'a', NULL);
    if (i < 0)
        return ERROR_FILE_NOT_FOUND;
    *active = malloc(sizeof(GUID));
    **active = e[i].guid;
    return ERROR_SUCCESS;
}

uint32_t PowerReadFriendlyName(void *root, const GUID *scheme, const GUID *subgroup,
                               const GUID *setting, uint8_t *buffer, uint32_t *size)
{
    ENTRY e[MAX_ENTRIES];
    WCHAR name[128];
    int i = lookup(e, load(e), scheme, subgroup, setting);
    if (i < 0)
        return ERROR_FILE_NOT_FOUND;
    return answer(name, 2 * (to_utf16(e[i].name, name, 128) + 1), buffer, size);
}

/* With ACCESS_INDIVIDUAL_SETTING, the index-th setting in that subgroup of the scheme. */
uint32_t PowerEnumerate(void *root, const GUID *scheme, const GUID *subgroup, uint32_t flags,
                        uint32_t index, uint8_t *buffer, uint32_t *size)
{
    ENTRY e[MAX_ENTRIES];
    int n = load(e), i = lookup(e, n, scheme, subgroup, NULL);
    if (flags != ACCESS_INDIVIDUAL_SETTING || !subgroup)
        return ERROR_INVALID_PARAMETER;
    if (i < 0)
        return ERROR_FILE_NOT_FOUND;
    do {
        if ((i = find(e, n, i + 1, "cg", 's', NULL)) < 0)
            return ERROR_NO_MORE_ITEMS;
    } while (index-- > 0);
    return answer(&e[i].guid, sizeof(GUID), buffer, size);
}

uint32_t PowerReadACValue(void *root, const GUID *scheme, const GUID *subgroup, const GUID *setting,
                          uint32_t *type, uint8_t *buffer, uint32_t *size)
{
    ENTRY e[MAX_ENTRIES];
    int i = setting ? lookup(e, load(e), scheme, subgroup, setting) : -1;
    if (i < 0)
        return ERROR_FILE_NOT_FOUND;
    if (type)
        *type = REG_DWORD;
    return answer(&e[i].value, sizeof e[i].value, buffer, size);
}
