/* Stand-in for the iOS natives that the game binds with DllImport("__Internal"), built into
   lib__Internal.so: the iCloud key-value store, kept in memory, and the social share sheet,
   which prints the request it was given. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct Entry { char *key, *value; struct Entry *next; } Entry;
static Entry *store;

static Entry **find(const char *key) {
    Entry **e = &store;
    while (*e && strcmp((*e)->key, key)) e = &(*e)->next;
    return e;
}

static void set(const char *key, const char *value) {
    Entry **e = find(key);
    if (!*e) { *e = calloc(1, sizeof **e); (*e)->key = strdup(key); }
    else free((*e)->value);
    (*e)->value = strdup(value ? value : "");
}

static const char *get(const char *key) { Entry *e = *find(key); return e ? e->value : NULL; }

void iCloudKV_SetString(const char *key, const char *value) { set(key, value); }
void iCloudKV_SetInt(const char *key, int value) { char b[32]; snprintf(b, sizeof b, "%d", value); set(key, b); }
void iCloudKV_SetFloat(const char *key, float value) { char b[64]; snprintf(b, sizeof b, "%.9g", value); set(key, b); }
/* The caller frees the returned copy; a missing key gives null. */
char *iCloudKV_GetString(const char *key) { const char *v = get(key); return v ? strdup(v) : NULL; }
int iCloudKV_GetInt(const char *key) { const char *v = get(key); return v ? atoi(v) : 0; }
float iCloudKV_GetFloat(const char *key) { const char *v = get(key); return v ? strtof(v, NULL) : 0; }

void iCloudKV_RemoveKey(const char *key) {
    Entry **e = find(key), *gone = *e;
    if (!gone) return;
    *e = gone->next;
    free(gone->key); free(gone->value); free(gone);
}

void iCloudKV_Reset(void) { while (store) iCloudKV_RemoveKey(store->key); }

void iCloudKV_Synchronize(void) { printf("iCloud: synchronize\n"); fflush(stdout); }

typedef struct { const char *text, *url, *image, *subject; } SocialSharingStruct;

void showSocialSharing(SocialSharingStruct *conf) {
    printf("native share: text=%s subject=%s url=%s image=%s\n", conf->text, conf->subject, conf->url, conf->image);
    fflush(stdout);
}
