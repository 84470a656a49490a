/*
 * Holds one toolbox entry: its caption, a pair of icon paths, and whether it can be selected and
 * starts checked. Each field is wrapped in a property because WPF data binding reads properties,
 * not public fields. No property raises change notifications, so edits made after binding are not
 * pushed to bound views.
 */
namespace ZXPToolbox.Library
{
    public class _ToolboxItem
    {
        public string name;
        public string iconpath;
        public string iconpathselected;
        public bool bSelectable;
        public bool bChecked;

        /// <summary>
        /// Leaves the name and both icon paths null and both flags false.
        /// </summary>
        public _ToolboxItem()
        {}

        /// <summary>
        /// Arguments map in order to name, icon path, selected icon path, selectable and checked.
        /// </summary>
        public _ToolboxItem(string strName,string strIconPath, string strIconselectedPath, bool bSelect, bool bCheck)
        {
            this.name = strName;
            this.iconpath = strIconPath;
            this.iconpathselected = strIconselectedPath;
            this.bSelectable = bSelect;
            this.bChecked = bCheck;
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string IconPath
        {
            get { return this.iconpath; }
            set { this.iconpath = value; }
        }

        public string IconPathSelected
        {
            get { return this.iconpathselected; }
            set { this.iconpathselected = value; }
        }

        public bool Selectable
        {
            get { return this.bSelectable; }
            set { this.bSelectable = value; }
        }

        public bool Checked
        {
            get { return this.bChecked; }
            set { this.bChecked = value; }
        }
    }
}
