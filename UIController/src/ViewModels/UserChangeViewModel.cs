using System.Collections.Generic;
using GalaSoft.MvvmLight;
using SafetyManagers.UserManager;
using SafetySystemModel;

namespace UIController.ViewModels
{
    /// <summary>
    /// Supplies the login window with the known users; the chosen one starts as the current user.
    /// </summary>
    public class UserChangeViewModel : ViewModelBase
    {
        public UserChangeViewModel()
        {
            Users = UserManager.Instance.Users;
            CurrentUser = UserManager.Instance.HasCurrentUser ? UserManager.Instance.CurrentUser : Users[0];
        }

        public List<User> Users { get; private set; }

        public User CurrentUser { get; set; }
    }
}
