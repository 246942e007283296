/*
 * Observable list of child rights; AddUserRight appends an item and returns that same item, so
 * callers can keep building from it.
 */
using System.Collections.ObjectModel;

namespace ElvoTor.DataModel
{
    public class UserRightChildItems : ObservableCollection<UserRightItem> 
    {
        public UserRightChildItems()
            : base()
        {
        }

        public UserRightItem AddUserRight(UserRightItem newItem)
        {
            this.Add(newItem);
            return newItem;
        }
    }

}
