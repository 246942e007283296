/*
 * Describes one node in a user-rights tree: its type, mode, text, visibility and child list. The
 * constructor hands the display flags to the tree-view base, then picks a starting choice from
 * them. AddUserRight appends children through the child collection, so repeated calls build a
 * nested tree.
 */
using ElvoTor.Types.UserRights;
using System.ComponentModel;

namespace ElvoTor.DataModel
{
    public class UserRightItem : UserRightTreeViewItemBase
    {                
        private UserRightItemType _ItemType;        
        public UserRightItemType ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }
        
        private UserRightItemMode _Mode;
        public UserRightItemMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }
        

        private string _Name = "";
        public string Name
        {
            get { return _Name; }
            set {  _Name = value; }
        }

       private string _Description = "";
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Created once in the constructor and never replaced, so it is not null after construction
        /// and only its contents change.
        /// </summary>
        private UserRightChildItems _Items;
        public UserRightChildItems Items
        {
            get { return _Items; }           
        }


        private bool _Visible = true;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
            }
        }

        public UserRightItem(UserRightItemType type, UserRightItemMode mode, string name, string description, bool visible, bool hideNoVisible, bool viewVisible, bool fullYesVisible, bool isEnabled, bool groupRight)
            : base (isEnabled, hideNoVisible, viewVisible, fullYesVisible, groupRight)
        {
            _ItemType = type;
            _Mode = mode;
            _Name = name;
            _Description = description;
            _Visible = visible;
            this._Items = new UserRightChildItems();

            // When the hide option is shown, it starts checked and the constructor returns early,
            // so ViewChecked is left untouched.
            if (this.HideNoVisible == true)
            {
                this.HideNoChecked = true;
                return;
            }

            this.ViewChecked = true;
        }

        
        /// <summary>
        /// Returns the added item, so a caller can add grandchildren to it next.
        /// </summary>
        public UserRightItem AddUserRight(UserRightItem item)
        {
            return this._Items.AddUserRight(item);
        }
    }
    
}
