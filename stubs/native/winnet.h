/*
 * Stand-in for "the Windows network" that netapi32.c and mpr.c serve (Linux has no NetBIOS browser):
 * the domains and their servers come from a text file named by the environment variable WORKTRACER_NETWORK.
 * One line a domain: the domain's name, then the names of its servers, separated by blanks; '#' starts a comment.
 * The first domain of the file is this machine's own (primary) domain.
 */
#ifndef WINNET_H
#define WINNET_H

#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define WINNET_MAX 1024

struct winnet {
	char *text;                  /* the file's contents, cut into names */
	int ndomains;
	char *domain[WINNET_MAX];
	int nhosts;
	char *host[WINNET_MAX];
	int hostdomain[WINNET_MAX];  /* index of each host's domain */
};

/* Reads the data file; 0 when no file is named or it can't be read. */
static int winnet_load(struct winnet *net)
{
	const char *path = getenv("WORKTRACER_NETWORK");
	FILE *f;
	long size;
	char *line, *next, *name, *rest;

	memset(net, 0, sizeof(*net));
	if (path == NULL || (f = fopen(path, "rb")) == NULL)
		return 0;
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	fseek(f, 0, SEEK_SET);
	net->text = calloc(1, size + 1);
	if (fread(net->text, 1, size, f) != (size_t)size) {
		fclose(f);
		free(net->text);
		net->text = NULL;
		return 0;
	}
	fclose(f);

	for (line = net->text; line != NULL; line = next) {
		next = strchr(line, '\n');
		if (next != NULL)
			*next++ = '\0';
		if (strchr(line, '#') != NULL)
			*strchr(line, '#') = '\0';
		name = strtok_r(line, " \t\r", &rest);
		if (name == NULL || net->ndomains == WINNET_MAX)
			continue;
		net->domain[net->ndomains++] = name;
		while ((name = strtok_r(NULL, " \t\r", &rest)) != NULL && net->nhosts < WINNET_MAX) {
			net->hostdomain[net->nhosts] = net->ndomains - 1;
			net->host[net->nhosts++] = name;
		}
	}
	return 1;
}

static void winnet_free(struct winnet *net)
{
	free(net->text);
	net->text = NULL;
}

/* Index of the domain of that name (any case), -1 when the network has none. */
static int winnet_find_domain(struct winnet *net, const char *name)
{
	int i;
	for (i = 0; i < net->ndomains; i++)
		if (strcasecmp(net->domain[i], name) == 0)
			return i;
	return -1;
}

/* Index of the host of that name (any case, with or without leading backslashes), -1 when there is none. */
static int winnet_find_host(struct winnet *net, const char *name)
{
	int i;
	while (*name == '\\')
		name++;
	for (i = 0; i < net->nhosts; i++)
		if (strcasecmp(net->host[i], name) == 0)
			return i;
	return -1;
}

#endif
