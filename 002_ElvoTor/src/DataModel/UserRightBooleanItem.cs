/*
 * Models one yes/no user right as a tree node: it fixes the mode to Boolean in the base
 * constructor and labels the tree entry with the plain name.
 */
using ElvoTor.Types.UserRights;
using System;

namespace ElvoTor.DataModel
{
    public class UserRightBooleanItem : UserRightItem
    {

        public bool _WasCheckedPrev = false;

        public UserRightBooleanItem(UserRightItemType type, string name, string description, bool visible, bool hideNoVisible, bool viewVisible, bool fullYesVisible, bool isEnabled, bool groupRight)
            : base(type, UserRightItemMode.Boolean, name, description, visible, hideNoVisible, viewVisible, fullYesVisible, isEnabled, groupRight)
        {
        }

        /// <summary>
        /// Shows the name alone, with no description or other text added.
        /// </summary>
        public override string TreeViewItemName
        {
            get { return this.Name; }            
        }        
    }
}
