/*
 * Declares managed access to the Windows WinSNMP library (wsnmp32.dll): constant tables for ASN.1
 * tag classes, SNMP error statuses, PDU types, value syntaxes, generic traps and WinSNMP status
 * codes; sequential-layout structs that mirror the native smi descriptor types; a callback
 * delegate; and a method that turns numeric error codes into strings. A caller first calls
 * SnmpStartup or SnmpStartupEx, then opens a session, builds entities, varbind lists and PDUs from
 * handles, sends and receives messages, and frees every handle it got before closing the session
 * and calling the matching cleanup. The structs carry lengths and native pointers between these
 * calls, so the managed side never owns the buffers behind them.
 */
using System;
using System.Runtime.InteropServices;

namespace WorkTracer.Network
{
    /// <summary>
    /// Holds only static members and nested types, so nothing here keeps per-session state;
    /// session, entity, PDU and varbind-list handles are plain IntPtr values the caller must track
    /// and release.
    /// </summary>
    public  class SNMPAPI
    {
        #region Constants

        //  ASN.1 constants
        public const int ASN_APPLICATION = 0x40;
        /// <summary>
        /// Identifier-octet bits: the top two bits give the class (universal 0x00, application
        /// 0x40, context 0x80) and 0x20 marks a constructed encoding, so ASN_PRIVATE works out to
        /// 0x80 | 0x40 = 0xC0.
        /// </summary>
        public const int ASN_CONSTRUCTOR = 0x20;
        public const int ASN_CONTEXT = 0x80;
        public const int ASN_PRIMITIVE = 0x0;
        public const int ASN_PRIVATE = (ASN_CONTEXT | ASN_APPLICATION);
        public const int ASN_UNIVERSAL = 0x00;

        // Constants
        public const int MAXOBJIDSIZE = 128;
        public const int MAXOBJIDSTRSIZE = 1408;
        /// <summary>
        /// Size figure used for the vendor strings returned in smiVENDORINFO.
        /// </summary>
        public const int MAXVENDORINFO = 32;

        // SNMP error constants
        public const int SNMP_ERROR_AUTHORIZATIONERROR = 16;
        public const int SNMP_ERROR_BADVALUE = 3;
        public const int SNMP_ERROR_COMMITFAILED = 14;
        public const int SNMP_ERROR_GENERR = 5;
        public const int SNMP_ERROR_INCONSISTENTNAME = 18;
        public const int SNMP_ERROR_INCONSISTENTVALUE = 12;
        public const int SNMP_ERROR_NOACCESS = 6;
        public const int SNMP_ERROR_NOCREATION = 11;
        public const int SNMP_ERROR_NOERROR = 0;
        public const int SNMP_ERROR_NOSUCHNAME = 2;
        public const int SNMP_ERROR_NOTWRITABLE = 17;
        public const int SNMP_ERROR_READONLY = 4;
        public const int SNMP_ERROR_RESOURCEUNAVAILABLE = 13;
        public const int SNMP_ERROR_TOOBIG = 1;
        public const int SNMP_ERROR_UNDOFAILED = 15;
        public const int SNMP_ERROR_WRONGENCODING = 9;
        public const int SNMP_ERROR_WRONGLENGTH = 8;
        public const int SNMP_ERROR_WRONGTYPE = 7;
        public const int SNMP_ERROR_WRONGVALUE = 10;

        // SNMP PDU constants

        public const int SNMP_PDU_GET = 0xa0;
        public const int SNMP_PDU_GETBULK = 0xa5;
        public const int SNMP_PDU_GETNEXT = 0xa1;
        public const int SNMP_PDU_INFORM = 0xa6;
        public const int SNMP_PDU_RESPONSE = 0xa2;
        public const int SNMP_PDU_SET = 0xa3;
        public const int SNMP_PDU_TRAP = 0xa7;

