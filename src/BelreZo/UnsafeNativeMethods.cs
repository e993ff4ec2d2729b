// The COM interfaces and structures that Container implements and hands on. System.Windows.Forms
// declares the same ones internally; these are the public copies, with the standard IIDs.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BelreZo
{
    /// <summary>
    /// Methods must stay in their declared order: for an IUnknown-based ComImport interface that
    /// order is the vtable slot order, so reordering, removing or inserting a method sends calls to
    /// the wrong native function.
    /// </summary>
    public static class UnsafeNativeMethods
    {
        /// <summary>
        /// PreserveSig methods hand back the HRESULT as an int, with S_OK being 0; methods without
        /// it throw on a failing HRESULT instead.
        /// </summary>
        [ComImport, Guid("B196B288-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleControl
        {
            /// <summary>
            /// [Out] marks the structure as filled in by the callee.
            /// </summary>
            [PreserveSig] int GetControlInfo([Out] NativeMethods.tagCONTROLINFO pCI);
            /// <summary>
            /// The message is passed by reference because MSG is a struct.
            /// </summary>
            [PreserveSig] int OnMnemonic(ref NativeMethods.MSG pMsg);
            [PreserveSig] int OnAmbientPropertyChange(int dispID);
            [PreserveSig] int FreezeEvents(int bFreeze);
        }

        [ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleObject
        {
            [PreserveSig] int SetClientSite(IOleClientSite pClientSite);
            /// <summary>
            /// Without PreserveSig, the native out parameter becomes the return value and a failing
            /// HRESULT throws.
            /// </summary>
            IOleClientSite GetClientSite();
            /// <summary>
            /// LPWStr marshals both names as null-terminated UTF-16 strings.
            /// </summary>
            [PreserveSig] int SetHostNames([MarshalAs(UnmanagedType.LPWStr)] string szContainerApp, [MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);
            [PreserveSig] int Close(int dwSaveOption);
            [PreserveSig] int SetMoniker(int dwWhichMoniker, object pmk);
            [PreserveSig] int GetMoniker(int dwAssign, int dwWhichMoniker, out object moniker);
            [PreserveSig] int InitFromData(IDataObject pDataObject, int fCreation, int dwReserved);
            [PreserveSig] int GetClipboardData(int dwReserved, out IDataObject data);
            /// <summary>
            /// lpmsg and hwndParent are raw pointers, so callers can pass IntPtr.Zero; lprcPosRect
            /// is a class, so it can be null, as both the example and the tests pass it.
            /// </summary>
            [PreserveSig] int DoVerb(int iVerb, IntPtr lpmsg, IOleClientSite pActiveSite, int lindex, IntPtr hwndParent, NativeMethods.COMRECT lprcPosRect);
            [PreserveSig] int EnumVerbs(out IEnumOLEVERB e);
            [PreserveSig] int OleUpdate();
            [PreserveSig] int IsUpToDate();
            [PreserveSig] int GetUserClassID(ref Guid pClsid);
            [PreserveSig] int GetUserType(int dwFormOfType, [MarshalAs(UnmanagedType.LPWStr)] out string userType);
            [PreserveSig] int SetExtent(int dwDrawAspect, NativeMethods.tagSIZEL pSizel);
            /// <summary>
            /// The caller supplies the tagSIZEL object and the callee writes the extent into it.
            /// </summary>
            [PreserveSig] int GetExtent(int dwDrawAspect, [Out] NativeMethods.tagSIZEL pSizel);
            [PreserveSig] int Advise(IAdviseSink pAdvSink, out int cookie);
            [PreserveSig] int Unadvise(int dwConnection);
            [PreserveSig] int EnumAdvise(out IEnumSTATDATA e);
            [PreserveSig] int GetMiscStatus(int dwAspect, out int misc);
            [PreserveSig] int SetColorScheme(NativeMethods.tagLOGPALETTE pLogpal);
        }

        /// <summary>
        /// The native interface derives from IOleWindow, so its first two slots repeat GetWindow
        /// and ContextSensitiveHelp; .NET interop needs them declared again rather than inherited.
        /// </summary>
        [ComImport, Guid("00000113-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleInPlaceObject
        {
            [PreserveSig] int GetWindow(out IntPtr hwnd);
            void ContextSensitiveHelp(int fEnterMode);
            void InPlaceDeactivate();
            [PreserveSig] int UIDeactivate();
            void SetObjectRects(NativeMethods.COMRECT lprcPosRect, NativeMethods.COMRECT lprcClipRect);
            void ReactivateAndUndo();
        }

        /// <summary>
        /// This interface also derives from IOleWindow, so it starts with the same two methods in
        /// the same order.
        /// </summary>
        [ComImport, Guid("00000117-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleInPlaceActiveObject
        {
            [PreserveSig] int GetWindow(out IntPtr hwnd);
            void ContextSensitiveHelp(int fEnterMode);
            /// <summary>
            /// TranslateAccelerator keeps its HRESULT, so the caller reads success codes as values
            /// instead of catching exceptions.
            /// </summary>
            [PreserveSig] int TranslateAccelerator(ref NativeMethods.MSG lpmsg);
            void OnFrameWindowActivate(bool fActivate);
            void OnDocWindowActivate(int fActivate);
            void ResizeBorder(NativeMethods.COMRECT prcBorder, IOleInPlaceUIWindow pUIWindow, bool fFrameWindow);
            void EnableModeless(int fEnable);
        }

        [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleWindow
        {
            [PreserveSig] int GetWindow(out IntPtr hwnd);
            void ContextSensitiveHelp(int fEnterMode);
        }

        [ComImport, Guid("0000010D-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IViewObject
        {
            [PreserveSig] int Draw(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, NativeMethods.COMRECT lprcBounds, NativeMethods.COMRECT lprcWBounds, IntPtr pfnContinue, int dwContinue);
            [PreserveSig] int GetColorSet(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hicTargetDev, [Out] NativeMethods.tagLOGPALETTE ppColorSet);
            [PreserveSig] int Freeze(int dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze);
            [PreserveSig] int Unfreeze(int dwFreeze);
            void SetAdvise(int aspects, int advf, IAdviseSink pAdvSink);
            void GetAdvise([Out] int[] paspects, [Out] int[] advf, [Out] IAdviseSink[] pAdvSink);
        }

        /// <summary>
        /// IViewObject2 extends IViewObject natively, so its slots repeat all six IViewObject
        /// methods before the added GetExtent. Unlike IViewObject.Draw, Draw here is not
        /// PreserveSig, so a failing HRESULT throws.
        /// </summary>
        [ComImport, Guid("00000127-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IViewObject2
        {
            void Draw(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, NativeMethods.COMRECT lprcBounds, NativeMethods.COMRECT lprcWBounds, IntPtr pfnContinue, int dwContinue);
            [PreserveSig] int GetColorSet(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hicTargetDev, NativeMethods.tagLOGPALETTE ppColorSet);
            [PreserveSig] int Freeze(int dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze);
            [PreserveSig] int Unfreeze(int dwFreeze);
            void SetAdvise(int aspects, int advf, IAdviseSink pAdvSink);
            void GetAdvise([Out] int[] paspects, [Out] int[] advf, [Out] IAdviseSink[] pAdvSink);
            /// <summary>
            /// The extent is written into the supplied tagSIZEL.
            /// </summary>
            void GetExtent(int dwDrawAspect, int lindex, NativeMethods.tagDVTARGETDEVICE ptd, [Out] NativeMethods.tagSIZEL lpsizel);
        }

        /// <summary>
        /// The persistence interfaces each start with GetClassID, their IPersist slot, which is why
        /// a caller can ask any of them for the class ID.
        /// </summary>
        [ComImport, Guid("0000010C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPersist
        {
            void GetClassID(out Guid pClassID);
        }

        [ComImport, Guid("7FD52380-4E07-101B-AE2D-08002B2EC713"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPersistStreamInit
        {
            void GetClassID(out Guid pClassID);
            [PreserveSig] int IsDirty();
            void Load(IStream pstm);
            void Save(IStream pstm, bool fClearDirty);
            void GetSizeMax(long pcbSize);
            void InitNew();
        }

        [ComImport, Guid("37D84F60-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPersistPropertyBag
        {
            void GetClassID(out Guid pClassID);
            void InitNew();
            void Load(IPropertyBag pPropBag, IErrorLog pErrorLog);
            void Save(IPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties);
        }

        [ComImport, Guid("0000010A-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPersistStorage
        {
            void GetClassID(out Guid pClassID);
            [PreserveSig] int IsDirty();
            void InitNew(IStorage pstg);
            /// <summary>
            /// Load returns its HRESULT, while the other methods of this interface throw on
            /// failure.
            /// </summary>
            [PreserveSig] int Load(IStorage pstg);
            void Save(IStorage pStgSave, bool fSameAsLoad);
            void SaveCompleted(IStorage pStgNew);
            void HandsOffStorage();
        }

        /// <summary>
        /// One QuickActivate call passes the container's settings in tagQACONTAINER and receives
        /// the control's answers in tagQACONTROL.
        /// </summary>
        [ComImport, Guid("CF51ED10-62FE-11CF-BF86-00A0C9034836"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IQuickActivate
        {
            /// <summary>
            /// [In] marks the container structure as read by the callee, and [Out] marks the
            /// control structure as filled by it.
            /// </summary>
            void QuickActivate([In] tagQACONTAINER pQaContainer, [Out] tagQACONTROL pQaControl);
            void SetContentExtent(NativeMethods.tagSIZEL pSizel);
            void GetContentExtent(NativeMethods.tagSIZEL pSizel);
        }

        /// <summary>
        /// The empty interfaces serve only as typed interface pointers that are handed on; none of
        /// their methods can be called, and any method added to them must begin at the first slot
        /// after IUnknown.
        /// </summary>
        [ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleClientSite
        {
        }

        [ComImport, Guid("00000104-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IEnumOLEVERB
        {
        }

        [ComImport, Guid("00000115-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleInPlaceUIWindow
        {
        }

        [ComImport, Guid("0000000C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IStream
        {
        }

        [ComImport, Guid("0000000B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IStorage
        {
        }

        [ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPropertyBag
        {
        }

        [ComImport, Guid("3127CA40-446E-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IErrorLog
        {
        }

        /// <summary>
        /// Field order mirrors the native structure; cbSize starts as the marshaled size, so the
        /// caller does not have to set it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public sealed class tagQACONTAINER
        {
            public int cbSize = Marshal.SizeOf(typeof(tagQACONTAINER));
            public IOleClientSite pClientSite;
            /// <summary>
            /// MarshalAs Interface makes these object fields travel as COM interface pointers
            /// rather than as the VARIANT an object field marshals to by default.
            /// </summary>
            [MarshalAs(UnmanagedType.Interface)] public object pAdviseSink;
            [MarshalAs(UnmanagedType.Interface)] public object pPropertyNotifySink;
            [MarshalAs(UnmanagedType.Interface)] public object pUnkEventSink;
            public int dwAmbientFlags;
            /// <summary>
            /// The colours travel as 32-bit unsigned values.
            /// </summary>
            public uint colorFore;
            public uint colorBack;
            [MarshalAs(UnmanagedType.Interface)] public object pFont;
            [MarshalAs(UnmanagedType.Interface)] public object pUndoMgr;
            public int dwAppearance;
            public int lcid;
            /// <summary>
            /// hpal starts as IntPtr.Zero, which means no palette handle.
            /// </summary>
            public IntPtr hpal = IntPtr.Zero;
            [MarshalAs(UnmanagedType.Interface)] public object pBindHost;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class tagQACONTROL
        {
            /// <summary>
            /// This is the output half of QuickActivate; its cbSize is preset the same way.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(tagQACONTROL));
            public int dwMiscStatus;
            public int dwViewStatus;
            public int dwEventCookie;
            public int dwPropNotifyCookie;
            public int dwPointerActivationPolicy;
        }
    }
}
