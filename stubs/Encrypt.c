/* Stand-in for the product's native Encrypt library, built as libEncrypt.so, which Mono loads for
   DllImport "Encrypt". PMLinkSP_Encrypt stands in for the registry: it keeps the password,
   encrypted with libsodium's secretbox, under the key path it is given, in
   $HOME/.PMLinkSP2007/registry.ini; the secret key lies beside it in registry.key. */
#include <glib.h>
#include <glib/gstdio.h>
#include <sodium.h>
#include <string.h>

/* Hands the text back in a caller's buffer of size characters; true unless it is empty. */
static int hand_back(char *text, char *buf, int size)
{
    int ok = *text != 0;
    g_strlcpy(buf, text, size);
    g_free(text);
    return ok;
}

/* Surrounding spaces gone, http:// where there is no scheme, no trailing slash. */
int PMLinkSP2003_NormalizeURL(const char *url, char *buf)
{
    char *text = g_strstrip(g_strdup(url));
    if (*text && !strstr(text, "://"))
    {
        char *full = g_strconcat("http://", text, NULL);
        g_free(text);
        text = full;
    }
    size_t n = strlen(text);
    while (n > 0 && text[n - 1] == '/')
        text[--n] = 0;
    return hand_back(text, buf, 260);
}

/* Surrounding spaces gone; user@domain becomes domain\user. */
int PMLinkSP_NormalizeUserName(const char *name, char *buf)
{
    char *text = g_strstrip(g_strdup(name));
    char *at = strchr(text, '@');
    if (at && !strchr(text, '\\'))
    {
        *at = 0;
        char *turned = g_strconcat(at + 1, "\\", text, NULL);
        g_free(text);
        text = turned;
    }
    return hand_back(text, buf, 256);
}

int PMLinkSP_Encrypt(const char *keyPath, const char *password)
{
    unsigned char key[crypto_secretbox_KEYBYTES];
    char *dir = g_build_filename(g_getenv("HOME"), ".PMLinkSP2007", NULL);
    char *keyFile = g_build_filename(dir, "registry.key", NULL);
    char *store = g_build_filename(dir, "registry.ini", NULL);
    char *old = NULL;
    gsize len = 0;
    int ok = sodium_init() >= 0 && g_mkdir_with_parents(dir, 0700) == 0;
    if (ok && g_file_get_contents(keyFile, &old, &len, NULL) && len == sizeof key)
        memcpy(key, old, sizeof key);
    else if (ok)
    {
        randombytes_buf(key, sizeof key);
        ok = g_file_set_contents_full(keyFile, (char *)key, sizeof key, G_FILE_SET_CONTENTS_CONSISTENT, 0600, NULL);
    }
    if (ok)
    {
        /* The nonce, then the sealed password, in base64. */
        size_t n = strlen(password), size = crypto_secretbox_NONCEBYTES + crypto_secretbox_MACBYTES + n;
        unsigned char *box = g_malloc(size);
        randombytes_buf(box, crypto_secretbox_NONCEBYTES);
        crypto_secretbox_easy(box + crypto_secretbox_NONCEBYTES, (const unsigned char *)password, n, box, key);
        char *sealed = g_base64_encode(box, size);
        GKeyFile *registry = g_key_file_new();
        g_key_file_load_from_file(registry, store, G_KEY_FILE_KEEP_COMMENTS, NULL);
        g_key_file_set_value(registry, keyPath, "Password", sealed);
        ok = g_key_file_save_to_file(registry, store, NULL);
        g_key_file_free(registry);
        g_free(sealed);
        g_free(box);
    }
    sodium_memzero(key, sizeof key);
    if (old)
        sodium_memzero(old, len);
    g_free(old);
    g_free(store);
    g_free(keyFile);
    g_free(dir);
    return ok;
}
