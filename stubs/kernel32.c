/* Stand-in for the resource functions of Windows' kernel32 that ResourceConverter calls, built by
   src/delphi2cs.csproj into libkernel32stub.so and mapped to "kernel32.dll" by
   stubs/delphi2cs.exe.config. The "library" it loads is the .res file that stubs/link.exe writes:
   RESOURCEHEADER records (DataSize, HeaderSize, TYPE, NAME, DataVersion, MemoryFlags, LanguageId,
   Version, Characteristics) each followed by its data. Types and names are ordinals below 0x10000
   or narrow strings, as the ANSI functions give them (the DllImports name no CharSet). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef int (*TypeProc)(void *mod, uintptr_t type, intptr_t lparam);
typedef int (*NameProc)(void *mod, uintptr_t type, uintptr_t name, intptr_t lparam);
typedef int (*LangProc)(void *mod, uintptr_t type, uintptr_t name, uint16_t lang, intptr_t lparam);

typedef struct { uintptr_t type, name; uint16_t lang; uint32_t size; unsigned char *data; } Res;
typedef struct { unsigned char *file; int count; Res *res; } Module;

static unsigned rd16(const unsigned char *p) { return p[0] | p[1] << 8; }
static uint32_t rd32(const unsigned char *p) { return rd16(p) | (uint32_t)rd16(p + 2) << 16; }
static int isint(uintptr_t id) { return id >> 16 == 0; }

/* Reads a TYPE or NAME field at *p: 0xFFFF and an ordinal, or a zero-ended UTF-16 string, which
   becomes a UTF-8 string. */
static int readid(const unsigned char **p, const unsigned char *end, uintptr_t *id)
{
	const unsigned char *q = *p;
	if (end - q >= 4 && rd16(q) == 0xFFFF) {
		*id = rd16(q + 2);
		*p = q + 4;
		return 1;
	}
	while (end - q >= 2 && rd16(q)) q += 2;
	if (end - q < 2) return 0;
	char *s = malloc((q - *p) / 2 * 3 + 1), *o = s;
	for (; *p < q; *p += 2) {
		unsigned c = rd16(*p);
		if (c < 0x80) *o++ = c;
		else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
		else { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
	}
	*o = 0;
	*id = (uintptr_t)s;
	*p = q + 2;
	return 1;
}

static int sameid(uintptr_t a, uintptr_t b)
{
	return isint(a) || isint(b) ? a == b : strcasecmp((char *)a, (char *)b) == 0;
}

/* Resource directories list named entries first (by name), then ordinals (by value). */
static int cmpid(uintptr_t a, uintptr_t b)
{
	if (isint(a) != isint(b)) return isint(a) ? 1 : -1;
	return isint(a) ? (a > b) - (a < b) : strcasecmp((char *)a, (char *)b);
}

static int cmpres(const void *x, const void *y)
{
	const Res *a = x, *b = y;
	int c = cmpid(a->type, b->type);
	if (!c) c = cmpid(a->name, b->name);
	return c ? c : (int)a->lang - (int)b->lang;
}

int FreeLibrary(Module *m)
{
	if (!m) return 0;
	for (int i = 0; i < m->count; i++) {
		if (!isint(m->res[i].type)) free((char *)m->res[i].type);
		if (!isint(m->res[i].name)) free((char *)m->res[i].name);
	}
	free(m->res);
	free(m->file);
	free(m);
	return 1;
}

/* Loads a 32-bit .res file, which starts with an empty 32-byte entry; anything else gives NULL. */
Module *LoadLibrary(const char *path)
{
	static const unsigned char empty[32] = { 0, 0, 0, 0, 32, 0, 0, 0, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF };
	FILE *f = fopen(path, "rb");
	if (!f) return NULL;
	Module *m = calloc(1, sizeof(Module));
	long len = fseek(f, 0, SEEK_END) == 0 ? ftell(f) : -1;
	m->file = malloc(len > 0 ? len : 1);
	int ok = len >= 32 && fseek(f, 0, SEEK_SET) == 0 && fread(m->file, 1, len, f) == (size_t)len
		&& memcmp(m->file, empty, 32) == 0;
	fclose(f);
	const unsigned char *end = m->file + (ok ? len : 0), *p = m->file + 32;
	while (ok && end - p >= 8) {
		uint32_t size = rd32(p), head = rd32(p + 4);
		const unsigned char *q = p + 8;
		Res r = { 0, 0, 0, size, (unsigned char *)p + head };
		if (head < 8 || head > (uint32_t)(end - p) || size > (uint32_t)(end - p) - head) { ok = 0; break; }
		m->res = realloc(m->res, (m->count + 1) * sizeof(Res));
		m->res[m->count] = r;
		ok = readid(&q, p + head, &m->res[m->count].type) && readid(&q, p + head, &m->res[m->count].name);
		m->count++;
		q = m->file + ((q - m->file + 3) & ~3);
		if (!ok || p + head - q < 16) { ok = 0; break; }
		m->res[m->count - 1].lang = rd16(q + 6);
		p += head + ((size + 3) & ~3u);
	}
	if (!ok) {
		FreeLibrary(m);
		return NULL;
	}
	if (m->count) qsort(m->res, m->count, sizeof(Res), cmpres);
	return m;
}

int EnumResourceTypes(Module *m, TypeProc proc, intptr_t lparam)
{
	for (int i = 0; i < m->count; i++)
		if ((i == 0 || !sameid(m->res[i].type, m->res[i - 1].type)) && !proc(m, m->res[i].type, lparam))
			return 0;
	return 1;
}

int EnumResourceNames(Module *m, uintptr_t type, NameProc proc, intptr_t lparam)
{
	for (int i = 0; i < m->count; i++)
		if (sameid(m->res[i].type, type) && (i == 0 || !sameid(m->res[i].type, m->res[i - 1].type)
				|| !sameid(m->res[i].name, m->res[i - 1].name))
			&& !proc(m, m->res[i].type, m->res[i].name, lparam))
			return 0;
	return 1;
}

int EnumResourceLanguages(Module *m, uintptr_t type, uintptr_t name, LangProc proc, intptr_t lparam)
{
	for (int i = 0; i < m->count; i++)
		if (sameid(m->res[i].type, type) && sameid(m->res[i].name, name)
			&& !proc(m, m->res[i].type, m->res[i].name, m->res[i].lang, lparam))
			return 0;
	return 1;
}

/* The entry in that language, or else the first of that type and name, as Windows falls back. */
Res *FindResourceEx(Module *m, uintptr_t type, uintptr_t name, uint16_t lang)
{
	Res *first = NULL;
	for (int i = 0; i < m->count; i++)
		if (sameid(m->res[i].type, type) && sameid(m->res[i].name, name)) {
			if (m->res[i].lang == lang) return &m->res[i];
			if (!first) first = &m->res[i];
		}
	return first;
}

void *LoadResource(Module *m, Res *r) { return r ? r->data : NULL; }

void *LockResource(void *data) { return data; }

uint32_t SizeofResource(Module *m, Res *r) { return r ? r->size : 0; }
