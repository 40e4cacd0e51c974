/*
 * Stand-in for the three Windows profile (INI) calls that IniFile imports from kernel32, so that
 * IniFile runs on Linux in the tests. On Windows the real kernel32 is used.
 * Sections and keys are compared without case, values are trimmed, the default is returned when
 * the file, section or key is missing.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINES 4096

typedef struct
{
    char *lines[MAX_LINES];
    int count;
} IniLines;

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) end--;
    *end = '\0';
    return s;
}

static void load(const char *path, IniLines *ini)
{
    char buffer[4096];
    FILE *f = fopen(path, "r");
    ini->count = 0;
    if (f == NULL) return;
    while (ini->count < MAX_LINES && fgets(buffer, sizeof(buffer), f) != NULL)
    {
        buffer[strcspn(buffer, "\r\n")] = '\0';
        ini->lines[ini->count++] = strdup(buffer);
    }
    fclose(f);
}

static void release(IniLines *ini)
{
    int i;
    for (i = 0; i < ini->count; i++) free(ini->lines[i]);
    ini->count = 0;
}

/* Returns 1 when the line is a section header, and its name in name. */
static int section_name(const char *line, char *name, size_t size)
{
    char copy[4096];
    char *s, *end;
    strncpy(copy, line, sizeof(copy) - 1);
    copy[sizeof(copy) - 1] = '\0';
    s = trim(copy);
    if (*s != '[') return 0;
    end = strchr(s, ']');
    if (end == NULL) return 0;
    *end = '\0';
    strncpy(name, trim(s + 1), size - 1);
    name[size - 1] = '\0';
    return 1;
}

/* Returns 1 when the line is a "key=value" entry, with key and value trimmed. */
static int entry(const char *line, char *key, char *value, size_t size)
{
    char copy[4096];
    char *s, *eq;
    strncpy(copy, line, sizeof(copy) - 1);
    copy[sizeof(copy) - 1] = '\0';
    s = trim(copy);
    if (*s == ';' || *s == '[') return 0;
    eq = strchr(s, '=');
    if (eq == NULL) return 0;
    *eq = '\0';
    strncpy(key, trim(s), size - 1);
    key[size - 1] = '\0';
    strncpy(value, trim(eq + 1), size - 1);
    value[size - 1] = '\0';
    return 1;
}

/* Index of the section header, or -1. */
static int find_section(const IniLines *ini, const char *section)
{
    char name[4096];
    int i;
    for (i = 0; i < ini->count; i++)
    {
        if (section_name(ini->lines[i], name, sizeof(name)) && strcasecmp(name, section) == 0) return i;
    }
    return -1;
}

/* Index of the line after the last line of the section that starts at start. */
static int section_end(const IniLines *ini, int start)
{
    char name[4096];
    int i = start + 1;
    while (i < ini->count && !section_name(ini->lines[i], name, sizeof(name))) i++;
    return i;
}

static int find_key(const IniLines *ini, int start, const char *key)
{
    char k[4096], v[4096];
    int i, end = section_end(ini, start);
    for (i = start + 1; i < end; i++)
    {
        if (entry(ini->lines[i], k, v, sizeof(k)) && strcasecmp(k, key) == 0) return i;
    }
    return -1;
}

static int copy_out(char *target, int size, const char *text)
{
    int n = (int)strlen(text);
    if (size <= 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(target, text, n);
    target[n] = '\0';
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
                            char *returned, int size, const char *path)
{
    IniLines ini;
    char k[4096], v[4096];
    int start, line, n;
    load(path, &ini);
    start = section != NULL ? find_section(&ini, section) : -1;
    line = (start >= 0 && key != NULL) ? find_key(&ini, start, key) : -1;
    if (line >= 0 && entry(ini.lines[line], k, v, sizeof(k)))
    {
        n = copy_out(returned, size, v);
    }
    else
    {
        char def[4096];
        strncpy(def, defaultValue != NULL ? defaultValue : "", sizeof(def) - 1);
        def[sizeof(def) - 1] = '\0';
        n = copy_out(returned, size, trim(def));
    }
    release(&ini);
    return n;
}

int GetPrivateProfileSection(const char *section, unsigned char *returned, int size, const char *path)
{
    IniLines ini;
    char k[4096], v[4096];
    int start, end, i, pos = 0;
    load(path, &ini);
    if (size >= 2) returned[0] = returned[1] = '\0';
    start = section != NULL ? find_section(&ini, section) : -1;
    if (start >= 0)
    {
        end = section_end(&ini, start);
        for (i = start + 1; i < end; i++)
        {
            int n;
            if (!entry(ini.lines[i], k, v, sizeof(k))) continue;
            n = (int)strlen(k) + 1 + (int)strlen(v);
            if (pos + n + 2 > size) break;
            sprintf((char *)returned + pos, "%s=%s", k, v);
            pos += n + 1;
        }
        if (pos + 1 <= size) returned[pos] = '\0';
    }
    release(&ini);
    return pos > 0 ? pos : 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    IniLines ini;
    FILE *f;
    char line[8192];
    int start, at, i;
    if (section == NULL) return 0;
    load(path, &ini);
    start = find_section(&ini, section);
    if (key == NULL)
    {
        /* removes the whole section */
        if (start >= 0)
        {
            int end = section_end(&ini, start);
            for (i = start; i < end; i++) free(ini.lines[i]);
            memmove(&ini.lines[start], &ini.lines[end], (ini.count - end) * sizeof(char *));
            ini.count -= end - start;
        }
    }
    else
    {
        if (start < 0 && value != NULL && ini.count + 2 <= MAX_LINES)
        {
            snprintf(line, sizeof(line), "[%s]", section);
            ini.lines[ini.count++] = strdup(line);
            start = ini.count - 1;
        }
        at = start >= 0 ? find_key(&ini, start, key) : -1;
        if (value == NULL)
        {
            /* removes the key */
            if (at >= 0)
            {
                free(ini.lines[at]);
                memmove(&ini.lines[at], &ini.lines[at + 1], (ini.count - at - 1) * sizeof(char *));
                ini.count--;
            }
        }
        else if (start >= 0)
        {
            snprintf(line, sizeof(line), "%s=%s", key, value);
            if (at >= 0)
            {
                /* the key keeps the spelling it has in the file */
                char k[4096], v[4096];
                entry(ini.lines[at], k, v, sizeof(k));
                snprintf(line, sizeof(line), "%s=%s", k, value);
                free(ini.lines[at]);
                ini.lines[at] = strdup(line);
            }
            else if (ini.count < MAX_LINES)
            {
                /* after the section's last entry, before blank lines that end it */
                char probe[4096];
                int end = section_end(&ini, start);
                while (end > start + 1 && trim(strcpy(probe, ini.lines[end - 1]))[0] == '\0') end--;
                memmove(&ini.lines[end + 1], &ini.lines[end], (ini.count - end) * sizeof(char *));
                ini.lines[end] = strdup(line);
                ini.count++;
            }
        }
    }
    f = fopen(path, "w");
    if (f == NULL)
    {
        release(&ini);
        return 0;
    }
    for (i = 0; i < ini.count; i++) fprintf(f, "%s\r\n", ini.lines[i]);
    fclose(f);
    release(&ini);
    return 1;
}
