/*
 * Checks Container, Contents, PropPage and MyBinder through their public calls, using TestControl
 * from this same test assembly as the loaded .NET control. ContentsOf and Loaded are the shared
 * entry points: a Container's Handle leads to its Contents, and Loaded asserts a successful load
 * before a test goes on. The assembly attribute runs the tests one at a time; they share the
 * HKEY_CLASSES_ROOT key, Application.Idle and the list of open forms. The property page tests run
 * the modal page inside DoVerb and drive it from an Idle handler, while the registry test deletes
 * its key tree in finally.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelreZo.Tests
{
    public class ContainerTests
    {
        /// <summary>
        /// This is the path of the compiled test assembly, which holds TestControl, so the
        /// Container loads the control from a file like any external assembly.
        /// </summary>
        internal static readonly string AssemblyPath = typeof(TestControl).Assembly.Location;
        internal const string TestClass = "BelreZo.Tests.TestControl";

        /// <summary>
        /// The cast works because a Container's Handle is the window of its Contents, as
        /// HandleIsHostingControlsWindow checks.
        /// </summary>
        internal static Contents ContentsOf(Container container)
        {
            return (Contents)Control.FromHandle(container.Handle);
        }

        /// <summary>
        /// Loaded fails the calling test at once if the load answers false, so later assertions
        /// never run against an empty Contents.
        /// </summary>
        internal static Container Loaded()
        {
            Container container = new Container();
            Assert.True(container.CreateExternalUserControl(AssemblyPath, TestClass));
            return container;
        }

        [Fact]
        public void LoadsExternalControlFillingContents()
        {
            Contents contents = ContentsOf(Loaded());

            Control external = contents.Controls["ExternalUserControl"];
            Assert.IsType<TestControl>(external);
            Assert.Equal(DockStyle.Fill, external.Dock);
            Assert.False(contents.Controls["label1"].Visible);
            Assert.Equal(AssemblyPath, contents.ExternalUserControlAssemblyName);
        }

        /// <summary>
        /// A null path stands for the real assembly path, so the first case misses the file and the
        /// second finds the file but not the class; both must end with the message in label1 and no
        /// child control.
        /// </summary>
        [Theory]
        [InlineData("/no/such/assembly.dll", TestClass)]
        [InlineData(null, "No.Such.Class")]
        public void BadPathOrClassAnswersFalseWithLabelMessage(string path, string classname)
        {
            Container container = new Container();

            Assert.False(container.CreateExternalUserControl(path ?? AssemblyPath, classname));
            Contents contents = ContentsOf(container);
            Assert.StartsWith("Error Load Control:", contents.Controls["label1"].Text);
            Assert.Null(contents.Controls["ExternalUserControl"]);
        }

        [Fact]
        public void LoadsNamedControlWithStoredPropertiesWhenShown()
        {
            Contents contents = new Contents();
            contents.ExternalUserControlAssemblyName = AssemblyPath;
            contents.ExternalUserControlClassname = TestClass;
            // Only the names and the stored string are set here; the control is created with these
            // properties when the Contents is shown.
            contents.ExternalUserControlPropertys = Contents.StoreControlInString(new TestControl { Caption = "restored" });

            using (Form form = new Form())
            {
                form.Controls.Add(contents);
                form.Show();
                // Single also checks that the show created exactly one TestControl.
                Assert.Equal("restored", contents.Controls.OfType<TestControl>().Single().Caption);
            }
        }

        [Fact]
        public void ScriptingCallsReachExternalControl()
        {
            Container container = Loaded();
            TestControl external = (TestControl)ContentsOf(container).Controls["ExternalUserControl"];
            object element = new object();

            // These numbers come from TestControl and differ from the defaults in the Label test
            // below, so a match shows that the calls reached the control.
            Assert.Equal(5, container.CanUseVariables());
            Assert.Equal(7, container.VariableTypes());
            Assert.Equal(9, container.MaxVariables());
            Assert.False(container.zenOnInit(element));
            // Assert.Same checks that the element object reaches the control as the same
            // reference.
            Assert.Same(element, external.InitElement);
            Assert.False(container.zenOnExit());
        }

        [Fact]
        public void ScriptingCallsAnswerDefaultsWhenControlLacksThem()
        {
            Container container = new Container();
            // Label has none of the scripting methods, so each call answers a fixed default: 1,
            // 32767, 100, and true for both the init and exit calls.
            Assert.True(container.CreateExternalUserControl(typeof(Label).Assembly.Location, "System.Windows.Forms.Label"));

            Assert.Equal(1, container.CanUseVariables());
            Assert.Equal(32767, container.VariableTypes());
            Assert.Equal(100, container.MaxVariables());
            Assert.True(container.zenOnInit(null));
            Assert.True(container.zenOnExit());
        }

        [Fact]
        public void WritesAndReadsExternalPropertiesByName()
        {
            Container container = Loaded();

            container.SetExternalUserControlProperty("Caption", "set");
            // An unknown name is skipped on set and read back as null, without an exception.
            container.SetExternalUserControlProperty("NoSuchProperty", "ignored");

            Assert.Equal("set", container.GetExternalUserControlProperty("Caption"));
            Assert.Null(container.GetExternalUserControlProperty("NoSuchProperty"));
        }

        [Fact]
        public void PaintingContentsPaintsExternalControl()
        {
            Container container = Loaded();
            Contents contents = ContentsOf(container);
            TestControl external = (TestControl)contents.Controls["ExternalUserControl"];
            using (Form form = new Form())
            {
                form.Controls.Add(contents);
                form.Show();
                // A hidden child does not paint itself, so a higher Paints count after Refresh can
                // only come from the Contents drawing it.
                external.Visible = false;
                int before = external.Paints;

                contents.Refresh();

                Assert.True(external.Paints > before);
            }
        }

        [Fact]
        public void AnswersContainerClassIdentity()
        {
            Container container = new Container();
            Guid clsid = new Guid("3F0F2972-D019-4172-B890-8EBB915FDC77");
            // user is passed by ref, so it needs a starting value; the other four are out
            // parameters.
            Guid user = Guid.Empty, persist, stream, bag, storage;

            // 0 is S_OK.
            Assert.Equal(0, ((UnsafeNativeMethods.IOleObject)container).GetUserClassID(ref user));
            ((UnsafeNativeMethods.IPersist)container).GetClassID(out persist);
            ((UnsafeNativeMethods.IPersistStreamInit)container).GetClassID(out stream);
            ((UnsafeNativeMethods.IPersistPropertyBag)container).GetClassID(out bag);
            ((UnsafeNativeMethods.IPersistStorage)container).GetClassID(out storage);

            // Every route to the class ID must answer the same GUID.
            Assert.All(new[] { user, persist, stream, bag, storage }, id => Assert.Equal(clsid, id));
        }

        [Fact]
        public void HandleIsHostingControlsWindow()
        {
            Container container = new Container();
            // The field is private, so it is read through reflection by name; renaming the field
            // breaks this test.
            object hosting = typeof(Container).GetField("m_cHostingControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(container);

            Assert.NotEqual(IntPtr.Zero, container.Handle);
            Assert.Same(hosting, Control.FromHandle(container.Handle));
        }

        [Fact]
        public void RegistrationAddsAndRemovesControlKeys()
        {
            const string clsid = "CLSID\\{3F0F2972-D019-4172-B890-8EBB915FDC77}";
            const string category = "Implemented Categories\\{40FC6ED4-2438-11CF-A3DB-080036F12502}";
            // The class key with InprocServer32 exists before registration, and finally deletes
            // the whole tree so no key outlives the test, even after a failed assertion.
            Registry.ClassesRoot.CreateSubKey(clsid + "\\InprocServer32").Close();
            try
            {
                // Mono has no type libraries: there the GUID lookup throws once the control keys are written.
                Exception error = Record.Exception(() => Container.ActiveXRegister(typeof(Container)));
                Assert.True(error == null || error is NotImplementedException);
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(clsid))
                {
                    Assert.NotNull(key.OpenSubKey("Control"));
                    Assert.NotNull(key.OpenSubKey(category));
                    // 131457 is 0x20181, the OR of the four OLEMISC flags in NativeMethods: 131072
                    // + 256 + 128 + 1.
                    Assert.Equal("131457", key.OpenSubKey("MiscStatus").GetValue(""));
                }

                // ActiveXUnregister is not public, so it is invoked through reflection with the
                // type as its only argument.
                typeof(Container).GetMethod("ActiveXUnregister", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { typeof(Container) });

                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(clsid))
                {
                    Assert.Null(key.OpenSubKey("Control"));
                    Assert.Null(key.OpenSubKey(category));
                    Assert.Null(key.OpenSubKey("MiscStatus"));
                }
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(clsid, false);
            }
        }
    }

    public class PropertyStringTests
    {
        [Fact]
        public void StoresChangedPropertiesAndRestoresThemOnNewControl()
        {
            // A 2-by-3 bitmap lets the image round trip be checked by its size, and the table
            // holds both a string and an enum value.
            TestControl source = new TestControl { Caption = "text", BackColor = Color.Blue, BackgroundImage = new Bitmap(2, 3), };
            source.Table.Add("k", "v");
            source.Table.Add("dock", DockStyle.Fill);

            string stored = Contents.StoreControlInString(source);
            TestControl target = new TestControl();
            Contents.InitControlFromString(target, stored);

            Assert.Equal("text", target.Caption);
            // The colours are compared as ARGB because Color equality also compares the
            // known-color name, which a restored colour need not keep.
            Assert.Equal(Color.Blue.ToArgb(), target.BackColor.ToArgb());
            Assert.Equal(new Size(2, 3), target.BackgroundImage.Size);
            Assert.Equal("v", target.Table["k"]);
            Assert.Equal(DockStyle.Fill, target.Table["dock"]);
        }

        [Theory]
        [InlineData("")]
        [InlineData("<not a property list")]
        public void EmptyOrUnreadableTextChangesNothing(string text)
        {
            TestControl control = new TestControl { Caption = "kept" };

            // Neither an empty string nor unreadable text may throw or change a property.
            Contents.InitControlFromString(control, text);

            Assert.Equal("kept", control.Caption);
        }
    }

    public class PropPageTests
    {
        /// <summary>
        /// Find searches all nested controls, and Single fails unless exactly one control has the
        /// name.
        /// </summary>
        static T Find<T>(Form page, string name) where T : Control
        {
            return (T)page.Controls.Find(name, true).Single();
        }

        // Drives the property page once it is open, then lets DoVerb return.
        static void OpenPropertiesAndDrive(Container container, Action<Form> drive)
        {
            // A failure inside drive would otherwise stay inside the dialog's message loop; it is
            // kept here and checked after DoVerb returns.
            Exception failure = null;
            EventHandler idle = null;
            // DoVerb blocks while the page is shown modally, so this handler runs on Idle from the
            // page's own message loop.
            idle = delegate
            {
                Form page = Application.OpenForms.OfType<PropPage>().FirstOrDefault();
                // Idle also fires before the page exists or while it is hidden; those calls just
                // wait for the next one.
                if (page == null || !page.Visible)
                {
                    return;
                }
                // The handler unsubscribes first, so drive runs only once even when it pumps
                // messages itself.
                Application.Idle -= idle;
                try
                {
                    drive(page);
                }
                catch (Exception e)
                {
                    failure = e;
                    // Closing the page ends the modal loop, so DoVerb returns and the stored
                    // failure can be asserted.
                    page.Close();
                }
            };
            Application.Idle += idle;

            Assert.Equal(0, ((UnsafeNativeMethods.IOleObject)container).DoVerb(BelreZo.NativeMethods.OLEIVERB_PROPERTIES, IntPtr.Zero, null, 0, IntPtr.Zero, null));
            Assert.Null(failure);
        }

        [Fact]
        public void PropertiesVerbKeepsChosenControlOnOkOnly()
        {
            Container container = new Container();
            Contents contents = ContainerTests.ContentsOf(container);
            // It starts as true, so the final false proves that the OK state was really read after
            // the bad load.
            bool okAfterBadLoad = true;
            OpenPropertiesAndDrive(container, page =>
            {
                Find<TextBox>(page, "AssemblyName").Text = ContainerTests.AssemblyPath;
                // A missing class must leave OK disabled; only the second, good load enables it.
                Find<TextBox>(page, "Classname").Text = "No.Such.Class";
                Find<Button>(page, "Load").PerformClick();
                okAfterBadLoad = Find<Button>(page, "OK").Enabled;
                Find<TextBox>(page, "Classname").Text = ContainerTests.TestClass;
                Find<Button>(page, "Load").PerformClick();
                ((TestControl)Find<PropertyGrid>(page, "Properties").SelectedObject).Caption = "chosen";
                // OK loads the control into the container's Contents with the edited properties.
                Find<Button>(page, "OK").PerformClick();
            });

            Assert.False(okAfterBadLoad);
            Assert.Equal(ContainerTests.TestClass, contents.ExternalUserControlClassname);
            Assert.Equal("chosen", ((TestControl)contents.Controls["ExternalUserControl"]).Caption);
            string kept = contents.ExternalUserControlPropertys;
            Assert.Contains("chosen", kept);

            string shown = null;
            // Reopening the page loads the kept control with its stored properties once the page
            // is shown, so the grid starts at "chosen"; Cancel must leave the stored string
            // unchanged.
            OpenPropertiesAndDrive(container, page =>
            {
                TestControl edited = (TestControl)Find<PropertyGrid>(page, "Properties").SelectedObject;
                shown = edited.Caption;
                edited.Caption = "dropped";
                Find<Button>(page, "Cancel").PerformClick();
            });

            Assert.Equal("chosen", shown);
            Assert.Equal(kept, contents.ExternalUserControlPropertys);

            // A third opening that ends with OK replaces both the live control and the stored
            // string.
            OpenPropertiesAndDrive(container, page =>
            {
                ((TestControl)Find<PropertyGrid>(page, "Properties").SelectedObject).Caption = "edited";
                Find<Button>(page, "OK").PerformClick();
            });

            Assert.Equal("edited", ((TestControl)contents.Controls["ExternalUserControl"]).Caption);
            Assert.Contains("edited", contents.ExternalUserControlPropertys);
        }
    }

    public class MyBinderTests
    {
        public static long Widen(long value) { return value; }
        /// <summary>
        /// Width takes the System.Windows.Forms COMRECT while the test passes BelreZo's, so a call
        /// only works if the binder copies the fields by name.
        /// </summary>
        public static int Width(System.Windows.Forms.NativeMethods.COMRECT rect) { return rect.right - rect.left; }
        public static short Narrow(short value) { return value; }
        public static string Echo(string value) { return value; }

        [Fact]
        public void PicksMethodWhoseParametersAcceptArgumentsAndConvertsThem()
        {
            MyBinder binder = new MyBinder();
            MethodBase width = typeof(MyBinderTests).GetMethod("Width");
            MethodBase widen = typeof(MyBinderTests).GetMethod("Widen");
            MethodBase narrow = typeof(MyBinderTests).GetMethod("Narrow");
            object state;
            object[] number = { 5 };
            object[] rect = { new NativeMethods.COMRECT(3, 0, 10, 0) };

            // The int 5 converts neither to short nor to a rectangle but widens to long, so Widen
            // wins although it comes last; the next call lists the candidates in another order, so
            // position does not decide.
            Assert.Same(widen, binder.BindToMethod(BindingFlags.Default, new[] { narrow, width, widen }, ref number, null, CultureInfo.InvariantCulture, null, out state));
            Assert.Same(width, binder.BindToMethod(BindingFlags.Default, new[] { narrow, widen, width }, ref rect, null, CultureInfo.InvariantCulture, null, out state));
            // Invoking through the binder converts the rectangle: right 10 minus left 3 gives 7.
            Assert.Equal(7, width.Invoke(null, BindingFlags.InvokeMethod, binder, rect, CultureInfo.InvariantCulture));
            // The int argument arrives widened, so the result is 5L.
            Assert.Equal(5L, widen.Invoke(null, BindingFlags.InvokeMethod, binder, number, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void BindsReferenceAndNullArgumentsThatNeedNoConversion()
        {
            MyBinder binder = new MyBinder();
            MethodBase widen = typeof(MyBinderTests).GetMethod("Widen");
            MethodBase echo = typeof(MyBinderTests).GetMethod("Echo");
            object state;
            object[] text = { "text" };
            object[] none = { null };

            // A string fits Echo's parameter as it is and cannot become Widen's long, so no
            // conversion is needed.
            Assert.Same(echo, binder.BindToMethod(BindingFlags.Default, new[] { widen, echo }, ref text, null, CultureInfo.InvariantCulture, null, out state));
            Assert.Same(echo, binder.SelectMethod(BindingFlags.Default, new[] { widen, echo }, new[] { typeof(string) }, null));
            // null fits only a reference-type parameter, so Echo is chosen over Widen's long.
            Assert.Same(echo, binder.BindToMethod(BindingFlags.Default, new[] { widen, echo }, ref none, null, CultureInfo.InvariantCulture, null, out state));
        }
    }
}
