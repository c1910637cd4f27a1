/*
 * Holds a form's position, size and window state as five properties registered with the
 * viewable-object base class. Each property is exposed through a typed accessor that reads and
 * writes the underlying property's Value. The defaults describe an 800 by 600 window in the normal
 * state at the top-left origin.
 */
using System.Windows.Forms;
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Defines the layout of a form
    /// </summary>
    internal class DefFormLayout : ViewableClass
    {
        private Property<int> _top;
        private Property<int> _left;
        private Property<int> _width;
        private Property<int> _height;
        private Property<FormWindowState> _windowState;

        /// <summary>
        /// Each AddProperty call returns the property object that the accessors below then wrap;
        /// the second argument is its starting value.
        /// </summary>
        public DefFormLayout()
        {
            _top = AddProperty<int>("Top", 0);
            _left = AddProperty<int>("Left", 0);
            _width = AddProperty<int>("Width", 800);
            _height = AddProperty<int>("Height", 600);
            // FormWindowState.Normal is the Windows Forms state for a window that is neither
            // minimised nor maximised.
            _windowState = AddProperty<FormWindowState>("WindowState", FormWindowState.Normal);
        }

        #region Properties

        /// <summary>
        /// Name is the fixed identifier, while Description is the human-readable text.
        /// </summary>
        public override string Name
        {
            get { return "FormLayout"; }
        }

        public override string Description
        {
            get { return "Form Layout"; }
        }

        public int Top
        {
            get { return _top.Value; }
            set { _top.Value = value; }
        }

        public int Left
        {
            get { return _left.Value; }
            set { _left.Value = value; }
        }

        public int Width
        {
            get { return _width.Value; }
            set { _width.Value = value; }
        }

        public int Height
        {
            get { return _height.Value; }
            set { _height.Value = value; }
        }

        public FormWindowState WindowState
        {
            get { return _windowState.Value; }
            set { _windowState.Value = value; }
        }

        #endregion

    }
}
