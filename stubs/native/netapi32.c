/*
 * Stand-in for the Windows DLL netapi32, built as libnetapi32.so (README, "Stand-ins"); only the entry points the
 * program calls. NetServerEnum lists the domains, or the servers of a domain, of the network data file (winnet.h);
 * NetMessageBufferSend delivers a message to a server of that network: the receiving workstation is the file
 * messages.txt beside the data file, one line a message: recipient, sender and text, separated by tabs (a line
 * break, tab or backslash in the text is written as \n, \r, \t, \\).
 */
#include <stdint.h>
#include <unistd.h>
#include "winnet.h"

#define NERR_Success                    0
#define ERROR_INVALID_PARAMETER         87
#define ERROR_INVALID_LEVEL             124
#define NERR_NetworkError               2136
#define NERR_NameNotFound               2273
#define ERROR_NO_BROWSER_SERVERS_FOUND  6118

#define SV_TYPE_WORKSTATION  0x00000001u
#define SV_TYPE_SERVER       0x00000002u
#define SV_TYPE_DOMAIN_ENUM  0x80000000u
#define PLATFORM_ID_NT       500

typedef uint16_t WCHAR;

typedef struct {
	uint32_t sv100_platform_id;
	WCHAR *sv100_name;
} SERVER_INFO_100;

/* UTF-8 to UTF-16 with the closing 0; returns the count of WCHARs written (at most strlen(s) + 1). */
static size_t to_utf16(const char *s, WCHAR *out)
{
	const unsigned char *p = (const unsigned char *)s;
	size_t n = 0;
	uint32_t c;
	int more;

	while (*p) {
		c = *p++;
		more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
		while (more-- > 0 && (*p & 0xC0) == 0x80)
			c = (c << 6) | (*p++ & 0x3F);
		if (c >= 0x10000) {
			c -= 0x10000;
			out[n++] = 0xD800 | (c >> 10);
			c = 0xDC00 | (c & 0x3FF);
		}
		out[n++] = (WCHAR)c;
	}
	out[n++] = 0;
	return n;
}

/* UTF-16 (count units, or up to its 0 when count is -1) to UTF-8 at out, cut to outsize; returns the bytes written. */
static size_t from_utf16(const WCHAR *s, long count, char *out, size_t outsize)
{
	size_t n = 0;
	uint32_t c;

	for (; count != 0 && *s != 0; count--) {
		c = *s++;
		if (c >= 0xD800 && c < 0xDC00 && count != 1 && *s >= 0xDC00 && *s < 0xE000) {
			c = 0x10000 + ((c - 0xD800) << 10) + (*s++ - 0xDC00);
			count--;
		}
		if (n + 5 > outsize)
			break;
		if (c < 0x80) {
			out[n++] = (char)c;
		} else if (c < 0x800) {
			out[n++] = (char)(0xC0 | (c >> 6));
			out[n++] = (char)(0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			out[n++] = (char)(0xE0 | (c >> 12));
			out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
			out[n++] = (char)(0x80 | (c & 0x3F));
		} else {
			out[n++] = (char)(0xF0 | (c >> 18));
			out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
			out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
			out[n++] = (char)(0x80 | (c & 0x3F));
		}
	}
	out[n] = '\0';
	return n;
}

/*
 * Level 100 only. SV_TYPE_DOMAIN_ENUM lists the domains; any other type lists the servers of the given domain (the
 * first domain of the file when none is given) whose type it names: every host of the file is a workstation and
 * a server. All entries come in one buffer, whatever the preferred length.
 */
int NetServerEnum(const WCHAR *servername, uint32_t level, uint8_t **bufptr, uint32_t prefmaxlen,
	uint32_t *entriesread, uint32_t *totalentries, uint32_t servertype, const WCHAR *domain, uint32_t *resume_handle)
{
	struct winnet net;
	const char *names[WINNET_MAX];
	char name[1024];
	SERVER_INFO_100 *info;
	WCHAR *text;
	size_t size;
	int n = 0, i, d = 0;

	*bufptr = NULL;
	*entriesread = *totalentries = 0;
	if (level != 100)
		return ERROR_INVALID_LEVEL;
	if (!winnet_load(&net))
		return ERROR_NO_BROWSER_SERVERS_FOUND;
	if (servertype == SV_TYPE_DOMAIN_ENUM) {
		for (i = 0; i < net.ndomains; i++)
			names[n++] = net.domain[i];
	} else {
		if (domain != NULL) {
			from_utf16(domain, -1, name, sizeof(name));
			d = winnet_find_domain(&net, name);
		}
		if (d < 0 || net.ndomains == 0) {
			winnet_free(&net);
			return ERROR_NO_BROWSER_SERVERS_FOUND;
		}
		for (i = 0; i < net.nhosts; i++)
			if (net.hostdomain[i] == d && (servertype & (SV_TYPE_WORKSTATION | SV_TYPE_SERVER)))
				names[n++] = net.host[i];
	}

	size = n * sizeof(SERVER_INFO_100) + 1;
	for (i = 0; i < n; i++)
		size += (strlen(names[i]) + 1) * sizeof(WCHAR);
	info = malloc(size);
	text = (WCHAR *)(info + n);
	for (i = 0; i < n; i++) {
		info[i].sv100_platform_id = PLATFORM_ID_NT;
		info[i].sv100_name = text;
		text += to_utf16(names[i], text);
	}
	*bufptr = (uint8_t *)info;
	*entriesread = *totalentries = n;
	if (resume_handle != NULL)
		*resume_handle = 0;
	winnet_free(&net);
	return NERR_Success;
}

int NetApiBufferFree(void *buffer)
{
	free(buffer);
	return NERR_Success;
}

/* Sends buflen bytes of UTF-16 text from fromname (this machine when null) to the server msgname. */
int NetMessageBufferSend(const WCHAR *servername, const WCHAR *msgname, const WCHAR *fromname, const uint8_t *buf,
	uint32_t buflen)
{
	struct winnet net;
	char to[1024], from[1024], path[4096];
	const char *data = getenv("WORKTRACER_NETWORK"), *slash, *c;
	char *text;
	FILE *f;
	int known;

	if (msgname == NULL || buf == NULL)
		return ERROR_INVALID_PARAMETER;
	from_utf16(msgname, -1, to, sizeof(to));
	winnet_load(&net);
	known = winnet_find_host(&net, to) >= 0;
	winnet_free(&net);
	if (!known)
		return NERR_NameNotFound;

	if (fromname != NULL)
		from_utf16(fromname, -1, from, sizeof(from));
	else if (gethostname(from, sizeof(from)) != 0)
		from[0] = '\0';
	slash = strrchr(data, '/');
	snprintf(path, sizeof(path), "%.*smessages.txt", slash == NULL ? 0 : (int)(slash - data + 1), data);
	f = fopen(path, "a");
	if (f == NULL)
		return NERR_NetworkError;

	text = malloc(buflen / 2 * 3 + 5);
	from_utf16((const WCHAR *)buf, buflen / 2, text, buflen / 2 * 3 + 5);
	fprintf(f, "%s\t%s\t", to, from);
	for (c = text; *c; c++) {
		if (*c == '\n')
			fputs("\\n", f);
		else if (*c == '\r')
			fputs("\\r", f);
		else if (*c == '\t')
			fputs("\\t", f);
		else if (*c == '\\')
			fputs("\\\\", f);
		else
			fputc(*c, f);
	}
	fputc('\n', f);
	free(text);
	return fclose(f) == 0 ? NERR_Success : NERR_NetworkError;
}
