/*
 * SnmpManager: the native SNMP library that SnmpListener.cs (class SnmpManager) P/Invokes.
 * Written on Debian's net-snmp (libsnmp-dev). One SNMP v2c GET of many OIDs per call; the
 * results stay in a handle until free_messages. Each message is keyed by the OID string as the
 * caller passed it; on failure get_many returns non-zero and the messages' values carry the error.
 */
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <net-snmp/net-snmp-config.h>
#include <net-snmp/net-snmp-includes.h>

typedef struct {
    char *host_addr;
    char *community_name;
} SessionDetails;

typedef struct {
    char *name;
    char *value;
    char *type;
} Message;

typedef struct {
    int count;
    Message *messages;
} MessageHandle;

static const char *type_name(u_char type)
{
    switch (type) {
    case ASN_INTEGER: return "INTEGER";
    case ASN_OCTET_STR: return "STRING";
    case ASN_OBJECT_ID: return "OID";
    case ASN_IPADDRESS: return "IpAddress";
    case ASN_COUNTER: return "Counter32";
    case ASN_GAUGE: return "Gauge32";
    case ASN_TIMETICKS: return "Timeticks";
    case ASN_OPAQUE: return "Opaque";
    case ASN_COUNTER64: return "Counter64";
    case ASN_NULL: return "NULL";
    case SNMP_NOSUCHOBJECT: return "noSuchObject";
    case SNMP_NOSUCHINSTANCE: return "noSuchInstance";
    case SNMP_ENDOFMIBVIEW: return "endOfMibView";
    default: return "UNKNOWN";
    }
}

/* Printable strings are given as they are; anything else as net-snmp prints it (quick print). */
static void value_text(char *buf, size_t len, netsnmp_variable_list *vars)
{
    size_t i;
    if (vars->type == ASN_OCTET_STR) {
        for (i = 0; i < vars->val_len && (isprint(vars->val.string[i]) || isspace(vars->val.string[i])); i++)
            ;
        if (i == vars->val_len) {
            snprintf(buf, len, "%.*s", (int)vars->val_len, (char *)vars->val.string);
            return;
        }
    }
    snprint_value(buf, len, vars->name, vars->name_length, vars);
}

static void add_message(MessageHandle *h, const char *name, const char *value, const char *type)
{
    Message *m;
    h->messages = realloc(h->messages, sizeof(Message) * (h->count + 1));
    m = &h->messages[h->count++];
    m->name = strdup(name ? name : "");
    m->value = strdup(value ? value : "");
    m->type = strdup(type ? type : "");
}

void snmp_init(void)
{
    netsnmp_ds_set_boolean(NETSNMP_DS_LIBRARY_ID, NETSNMP_DS_LIB_QUICK_PRINT, 1);
    init_snmp("SnmpManager");
}

int get_many(char **oids, int length, void **message_handle, SessionDetails *details)
{
    netsnmp_session session, *ss;
    netsnmp_pdu *pdu, *response = NULL;
    netsnmp_variable_list *vars;
    MessageHandle *h = calloc(1, sizeof(MessageHandle));
    oid name[MAX_OID_LEN];
    size_t name_len;
    char buf[2048];
    int i, status, result = 0;

    *message_handle = h;

    snmp_sess_init(&session);
    session.version = SNMP_VERSION_2c;
    session.peername = details->host_addr;
    session.community = (u_char *)details->community_name;
    session.community_len = strlen(details->community_name);

    ss = snmp_sess_open(&session);
    if (ss == NULL) {
        add_message(h, "", snmp_api_errstring(snmp_errno), "ERROR");
        return 1;
    }

    pdu = snmp_pdu_create(SNMP_MSG_GET);
    for (i = 0; i < length; i++) {
        name_len = MAX_OID_LEN;
        if (!read_objid(oids[i], name, &name_len)) {
            snprintf(buf, sizeof buf, "Unknown OID %s: %s", oids[i], snmp_api_errstring(snmp_errno));
            add_message(h, oids[i], buf, "ERROR");
            result = 1;
            continue;
        }
        snmp_add_null_var(pdu, name, name_len);
    }
    if (result != 0) {
        snmp_free_pdu(pdu);
        snmp_sess_close(ss);
        return result;
    }

    status = snmp_sess_synch_response(ss, pdu, &response);
    if (status == STAT_SUCCESS && response->errstat == SNMP_ERR_NOERROR) {
        for (vars = response->variables, i = 0; vars; vars = vars->next_variable, i++) {
            value_text(buf, sizeof buf, vars);
            add_message(h, i < length ? oids[i] : "", buf, type_name(vars->type));
        }
    } else if (status == STAT_SUCCESS) {
        add_message(h, "", snmp_errstring(response->errstat), "ERROR");
        result = 1;
    } else if (status == STAT_TIMEOUT) {
        snprintf(buf, sizeof buf, "Timeout: No Response from %s", details->host_addr);
        add_message(h, "", buf, "ERROR");
        result = 1;
    } else {
        add_message(h, "", snmp_api_errstring(snmp_errno), "ERROR");
        result = 1;
    }

    if (response)
        snmp_free_pdu(response);
    snmp_sess_close(ss);
    return result;
}

void interpret_messages(void *message_handle, int *num_results, Message **results)
{
    MessageHandle *h = message_handle;
    *num_results = h ? h->count : 0;
    *results = h ? h->messages : NULL;
}

void free_messages(void *message_handle)
{
    MessageHandle *h = message_handle;
    int i;
    if (h == NULL)
        return;
    for (i = 0; i < h->count; i++) {
        free(h->messages[i].name);
        free(h->messages[i].value);
        free(h->messages[i].type);
    }
    free(h->messages);
    free(h);
}
