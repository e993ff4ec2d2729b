// Plays the ActiveX host's part: creates a Container, loads the given control into it, sets and
// reads its properties, calls the scripting methods and shows the container on a form.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BelreZo;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        // The flag may stand anywhere among the arguments; it is removed before the count check,
        // so it is never taken as the assembly path, the class name or a name=value pair.
        bool properties = args.Contains("--properties");
        args = args.Where(arg => arg != "--properties").ToArray();
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: BelreZo.Example.exe <assembly path> <class name> [name=value ...] [--properties]");
            // Exit code 2 marks wrong usage, 1 a failed load, and 0 a normal run that ends when
            // the form closes.
            return 2;
        }

        BelreZo.Container container = new BelreZo.Container();
        // The container's Handle is the window of its Contents control, so FromHandle gives back
        // that managed Contents and direct access to its child controls.
        Contents contents = (Contents)Control.FromHandle(container.Handle);
        bool loaded = container.CreateExternalUserControl(args[0], args[1]);
        Console.WriteLine("CreateExternalUserControl: " + loaded);
        if (!loaded)
        {
            // After a failed load, label1 of the Contents holds the error message and no control
            // is present.
            Console.WriteLine(contents.Controls["label1"].Text);
            return 1;
        }

        // A host hands typed values; here the text is converted to the property's type first.
        Control external = contents.Controls["ExternalUserControl"];
        foreach (string pair in args.Skip(2))
        {
            // Only the first '=' splits the pair: "Caption=a=b" gives the name "Caption" and the
            // value "a=b".
            string name = pair.Split('=')[0];
            object value = pair.Substring(name.Length + 1);
            PropertyDescriptor property = TypeDescriptor.GetProperties(external)[name];
            if (property != null)
            {
                // The property's type converter turns the text into a typed value, for example
                // "Width=120" into the int 120; an unknown name keeps the raw string.
                value = property.Converter.ConvertFromInvariantString((string)value);
            }
            container.SetExternalUserControlProperty(name, value);
            Console.WriteLine(name + " = " + container.GetExternalUserControlProperty(name));
        }

        Console.WriteLine("CanUseVariables: " + container.CanUseVariables());
        Console.WriteLine("VariableTypes: " + container.VariableTypes());
        Console.WriteLine("MaxVariables: " + container.MaxVariables());
        Console.WriteLine("zenOnInit: " + container.zenOnInit(null));
        Console.WriteLine("zenOnExit: " + container.zenOnExit());

        // DoVerb with the properties verb shows the property page modally and returns only after
        // it closes; after an OK the Contents holds the properties string printed next.
        if (properties)
        {
            ((UnsafeNativeMethods.IOleObject)container).DoVerb(NativeMethods.OLEIVERB_PROPERTIES, IntPtr.Zero, null, 0, IntPtr.Zero, null);
            Console.WriteLine("ExternalUserControlPropertys: " + contents.ExternalUserControlPropertys);
        }

        using (Form form = new Form())
        {
            form.Text = "BelreZo.Container";
            // Application.Run blocks until the form closes; disposing the form then also disposes
            // the Contents it holds.
            contents.Dock = DockStyle.Fill;
            form.Controls.Add(contents);
            Application.Run(form);
        }
        return 0;
    }
}
