using System.Collections;

namespace FireStarter.BO.Definitions
{
    internal class DefClasses : DefChildren<DefClass, DefProject>
    {
        public DefClasses() : base("Classes", null, true)
        {
        }
    }

    internal class DefProperties : DefChildren<DefProperty, DefClass>
    {
        public DefProperties() : base("Properties", null, true)
        {
        }
    }

    internal class DefKeys : DefChildren<DefKey, DefClass>
    {
        public DefKeys() : base("Keys", null, true)
        {
        }
    }

    /// <summary>
    /// The properties of a key, in key order.
    /// </summary>
    internal class DefKeyProperties : DefChildren<DefKeyProperty, DefKey>
    {
        public DefKeyProperties() : base("KeyProperties", null, false)
        {
        }
    }

    internal class DefUiFormTabs : DefChildren<DefUiFormTab, DefUiForm>
    {
        public DefUiFormTabs() : base("FormTabs", null, false)
        {
        }
    }

    internal class DefUiFormColumns : DefChildren<DefUiFormColumn, DefUiFormTab>
    {
        public DefUiFormColumns() : base("FormColumns", null, false)
        {
        }
    }

    internal class DefUiFormFields : DefChildren<DefUiFormField, DefUiFormColumn>
    {
        public DefUiFormFields() : base("FormFields", null, false)
        {
        }
    }

    /// <summary>
    /// The columns of a grid, in their order; built from a loaded grid, each of its columns
    /// becomes a DefUiGridColumn.
    /// </summary>
    internal class DefUiGridColumns : DefChildren<DefUiGridColumn, DefUiGrid>
    {
        public DefUiGridColumns() : this(null)
        {
        }

        public DefUiGridColumns(IEnumerable gridColumns) : base("GridColumns", gridColumns, false)
        {
        }
    }
}
