/*
 * Takes the logged-in user and that user's ManageableUsers once, at construction.
 * UserManager.Instance.CurrentUser must be set beforehand; ChangeUserPasswordCommand is enabled
 * only when a user exists and ManageableUsers is non-empty.
 */
using System.Collections.Generic;
using SafetyManagers.UserManager;
using GalaSoft.MvvmLight;
using SafetySystemModel;

namespace UIController.ViewModels
{
    public class UserPasswordChangeViewModel : ViewModelBase
    {
        public UserPasswordChangeViewModel()
        {
            this.AvailableUsers = UserManager.Instance.CurrentUser.ManageableUsers;
            this.CurrentUser = UserManager.Instance.CurrentUser;
        }

        public List<User> AvailableUsers { get; set; }
        public User CurrentUser { get; set; }
    }
}
