// The external control that the tests load into Contents by assembly path and class name.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelreZo.Tests
{
    public class TestControl : UserControl
    {
        public object InitElement;
        public int Paints;

        [DefaultValue("")]
        public string Caption { get; set; } = "";

        public Hashtable Table { get; set; } = new Hashtable();

        public short CanUseVariables() { return 5; }
        public short VariableTypes() { return 7; }
        public short MaxVariables() { return 9; }
        public bool zenOnInit(object dispElement) { InitElement = dispElement; return false; }
        public bool zenOnExit() { return false; }

        protected override void OnPaint(PaintEventArgs e)
        {
            Paints++;
        }
    }
}

// Windows Forms' internal structure of this name, which Mono's Windows Forms does not hold.
namespace System.Windows.Forms
{
    public class NativeMethods
    {
        public class COMRECT
        {
            public int left, top, right, bottom;
            public COMRECT(int left, int top, int right, int bottom)
            {
                this.left = left; this.top = top; this.right = right; this.bottom = bottom;
            }
        }
    }
}
