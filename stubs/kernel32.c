/* Stand-in for the three ini calls of Windows' kernel32 that UserInfo declares, built as
   libkernel32.so, which Mono loads for DllImport "kernel32". Strings come as ANSI (UTF-8 under
   Mono); a backslash in a file's path is a path separator. GLib's GKeyFile does the ini work. */
#include <glib.h>
#include <stdlib.h>
#include <string.h>

/* The ini file at a Windows path, empty when it does not exist yet; *file gets the Unix path. */
static GKeyFile *load(const char *path, char **file)
{
    GKeyFile *ini = g_key_file_new();
    *file = g_strdelimit(g_strdup(path), "\\", '/');
    g_key_file_load_from_file(ini, *file, G_KEY_FILE_KEEP_COMMENTS, NULL);
    return ini;
}

/* The key's value, or NULL where the file, the section or the key is missing; g_free it. */
static char *value_of(const char *section, const char *key, const char *path)
{
    char *file;
    GKeyFile *ini = load(path, &file);
    char *value = g_key_file_get_value(ini, section, key, NULL);
    g_free(file);
    g_key_file_free(ini);
    return value;
}

/* Copies the key's value, or the default, cut to size - 1 characters; returns its length. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buf, int size, const char *path)
{
    char *value = value_of(section, key, path);
    g_strlcpy(buf, value ? value : def ? def : "", size);
    g_free(value);
    return size > 0 ? (int)strlen(buf) : 0;
}

int GetPrivateProfileInt(const char *section, const char *key, int def, const char *path)
{
    char *value = value_of(section, key, path);
    int n = value ? atoi(value) : def;
    g_free(value);
    return n;
}

/* Sets the key, adding the file and the section as needed and keeping the rest of the file;
   returns nonzero when the file was written. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char *file;
    GKeyFile *ini = load(path, &file);
    g_key_file_set_value(ini, section, key, value);
    long ok = g_key_file_save_to_file(ini, file, NULL);
    g_free(file);
    g_key_file_free(ini);
    return ok;
}
