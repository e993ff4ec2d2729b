/*
 * Exposes a COM-creatable ActiveX object that owns one Contents control and answers most OLE
 * interface calls by reflectively invoking the matching explicit-interface method on that control,
 * so the real activation, drawing and persistence work happens there. Each forwarding method looks
 * the target up by its interface-qualified name, packs the arguments into an object array, calls
 * Invoke, and then unboxes the integer result and copies any out values or structure fields back
 * to the caller. Calls that carry rectangle, size, control-info or quick-activation structures go
 * through one shared static binder, and the others use Invoke's default binding. Public methods
 * pass scripting calls and settings on to the external user control held by Contents, returning
 * fixed fallback values when a method is absent. Static functions marked for COM registration add
 * and remove the registry keys that flag the class as a control.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BelreZo
{
    /// <summary>
    /// Implementation of a native OLE control container which is intended to host a Windows Forms based UserControl.
    /// The container methods are implemented by calling methods with the System.Reflection.MethodInfo.Invoke method, because the UnsafeNativeMethods.* methods are not accessible 
    /// outside the assembly System.Windows.Forms.dll.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("BelreZo.Container")]
    [ComVisible(true)]
    [Guid("3F0F2972-D019-4172-B890-8EBB915FDC77")]
    public class Container : Component, UnsafeNativeMethods.IOleControl, UnsafeNativeMethods.IOleObject, UnsafeNativeMethods.IOleInPlaceObject, UnsafeNativeMethods.IOleInPlaceActiveObject, UnsafeNativeMethods.IOleWindow, UnsafeNativeMethods.IViewObject, UnsafeNativeMethods.IViewObject2, UnsafeNativeMethods.IPersist, UnsafeNativeMethods.IPersistStreamInit, UnsafeNativeMethods.IPersistPropertyBag, UnsafeNativeMethods.IPersistStorage, UnsafeNativeMethods.IQuickActivate, IWin32Window, IDisposable
    {
        /// <summary>
        /// Shared by all instances and passed as the Binder to every Invoke call whose arguments
        /// include a rectangle, size, control-info or quick-activation structure; the remaining
        /// forwards use Invoke's default binding.
        /// </summary>
        private static MyBinder m_cRectBinder = new MyBinder();

        /// <summary>
        /// The object that does the actual OLE work. It is created in the constructor, and
        /// IOleObject.Close disposes it and sets it to null. Each forwarding method reads its
        /// runtime type to find the explicit interface implementation to call.
        /// </summary>
        private Contents m_cHostingControl;
        /// <summary>
        /// Initializes a new instance of the <see cref="Container"/> class.
        /// </summary>
        public Container()
        {
            // Every interface method below dereferences this field, so it has to exist before the
            // host makes its first OLE call on this object.
            m_cHostingControl = new Contents();
        }

        /// <summary>
        /// Calls the external userControl with CanUseVariables method, if exists.
        /// </summary>
        public short CanUseVariables()
        {
            // The external control's result is unboxed straight to short, so its CanUseVariables
            // must return a short; any other return type makes the cast throw
            // InvalidCastException. When the method does not exist, 1 is returned.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("CanUseVariables"))
                return (short)m_cHostingControl.ExternalUserControl_Invoke("CanUseVariables");
            else
                return 1;
        }

        /// <summary>
        /// Calls the external userControl with VariableTypes method, if exists.
        /// </summary>
        public short VariableTypes()
        {
            // Follows the same pattern as CanUseVariables; the fallback 32767 is the largest value
            // a short can hold.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("VariableTypes"))
                return (short)m_cHostingControl.ExternalUserControl_Invoke("VariableTypes");
            else
                return 32767;
        }

        /// <summary>
        /// Calls the external userControl with MaxVariables method, if exists.
        /// </summary>
        public short MaxVariables()
        {
            // Returns 100 when the external control has no MaxVariables method; a method that is
            // present must return a boxed short for the cast to succeed.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("MaxVariables"))
                return (short)m_cHostingControl.ExternalUserControl_Invoke("MaxVariables");
            else
                return 100;
        }

        /// <summary>
        /// Inits the control.
        /// </summary>
        /// <param name="dispElement">Calls the external userControl with zenOnInit method.</param>
        public bool zenOnInit(object dispElement)
        {
            // dispElement is handed over unchanged as the only argument, and the result is unboxed
            // to bool. A missing zenOnInit counts as success and yields true.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("zenOnInit"))
                return (bool)m_cHostingControl.ExternalUserControl_Invoke("zenOnInit", dispElement);
            else
                return true;
        }

        /// <summary>
        /// Exits the control.
        /// </summary>
        public bool zenOnExit()
        {
            // A missing zenOnExit is treated as success, so callers see true unless the external
            // control reports otherwise.
            if (m_cHostingControl.ExternalUserControl_IsMethodExists("zenOnExit"))
                return (bool)m_cHostingControl.ExternalUserControl_Invoke("zenOnExit");
            else
                return true;
        }

        /// <summary>
        /// Gets or sets the Assemblyname of the external user control. This property is needed for scripting environment to load the control.
        /// </summary>
        public string ExternalUserControlAssemblyName
        {
            // The name is stored on the hosting control, not on this object, so it lives exactly
            // as long as that control.
            get { return m_cHostingControl.ExternalUserControlAssemblyName; }
            // No validation happens here; null or empty names reach the hosting control as given.
            set { m_cHostingControl.ExternalUserControlAssemblyName = value; }
        }

        /// <summary>
        /// Gets or sets the Classname of the external user control. This property is needed for scripting environment to load the control.
        /// </summary>
        public string ExternalUserControlClassname
        {
            // Like the assembly name, this value is only passed through to the hosting control.
            get { return m_cHostingControl.ExternalUserControlClassname; }
            // The value is passed on unchanged, without trimming or checks.
            set { m_cHostingControl.ExternalUserControlClassname = value; }
        }

        /// <summary>
        /// This method can be used to load the requested external user control, given its assembly name and class name.
        /// </summary>
        public bool CreateExternalUserControl(String strAssemblyName, String strUserControlClassname)
        {
            // Forwards both names with an empty string as the third argument and returns the
            // hosting control's bool result unchanged.
            return m_cHostingControl.CreateExternalUserControl(strAssemblyName, strUserControlClassname, "");
        }

        /// <summary>
        /// Called to embedded user control for set properties. This method can be used from the scripting environment after the control has been created.
        /// </summary>
        public void SetExternalUserControlProperty(String strPropertyname, object obValue)
        {
            // Name and value reach the hosting control exactly as given; no check on the name or
            // the value's type is made here.
            m_cHostingControl.SetExternalUserControlProperty(strPropertyname, obValue);
        }

        /// <summary>
        /// Called to embedded user control after load the control for get the additional properties of the control. This method can be used from the scripting environment.
        /// </summary>
        public object GetExternalUserControlProperty(String strPropertyname)
        {
            // Returns whatever object the hosting control yields for the name, boxed value types
            // included, so callers cast it themselves.
            return m_cHostingControl.GetExternalUserControlProperty(strPropertyname);
        }

        /// <summary>
        /// Registers the active X.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <exception cref="System.ArgumentNullException">type</exception>
        [ComRegisterFunction]
        public static void ActiveXRegister(Type type)
        {
            // The COM registration machinery calls this with the type being registered; a null
            // type is rejected before any registry access.
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Can only register OleControl Types..
            if (!typeof(UnsafeNativeMethods.IOleControl).IsAssignableFrom(type))
            {
                // Types that do not implement IOleControl are skipped silently, so registering an
                // assembly with other COM classes leaves those classes unmarked.
                return;
            }

            // The GUID is formatted with hyphens, upper-cased and wrapped in braces, giving
            // CLSID\{3F0F2972-D019-4172-B890-8EBB915FDC77} for this class.
            string subKey = "CLSID\\{" + type.GUID.ToString().ToUpper() + "}";
            // The key is opened writable because subkeys are created below it; it is only opened
            // here, never created.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(subKey, true /*writable*/);

            if (key == null)
            {
                // Without an existing CLSID key there is nothing to extend, so the
                // control-specific entries are skipped without an error.
                return;
            }

            // Mark the class as a control.
            key.CreateSubKey("Control").Close();

            // Register the control in the control component category.
            RegistryKey categoryKey = key.CreateSubKey("Implemented Categories");
            // Each created key is closed at once to release its handle; only the existence of the
            // key matters, not any value in it.
            categoryKey.CreateSubKey("{40FC6ED4-2438-11CF-A3DB-080036F12502}").Close();
            // The parent category key is closed only after its child has been created and closed.
            categoryKey.Close();

            // Write the Control's OLEMISC registry value.
            int miscStatusFlags = NativeMethods.OLEMISC_ACTIVATEWHENVISIBLE | NativeMethods.OLEMISC_SETCLIENTSITEFIRST | NativeMethods.OLEMISC_INSIDEOUT | NativeMethods.OLEMISC_RECOMPOSEONRESIZE;
            // CreateSubKey opens the key if it already exists, so registering twice overwrites the
            // value instead of failing.
            RegistryKey miscStatus = key.CreateSubKey("MiscStatus");
            // The flags go into the key's default value as decimal text, as ToString produces it,
            // not as a DWORD value.
            miscStatus.SetValue("", miscStatusFlags.ToString());
            // Closed before the type-library lookup, so no handle stays open if that lookup
            // throws.
            miscStatus.Close();

            // The type library GUID of the assembly that declares the registered type decides
            // whether the TypeLib and Version keys are written.
            Guid typeLibGuid = Marshal.GetTypeLibGuidForAssembly(type.Assembly);
            // Read here but used only inside the branch below.
            Version version = type.Assembly.GetName().Version;

            // TypeLib and Version are written only together; with an empty type-library GUID
            // neither key is created.
            if (typeLibGuid != Guid.Empty)
            {
                // Add a "Typelib" entry, so VB will not break!
                RegistryKey tlbidKey = key.CreateSubKey("TypeLib");
                // Wrapped in braces but left in the GUID's default lower-case form, unlike the
                // upper-cased CLSID key name.
                tlbidKey.SetValue("", "{" + typeLibGuid.ToString() + "}");
                // Closed immediately after the single default value is set.
                tlbidKey.Close();

                // Add a "Version" entry...
                RegistryKey verKey = key.CreateSubKey("Version");
                verKey.SetValue("", version.Major.ToString() + "." + version.Minor.ToString());
                // Closed before InprocServer32 is opened.
                verKey.Close();
            }

            // Indicate to OLE what Assembly (DLL) the control is in.
            RegistryKey inprocServerKey = key.OpenSubKey("InprocServer32", true /*writable*/);

            // InprocServer32 has to exist already, because OpenSubKey returns null for a missing
            // key and SetValue is called on the result. CodeBase is the location of the running
            // assembly in URI form.
            inprocServerKey.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            // Released before the parent key is closed.
            inprocServerKey.Close();

            // The CLSID key is closed last, after each subkey has been closed as soon as it was
            // written.
            key.Close();
        }

        /// <summary>
        /// Unregisters the active X.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <exception cref="System.ArgumentNullException">type</exception>
        [ComUnregisterFunction]
        protected static void ActiveXUnregister(Type type)
        {
            // Uses the same null check, the same IOleControl filter and the same CLSID key path as
            // ActiveXRegister, so it works on the key that method wrote to.
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Non-control types are skipped here as they are during registration.
            if (!typeof(UnsafeNativeMethods.IOleControl).IsAssignableFrom(type))
            {
                return;
            }

            // Remove the entries added at registration...
            string subKey = "CLSID\\{" + type.GUID.ToString().ToUpper() + "}";
            // Opened writable because subkeys are deleted below it.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(subKey, true /*writable*/);

            if (key == null)
            {
                // A class that was never registered has no key, so unregistering it does nothing.
                return;
            }

            // The false argument makes each deletion a no-op when the subkey is missing, so
            // unregistering twice or after a partial registration does not throw.
            key.DeleteSubKey("Control", false);
            key.DeleteSubKey("MiscStatus", false);
            key.DeleteSubKey("TypeLib", false);
            key.DeleteSubKey("Version", false);

            // Only the category entry below is removed; the Implemented Categories key itself
            // stays in place.
            RegistryKey categoryKey = key.OpenSubKey("Implemented Categories", true);
            // Like the deletions above, this one does nothing if the entry is absent.
            categoryKey.DeleteSubKey("{40FC6ED4-2438-11CF-A3DB-080036F12502}", false);
            categoryKey.Close();

            // CodeBase is a value of InprocServer32, written there by ActiveXRegister.
            RegistryKey inprocServerKey = key.OpenSubKey("InprocServer32", true);
            if (inprocServerKey != null)
            {
                inprocServerKey.DeleteValue("CodeBase", false);
                inprocServerKey.Close();
            }

            // The CLSID key itself is not deleted here, only closed.
            key.Close();
        }

        /// <summary>
        /// Forwards to the hosting control's explicit IOleControl.GetControlInfo, found by its
        /// interface-qualified name with public and non-public instance flags, and invokes it
        /// through the shared binder.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.GetControlInfo([Out] NativeMethods.tagCONTROLINFO pCI)
        {
            // The preset 0 is never what gets returned: either Invoke returns and its result
            // replaces it, or an exception leaves the method.
            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleControl.GetControlInfo", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { pCI };

                retval = internalMethod.Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, param, System.Globalization.CultureInfo.CurrentCulture);

                // After the call, param[0] may hold a different object than pCI, so cb, hAccel,
                // cAccel and dwFlags are read by field name through reflection and copied into the
                // caller's pCI. pCI itself is never replaced.
                if (param[0] != null)
                {
                    pCI.cb = (int)param[0].GetType().GetField("cb").GetValue(param[0]);
                    pCI.hAccel = (IntPtr)param[0].GetType().GetField("hAccel").GetValue(param[0]);
                    pCI.cAccel = (short)param[0].GetType().GetField("cAccel").GetValue(param[0]);
                    pCI.dwFlags = (int)param[0].GetType().GetField("dwFlags").GetValue(param[0]);
                }
            }
            catch (Exception ex)
            {
                // Exceptions propagate to the COM caller, including the TargetInvocationException
                // that Invoke wraps around the hosting control's own error, and COM interop turns
                // them into a failure HRESULT.
                throw ex;
            }

            // Invoke returns the callee's HRESULT boxed as object, and it is unboxed here.
            return (int)retval;
        }

        /// <summary>
        /// Forwards the keyboard message for mnemonic handling; the MSG structure is boxed into the
        /// argument array for Invoke.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.OnMnemonic(ref NativeMethods.MSG pMsg)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleControl.OnMnemonic", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pMsg });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// dispID identifies the ambient property that changed and is forwarded unchanged.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.OnAmbientPropertyChange(int dispID)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleControl.OnAmbientPropertyChange", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dispID });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// bFreeze is an OLE boolean carried as an int; the value is forwarded as is.
        /// </summary>
        int UnsafeNativeMethods.IOleControl.FreezeEvents(int bFreeze)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleControl.FreezeEvents", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { bFreeze });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Close later calls this same method with null, through an interface cast on this object,
        /// to release the site before the hosting control is disposed.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetClientSite(UnsafeNativeMethods.IOleClientSite pClientSite)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetClientSite", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pClientSite });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The as-cast yields null when the object returned is not an IOleClientSite.
        /// </summary>
        UnsafeNativeMethods.IOleClientSite UnsafeNativeMethods.IOleObject.GetClientSite()
        {
            try
            {
                return m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetClientSite", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]) as UnsafeNativeMethods.IOleClientSite;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Both host-name strings are forwarded as given, null included.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetHostNames(string szContainerApp, string szContainerObj)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetHostNames", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { szContainerApp, szContainerObj });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Forwards Close first and then tears down: the client site is cleared through this
        /// object's own SetClientSite(null), and the hosting control is disposed and dropped.
        /// Failures during teardown are swallowed, so the HRESULT from the forwarded Close is still
        /// returned.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.Close(int dwSaveOption)
        {
            object retval = 0;

            // A second Close finds the control already released and does nothing.
            if (m_cHostingControl == null)
            {
                return NativeMethods.S_OK;
            }

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.Close", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dwSaveOption });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            try
            {
                // The guard lets the teardown run at most once per non-null control.
                if (m_cHostingControl != null)
                {
                    ((UnsafeNativeMethods.IOleObject)this).SetClientSite(null);
                    // The site is cleared before disposal, because that SetClientSite(null) call
                    // is itself forwarded to the hosting control and needs it still alive.
                    m_cHostingControl.Dispose();
                    // Setting null marks the control as released, and the guard above depends on
                    // it.
                    m_cHostingControl = null;
                }
            }
            catch (Exception) { }

            return (int)retval;
        }

        /// <summary>
        /// dwWhichMoniker selects the moniker kind; both arguments pass through untouched.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetMoniker(int dwWhichMoniker, object pmk)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetMoniker", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dwWhichMoniker, pmk });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Out parameters are handled by seeding the argument array and reading it back: Invoke
        /// writes the callee's out value into param[2], which is then copied to moniker.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetMoniker(int dwAssign, int dwWhichMoniker, out object moniker)
        {
            object retval = 0;

            try
            {
                // The array below reads moniker, and C# forbids reading an out parameter before it
                // has been assigned.
                moniker = null;

                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetMoniker", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwAssign, dwWhichMoniker, moniker };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                moniker = param[2];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// fCreation and dwReserved travel as boxed ints; the data object reference passes through
        /// unchanged.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.InitFromData(System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, int fCreation, int dwReserved)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.InitFromData", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pDataObject, fCreation, dwReserved });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// data comes back through param[1]; the as-cast leaves it null when the callee supplied
        /// nothing or an object of another type.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetClipboardData(int dwReserved, out System.Runtime.InteropServices.ComTypes.IDataObject data)
        {
            object retval = 0;

            try
            {
                // Assigned first so it can seed the argument array below.
                data = null;

                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetClipboardData", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwReserved, data };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                data = param[1] as System.Runtime.InteropServices.ComTypes.IDataObject;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The properties verb is answered here by showing PropPage for the hosting control and
        /// returning 0, and it never reaches the hosting control. Every other verb is forwarded
        /// with its message pointer, site, parent window and position rectangle through the shared
        /// binder.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.DoVerb(int iVerb, IntPtr lpmsg, UnsafeNativeMethods.IOleClientSite pActiveSite, int lindex, IntPtr hwndParent, NativeMethods.COMRECT lprcPosRect)
        {
            try
            {
                if (iVerb == NativeMethods.OLEIVERB_PROPERTIES)
                {
                    PropPage.ShowDialog(m_cHostingControl);
                    return NativeMethods.S_OK;
                }

                // The forwarded result is unboxed and returned directly, without the retval
                // variable the other forwards use.
                return (int)m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.DoVerb", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, new Object[] { iVerb, lpmsg, pActiveSite, lindex, hwndParent, lprcPosRect }, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// e is preset to null outside the try, then replaced with the enumerator the callee wrote
        /// into param[0], or with null when that object is not an IEnumOLEVERB.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.EnumVerbs(out UnsafeNativeMethods.IEnumOLEVERB e)
        {
            object retval = 0;

            e = null;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.EnumVerbs", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { e };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                e = param[0] as UnsafeNativeMethods.IEnumOLEVERB;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The target takes no arguments, so an empty array is passed to Invoke.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.OleUpdate()
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.OleUpdate", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// A parameterless forward like OleUpdate, whose integer result is the HRESULT.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.IsUpToDate()
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.IsUpToDate", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Answered locally with the GUID from this class's Guid attribute, so the host sees the
        /// container's CLSID; the hosting control is not consulted, and S_OK is returned.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetUserClassID(ref Guid pClsid)
        {
            pClsid = GetType().GUID;
            return NativeMethods.S_OK;
        }

        /// <summary>
        /// userType starts empty and is overwritten with the text of param[1], where Invoke placed
        /// the callee's out string.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetUserType(int dwFormOfType, out string userType)
        {
            userType = "";

            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetUserType", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwFormOfType, userType };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                userType = param[1].ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The draw aspect and the size structure reach the hosting control through the shared
        /// binder; the size is not stored on this object.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetExtent(int dwDrawAspect, NativeMethods.tagSIZEL pSizel)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetExtent", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, new Object[] { dwDrawAspect, pSizel }, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// pSizel is an [Out] class instance filled in place. After the call, cx and cy are copied
        /// field by field from whatever object param[1] holds. For example, a callee reporting 2646
        /// by 1323 leaves pSizel.cx at 2646 and pSizel.cy at 1323.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetExtent(int dwDrawAspect, [Out] NativeMethods.tagSIZEL pSizel)
        {
            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetExtent", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwDrawAspect, pSizel };

                retval = internalMethod.Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, param, System.Globalization.CultureInfo.CurrentCulture);

                if (param[1] != null)
                {
                    pSizel.cx = (int)param[1].GetType().GetField("cx").GetValue(param[1]);
                    pSizel.cy = (int)param[1].GetType().GetField("cy").GetValue(param[1]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The cookie is read back from param[1] after the call, and the host later passes that
        /// number to Unadvise to remove the sink.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.Advise(IAdviseSink pAdvSink, out int cookie)
        {
            cookie = 0;

            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.Advise", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { pAdvSink, cookie };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                cookie = (int)param[1];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// dwConnection is the cookie that Advise returned earlier.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.Unadvise(int dwConnection)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.Unadvise", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dwConnection });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Uses the same out pattern as EnumVerbs, with the enumerator cast to IEnumSTATDATA, or
        /// null when the cast fails.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.EnumAdvise(out IEnumSTATDATA e)
        {
            object retval = 0;

            e = null;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.EnumAdvise", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { e };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                e = param[0] as IEnumSTATDATA;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The status flags returned here come from the hosting control at run time and are
        /// separate from the MiscStatus value that ActiveXRegister writes to the registry.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.GetMiscStatus(int dwAspect, out int misc)
        {
            misc = 0;

            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.GetMiscStatus", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwAspect, misc };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                misc = (int)param[1];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The palette is forwarded with the default binding, unlike the size and rectangle
        /// structures.
        /// </summary>
        int UnsafeNativeMethods.IOleObject.SetColorScheme(NativeMethods.tagLOGPALETTE pLogpal)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleObject.SetColorScheme", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pLogpal });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Three interfaces expose GetWindow. Each explicit implementation forwards to the hosting
        /// control's method of that same interface, looked up by its own qualified name, and copies
        /// the window handle back from param[0].
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceObject.GetWindow(out IntPtr hwnd)
        {
            // Assigned before use because the argument array below reads it.
            hwnd = IntPtr.Zero;

            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.GetWindow", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { hwnd };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                hwnd = (IntPtr)param[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// fEnterMode is forwarded as an int, and nothing is returned.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.ContextSensitiveHelp(int fEnterMode)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.ContextSensitiveHelp", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { fEnterMode });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A void forward; the target takes no arguments and any return value from Invoke is
        /// discarded.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.InPlaceDeactivate()
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.InPlaceDeactivate", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The hosting control's HRESULT is returned unchanged.
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceObject.UIDeactivate()
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.UIDeactivate", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Both rectangles go through the shared binder in the order position, then clip; nothing
        /// about them is kept on this object.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.SetObjectRects(NativeMethods.COMRECT lprcPosRect, NativeMethods.COMRECT lprcClipRect)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.SetObjectRects", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, new Object[] { lprcPosRect, lprcClipRect }, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A parameterless void forward.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceObject.ReactivateAndUndo()
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceObject.ReactivateAndUndo", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies the handle back from param[0] exactly as IOleInPlaceObject.GetWindow does.
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceActiveObject.GetWindow(out IntPtr hwnd)
        {
            hwnd = IntPtr.Zero;

            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.GetWindow", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { hwnd };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                hwnd = (IntPtr)param[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Forwards to the IOleInPlaceActiveObject method of the hosting control, not to the
        /// IOleWindow or IOleInPlaceObject variants.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.ContextSensitiveHelp(int fEnterMode)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.ContextSensitiveHelp", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { fEnterMode });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The message structure is boxed into the argument array; the returned HRESULT tells the
        /// host whether the hosting control handled the keystroke.
        /// </summary>
        int UnsafeNativeMethods.IOleInPlaceActiveObject.TranslateAccelerator(ref NativeMethods.MSG lpmsg)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.TranslateAccelerator", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { lpmsg });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// fActivate is a bool here, while the document-window variant below takes an int.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.OnFrameWindowActivate(bool fActivate)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.OnFrameWindowActivate", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { fActivate });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The int flag is passed through without conversion to bool.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.OnDocWindowActivate(int fActivate)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.OnDocWindowActivate", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { fActivate });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The border rectangle, the UI window and the frame flag go through the shared binder,
        /// since the rectangle is one of the structure arguments.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.ResizeBorder(NativeMethods.COMRECT prcBorder, UnsafeNativeMethods.IOleInPlaceUIWindow pUIWindow, bool fFrameWindow)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.ResizeBorder", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, new Object[] { prcBorder, pUIWindow, fFrameWindow }, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// fEnable is forwarded as an int, and nothing is returned.
        /// </summary>
        void UnsafeNativeMethods.IOleInPlaceActiveObject.EnableModeless(int fEnable)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleInPlaceActiveObject.EnableModeless", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { fEnable });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The third GetWindow variant, with the same copy-back from param[0].
        /// </summary>
        int UnsafeNativeMethods.IOleWindow.GetWindow(out IntPtr hwnd)
        {
            hwnd = IntPtr.Zero;

            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleWindow.GetWindow", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { hwnd };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                hwnd = (IntPtr)param[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Forwards to the IOleWindow implementation of the hosting control.
        /// </summary>
        void UnsafeNativeMethods.IOleWindow.ContextSensitiveHelp(int fEnterMode)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IOleWindow.ContextSensitiveHelp", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { fEnterMode });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// All ten drawing arguments pass through the shared binder in their declared order. Unlike
        /// IViewObject2.Draw, this variant returns the HRESULT and does not resize the hosting
        /// control first.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.Draw(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, NativeMethods.COMRECT lprcBounds, NativeMethods.COMRECT lprcWBounds, IntPtr pfnContinue, int dwContinue)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject.Draw", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, new Object[] { dwDrawAspect, lindex, pvAspect, ptd, hdcTargetDev, hdcDraw, lprcBounds, lprcWBounds, pfnContinue, dwContinue }, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// When the callee leaves a non-null object in param[5], its palVersion and palNumEntries
        /// are copied into ppColorSet by field name.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.GetColorSet(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hicTargetDev, [Out] NativeMethods.tagLOGPALETTE ppColorSet)
        {
            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject.GetColorSet", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwDrawAspect, lindex, pvAspect, ptd, hicTargetDev, ppColorSet };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                if (param[5] != null)
                {
                    ppColorSet.palVersion = (short)param[5].GetType().GetField("palVersion").GetValue(param[5]);
                    ppColorSet.palNumEntries = (short)param[5].GetType().GetField("palNumEntries").GetValue(param[5]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The four arguments are passed through the default binding, and the HRESULT is returned.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.Freeze(int dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze)
        {
            object retval = 0;

            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject.Freeze", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwDrawAspect, lindex, pvAspect, pdwFreeze };

                retval = internalMethod.Invoke(m_cHostingControl, param);

                if (param[3] != null)
                {
                    pdwFreeze = (IntPtr)param[3];
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// dwFreeze is the key that Freeze handed out.
        /// </summary>
        int UnsafeNativeMethods.IViewObject.Unfreeze(int dwFreeze)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject.Unfreeze", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dwFreeze });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// aspects and advf are forwarded as ints together with the sink reference.
        /// </summary>
        void UnsafeNativeMethods.IViewObject.SetAdvise(int aspects, int advf, IAdviseSink pAdvSink)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject.SetAdvise", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { aspects, advf, pAdvSink });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The three caller-supplied arrays are placed in the argument array. Arrays are reference
        /// types, so elements the callee writes into them are visible to the caller.
        /// </summary>
        void UnsafeNativeMethods.IViewObject.GetAdvise([Out] int[] paspects, [Out] int[] advf, [Out] IAdviseSink[] pAdvSink)
        {
            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject.GetAdvise", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { paspects, advf, pAdvSink };

                internalMethod.Invoke(m_cHostingControl, param);

                paspects = (int[])param[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Before forwarding, the hosting control is sized to the drawing bounds. For example,
        /// bounds with left 10, top 20, right 210 and bottom 120 set Width to 200 and Height to
        /// 100. With null bounds the current size is kept.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.Draw(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, NativeMethods.COMRECT lprcBounds, NativeMethods.COMRECT lprcWBounds, IntPtr pfnContinue, int dwContinue)
        {
            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject2.Draw", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

                if (lprcBounds != null)
                {
                    m_cHostingControl.Width = lprcBounds.right - lprcBounds.left;
                    m_cHostingControl.Height = lprcBounds.bottom - lprcBounds.top;
                }
                // Invoked through the shared binder because the bounds are rectangle structures;
                // the result is discarded since this method returns void.
                internalMethod.Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, new Object[] { dwDrawAspect, lindex, pvAspect, ptd, hdcTargetDev, hdcDraw, lprcBounds, lprcWBounds, pfnContinue, dwContinue }, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike IViewObject.GetColorSet, this forward copies nothing back into ppColorSet after
        /// the call.
        /// </summary>
        int UnsafeNativeMethods.IViewObject2.GetColorSet(int dwDrawAspect, int lindex, IntPtr pvAspect, NativeMethods.tagDVTARGETDEVICE ptd, IntPtr hicTargetDev, NativeMethods.tagLOGPALETTE ppColorSet)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject2.GetColorSet", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dwDrawAspect, lindex, pvAspect, ptd, hicTargetDev, ppColorSet });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Forwards to the IViewObject2 implementation of the hosting control, separately from the
        /// IViewObject one.
        /// </summary>
        int UnsafeNativeMethods.IViewObject2.Freeze(int dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject2.Freeze", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dwDrawAspect, lindex, pvAspect, pdwFreeze });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Returns the HRESULT from the hosting control's IViewObject2.Unfreeze.
        /// </summary>
        int UnsafeNativeMethods.IViewObject2.Unfreeze(int dwFreeze)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject2.Unfreeze", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { dwFreeze });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// Sink and flags are forwarded as given.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.SetAdvise(int aspects, int advf, IAdviseSink pAdvSink)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject2.SetAdvise", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { aspects, advf, pAdvSink });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The arrays are filled in place by the callee; nothing is read back from the argument
        /// array.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.GetAdvise([Out] int[] paspects, [Out] int[] advf, [Out] IAdviseSink[] pAdvSink)
        {
            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject2.GetAdvise", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { paspects, advf, pAdvSink };

                internalMethod.Invoke(m_cHostingControl, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same copy-back as IOleObject.GetExtent, reading cx and cy from param[3] into
        /// the caller's lpsizel.
        /// </summary>
        void UnsafeNativeMethods.IViewObject2.GetExtent(int dwDrawAspect, int lindex, NativeMethods.tagDVTARGETDEVICE ptd, [Out] NativeMethods.tagSIZEL lpsizel)
        {
            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IViewObject2.GetExtent", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { dwDrawAspect, lindex, ptd, lpsizel };

                internalMethod.Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, param, System.Globalization.CultureInfo.CurrentCulture);

                if (param[3] != null)
                {
                    lpsizel.cx = (int)param[3].GetType().GetField("cx").GetValue(param[3]);
                    lpsizel.cy = (int)param[3].GetType().GetField("cy").GetValue(param[3]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reports this class's own GUID. The four GetClassID implementations all answer this same
        /// value without consulting the hosting control.
        /// </summary>
        void UnsafeNativeMethods.IPersist.GetClassID(out Guid pClassID)
        {
            pClassID = GetType().GUID;
        }

        /// <summary>
        /// The same local answer as IPersist.GetClassID.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.GetClassID(out Guid pClassID)
        {
            pClassID = GetType().GUID;
        }

        /// <summary>
        /// The returned HRESULT carries the dirty state in OLE form and comes straight from the
        /// hosting control.
        /// </summary>
        int UnsafeNativeMethods.IPersistStreamInit.IsDirty()
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.IsDirty", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The stream is handed to the hosting control, and nothing is read from it here.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.Load(UnsafeNativeMethods.IStream pstm)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.Load", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pstm });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// fClearDirty passes through, so the dirty state stays with the hosting control.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.Save(UnsafeNativeMethods.IStream pstm, bool fClearDirty)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.Save", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pstm, fClearDirty });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the size query to the hosting control through the argument array.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.GetSizeMax(long pcbSize)
        {
            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.GetSizeMax", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { pcbSize };

                internalMethod.Invoke(m_cHostingControl, param);

                if (param[0] != null)
                {
                    pcbSize = (long)param[0];
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A parameterless forward used when the host starts a new object instead of loading one.
        /// </summary>
        void UnsafeNativeMethods.IPersistStreamInit.InitNew()
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStreamInit.InitNew", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Answers with the container's GUID, like the other GetClassID methods.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.GetClassID(out Guid pClassID)
        {
            pClassID = GetType().GUID;
        }

        /// <summary>
        /// Forwards to the hosting control's IPersistPropertyBag.InitNew, which is separate from
        /// the stream variant.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.InitNew()
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistPropertyBag.InitNew", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Both the property bag and the error log reference are forwarded untouched.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.Load(UnsafeNativeMethods.IPropertyBag pPropBag, UnsafeNativeMethods.IErrorLog pErrorLog)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistPropertyBag.Load", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pPropBag, pErrorLog });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Both flags pass through as bools, so the hosting control decides which properties to
        /// write.
        /// </summary>
        void UnsafeNativeMethods.IPersistPropertyBag.Save(UnsafeNativeMethods.IPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistPropertyBag.Save", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pPropBag, fClearDirty, fSaveAllProperties });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The same local GUID answer as the other persistence interfaces.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.GetClassID(out Guid pClassID)
        {
            pClassID = GetType().GUID;
        }

        /// <summary>
        /// Returns the HRESULT of the hosting control's IPersistStorage.IsDirty.
        /// </summary>
        int UnsafeNativeMethods.IPersistStorage.IsDirty()
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.IsDirty", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// The storage reference is forwarded unchanged.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.InitNew(UnsafeNativeMethods.IStorage pstg)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.InitNew", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pstg });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike IPersistStreamInit.Load, this load returns the hosting control's HRESULT.
        /// </summary>
        int UnsafeNativeMethods.IPersistStorage.Load(UnsafeNativeMethods.IStorage pstg)
        {
            object retval = 0;

            try
            {
                retval = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.Load", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pstg });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (int)retval;
        }

        /// <summary>
        /// fSameAsLoad is forwarded as given together with the storage.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.Save(UnsafeNativeMethods.IStorage pStgSave, bool fSameAsLoad)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.Save", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pStgSave, fSameAsLoad });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// pStgNew may be null; it is passed on without a check.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.SaveCompleted(UnsafeNativeMethods.IStorage pStgNew)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.SaveCompleted", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[] { pStgNew });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A parameterless void forward.
        /// </summary>
        void UnsafeNativeMethods.IPersistStorage.HandsOffStorage()
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IPersistStorage.HandsOffStorage", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, new Object[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The container structure goes in and the control structure comes back. Both travel
        /// through the shared binder, and afterwards six integer fields are copied by name from
        /// param[1] into the caller's pQaControl.
        /// </summary>
        void UnsafeNativeMethods.IQuickActivate.QuickActivate([In] UnsafeNativeMethods.tagQACONTAINER pQaContainer, [Out] UnsafeNativeMethods.tagQACONTROL pQaControl)
        {
            try
            {
                Object[] param = new Object[] { pQaContainer, pQaControl };

                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IQuickActivate.QuickActivate", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, param, System.Globalization.CultureInfo.CurrentCulture);

                // Nothing is copied when the callee left param[1] null, and pQaControl then keeps
                // the values the caller passed in.
                if (param[1] != null)
                {
                    pQaControl.cbSize = (int)param[1].GetType().GetField("cbSize").GetValue(param[1]);
                    pQaControl.dwMiscStatus = (int)param[1].GetType().GetField("dwMiscStatus").GetValue(param[1]);
                    pQaControl.dwViewStatus = (int)param[1].GetType().GetField("dwViewStatus").GetValue(param[1]);
                    pQaControl.dwEventCookie = (int)param[1].GetType().GetField("dwEventCookie").GetValue(param[1]);
                    pQaControl.dwPropNotifyCookie = (int)param[1].GetType().GetField("dwPropNotifyCookie").GetValue(param[1]);
                    pQaControl.dwPointerActivationPolicy = (int)param[1].GetType().GetField("dwPointerActivationPolicy").GetValue(param[1]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The single size structure goes through the shared binder.
        /// </summary>
        void UnsafeNativeMethods.IQuickActivate.SetContentExtent(NativeMethods.tagSIZEL pSizel)
        {
            try
            {
                m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IQuickActivate.SetContentExtent", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, new Object[] { pSizel }, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies cx and cy back from param[0] into the caller's pSizel, as the other extent
        /// getters do.
        /// </summary>
        void UnsafeNativeMethods.IQuickActivate.GetContentExtent(NativeMethods.tagSIZEL pSizel)
        {
            try
            {
                MethodInfo internalMethod = m_cHostingControl.GetType().GetMethod("System.Windows.Forms.UnsafeNativeMethods.IQuickActivate.GetContentExtent", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                Object[] param = new Object[] { pSizel };

                internalMethod.Invoke(m_cHostingControl, BindingFlags.InvokeMethod, m_cRectBinder, param, System.Globalization.CultureInfo.CurrentCulture);

                if (param[0] != null)
                {
                    pSizel.cx = (int)param[0].GetType().GetField("cx").GetValue(param[0]);
                    pSizel.cy = (int)param[0].GetType().GetField("cy").GetValue(param[0]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Implements the IWin32Window member.
        /// Effectively equals to UserControl.Handle property.
        /// </summary>
        public IntPtr Handle
        {
            // Returns the hosting control's handle, so any IWin32Window consumer that uses this
            // object as an owner is given that control's window.
            get { return m_cHostingControl.Handle; }
        }
    }
}
