// STAND-IN for the ActiveDs type library's interop assembly (Windows ADSI, not available here):
// only the large-integer interface that LDAPDomain reads lastLogon-like values through. Nothing on
// this machine hands out such an object, so LDAPDomain's cast finds none and it reports no time.

namespace Interop.ActiveDs
{
    public interface IADsLargeInteger
    {
        int HighPart { get; set; }
        int LowPart { get; set; }
    }
}
