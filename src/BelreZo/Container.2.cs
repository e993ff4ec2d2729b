/*
 * Exposes a COM-visible ActiveX control that wraps a Contents hosting control. Each OLE interface
 * method finds the method of the same interface and name on the hosting control's type, calls it
 * through reflection, and copies any output arguments or structure fields back to the COM caller.
 * A second group of public methods passes script-language queries and the zenOnInit/zenOnExit
 * calls on to an external user control held by the host, and answers with fixed defaults when that
 * control lacks the method. Static register and unregister hooks add and remove the extra registry
 * entries that mark the class as a control. The hosting control is created in the constructor and
 * lives until IOleObject.Close disposes it and clears the field; after that, any member that
 * reaches it throws a NullReferenceException.
 */
using System;

namespace BelreZo
{
    /// <summary>
    /// The ProgId and Guid attributes fix the name and CLSID under which COM creates this class.
    /// AutoDual puts the public members, such as the script queries and the external-control
    /// properties, on a class interface that both early-bound and late-bound clients can use. The
    /// OLE interfaces are implemented explicitly, so they stay off that class interface and are
    /// reached only through QueryInterface. Deriving from Component gives the class the standard
    /// Dispose pattern.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("BelreZo.Container")]
    [System.Runtime.InteropServices.Guid("3F0F2972-D019-4172-B890-8EBB915FDC77")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class Container : System.ComponentModel.Component
        , UnsafeNativeMethods.IOleControl
        , UnsafeNativeMethods.IOleObject
        , UnsafeNativeMethods.IOleInPlaceObject
        , UnsafeNativeMethods.IOleInPlaceActiveObject
        , UnsafeNativeMethods.IOleWindow
        , UnsafeNativeMethods.IViewObject
        , UnsafeNativeMethods.IViewObject2
        , UnsafeNativeMethods.IPersist
        , UnsafeNativeMethods.IPersistStreamInit
        , UnsafeNativeMethods.IPersistPropertyBag
        , UnsafeNativeMethods.IPersistStorage
        , UnsafeNativeMethods.IQuickActivate
        , System.Windows.Forms.IWin32Window
        , System.IDisposable
    {
        /// <summary>
        /// This binder is shared by every instance and thread because it is static. It is passed to
        /// Invoke on the calls whose arguments include rectangle, size or other structure types.
        /// When an argument's type does not match the target parameter, reflection asks the binder
        /// to convert it, so it bridges this assembly's NativeMethods types and the parameter types
        /// the hosting control expects.
        /// </summary>
        private static MyBinder m_cRectBinder = new MyBinder();

        /// <summary>
        /// The one control that every forwarded OLE call, draw call and script query is routed to.
        /// It is set in the constructor and set to null only by IOleObject.Close, which also
        /// disposes it. Nothing recreates it, so an instance is not usable after Close.
        /// </summary>
        private Contents m_cHostingControl = null;

        public Container()
        {
            // The hosting control is created eagerly, so it already exists when COM starts calling
            // the interface methods right after creation.
            m_cHostingControl = new Contents();
        }
        /// <summary>
        /// Determines if this script type can use variables
        /// * Required function for all script languages
        /// </summary>
        /// <returns>returns zero if not and non-zero if it can</returns>
        public Int16 CanUseVariables()
        {
            // The name is checked first so that a user control without the method gets the
            // built-in default instead of failing. The result is unboxed straight to Int16, so the
            // external method must return exactly a short; a boxed int would throw
            // InvalidCastException.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("CanUseVariables"))
            {
                return (Int16)m_cHostingControl.ExternalUserControl_Invoke("CanUseVariables");
            }

            // The default answer, 1, is non-zero, which means variables can be used.
            return 1;
        }

        /// <summary>
        /// Returns what types of variables can be used
        /// * Required function for all script languages
        /// </summary>
        /// <returns>
        /// * TYPEVARIABLE_INTEGER: bit 0 = 1 Integer Variables
        /// * TYPEVARIABLE_STRING: bit 1 = 2 String Variables
        /// * TYPEVARIABLE_FLOATING: bit 2 = 4 Floating point variables
        /// * TYPEVARIABLE_POINTER: bit 3 = 8 pointer variables
        /// * TYPEVARIABLE_STREAM: bit 4 = 16 Streamed variables (Text files)
        /// * OR all the types you require together.
        /// </returns>
        public Int16 VariableTypes()
        {
            // This follows the same check-then-invoke pattern as CanUseVariables. The external
            // control's return value must be a boxed Int16 holding the OR of the bit flags listed
            // above.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("VariableTypes"))
            {
                return (Int16)m_cHostingControl.ExternalUserControl_Invoke("VariableTypes");
            }

            // 32767 is 0x7FFF, so bits 0 through 14 are all set. That covers every listed flag: 1
            // | 2 | 4 | 8 | 16 = 31 is contained in it. It is also the largest value an Int16 can
            // hold.
            return 32767;
        }

        /// <summary>
        /// Returns the maximum number of variables
        /// * Required function for all script languages
        /// </summary>
        /// <returns>returns: maximum number of variables this script can use</returns>
        public Int16 MaxVariables()
        {
            // If the external control has its own limit, it is used unchanged. It must come back
            // as a boxed short, or the unboxing cast throws.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("MaxVariables"))
            {
                return (Int16)m_cHostingControl.ExternalUserControl_Invoke("MaxVariables");
            }

            // The default limit is 100 variables when the external control does not supply one.
            return 100;
        }

        /// <summary>
        /// called when the zenario_grid is created
        /// </summary>
        /// <param name="dispElement">element containing the control</param>
        /// <returns>return non zero if the control is OK and it can continue</returns>
        public Boolean zenOnInit(Object dispElement)
        {
            // The element object is passed through unchanged as the only argument. The external
            // method must return a boxed Boolean, because the cast unboxes exactly that type.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("zenOnInit"))
            {
                return (Boolean)m_cHostingControl.ExternalUserControl_Invoke("zenOnInit", dispElement);
            }

            // With no handler on the external control, initialisation is reported as successful so
            // the caller continues.
            return true;
        }

        /// <summary>
        /// Called when the design changes and may not work with an element anymore
        /// </summary>
        /// <returns>return non zero if can continue - Elements not shown anymore this is the break point</returns>
        public Boolean zenOnExit()
        {
            // This is the exit counterpart of zenOnInit and takes no arguments. The external
            // result must be a boxed Boolean.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("zenOnExit"))
            {
                return (Boolean)m_cHostingControl.ExternalUserControl_Invoke("zenOnExit");
            }

            // If no handler exists, exit is reported as allowed.
            return true;
        }

        /// <summary>
        /// This property passes straight through to the hosting control, so reads and writes act on
        /// the current Contents instance. After Close the field is null and both accessors throw.
        /// </summary>
        public string ExternalUserControlAssemblyName
        {
            get
            {
                return m_cHostingControl.ExternalUserControlAssemblyName;
            }
            set
            {
                m_cHostingControl.ExternalUserControlAssemblyName = value;
            }
        }

        /// <summary>
        /// This is a pass-through like ExternalUserControlAssemblyName. The pair of values names
        /// the assembly and class that the host uses for its external user control.
        /// </summary>
        public string ExternalUserControlClassname
        {
            get
            {
                return m_cHostingControl.ExternalUserControlClassname;
            }
            set
            {
                m_cHostingControl.ExternalUserControlClassname = value;
            }
        }

        /// <summary>
        /// The assembly and class names are handed to the host, together with an empty string as
        /// its third argument. The result is the host's success flag returned unchanged.
        /// </summary>
        public bool CreateExternalUserControl(string strAssemblyName, string strUserControlClassname)
        {
            return m_cHostingControl.CreateExternalUserControl(strAssemblyName, strUserControlClassname, "");
        }

        /// <summary>
        /// Setting a property is delegated entirely to the hosting control. Any validation or
        /// failure for an unknown property name happens there.
        /// </summary>
        public void SetExternalUserControlProperty(string strPropertyname, object obValue)
        {
            m_cHostingControl.SetExternalUserControlProperty(strPropertyname, obValue);
        }

        /// <summary>
        /// Returns whatever the hosting control gives back for the named property, boxed as object.
        /// </summary>
        public object GetExternalUserControlProperty(string strPropertyname)
        {
            return m_cHostingControl.GetExternalUserControlProperty(strPropertyname);
        }

        /// <summary>
        /// Registration runs this during COM registration of the assembly, after the standard CLSID
        /// entries have been written. It adds the keys that mark the class as an insertable
        /// control. It only runs for types that implement IOleControl, and it does nothing if the
        /// CLSID key is not already present.
        /// </summary>
        [System.Runtime.InteropServices.ComRegisterFunction]
        public static void ActiveXRegister(System.Type type)
        {
            // A null type is rejected before any registry access, so no half-written entries are
            // left.
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            System.Type iface = typeof(UnsafeNativeMethods.IOleControl);

            // Any other COM-visible class in the assembly is skipped here, because registration
            // calls this hook for each type that declares it.
            if (!iface.IsAssignableFrom(type))
            {
                return;
            }

            // The GUID is upper-cased and wrapped in braces, which gives a path of the form
            // CLSID\{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX} under HKEY_CLASSES_ROOT.
            string subKeyFormat = @"CLSID\{" + type.GUID.ToString().ToUpper() + "}";
            // The key is opened writable, not created. Its absence means standard registration has
            // not run, and the method quietly returns.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subKeyFormat, true);
            
            if (key == null)
            {
                return;
            }

            // An empty "Control" subkey is created and closed at once. Only its presence matters.
            key.CreateSubKey("Control").Close();

            // A category subkey named by a fixed GUID is written under "Implemented Categories".
            // Both keys are closed right away, innermost first.
            Microsoft.Win32.RegistryKey catKey = key.CreateSubKey("Implemented Categories");
            Microsoft.Win32.RegistryKey subCatKey = catKey.CreateSubKey("{40FC6ED4-2438-11CF-A3DB-080036F12502}");

            subCatKey.Close();
            catKey.Close();

            // The four OLEMISC flags are ORed into a single integer. The combined value is what
            // containers read before they create the control.
            int miscStatus = NativeMethods.OLEMISC_ACTIVATEWHENVISIBLE |
                             NativeMethods.OLEMISC_SETCLIENTSITEFIRST |
                             NativeMethods.OLEMISC_INSIDEOUT |
                             NativeMethods.OLEMISC_RECOMPOSEONRESIZE;

            Microsoft.Win32.RegistryKey miscStatusKey = key.CreateSubKey("MiscStatus");

            // Writing to the empty name sets the key's default value. The flags are stored as a
            // decimal string, not as a DWORD.
            miscStatusKey.SetValue("", miscStatus.ToString());
            miscStatusKey.Close();

            // The type-library GUID and version both come from the assembly that defines the type.
            // The version is read even when it ends up unused.
            System.Guid guid = System.Runtime.InteropServices.Marshal.GetTypeLibGuidForAssembly(type.Assembly);
            System.Version ver = type.Assembly.GetName().Version;

            // The TypeLib and Version keys are written only when the assembly has a non-empty
            // type-library GUID.
            if (guid != System.Guid.Empty)
            {
                Microsoft.Win32.RegistryKey typeLibKey = key.CreateSubKey("TypeLib"); typeLibKey.SetValue("", "{" + guid.ToString() + "}");
                typeLibKey.Close();

                Microsoft.Win32.RegistryKey versionKey = key.CreateSubKey("Version"); versionKey.SetValue("", ver.Major.ToString() + "." + ver.Minor.ToString());
                versionKey.Close();
            }

            // InprocServer32 is opened rather than created, so the standard registration step must
            // already have written it for this line to get a key back.
            Microsoft.Win32.RegistryKey ipcServerKey = key.OpenSubKey("InprocServer32", true);
            // CodeBase is set from the executing assembly, which is the one containing this code,
            // rather than from type.Assembly. The two are the same only when the control type
            // lives in this assembly.
            ipcServerKey.SetValue("CodeBase", System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            ipcServerKey.Close();

            key.Close();
        }

        /// <summary>
        /// This reverses ActiveXRegister during COM unregistration, with the same null check, the
        /// same IOleControl filter and the same CLSID key lookup. Each removal tolerates missing
        /// entries, so running it on a partly registered class still completes.
        /// </summary>
        [System.Runtime.InteropServices.ComUnregisterFunction]
        protected static void ActiveXUnregister(System.Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            System.Type iface = typeof(UnsafeNativeMethods.IOleControl);

            // Types that do not implement IOleControl were never given the extra keys, so they are
            // skipped.
            if (!iface.IsAssignableFrom(type))
            {
                return;
            }

            string subKeyFormat = @"CLSID\{" + type.GUID.ToString().ToUpper() + "}";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subKeyFormat, true);

            if (key == null)
            {
                return;
            }

            // Passing false makes each delete succeed silently when the subkey was never created,
            // for instance when TypeLib and Version were skipped because of an empty type-library
            // GUID.
            key.DeleteSubKey("Control", false);
            key.DeleteSubKey("MiscStatus", false);
            key.DeleteSubKey("TypeLib", false);
            key.DeleteSubKey("Version", false);

            // Only the category subkey written at registration is removed. The "Implemented
            // Categories" key itself is left in place, and it must exist for this call to return a
            // key.
            Microsoft.Win32.RegistryKey catKey = key.OpenSubKey("Implemented Categories", true);

            catKey.DeleteSubKey("{40FC6ED4-2438-11CF-A3DB-080036F12502}", false);

            catKey.Close();

            Microsoft.Win32.RegistryKey ipcServerKey = key.OpenSubKey("InprocServer32", true);

            // Unlike the category key, InprocServer32 is null-checked. Only the CodeBase value is
            // deleted; the key stays.
            if (ipcServerKey != null)
            {
                ipcServerKey.DeleteValue("CodeBase", false);
                ipcServerKey.Close();
            }

            key.Close();
        }

        /// <summary>
        /// Each interface method below follows one pattern: get the hosting control's runtime type,
        /// find the method by its fully qualified explicit-interface name, invoke it, and return
        /// its HRESULT unboxed to int. Explicit interface implementations compile to private
        /// methods with such names, which is why NonPublic is in the binding flags. If no method is
        /// found, mi is null and the call throws NullReferenceException. Exceptions from the target
        /// arrive wrapped in TargetInvocationException. Every exception is rethrown to the COM
        /// caller.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.GetControlInfo([System.Runtime.InteropServices.Out] NativeMethods.tagCONTROLINFO pCI)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                // The name targets the Windows Forms interface of the same name, not this
                // assembly's UnsafeNativeMethods. The two are different types, so a direct cast
                // would not work, and reflection is used instead.
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleControl.GetControlInfo",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                // The binder overload is used because pCI is this assembly's tagCONTROLINFO, while
                // the target expects its own structure type. objArray is kept so the object the
                // target filled in can be read back afterwards.
                retVal = mi.Invoke(m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder, objArray = new object[] { pCI }, System.Globalization.CultureInfo.CurrentCulture);

                // The filled object may be of the target's own type, so its four fields are read
                // by name through reflection and copied into the caller's pCI, rather than cast.
                if (objArray[0] != null)
                {
                    pCI.cb = (int)objArray[0].GetType().GetField("cb").GetValue(objArray[0]);
                    pCI.hAccel = (System.IntPtr)objArray[0].GetType().GetField("hAccel").GetValue(objArray[0]);
                    pCI.cAccel = (short)objArray[0].GetType().GetField("cAccel").GetValue(objArray[0]);
                    pCI.dwFlags = (int)objArray[0].GetType().GetField("dwFlags").GetValue(objArray[0]);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The message structure is boxed into the argument array and the target's HRESULT is
        /// returned unboxed. No binder is given, so the argument must already match the target
        /// parameter type.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.OnMnemonic(ref NativeMethods.MSG pMsg)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleControl.OnMnemonic",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { pMsg });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The dispatch ID of the changed ambient property is forwarded unchanged, which lets the
        /// hosting control react to container changes.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.OnAmbientPropertyChange(int dispID)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleControl.OnAmbientPropertyChange",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { dispID });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// bFreeze is passed as given. The hosting control decides how a non-zero value suspends
        /// event firing.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.FreezeEvents(int bFreeze)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleControl.FreezeEvents",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { bFreeze });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The client site is handed to the hosting control, which keeps it. Close calls this with
        /// null, so a null site must be accepted here.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetClientSite(UnsafeNativeMethods.IOleClientSite pClientSite)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetClientSite",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { pClientSite });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This returns the site the hosting control holds. The as-cast turns any result that is
        /// not this assembly's IOleClientSite into null instead of throwing.
        /// </summary>
        UnsafeNativeMethods.IOleClientSite UnsafeNativeMethods.IOleObject.GetClientSite()
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetClientSite",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                object retVal = mi.Invoke(m_cHostingControl, new object[] { });
                return retVal as UnsafeNativeMethods.IOleClientSite;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The container application and object names are forwarded unchanged.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetHostNames(string szContainerApp, string szContainerObj)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetHostNames",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { szContainerApp, szContainerObj });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// Close forwards to the hosting control, then tears it down: it clears the client site,
        /// disposes the control and nulls the field. A second call finds the field null and returns
        /// S_OK straight away, which makes Close safe to repeat.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.Close(int dwSaveOption)
        {
            object retVal = 0;

            // This guard is what lets repeated Close calls succeed. Most other members have no
            // such check and throw once the control is gone.
            if (m_cHostingControl == null)
            {
                return NativeMethods.S_OK;
            }

            try
            {

                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.Close",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                // The control's own Close runs first, while the client site is still attached, so
                // it can still use the site during shutdown.
                retVal = mi.Invoke(m_cHostingControl, new object[] { dwSaveOption });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            // Cleanup failures are swallowed, so the HRESULT from the forwarded Close is still
            // returned even if clearing the site or disposing fails.
            try
            {
                if (m_cHostingControl != null)
                {
                    // The call goes through this object's own IOleObject interface, so the null
                    // site reaches the hosting control by the same reflection path as any other
                    // SetClientSite.
                    UnsafeNativeMethods.IOleObject obj = this;

                    obj.SetClientSite(null);
                    // The control is disposed and only then dropped. From here on, every member
                    // that dereferences the field will throw.
                    m_cHostingControl.Dispose();
                    m_cHostingControl = null;
                }
            }
            catch (Exception)
            {
            }

            return (int)retVal;
        }

        /// <summary>
        /// The moniker kind and the moniker object are both passed through unchanged.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetMoniker(int dwWhichMoniker, object pmk)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetMoniker",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { dwWhichMoniker, pmk });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// Out parameters follow a fixed pattern. The out value is seeded into the argument array,
        /// and after Invoke the matching slot is read back, because reflection writes by-ref
        /// results into the array it was given. Here slot 2 carries the moniker.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetMoniker(int dwAssign, int dwWhichMoniker, out object moniker)
        {
            object retVal = 0;

            try
            {
                // The out parameter is assigned before anything can throw, which satisfies the
                // compiler's definite-assignment rule for out parameters.
                moniker = null;

                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetMoniker",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { dwAssign, dwWhichMoniker, moniker });
                moniker = objArray[2];
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The data object and both flag values are forwarded unchanged. The result is the target's
        /// HRESULT.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.InitFromData(System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, int fCreation, int dwReserved)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.InitFromData",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { pDataObject, fCreation, dwReserved });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This follows the read-back pattern: slot 1 holds the data object after Invoke. The
        /// as-cast yields null if the target returned a different interface type.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetClipboardData(int dwReserved, out System.Runtime.InteropServices.ComTypes.IDataObject data)
        {
            object retVal = 0;

            try
            {
                data = null;
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetClipboardData",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { dwReserved, data });
                data = objArray[1] as System.Runtime.InteropServices.ComTypes.IDataObject;
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The properties verb is handled here and never reaches the hosting control.
        /// PropPage.ShowDialog is given the control and S_OK is returned whatever the dialog does.
        /// All other verbs are forwarded with the binder, because the position rectangle is a
        /// COMRECT.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.DoVerb(int iVerb, System.IntPtr lpmsg, UnsafeNativeMethods.IOleClientSite pActiveSite, int lindex, System.IntPtr hwndParent, NativeMethods.COMRECT lprcPosRect)
        {
            if (iVerb == NativeMethods.OLEIVERB_PROPERTIES)
            {
                PropPage.ShowDialog(m_cHostingControl);

                return NativeMethods.S_OK;
            }

            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.DoVerb",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                // The binder converts lprcPosRect, and any other argument whose type differs from
                // the target's parameter. The rectangle is only read by the target, so nothing is
                // copied back.
                retVal = mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    new object[] { iVerb, lpmsg, pActiveSite, lindex, hwndParent, lprcPosRect },
                    System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The verb enumerator comes back through slot 0. It is null when the target supplies none
        /// or supplies an incompatible type.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.EnumVerbs(out UnsafeNativeMethods.IEnumOLEVERB e)
        {
            e = null;
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.EnumVerbs",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { e });
                e = objArray[0] as UnsafeNativeMethods.IEnumOLEVERB;
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This takes no arguments and returns the target's HRESULT unboxed.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.OleUpdate()
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.OleUpdate",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The target's HRESULT reports whether the control is current. It is passed back
        /// unchanged.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.IsUpToDate()
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.IsUpToDate",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This is answered locally without touching the hosting control, so it still works after
        /// Close. It returns the runtime type's GUID, which for Container itself is the value in
        /// its Guid attribute.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetUserClassID(ref System.Guid pClsid)
        {
            pClsid = this.GetType().GUID;

            return NativeMethods.S_OK;
        }

        /// <summary>
        /// userType starts as an empty string so the out parameter is assigned. After Invoke, slot
        /// 1 holds the target's string, and ToString on a null slot would throw
        /// NullReferenceException.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetUserType(int dwFormOfType, out string userType)
        {
            userType = "";
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetUserType",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { dwFormOfType, userType });
                userType = objArray[1].ToString();
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The size structure goes through the binder because tagSIZEL here and in the target are
        /// different types. The result is the target's HRESULT.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetExtent(int dwDrawAspect, NativeMethods.tagSIZEL pSizel)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetExtent",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    new object[] { dwDrawAspect, pSizel },
                    System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The size is passed in the array and, if the target leaves an object in slot 1, its cx
        /// and cy fields are read by name and copied into the caller's pSizel. Any other fields
        /// stay as they were.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetExtent(int dwDrawAspect, [System.Runtime.InteropServices.Out] NativeMethods.tagSIZEL pSizel)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetExtent",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder, objArray = new object[] { dwDrawAspect, pSizel }, System.Globalization.CultureInfo.CurrentCulture);

                if (objArray[1] != null)
                {
                    pSizel.cx = (int)objArray[1].GetType().GetField("cx").GetValue(objArray[1]);
                    pSizel.cy = (int)objArray[1].GetType().GetField("cy").GetValue(objArray[1]);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// cookie is set to 0 first, then replaced by the value the target wrote into slot 1. The
        /// unboxing cast needs a boxed int there.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.Advise(System.Runtime.InteropServices.ComTypes.IAdviseSink pAdvSink, out int cookie)
        {
            cookie = 0;
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.Advise",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { pAdvSink, cookie });
                cookie = (int)objArray[1];
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The connection cookie from an earlier Advise is forwarded unchanged.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.Unadvise(int dwConnection)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.Unadvise",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { dwConnection });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The advise enumerator comes back through slot 0, and is null when none is supplied or
        /// the type does not match.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.EnumAdvise(out System.Runtime.InteropServices.ComTypes.IEnumSTATDATA e)
        {
            e = null;
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.EnumAdvise",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { e });
                e = objArray[0] as System.Runtime.InteropServices.ComTypes.IEnumSTATDATA;
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// misc is set to 0 first, then replaced from slot 1 after Invoke. A non-int value in that
        /// slot would make the unboxing throw.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetMiscStatus(int dwAspect, out int misc)
        {
            misc = 0;
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetMiscStatus",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { dwAspect, misc });
                misc = (int)objArray[1];
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The palette object is passed through without a binder and nothing is copied back.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetColorScheme(NativeMethods.tagLOGPALETTE pLogpal)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetColorScheme",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { pLogpal });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The window handle is returned through slot 0 and unboxed as IntPtr. It stays IntPtr.Zero
        /// only if the target leaves the slot at its seeded value.
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceObject.GetWindow(out System.IntPtr hwnd)
        {
            hwnd = System.IntPtr.Zero;
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.GetWindow",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { hwnd });
                hwnd = (System.IntPtr)objArray[0];
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This returns nothing, so only an exception tells the caller something went wrong.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.ContextSensitiveHelp(int fEnterMode)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.ContextSensitiveHelp",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { fEnterMode });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// This forwards in-place deactivation with no arguments.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.InPlaceDeactivate()
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.InPlaceDeactivate",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// UI deactivation is forwarded and the target's HRESULT is returned.
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceObject.UIDeactivate()
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.UIDeactivate",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// Both rectangles go through the binder as COMRECT values. The control's own
        /// implementation does the repositioning and clipping.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.SetObjectRects(NativeMethods.COMRECT lprcPosRect, NativeMethods.COMRECT lprcClipRect)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.SetObjectRects",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    new object[] { lprcPosRect, lprcClipRect },
                    System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// This is forwarded with no arguments and no result.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.ReactivateAndUndo()
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.ReactivateAndUndo",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// This is the same read-back as IOleInPlaceObject.GetWindow, but it looks up the method
        /// under the IOleInPlaceActiveObject name, because each explicit implementation is a
        /// separate private method.
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceActiveObject.GetWindow(out System.IntPtr hwnd)
        {
            hwnd = System.IntPtr.Zero;
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.GetWindow",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { hwnd });
                hwnd = (System.IntPtr)objArray[0];
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The help-mode flag is passed unchanged to the active-object implementation.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.ContextSensitiveHelp(int fEnterMode)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.ContextSensitiveHelp",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { fEnterMode });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The message is boxed into the argument array. The target's HRESULT tells the container
        /// whether the control handled the keystroke.
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceActiveObject.TranslateAccelerator(ref NativeMethods.MSG lpmsg)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.TranslateAccelerator",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { lpmsg });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The boolean frame-activation flag is forwarded as given.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.OnFrameWindowActivate(bool fActivate)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.OnFrameWindowActivate",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { fActivate });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Unlike OnFrameWindowActivate, the document-window flag is an int, and it is passed as
        /// one.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.OnDocWindowActivate(int fActivate)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.OnDocWindowActivate",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { fActivate });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The border rectangle needs the binder. The UI window and the frame flag are passed
        /// alongside it unchanged.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.ResizeBorder(NativeMethods.COMRECT prcBorder, UnsafeNativeMethods.IOleInPlaceUIWindow pUIWindow, bool fFrameWindow)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.ResizeBorder",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    new object[] { prcBorder, pUIWindow, fFrameWindow },
                    System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The enable flag is forwarded, and the method returns nothing.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.EnableModeless(int fEnable)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.EnableModeless",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { fEnable });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// A third GetWindow, for plain IOleWindow. It uses the same seed-and-read-back handling of
        /// slot 0.
        /// </summary>
        int UnsafeNativeMethods.IOleWindow.GetWindow(out System.IntPtr hwnd)
        {
            hwnd = System.IntPtr.Zero;
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleWindow.GetWindow",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { hwnd });
                hwnd = (System.IntPtr)objArray[0];
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This is forwarded under the IOleWindow name with the help-mode flag unchanged.
        /// </summary>
        void UnsafeNativeMethods.IOleWindow.ContextSensitiveHelp(int fEnterMode)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IOleWindow.ContextSensitiveHelp",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { fEnterMode });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// All ten drawing arguments go through the binder, because the target device and both
        /// bounds rectangles are structure types. Unlike IViewObject2.Draw, this version does not
        /// resize the control before drawing.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.Draw(int dwDrawAspect, int lindex,
            System.IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, System.IntPtr hdcTargetDev,
            System.IntPtr hdcDraw, NativeMethods.COMRECT lprcBounds, NativeMethods.COMRECT lprcWBounds,
            System.IntPtr pfnContinue, int dwContinue)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject.Draw",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    new object[] { dwDrawAspect, lindex, pvAspect, ptd, hdcTargetDev, hdcDraw, lprcBounds, lprcWBounds, pfnContinue, dwContinue },
                    System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The palette is passed in slot 5. Afterwards only palVersion and palNumEntries are copied
        /// from the returned object into the caller's ppColorSet.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.GetColorSet(int dwDrawAspect, int lindex, System.IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, System.IntPtr hicTargetDev, [System.Runtime.InteropServices.Out] NativeMethods.tagLOGPALETTE ppColorSet)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject.GetColorSet",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { dwDrawAspect, lindex, pvAspect, ptd, hicTargetDev, ppColorSet });

                if (objArray[5] != null)
                {
                    ppColorSet.palVersion = (short)objArray[5].GetType().GetField("palVersion").GetValue(objArray[5]);
                    ppColorSet.palNumEntries = (short)objArray[5].GetType().GetField("palNumEntries").GetValue(objArray[5]);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The four arguments are forwarded and the target's HRESULT is returned.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.Freeze(int dwDrawAspect, int lindex, System.IntPtr pvAspect, System.IntPtr pdwFreeze)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject.Freeze",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                retVal = mi.Invoke(m_cHostingControl, objArray = new object[] { dwDrawAspect, lindex, pvAspect, pdwFreeze });

                if (objArray[3] != null)
                {
                    pdwFreeze = (System.IntPtr)objArray[3];
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The freeze cookie is forwarded unchanged.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.Unfreeze(int dwFreeze)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject.Unfreeze",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { dwFreeze });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The aspects, flags and advise sink are forwarded, and nothing is returned.
        /// </summary>
        void UnsafeNativeMethods.IViewObject.SetAdvise(int aspects, int advf, System.Runtime.InteropServices.ComTypes.IAdviseSink pAdvSink)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject.SetAdvise",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { aspects, advf, pAdvSink });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The three arrays are handed to the target as given, so anything it stores goes into the
        /// caller's array objects themselves.
        /// </summary>
        void UnsafeNativeMethods.IViewObject.GetAdvise([System.Runtime.InteropServices.Out] int[] paspects, [System.Runtime.InteropServices.Out] int[] advf, [System.Runtime.InteropServices.Out] System.Runtime.InteropServices.ComTypes.IAdviseSink[] pAdvSink)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject.GetAdvise",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                mi.Invoke(m_cHostingControl, objArray = new object[] { paspects, advf, pAdvSink });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Before drawing, the hosting control is sized to the bounds rectangle so it lays out at
        /// the target size. For example, left 10, right 110, top 5 and bottom 55 give a width of
        /// 100 and a height of 50.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.Draw(int dwDrawAspect, int lindex, System.IntPtr pvAspect,
         NativeMethods.tagDVTARGETDEVICE ptd, System.IntPtr hdcTargetDev, System.IntPtr hdcDraw,
         NativeMethods.COMRECT lprcBounds, NativeMethods.COMRECT lprcWBounds,
         System.IntPtr pfnContinue, int dwContinue)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject2.Draw",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                // With null bounds the control keeps its current size and drawing still goes
                // ahead.
                if (lprcBounds != null)
                {
                    m_cHostingControl.Width = lprcBounds.right - lprcBounds.left;
                    m_cHostingControl.Height = lprcBounds.bottom - lprcBounds.top;
                }

                // The call is made through the binder because of the rectangle and device
                // arguments. Any return value is discarded, since this signature returns void.
                mi.Invoke(m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    new object[] { dwDrawAspect, lindex, pvAspect, ptd, hdcTargetDev, hdcDraw, lprcBounds, lprcWBounds, pfnContinue, dwContinue },
                    System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The palette is passed without a binder and nothing is copied back from it.
        /// </summary>
        int UnsafeNativeMethods.IViewObject2.GetColorSet(int dwDrawAspect, int lindex, System.IntPtr pvAspect,
            NativeMethods.tagDVTARGETDEVICE ptd, System.IntPtr hicTargetDev, NativeMethods.tagLOGPALETTE ppColorSet)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject2.GetColorSet",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { dwDrawAspect, lindex, pvAspect, ptd, hicTargetDev, ppColorSet });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This is forwarded under the IViewObject2 name. Unlike the IViewObject version, the
        /// argument array is not inspected afterwards.
        /// </summary>
        int UnsafeNativeMethods.IViewObject2.Freeze(int dwDrawAspect, int lindex, System.IntPtr pvAspect, System.IntPtr pdwFreeze)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject2.Freeze",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { dwDrawAspect, lindex, pvAspect, pdwFreeze });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The freeze cookie is passed through unchanged.
        /// </summary>
        int UnsafeNativeMethods.IViewObject2.Unfreeze(int dwFreeze)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject2.Unfreeze",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { dwFreeze });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// This is the IViewObject2 counterpart of SetAdvise and forwards the same three values.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.SetAdvise(int aspects, int advf, System.Runtime.InteropServices.ComTypes.IAdviseSink pAdvSink)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject2.SetAdvise",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { aspects, advf, pAdvSink });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The caller's three arrays are passed as given. Anything the target writes goes into them
        /// directly.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.GetAdvise([System.Runtime.InteropServices.Out] int[] paspects, [System.Runtime.InteropServices.Out] int[] advf, [System.Runtime.InteropServices.Out] System.Runtime.InteropServices.ComTypes.IAdviseSink[] pAdvSink)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject2.GetAdvise",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                object[] objArray = new object[] { paspects, advf, pAdvSink };
                mi.Invoke(m_cHostingControl, objArray);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The size structure is converted by the binder. If slot 3 holds an object afterwards, its
        /// cx and cy fields are read by name and copied into lpsizel.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.GetExtent(int dwDrawAspect, int lindex,
            NativeMethods.tagDVTARGETDEVICE ptd, [System.Runtime.InteropServices.Out] NativeMethods.tagSIZEL lpsizel)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IViewObject2.GetExtent",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                mi.Invoke(m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    objArray = new object[] { dwDrawAspect, lindex, ptd, lpsizel },
                    System.Globalization.CultureInfo.CurrentCulture);

                if (objArray[3] != null)
                {
                    lpsizel.cx = (int)objArray[3].GetType().GetField("cx").GetValue(objArray[3]);
                    lpsizel.cy = (int)objArray[3].GetType().GetField("cy").GetValue(objArray[3]);
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// This is answered locally from the runtime type's GUID, like GetUserClassID, so it needs
        /// no hosting control.
        /// </summary>
        void UnsafeNativeMethods.IPersist.GetClassID(out System.Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }

        /// <summary>
        /// This returns the same GUID as IPersist.GetClassID, so every persistence interface
        /// reports one class ID.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.GetClassID(out System.Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }

        /// <summary>
        /// The dirty state is whatever HRESULT the target returns.
        /// </summary>
        int UnsafeNativeMethods.IPersistStreamInit.IsDirty()
        {
            object retVal = 0;

            try
            {

                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.IsDirty",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The stream is passed as given, and the hosting control reads its saved state from it.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.Load(UnsafeNativeMethods.IStream pstm)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.Load",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { pstm });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The stream and the clear-dirty flag are forwarded, and the hosting control writes its
        /// state.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.Save(UnsafeNativeMethods.IStream pstm, bool fClearDirty)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.Save",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { pstm, fClearDirty });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The size value is passed boxed in slot 0 and read back afterwards. The unboxing cast
        /// requires the slot to hold a long.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.GetSizeMax(long pcbSize)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.GetSizeMax",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                mi.Invoke(m_cHostingControl, objArray = new object[] { pcbSize });

                if (objArray[0] != null)
                {
                    pcbSize = (long)objArray[0];
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Initialising a fresh stream-persisted instance is left entirely to the hosting control.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.InitNew()
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.InitNew",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The class ID comes from the runtime type, as with the other persistence interfaces.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.GetClassID(out System.Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }

        /// <summary>
        /// This is looked up under the IPersistPropertyBag name, which is separate from the
        /// IPersistStreamInit InitNew above.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.InitNew()
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistPropertyBag.InitNew",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The property bag and error log are forwarded for the hosting control to read its
        /// properties from.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.Load(UnsafeNativeMethods.IPropertyBag pPropBag, UnsafeNativeMethods.IErrorLog pErrorLog)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistPropertyBag.Load",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { pPropBag, pErrorLog });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The three save arguments are forwarded in their original order.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.Save(UnsafeNativeMethods.IPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistPropertyBag.Save",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { pPropBag, fClearDirty, fSaveAllProperties });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// This is the same local GUID answer as the other GetClassID methods.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.GetClassID(out System.Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }

        /// <summary>
        /// This is a separate lookup from IPersistStreamInit.IsDirty, because it uses the
        /// IPersistStorage interface name.
        /// </summary>
        int UnsafeNativeMethods.IPersistStorage.IsDirty()
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.IsDirty",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The storage is passed to the hosting control so it can start a new instance in it.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.InitNew(UnsafeNativeMethods.IStorage pstg)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.InitNew",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { pstg });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Unlike the other Load methods, this one returns an HRESULT, which is unboxed from the
        /// target's result.
        /// </summary>
        int UnsafeNativeMethods.IPersistStorage.Load(UnsafeNativeMethods.IStorage pstg)
        {
            object retVal = 0;

            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.Load",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                retVal = mi.Invoke(m_cHostingControl, new object[] { pstg });
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The storage and the same-as-load flag are forwarded unchanged.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.Save(UnsafeNativeMethods.IStorage pStgSave, bool fSameAsLoad)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.Save",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { pStgSave, fSameAsLoad });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The new storage, which may be null, is passed through as given.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.SaveCompleted(UnsafeNativeMethods.IStorage pStgNew)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.SaveCompleted",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { pStgNew });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// This takes no arguments and forwards the call to release storage.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.HandsOffStorage()
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.HandsOffStorage",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(m_cHostingControl, new object[] { });
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The container structure and the control structure go through the binder. Afterwards six
        /// fields are read by name from the object in slot 1 and copied into the caller's
        /// pQaControl. That copy is how the cookies and status flags the control chose reach the
        /// container.
        /// </summary>
        void UnsafeNativeMethods.IQuickActivate.QuickActivate(
            [System.Runtime.InteropServices.In] UnsafeNativeMethods.tagQACONTAINER pQaContainer,
            [System.Runtime.InteropServices.Out] UnsafeNativeMethods.tagQACONTROL pQaControl)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                object[] objArray;
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IQuickActivate.QuickActivate",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    objArray = new object[] { pQaContainer, pQaControl },
                    System.Globalization.CultureInfo.CurrentCulture);

                if (objArray[1] != null)
                {
                    pQaControl.cbSize = (int)objArray[1].GetType().GetField("cbSize").GetValue(objArray[1]);
                    pQaControl.dwMiscStatus = (int)objArray[1].GetType().GetField("dwMiscStatus").GetValue(objArray[1]);
                    pQaControl.dwViewStatus = (int)objArray[1].GetType().GetField("dwViewStatus").GetValue(objArray[1]);
                    pQaControl.dwEventCookie = (int)objArray[1].GetType().GetField("dwEventCookie").GetValue(objArray[1]);
                    pQaControl.dwPropNotifyCookie = (int)objArray[1].GetType().GetField("dwPropNotifyCookie").GetValue(objArray[1]);
                    pQaControl.dwPointerActivationPolicy = (int)objArray[1].GetType().GetField("dwPointerActivationPolicy").GetValue(objArray[1]);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The size is converted by the binder and nothing is read back.
        /// </summary>
        void UnsafeNativeMethods.IQuickActivate.SetContentExtent(NativeMethods.tagSIZEL pSizel)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IQuickActivate.SetContentExtent",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    new object[] { pSizel },
                    System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The size structure is passed in slot 0. If an object is there afterwards, its cx and cy
        /// fields are copied into the caller's pSizel.
        /// </summary>
        void UnsafeNativeMethods.IQuickActivate.GetContentExtent(NativeMethods.tagSIZEL pSizel)
        {
            try
            {
                System.Type type = m_cHostingControl.GetType();
                System.Reflection.MethodInfo mi = type.GetMethod(
                    "System.Windows.Forms.UnsafeNativeMethods.IQuickActivate.GetContentExtent",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                object[] objArray;
                mi.Invoke(
                    m_cHostingControl, System.Reflection.BindingFlags.InvokeMethod, m_cRectBinder,
                    objArray = new object[] { pSizel },
                    System.Globalization.CultureInfo.CurrentCulture);

                if (objArray[0] != null)
                {
                    pSizel.cx = (int)objArray[0].GetType().GetField("cx").GetValue(objArray[0]);
                    pSizel.cy = (int)objArray[0].GetType().GetField("cy").GetValue(objArray[0]);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// This implements IWin32Window by returning the hosting control's window handle, so the
        /// Container can serve as an owner window, for example for dialogs. It throws once Close
        /// has cleared the field.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return m_cHostingControl.Handle;
            }
        }
    }
}
