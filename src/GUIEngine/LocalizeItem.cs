/*
 * A plain data holder for one localizable item: the file it comes from, its item name and text, a
 * user-property flag and two integer ids. It has no logic of its own, so unset values stay null,
 * false or zero.
 */
using System.Windows.Forms;
using TreeView = System.Windows.Forms.TreeView;

namespace GUIEngine
{
    public class LocalizeItem
    {

        public LocalizeItem() { }
        private string _File, _ItemName, _Text;
        private bool _UserProperty;
        /// <summary>
        /// Both ids are plain integers that callers set; nothing here checks or links them.
        /// </summary>
        private int _ReferenceID, _DuplicateId;
        public string File { get { return this._File; } set { this._File = value; } }
        public string ItemName { get { return this._ItemName; } set { this._ItemName = value; } }
        public bool UserProperty { get { return this._UserProperty; } set { this._UserProperty = value; } }
        public string Text { get { return this._Text; } set { this._Text = value; } }
        public int ReferenceID { get { return this._ReferenceID; } set { this._ReferenceID = value; } }
        public int DuplicateId { get { return this._DuplicateId; } set { this._DuplicateId = value; } }
    }
}
