/*
 * Hosts a Windows Forms control that is created at run time from an assembly path and a type name,
 * and fills this container with it. Three strings configure it: assembly path, class name and a
 * saved property list. When Load fires and the first two are set, CreateExternalUserControl builds
 * the control and applies the saved properties. StoreControlInString and InitControlFromString
 * turn a control's designer-visible properties into an XML list of name/value entries and back.
 * Once a control is hosted, callers can look up and call its methods and read or write its
 * properties by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

/// <summary>
/// The fixed Guid gives this class a stable identity for COM interop.
/// </summary>
[Guid("A7B32658-3619-4bcb-A429-4149CA7DD45F")]
public class Contents : UserControl
{
    /// <summary>
    /// The hosted control; it is null until CreateExternalUserControl succeeds, and is replaced
    /// when another control is loaded.
    /// </summary>
    Control m_cExternalUserControl = null;
    /// <summary>
    /// An empty string here or in the class name means nothing is configured, so Hosting_Load
    /// creates no control.
    /// </summary>
    string m_strExternalUserControlAssemblyName = "";
    string m_strExternalUserControlClassname = "";
    /// <summary>
    /// Holds the XML text in the format written by StoreControlInString, or an empty string when
    /// there are no saved values.
    /// </summary>
    string m_strExternalUserControlPropertys = "";
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Shows the placeholder text and, after a failed load, the error. It is hidden after a
    /// successful load.
    /// </summary>
    private Label label1;

    public Contents()
    {
        InitializeComponent();
    }
    private void Hosting_Load(object sender, EventArgs e)
    {
        // Creation happens only when Load fires, so the three properties must be set before the
        // control is first shown. Changing them later does not reload anything.
        if ((ExternalUserControlAssemblyName.Length > 0) && (ExternalUserControlClassname.Length > 0))
        {
            CreateExternalUserControl(ExternalUserControlAssemblyName, ExternalUserControlClassname, ExternalUserControlPropertys);
        }
    }

    public string ExternalUserControlAssemblyName
    {
        set { m_strExternalUserControlAssemblyName = value; }
        get { return m_strExternalUserControlAssemblyName; }
    }

    public string ExternalUserControlClassname
    {
        set { m_strExternalUserControlClassname = value; }
        get { return m_strExternalUserControlClassname; }
    }
    public string ExternalUserControlPropertys
    {
        set { m_strExternalUserControlPropertys = value; }
        get { return m_strExternalUserControlPropertys; }

    }

    // <summary>
    // Wandelt ein UserControl in Strings um. 
    // Converts Properties of an Control into a string list
    // Converts back using the method InitControlFromString
    // Only default serializable properties - no custom properties supportet
    public static string StoreControlInString(Control control)
    {
        // SortedList keeps entries ordered by property name, so the XML lists them alphabetically.
        System.Collections.SortedList props = new System.Collections.SortedList(10);

        // Only properties whose serialization visibility is Visible are included. Hidden and
        // Content properties are left out.
        PropertyDescriptorCollection propcol = TypeDescriptor.GetProperties(control, new System.Attribute[] { 
					new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible) });

        for (int i = 0; i < propcol.Count; i++)
        {
            // ShouldSerializeValue is false for values still at their default, so only changed
            // values are stored.
            if (propcol[i].ShouldSerializeValue(control))
            {
                object obj;
                // Values the converter cannot express as text or bytes, but that are
                // ISerializable, are binary-serialized and stored as Base64 text.
                if (IsResourceProp(propcol[i], control))
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bf.Serialize(ms, propcol[i].GetValue(control));
                    byte[] bytes = new byte[ms.Length];
                    ms.Position = 0;
                    ms.Read(bytes, 0, bytes.Length);
                    obj = Convert.ToBase64String(bytes);
                    // When a name appears twice in the collection, the first value found is kept.
                    // SortedList.Add would throw on a duplicate key.
                    if (!props.Contains(propcol[i].Name))
                    {
                        props.Add(propcol[i].Name, obj);
                    }
                }
                else
                {
                    TypeConverter tc = propcol[i].Converter;
                    // Testing CanConvertFrom(string) makes sure only values that can later be
                    // parsed back are written as invariant strings.
                    if (tc.CanConvertFrom(typeof(string)))
                    {
                        obj = tc.ConvertToInvariantString(propcol[i].GetValue(control));
                        if (!props.Contains(propcol[i].Name))
                        {
                            props.Add(propcol[i].Name, obj);
                        }
                    }
                    else
                    {
                        // If the converter accepts neither a string nor a byte array, the property
                        // is not stored at all.
                        if (tc.CanConvertFrom(typeof(byte[])))
                        {
                            obj = Convert.ToBase64String((byte[])tc.ConvertTo(null, System.Globalization.CultureInfo.InvariantCulture, propcol[i].GetValue(control), typeof(byte[])));
                            if (!props.Contains(propcol[i].Name))
                            {
                                props.Add(propcol[i].Name, obj);
                            }
                        }
                    }
                }
            }
        }
        // A control with no changed properties produces an empty string, which
        // InitControlFromString treats as nothing to apply.
        if (props.Count <= 0)
        {
            return "";
        }
        try
        {
            // DictionaryEntry[] is serialized with XmlSerializer, so each entry is written with
            // its key and value. InitControlFromString reads back exactly this shape.
            System.Xml.Serialization.XmlSerializer sz = new System.Xml.Serialization.XmlSerializer(typeof(System.Collections.DictionaryEntry[]));
            System.IO.StringWriter str = new System.IO.StringWriter();
            System.Collections.DictionaryEntry[] pr = new System.Collections.DictionaryEntry[props.Count];
            props.CopyTo(pr, 0);
            sz.Serialize(str, pr);
            return str.ToString();
        }
        catch (Exception e)
        {
            System.Diagnostics.Debug.Write("Error in Userctrl/SaveControlToString:" + e.Message);
        }
        return "";
	}

    //<summary>
    // Initialisiert ein Control aus einem serialisierten String
    // </summary>
    public static void InitControlFromString(Control control, string strExternalUserControlPropertys)
    {
        // An empty string means there are no saved values, so the control keeps its defaults.
        if (strExternalUserControlPropertys.Length <= 0)
        {
            return;
        }
        System.Collections.SortedList props = new System.Collections.SortedList(10);
        try
        {
            System.Xml.Serialization.XmlSerializer sz = new System.Xml.Serialization.XmlSerializer(typeof(System.Collections.DictionaryEntry[]));
            using (System.IO.StringReader str = new System.IO.StringReader(strExternalUserControlPropertys))
            {
                System.Collections.DictionaryEntry[] pr = (System.Collections.DictionaryEntry[])sz.Deserialize(str);
                foreach (System.Collections.DictionaryEntry ent in pr)
                {
                    // A duplicate key makes SortedList.Add throw. The catch below then drops the
                    // whole property list and applies nothing.
                    props.Add(ent.Key, ent.Value);
                }
            }
        }
        catch
        {
            return;
        }
        if (props.Count <= 0)
        {
            return;
        }
        // The same Visible filter as in StoreControlInString, so only properties that could have
        // been written are looked up.
        PropertyDescriptorCollection propcol = TypeDescriptor.GetProperties(control, new System.Attribute[] { new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible) });
        for (int i = 0; i < propcol.Count; i++)
        {
            object obj = null;
            if (props.Contains(propcol[i].Name))
            {
                obj = props[propcol[i].Name];
                if (obj != null)
                {
                    try
                    {
                        // A non-string value is turned into invariant text first, because every
                        // branch below parses obj.ToString().
                        if (obj.GetType() != typeof(string))
                        {
                            obj = Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        // This is decided from the current value of the new control, not from how
                        // the value was stored. A property whose current value is null is not
                        // ISerializable, so its saved Base64 text goes to the converter branch.
                        if (IsResourceProp(propcol[i], control))
                        {
                            System.IO.MemoryStream fs = new System.IO.MemoryStream(Convert.FromBase64String(obj.ToString()));
                            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                            propcol[i].SetValue(control, bf.Deserialize(fs));
                        }
                        else
                        {
                            TypeConverter tc = propcol[i].Converter;
                            object newobj = null;
                            if (tc.CanConvertFrom(typeof(string)))
                            {
                                newobj = tc.ConvertFromInvariantString(obj.ToString());
                            }
                            else
                            {
                                if (tc.CanConvertFrom(typeof(byte[])))
                                {
                                    newobj = tc.ConvertFrom(null,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        FromBase64WrappedString(obj.ToString()));
                                }
                            }
                            propcol[i].SetValue(control, newobj);
                        }
                    }
                    catch (Exception e)
                    {
                        // Each failure only skips that one property; the loop goes on with the
                        // rest.
                        System.Diagnostics.Debug.Write("Error in Userctrl/LoadControlFromString:" + e.Message);
                    }
                }
            }
        }
    }

    //<summary>
    // Hilfsmethode für InitControlFromString
    // </summary>
    private static byte[] FromBase64WrappedString(string text)
    {
        // Spaces, CR and LF are stripped before decoding, so wrapped text such as "AAAA\r\nBBBB"
        // is decoded as "AAAABBBB". Text without these characters is passed straight through.
        if (text.IndexOfAny(new char[] { ' ', '\r', '\n' }) != -1)
        {
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                switch (text[i])
                {
                    case '\r':
                    case '\n':
                    case ' ':
                        continue;
                }
                sb.Append(text[i]);
            }
            return Convert.FromBase64String(sb.ToString());
        }
        return Convert.FromBase64String(text);
    }

    //<Summary>
    // Hilfsmethode für InitControlFromString()
    // </summary>
    private static bool IsResourceProp(PropertyDescriptor prop, Control control)
    {
        // A property counts as a resource only when its converter cannot convert both to and from
        // string, nor both to and from byte[].
        TypeConverter tc = prop.Converter;
        foreach (System.Type t in new System.Type[] { typeof(string), typeof(byte[]) })
        {
            if (tc.CanConvertTo(t) && tc.CanConvertFrom(t))
            {
                return false;
            }
        }
        // The check looks at the live value, so the same property can be classed differently
        // depending on what it currently holds.
        return prop.GetValue(control) is System.Runtime.Serialization.ISerializable;
    }

    //<summary>
    // Load a control into this container
    // create Instance dynamic
    // than loads the user defined public properties of this control
    // </summary>
    public bool CreateExternalUserControl(string strAssemblyName, string strUserControlClassname, string strExternalUserControlPropertys)
    {
        try
        {
            System.Reflection.Assembly assembly;
            // LoadFrom takes a file path. A missing or unloadable file throws, and the catch shows
            // the error in label1.
            assembly = System.Reflection.Assembly.LoadFrom(strAssemblyName);
            if (null == assembly)
            {
                return false;
            }
            // With throwOnError true, an unknown class name throws TypeLoadException, which also
            // ends in the catch.
            Type objUserControl = assembly.GetType(strUserControlClassname, true);
            if (null == objUserControl)
            {
                return false;
            }
            // The earlier control is removed and disposed only after the assembly and type have
            // been found. If lookup fails, the current control stays in place.
            if (m_cExternalUserControl != null)
            {
                this.Controls.Remove(m_cExternalUserControl);
                m_cExternalUserControl.Dispose();
                m_cExternalUserControl = null;
            }
            // If the type is not a Control, the cast throws InvalidCastException, which the catch
            // reports.
            m_cExternalUserControl = (Control)Activator.CreateInstance(objUserControl);

            if (m_cExternalUserControl == null)
            {
                return false;
            }
            // These defaults are applied before the saved properties, so stored values such as
            // Dock or Size override them.
            m_cExternalUserControl.Dock = DockStyle.Fill;
            m_cExternalUserControl.Location = new System.Drawing.Point(0, 0);
            m_cExternalUserControl.Name = "ExternalUserControl";
            m_cExternalUserControl.Size = new System.Drawing.Size(50, 50);
            m_cExternalUserControl.TabStop = true;
            m_cExternalUserControl.TabIndex = 0;
            m_cExternalUserControl.Text = "";
            // Erst hier können eigene Propertys geladen werden
            InitControlFromString(m_cExternalUserControl, strExternalUserControlPropertys);
            // The control is added only after its properties are set, so it is laid out with its
            // final values.
            this.Controls.Add(m_cExternalUserControl);

            // The configuration strings are updated only after the load succeeds. A failed load
            // keeps the earlier values.
            ExternalUserControlPropertys = strExternalUserControlPropertys;
            ExternalUserControlAssemblyName = strAssemblyName;
            ExternalUserControlClassname = strUserControlClassname;
            label1.Visible = false;

        }
        catch (System.Exception e)
        {
            // The full exception text plus the class name and path are shown so the failure can be
            // seen in the container itself.
            label1.Text = "Error Load Control:" + e.ToString() + " Control:" + strUserControlClassname + " Path:" + strAssemblyName;
            label1.Visible = true;
            return false;
        }
        return true;
    }

    public bool ExternalUserControl_IsMethodExists(string strMethodname)
    {
        if (m_cExternalUserControl == null)
        {
            return false;
        }
        // GetMethod with only a name finds public methods. It throws AmbiguousMatchException when
        // the name is overloaded.
        MethodInfo myMethodInfo = m_cExternalUserControl.GetType().GetMethod(strMethodname);
        return myMethodInfo != null;
    }

    //<summary>                                 
    //call a procedure from the target code.
    // </summary>
    public object ExternalUserControl_Invoke(string strMethodname, params object[] methodParms)
    {
        if (m_cExternalUserControl == null)
        {
            return null;
        }
        MethodInfo myMethodInfo = m_cExternalUserControl.GetType().GetMethod(strMethodname);
        if (myMethodInfo == null)
        {
            return null;
        }

        // Invoke the method on myObject passing the parameters specified.
        return myMethodInfo.Invoke(m_cExternalUserControl, methodParms);
    }

    //<summary>
    //Set a public Property of the target code.
    //</summary>
    public void SetExternalUserControlProperty(string strPropertyname, object obValue)
    {
        if (m_cExternalUserControl == null)
        {
            return;
        }
        // An unknown property name is ignored silently. A value of the wrong type makes SetValue
        // throw.
        PropertyInfo myProperty = m_cExternalUserControl.GetType().GetProperty(strPropertyname);
        if (myProperty != null)
        {
            myProperty.SetValue(m_cExternalUserControl, obValue, null);
        }
    }

    //<summary>
    //Read a public Property from the target code.
    //</summary>
    public object GetExternalUserControlProperty(string strPropertyname)
    {
        if (m_cExternalUserControl == null)
        {
            return null;
        }
        // Null is returned for a missing control or property as well as for a property whose value
        // is null.
        PropertyInfo myProperty = m_cExternalUserControl.GetType().GetProperty(strPropertyname);
        if (myProperty != null)
        {
            return myProperty.GetValue(m_cExternalUserControl, null);
        }
        return null;
    }



    //<Summary>
    // repaint the hosted control
    //</summary>
    System.Boolean bInPaint = false;
    /// <summary>
    /// Raises the hosted control's Paint with this control's paint arguments. bInPaint stops a
    /// nested call while a forward is still running.
    /// </summary>
    private void Contents_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            if (bInPaint)
            {
                // This early return leaves the flag as it is, and the outer call resets it.
                return;
            }
            if (m_cExternalUserControl == null)
            {
                return;
            }
            bInPaint = true;
            this.InvokePaint(m_cExternalUserControl, e);
        }
        catch (System.Exception)
        {
        };
        // The flag is reset after both success and a caught exception, so the next Paint is
        // forwarded again.
        bInPaint = false;
    }

    // <Summary>
    // Ressourcen nach Verwendung bereinigen.
    //</summary>
    protected override void Dispose(bool disposing)
    {
        // The hosted control is in Controls, so base.Dispose disposes it together with the other
        // child controls.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        this.label1 = new System.Windows.Forms.Label();
        this.SuspendLayout();
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(3, 13);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(378, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = ".Net Window Form Control Container. Please select a .Net Control in the Editor.";
        // 
        // Contents
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.Bisque;
        this.Controls.Add(this.label1);
        this.Name = "Contents";
        this.Size = new System.Drawing.Size(401, 39);
        this.Load += new System.EventHandler(this.Hosting_Load);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.Contents_Paint);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
