/*
 * Stand-in for the Windows SNMP API (wsnmp32.dll), which Mono lacks; built by .ci/test as libwsnmp32.so beside the
 * program. Only the entry points that SnmpDevice.UpdateInfo2 (001) calls through WorkTracer.Network.SNMPAPI (008),
 * with the structs as SNMPAPI.cs declares them. The SNMP work is handed to net-snmp (Debian libsnmp-dev): every sent
 * message is a real request to the agent that the destination entity names; its answer reaches the session's callback
 * from a worker thread, as WinSNMP's callback mode does (wParam: 0 or the transport error, lParam: the request id).
 * Handles are small numbers. Entities are taken as addresses (there is no friendly-name database here); one made in
 * the UNTRANSLATED_V1 mode speaks SNMPv1, any other SNMPv2c. Contexts are community strings. The source entity is
 * not used: net-snmp picks the local end. A request waits one second for its answer and is sent once more (not
 * again when the retransmit mode is off).
 */
#include <net-snmp/net-snmp-config.h>
#include <net-snmp/net-snmp-includes.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define FAILURE 0
#define SUCCESS 1
#define UNTRANSLATED_V1 1

/* WinSNMP error codes */
enum { ALLOC_ERROR = 2, CONTEXT_INVALID = 3, ENTITY_INVALID = 5, INDEX_INVALID = 7, NOOP = 8, OID_INVALID = 9,
	PDU_INVALID = 12, SESSION_INVALID = 13, SYNTAX_INVALID = 14, VBL_INVALID = 15, MODE_INVALID = 16,
	TL_UNDELIVERABLE = 104, TL_TIMEOUT = 108 };

/* as SNMPAPI.cs declares them */
typedef struct { int32_t len; unsigned char *ptr; } smiOCTETS;
typedef struct { int32_t len; uint32_t *ptr; } smiOID;
typedef struct { int32_t syntax; int32_t valueA; void *valueB; int32_t valueC, valueD, valueE, valueF; } smiVALUE;
typedef int (*winsnmp_callback)(void *session, void *hwnd, int msg, int wparam, int lparam, void *data);

enum kind { SESSION = 1, ENTITY, CONTEXT, VBL, PDU };

typedef struct message {
	intptr_t src, dst, context, pdu;
	int error;
	struct message *next;
} message;

typedef struct {
	int kind;
	char *text; size_t len; int version;	/* entity: address, version; context: community */
	netsnmp_variable_list *vars;		/* varbind list, or the varbinds of a PDU */
	int type, request, status, index;	/* PDU */
	winsnmp_callback callback; void *hwnd; int msg; void *data; message *first, *last;	/* session */
} object;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static object **objects;
static intptr_t count, capacity;
static int translate_mode = UNTRANSLATED_V1, retransmit_mode = 1, last_error;

static int fail(int error)
{
	last_error = error;
	return FAILURE;
}

/* a new handle for a zeroed object (0 when out of memory) */
static intptr_t create(int kind, object **out)
{
	object *o = calloc(1, sizeof(object));
	pthread_mutex_lock(&lock);
	if (o && count + 1 >= capacity) {
		object **grown = realloc(objects, (capacity + 64) * sizeof(object *));
		if (grown) { objects = grown; capacity += 64; } else { free(o); o = NULL; }
	}
	intptr_t handle = 0;
	if (o) { o->kind = kind; objects[handle = ++count] = o; }
	pthread_mutex_unlock(&lock);
	if (!o) last_error = ALLOC_ERROR;
	*out = o;
	return handle;
}

static object *get(intptr_t handle, int kind, int error)
{
	object *o = NULL;
	pthread_mutex_lock(&lock);
	if (handle > 0 && handle <= count && objects[handle]->kind == kind) o = objects[handle];
	pthread_mutex_unlock(&lock);
	if (!o) last_error = error;
	return o;
}

static void init(void)
{
	init_snmp("wsnmp32");
}

int SnmpStartup(int *major, int *minor, int *level, int *translate, int *retransmit)
{
	pthread_once(&once, init);
	*major = 2; *minor = 0; *level = 2;
	*translate = translate_mode; *retransmit = retransmit_mode;
	return SUCCESS;
}

int SnmpSetTranslateMode(int mode)
{
	if (mode < 0 || mode > 2) return fail(MODE_INVALID);
	translate_mode = mode;
	return SUCCESS;
}

int SnmpSetRetransmitMode(int mode)
{
	if (mode != 0 && mode != 1) return fail(MODE_INVALID);
	retransmit_mode = mode;
	return SUCCESS;
}

int SnmpGetLastError(intptr_t session)
{
	return last_error;
}

intptr_t SnmpCreateSession(void *hwnd, int msg, winsnmp_callback callback, int data)
{
	object *s;
	intptr_t handle = create(SESSION, &s);
	if (handle) { s->hwnd = hwnd; s->msg = msg; s->callback = callback; s->data = (void *)(intptr_t)data; }
	return handle;
}