        // SNMP syntax constants
        public const int SNMP_SYNTAX_BITS = 0x03;
        public const int SNMP_SYNTAX_CNTR = 0x41;
        public const int SNMP_SYNTAX_CNTR64 = 0x46;
        public const int SNMP_SYNTAX_ENDOFMIBVIEW = 0x82;
        public const int SNMP_SYNTAX_GAUGE = 0x42;
        public const int SNMP_SYNTAX_INT = 0x02;
        public const int SNMP_SYNTAX_INT32 = 0x47;
        public const int SNMP_SYNTAX_IPADDR = 0x40;
        public const int SNMP_SYNTAX_NOSUCHINSTANCE = 0x81;
        public const int SNMP_SYNTAX_NOSUCHOBJECT = 0x80;
        public const int SNMP_SYNTAX_NSAPADDR = 0x45;
        public const int SNMP_SYNTAX_NULL = 0x05;
        public const int SNMP_SYNTAX_OCTETS = 0x04;
        public const int SNMP_SYNTAX_OID = 0x06;
        public const int SNMP_SYNTAX_OPAQUE = 0x44;
        public const int SNMP_SYNTAX_SEQUENCE = 0x30;
        public const int SNMP_SYNTAX_TIMETICKS = 0x43;

        // SNMP trap constants
        public const int SNMP_TRAP_AUTHFAIL = 0x04;
        public const int SNMP_TRAP_COLDSTART = 0x00;
        public const int SNMP_TRAP_EGPNEIGHBORLOSS = 0x05;
        public const int SNMP_TRAP_ENTERPRISESPECIFIC = 0x06;
        public const int SNMP_TRAP_LINKDOWN = 0x02;
        public const int SNMP_TRAP_LINKUP = 0x03;
        public const int SNMP_TRAP_WARMSTART = 0x01;

        // SNMPAPI constants

        public const int SNMPAPI_FAILURE = 0x0;
        public const int SNMPAPI_M2M_SUPPORT = 0x3;
        public const int SNMPAPI_NO_SUPPORT = 0x0;
        public const int SNMPAPI_OFF = 0x0;
        public const int SNMPAPI_ON = 0x1;
        public const int SNMPAPI_SUCCESS = 0x1;

        /// <summary>
        /// Transport-layer error codes occupy 100 to 199, apart from the 0 to 18 error statuses, so
        /// one switch can map both ranges.
        /// </summary>
        public const int SNMPAPI_TL_IN_USE = 107;
        public const int SNMPAPI_TL_INVALID_PARAM = 106;
        public const int SNMPAPI_TL_NOT_AVAILABLE = 102;
        public const int SNMPAPI_TL_NOT_INITIALIZED = 100;
        public const int SNMPAPI_TL_NOT_SUPPORTED = 101;
        public const int SNMPAPI_TL_OTHER = 199;
        public const int SNMPAPI_TL_PDU_TOO_BIG = 109;
        public const int SNMPAPI_TL_RESOURCE_ERROR = 103;
        public const int SNMPAPI_TL_SRC_INVALID = 105;
        public const int SNMPAPI_TL_TIMEOUT = 108;
        public const int SNMPAPI_TL_UNDELIVERABLE = 104;

        /// <summary>
        /// Entity and context translation modes passed to SnmpSetTranslateMode and reported by
        /// SnmpGetTranslateMode and SnmpStartup.
        /// </summary>
        public const int SNMPAPI_TRANSLATED = 0;
        public const int SNMPAPI_UNTRANSLATED_V1 = 1;
        public const int SNMPAPI_UNTRANSLATED_V2 = 2;

        /// <summary>
        /// Support levels reported through the nLevel argument of SnmpStartup; M2M_SUPPORT (3) is
        /// the highest.
        /// </summary>
        public const int SNMPAPI_V1_SUPPORT = 0x1;
        public const int SNMPAPI_V2_SUPPORT = 0x2;

        #endregion // Constants

        #region Structures

