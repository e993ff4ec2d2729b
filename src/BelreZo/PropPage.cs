// Property page of the container, shown for OLEIVERB_PROPERTIES: the user chooses the .NET control
// (assembly path, class name), loads it, sets its properties, and OK keeps them in the Contents.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelreZo
{
    public class PropPage : Form
    {
        private Contents m_cContents;
        private Contents m_cPreview;
        private TextBox m_cAssemblyName = new TextBox();
        private TextBox m_cClassname = new TextBox();
        private PropertyGrid m_cPropertyGrid = new PropertyGrid();
        private Button m_cOK = new Button();

        /// <summary>
        /// Shows the property page of the given Contents as a modal dialog.
        /// </summary>
        public static DialogResult ShowDialog(Contents contents)
        {
            using (PropPage page = new PropPage(contents))
            {
                return page.ShowDialog();
            }
        }

        public PropPage(Contents contents)
        {
            m_cContents = contents;
            Text = "BelreZo.Container";
            Size = new Size(640, 480);
            StartPosition = FormStartPosition.CenterScreen;

            FlowLayoutPanel top = new FlowLayoutPanel();
            top.Dock = DockStyle.Top;
            top.AutoSize = true;
            m_cAssemblyName.Name = "AssemblyName";
            m_cAssemblyName.Width = 300;
            m_cAssemblyName.Text = contents.ExternalUserControlAssemblyName;
            m_cClassname.Name = "Classname";
            m_cClassname.Width = 200;
            m_cClassname.Text = contents.ExternalUserControlClassname;
            Button load = new Button();
            load.Name = "Load";
            load.Text = "Load";
            load.Click += delegate { LoadControl(); };
            top.Controls.AddRange(new Control[] { new Label { Text = "Assembly path:", AutoSize = true }, m_cAssemblyName, new Label { Text = "Class name:", AutoSize = true }, m_cClassname, load });

            FlowLayoutPanel bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Bottom;
            bottom.AutoSize = true;
            bottom.FlowDirection = FlowDirection.RightToLeft;
            Button cancel = new Button();
            cancel.Name = "Cancel";
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            m_cOK.Name = "OK";
            m_cOK.Text = "OK";
            m_cOK.Enabled = false;
            m_cOK.Click += OK_Click;
            bottom.Controls.AddRange(new Control[] { cancel, m_cOK });
            CancelButton = cancel;

            m_cPropertyGrid.Name = "Properties";
            m_cPropertyGrid.Dock = DockStyle.Right;
            m_cPropertyGrid.Width = 280;

            m_cPreview = new Contents();
            m_cPreview.Dock = DockStyle.Fill;
            Controls.AddRange(new Control[] { m_cPreview, m_cPropertyGrid, top, bottom });

            if (m_cAssemblyName.Text.Length > 0 && m_cClassname.Text.Length > 0)
            {
                // Once shown: a preview loaded earlier would create its control again on its Load event.
                Shown += delegate { LoadControl(); };
            }
        }

        // Loads the chosen control into a new preview Contents, with the stored properties when it
        // is the control the Contents already holds. A failed load shows the preview's message.
        private void LoadControl()
        {
            Contents preview = new Contents();
            preview.Dock = DockStyle.Fill;
            Controls.Remove(m_cPreview);
            m_cPreview.Dispose();
            m_cPreview = preview;
            Controls.Add(preview);
            preview.BringToFront();

            string strPropertys = "";
            if (m_cAssemblyName.Text == m_cContents.ExternalUserControlAssemblyName && m_cClassname.Text == m_cContents.ExternalUserControlClassname)
            {
                strPropertys = m_cContents.ExternalUserControlPropertys;
            }
            m_cOK.Enabled = preview.CreateExternalUserControl(m_cAssemblyName.Text, m_cClassname.Text, strPropertys);
            m_cPropertyGrid.SelectedObject = m_cOK.Enabled ? preview.Controls["ExternalUserControl"] : null;
        }

        // Loads the chosen control with its edited properties into the Contents, which keeps the
        // path, the class name and the properties string.
        private void OK_Click(object sender, EventArgs e)
        {
            string strPropertys = Contents.StoreControlInString(m_cPreview.Controls["ExternalUserControl"]);
            m_cContents.CreateExternalUserControl(m_cPreview.ExternalUserControlAssemblyName, m_cPreview.ExternalUserControlClassname, strPropertys);
            DialogResult = DialogResult.OK;
        }
    }
}