intptr_t SnmpStrToEntity(intptr_t session, const char *address)
{
	object *e;
	if (!get(session, SESSION, SESSION_INVALID)) return 0;
	if (!address || !*address) return fail(ENTITY_INVALID);
	intptr_t handle = create(ENTITY, &e);
	if (handle) {
		e->text = strdup(address);
		e->version = translate_mode == UNTRANSLATED_V1 ? SNMP_VERSION_1 : SNMP_VERSION_2c;
	}
	return handle;
}

intptr_t SnmpStrToContext(intptr_t session, smiOCTETS *community)
{
	object *c;
	if (!get(session, SESSION, SESSION_INVALID)) return 0;
	if (!community || community->len < 0 || (community->len && !community->ptr)) return fail(CONTEXT_INVALID);
	intptr_t handle = create(CONTEXT, &c);
	if (handle) {
		c->text = calloc(1, community->len + 1);
		memcpy(c->text, community->ptr, community->len);
		c->len = community->len;
	}
	return handle;
}

int SnmpStrToOid(const char *text, smiOID *result)
{
	oid name[MAX_OID_LEN];
	size_t len = MAX_OID_LEN;
	if (!text || !*text || !read_objid(text, name, &len) || len == 0) return fail(OID_INVALID);
	result->ptr = malloc(len * sizeof(uint32_t));
	for (size_t i = 0; i < len; i++) result->ptr[i] = (uint32_t)name[i];
	result->len = (int32_t)len;
	return (int32_t)len;
}

intptr_t SnmpCreateVbl(intptr_t session, smiOID *name, smiVALUE *value)
{
	oid id[MAX_OID_LEN];
	long number;
	object *v;
	if (!get(session, SESSION, SESSION_INVALID)) return 0;
	if (name && (name->len <= 0 || name->len > MAX_OID_LEN || !name->ptr)) return fail(OID_INVALID);
	int syntax = value ? value->syntax : (int)ASN_NULL;
	if (name && syntax != ASN_NULL && syntax != ASN_INTEGER && syntax != ASN_OCTET_STR)
		return fail(SYNTAX_INVALID);
	intptr_t handle = create(VBL, &v);
	if (handle && name) {
		for (int i = 0; i < name->len; i++) id[i] = name->ptr[i];
		number = syntax == ASN_INTEGER ? value->valueA : 0;
		snmp_varlist_add_variable(&v->vars, id, name->len, (u_char)syntax,
			syntax == ASN_OCTET_STR ? value->valueB : syntax == ASN_INTEGER ? (void *)&number : NULL,
			syntax == ASN_OCTET_STR ? (size_t)value->valueA : syntax == ASN_INTEGER ? sizeof(long) : 0);
	}
	return handle;
}

intptr_t SnmpCreatePdu(intptr_t session, int type, int request, int status, int index, intptr_t vbl)
{
	object *p, *v = NULL;
	if (!get(session, SESSION, SESSION_INVALID)) return 0;
	if (vbl && !(v = get(vbl, VBL, VBL_INVALID))) return 0;
	intptr_t handle = create(PDU, &p);
	if (handle) {
		p->type = type; p->request = request; p->status = status; p->index = index;
		p->vars = v ? snmp_clone_varbind(v->vars) : NULL;
	}
	return handle;
}

typedef struct {
	intptr_t session, src, dst, context;
	netsnmp_session settings;
	netsnmp_pdu *request;
} exchange;

/* the request to the agent, on its own thread; the answer is queued on the session and the callback told */
static void *run(void *argument)
{
	exchange *x = argument;
	netsnmp_pdu *response = NULL;
	void *agent = snmp_sess_open(&x->settings);
	int status = agent ? snmp_sess_synch_response(agent, x->request, &response) : STAT_ERROR;
	if (!agent) snmp_free_pdu(x->request);

	message *m = calloc(1, sizeof(message));
	object *p = NULL, *s = get(x->session, SESSION, SESSION_INVALID);
	m->src = x->dst; m->dst = x->src; m->context = x->context;
	m->error = status == STAT_SUCCESS && response ? 0 : status == STAT_TIMEOUT ? TL_TIMEOUT : TL_UNDELIVERABLE;
	if (!m->error && (m->pdu = create(PDU, &p))) {
		p->type = response->command; p->request = response->reqid;
		p->status = response->errstat; p->index = response->errindex;
		p->vars = response->variables;
		response->variables = NULL;
	}
	int request = response ? response->reqid : 0;
	if (response) snmp_free_pdu(response);
	if (agent) snmp_sess_close(agent);

	pthread_mutex_lock(&lock);
	if (s->last) s->last->next = m; else s->first = m;
	s->last = m;
	pthread_mutex_unlock(&lock);
	if (s->callback) s->callback((void *)x->session, s->hwnd, s->msg, m->error, request, s->data);
	free(x->settings.peername);
	free(x->settings.community);
	free(x);
	return NULL;
}