        /// <summary>
        /// A 64-bit counter split into two 32-bit halves in native order; since the fields are
        /// signed, cast each to uint before rebuilding, e.g. hiPart 1 and loPart 5 give 1 × 2^32 +
        /// 5 = 4294967301.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct smiCNTR64
        {
            public System.Int32 hiPart;
            public System.Int32 loPart;
        }

        /// <summary>
        /// Length in bytes plus a pointer to native memory; buffers filled by the library are
        /// released with SnmpFreeDescriptor, not by the garbage collector.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct smiOCTETS
        {
            public int len;
            public System.IntPtr ptr;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct smiOID
        {
            public System.Int32 len;
            public System.IntPtr ptr;
        }
        /// <summary>
        /// User-defined type 
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct smiVALUE
        {
            /// <summary>
            /// Which syntax the value holds, one of the SNMP_SYNTAX_* tags; the fields after it
            /// overlay the native value union.
            /// </summary>
            public System.Int32 syntax;
            /// <summary>
            /// Holds the number for integer-like syntaxes, and the length when the syntax is an
            /// octet string or OID, matching the len field of smiOCTETS and smiOID.
            /// </summary>
            public System.Int32 valueA;
            /// <summary>
            /// Pointer to native data for octet-string and OID syntaxes, in the position of the ptr
            /// field of smiOCTETS and smiOID.
            /// </summary>
            public System.IntPtr valueB;
            public System.Int32 valueC;
            public System.Int32 valueD;
            public System.Int32 valueE;
            public System.Int32 valueF;
        }

        /// <summary>
        /// Filled by SnmpGetVendorInfo with the library vendor's name, contact, version strings and
        /// enterprise number.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct smiVENDORINFO
        {
            public char[] vendorName;
            public char[] vendorContact;
            public char[] vendorVersionId;
            public char[] vendorVersionDate;
            public System.Int32 vendorEnterprise;
        }

        #endregion // Structures

        #region Methods


        /// <summary>
        /// reqID is the request id that was given to SnmpCreatePdu for the message being cancelled.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpCancelMsg(IntPtr session, int reqID);

        /// <summary>
        /// Each successful SnmpStartup needs one matching call here; the Ex variants pair with each
        /// other the same way.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpCleanup();

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpCleanupEx();

        /// <summary>
        /// Ends a session from SnmpOpen or SnmpCreateSession; after this the session handle must
        /// not be passed to any other call.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpClose(IntPtr session);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpContextToStr(IntPtr context, smiOCTETS smiOctets);

        /// <summary>
        /// Varbind indexes used by SnmpGetVb and SnmpDeleteVb run from 1 to the count returned
        /// here.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpCountVbl(IntPtr vbl);

        /// <summary>
        /// Returns a PDU handle, or IntPtr.Zero on failure with the reason available from
        /// SnmpGetLastError; for GETBULK, error_status and error_index carry non-repeaters and
        /// max-repetitions.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern IntPtr SnmpCreatePdu(IntPtr session, int PDU_type, int request_id, int error_status, int error_index, IntPtr varbindlist);

        /// <summary>
        /// Notification goes either to the window given by hWnd and wMsg or to snmpCallBack; a
        /// managed delegate passed here must stay referenced for the whole session or the native
        /// side may call into a collected object.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern IntPtr SnmpCreateSession(IntPtr hWnd, int wMsg, SNMPAPI_CALLBACK_DELEGATE snmpCallBack, Int32 lpClientData);

        /// <summary>
        /// Returns a varbind-list handle that the caller later releases with SnmpFreeVbl.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern IntPtr SnmpCreateVbl(IntPtr session, ref smiOID name, ref smiVALUE value);

        /// <summary>
        /// Decoding and encoding both move the message bytes through the smiOCTETS buffer
        /// descriptor.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpDecodeMsg(IntPtr session, IntPtr srcEntity, IntPtr dstEntity, IntPtr context, IntPtr pdu, smiOCTETS msgBufDesc);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpDeleteVb(IntPtr vbl, int index);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpDuplicatePdu(IntPtr session, IntPtr PDU);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpDuplicateVbl(IntPtr session, IntPtr vbl);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpEncodeMsg(IntPtr session, IntPtr srcEntity, IntPtr dstEntity, IntPtr context, IntPtr pdu, smiOCTETS msgBufDesc);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpEntityToStr(IntPtr entity, Int32 size, string entityString);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpFreeContext(IntPtr context);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpFreeDescriptor(int syntax, smiOCTETS descriptor);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpFreeEntity(IntPtr entity);

        /// <summary>
        /// Releases a PDU handle from SnmpCreatePdu, SnmpDuplicatePdu or SnmpRecvMsg.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpFreePdu(IntPtr PDU);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpFreeVbl(IntPtr vbl);

        /// <summary>
        /// Reads the error code for the last failed call on this session; the result can be passed
        /// to SnmpApiErrorDescriptions.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetLastError(IntPtr session);

        /// <summary>
        /// Every field is written back through ref; the varbind-list handle returned in varbindlist
        /// belongs to the caller and is released with SnmpFreeVbl.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetPduData(IntPtr PDU, ref int PDU_type, ref int request_ID, ref int error_status, ref int error_index, ref IntPtr varbindlist);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetRetransmitMode(ref int nRetransmitMode);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetRetry(IntPtr hEntity, Int32 nPolicyRetry, Int32 nActualRetry);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetTimeout(ref IntPtr hEntity, Int32 nPolicyTimeout, Int32 nActualTimeout);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetTranslateMode(ref int nTranslateMode);

        /// <summary>
        /// index is 1-based; OID or octet data placed into name and Value is allocated by the
        /// library and released with SnmpFreeDescriptor.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetVb(IntPtr vbl, Int32 index, ref smiOID name, ref smiVALUE Value);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpGetVendorInfo(smiVENDORINFO vendorinfo);

        /// <summary>
        /// lStatus takes SNMPAPI_ON to start listening on the entity and SNMPAPI_OFF to stop.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpListen(IntPtr hEntity, uint lStatus);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpOidCompare(smiOID xOID, smiOID yOID, Int32 maxlen, Int32 result);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpOidCopy(smiOID srcOID, smiOID dstOID);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpOidToStr(smiOID srvOID, Int32 size, string lString);

        /// <summary>
        /// Opens a session that reports only through window messages, with no callback.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpOpen(IntPtr hWnd, int wMsg);

        /// <summary>
        /// Called after a notification arrives; the entity, context and PDU handles it returns are
        /// owned by the caller and each needs its own free call.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpRecvMsg(IntPtr session, ref IntPtr srcEntity, ref IntPtr dstEntity, ref IntPtr context, ref IntPtr PDU);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpRegister(IntPtr session, IntPtr srcEntity, IntPtr dstEntity, IntPtr context, smiOID notification, int state);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSendMsg(IntPtr session, IntPtr srcEntity, IntPtr dstEntity, IntPtr context, IntPtr PDU);

        /// <summary>
        /// non_repeaters and max_repetitions take effect only when PDU_type is SNMP_PDU_GETBULK.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSetPduData(IntPtr PDU, int PDU_type, int request_ID, int non_repeaters, int max_repetitions, IntPtr varbindlist);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSetPort(IntPtr hentity, int nPort);

        /// <summary>
        /// Takes SNMPAPI_ON or SNMPAPI_OFF to turn library-driven retransmission on or off.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSetRetransmitMode(int nRetransmitMode);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSetRetry(IntPtr hEntity, int nPolicyRetry);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSetTimeout(ref IntPtr hEntity, ref int nPolicyTimeout);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSetTranslateMode(int nTranslateMode);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpSetVb(int vbl, int index, smiOID name, smiVALUE Value);

        /// <summary>
        /// Must succeed before any other WinSNMP call; it reports the library version, the support
        /// level (one of the SNMPAPI_*_SUPPORT values) and the current translate and retransmit
        /// modes.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpStartup(ref int nMajorVersion, ref int nMinorVersion, ref int nLevel, ref int nTranslateMode, ref int nRetransmitMode);

        [DllImport("wsnmp32.dll")]
        public static extern int SnmpStartupEx(ref int nMajorVersion, ref int nMinorVersion, ref int nLevel, ref int nTranslateMode, ref int nRetransmitMode);

        [DllImport("wsnmp32.dll")]
        public static extern IntPtr SnmpStrToContext(IntPtr session, ref smiOCTETS lString);

        /// <summary>
        /// Returns an entity handle for the given address or name; each one is released with
        /// SnmpFreeEntity.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern IntPtr SnmpStrToEntity(IntPtr session, string strEntity);

        /// <summary>
        /// Parses a dotted object-identifier string into dstOID; the sub-identifier array it
        /// allocates is later released with SnmpFreeDescriptor using SNMP_SYNTAX_OID.
        /// </summary>
        [DllImport("wsnmp32.dll")]
        public static extern int SnmpStrToOid(string lString, ref smiOID dstOID);


        /// <summary>
        /// Prepares error description strings
        /// </summary>
        public static string SnmpApiErrorDescriptions(int o)
        {
            // Switches on the code and returns, for each case label, the result of passing that
            // case's string literal to 儼.刉.漢; codes 0 (NOERROR), 1 (TOOBIG) and any value without
            // a label fall through to the default branch.
            int o_ = o;
            switch (o_)
            {
                case SNMP_ERROR_NOSUCHNAME: return 儼.刉.漢("No such name");
                case SNMP_ERROR_BADVALUE: return 儼.刉.漢("SNMP error constants字符串字面值3332e899-5325-4786-b577-9f9e1de20f1f");
                case SNMP_ERROR_READONLY: return 儼.刉.漢("SNMP error constants字符串字面值edcce0ce-21cc-4cdc-8f29-7419df8e053d");
                case SNMP_ERROR_GENERR: return 儼.刉.漢("SNMP error constants字符串字面值a2498765-3c01-49ca-926b-49fc39cd7591");
                case SNMP_ERROR_NOACCESS: return 儼.刉.漢("SNMP error constants字符串字面值bbd1d653-6548-4e19-9cd7-57a2fcb8c19e");
                case SNMP_ERROR_WRONGTYPE: return 儼.刉.漢("SNMP error constants字符串字面值38222f30-9b8c-4f67-ba13-b75549edbee6");
                case SNMP_ERROR_WRONGLENGTH: return 儼.刉.漢("SNMP error constants字符串字面值34d4b314-65f8-43ba-918d-65bb4c2aebad");
                case SNMP_ERROR_WRONGENCODING: return 儼.刉.漢("SNMP error constants字符串字面值c6b6dbd5-7ac3-46cc-9c38-f6b1fb4b44c6");
                case SNMP_ERROR_WRONGVALUE: return 儼.刉.漢("SNMP error constants字符串字面值fcbdc79c-25f1-49d8-992f-7eb2b810507a");
                case SNMP_ERROR_NOCREATION: return 儼.刉.漢("SNMP error constants字符串字面值ec591513-efac-42c8-8ce1-16655b8b8878");
                case SNMP_ERROR_INCONSISTENTVALUE: return 儼.刉.漢("SNMP error constants字符串字面值1c348d94-c73c-49a6-91ea-1298b6b479f3");
                case SNMP_ERROR_RESOURCEUNAVAILABLE: return 儼.刉.漢("SNMP error constants字符串字面值96cfb729-458b-4190-9b27-e47bdd3c4ee2");
                case SNMP_ERROR_COMMITFAILED: return 儼.刉.漢("SNMP error constants字符串字面值ebf31c18-a8ef-44eb-93b9-5136c75f14b5");
                case SNMP_ERROR_UNDOFAILED: return 儼.刉.漢("SNMP error constants字符串字面值6abe99ab-5360-47c9-8ded-c604f3cd3a58");
                case SNMP_ERROR_AUTHORIZATIONERROR: return 儼.刉.漢("SNMP error constants字符串字面值6a20bf45-c7de-4f08-a30f-d58cfb5eb7b4");
                case SNMP_ERROR_NOTWRITABLE: return 儼.刉.漢("SNMP error constants字符串字面值374b6aa6-f181-4b94-8e42-70ae0573e78f");
                case SNMP_ERROR_INCONSISTENTNAME: return 儼.刉.漢("SNMP error constants字符串字面值037aa54c-505f-46d0-971b-8baf6b6c43a6");
                // Codes 19, 20 and 99 have no named constant here and are matched by their numeric
                // values.
                case 19: return 儼.刉.漢("SNMP error 19");
                case 20: return 儼.刉.漢("SNMP error 20");
                case 99: return 儼.刉.漢("SNMP error 99");
                // Cases from here on cover the transport-layer codes 100 to 109 and 199.
                case SNMPAPI_TL_NOT_INITIALIZED: return 儼.刉.漢("SNMP error constants字符串字面值a2b5c390-a7f2-425d-98a4-319241f9ce13");
                case SNMPAPI_TL_NOT_SUPPORTED: return 儼.刉.漢("SNMP error constants字符串字面值a49e49f6-0eed-465c-9c4f-d1d99b925b97");
                case SNMPAPI_TL_NOT_AVAILABLE: return 儼.刉.漢("SNMP error constants字符串字面值e1bde437-ebb4-4939-b64f-47c560997462");
                case SNMPAPI_TL_RESOURCE_ERROR: return 儼.刉.漢("SNMP error constants字符串字面值09134dbe-bc5e-45bf-a967-3daf718c2c9a");
                case SNMPAPI_TL_UNDELIVERABLE: return 儼.刉.漢("SNMP error constants字符串字面值9d198c88-8241-4641-9a5e-1305290b9674");
                case SNMPAPI_TL_SRC_INVALID: return 儼.刉.漢("SNMP error constants字符串字面值9509f831-79f0-44c5-96bd-7fc41e2a71ec");
                case SNMPAPI_TL_INVALID_PARAM: return 儼.刉.漢("SNMP error constants字符串字面值adfbc811-536c-40bf-8f0b-40882e6e8d21");
                case SNMPAPI_TL_IN_USE: return 儼.刉.漢("SNMP error constants字符串字面值2aef5f93-5910-459d-8f3f-9fa355d98674");
                case SNMPAPI_TL_TIMEOUT: return 儼.刉.漢("SNMP error constants字符串字面值a4a9219d-a4c8-4731-9fd3-93ce7da45f31");
                case SNMPAPI_TL_PDU_TOO_BIG: return 儼.刉.漢("SNMP error constants字符串字面值1d7e0f28-4bcc-40a6-84f6-040c9a64e3a6");
                case SNMPAPI_TL_OTHER: return 儼.刉.漢("SNMP error constants字符串字面值4bf94fa7-798e-4ee1-a5a5-e3d8941c92c4");
                // Reached for every code not listed above, including negative numbers and gaps
                // such as 21 to 98 or 110 to 198.
                default: return 儼.刉.漢("SNMP error constants字符串字面值2c37966e-4ef2-4fe8-9759-57c08ee93028");
            }
        }

        #endregion // Methods

        #region Delegates

        /// <summary>
        /// Signature the library calls back for session events when SnmpCreateSession was given a
        /// delegate instead of a window; lpClientData carries back the value supplied to
        /// SnmpCreateSession.
        /// </summary>
        public delegate int SNMPAPI_CALLBACK_DELEGATE(
            IntPtr session, 
            IntPtr srcEntity, 
            int reqID,
            int nFunction, 
            int pDU, 
            IntPtr lpClientData
        );

        #endregion // Delegates

    } // end SNMPAPI class



} // end WorkTracer.Network namespace
