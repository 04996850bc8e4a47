/*
 * Stand-in for the Windows DLL mpr, built as libmpr.so (README, "Stand-ins"); only the entry points the program
 * declares. WNetOpenEnumA, WNetEnumResourceA and WNetCloseEnum browse the network data file (winnet.h) as Windows
 * browses its network: the root holds the network, the network its domains, a domain its servers (as \\name), and
 * a server no shares (the file names none). WNetAddConnection2 connects to a share \\server\share of a server of that
 * network, WNetCancelConnection2 drops such a connection.
 */
#include <stdint.h>
#include "winnet.h"

#define NO_ERROR             0
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED  50
#define ERROR_BAD_NETPATH    53
#define ERROR_MORE_DATA      234
#define ERROR_NO_MORE_ITEMS  259
#define ERROR_NO_NETWORK     1222
#define ERROR_NOT_CONNECTED  2250

#define RESOURCE_GLOBALNET           2
#define RESOURCEUSAGE_CONTAINER      2
#define RESOURCEDISPLAYTYPE_DOMAIN   1
#define RESOURCEDISPLAYTYPE_SERVER   2
#define RESOURCEDISPLAYTYPE_NETWORK  6

#define NETWORK_NAME "Microsoft Windows Network"

typedef struct {
	uint32_t dwScope;
	uint32_t dwType;
	uint32_t dwDisplayType;
	uint32_t dwUsage;
	char *lpLocalName;
	char *lpRemoteName;
	char *lpComment;
	char *lpProvider;
} NETRESOURCEA;

struct enumeration {
	struct winnet net;
	const char *prefix;          /* put before each name: "\\" for servers */
	uint32_t displaytype;
	int count, next;
	const char *names[WINNET_MAX];
};

uint32_t WNetOpenEnumA(uint32_t scope, uint32_t type, uint32_t usage, NETRESOURCEA *container, void **handle)
{
	struct enumeration *e;
	const char *remote = container != NULL ? container->lpRemoteName : NULL;
	int i, d;

	*handle = NULL;
	if (scope != RESOURCE_GLOBALNET)
		return ERROR_NOT_SUPPORTED;
	e = calloc(1, sizeof(*e));
	if (!winnet_load(&e->net)) {
		free(e);
		return ERROR_NO_NETWORK;
	}
	e->prefix = "";
	if (remote == NULL) {
		e->displaytype = RESOURCEDISPLAYTYPE_NETWORK;
		e->names[e->count++] = NETWORK_NAME;
	} else if (strcasecmp(remote, NETWORK_NAME) == 0) {
		e->displaytype = RESOURCEDISPLAYTYPE_DOMAIN;
		for (i = 0; i < e->net.ndomains; i++)
			e->names[e->count++] = e->net.domain[i];
	} else if ((d = winnet_find_domain(&e->net, remote)) >= 0) {
		e->displaytype = RESOURCEDISPLAYTYPE_SERVER;
		e->prefix = "\\\\";
		for (i = 0; i < e->net.nhosts; i++)
			if (e->net.hostdomain[i] == d)
				e->names[e->count++] = e->net.host[i];
	} else if (winnet_find_host(&e->net, remote) < 0) {
		winnet_free(&e->net);
		free(e);
		return ERROR_BAD_NETPATH;
	}
	*handle = e;
	return NO_ERROR;
}

/* Hands out up to *count entries (all that fit when it is 0xFFFFFFFF), their texts after them in the buffer. */
uint32_t WNetEnumResourceA(void *handle, uint32_t *count, void *buffer, uint32_t *bufsize)
{
	struct enumeration *e = handle;
	NETRESOURCEA *res = buffer;
	char *text;
	size_t used = 0, need = 0;
	uint32_t n = 0, i;

	if (e == NULL)
		return ERROR_INVALID_HANDLE;
	if (e->next >= e->count) {
		*count = 0;
		return ERROR_NO_MORE_ITEMS;
	}
	while (n < *count && e->next + (int)n < e->count) {
		need = sizeof(NETRESOURCEA) + strlen(e->prefix) + strlen(e->names[e->next + n]) + sizeof(NETWORK_NAME) + 1;
		if (used + need > *bufsize)
			break;
		used += need;
		n++;
	}
	if (n == 0) {
		*bufsize = need;
		return ERROR_MORE_DATA;
	}
	text = (char *)(res + n);
	for (i = 0; i < n; i++, e->next++) {
		memset(&res[i], 0, sizeof(NETRESOURCEA));
		res[i].dwScope = RESOURCE_GLOBALNET;
		res[i].dwDisplayType = e->displaytype;
		res[i].dwUsage = RESOURCEUSAGE_CONTAINER;
		res[i].lpRemoteName = text;
		text += sprintf(text, "%s%s", e->prefix, e->names[e->next]) + 1;
		res[i].lpProvider = text;
		text += sprintf(text, "%s", NETWORK_NAME) + 1;
	}
	*count = n;
	return NO_ERROR;
}

uint32_t WNetCloseEnum(void *handle)
{
	struct enumeration *e = handle;

	if (e == NULL)
		return ERROR_INVALID_HANDLE;
	winnet_free(&e->net);
	free(e);
	return NO_ERROR;
}

static char *connections[WINNET_MAX];

uint32_t WNetAddConnection2(NETRESOURCEA *resource, const char *password, const char *username, uint32_t flags)
{
	struct winnet net;
	char host[1024];
	const char *remote = resource != NULL ? resource->lpRemoteName : NULL;
	int i, known;

	if (remote == NULL)
		return ERROR_BAD_NETPATH;
	while (*remote == '\\')
		remote++;
	snprintf(host, sizeof(host), "%.*s", (int)strcspn(remote, "\\"), remote);
	winnet_load(&net);
	known = winnet_find_host(&net, host) >= 0 && strchr(remote, '\\') != NULL;
	winnet_free(&net);
	if (!known)
		return ERROR_BAD_NETPATH;
	for (i = 0; i < WINNET_MAX && connections[i] != NULL; i++)
		if (strcasecmp(connections[i], resource->lpRemoteName) == 0)
			return NO_ERROR;
	if (i < WINNET_MAX)
		connections[i] = strdup(resource->lpRemoteName);
	return NO_ERROR;
}

uint32_t WNetCancelConnection2(const char *name, uint32_t flags, int force)
{
	int i, last;

	for (last = 0; last < WINNET_MAX && connections[last] != NULL; last++)
		;
	for (i = 0; name != NULL && i < last; i++) {
		if (strcasecmp(connections[i], name) == 0) {
			free(connections[i]);
			connections[i] = connections[last - 1];
			connections[last - 1] = NULL;
			return NO_ERROR;
		}
	}
	return ERROR_NOT_CONNECTED;
}