int SnmpSendMsg(intptr_t session, intptr_t src, intptr_t dst, intptr_t context, intptr_t pdu)
{
	object *e, *c, *p;
	pthread_t thread;
	if (!get(session, SESSION, SESSION_INVALID)) return FAILURE;
	if (!(e = get(dst, ENTITY, ENTITY_INVALID)) || !(c = get(context, CONTEXT, CONTEXT_INVALID))
		|| !(p = get(pdu, PDU, PDU_INVALID))) return FAILURE;

	exchange *x = calloc(1, sizeof(exchange));
	x->session = session; x->src = src; x->dst = dst; x->context = context;
	snmp_sess_init(&x->settings);
	x->settings.peername = strdup(e->text);
	x->settings.version = e->version;
	x->settings.community = (u_char *)strdup(c->text);
	x->settings.community_len = c->len;
	/* an agent that doesn't answer is told to the callback within the five seconds its caller waits */
	x->settings.timeout = 1000000;
	x->settings.retries = retransmit_mode ? 1 : 0;
	x->request = snmp_pdu_create(p->type);
	x->request->variables = snmp_clone_varbind(p->vars);
	if (pthread_create(&thread, NULL, run, x)) {
		snmp_free_pdu(x->request);
		free(x->settings.peername); free(x->settings.community); free(x);
		return fail(ALLOC_ERROR);
	}
	pthread_detach(thread);
	return SUCCESS;
}

int SnmpRecvMsg(intptr_t session, intptr_t *src, intptr_t *dst, intptr_t *context, intptr_t *pdu)
{
	object *s = get(session, SESSION, SESSION_INVALID);
	if (!s) return FAILURE;
	pthread_mutex_lock(&lock);
	message *m = s->first;
	if (m && !(s->first = m->next)) s->last = NULL;
	pthread_mutex_unlock(&lock);
	if (!m) return fail(NOOP);
	int error = m->error;
	*src = m->src; *dst = m->dst; *context = m->context;
	if (!error) *pdu = m->pdu;
	free(m);
	return error ? fail(error) : SUCCESS;
}

int SnmpGetPduData(intptr_t pdu, int *type, int *request, int *status, int *index, intptr_t *vbl)
{
	object *p = get(pdu, PDU, PDU_INVALID), *v;
	if (!p) return FAILURE;
	*type = p->type; *request = p->request; *status = p->status; *index = p->index;
	if (!(*vbl = create(VBL, &v))) return FAILURE;
	v->vars = snmp_clone_varbind(p->vars);
	return SUCCESS;
}

int SnmpCountVbl(intptr_t vbl)
{
	object *v = get(vbl, VBL, VBL_INVALID);
	int n = 0;
	if (!v) return FAILURE;
	for (netsnmp_variable_list *var = v->vars; var; var = var->next_variable) n++;
	return n;
}

int SnmpGetVb(intptr_t vbl, int index, smiOID *name, smiVALUE *value)
{
	object *v = get(vbl, VBL, VBL_INVALID);
	netsnmp_variable_list *var = v ? v->vars : NULL;
	if (!v) return FAILURE;
	for (int i = 1; var && i < index; i++) var = var->next_variable;
	if (index < 1 || !var) return fail(INDEX_INVALID);

	name->len = (int32_t)var->name_length;
	name->ptr = malloc(var->name_length * sizeof(uint32_t));
	for (size_t i = 0; i < var->name_length; i++) name->ptr[i] = (uint32_t)var->name[i];
	memset(value, 0, sizeof(smiVALUE));
	value->syntax = var->type;
	switch (var->type) {
	case ASN_INTEGER: case ASN_COUNTER: case ASN_GAUGE: case ASN_TIMETICKS: case ASN_UINTEGER:
		value->valueA = (int32_t)*var->val.integer;
		break;
	case ASN_COUNTER64:
		value->valueA = (int32_t)var->val.counter64->high;
		value->valueC = (int32_t)var->val.counter64->low;
		break;
	case ASN_OCTET_STR: case ASN_IPADDRESS: case ASN_OPAQUE: case ASN_NSAP:
		value->valueA = (int32_t)var->val_len;
		value->valueB = malloc(var->val_len + 1);
		memcpy(value->valueB, var->val.string, var->val_len);
		break;
	case ASN_OBJECT_ID:
		value->valueA = (int32_t)(var->val_len / sizeof(oid));
		value->valueB = malloc(var->val_len / sizeof(oid) * sizeof(uint32_t) + 1);
		for (int i = 0; i < value->valueA; i++) ((uint32_t *)value->valueB)[i] = (uint32_t)var->val.objid[i];
		break;
	}
	return SUCCESS;
}
