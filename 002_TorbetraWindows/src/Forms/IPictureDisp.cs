using System.Runtime.InteropServices;

namespace stdole
{
    /// <summary>
    /// OLE picture interface (IPictureDisp) that PictureConverter hands to and takes from COM.
    /// </summary>
    [ComImport, Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPictureDisp
    {
    }

    /// <summary>
    /// The OLE standard picture, seen through its IPictureDisp.
    /// </summary>
    [ComImport, Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface StdPicture : IPictureDisp
    {
    }
}
